// The toy finder ("PtToy"): the camera looking along +z at the 3x4 grid the game fills with box frames (z 9.35) and
// pets (z 12), the toy mouse at the right, the win particle, the background, PfUiPtMain with its speaker, the toolbar.
using UnityEngine;

/// <summary>
/// Builds the toy finder scene in one call. It places a camera at z -16 looking along +z, then adds
/// the background, the win particle object and the toy mouse with its collider, animations and a
/// disabled renderer two levels down. Next it creates the main screen with its speaker, the box
/// frame prefab, one prefab per pet, the box textures and the clips, and attaches the toolbar to
/// the screen's object.
/// </summary>
public static class PtLevel
{
    /// <summary>
    /// The order of this array sets the order of _PetTypesList, so index i there is sPets[i].
    /// </summary>
    private static readonly string[] sPets = { "PfPtPuppy", "PfPtKitten", "PfPtBunny", "PfPtHamster" };

    public static void SetUpToy()
    {
        // The camera uses the default perspective mode, and the background at z 14 lies behind the
        // pets at z 12.
        Kit.MainCamera(new Vector3(0f, 0f, -16f));
        Kit.Rend(Kit.Obj("ToyFinderBG", new Vector3(0f, 0f, 14f)), "ToyFinderBG");
        Kit.Obj("PtWinParticle", Vector3.zero);

        GameObject mouse = Kit.Obj("PfPtToyMouse", new Vector3(18f, -12f, 12f));
        mouse.AddComponent<PtMouseBehavior>();
        Kit.Box(mouse, 4f, 4f, 2f);
        Kit.Anim(mouse, "Empty:1", "EmptyFidget:1", "Left:1", "Right:1", "Up:1", "Down:1");
        // The nesting is mouse, then MainRoot, then jRoot. The textured renderer sits on jRoot and
        // starts disabled.
        Kit.Rend(Kit.Obj("jRoot", Vector3.zero, Kit.Obj("MainRoot", Vector3.zero, mouse)), "PtToyMouse").enabled = false;

        UiPtMain game = Kit.Ui<UiPtMain>("PfUiPtMain", Kit.Anim2D("BtnPtSpeaker", 710, 10, 80, 60, 1f));
        game._BoxFrame = Kit.Obj("PfPtBoxFrame", Vector3.zero, null, true);
        // The frame's mesh child is itself made as a prefab and carries the full-box texture.
        Kit.Rend(Kit.Obj("ToyFinderBGMesh", Vector3.zero, game._BoxFrame, true), "PtBoxFull");
        game._PetTypesList = new GameObject[sPets.Length];
        for (int i = 0; i < sPets.Length; i++)
        {
            // Each pet is a prefab with a 6x6x2 collider and the same nine animations, all of
            // length 1.
            GameObject pet = game._PetTypesList[i] = Kit.Obj(sPets[i], Vector3.zero, null, true);
            pet.AddComponent<PtPetBehavior>();
            Kit.Box(pet, 6f, 6f, 2f);
            Kit.Anim(pet, "LGStill:1", "LGSleepIn:1", "LGSleep:1", "LGFidget01:1", "LGFidget02:1", "LGCorrect:1", "LGWrong:1",
                "LGWin:1", "LGCheer:1");
        }
        // The seven textures are listed in a fixed order, and the screen reads them by index.
        game._BoxTextures = Kit.Texs("PtBoxBlink", "PtBoxEmpty", "PtBoxUp", "PtBoxHilite", "PtBoxDown", "PtBoxFull", "PtBoxWrong");
        game._BackgroundMusic = Kit.Clip("MusPtBackground", 30f);
        game._LeftVO = Kit.Clip("VoPtLeft");
        game._RightVO = Kit.Clip("VoPtRight");
        game._AboveVO = Kit.Clip("VoPtAbove");
        game._BelowVO = Kit.Clip("VoPtBelow");
        game._PromptVO = Kit.Clip("VoPtPrompt", 2f);
        game._LongIntroVO = Kit.Clip("VoPtLongIntro", 4f);
        game._IdleVOs = Kit.Clips("VoPtIdle01", "VoPtIdle02");
        game._WinVOs = Kit.Clips("VoPtYouFoundIt01", "VoWmUwqJxucjYf16");
        game._LooseVOs = Kit.Clips("VoPtGoodWay01", "VoPtGoodWay02");
        game._WrongVOs = Kit.Clips("VoPtNotThatWay01", "VoKdMahInhmBnj40");
        // The toolbar goes on the screen's object, so its messages are forwarded to the toy finder
        // screen.
        Kit.Toolbar(game.gameObject);
    }
}
