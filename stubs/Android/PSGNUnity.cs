// Stand-in for the Java side of the PSGN social/billing plug-in (com.lordario.psgn.unity.PSGNUnity) that
// 003_PSGNUnityPlugin's Android shim calls. It prints each call as it gets it ("[psgn] PSGN_init ...") and keeps
// what it is handed; init answers its callback; a licence check always refuses (its fail callback); billing never
// reports a purchase.
using System.Collections.Generic;
using UnityEngine;
using com.unity3d.player;

namespace com.lordario.psgn.unity
{
    public static class PSGNUnity
    {
        public static bool Initialized;
        public static bool Started;
        public static bool Paused;
        public static bool IconShown;
        public static string BillingObject;
        public static Dictionary<string, string> Properties = new Dictionary<string, string>();
        public static List<string> Actions = new List<string>();

        public static void PSGN_init(AndroidJavaObject inActivity, string inGameObject, string inCallback)
        {
            Host.Print("[psgn] PSGN_init " + inGameObject + " " + inCallback);
            Initialized = true;
            UnityPlayer.UnitySendMessage(inGameObject, inCallback, "ready");
        }

        public static void PSGN_started(AndroidJavaObject inActivity)
        {
            Host.Print("[psgn] PSGN_started");
            Started = true;
            Paused = false;
        }

        public static void PSGN_paused(AndroidJavaObject inActivity)
        {
            Host.Print("[psgn] PSGN_paused");
            Paused = true;
        }

        public static void PSGN_setBilling(string inGameObject, string inOnSuccess, string inOnFail, string inOnCancel, string inOnRestore)
        {
            Host.Print("[psgn] PSGN_setBilling " + string.Join(" ", inGameObject, inOnSuccess, inOnFail, inOnCancel, inOnRestore));
            BillingObject = inGameObject;
        }

        public static void PSGN_setProperty(AndroidJavaObject inActivity, string inKey, string inValue)
        {
            Host.Print("[psgn] PSGN_setProperty " + inKey + " " + inValue);
            Properties[inKey] = inValue;
        }

        public static void PSGN_showIcon(AndroidJavaObject inActivity)
        {
            Host.Print("[psgn] PSGN_showIcon");
            IconShown = true;
        }

        public static void PSGN_hideIcon(AndroidJavaObject inActivity)
        {
            Host.Print("[psgn] PSGN_hideIcon");
            IconShown = false;
        }

        public static void PSGN_doAction(AndroidJavaObject inActivity, string inAction, string inJson)
        {
            Host.Print("[psgn] PSGN_doAction " + inAction + " " + inJson);
            Actions.Add(inAction + " " + inJson);
        }

        public static bool PSGN_isPSGNReady()
        {
            Host.Print("[psgn] PSGN_isPSGNReady " + Initialized);
            return Initialized;
        }

        public static void PSGN_checkLicense(string inGameObject, string inOnComplete, string inOnFail)
        {
            Host.Print("[psgn] PSGN_checkLicense " + inGameObject + " " + inOnComplete + " " + inOnFail);
            UnityPlayer.UnitySendMessage(inGameObject, inOnFail, "not licensed");
        }
    }
}
