// The bug catcher ("BuBug"): the leaves seen from above by an orthographic camera (screen x = world x, screen up =
// world z), the ground collider the bugs crawl on, the notepad, the bug and note prefabs, PfUiBuMain and the toolbar.
using UnityEngine;

public static class BuLevel
{
    /// <summary>
    /// Bug and note i share shape sShapes[i], and both arrays need at least five entries for the
    /// loop below.
    /// </summary>
    private static readonly string[] sShapes = { "Round", "Square", "Triangle", "Star", "Oval" };
    private static readonly string[] sColors = { "Red", "Orange", "Yellow", "Green", "Blue" };

    /// <summary>
    /// Order: the camera, then the scenery under one background root, then the UI game object,
    /// which the bug and note arrays, textures and clips are filled onto.
    /// </summary>
    public static void SetUpBug()
    {
        // Turning 90 degrees about x points the camera's forward from +z down to -y, so it looks
        // straight down from y = 30.
        Kit.MainCamera(new Vector3(0f, 30f, -3.5f), true, 13f).transform.rotation = Quaternion.Euler(90f, 0f, 0f);

        GameObject background = Kit.Obj("PfBugBackground", Vector3.zero);
        // Centred at the camera's z of -3.5, so the ground lies under the middle of the view.
        Kit.Box(Kit.Obj("BuBackground", new Vector3(0f, -0.5f, -3.5f), background), 40f, 1f, 30f);
        GameObject leaves = Kit.Obj("BuUpperLeaves", Vector3.zero, background);
        Kit.Obj("polySurface1", new Vector3(-12f, 0f, 4f), leaves);
        Kit.Obj("polySurface2", new Vector3(-5f, 0f, -4f), leaves);
        Kit.Obj("polySurface3", new Vector3(1f, 0f, -12f), leaves);
        // Positive x and negative z put the notepad at the screen's lower right.
        Kit.Rend(Kit.Obj("BuNotepadBox", new Vector3(11f, 0f, -11.5f), background), "BuNotepad");
        // The box's middle slot: where the player's drag drops a bug into the box.
        Kit.Obj("BuBox", new Vector3(11.14f, 0f, -0.05f), background);

        // The three colour blobs step left by about 51 pixels, and each number text shares its
        // blob's x.
        UiBuMain game = Kit.Ui<UiBuMain>("PfUiBuMain", Kit.Button("BtnBuDone", 740, 440, 56, 56, "BtnBuDone"),
            Kit.Anim2D("BtnBuSpeaker", 740, 370, 56, 56, 1f),
            Kit.Image("ColorBlob01", null, 685, 447, 40, 40), Kit.Image("ColorBlob02", null, 634, 447, 40, 40),
            Kit.Image("ColorBlob03", null, 582, 447, 40, 40), Kit.Text("TxtNum01", "", 685, 492, 40), Kit.Text("TxtNum02", "", 634, 492, 40),
            Kit.Text("TxtNum03", "", 582, 492, 40));
        // All four arrays are indexed by the same index i, 0 to 4.
        game._BugList = new GameObject[5];
        game._NoteList = new GameObject[5];
        game._BugColors = new Texture[5];
        game._ColorBlotches = new Texture[5];
        for (int i = 0; i < 5; i++)
        {
            game._BugList[i] = Kit.Obj("PfBuBug" + sShapes[i], Vector3.zero, null, true);
            game._BugList[i].AddComponent<BuBugBehavior>();
            Kit.Anim(game._BugList[i], "Walk:1");
            Kit.Rend(Kit.Obj("MainRoot", Vector3.zero, game._BugList[i], true), "");
            game._NoteList[i] = Kit.Obj("PfBuNote" + sShapes[i], Vector3.zero, null, true);
            Kit.Rend(Kit.Obj("MainRoot", Vector3.zero, game._NoteList[i], true), "");
            game._BugColors[i] = Kit.Tex("BuBug" + sColors[i]);
            // Blotches are 40 by 40, the size of the blob images they fill.
            game._ColorBlotches[i] = Kit.Tex("BuBlotch" + sColors[i], 40, 40);
        }
        // Four intros and two each of the win, wrong and idle clips; the three mismatch clips
        // cover a wrong colour, a wrong shape or both.
        game._ShortIntrosVO = Kit.Clips("VoBuIntro1", "VoBuIntro2", "VoBuIntro3", "VoBuIntro4");
        game._PromptVO = Kit.Clip("VoBuPrompt");
        game._WinVOs = Kit.Clips("VoBuGreat", "VoBuYouDidIt");
        game._WrongVOs = Kit.Clips("VoBuTryAgain1", "VoBuTryAgain2");
        game._Wrong3VO = Kit.Clip("VoBuLetsTryAnother");
        game._WrongColorVO = Kit.Clip("VoBuWrongColor");
        game._WrongShapeVO = Kit.Clip("VoBuWrongShape");
        game._WrongColorShapeVO = Kit.Clip("VoBuWrongColorShape");
        game._IdleVOs = Kit.Clips("VoBuIdle1", "VoBuIdle2");
        game._BackgroundMusic = Kit.Clip("MusBuFunFunFun", 60f);
        game._CorrectSFX = Kit.Clip("SfxBuCorrect");
        game._WrongSFX = Kit.Clip("SfxBuWrong");
        game._PickUpBoxSFX = Kit.Clip("SfxBuPickUpBox");
        game._PickUpLeavesSFX = Kit.Clip("SfxBuPickUpLeaves");
        game._PutDownBoxSFX = Kit.Clip("SfxBuPutDownBox");
        game._PutDownLeavesSFX = Kit.Clip("SfxBuPutDownLeaves");
        Kit.Toolbar(game.gameObject);
    }
}
