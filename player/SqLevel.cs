// The level "SqChest" (sequence chest): UiSqMain's screen with eight empty slots in a row and eight tiles below
// them (each with its letter as a child text), the done button, the speaker, the crab and the toolbar.
using UnityEngine;

public static class SqLevel
{
    public static void SetUpChest()
    {
        GameObject go = new GameObject("PfUiSqMain");
        go.AddComponent<CoIdleManager>()._VOs = Kit.Clips("VoSqIdle");
        UiItem[] items = new UiItem[18];
        for (int i = 0; i < 8; i++)
        {
            items[i] = Slot("SqDestSlot" + (i + 1), "SqDestText" + (i + 1), 40 + 90 * i, 200, "SqSlotStill");
            items[8 + i] = Slot("SqSrcSlot" + (i + 1), "SqSrcText" + (i + 1), 40 + 90 * i, 400, "SqTile");
        }
        items[16] = Kit.Button("BtnSqDone", 680, 520, 100, 60, "BtnSqDone");
        items[17] = Kit.Anim2D("BtnSqSpeaker", 710, 10, 80, 60, 1f);
        UiSqMain sq = Kit.Ui<UiSqMain>(go, items);
        sq._LongIntrosVO = new AudioClip[] { Kit.Clip("VoSqIntro01", 4f), Kit.Clip("VoSqIntro02", 4f), Kit.Clip("VoSqIntro03", 4f) };
        sq._HelpVOs = Kit.Clips("VoSqHelp");
        sq._CorrectVOs = Kit.Clips("VoSqCorrect01", "VoSqCorrect02");
        sq._WrongVOs = Kit.Clips("VoSqWrong01", "VoSqWrong02");
        sq._CorrectSeqVO = Kit.Clip("VoSqCorrectSequence", 2f);
        sq._BackgroundMusic = Kit.Clip("MusSqChest", 30f);
        sq._CrabWinSFX = Kit.Clips("SfxSqCrabWin");
        sq._CrabLoseSFX = Kit.Clips("SfxSqCrabLose");
        sq._CrabIdleSFX = Kit.Clip("SfxSqCrabIdle");
        sq._CrabSleepSFX = Kit.Clip("SfxSqCrabSleep");
        sq._SlotStill = Kit.Tex("SqSlotStill", 80, 80);
        sq._SlotHi = Kit.Tex("SqSlotHi", 80, 80);
        sq._SquareCorrect = Kit.Tex("SqSquareCorrect", 80, 80);
        sq._SquareHi = Kit.Tex("SqSquareHi", 80, 80);
        sq._SquareIncorrect = Kit.Tex("SqSquareIncorrect", 80, 80);
        sq._SquareStill = Kit.Tex("SqSquareStill", 80, 80);
        Kit.Obj("SqBackground", Vector3.zero);
        Kit.Obj("SqBackgroundJewels", Vector3.zero);
        Kit.Anim(Kit.Obj("SqChestCrab", Vector3.zero), "Idle:3", "Lose:2", "Sleepy:3", "Win:2");
        Kit.Toolbar(go);
    }

    // A slot, its text over it (not hit, so the slot takes the mouse).
    private static UiItem Slot(string inName, string inText, float inX, float inY, string inTexture)
    {
        UiText text = Kit.Text(inText, "", 0, 0, 80, 80);
        text.SetInteractive(false);
        return Kit.With(Kit.Item(new UiItem(), inName, inX, inY, 80, 80, inTexture), text);
    }
}
