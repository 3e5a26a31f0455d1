/// <summary>
/// Sound settings with one flag, _Loop, which starts false.
/// </summary>
public class SnSettings
{
    public bool _Loop = false;
}
