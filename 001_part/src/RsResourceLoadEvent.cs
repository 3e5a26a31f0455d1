/// <summary>
/// The outcome of a load: COMPLETE comes with the file and ERROR with null.
/// </summary>
public enum RsResourceLoadEvent
{
    COMPLETE,
    ERROR
}
