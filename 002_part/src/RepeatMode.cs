/// <summary>
/// The repeat mode GrBitmap.SetBlendMode takes; NO_REPEAT is the only value.
/// </summary>
public enum RepeatMode
{
    NO_REPEAT
}
