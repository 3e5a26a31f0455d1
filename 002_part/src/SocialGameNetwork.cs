using UnityEngine;
using PSGNUnityPlugin;

// The game's side of the PSGN social plug-in: the Android shim on Android, the editor shim elsewhere.
public class SocialGameNetwork
{
    private static PSGNShimInterface mShim = null;

    public static void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mShim = PSGNAndroidShim.getInstance();
        }
        else
        {
            mShim = PSGNEditorShim.getInstance();
        }
        mShim.init("PfUiTitle", "OnPSGNInit");
        mShim.started();
    }

    public static void ShowIcon(bool inShow)
    {
        if (inShow)
        {
            mShim.showIcon();
        }
        else
        {
            mShim.hideIcon();
        }
    }

    public static void Pause(bool inPause)
    {
        if (inPause)
        {
            mShim.paused();
        }
        else
        {
            mShim.started();
        }
    }
}
