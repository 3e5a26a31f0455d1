// The sound box ("SbSoundbox"): one object with UiSbMain (the speaker), MenuSbLetters (the tiles HelpA..HelpZ in
// order, 7 a row) and CoIdleManager; each letter's sound and rollover sound; the toolbar with its dialogs.
using UnityEngine;

public static class SbLevel
{
    public static void SetUpSoundbox()
    {
        GameObject main = new GameObject("PfUiSbMain");
        main.AddComponent<CoIdleManager>()._VOs = Kit.Clips("VoSbIdle01");
        UiSbMain game = Kit.Ui<UiSbMain>(main, Kit.Anim2D("Speaker", 360, 440, 80, 80, 1f));
        MenuSbLetters menu = main.AddComponent<MenuSbLetters>();
        // There is one LetterTileData per letter, and index i stands for 'A' + i, the same order
        // as the tiles added to menu._Items in the loop below.
        game._LetterTileData = new LetterTileData[26];
        for (int i = 0; i < 26; i++)
        {
            // Gives the letter for index i (2 gives "C"), which is used in the tile's names and in
            // both clip names.
            string letter = ((char)('A' + i)).ToString();
            // Seven tiles a row: column i % 7 and row i / 7, so 'J' (i = 9) sits at x = 130 + 2*80
            // = 290, y = 40 + 1*90 = 130; the 26 tiles make three full rows and five in a fourth.
            menu._Items.Add(Kit.Button("Help" + letter, 130 + i % 7 * 80, 40 + i / 7 * 90, 70, 80, "BtnSb" + letter));
            game._LetterTileData[i] = new LetterTileData();
            game._LetterTileData[i].letterVO = Kit.Clip("VoSbLetter" + letter);
            game._LetterTileData[i].rollOverVO = Kit.Clip("VoSbRoll" + letter, 0.5f);
        }
        game._IntroVO = Kit.Clip("VoSbIntro", 3f);
        game._HelpVOs = Kit.Clips("VoSbHelp01");
        game._CorrectVOs = Kit.Clips("VoSbCorrect01", "VoSbCorrect02");
        game._FirstWrongVOs = Kit.Clips("VoSbFirstWrong01", "VoSbFirstWrong02");
        game._SecondWrongVOs = Kit.Clips("VoSbSecondWrong01", "VoSbSecondWrong02");
        game._ThirdWrongVOs = Kit.Clips("VoSbThirdWrong01", "VoSbThirdWrong02");
        game._QuestionPromptVO = Kit.Clip("VoSbFindTheLetter", 1.5f);
        game._BackgroundMusic = Kit.Clip("MusSbBackground", 30f);
        game._RandomHighlightSFX = Kit.Clip("SfxSbHighlight", 0.5f);
        game._CorrectSFX = Kit.Clip("SfxSbCorrect", 0.5f);
        game._WrongSFX = Kit.Clip("SfxSbWrong", 0.5f);
        Kit.Toolbar(main);
    }
}
