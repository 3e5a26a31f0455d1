// Stand-in for Unity's iOS-only settings, which the game reads on every platform: this is not an iPhone.
namespace UnityEngine
{
    public enum iPhoneGeneration
    {
        Unknown,
        iPhone,
        iPhone3G,
        iPhone3GS,
        iPodTouch1Gen,
        iPodTouch2Gen,
        iPodTouch3Gen,
        iPad1Gen
    }

    public static class iPhoneSettings
    {
        // The host may say which device this is; it is none of them.
        public static iPhoneGeneration generation = iPhoneGeneration.Unknown;
    }

    public static class iPhoneUtils
    {
        public static bool isApplicationGenuineAvailable { get { return false; } }
        public static bool isApplicationGenuine { get { return false; } }
    }
}
