// The level "LearningHouse": the hub with its title, main menu, toolbar, dialogs, news, and the lesson menu's
// hats, cards, bunny, board, presents and decor.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the hub scene in one call to SetUp. It creates the game manager only when none exists,
/// then adds the touch manager, the main camera and the lesson menu object, and fills the lesson
/// menu's fields with the bunny, icons, board, hats, cards, particles, present, decor and clips.
/// Next it builds the UI screens in drawing order and hides those that start closed. Finally it
/// links the toolbar, main menu, connection error screen and lesson menu to one shared exit prompt
/// and to each other, then adds the run-wide stats object (only if none is found by name) and a
/// test emitter.
/// </summary>
public static class HubLevel
{
    // The activities of TbLearningActivities_DroidPS2.xml, in order.
    private static readonly string[] Scenes = { "CnDucky", "CnKite", "CnLadyBug", "LbLunchbox", "SbSoundbox", "PnBunny", "PnCow",
        "PnMonkey", "SrStoryRetell", "JgJigsaw", "DtDots", "BuBug", "CrCrates", "PtToy", "SqChest" };
    /// <summary>
    /// Entry i is the number of lesson icons for Scenes[i], so both arrays need the same length and
    /// order. The first scene has 4 lessons and the other fourteen have 1 each, which gives 18
    /// lesson icons in all.
    /// </summary>
    private static readonly int[] LessonCounts = { 4, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

    public static void SetUp()
    {
        // A manager that already exists keeps its own field values; only a manager created here
        // gets the settings below.
        if (LhGameManager.pInstance == null)
        {
            LhGameManager manager = new GameObject("PfLhGameManager").AddComponent<LhGameManager>();
            manager._EnableDemoHatStart = 0;
            manager._EnableDemoHatEnd = 4;
            manager._AndroidMoreApplsLink = "market://search?q=pub:Learning+House";
        }

        // Touch first: a frame's tap reaches its listeners before the interfaces handle the same click.
        new GameObject("PfTouchManager").AddComponent<TouchManager>();
        // The camera sits at the origin and is perspective by default, looking along +z. That puts
        // the bunny (z 9), board (z 10), hats (z 8) and cards (z 7) in front of it.
        Camera camera = Kit.MainCamera(Vector3.zero);
        GameObject lessonMenuObject = new GameObject("PfLearningHouse");
        LhLessonMenu lm = lessonMenuObject.AddComponent<LhLessonMenu>();
        // The idle manager shares the lesson menu's object and gets two idle clips and an interval
        // of 15.
        CoIdleManager idle = lessonMenuObject.AddComponent<CoIdleManager>();
        idle._VOs = Kit.Clips("VoLhIdle1", "VoLhIdle2");
        idle._Interval = 15.0f;

        lm._MainCamera = camera;
        lm._Bunny = Kit.Obj("PfLhBunny", new Vector3(-4.5f, -1.5f, 9f));
        // Each entry is "Name:seconds", and the first entry, BreatheIdle, becomes the default
        // clip.
        Kit.Anim(lm._Bunny, "BreatheIdle:2", "Play:2", "Idle1:1.5", "Idle2:1.5", "Idle3:1.5");
        lm._Bunny.AddComponent<LhMagicBunny>();

        List<string> icons = new List<string>();
        List<string> lessonIcons = new List<string>();
        // For "CnDucky" the loop adds "IcoCnDucky" plus "IcoLesCnDucky1" through "IcoLesCnDucky4".
        // For "CnKite" it adds only "IcoLesCnKite1", because lesson numbers start at 1.
        for (int i = 0; i < Scenes.Length; i++)
        {
            icons.Add("Ico" + Scenes[i]);
            for (int l = 1; l <= LessonCounts[i]; l++)
                lessonIcons.Add("IcoLes" + Scenes[i] + l);
        }
        lm._ActIconList = Kit.Texs(icons.ToArray());
        // The locked names add a suffix to each name, for example "IcoCnDuckyLocked", so index i
        // in every activity list still refers to the same scene.
        lm._ActIconListDisabled = Kit.Texs(icons.ConvertAll(n => n + "Locked").ToArray());
        // Tex caches by name and size, so the thumbnails are the same texture objects as
        // _ActIconList.
        lm._ActThumbnailList = Kit.Texs(icons.ToArray());
        // Gives one clip per scene in Scenes order, for example "VoCnDucky".
        lm._ActVoList = Kit.Clips(System.Array.ConvertAll(Scenes, s => "Vo" + s));
        lm._LessonIconList = Kit.Texs(lessonIcons.ToArray());

        lm._Board = Kit.Obj("PfLhBoard", new Vector3(0f, 2.2f, 10f));
        // Rend and the next line both ask for "LhBoardBlank" at the default 64x64, so the board's
        // material and _BoardBlankTexture hold one shared texture.
        Kit.Rend(lm._Board, "LhBoardBlank");
        lm._BoardBlankTexture = Kit.Tex("LhBoardBlank");

        lm._HatParent = Kit.Obj("PfLhHats", Vector3.zero);
        lm._HatMarkerStart = Kit.Obj("PfLhHatMarker", new Vector3(0f, -2f, 8f));
        // The hat is built as a prefab. The layer, hat component, collider and renderer below are
        // set on this template.
        lm._HatPrefab = Kit.Obj("PfLhHat", Vector3.zero, null, true);
        lm._HatPrefab.layer = 13;
        lm._HatPrefab.AddComponent<LhMagicHat>();
        Kit.Box(lm._HatPrefab);
        // Gives two materials: the first has no texture, and the second has the normal hat
        // texture, which is also what _HatNormalTexture returns.
        Kit.Rend(lm._HatPrefab, "", "LhHatNormal");
        lm._HatNormalTexture = Kit.Tex("LhHatNormal");
        lm._HatHighlightTexture = Kit.Tex("LhHatHighlight");
        lm._HatDisabledTexture = Kit.Tex("LhHatLocked");

        // The card and marker arrays are paired by index and both have length 3, matching the loop
        // bound.
        lm._CardList = new GameObject[3];
        lm._CardMarkers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // All three cards start at (0, -1, 7), the same spot as the center marker.
            lm._CardList[i] = Kit.Obj("PfLhCard0" + i, new Vector3(0f, -1f, 7f));
            lm._CardList[i].layer = 11;
            lm._CardList[i].AddComponent<LhMagicCard>();
            // The collider is 1 wide, 1.3 tall and 0.1 deep, which fits a flat card.
            Kit.Box(lm._CardList[i], 1f, 1.3f, 0.1f);
            // Gives two materials: the first uses the normal card texture (shared with
            // _CardNormalTex), and the second has no texture.
            Kit.Rend(lm._CardList[i], "LhCardNormal", "");
            // The marker x value is -2 + 2i, so the markers sit at -2, 0 and 2 at height 0.8 on
            // the cards' plane z 7.
            lm._CardMarkers[i] = Kit.Obj("PfLhCardMarker0" + i, new Vector3(-2f + 2f * i, 0.8f, 7f));
        }
        lm._CenterMarker = Kit.Obj("PfLhCenterMarker", new Vector3(0f, -1f, 7f));
        lm._CardMasteredTex = Kit.Tex("LhCardMastered");
        lm._CardNormalTex = Kit.Tex("LhCardNormal");
        lm._CardParticles = Kit.Obj("PfLhCardParticles", new Vector3(0f, 0f, 7f));
        lm._CardParticles.AddComponent<EllipsoidParticleEmitter>();
        lm._PresentParticles = Kit.Obj("PfLhPresentParticles", new Vector3(3f, 2f, 7f));
        lm._PresentParticles.AddComponent<EllipsoidParticleEmitter>();

        // Active from the start (so that its Start has run before an award), out of sight behind the camera.
        GameObject present = Kit.Obj("PfLhPresent", new Vector3(0f, 0f, -100f));
        present.AddComponent<LhMagicPresent>();
        Kit.Rend(present, "LhPresent");
        // The lesson menu gets an array with a single present.
        lm._Presents = new GameObject[] { present };
        // The score is parented to the present at local zero, so it moves with the present.
        lm._PresentsScore = Kit.Obj("PfLhPresentScore", Vector3.zero, present);
        lm._PresentsScore.AddComponent<TextMesh>();
        lm._PresentStartMarker = Kit.Obj("PfLhPresentStart", new Vector3(-3f, 2f, 7f));
        // The start marker is scaled down to 0.3 on each axis. The end marker keeps scale 1.
        lm._PresentStartMarker.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        lm._PresentEndMarker = Kit.Obj("PfLhPresentEnd", new Vector3(3f, 2f, 7f));
        // The decor is a prefab that is also switched inactive, and its material is set on the
        // inactive template.
        lm._DiscDecor = Kit.Obj("PfLhDecor", Vector3.zero, null, true);
        lm._DiscDecor.SetActive(false);
        Kit.Rend(lm._DiscDecor, "LhDecor");

        GameObject spline = Kit.Obj("PfLhDecorSpline", Vector3.zero);
        LhDecorSpline splineTemplate = spline.AddComponent<LhDecorSpline>();
        // The spline component is disabled on this template. Its two child nodes are placed at
        // local positions, and with the parent at the origin those are also their scene positions.
        splineTemplate.enabled = false;
        splineTemplate._EndScale = new Vector3(0.2f, 0.2f, 0.2f);
        Kit.Obj("Node1", new Vector3(4f, 3.5f, 8f), spline);
        Kit.Obj("Node2", new Vector3(5f, 4.5f, 9f), spline);

        lm._LongIntroVO = Kit.Clips("VoLhLongIntro1", "VoLhLongIntro2", "VoLhLongIntro3", "VoLhLongIntro4");
        lm._ShortIntroVO = Kit.Clip("VoLhShortIntro");
        lm._WlcomeVO = Kit.Clip("VoLhWelcome");
        lm._WlcomeBackVO = Kit.Clip("VoLhWelcomeBack");
        lm._TutButtonSelectVO = Kit.Clip("VoLhTutorialButton");
        lm._HelpVOs = Kit.Clips("VoLhHelp1", "VoLhHelp2");
        lm._MasteredVO = Kit.Clip("VoLhMastered");
        lm._MasteredMoreVO = Kit.Clip("VoLhMasteredMore");
        lm._NotMasteredVO = Kit.Clip("VoLhNotMastered");
        lm._NoCodeVO = Kit.Clip("VoLhNoCode");
        lm._CodeEarnedVO = Kit.Clip("VoLhCodeEarned");
        lm._CodeReminderVO = Kit.Clip("VoLhCodeReminder");
        lm._SndHatSelect = Kit.Clip("SfxLhHatSelect");
        lm._SndCardSelect = Kit.Clip("SfxLhCardSelect");
        lm._SndPresent = Kit.Clip("SfxLhPresent");
        // The music clip is created with length 60. Most other clips here use the default of 1.
        lm._BackgroundMusic = Kit.Clip("MusLhBackground", 60f);
        lm._RotationSpeed = 50f;
        lm._RotationDrag = 0.5f;

        // The screens from the bottom up: a newer screen is drawn over an older one.
        Kit.Ui<UiTitle>("PfUiTitle", Kit.Image("Splash", "LhSplash", 0, 0, 800, 600), Kit.Hidden(Kit.Text("TxtStart", "Touch to start", 320, 450)),
            Kit.Hidden(Kit.Image("AniMagicOfLearning1", "LhMagicOfLearning1", 250, 60, 300, 100)),
            Kit.Hidden(Kit.Image("AniMagicOfLearning2", "LhMagicOfLearning2", 250, 60, 300, 100)),
            Kit.Hidden(Kit.Button("BtnLhMoreGames", 710, 530)), Kit.Hidden(Kit.Button("BtnLhMorePS", 620, 530)))
            .FindItem("Splash").SetInteractive(true);

        // The main menu before the toolbar: its Escape (the exit prompt) is judged before the toolbar's shows it.
        UiMainMenu mainMenu = Kit.Ui<UiMainMenu>("PfUiMainMenu", Kit.Button("NormalMode", 230, 200, 160, 100),
            Kit.Button("RandomMode", 410, 200, 160, 100), Kit.Button("BtnFullVersion", 230, 340, 160), Kit.Button("News", 410, 340, 160));
        // The main menu starts hidden, so the title screen built above is what shows first.
        mainMenu._Visible = false;

        // The toolbar has no _Visible set here, unlike the dialogs after it.
        UiLearningHouse toolbar = Kit.Ui<UiLearningHouse>("PfLearningHouseUi", Kit.Button("XsBtnBack", 10, 10),
            Kit.Button("BtnTutorial", 10, 80), Kit.Text("TxtCount", "0", 700, 10, 80), Kit.Button("BackBtn", 10, 150),
            Kit.Button("BtnLhMoreGames", 710, 80), Kit.Button("InventoryBtn", 710, 150),
            Kit.Hidden(Kit.Button("HatScrollLt", 10, 500)), Kit.Hidden(Kit.Button("HatScrollRt", 710, 500)),
            Kit.Hidden(Kit.Button("CardScrollLt", 150, 280)), Kit.Hidden(Kit.Button("CardScrollRt", 570, 280)),
            Kit.Hidden(Kit.Anim2D("AniLoading", 370, 270, 60, 60, 1f)));

        // The news object is created separately so the scroll component can be added to the same
        // object as the news screen.
        GameObject newsObject = new GameObject("PfUiNotificationNews");
        UiNotificationNews news = Kit.Ui<UiNotificationNews>(newsObject, Kit.Button("BtnClose", 700, 20, 40, 40),
            Kit.Hidden(Kit.With(Kit.Button("BtnNewsTemplate", 200, 120, 400, 60), Kit.Image("IconMessage", null, 0, 0, 60, 60),
                Kit.Text("TxtMessage", "", 60, 0, 340, 60))),
            Kit.Hidden(Kit.Anim2D("AniLoading", 370, 270, 60, 60, 1f)), Kit.Hidden(Kit.Text("TxtNoMessages", "No news today.", 300, 280, 200)));
        // Image made the icon non-interactive, and this call turns it back on, so the icon inside
        // the hidden template button takes clicks.
        news.FindItem("IconMessage").SetInteractive(true);
        newsObject.AddComponent<UiNotificationScroll>();
        // The news screen starts disabled. The main menu reaches it through mNotificationNews.
        news.enabled = false;
        // The description dialog is a prefab, and the news screen keeps it in _NewsSelObj.
        GameObject description = Kit.Obj("PfUiNotificationDescription", Vector3.zero, null, true);
        Kit.Ui<UiNotificationDescription>(description, Kit.Text("TxtDescription", "", 200, 150, 400, 200),
            Kit.Button("BtnOK", 360, 380), Kit.Button("BtnClose", 640, 140, 40, 40));
        news._NewsSelObj = description;

        // Every text starts hidden and only OK is visible, and the dialog itself is hidden below.
        UiCodeDB codeDB = Kit.Ui<UiCodeDB>("PfUiCodeDB", Kit.Hidden(Kit.Text("TxtJumpStarCount", "You have XX star", 250, 200, 300)),
            Kit.Hidden(Kit.Text("TxtJumpStarCongrats", "Congratulations!", 250, 160, 300)),
            Kit.Hidden(Kit.Text("TxtJumpStarMessage", "Collect more stars for a secret code!", 250, 240, 300)),
            Kit.Hidden(Kit.Text("TxtJumpStarUnlockedFirstTime", "You unlocked a secret code!", 250, 200, 300)),
            Kit.Hidden(Kit.Text("TxtJumpStarCodeFirstTime", "JUMPSTAR", 250, 240, 300)),
            Kit.Hidden(Kit.Text("TxtJumpStarUnlocked", "Your secret code:", 250, 200, 300)),
            Kit.Hidden(Kit.Text("TxtJumpStarCode", "JUMPSTAR", 250, 240, 300)), Kit.Button("OKBtn", 360, 320));
        codeDB._Visible = false;

        UiConnectionError netError = Kit.Ui<UiConnectionError>("PfUiConnectionError", Kit.Text("TxtTitle", "", 250, 200, 300),
            Kit.Button("BtnOk", 360, 320));
        netError._Visible = false;

        // Label gives each of the two buy buttons a non-interactive text child.
        UiUpSellMenu sell = Kit.Ui<UiUpSellMenu>("PfUiUpSellMenu", Kit.Image("BkgGenericDb", "LhSellBackground", 150, 100, 500, 400),
            Kit.Text("TxtDescription", "Get all the games!", 250, 130, 300), Kit.Image("AniAllGames", "LhAllGames", 300, 180, 200, 120),
            Kit.With(Kit.Button("BtnBuyNow", 200, 380, 160), Label()), Kit.With(Kit.Button("BtnMaybeLater", 440, 380, 160), Label()),
            Kit.Button("BtnDbClose", 600, 110, 40, 40));
        sell._Visible = false;
        // Both sell screens start hidden and with their components disabled.
        sell.enabled = false;
        UiUpSellMenuBig sellBig = Kit.Ui<UiUpSellMenuBig>("PfUiUpSellMenuBig", Kit.Button("BtnClose", 700, 20, 40, 40),
            Kit.Button("BtnFullVersion", 250, 400, 160), Kit.Button("BtnMayBeLater", 450, 400, 160));
        sellBig._Visible = false;
        sellBig.enabled = false;

        // The exit prompt is created with no items.
        UiExitDB exitDB = Kit.Ui<UiExitDB>("PfUiExitDB");
        exitDB._Visible = false;

        // One exit prompt is shared by the toolbar, the lesson menu and the main menu. The
        // connection error screen holds links back to the toolbar, lesson menu and main menu, and
        // the lesson menu links to it in turn.
        toolbar._ExitDB = exitDB;
        toolbar._UiSellScreen = sell;
        toolbar._UiSellBigScreen = sellBig;
        toolbar._NetError = netError;
        netError._Learning = toolbar;
        netError._lessonMenu = lm;
        netError._MainMenu = mainMenu;
        lm._NetError = netError;
        lm._ExitDB = exitDB;
        mainMenu.mNotificationNews = news;
        mainMenu._ExitDB = exitDB;

        // Kept across levels (ShowObjectStats.Awake), as the game manager is: one for the run.
        if (GameObject.Find("PfShowObjectStats") == null)
        {
            // This runs only when no object named "PfShowObjectStats" is found, so repeated
            // set-ups do not stack copies.
            new GameObject("PfShowObjectStats").AddComponent<ShowObjectStats>();
        }
        // The sparkle is a prefab, and its transform is the only entry in the emitter's particle
        // array.
        GameObject sparkle = Kit.Obj("PfTestSparkle", Vector3.zero, null, true);
        sparkle.AddComponent<EllipsoidParticleEmitter>();
        TestEmitter emitter = new GameObject("PfTestEmitter").AddComponent<TestEmitter>();
        emitter.particle = new Transform[] { sparkle.transform };
        emitter.sound = Kit.Clip("SfxTestEmitter");
        // The emitter gets a sound clip and the key "e".
        emitter._key = "e";
    }

    // A button's label: its first child, which the button's clicks pass through.
    private static UiText Label()
    {
        // The label sits at (0, 20) with size 160x20, matching the 160 width of the buy buttons it
        // labels.
        UiText label = Kit.Text("TxtLabel", "", 0, 20, 160, 20);
        label.SetInteractive(false);
        return label;
    }
}
