// Avatar parts (AvPart, AvPartAssets): from the master table, from the store and inventory, the locks, saving.
using System;
using UnityEngine;
using Xunit;

public class AvatarTests : EngineTest
{
    /// <summary>
    /// Sets the static source flag (true for the store and inventory path, false for the master
    /// table) and a store ID list holding only 101, then steps frames until the part's variations
    /// arrive; the assert fails the test if they never do.
    /// </summary>
    private static AvPart LoadParts(bool inFromStore, string inPart)
    {
        AvPartAssets.mUseDB = inFromStore;
        AvPartAssets.mStoreIDs = new int[] { 101 };
        AvPart part = AvPartAssets.GetPartData(inPart);
        Assert.True(RunUntil(() => part._Variations != null));
        return part;
    }

    /// <summary>
    /// Starts loading the variation and steps frames until both it and its default style are READY;
    /// the null check guards the pState read while no default style exists yet.
    /// </summary>
    private static AvPart.Style LoadDefaultStyle(AvPart.Variation inVariation)
    {
        inVariation.Load();
        Assert.True(RunUntil(() => inVariation.pState == AvPart.State.READY && inVariation.GetDefaultStyle() != null
            && inVariation.GetDefaultStyle().pState == AvPart.State.READY));
        return inVariation.GetDefaultStyle();
    }

    [Fact]
    public void MasterTableGivesVariationsStylesAndMeshesToSwap()
    {
        AvPart hair = LoadParts(false, "Hair");
        Assert.Equal(new[] { "AvHair.unity3d/IcoHairShort", "AvHair.unity3d/IcoHairLong" }, Array.ConvertAll(hair._Variations, v => v._Name));
        AvPart.Variation shortHair = hair._Variations[0];
        AvPart.Style style = LoadDefaultStyle(shortHair);
        // The long variation is loaded too, since the swap below moves the mesh to it.
        LoadDefaultStyle(hair._Variations[1]);
        Assert.Equal("IcoHairShort", shortHair.pIcon.name);
        Assert.Equal("HairShortBrown", style.pTextures[0].name);

        Transform avatarHair = shortHair.pGeometry[0].Instantiate();
        // A name that is not one of the part's variations gives false and a loaded variation gives
        // true; after the swap, the renderer found on the instance carries the long hair mesh.
        Assert.False(hair.SwapMesh(avatarHair, "AvHair.unity3d/IcoHairNone", 0));
        Assert.True(hair.SwapMesh(avatarHair, hair._Variations[1]._Name, 0));
        Assert.Equal("HairLong", ((SkinnedMeshRenderer)AvPart.Geometry.FindRenderer(avatarHair)).sharedMesh.name);

        AvPart.SharedStyle eyes = AvPartAssets.GetSharedStyle("Eyes");
        // Setting up shared styles finishes over later frames, so the count is read only once
        // nothing is pending.
        eyes.SetupStyles();
        Assert.True(RunUntil(() => !eyes.pHasPendingStyles));
        Assert.Equal(2, eyes._Styles.Length);
    }

    [Fact]
    public void StoreAndInventoryGiveVariationsWithSubPartsAndOffsets()
    {
        AvPart hair = LoadParts(true, "Hair");
        // From the store, names carry the RS_SHARED prefix and the part has mesh swapping turned
        // on.
        Assert.Equal(new[] { "RS_SHARED/AvHair.unity3d/IcoHairSpikyRed", "RS_SHARED/AvHair.unity3d/IcoHairShortBrown" }, Array.ConvertAll(hair._Variations, v => v._Name));
        Assert.True(hair._MeshSwapEnabled);
        Assert.Equal(2, AvPartAssets.GetSharedStyle("Eyes")._Styles.Length);
        // A part with no store items has null variations, yet a Top style can still name Hat as
        // its sub-part's type.
        Assert.Null(AvPartAssets.GetPartData("Hat")._Variations);
        Assert.Equal("Hat", AvPartAssets.GetPartData("Top")._Variations[0]._Styles[0]._SubPartVariations[0]._Type);

        AvPart.Style face = LoadDefaultStyle(AvPartAssets.GetPartData("Head")._Variations[0]);
        // The head style's eyes offset, (0.1, 0.3, 0), comes with the store data.
        Assert.Equal(new Vector3(0.1f, 0.3f, 0f), face.pxOffsets[AvPart.Style.EYES_OFFSET_INDEX]);

        // an icon bundle that fails to load still lets the variation and its style finish loading
        AvPart.Variation spiky = hair._Variations[0];
        spiky.pVariationItem.IconName = "RS_SHARED/AvGone.unity3d/IcoHairSpikyRed";
        Assert.Equal("HairSpikyRed", LoadDefaultStyle(spiky).pTextures[0].name);
    }

    [Theory]
    [InlineData(false, "AvHair.unity3d/IcoHairShortBrown")]
    [InlineData(true, "AvHair.unity3d/IcoHairShortGold")]
    public void MembersOnlyItemsAreLockedOrLeftOutForANonMember(bool inMember, string inDefaultStyle)
    {
        SubscriptionInfo.pIsMember = inMember;
        AvPart hair = LoadParts(false, "Hair");
        // Only the second hair variation is members-only: it is locked for a non-member, and the
        // first variation's default style differs with membership.
        Assert.Equal(!inMember, hair._Variations[1].pLocked);
        Assert.Equal(inDefaultStyle, LoadDefaultStyle(hair._Variations[0])._Name);

        NewRun();
        SubscriptionInfo.pIsMember = inMember;
        AvPart.Style pirate = LoadParts(true, "Top")._Variations[0]._Styles[0];
        // Both the pirate style and its sub-part variation lock for a non-member, while the store
        // hair's default style stays unlocked either way.
        Assert.Equal(!inMember, pirate.pLocked);
        Assert.Equal(!inMember, pirate._SubPartVariations[0].pLocked);
        Assert.False(AvPartAssets.GetPartData("Hair")._Variations[0].GetDefaultStyle().pLocked);
    }

    [Fact]
    public void ChosenStyleOffsetAndPresetAreSavedToAvatarData()
    {
        AvPart.Style face = LoadParts(true, "Head")._Variations[0].GetDefaultStyle();
        face.SaveStyleToAvatar("Head");
        face.SaveOffsetToAvatar("Head");
        // Saving the preset also writes the Eyes open and closed textures and the Skin texture,
        // but leaves Mouth unset, as checked below.
        face.SavePresetToAvatar();
        Assert.Equal("HeadRoundTan", AvatarData.GetStyleTexture("Head", AvPart.Style.PRIMARY_INDEX));
        Assert.Equal(new Vector3(0.1f, 0.3f, 0f), AvatarData.GetStyleOffset("Head", AvPart.Style.EYES_OFFSET_INDEX));
        Assert.Equal("EyesRoundOpen", AvatarData.GetStyleTexture("Eyes", AvPart.Style.OPEN_INDEX));
        Assert.Equal("EyesRoundClosed", AvatarData.GetStyleTexture("Eyes", AvPart.Style.CLOSED_INDEX));
        Assert.Null(AvatarData.GetStyleTexture("Mouth", AvPart.Style.OPEN_INDEX));
        Assert.Equal("SkinTan", AvatarData.GetStyleTexture("Skin", AvPart.Style.PRIMARY_INDEX));
    }
}
