// Stand-in for the Java class com.unity3d.player.UnityPlayer: the running activity, and UnitySendMessage, by which
// the Java side answers a script (a message to the GameObject of that name, with one string).
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

        public static void UnitySendMessage(string inGameObject, string inMethod, string inMessage)
        {
            GameObject go = GameObject.Find(inGameObject);
            if (go != null)
                go.SendMessage(inMethod, inMessage, SendMessageOptions.DontRequireReceiver);
        }
    }
}
