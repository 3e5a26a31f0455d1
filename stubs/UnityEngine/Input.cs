// Stand-in for UnityEngine.Input: the mouse, keys and touch count that the host sets for the next frame
// (Host.SetMouse, Host.SetKey). A held mouse button is one touch, as on the game's Android devices.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        internal static Vector3 sMousePosition;
        internal static bool sMouseHeld;
        internal static bool sMouseWasHeld;
        internal static HashSet<KeyCode> sKeysHeld = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> sKeysWereHeld = new HashSet<KeyCode>();
        internal static bool sReset;

        public static Vector3 mousePosition { get { return sMousePosition; } }
        /// <summary>
        /// One touch while the left button is held, unlike Unity on a desktop, where the mouse adds
        /// no touch.
        /// </summary>
        public static int touchCount { get { return sMouseHeld && !sReset ? 1 : 0; } }

        public static bool GetMouseButton(int inButton)
        {
            return inButton == 0 && sMouseHeld && !sReset;
        }

        public static bool GetMouseButtonDown(int inButton)
        {
            return inButton == 0 && sMouseHeld && !sMouseWasHeld && !sReset;
        }

        public static bool GetMouseButtonUp(int inButton)
        {
            return inButton == 0 && !sMouseHeld && sMouseWasHeld && !sReset;
        }

        public static bool GetKeyDown(KeyCode inKey)
        {
            return sKeysHeld.Contains(inKey) && !sKeysWereHeld.Contains(inKey) && !sReset;
        }

        public static bool GetKeyUp(KeyCode inKey)
        {
            return !sKeysHeld.Contains(inKey) && sKeysWereHeld.Contains(inKey) && !sReset;
        }

        public static bool GetKeyDown(string inName)
        {
            return GetKeyDown(KeyFromName(inName));
        }

        public static bool GetKeyUp(string inName)
        {
            return GetKeyUp(KeyFromName(inName));
        }

        public static void ResetInputAxes()
        {
            sReset = true;
        }

        // "a", "1", "space", "escape" or a KeyCode name.
        public static KeyCode KeyFromName(string inName)
        {
            if (inName.Length == 1 && char.IsLetter(inName[0]))
                return KeyCode.A + (char.ToLowerInvariant(inName[0]) - 'a');
            if (inName.Length == 1 && char.IsDigit(inName[0]))
                return KeyCode.Alpha0 + (inName[0] - '0');
            KeyCode key;
            if (System.Enum.TryParse(inName, true, out key))
                return key;
            // An unknown name gives None here, so a key query by string is simply false, where
            // Unity throws an ArgumentException.
            return KeyCode.None;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 in this stub, unlike Unity, which gives the real screen size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
        public static bool showCursor = true;
    }
}
