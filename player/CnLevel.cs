// The memory match levels (CnDucky, CnKite, CnLadyBug): eight items on a 3x3 board around an empty centre, a slot
// over each square of the hidden picture, the toolbar with its dialogs, and the camera the items are clicked through.
using UnityEngine;

public static class CnLevel
{
    /// <summary>
    /// Distance between neighbouring board cells; items are 2 units wide, which leaves a 0.5 gap.
    /// </summary>
    private const float SPACING = 2.5f;

    /// <summary>
    /// Each level builds its own item prefab with its clips and child objects, then hands it to the
    /// shared SetUp.
    /// </summary>
    public static void SetUpDucky()
    {
        GameObject item = Item("PfDucky", "Reveal:0.5", "Highlight:1");
        Kit.Obj("Main", Vector3.zero, item, true);
        Kit.Rend(Kit.Obj("DuckyIcon", Vector3.zero, item, true), "");
        SetUp<CnDucky, CnDuckyBehavior>(item);
    }

    public static void SetUpKite()
    {
        GameObject item = Item("PfKite", "Reveal:0.5");
        Kit.Obj("MainJoint", Vector3.zero, item, true);
        SetUp<CnKite, CnKiteBehavior>(item);
    }

    public static void SetUpLadyBug()
    {
        GameObject item = Item("PfLadyBug", "Reveal:0.5", "Highlight:1", "Fly:1");
        Kit.Obj("root", Vector3.zero, item, true);
        SetUp<CnLadyBug, CnLadyBugBehavior>(item);
    }

    // The item prefab: its clips are shared by its copies, as the behaviours add their events to them once.
    private static GameObject Item(string inName, params string[] inClips)
    {
        GameObject item = Kit.Obj(inName, Vector3.zero, null, true);
        Kit.Rend(item, "");
        Kit.Anim(item, inClips);
        Kit.Box(item, 2f, 2f);
        return item;
    }

    /// <summary>
    /// TGame names the scene object and the level-specific clips; TItem is the behaviour that every
    /// board item carries.
    /// </summary>
    private static void SetUp<TGame, TItem>(GameObject inItem) where TGame : CnBase where TItem : CnBaseItemBehavior
    {
        // For CnDucky this gives the clips VoCnDuckyLongIntro, VoCnDuckyShortIntro and
        // SfxCnDuckyExit.
        string name = typeof(TGame).Name;
        Kit.MainCamera(new Vector3(0f, 0f, -10f), true, 5f);
        GameObject main = new GameObject(name);
        main.AddComponent<CoIdleManager>()._VOs = Kit.Clips("VoCnIdle01");
        TGame game = main.AddComponent<TGame>();
        game._LongIntroVO = Kit.Clip("Vo" + name + "LongIntro", 4f);
        game._ShortIntroVO = Kit.Clip("Vo" + name + "ShortIntro", 2f);
        game._CorrectVOs = Kit.Clips("VoCnCorrect01", "VoCnCorrect02");
        game._WrongVOs = Kit.Clips("VoCnWrong01", "VoCnWrong02");
        game._HelpVOs = Kit.Clips("VoCnHelp01");
        game._SndRollover = Kit.Clip("SfxCnRollover", 0.2f);
        game._SndFlip = Kit.Clip("SfxCnFlip", 0.3f);
        game._SndExitScreen = Kit.Clip("Sfx" + name + "Exit");
        game._SndTileRemove = Kit.Clip("SfxCnTileRemove", 0.5f);
        game._BackgroundMusic = Kit.Clip("MusCnBackground", 30f);

        // Added to the prefab before the copies below are made, so each copy carries it with
        // _MainSceneObj already set.
        inItem.AddComponent<TItem>()._MainSceneObj = main;
        // Nine entries for the 3x3 board; _ItemList[4] stays null for the empty centre.
        game._ItemList = new GameObject[9];
        game._SlotList = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            // Row-major from the top left: i = 0 gives (-2.5, 2.5), i = 4 gives (0, 0) and i = 8
            // gives (2.5, -2.5).
            Vector3 at = new Vector3((i % 3 - 1) * SPACING, (1 - i / 3) * SPACING, 0f);
            // One unit farther from the camera than its item, so the item covers it.
            game._SlotList[i] = Kit.Obj("Slot" + i, at + Vector3.forward);
            Kit.Anim(game._SlotList[i], "SlotRemove:0.5");
            if (i != 4)
            {
                game._ItemList[i] = (GameObject)Object.Instantiate(inItem, at, Quaternion.identity);
                // Drops the first two characters, so PfDucky with i = 7 becomes Ducky7.
                game._ItemList[i].name = inItem.name.Substring(2) + i;
            }
        }
        // At z = 2, behind the slots (z = 1) and the items (z = 0) as seen from the camera at z =
        // -10.
        GameObject picture = Kit.Obj("PfRevealPictureBG", new Vector3(0f, 0f, 2f));
        Kit.Rend(picture, "");
        CnRevealImage reveal = picture.AddComponent<CnRevealImage>();
        reveal._Images = Kit.Texs("ImgCnReveal01", "ImgCnReveal02");
        reveal._Rhymes = Kit.Clips("VoCnRhyme01", "VoCnRhyme02");
        Kit.Toolbar(main);
    }
}
