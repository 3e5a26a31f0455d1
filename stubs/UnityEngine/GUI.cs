// Stand-in for Unity's immediate-mode GUI: what would be drawn this frame is recorded (for `show`), not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : Object
    {
    }

    public static class GUI
    {
        public static GUISkin skin;
        internal static List<string> sDrawn = new List<string>();

        // What the scripts' OnGUI drew in the last frame.
        public static IList<string> Drawn { get { return sDrawn; } }

        internal static void BeginFrame()
        {
            sDrawn.Clear();
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect inArea)
        {
        }

        public static void EndArea()
        {
        }

        public static void Box(string inText)
        {
            GUI.sDrawn.Add(inText);
        }
    }
}
