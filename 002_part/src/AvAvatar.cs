// The avatar: where it starts in the next level.
public class AvAvatar
{
    public static string pStartLocation { get; set; }
}
