/*
 * Static helpers for Unity objects: set one material's texture, set a layer through a whole
 * hierarchy, and check network reachability.
 */
using UnityEngine;

public class UtUtilities
{
    public static void SetObjectTexture(GameObject inObject, int inMaterialIndex, Texture inTexture)
    {
        // Reading materials gives the object its own material copies, so the shared material stays
        // unchanged.
        inObject.renderer.materials[inMaterialIndex].mainTexture = inTexture;
    }

    public static void SetLayerRecursively(GameObject inObject, int inLayer)
    {
        inObject.layer = inLayer;
        foreach (Transform child in inObject.transform)
        {
            // The recursion reaches every descendant, depth first.
            SetLayerRecursively(child.gameObject, inLayer);
        }
    }

    public static bool IsConnectedToWWW()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
