// The pop-up levels (PnBunny, PnCow, PnMonkey): the game's screen with the display area, the animals out of sight
// in their hide positions (bunnies and cows below their holes, monkeys above the trees), an indicator over each
// hole or branch, the idle manager, the inspector clips and the toolbar with its dialogs.
using UnityEngine;

public static class PnLevel
{
    public static void SetUpBunny()
    {
        SetUp<UiPnBunny>("Bunny", new float[] { 130, 300, 470, 640 }, 560, 105, 200, 540, 40);
    }

    public static void SetUpCow()
    {
        SetUp<UiPnCow>("Cow", new float[] { 90, 265, 440, 615 }, 560, 180, 220, 540, 40);
    }

    public static void SetUpMonkey()
    {
        SetUp<UiPnMonkey>("Monkey", new float[] { 110, 250, 390, 530, 660 }, -470, 130, 570, 0, 520);
    }

    private static void SetUp<T>(string inAnimal, float[] inTileX, float inHideY, int inWidth, int inHeight, float inIndicatorY,
        float inDisplayY) where T : UiPnAnimal
    {
        GameObject go = new GameObject("PfUiPn" + inAnimal);
        go.AddComponent<CoIdleManager>()._VOs = Kit.Clips("VoPnIdle01");
        UiText display = Kit.Text("DisplayArea", "", 330, inDisplayY, 140, 60);
        display.SetInteractive(false);
        T game = Kit.Ui<T>(go, display);
        for (int i = 1; i <= inTileX.Length; i++)
        {
            game._Items.Add(Kit.Hidden(Kit.Anim2D("AniPn" + inAnimal + "Tile" + i, inTileX[i - 1], inHideY, inWidth, inHeight, 1f, 1f)));
            UiAnim2D indicator = Kit.Hidden(Kit.Anim2D("AniPn" + inAnimal + "Indicator" + i, inTileX[i - 1], inIndicatorY, inWidth, 40, 0.5f));
            indicator.SetInteractive(false);
            game._Items.Add(indicator);
        }
        game._ShortIntroVO = Kit.Clip("VoPn" + inAnimal + "ShortIntro", 2f);
        game._LongIntroVO = Kit.Clip("VoPn" + inAnimal + "LongIntro", 4f);
        game._DirectionsVO = Kit.Clip("VoPn" + inAnimal + "Directions", 2f);
        game._HelpVOs = Kit.Clips("VoPnHelp01");
        game._CorrectVOs = Kit.Clips("VoPnCorrect01", "VoPnCorrect02");
        game._WrongVOs = Kit.Clips("VoPnWrong01", "VoPnWrong02");
        game._BackgroundMusic = Kit.Clip("MusPn" + inAnimal, 30f);
        game._CorrectSFX = Kit.Clip("SfxPnCorrect", 0.5f);
        game._WrongSFX = Kit.Clip("SfxPnWrong", 0.5f);
        game._RevealSFX = Kit.Clip("SfxPn" + inAnimal + "Reveal", 0.5f);
        game._IndicatorSFX = Kit.Clip("SfxPnIndicator", 0.5f);
        game._TileRolloverSFX = Kit.Clip("SfxPnRollover", 0.2f);
        Kit.Toolbar(go);
    }
}
