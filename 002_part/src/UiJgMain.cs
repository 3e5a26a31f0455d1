/*
 * Runs a drag-and-drop jigsaw round: once lesson content and two asset bundles have loaded through
 * a chain of callbacks, it cuts puzzle pieces out of the picture with mask textures, scatters them
 * to shuffled start positions and lets the player drag each one back to its slot. Initialize fills
 * three parallel tables of mask names, slot positions and start positions, and every later step
 * reads them through mMaskIndex, the mask set chosen in the content. Start begins the load chain,
 * which ends in MaskBundleReady building the board, showing the UI and playing the intro. Update,
 * the mouse handlers, PickupPiece and DropPiece share mDragItem so that one piece moves at a time,
 * and they count placed pieces until PuzzleCompleted plays the closing voice-over. When that
 * voice-over ends, OnSnEvent closes the round and shows the done dialog.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UiJgMain : UiInterface
{
    // Public Variables
    public AudioClip _ShortIntroVO = null;
    public AudioClip _LongIntroVO = null;
    public AudioClip _DirectionsVO = null;
    public AudioClip[] _HelpVOs = null;
    public AudioClip[] _CorrectVOs = null;

    public AudioClip _BackgroundMusic = null;
    public AudioClip _CompleteSFX = null;
    public AudioClip _PieceCorrectSFX = null;
    public AudioClip _PieceDropSFX = null;
    public AudioClip _PiecePickupSFX = null;

    public Texture[] _MaskOutlines = null;
    public string[] _MaskNames1 = null;
    public string[] _MaskNames2 = null;
    public string[] _MaskNames3 = null;

    /// <summary>
    /// Three parallel tables with one entry per mask set; mMaskIndex picks the entry, and within a
    /// set the i-th mask name, slot position and shuffled start position all describe piece i.
    /// </summary>
    private List<string[]> mMaskLists;
    private List<Vector2[]> mPiecePosLists;
    private List<Vector2[]> mInitialPiecePosLists;
    private int mMaskIndex;

    // Private Variables
    private static System.Random mRand;
    private UiXsAppButtons mToolbarInterface;
    private UiAnim2D mSpeakerButton;
    private UiXsDoneDB mDoneDB;

    /// <summary>
    /// The piece following the pointer, or null when nothing is held; only one piece can be dragged
    /// at a time.
    /// </summary>
    private UiItem mDragItem = null;
    /// <summary>
    /// Set on pickup so Update skips the release test for that one frame and the same press cannot
    /// drop the piece at once.
    /// </summary>
    private bool mPickedUpItemThisFrame = false;

    /// <summary>
    /// Chosen in ReadContent before the image bundle load starts, and read in AssetBundleReady to
    /// start the mask bundle load.
    /// </summary>
    private string mMaskBundleFileName;
    private AssetBundle mMaskBundle;
    private AssetBundle mAssetBundle;

    private CmInterface mCM;
    private CmRK mCMRK;
    private CmBasicContent mCMarkContent;
    private CoIdleManager mIdleMgr;

    /// <summary>
    /// Starts at zero and only grows; when it equals mTotalNumPieces, which is set after all pieces
    /// are built, the puzzle is complete.
    /// </summary>
    private int mNumPiecesPlaced;
    private int mTotalNumPieces;
    private AudioClip mPuzzleCompleteVO;

    //-------------------------------------------
    public override void Initialize()
    {
        base.Initialize();

        // Hidden until MaskBundleReady has built the board.
        SetVisibility(false);

        mRand = new System.Random();

        mIdleMgr = (CoIdleManager)gameObject.GetComponent("CoIdleManager");

        // The order of these adds fixes which names list goes with mask index 0, 1 and 2.
        mMaskLists = new List<string[]>();
        mMaskLists.Add(_MaskNames1);
        mMaskLists.Add(_MaskNames2);
        mMaskLists.Add(_MaskNames3);

        // Slot of each piece in the picture, measured from its top-left corner; DropPiece tests
        // drops against these, and SetUpPuzzlePieces turns them into texture source rectangles.
        Vector2[] mk1Pos =
        {
            new Vector2(  0,   0), 
            new Vector2(110,   0), 
            new Vector2(320,   0),
            new Vector2(  0, 171), 
            new Vector2(160, 120), 
            new Vector2(326, 134), 
        };
    
        Vector2[] mk2Pos =
        {
            new Vector2(  0,   0), 
            new Vector2(122,   0), 
            new Vector2(341,   0),
            new Vector2(  0, 121), 
            new Vector2(127,  80), 
            new Vector2(295,  81), 
            new Vector2(  0, 248), 
            new Vector2(120, 247), 
            new Vector2(344, 212),
        };

        Vector2[] mk3Pos =
        {
            new Vector2(  0,   0), 
            new Vector2( 85,   0), 
            new Vector2(254,   0), 
            new Vector2(347,   0),
            new Vector2(  0, 127), 
            new Vector2( 91,  89), 
            new Vector2(262,  93), 
            new Vector2(349, 123), 
            new Vector2(  0, 256), 
            new Vector2( 83, 256), 
            new Vector2(218, 259), 
            new Vector2(383, 222), 
        };

        mPiecePosLists = new List<Vector2[]>();
        mPiecePosLists.Add(mk1Pos);
        mPiecePosLists.Add(mk2Pos);
        mPiecePosLists.Add(mk3Pos);

        // Screen start positions for the pieces of each set; they are shuffled before use, so a
        // piece can start in a different spot each round.
        Vector2[] mk1InitialPos =
        {
            new Vector2( 60, 407),
            new Vector2(171, 402),
            new Vector2(408, 413),
            new Vector2(579, 294),
            new Vector2(580, 115),
            new Vector2(554,  2),
        };

        Vector2[] mk2InitialPos =
        {
            new Vector2( 10, 405),
            new Vector2(116, 401),
            new Vector2(269, 415),
            new Vector2(438, 429),
            new Vector2(562, 351),
            new Vector2(544, 250),
            new Vector2(552, 203),
            new Vector2(536,  58),
            new Vector2(554,  2),
        };

        Vector2[] mk3InitialPos =
        {
            new Vector2(-10, 412),
            new Vector2(102, 411),
            new Vector2(108, 410),
            new Vector2(259, 410),
            new Vector2(358f, 383),
            new Vector2(436, 395),
            new Vector2(609, 398),
            new Vector2(598, 311),
            new Vector2(539, 255),
            new Vector2(605, 180),
            new Vector2(534, 136),
            new Vector2(591, 8),
            new Vector2(537, 14),
        };

        mInitialPiecePosLists = new List<Vector2[]>();
        mInitialPiecePosLists.Add(mk1InitialPos);
        mInitialPiecePosLists.Add(mk2InitialPos);
        mInitialPiecePosLists.Add(mk3InitialPos);

    // end of Initialize() ---------------------
    }

    //-------------------------------------------
    public override void Start()
    {
        base.Start();

        // Play some music
        SnIChannel l_chan = SnChannel.Play(_BackgroundMusic, "Music_Pool", true);
        l_chan.pAudioSource.loop = true;
        
        // The toolbar stays hidden while loading and is shown by MaskBundleReady.
        mToolbarInterface = (UiXsAppButtons)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
        mToolbarInterface.SetVisibility(false);
        mSpeakerButton = (UiAnim2D)mToolbarInterface.FindItem("XsBtnSpeaker");

        mDoneDB = (UiXsDoneDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");

        // When the game is launched without the lesson menu, these values fill in the lesson
        // settings the menu would otherwise set.
        if(!CmLessonData.pSetByLessonMenu)
        {
            CmLessonData.pContentFile             = "JigsawContent.xml";
            CmLessonData.pContentTableName        = "JigsawContentAtoH";
            CmLessonData.pMinQuestionsPerRound    = 1;
            CmLessonData.pTargetMasteryPercentage = 10;
        }

        // Starts the asynchronous chain InitialContentReady, LoadContent, LoadContentFileReady,
        // ReadContent, AssetBundleReady and finally MaskBundleReady.
        InitializeContent();

    // end of Start() ---------------------
    }

    //-------------------------------------------
    protected virtual void InitializeContent()
    {
        mCM = new CmInterface();
        // The string names the method to run once content is ready, so it must be changed along
        // with InitialContentReady if that method is renamed.
        mCM.InitCM(gameObject, "InitialContentReady");
    // end of InitializeContent() ---------------------
    }

    //-----------------------------------------
    protected virtual void InitialContentReady()
    {
        mCM.BeginRound();
        LoadContent();
    }

    //-----------------------------------------
    protected virtual void LoadContent()
    {
        // As with InitCM, the string must match the name of LoadContentFileReady.
        mCM.LoadContentFile("LoadContentFileReady");
    }

    //-----------------------------------------
    protected virtual void LoadContentFileReady()
    {
        ReadContent();
    // end of LoadContentFileReady() ---------------
    }
    
    //-----------------------------------------
    private void ReadContent()
    {
        // Get bitmap name
        string[] l_NeededRes = new string[1];
        l_NeededRes[0] = "525x394";

        // Get Host
        string[] l_AdditionalRecordFilter = new string[1];
        l_AdditionalRecordFilter[0] = "Host";

        // Only the first record is used, both for the image and voice-over names and for mCMRK,
        // which PuzzleCompleted later reports as exposed.
        mCMarkContent = mCM.GetContent<CmBasicContent>(1, false, "BasicContent", l_AdditionalRecordFilter, l_NeededRes, null);
        mCMRK = mCMarkContent.pBasicList[0].pRK;
        
        // Get image name after getting content from CM, cuz need to load other bundle first depends on the image name from CM.
        CmAnswerItem l_answerItem = (CmAnswerItem)mCMarkContent.pBasicList[0].pParamList["ImageName"];
        string l_imageFileName = l_answerItem.pImage["525x394"];

        // The eleventh character of the image name picks both the image bundle and the mask
        // bundle; a name shorter than eleven characters throws, and a character outside all three
        // ranges leaves both bundle names unassigned.
        int l_charASCII = l_imageFileName[10];
        string l_imageBundlePath = string.Empty;
        
        if(l_charASCII >= 65 && l_charASCII <= 72)  // A ~ H
        {
            l_imageBundlePath = "ContentJgImageAH.unity3d"; 
            mMaskBundleFileName = "ContentJgMasks1.unity3d";
        }
        else if(l_charASCII >= 73 && l_charASCII <= 81)  // I ~ Q
        {
            l_imageBundlePath = "ContentJgImageIQ.unity3d"; 
            mMaskBundleFileName = "ContentJgMasks2.unity3d";
        }
        else if(l_charASCII >= 82 && l_charASCII <= 90)  // R ~ Z
        {
            l_imageBundlePath = "ContentJgImageRZ.unity3d"; 
            mMaskBundleFileName = "ContentJgMasks3.unity3d";
        }

        string l_fullpath = "RS_CONTENT/ContentJgImages/" + l_imageBundlePath;
        
        // The mask bundle is requested only after this one completes, in AssetBundleReady.
        RsResourceManager.Load(l_fullpath, AssetBundleReady);        
        
    // end of ReadContent() --------------
    }

    //-----------------------------------------
    public void AssetBundleReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
    {
        // Progress and other events are ignored; only a finished load stores the bundle and chains
        // to the mask bundle load, so the two bundles arrive in order.
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            mAssetBundle = (AssetBundle)inFile;
            UtDebug.Log("Loaded assest inURL: " + inURL);

            string l_fullpath = "RS_CONTENT/Assets/" + mMaskBundleFileName;
            
            RsResourceManager.Load(l_fullpath, MaskBundleReady);
        }
    }
 
    //-----------------------------------------
    public void MaskBundleReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
    {
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            mMaskBundle = (AssetBundle)inFile;
 
            CmAnswerItem l_answerItem = (CmAnswerItem)mCMarkContent.pBasicList[0].pParamList["ImageName"];
            // MaskSet is read as a string whose characters from the eighth onward hold the set
            // number, which SetUpPuzzle converts.
            string l_maskType = (string)mCMarkContent.pBasicList[0].pParamList["MaskSet"];
            
            UtDebug.Log("answerItem image: " + l_answerItem.pImage["525x394"]);
            UtDebug.Log("answerItem vo: " + l_answerItem.pVo["Host"][0]);
            UtDebug.Log("maskType: " + l_maskType);
            
            // Both bundles must be loaded by now, since SetUpPuzzle reads the voice-over and
            // picture from mAssetBundle and the masks from mMaskBundle.
            SetUpPuzzle(l_answerItem, l_maskType);
            
            mIdleMgr.StartIdles();
            SetVisibility(true);
            mToolbarInterface.SetVisibility(true);

            RsResourceManager.DestroyLoadScreen();
                    
            // The tutorial flag selects the long intro; either intro is followed by the directions
            // clip.
            bool l_bLongIntro = CmLessonData.pPlayTutorial;
            UtDebug.Log("bLongIntro: " + l_bLongIntro);
            
            if (l_bLongIntro == true)
            {
                SnChannel.Play( new AudioClip[] { _LongIntroVO, _DirectionsVO }, "VO_Pool", 0, true, gameObject );
            }
            else
            {
                SnChannel.Play( new AudioClip[] { _ShortIntroVO, _DirectionsVO }, "VO_Pool", 0, true, gameObject );
            }          
            
            if (CmLessonData.pPlayTutorial == true)
            {
                // Clearing the flag makes the long intro play once; later rounds get the short
                // intro until something sets the flag again.
                CmLessonData.pPlayTutorial = false;
            }
        }        
    }

    //-----------------------------------------
    private void SetUpPuzzle(CmAnswerItem answerItem, string maskType)
    {
        // First host voice-over listed for the answer, kept so OnSnEvent can recognise when it
        // ends.
        mPuzzleCompleteVO = (AudioClip)mAssetBundle.Load(answerItem.pVo["Host"][0]);
 
        Texture2D l_maskBlankTDP = new Texture2D(8, 8);
        l_maskBlankTDP.name = "maskBMP";
        Color l_BEtranspColor = new Color(0.0f, 0.4f, 0.6f, 1);
        GrBitmap l_maskBlankBMP = new GrBitmap(l_maskBlankTDP, true, l_BEtranspColor);
        
        // An 8x8 texture stretched over the 525x394 board and made non-interactive, so it takes no
        // clicks.
        UiItem l_maskBlankItem = AddItem(l_maskBlankBMP._Texture, 0, 0, 1010);
        l_maskBlankItem.SetScaleInPixels(525, 394);
        l_maskBlankItem.SetInteractive(false);

        Texture l_puzzleTexture = (Texture)mAssetBundle.Load(answerItem.pImage["525x394"]);
        UtDebug.Log("tex.name: " + l_puzzleTexture.name);
        // Load puzzle image and set blending color to semitransparent grey        
        UiItem l_UiItem = AddItem(l_puzzleTexture, 0, 0, 1000);
        l_UiItem.SetBlendColor(new Color(1, 1, 1, 0.15f));     
        l_UiItem.SetInteractive(false);

        // Convert mask set name to index
        mMaskIndex = Convert.ToInt32(maskType.Substring(7)) - 1;
        UtDebug.Log("mMaskIndex: " + mMaskIndex);

        // Show puzzle outline
        UiItem l_OutlineUiItem = AddItem(_MaskOutlines[mMaskIndex], 0, 0, 900);
        l_OutlineUiItem.SetScaleInPixels(525, 394);
        l_OutlineUiItem.SetInteractive(false);

        SetUpPuzzlePieces(l_puzzleTexture);
    }

    //-----------------------------------------
    private void SetUpPuzzlePieces(Texture bgTex)
    {
        // The full picture is the source that every piece copies from.
        GrBitmap l_bgTexBMP = new GrBitmap((Texture2D)bgTex, false, Color.white);
        l_bgTexBMP.SetBlendMode(BlendOp.One, BlendOp.Zero, RepeatMode.NO_REPEAT);

        // Shuffled once for the whole set, so each start position goes to exactly one piece.
        Vector2[] l_randomPositions = RandomizeInitialPosArray(mInitialPiecePosLists[mMaskIndex]);

        // Mask name i also indexes the slot table and the shuffled start table, so those need at
        // least as many entries as the names list.
        for(int i = 0; i < mMaskLists[mMaskIndex].Length; i++)
        {
            Texture l_MKText = (Texture)mMaskBundle.Load(mMaskLists[mMaskIndex][i], typeof(Texture));

            GrBitmap l_maskBMP = new GrBitmap((Texture2D)l_MKText, false, Color.white);
            l_maskBMP.SetBlendMode(BlendOp.Zero, BlendOp.One, RepeatMode.NO_REPEAT);     

            // Create a white BMP to write bg pixels to
            Texture2D l_pieceTex = new Texture2D(l_MKText.width, l_MKText.height);
            GrBitmap l_pieceBMP = new GrBitmap(l_pieceTex, false, Color.white);  // Start as white

            // Blit the mask on the white piece
            l_maskBMP.BlitTo(l_pieceBMP, 0, 0);
            
            // Add tex from source BMP
            float l_u = mPiecePosLists[mMaskIndex][i].x;
            // Slot y counts down from the top of the picture while texture rows count up from the
            // bottom, so it is flipped: with a 394-high picture, a 150-high mask and y = 120, v =
            // 394 - 150 - 120 = 124.
            float l_v = bgTex.height - l_MKText.height - mPiecePosLists[mMaskIndex][i].y;
            
            Rect l_srcRect = new Rect(l_u, l_v, l_MKText.width, l_MKText.height);    
            Rect l_dstRect = new Rect(0, 0, l_MKText.width, l_MKText.height);
            
            // Runs after the mask blit, so the picture region is drawn into the bitmap the mask
            // has already been written to; Apply then commits the pixels before the texture is
            // shown.
            l_bgTexBMP.BlitTo(l_pieceBMP, l_srcRect, l_dstRect);
            l_pieceBMP.Apply();
        
            // Add puzzle pieces to scene
            UiItem l_UiItem = AddItem(l_pieceBMP._Texture, (int)l_randomPositions[i].x, (int)l_randomPositions[i].y, 500);
            // The "Piece" prefix is how the hover, press and drop code recognise pieces, and
            // DropPiece parses the number after it back into the slot index.
            l_UiItem.SetName("Piece" + i);
            
            // Set mask for pick on piece
            l_UiItem.SetClickMask(l_pieceBMP);
        }

        // Set after the loop so it equals the number of pieces built.
        mTotalNumPieces = mMaskLists[mMaskIndex].Length;
    
    // end of SetUpPuzzlePieces() ------------------
    }
    
    //-----------------------------------------
    private Vector2[] RandomizeInitialPosArray(Vector2[] inArray)
    {
        // Draws without replacement from a copy, so the result is a permutation of the input and
        // the input array stays unchanged; an empty input gives an empty array.
        List<Vector2> l_tempList = new List<Vector2>();
        for(int i = 0; i < inArray.Length; i++)
        {
            l_tempList.Add(inArray[i]);    
        }
        
        Vector2[] l_outArray = new Vector2[inArray.Length];
        
        for(int i = 0; i < l_outArray.Length; i++)
        {
            // The upper bound of Next is exclusive, so any remaining entry can be chosen, and the
            // list shrinks by one on each pass.
            int l_randNum = mRand.Next(0, l_tempList.Count);
            
            l_outArray[i] = l_tempList[l_randNum];
            l_tempList.RemoveAt(l_randNum);
        }
        
        return l_outArray;
    }
    
    //-----------------------------------------
    public override void Update()
    {
        base.Update();

        if (mDragItem != null)
        {
            // Mouse y grows upward while these screen positions grow downward, so y is flipped to
            // keep the piece under the pointer.
            mDragItem.SetToScreenPosition(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            if (mPickedUpItemThisFrame)
            {
                mPickedUpItemThisFrame = false;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                UiItem l_item = GetMouseOverItem();
                // A release over another piece or over nothing drops the held piece; a release
                // over any other item keeps it in hand.
                if (l_item == null || l_item.GetName().StartsWith("Piece"))
                {
                    DropPiece();
                }
            }
        }
    }

    //-----------------------------------------
    public override void ProcessHoverEnter(UiItem item)
    {
        base.ProcessHoverEnter(item);

        string l_strItemName = item.GetName();

        if(l_strItemName.StartsWith("Piece"))
        {
            // A yellow tint marks the piece under the pointer; ProcessHoverExit restores white.
            item.SetBlendColor(new Color(1, 1, 0, 1));
        }
    }

    //-----------------------------------------
    public override void ProcessHoverExit(UiItem item)
    {
        base.ProcessHoverExit(item);

        string l_strItemName = item.GetName();

        if(l_strItemName.StartsWith("Piece"))
        {
            item.SetBlendColor(new Color(1, 1, 1, 1));
        }
    }
    
    //-----------------------------------------
    public override void ProcessMouseDown(UiItem item)
    {
        // Any press counts as activity for the idle prompts.
        mIdleMgr.ResetIdles();
        base.ProcessMouseDown(item);

        string l_strItemName = item.GetName();

        if (l_strItemName.StartsWith("Piece"))
        {
            // A press while a piece is already held does not swap pieces.
            if (mDragItem == null)
            {
                PickupPiece(item);
            }
        }
    }

    //-----------------------------------------
    public override void ProcessClicked(UiItem item)
    {
        mIdleMgr.ResetIdles();
        base.ProcessClicked(item);

        string l_strItemName = item.GetName();

        if (l_strItemName == "XsBtnSpeaker")
        {
            PlayQuestion();
        }
        else if (l_strItemName == "XsBtnHelp")
        {
            // The integer Range excludes its upper bound, so every help clip can be chosen.
            int l_index = UnityEngine.Random.Range(0, _HelpVOs.Length);
            SnChannel.Play(_HelpVOs[l_index], "VO_Pool", true);
        }
        else if (l_strItemName == "XsBtnBack")
        {
            QuitGame();
        }
        else if (l_strItemName == "SkipBtn")
        {
            SetVisibility(false);
            mToolbarInterface.SetVisibility(false);
        }
        else if (l_strItemName == "BtnDoneDB")
        {
            // In random mode the game reports itself over instead of loading the LearningHouse
            // level.
            if(LhGameManager.m_gameMode == GAME_MODE.RANDOM)
            {
                SetVisibility(false);
                mToolbarInterface.SetVisibility(false);
                LhGameManager.SignalMiniGameOver(true);
            }
            else
            {
                QuitGame();
            }
        }
    }
    
    //-----------------------------------------
    private void OnSnEvent(SnEvent sndEvent)
    {
        // When the directions end or are stopped, the speaker button that PlayQuestion disabled is
        // enabled again.
        if (SnUtility.SafeClipCompare(sndEvent.mClip, _DirectionsVO))
        {
            if(sndEvent.mType == SnEventType.END || sndEvent.mType == SnEventType.STOP)
            {
                mSpeakerButton.Stop();
                mSpeakerButton.SetInteractive(true);
            }
        }
        else if(SnUtility.SafeClipCompare(sndEvent.mClip, mPuzzleCompleteVO))
        {
            // Only the natural end of the completion voice-over closes the round and shows the
            // done dialog; a stop does not.
            if(sndEvent.mType == SnEventType.END)
            {
                SetInteractive(false);
                mCM.EndRound(true);
                mIdleMgr.StopIdles();
            
                mDoneDB.Show(true);
            }
        }
        
    // end of OnSnEvent() ----------------
    }
    
    //-----------------------------------------
    private void PickupPiece(UiItem item)
    {
        mDragItem = item;

        // Centre registration keeps the pointer at the piece's centre while dragging; DropPiece
        // undoes it by subtracting half the texture size.
        mDragItem.SetCenterReg(true);
        // The piece stays non-interactive while held, and this is undone only when it is dropped
        // out of place, so placed pieces cannot be picked up again.
        mDragItem.SetInteractive(false);
        RemoveItem(mDragItem);

        // Removing and reinserting at the current item count moves the held piece to the end of
        // the item list.
        InsertItemAt(mDragItem, GetNumItems());

        SnChannel.Play(_PiecePickupSFX, "SFX_Pool", true);

        mPickedUpItemThisFrame = true;
    }

    //-----------------------------------------
    private void DropPiece()
    {
        // Off-screen positions return early without clearing mDragItem, so the piece stays in hand
        // and Update tries again on the next release.
        Vector2 l_fingerPos = mDragItem.GetAnchorOffset();
        
        // check if fingerPos is valid (in Screen area)
        if(l_fingerPos.x < 0 || l_fingerPos.x > Screen.width || l_fingerPos.y < 0 || l_fingerPos.y > Screen.height)
        {
            UtDebug.Log("Not in Screen area");
            UtDebug.Log("Screen.width = " + Screen.width + "finger pos = " + l_fingerPos.x);
            UtDebug.Log("Screen.height = " + Screen.height + "finger pos = " + l_fingerPos.y);
            return;
        }
        
        string l_strItemName = mDragItem.GetName();
        int l_index = Convert.ToInt32(l_strItemName.Substring(5));        
        bool l_inPlace = false;

        Texture l_pieceTexture = mDragItem.GetTexture();
        
        // Turns the centre position into a top-left corner to match the slot table: a 160-wide
        // piece centred at x = 250 gives 170.
        l_fingerPos.x = l_fingerPos.x - l_pieceTexture.width/2;
        l_fingerPos.y = l_fingerPos.y - l_pieceTexture.height/2;

        mDragItem.SetCenterReg(false);

        UtDebug.Log("piece Pos x = " + mPiecePosLists[mMaskIndex][l_index].x + "finger pos = " + l_fingerPos.x);
        UtDebug.Log("piece Pos y = " + mPiecePosLists[mMaskIndex][l_index].y + "finger pos = " + l_fingerPos.y);

        UtDebug.Log("diff x = " + Mathf.Abs(mPiecePosLists[mMaskIndex][l_index].x - l_fingerPos.x) + "(pieceTex.width / 2) = " + l_pieceTexture.width / 2);
        UtDebug.Log("diff y = " + Mathf.Abs(mPiecePosLists[mMaskIndex][l_index].y - l_fingerPos.y) + "(pieceTex.height / 2) = " + l_pieceTexture.height / 2);

        // The tolerance is half the piece size on each axis: with that piece and a slot at x = 110
        // the difference is 60, which is under 80, so the piece counts as in place if y also
        // passes.
        if(Mathf.Abs(mPiecePosLists[mMaskIndex][l_index].x - l_fingerPos.x) < l_pieceTexture.width / 2 && 
            Mathf.Abs(mPiecePosLists[mMaskIndex][l_index].y - l_fingerPos.y) < l_pieceTexture.height / 2)
        {
            l_inPlace = true;
        }

        if(l_inPlace)
        {
            // Snaps to the exact slot and leaves the piece non-interactive.
            mDragItem.SetPosition(mPiecePosLists[mMaskIndex][l_index].x, mPiecePosLists[mMaskIndex][l_index].y);
            SnChannel.Play(_PieceCorrectSFX, "SFX_Pool", true);
            mNumPiecesPlaced += 1;
            
            if(mNumPiecesPlaced == mTotalNumPieces)
            {
                PuzzleCompleted();
            }
        }
        else
        {            
            // Returns to centre registration and becomes interactive again, so the piece can be
            // picked up from where it fell.
            mDragItem.SetCenterReg(true);
            mDragItem.SetInteractive(true);
            SnChannel.Play(_PieceDropSFX, "SFX_Pool", true);
        }
        
        // Cleared on both outcomes, which ends the drag.
        mDragItem = null;

    }

    //-----------------------------------------
    private void PuzzleCompleted()
    {
        // Input is shut off while the completion voice-over plays; OnSnEvent ends the round when
        // it finishes.
        SetInteractive(false);
        mToolbarInterface.SetInteractive(false);

        SnChannel.Play(mPuzzleCompleteVO, "VO_Pool", true, gameObject);
        SnChannel.Play(_CompleteSFX, "SFX_Pool", true);

        // Reports the record that ReadContent took from the first content entry.
        mCM.SetResultExposed(mCMRK);
    }

    //-----------------------------------------
    private void PlayQuestion()
    {
        // The speaker animates and stays disabled until OnSnEvent sees the directions clip end or
        // stop.
        mSpeakerButton.Play(0, 999999, 2);
        mSpeakerButton.SetInteractive(false);

        SnChannel.Play(_DirectionsVO, "VO_Pool", true, gameObject);
    }

    //-----------------------------------------
    private void QuitGame()
    {
        UtDebug.Log("Quitting game");
        SetVisibility(false);
        mToolbarInterface.SetVisibility(false);
        // Both panels are hidden before leaving for the LearningHouse level.
        RsResourceManager.LoadLevel("LearningHouse");
    }
}
