// The example: loads the avatar parts from the master table and from a store, prints them with their locks, loads
// a variation and a style, swaps a mesh and saves the choice to AvatarData; then GrFog, StarSign and the PSGN
// plug-in's calls that the game itself doesn't make.
//   dotnet run --project example
using System;
using System.Collections.Generic;
using PSGNUnityPlugin;
using UnityEngine;

/// <summary>
/// Runs one fixed demonstration in order. The state each section leaves behind is used by the next:
/// the "Choosing" section works on the hair part fetched in store mode, and AvatarData is read only
/// after the saves.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each stage waits through RunUntil or Host.Step before reading what it started, because the
    /// calls here hand back objects whose contents are filled in on later frames.
    /// </summary>
    public static void Main()
    {
        Console.WriteLine("Member: " + SubscriptionInfo.pIsMember);
        Console.WriteLine("-- Parts from the master table RS_SHARED/TbAvatarParts.xml");
        AvPartAssets.mUseDB = false;
        AvPart hair = AvPartAssets.GetPartData("Hair");
        AvPart.StyleContainer eyes = AvPartAssets.GetSharedStyle("Eyes");
        // GetPartData returns the part before its variations are set, so frames are stepped until
        // _Variations is non-null.
        RunUntil(() => hair._Variations != null);
        // Styles are set up on the shared Eyes container and on every hair variation. The wait
        // then lasts until neither the container nor any variation (checked with Array.Exists)
        // still has styles pending.
        eyes.SetupStyles();
        foreach (AvPart.Variation v in hair._Variations)
            v.SetupStyles();
        RunUntil(() => !eyes.pHasPendingStyles && !Array.Exists(hair._Variations, v => v.pHasPendingStyles));
        PrintParts();

        Console.WriteLine("-- Parts from store 101 and the inventory");
        // Unity carries out Destroy at the end of a frame, so a frame is stepped before the flags
        // switch to the store and inventory source.
        GameObject.Destroy(GameObject.Find("AvatarAssets"));
        Host.Step();
        AvPartAssets.mUseDB = true;
        AvPartAssets.mStoreIDs = new int[] { 101 };
        hair = AvPartAssets.GetPartData("Hair");
        Host.Step();
        PrintParts();

        Console.WriteLine("-- Choosing");
        // Indexes 1 and 0 are used as they stand. A store with fewer than two hair variations
        // throws IndexOutOfRangeException here.
        AvPart.Variation shortHair = hair._Variations[1];
        AvPart.Variation spiky = hair._Variations[0];
        AvPart.Variation head = AvPartAssets.GetPartData("Head")._Variations[0];
        shortHair.Load();
        spiky.Load();
        head.Load();
        // All three variations must be loaded, and so must each one's default style, before
        // geometry or textures are touched.
        RunUntil(() => Ready(shortHair) && Ready(spiky) && Ready(head));
        Transform avatarHair = shortHair.pGeometry[0].Instantiate();
        // The cast throws InvalidCastException if the first geometry's renderer is not skinned.
        SkinnedMeshRenderer skin = (SkinnedMeshRenderer)AvPart.Geometry.FindRenderer(avatarHair);
        // String concatenation evaluates left to right. The first mesh name is read before
        // SwapMesh runs and the second after, so the line shows the mesh before and after the
        // swap.
        Console.WriteLine("Avatar hair mesh " + skin.sharedMesh.name + "; swapped: " + hair.SwapMesh(avatarHair, spiky._Name, 0) + ", now " + skin.sharedMesh.name);
        AvPart.Style hairStyle = spiky.GetDefaultStyle();
        AvPart.Style face = head.GetDefaultStyle();
        Console.WriteLine("Hair style " + hairStyle._Name + ": texture " + hairStyle.pTextures[0].name + ", icon " + spiky.pIcon.name);
        // pxOffsets may be null, and then "none" is printed. Otherwise only the eyes and mouth
        // slots are shown.
        Vector3[] offsets = face.pxOffsets;
        Console.WriteLine("Head style " + face._Name + ": offsets " + (offsets == null ? "none" : offsets[AvPart.Style.EYES_OFFSET_INDEX] + " " + offsets[AvPart.Style.MOUTH_OFFSET_INDEX]));
        hairStyle.SaveStyleToAvatar("Hair");
        face.SaveStyleToAvatar("Head");
        face.SaveOffsetToAvatar("Head");
        face.SavePresetToAvatar();
        // Reads AvatarData back by part name and slot index, after the four saves above.
        Console.WriteLine("AvatarData: Hair " + AvatarData.GetStyleTexture("Hair", AvPart.Style.PRIMARY_INDEX)
            + ", Head " + AvatarData.GetStyleTexture("Head", AvPart.Style.PRIMARY_INDEX)
            + " eyes at " + AvatarData.GetStyleOffset("Head", AvPart.Style.EYES_OFFSET_INDEX)
            + ", Eyes " + AvatarData.GetStyleTexture("Eyes", AvPart.Style.OPEN_INDEX) + "/" + AvatarData.GetStyleTexture("Eyes", AvPart.Style.CLOSED_INDEX)
            + ", Skin " + AvatarData.GetStyleTexture("Skin", AvPart.Style.PRIMARY_INDEX));

        Console.WriteLine("-- GrFog");
        GrFog fog = new GameObject("Fog").AddComponent<GrFog>();
        fog._fogColor = Color.white;
        fog._fogDensity = 0.2f;
        fog._ambientLight = Color.grey;
        // Prints RenderSettings after Activate and again after Restore, so the two lines show what
        // each call changed.
        fog.Activate();
        Console.WriteLine("Activated: fog " + RenderSettings.fog + ", density " + RenderSettings.fogDensity);
        fog.Restore();
        Console.WriteLine("Restored: fog " + RenderSettings.fog + ", density " + RenderSettings.fogDensity);

        Console.WriteLine("-- StarSign");
        // The GUIText object, the renderer and the TextCamera child are all in place before
        // StarSign is added. A frame is stepped before AddStar is called.
        new GameObject("StarTextGUIText").AddComponent<GUIText>();
        GameObject signObject = new GameObject("StarSign");
        signObject.AddComponent<MeshRenderer>();
        new GameObject("TextCamera").transform.parent = signObject.transform;
        StarSign sign = signObject.AddComponent<StarSign>();
        sign._ModuleName = "Avatar";
        Host.Step();
        sign.AddStar();
        // The cast throws if the material's main texture is not a Texture2D.
        Console.WriteLine("Stars: " + sign.GetNumberStars() + ", the sign shows " + ((Texture2D)signObject.renderer.material.mainTexture).text);

        Console.WriteLine("-- PSGN plug-in, as the game gets it");
        // The receiver object is named "PsgnAnswers", and that name is passed to every call below
        // along with the names of its methods. The plug-in reaches the receiver through this name.
        PsgnAnswers answers = new GameObject("PsgnAnswers").AddComponent<PsgnAnswers>();
        PSGNShimInterface psgn = PSGNAndroidShim.getInstance();
        psgn.init("PsgnAnswers", "OnAnswer");
        psgn.setBilling("PsgnAnswers", "OnPurchased", "OnAnswer", "OnAnswer", "OnAnswer");
        psgn.checkLicense("PsgnAnswers", "OnLicensed", "OnRefused");
        psgn.setProperty("language", "en");
        // Builds the action's values from a dictionary of the game name and its star count.
        psgn.doAction("gameOver", PSGNUtil.CreateValuesString(new Dictionary<string, object> { { "game", "SbSoundbox" }, { "stars", 1 } }));
        Console.WriteLine("isPSGNReady: " + psgn.isPSGNReady());
        Host.Step();
        // mPurchases is read only after a frame has been stepped since the calls above.
        Console.WriteLine("Purchases reported: " + answers.mPurchases);
    }

    private static bool Ready(AvPart.Variation inVariation)
    {
        // GetDefaultStyle is called on every poll, so its state is checked afresh each frame.
        return inVariation.pState == AvPart.State.READY && inVariation.GetDefaultStyle().pState == AvPart.State.READY;
    }

    private static void RunUntil(Func<bool> inDone)
    {
        // Checks the condition before each frame, so nothing is stepped if it already holds. It
        // gives up silently after 500 frames, and callers then carry on as if the condition held.
        for (int i = 0; i < 500 && !inDone(); i++)
            Host.Step();
    }

    private static void PrintParts()
    {
        // Lists every part type's variations with their styles, then every shared style container.
        foreach (string name in AvPart.mTypeNames)
        {
            AvPart part = AvPartAssets.GetPartData(name);
            for (int i = 0; i < part.VariationCount(); i++)
            {
                Console.WriteLine(name + " variation " + part._Variations[i]._Name + Lock(part._Variations[i].pLocked));
                PrintStyles(part._Variations[i]);
            }
        }
        foreach (string name in AvPart.mSharedStyleNames)
        {
            Console.WriteLine(name + " styles");
            PrintStyles(AvPartAssets.GetSharedStyle(name));
        }
    }

    private static void PrintStyles(AvPart.StyleContainer inStyles)
    {
        // A container whose styles are not set up yet prints nothing.
        if (inStyles._Styles == null)
            return;
        foreach (AvPart.Style style in inStyles._Styles)
        {
            Console.WriteLine("  style " + style._Name + Lock(style.pLocked));
            if (style._SubPartVariations != null)
            {
                foreach (AvPart.Variation sub in style._SubPartVariations)
                    Console.WriteLine("    sub-part " + sub._Type + " " + sub._Name + Lock(sub.pLocked));
            }
        }
    }

    private static string Lock(bool inLocked)
    {
        return inLocked ? " (locked)" : "";
    }
}

// The example's receiver of the plug-in's answers, which come back by message.
public class PsgnAnswers : MonoBehaviour
{
    /// <summary>
    /// Counted by OnPurchased and read by Main.
    /// </summary>
    public int mPurchases;

    private void OnAnswer(string inText)
    {
        Console.WriteLine("PSGN answers: " + inText);
    }

    private void OnLicensed(string inText)
    {
        Console.WriteLine("Licensed: " + inText);
    }

    private void OnRefused(string inText)
    {
        Console.WriteLine("Licence refused: " + inText);
    }

    private void OnPurchased(string inText)
    {
        mPurchases++;
    }
}
