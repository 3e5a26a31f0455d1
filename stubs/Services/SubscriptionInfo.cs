// Stand-in for the membership service: the child is not a member; only a test's own call may set it.
public class SubscriptionInfo
{
    public static bool pIsMember { get; set; }
}
