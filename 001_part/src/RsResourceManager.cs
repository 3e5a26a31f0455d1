/*
 * One hidden manager object is made on first use and kept across levels, and it runs each
 * asynchronous load as a coroutine. Bundles are cached by URL, so a second load of the same
 * .unity3d gets the first AssetBundle, and the one-argument Load only looks in that cache.
 * LoadLevel also makes a persistent load-screen object that stays until DestroyLoadScreen is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Loads the game's files from data/ (a URL such as "RS_CONTENT/TbLGLessons.xml" is data/RS_CONTENT/TbLGLessons.xml):
// an .xml as its text, a .unity3d as an AssetBundle, an image as a Texture; the answer comes on a later frame.
public class RsResourceManager : MonoBehaviour
{
    /// <summary>
    /// Holds 0 from StartLevelLoad until OnLevelWasLoaded sets it back to null.
    /// </summary>
    public static object mLevelProgress = null;

    private static RsResourceManager mInstance = null;
    private static Dictionary<string, AssetBundle> mBundles = new Dictionary<string, AssetBundle>();
    private static GameObject mLoadScreen = null;

    private static RsResourceManager pInstance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("PfRsResourceManager");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<RsResourceManager>();
            }
            return mInstance;
        }
    }

    public static void Load(string inURL, RsResourceEventHandler inHandler)
    {
        pInstance.StartCoroutine(pInstance.LoadLater(inURL, inHandler));
    }

    public static object Load(string inURL)
    {
        AssetBundle bundle;
        // Only bundles cached by LoadLater are found, and a null or destroyed cached bundle reads
        // as not found.
        return mBundles.TryGetValue(inURL, out bundle) && bundle != null ? bundle : null;
    }

    public static void LoadLevel(string inLevel)
    {
        if (mLoadScreen == null)
        {
            mLoadScreen = new GameObject("PfLoadScreen");
            DontDestroyOnLoad(mLoadScreen);
        }
        pInstance.StartLevelLoad(inLevel);
    }

    public static void DestroyLoadScreen()
    {
        if (mLoadScreen != null)
        {
            Destroy(mLoadScreen);
            mLoadScreen = null;
        }
    }

    private void StartLevelLoad(string inLevel)
    {
        mLevelProgress = 0.0f;
        Application.LoadLevel(inLevel);
    }

    private void OnLevelWasLoaded(int inLevel)
    {
        mLevelProgress = null;
    }

    private IEnumerator LoadLater(string inURL, RsResourceEventHandler inHandler)
    {
        // Waiting one frame makes the handler run after Load has returned, never inside it.
        yield return null;
        object file = null;
        string path = Path.Combine(Application.dataPath, inURL);
        string ext = Path.GetExtension(inURL).ToLowerInvariant();
        if (ext == ".unity3d")
        {
            AssetBundle bundle = (AssetBundle)Load(inURL);
            if (bundle == null)
            {
                // The result is cached even when null, and a null entry reads as absent, so the
                // next load of this URL tries the file again.
                bundle = AssetBundle.CreateFromFile(path);
                mBundles[inURL] = bundle;
            }
            file = bundle;
        }
        else if (File.Exists(path))
        {
            if (ext == ".png" || ext == ".jpg")
            {
                // LoadImage replaces the 64x64 size with the image's own.
                Texture2D texture = new Texture2D(64, 64);
                texture.name = Path.GetFileNameWithoutExtension(inURL);
                texture.LoadImage(File.ReadAllBytes(path));
                file = texture;
            }
            else
            {
                file = File.ReadAllText(path);
            }
        }
        // This is reached for a missing non-bundle file or a bundle that could not be made, and
        // the handler then gets null with progress 0.
        if (file == null)
        {
            UtDebug.LogError("Could not load " + inURL);
            inHandler(inURL, RsResourceLoadEvent.ERROR, 0.0f, null);
        }
        else
        {
            inHandler(inURL, RsResourceLoadEvent.COMPLETE, 1.0f, file);
        }
    }
}
