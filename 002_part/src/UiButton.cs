/// <summary>
/// A UiItem whose StartFlashing passes the interval, count and end state on to Flash.
/// </summary>
[System.Serializable]
public class UiButton : UiItem
{
    public UiButton()
    {
    }

    public UiButton(UiItemInfo inInfo) : base(inInfo)
    {
    }

    public void StartFlashing(float inSeconds, int inCount, bool inEndHidden)
    {
        Flash(inSeconds, inCount, inEndHidden);
    }
}
