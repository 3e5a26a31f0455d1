/// <summary>
/// The kinds of sound event an SnEvent can carry: end, queue end, stop and pause.
/// </summary>
public enum SnEventType
{
    END,
    END_QUEUE,
    STOP,
    PAUSE
}
