/*
 * Sets up the monkey variant of a UiPnAnimal lesson game with five tiles. When no lesson menu
 * chose the content, it applies default number content, and it draws a new random move distance on
 * each call.
 */
using UnityEngine;

public class UiPnMonkey : UiPnAnimal
{
    const int MIN_MOVE_DISTANCE     = 230;
    const int MAX_MOVE_DISTANCE     = 390;
    /// <summary>
    /// This sign is opposite to the bunny's MOVE_DIR, so the tiles move the other way.
    /// </summary>
    const float MOVE_DIR            = -1f;

    const float MOVE_TO_REVEAL_TIME = 0.5f;
    const float MOVE_TO_HIDE_TIME = 1f;
    const float MOVE_TO_HIDE_FAST_TIME = 0.3f;
    const float MIN_HIDE_TIME       = 4900f;
    const float MAX_HIDE_TIME       = 5000f;

    const int TILE_CONTENT_OFFSET_Y = 478;

    /// <summary>
    /// Holds five entries, one per tile, to match the array sized in Initialize.
    /// </summary>
    int[] TILE_CONTENT_OFFSET_X = new int[] { 34, 34, 34, 34, 34 };

    public override void Initialize()
    {
        base.Initialize();

        mAnimalTiles = new PnAnimalTile[5];
    }
    
    public override void Start()
    {
        if( !CmLessonData.pSetByLessonMenu )
        {
            CmLessonData.pContentFile     = "MonkeyContent.xml";
            CmLessonData.pContentTableName	= "MonkeyContent1to5";
            CmLessonData.pAssetBundleName	= "ContentNumbers.unity3d";
            CmLessonData.pMinQuestionsPerRound = 3;
            CmLessonData.pTargetMasteryPercentage = 10.0;
        }
        
        base.Start();
    }

    protected override void ReadContent()
    {
        base.ReadContent();

        InitTiles(5, "AniPnMonkeyTile", "AniPnMonkeyIndicator", TILE_CONTENT_OFFSET_X, TILE_CONTENT_OFFSET_Y, MOVE_DIR, MOVE_TO_REVEAL_TIME, MOVE_TO_HIDE_TIME, MOVE_TO_HIDE_FAST_TIME, MIN_HIDE_TIME, MAX_HIDE_TIME);
    } 

    public override float GetMoveDistance()
    {
        // A new distance is drawn on every call, between MIN_MOVE_DISTANCE and MAX_MOVE_DISTANCE,
        // so each movement can differ.
        return mRand.Next( MIN_MOVE_DISTANCE, MAX_MOVE_DISTANCE );
    }

    public override float GetMoveToHideFastTime()
    {
        return MOVE_TO_HIDE_FAST_TIME;
    }
}
