/*
 * Sets up the bunny variant of a UiPnAnimal lesson game with four tiles that move a fixed
 * distance. When no lesson menu chose the content, it applies default letter content, and it
 * handles its own toolbar and dialog buttons. Initialize sizes the tile array, Start sets the
 * content defaults, and ReadContent builds the tiles after the base class reads the content.
 */
using UnityEngine;

public class UiPnBunny : UiPnAnimal
{
    const int MOVE_DISTANCE         = 191;
    const float MOVE_DIR            = 1f;

    const float MOVE_TO_REVEAL_TIME = 0.5f;
    const float MOVE_TO_HIDE_TIME = 1f;
    const float MOVE_TO_HIDE_FAST_TIME = 0.3f;
    const float MIN_HIDE_TIME       = 7000f;
    const float MAX_HIDE_TIME       = 8000f;

    const int TILE_CONTENT_OFFSET_Y = 103;

    /// <summary>
    /// Holds one horizontal content offset per tile, so its length must match the four tiles.
    /// </summary>
    int[] TILE_CONTENT_OFFSET_X = new int[] { 10, 10, 8, 8 };

    public override void Initialize()
    {
        base.Initialize();

        mAnimalTiles = new PnAnimalTile[4];
    }
    
    public override void Start()
    {																
        // The defaults apply only when the lesson menu has not already set the shared CmLessonData
        // values, and they are set before base.Start runs.
        if( !CmLessonData.pSetByLessonMenu )
        {
            CmLessonData.pContentFile     = "BunnyContent.xml";
            CmLessonData.pContentTableName	= "BunnyContentAtoH";
            CmLessonData.pAssetBundleName	= "ContentLetters.unity3d";
            CmLessonData.pMinQuestionsPerRound = 3;
            CmLessonData.pTargetMasteryPercentage = 10.0;
        }

        base.Start();
    }

    protected override void ReadContent()
    {
        base.ReadContent();

        InitTiles(4, "AniPnBunnyTile", "AniPnBunnyIndicator", TILE_CONTENT_OFFSET_X, TILE_CONTENT_OFFSET_Y, MOVE_DIR, MOVE_TO_REVEAL_TIME, MOVE_TO_HIDE_TIME, MOVE_TO_HIDE_FAST_TIME, MIN_HIDE_TIME, MAX_HIDE_TIME);
    }  

    public override float GetMoveDistance()
    {
        return MOVE_DISTANCE;
    }

    public override float GetMoveToHideFastTime()
    {
        return MOVE_TO_HIDE_FAST_TIME;
    }

    public override void ProcessClicked(UiItem item)
    {
         // Every click resets the idle manager, including clicks that match no branch below.
         mIdleMgr.ResetIdles();

        ProcessClickedBase(item);

        string itemName = item.GetName();
        if (itemName == "XsBtnBack")
        {	
			SetVisibility(false);
			mIdleMgr.StopIdles();
            mToolbarInterface.SetVisibility(false);
			RsResourceManager.LoadLevel("LearningHouse");
        }
        else if (itemName == "XsBtnHelp")
        {
			// Random.Range with integer arguments excludes the upper bound, so ii is always a
			// valid index into _HelpVOs.
			int ii = Random.Range(0,_HelpVOs.Length);
			SnChannel.Play( _HelpVOs[ii], "VO_Pool", true);
        }
        else if (itemName == "SkipBtn")
        {
            SetVisibility(false);
            mToolbarInterface.SetVisibility(false);
        }

		else if( itemName == "BtnDoneDB")
		{
			UtDebug.Log ("BtnDoneDB clicked");
			// In RANDOM mode, Done ends this mini game with a success signal, while Incomplete
			// goes straight to another random mini game; in any other mode, both buttons quit.
			if(LhGameManager.m_gameMode == GAME_MODE.RANDOM)
			{
                SetVisibility(false);
                mToolbarInterface.SetVisibility(false);
				LhGameManager.SignalMiniGameOver(true);
			}else
			{
				QuitGame();
			}
		}else if( itemName == "BtnIncompleteDB")
		{
			UtDebug.Log ("BtnIncompleteDB clicked");
			if(LhGameManager.m_gameMode == GAME_MODE.RANDOM)
			{               
                SetVisibility(false);
                mToolbarInterface.SetVisibility(false);
				LhGameManager.startRandomMiniGame();
			}else
			{
				QuitGame();
			}
		}
        else if (itemName == "DisplayArea" || itemName == "XsBtnSpeaker")
        {
            PlayQuestion();
        }		
        else if (mTileBaseName != null && itemName.StartsWith(mTileBaseName))
        {
            ProcessAnswer((UiAnim2D)item);
        }

    }
}
