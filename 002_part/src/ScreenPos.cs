/// <summary>
/// A screen position in whole pixels, held as x and y.
/// </summary>
public struct ScreenPos
{
    public int x;
    public int y;

    public ScreenPos(int inX, int inY)
    {
        x = inX;
        y = inY;
    }
}
