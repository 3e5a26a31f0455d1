// The level "JgJigsaw": UiJgMain with its idle manager, the 6-piece mask set's outline and mask names (the masks are
// in ContentJgMasks1.unity3d), its clips, and the toolbar.
using UnityEngine;

public static class JgLevel
{
    public static void SetUpJigsaw()
    {
        GameObject go = new GameObject("PfUiJgMain");
        go.AddComponent<CoIdleManager>()._VOs = Kit.Clips("VoJgIdle");
        UiJgMain jg = Kit.Ui<UiJgMain>(go);
        jg._MaskOutlines = new Texture[] { Kit.Tex("JgMaskOutline1", 525, 394) };
        jg._MaskNames1 = new string[] { "JgMk1_0", "JgMk1_1", "JgMk1_2", "JgMk1_3", "JgMk1_4", "JgMk1_5" };
        jg._ShortIntroVO = Kit.Clip("VoJgShortIntro");
        jg._LongIntroVO = Kit.Clip("VoJgLongIntro");
        jg._DirectionsVO = Kit.Clip("VoJgDirections");
        jg._HelpVOs = Kit.Clips("VoJgHelp");
        jg._BackgroundMusic = Kit.Clip("MusJigsaw");
        jg._CompleteSFX = Kit.Clip("SfxJgComplete");
        jg._PieceCorrectSFX = Kit.Clip("SfxJgCorrect");
        jg._PieceDropSFX = Kit.Clip("SfxJgDrop");
        jg._PiecePickupSFX = Kit.Clip("SfxJgPickup");
        Kit.Toolbar(go);
    }
}
