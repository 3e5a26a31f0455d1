// The mini-games' exit dialog: nothing in the game opens it; while it is shown mIsExitGameDBVisible is true.
public class UiExitGameDB : UiInterface
{
    public static bool mIsExitGameDBVisible = false;

    public override void Show(bool inShow)
    {
        base.Show(inShow);
        mIsExitGameDBVisible = inShow;
    }
}
