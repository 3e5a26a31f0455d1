/*
 * Sets up a ladybug scene and answers toolbar clicks. SetUpItems gives each filled slot its
 * content and sounds, then shows the toolbar and starts the intro. ProcessClicked matches the
 * clicked item's name: help plays a random hint, back and finish buttons stop idles, hide the
 * toolbar and either leave for LearningHouse or report the result to the game manager, and the
 * speaker button replays the question.
 */
using System;
using UnityEngine;

public class CnLadyBug : CnBase 
{
	//--------------------------------------
	// PUBLIC METHODS
	//--------------------------------------
	
	public CnLadyBug()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
	}

	public override void SetUpItems()
	{
		int i;
		int j = 0;
		// Null slots are skipped without using content, so tempList is read in order while _ID
		// keeps the slot index.
		for (i = 0; i < _ItemList.Length; i++)
		{
			if (_ItemList[i] == null)
				continue;
			
			CnLadyBugBehavior ItemBehavior = (CnLadyBugBehavior)_ItemList[i].GetComponent("CnLadyBugBehavior");
			if (ItemBehavior == null)
				Debug.Log("can't find the bug script! bug index " + i);
			
			ItemBehavior._ID = i;
			
			Texture texture = (Texture)mAssets.Load(tempList[j].pImage["85x85"]);
			AudioClip ac   = (AudioClip)mAssets.Load(tempList[j].pVo["Host"][0]);

            ItemBehavior.AddContent(tempList[j], texture, ac);
			ItemBehavior.AddSFX(_SndRollover, _SndFlip, _SndExitScreen);
			
			j++;
		}
		
		mToolbarInterface.SetVisibility(true);
		
		// load complete - clear load screen
		RsResourceManager.DestroyLoadScreen();
		
		// start intro
		mIntro = true;
		if (CmLessonData.pPlayTutorial)
		{
			SnChannel.Play(_LongIntroVO, "VO_Pool", true, this.gameObject);
		}
		else
		{
			SnChannel.Play(_ShortIntroVO, "VO_Pool", true, this.gameObject);
		}			
	}
	
	
	//--------------------------------------
	// PRIVATE METHODS
	//--------------------------------------
	private bool IsInVoList(AudioClip[] list, AudioClip item)
	{
		// Stops at the first clip that SafeClipCompare matches; an empty list gives false.
		for (int i = 0; i < list.Length; i++)
		{
			if (SnUtility.SafeClipCompare(list[i], item))
				return true;
		}
		return false;
	}
	
	
	// process toolbar item clicked events
	public void ProcessClicked(UiItem item)
	{
		string itemName = item.GetName();
		if (itemName == "XsBtnHelp")
		{
			UtDebug.Log("HelpBtn");
			mIdleMgr.ResetIdles();
			// Random is qualified because using System also brings System.Random into scope; the
			// int Range excludes its upper bound, so any index from 0 to Length-1 may be chosen.
			int idx = UnityEngine.Random.Range(0, _HelpVOs.Length);
			AudioClip VOClip = _HelpVOs[idx];
			SnChannel.Play( VOClip, "VO_Pool", -10, false, this.gameObject );
		}
		else if (itemName == "XsBtnBack")
		{
			mIdleMgr.StopIdles();		
			
			// hide toolbar, ducky, etc.
			mToolbarInterface.SetVisibility(false);
			
			RsResourceManager.LoadLevel("LearningHouse");
		}
		else if (itemName == "SkipBtn")				// skip intro
		{
			mIdleMgr.StopIdles();
			mToolbarInterface.SetVisibility(false);
		}
		else if (itemName == "BtnDoneDB")
		{
			mIdleMgr.StopIdles();	
			
			// hide toolbar, ducky, etc.
			mToolbarInterface.SetVisibility(false);

			// In random mode the game manager is told the result, true for done; in any other mode
			// both done and incomplete simply return to LearningHouse.
			if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
			{
				LhGameManager.SignalMiniGameOver(true);
			}
			else
			{
				RsResourceManager.LoadLevel("LearningHouse");
			}			
		}
		else if (itemName == "BtnIncompleteDB")
		{
			mIdleMgr.StopIdles();	
			
			// hide toolbar, ducky, etc.
			mToolbarInterface.SetVisibility(false);
			
			if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
			{
				LhGameManager.SignalMiniGameOver(false);
			}
			else
			{
				RsResourceManager.LoadLevel("LearningHouse");
			}			
		}
		else if (itemName == "XsBtnSpeaker")
		{
			this.PlayQuestion();
		}
	}
	
	
	private void PauseGame(bool inPause)
	{
		CnBaseItemBehavior.pGamePaused = inPause;
		UtDebug.Log("Game Paused"+ CnBaseItemBehavior.pGamePaused);
	}	
}
