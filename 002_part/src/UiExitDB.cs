// The hub's exit dialog: nothing in the game opens it; while it is shown mIsDbOpen is true.
public class UiExitDB : UiInterface
{
    public static bool mIsDbOpen = false;

    public override void Show(bool inShow)
    {
        base.Show(inShow);
        mIsDbOpen = inShow;
    }
}
