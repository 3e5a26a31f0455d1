// The level "CrCrates" (balloons and baskets): UiCrMain's screen, its inspector textures and clips, the toolbar.
// Balloons and baskets hang from the bottom centre above the screen, clouds wait off the left: UiCrMain flies them in.
using UnityEngine;

public static class CrLevel
{
    public static void SetUpCrates()
    {
        // Created here so that the same object can go to both Kit.Ui and Kit.Toolbar.
        GameObject go = new GameObject("PfUiCrMain");
        // Item order: five balloons, four clouds, their four buttons, the bottom-anchored display
        // balloons and baskets, and then the speaker.
        UiCrMain cr = Kit.Ui<UiCrMain>(go,
            Kit.Image("CrBaloon1", "CrBaloon1", 250, 240, 40, 60), Kit.Image("CrBaloon2", "CrBaloon2", 330, 320, 40, 60),
            Kit.Image("CrBaloon3", "CrBaloon3", 420, 230, 40, 60), Kit.Image("CrBaloon4", "CrBaloon4", 720, 300, 40, 60),
            Kit.Image("CrBaloon5", "CrBaloon5", 40, 330, 40, 60),
            Cloud(1, -662), Cloud(2, -490), Cloud(3, -330), Cloud(4, -170),
            CloudButton(1), CloudButton(2), CloudButton(3), CloudButton(4),
            Low(Kit.Image("CrDisplayBaloon1", "CrDisplayBaloon1", -300, -720, 180, 230)),
            Low(Kit.Button("BtnCrBasket1", -280, -490, 140, 165, "CrBasket")),
            Low(Kit.Image("CrDisplayBaloon2", "CrDisplayBaloon2", 100, -720, 180, 230)),
            Low(Kit.Button("BtnCrBasket2", 120, -490, 140, 165, "CrBasket")),
            Kit.Anim2D("BtnCrSpeaker", 710, 10, 80, 60, 1f));
        // Four basket looks in a fixed order: right, flash, plain, wrong; each is sized like the
        // 140 by 165 basket buttons.
        cr._BasketTextures = new Texture[] { Kit.Tex("CrBasketRight", 140, 165), Kit.Tex("CrBasketFlash", 140, 165),
            Kit.Tex("CrBasket", 140, 165), Kit.Tex("CrBasketWrong", 140, 165) };
        cr._LongIntroVO = Kit.Clip("VoCrIntro");
        cr._DirectionsVOs = Kit.Clips("VoCrDirections1", "VoCrDirections2");
        cr._WinVO = Kit.Clip("VoCrRight");
        cr._LoseVOs = Kit.Clips("VoCrTryAnother", "VoCrNotThatOne");
        cr._IdleVO = Kit.Clip("VoCrIdle");
        cr._HelpVOs = Kit.Clips("VoCrHelp");
        cr._BackgroundMusic = Kit.Clip("MusCrates");
        cr._PickupSFX = Kit.Clip("SfxCrPickup");
        cr._SelectedSFX = Kit.Clip("SfxCrSelected");
        cr._CorrectSFX = Kit.Clip("SfxCrCorrect");
        cr._WrongSFX = Kit.Clip("SfxCrWrong");
        Kit.Toolbar(go);
    }

    /// <summary>
    /// Every cloud shares one texture; a more negative x starts it farther off the left, from -662
    /// for cloud 1 to -170 for cloud 4.
    /// </summary>
    private static UiItem Cloud(int inNumber, float inX)
    {
        return Kit.Image("CrCloudBkg" + inNumber, "CrCloudBkg", inX, 80, 160, 125);
    }

    private static UiButton CloudButton(int inNumber)
    {
        // Placed at 0, 0 and 10 pixels smaller each way than a 160 by 125 cloud.
        return Kit.Button("BtnCrCloud" + inNumber, 0, 0, 150, 115, "BtnCrCloud");
    }

    /// <summary>
    /// Anchors the item to the bottom and returns it with its type unchanged, so it can wrap an
    /// argument inline.
    /// </summary>
    private static T Low<T>(T inItem) where T : UiItem
    {
        inItem._Info._Anchor = AnchorSide.BOTTOM;
        return inItem;
    }
}
