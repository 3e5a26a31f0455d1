// The story book ("SrStoryRetell"): the book (joint1's six page materials, the page-turn clip "Play"), the page
// text object and its camera, the finger swipe, the desktop interface (switched off by the book) and the Android
// one with the page buttons and the end buttons (each with its labels as children), the next game's picture and
// name by activity id, and the toolbar.
using UnityEngine;

public static class SrLevel
{
    // The activities' scenes and names, indexed by activity id (TbLearningActivities_DroidPS2.xml).
    private static readonly string[] Scenes = { "", "CnDucky", "CnKite", "CnLadyBug", "LbLunchbox", "SbSoundbox", "PnBunny",
        "PnCow", "PnMonkey", "JgJigsaw", "DtDots", "BuBug", "SrStoryRetell", "CrCrates", "PtToy", "SqChest" };
    private static readonly string[] Names = { "", "Ducky", "Kite", "Lady Bug", "Lunchbox", "Sound Box", "Bunny", "Cow",
        "Monkey", "Jigsaw", "Dots", "Bug Catcher", "Story Book", "Crates", "Toy Finder", "Treasure Chest" };

    public static void SetUpStoryRetell()
    {
        GameObject book = Kit.Obj("PfSrStoryBookObject", Vector3.zero);
        Kit.Rend(Kit.Obj("joint1", Vector3.zero, book), "", "", "", "", "", "");
        Kit.Anim(book, "Play:2");
        SrStoryBookAnimation anim = book.AddComponent<SrStoryBookAnimation>();
        GameObject text = new GameObject("SrPageTextGUIText");
        text.AddComponent<GUIText>();
        anim._PageTextGUITextObj = text.transform;
        anim._PageTextCamera = new GameObject("SrPageTextCamera").AddComponent<Camera>().transform;
        anim._fingerSwipe = new GameObject("FingerSwipe").AddComponent<FingerSwipe>();
        anim._HelpVOs = Kit.Clips("VoSrHelp01", "VoSrHelp02");
        anim._IntroVOs = Kit.Clips("VoSrIntro01", "VoSrIntro02");
        anim._ListenAgainVOs = Kit.Clips("VoSrListenAgain01", "VoSrListenAgain02");

        Kit.Ui<UiSrStoryRetell>("PfUiSrStoryRetell");
        GameObject go = new GameObject("PfUiSrStoryRetellAndriod");
        UiSrStoryRetell sr = Kit.Ui<UiSrStoryRetell>(go, Kit.Button("BtnSrScrollLeft", 20, 400, 60, 60),
            Kit.Button("BtnSrScrollRight", 720, 400, 60, 60), Kit.Text("PageNumberText", "", 340, 560, 120),
            Kit.With(Kit.Button("BtnSrListenAgain", 300, 200, 200), Kit.Text("TxtListenAgain", "Listen Again", 0, 65, 200)),
            Kit.With(Kit.Button("BtnSrListenDone", 300, 330, 200), Kit.Button("AniGameImg", 210, -10, 80, 80),
                Kit.Text("TxtGameName", "", 0, 65, 200)),
            Kit.With(Kit.Button("BtnMenu", 300, 330, 200), Kit.Image("AniMenu", "AniMenu", 210, -10, 80, 80),
                Kit.Text("TxtMenu", "Menu", 0, 65, 200)));
        sr._TextureList = System.Array.ConvertAll(Scenes, s => s.Length > 0 ? (Texture)Kit.Tex("Ico" + s) : null);
        sr._ActivityNames = Names;
        Kit.Toolbar(go);
    }
}
