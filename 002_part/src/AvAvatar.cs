// The avatar: where it starts in the next level.
public class AvAvatar
{
    private static string mStartLocation;

    public static string pStartLocation
    {
        get { return mStartLocation; }
        set { mStartLocation = value; }
    }
}
