// The lunchbox level (LbLunchbox): UiLbMain's screen (three lunchboxes, the labels, the speaker and the check mark)
// behind the pictures it adds, its idle manager, its inspector clips, its puzzle tables and the toolbar.
using System.IO;
using UnityEngine;

public static class LbLevel
{
    public static void SetUpLunchbox()
    {
        GameObject go = new GameObject("PfUiLbMain");
        CoIdleManager idle = go.AddComponent<CoIdleManager>();
        idle._VOs = Kit.Clips("VoLbIdle01", "VoLbIdle02");
        idle._Interval = 30f;
        UiItem done = Kit.Button("DoneButton", 660, 400, 90, 85, "DoneButton");
        done.Disable();
        UiLbMain lb = Kit.Ui<UiLbMain>(go, Box("LunchboxLeft", 0), Box("LunchboxMiddle", 1), Box("LunchboxRight", 2),
            Kit.Text("LeftLabel", "", 50, 65), Kit.Text("RightLabel", "", 540, 65), Kit.Anim2D("Speaker", 710, 10, 80, 60, 1f), done);
        // Behind the pictures (priority 50) and the click shield (1).
        foreach (UiItem item in lb._Items)
            item._Info._Priority = 100;
        lb._ContentDataTextAsset = new TextAsset("LbPuzzles", File.ReadAllText(Path.Combine(Application.dataPath, "LbLunchbox/LbPuzzles.xml")));
        lb._ItemVOs = Kit.Clips("VoLbShortPencil", "VoLbPencil", "VoLbLongPencil", "VoLbMarble", "VoLbBaseball", "VoLbBeachBall",
            "VoLbBush", "VoLbAppleTree", "VoLbPineTree");
        lb._ShortIntrosVO = Kit.Clips("VoLbShortIntro01", "VoLbShortIntro02", "VoLbShortIntro03");
        lb._LongIntrosVO = Kit.Clips("VoLbLongIntro01", "VoLbLongIntro02", "VoLbLongIntro03", "VoLbLongIntro04", "VoLbLongIntro05");
        lb._PromptPlaceVO = Kit.Clip("VoLbPutTheThingsFrom");
        lb._PromptToVO = Kit.Clip("VoLbTo");
        // Long enough for the named label to flash.
        lb._ShortestVO = Kit.Clip("VoLbShortest", 2.5f);
        lb._LongestVO = Kit.Clip("VoLbLongest", 2.5f);
        lb._SmallestVO = Kit.Clip("VoLbSmallest", 2.5f);
        lb._TallestVO = Kit.Clip("VoLbTallest", 2.5f);
        lb._BiggestVO = Kit.Clip("VoLbBiggest", 2.5f);
        lb._HelpVOs = Kit.Clips("VoLbHelp01");
        lb._CorrectVOs = Kit.Clips("VoLbCorrect01", "VoLbCorrect02");
        lb._Wrong1VO = Kit.Clip("VoLbWrong1");
        lb._Wrong2VO = Kit.Clip("VoLbWrong2");
        lb._DefaultIdleVOs = idle._VOs;
        lb._ClickCheckMarkIdleVO = Kit.Clip("VoLbClickCheckMark");
        lb._BackgroundMusic = Kit.Clip("MusLbLunchbox", 30f);
        lb._PickupSFX = Kit.Clip("SfxLbPickup", 0.2f);
        lb._PutDownSFX = Kit.Clip("SfxLbPutDown", 0.2f);
        Kit.Toolbar(go);
    }

    // A lunchbox around the slot where UiLbMain puts its picture; anim 0 shows right, anim 1 wrong.
    private static UiAnim2D Box(string inName, int inIndex)
    {
        return Kit.Anim2D(inName, 50 + 245 * inIndex, 100, 145, 145, 1f, 1f);
    }
}
