// The pieces the level set-ups build scenes from: assets kept for the run by name (as Unity keeps loaded assets:
// blank placeholders), objects and prefabs, renderers, colliders, animations, a camera, UI screens and items,
// and the mini-games' toolbar with its dialogs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every texture, audio clip and animation clip in one dictionary keyed by kind and name
/// (textures also by size), so a repeated request returns the same object. Objects, renderers,
/// colliders, the camera and UI screens are built on top of that cache. Level set-ups make items
/// with Button, Text, Image or Anim2D, optionally wrap them with Hidden or With, and pass them to
/// Ui, which adds the screen component and appends the items in the order given. Toolbar puts the
/// bar and its two dialogs as three components on one object.
/// </summary>
public static class Kit
{
    /// <summary>
    /// The keys look like "tex:Name:WxH", "clip:Name" and "anim:ObjectName:ClipName". Entries are
    /// never removed, so they last for the run.
    /// </summary>
    private static Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

    public static Texture2D Tex(string inName, int inWidth = 64, int inHeight = 64)
    {
        Object t;
        // Because size is part of the key, Tex("A") and Tex("A", 525, 394) are two different
        // textures, stored under "tex:A:64x64" and "tex:A:525x394".
        if (!sAssets.TryGetValue("tex:" + inName + ":" + inWidth + "x" + inHeight, out t))
            sAssets["tex:" + inName + ":" + inWidth + "x" + inHeight] = t = Texture2D.Blank(inName, inWidth, inHeight);
        return (Texture2D)t;
    }

    public static Texture[] Texs(params string[] inNames)
    {
        // Texs passes no size, so every texture it returns is 64x64.
        return System.Array.ConvertAll(inNames, n => (Texture)Tex(n));
    }

    public static AudioClip Clip(string inName, float inSeconds = 1f)
    {
        Object c;
        // The key holds only the name, so the first request decides the length. Clip("X", 2f)
        // followed by Clip("X") returns the 2-length clip.
        if (!sAssets.TryGetValue("clip:" + inName, out c))
            sAssets["clip:" + inName] = c = new AudioClip(inName, inSeconds);
        return (AudioClip)c;
    }

    public static AudioClip[] Clips(params string[] inNames)
    {
        return System.Array.ConvertAll(inNames, n => Clip(n));
    }

    // An object in the scene, or (inPrefab, its children too) kept as an asset until it is instantiated.
    public static GameObject Obj(string inName, Vector3 inPosition, GameObject inParent = null, bool inPrefab = false)
    {
        GameObject go = inPrefab ? Host.Prefab(inName) : new GameObject(inName);
        if (inParent != null)
            go.transform.parent = inParent.transform;
        go.transform.localPosition = inPosition;
        return go;
    }

    // A renderer with one material for each texture name ("" for none).
    public static Renderer Rend(GameObject inObject, params string[] inTextures)
    {
        Renderer r = inObject.AddComponent<MeshRenderer>();
        // Every material is named after the object. An empty name gives a material with no
        // texture, and other names go through Tex at 64x64.
        r.sharedMaterials = System.Array.ConvertAll(inTextures, t =>
        {
            Material m = new Material(inObject.name);
            if (t.Length > 0)
                m.mainTexture = Tex(t);
            return m;
        });
        return r;
    }

    public static BoxCollider Box(GameObject inObject, float inWidth = 1f, float inHeight = 1f, float inDepth = 1f)
    {
        BoxCollider b = inObject.AddComponent<BoxCollider>();
        b.size = new Vector3(inWidth, inHeight, inDepth);
        return b;
    }

    // Legacy animation clips as "Name:seconds"; clips are assets kept for the run.
    public static Animation Anim(GameObject inObject, params string[] inClips)
    {
        Animation a = inObject.AddComponent<Animation>();
        a.clips = System.Array.ConvertAll(inClips, c =>
        {
            string[] parts = c.Split(':');
            Object clip;
            // The key uses the object's name, so two objects with the same name share clips, and
            // the first length given wins. The length is parsed with the invariant culture, so
            // "1.5" reads the same in any locale. An entry with no ':' throws an
            // IndexOutOfRangeException on parts[1].
            if (!sAssets.TryGetValue("anim:" + inObject.name + ":" + parts[0], out clip))
                sAssets["anim:" + inObject.name + ":" + parts[0]] = clip = new AnimationClip(parts[0], float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
            return (AnimationClip)clip;
        });
        // The first clip becomes the default, or null when no clips are given.
        a.clip = a.clips.Length > 0 ? a.clips[0] : null;
        return a;
    }

    // The main camera, looking along +z from its position.
    public static Camera MainCamera(Vector3 inPosition, bool inOrthographic = false, float inSize = 5f)
    {
        GameObject go = Obj("Main Camera", inPosition);
        go.tag = "MainCamera";
        Camera c = go.AddComponent<Camera>();
        c.orthographic = inOrthographic;
        // The size is set even when the camera is perspective.
        c.orthographicSize = inSize;
        return c;
    }

    public static T Ui<T>(string inName, params UiItem[] inItems) where T : UiInterface
    {
        return Ui<T>(new GameObject(inName), inItems);
    }

    public static T Ui<T>(GameObject inObject, params UiItem[] inItems) where T : UiInterface
    {
        T ui = inObject.AddComponent<T>();
        // Items are appended after any the component already holds, in argument order.
        ui._Items.AddRange(inItems);
        return ui;
    }

    public static T Item<T>(T inItem, string inName, float inX, float inY, int inWidth, int inHeight, string inTexture) where T : UiItem
    {
        inItem.SetName(inName);
        inItem.SetPosition(inX, inY);
        // When a texture is given, its size comes from the texture created at inWidth x inHeight.
        // Otherwise only the pixel scale is set.
        if (inTexture != null)
            inItem.SetTexture(Tex(inTexture, inWidth, inHeight));
        else
            inItem.SetScaleInPixels(inWidth, inHeight);
        return inItem;
    }

    public static UiButton Button(string inName, float inX, float inY, int inWidth = 80, int inHeight = 60, string inTexture = null)
    {
        return Item(new UiButton(), inName, inX, inY, inWidth, inHeight, inTexture);
    }

    public static UiText Text(string inName, string inText, float inX, float inY, int inWidth = 160, int inHeight = 30)
    {
        UiText t = Item(new UiText(), inName, inX, inY, inWidth, inHeight, null);
        t.SetText(inText);
        return t;
    }

    public static UiItem Image(string inName, string inTexture, float inX, float inY, int inWidth = 64, int inHeight = 64)
    {
        UiItem i = Item(new UiItem(), inName, inX, inY, inWidth, inHeight, inTexture);
        // Images do not take clicks unless a caller turns this back on.
        i.SetInteractive(false);
        return i;
    }

    public static UiAnim2D Anim2D(string inName, float inX, float inY, int inWidth, int inHeight, params float[] inLengths)
    {
        // The item's name doubles as its texture name, so the texture is cached under that name
        // and the item's size.
        UiAnim2D a = Item(new UiAnim2D(), inName, inX, inY, inWidth, inHeight, inName);
        a._AnimLengths = inLengths;
        return a;
    }

    public static T Hidden<T>(T inItem) where T : UiItem
    {
        inItem.SetVisibility(false);
        return inItem;
    }

    public static T With<T>(T inItem, params UiItem[] inChildren) where T : UiItem
    {
        // Children are appended to any the item already has.
        inItem._ChildItems.AddRange(inChildren);
        return inItem;
    }

    // The mini-games' toolbar (back, help, speaker, skip) and its done and incomplete dialogs, forwarding to inGame.
    public static GameObject Toolbar(GameObject inGame)
    {
        GameObject go = new GameObject("PfUiXsAppButtons");
        UiXsAppButtons bar = Ui<UiXsAppButtons>(go, Button("XsBtnBack", 10, 10), Button("XsBtnHelp", 10, 80),
            Anim2D("XsBtnSpeaker", 10, 150, 80, 60, 1f), Hidden(Button("SkipBtn", 710, 530)));
        // The bar forwards its messages to the game object passed in.
        bar._MessageForwardObject = inGame;
        // The done and incomplete dialogs are added to the same object as the bar and start
        // hidden.
        UiXsDoneDB done = Ui<UiXsDoneDB>(go, Button("BtnDoneDB", 320, 260, 160, 80));
        done._DoneVO = Clip("VoWellDone");
        done._Visible = false;
        UiXsIncompleteDB incomplete = Ui<UiXsIncompleteDB>(go, Button("BtnIncompleteDB", 320, 260, 160, 80));
        incomplete._IncompleteVO = Clip("VoTryAgain");
        incomplete._Visible = false;
        return go;
    }
}
