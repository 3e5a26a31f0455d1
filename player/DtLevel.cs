// The connect-the-stars level (DtDots): the game object with its prefabs, clips and picture planes, the camera,
// the comet with its sparkle, the dots' labels and the toolbar with its dialogs.
using System.IO;
using UnityEngine;

public static class DtLevel
{
    public static void SetUpDots()
    {
        // Looking back along -z, so that the picture's top-left corner is its bounds' max.
        Camera cam = Kit.MainCamera(new Vector3(0f, 0f, 10f), true, 5f);
        // Turning 180 degrees about y makes the camera look toward -z, and world -x then appears
        // on the right of the screen.
        cam.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

        GameObject puz = Kit.Obj("PuzImagePlane", Vector3.zero);
        // 8 by 6 world units, a 4:3 picture.
        Kit.Rend(puz, "").localSize = new Vector3(8f, 6f, 0f);
        GameObject full = Kit.Obj("FullImagePlane", new Vector3(0f, 0f, 0.1f));
        Renderer fullRend = Kit.Rend(full, "");
        fullRend.localSize = new Vector3(8f, 6f, 0f);
        // Alpha 0 hides this plane at first, although it sits 0.1 nearer the camera than the
        // puzzle plane; changing sharedMaterial changes every object that uses that material.
        fullRend.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
        full.AddComponent<DtFadeObj>();

        // Dot prefab: star textures for normal and wrong clicks, a collider and a clickable
        // component.
        GameObject dot = Kit.Obj("PfDtDot", Vector3.zero, null, true);
        DtStar star = dot.AddComponent<DtStar>();
        star._DefaultTexture = Kit.Tex("DtStar");
        star._WrongTexture = Kit.Tex("DtStarWrong");
        Kit.Rend(dot, "DtStar");
        Kit.Box(dot);
        dot.AddComponent<DtFadeObj>();
        dot.AddComponent<ObClickable>();

        GameObject line = Kit.Obj("PfDtLine", Vector3.zero, null, true);
        line.AddComponent<LineRenderer>();
        line.AddComponent<DtFadeObj>();

        // At x = -5, just past the picture's edge at -4, which this camera shows on the right, and
        // 0.5 nearer the camera than the planes.
        GameObject comet = Kit.Obj("PfDtComet", new Vector3(-5f, 4f, 0.5f));
        comet.AddComponent<DtComet>();
        Kit.Rend(comet, "DtComet");
        comet.AddComponent<DtFadeObj>();
        Kit.Obj("PfPrtCometSparkle", Vector3.zero, comet).AddComponent<EllipsoidParticleEmitter>().emit = true;

        // The game is handed the camera, both planes and both prefabs directly.
        GameObject main = new GameObject("PfDtMain");
        DtDotsMain game = main.AddComponent<DtDotsMain>();
        game._MainCamera = cam;
        game._PuzImagePlane = puz;
        game._FullImagePlane = full;
        game._DotPrefab = dot;
        game._LRPrefab = line;
        game._LongIntroVO = Kit.Clip("VoDtIntroLong");
        game._ShortIntroVO = Kit.Clip("VoDtIntroShort");
        game._DirectionsVO = Kit.Clip("VoDtDirections");
        game._CorrectVOs = Kit.Clips("VoDtCorrect01", "VoDtCorrect02");
        game._WrongVOs = Kit.Clips("VoDtWrong01", "VoDtWrong02");
        game._HelpVOs = Kit.Clips("VoDtHelp01");
        game._SetDoneVO = Kit.Clip("VoDtSetDone");
        game._WinVO = Kit.Clip("VoDtWin");
        game._SndCorrect = Kit.Clip("SfxDtCorrect");
        game._SndWrong = Kit.Clip("SfxDtWrong");
        game._BackgroundMusic = Kit.Clip("MusDtDots");
        // Read from disk during set-up; File.ReadAllText throws if the file is missing.
        game._ContentDataTextAsset = new TextAsset("ConnectStarsCoords", File.ReadAllText(Path.Combine(Application.dataPath, "DtDots/ConnectStarsCoords.xml")));
        game._ImageBundleName = "ConnectStarsImages.unity3d";
        CoIdleManager idle = main.AddComponent<CoIdleManager>();
        idle._VOs = Kit.Clips("VoDtIdle01", "VoDtIdle02");
        idle._Interval = 12f;

        // Eleven slots: ten dot labels, TxtDot00 to TxtDot09, then the skip button at index 10,
        // all hidden.
        UiItem[] labels = new UiItem[11];
        for (int i = 0; i < 10; i++)
            labels[i] = Kit.Hidden(Kit.Text("TxtDot0" + i, "", 0, 0, 30, 30));
        labels[10] = Kit.Hidden(Kit.Button("SkipBtn", 710, 460));
        Kit.Ui<UiDtDots>("PfUiDots", labels);
        // The toolbar goes on the game's object, not on the labels' UI object.
        Kit.Toolbar(main);
    }
}
