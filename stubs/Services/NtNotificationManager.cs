// Stand-in for the push-notification manager: this machine has no push service, so the install id stays unset.
public class NtNotificationManager
{
    public static string pInstallID { get; private set; }
}
