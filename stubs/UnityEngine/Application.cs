// Stand-in for UnityEngine.Application: the game's platform (Android), levels through the host's table,
// and Quit and OpenURL printed as they happen.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at Android and writable, while Unity's platform is read-only and names the real
        /// device.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isQuitting { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor; }
        }

        // This machine has no network.
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        // Where the game's run-time files (data/) are, beside the build output.
        public static string dataPath { get { return System.IO.Path.Combine(System.AppContext.BaseDirectory, "data"); } }

        public static void LoadLevel(string inName)
        {
            Host.LoadLevel(inName);
        }

        public static void Quit()
        {
            Host.Print("[app] Quit");
            // The process keeps running; the flag only ends Program's input loop, whereas Unity's
            // Quit closes the application.
            isQuitting = true;
        }

        public static void OpenURL(string inURL)
        {
            Host.Print("[app] OpenURL " + inURL);
        }
    }

    public static class Debug
    {
        public static void Log(object inMessage)
        {
            Host.Print("[log] " + inMessage);
        }

        public static void LogWarning(object inMessage)
        {
            Host.Print("[warning] " + inMessage);
        }

        public static void LogError(object inMessage)
        {
            Host.Print("[error] " + inMessage);
        }
    }
}
