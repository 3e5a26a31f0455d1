using UnityEngine;

public class CoBundleLoader
{
    // The bundle "ROOT/bundle" if it has been loaded, else null.
    public static AssetBundle FindBundle(string inBundleID)
    {
        return (AssetBundle)RsResourceManager.Load(inBundleID);
    }

    public static Texture LoadTexture(AssetBundle inBundle, string inAsset)
    {
        if (inBundle == null)
        {
            return null;
        }
        return (Texture)inBundle.Load(inAsset, typeof(Texture));
    }
}
