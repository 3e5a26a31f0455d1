/// <summary>
/// A text item that can start its flash with a time in milliseconds.
/// </summary>
[System.Serializable]
public class UiText : UiItem
{
    public UiText()
    {
    }

    public UiText(UiItemInfo inInfo) : base(inInfo)
    {
    }

    public void StartFlashing(int inMilliseconds, int inCount, bool inEndHidden)
    {
        // Flash takes seconds, so 500 ms becomes 0.5f.
        Flash(inMilliseconds / 1000.0f, inCount, inEndHidden);
    }
}
