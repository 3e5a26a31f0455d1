/*
 * Sets up a duck scene by filling each item slot with content and sounds, then revealing the
 * toolbar, removing the load screen and starting the intro voice-over. The base class supplies the
 * item list, content list, asset loader and sounds, and this class only hands them to
 * CnDuckyBehavior items.
 */
using UnityEngine;

public class CnDucky : CnBase 
{
	//--------------------------------------
	// PUBLIC METHODS
	//--------------------------------------

	public CnDucky()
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
		// Null slots are skipped without using up content, so j advances only for filled slots:
		// with slots [A, null, B], A gets tempList[0] with _ID 0 and B gets tempList[1] with _ID
		// 2.
		for (i = 0; i < _ItemList.Length; i++)
		{
			if (_ItemList[i] == null)
				continue;
			
			CnDuckyBehavior ItemBehavior = (CnDuckyBehavior)_ItemList[i].GetComponent("CnDuckyBehavior");
			if (ItemBehavior == null)
				Debug.Log("can't find the duck script! duck index " + i);
			
			ItemBehavior._ID = i;
			
			Texture texture = (Texture)mAssets.Load(tempList[j].pImage["85x85"]);
			AudioClip ac = (AudioClip)mAssets.Load(tempList[j].pVo["Host"][0]);

			ItemBehavior.AddContent(tempList[j], texture, ac);
			ItemBehavior.AddSFX(_SndRollover, _SndFlip, _SndExitScreen);
			
			j++;
		}
		
		mToolbarInterface.SetVisibility(true);
		
		RsResourceManager.DestroyLoadScreen();
		
		// start intro
		mIntro = true;
		// Tutorial mode picks the long intro, otherwise the short one; both play on the VO_Pool
		// channel.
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
		for (int i = 0; i < list.Length; i++)
		{
			if (SnUtility.SafeClipCompare(list[i], item))
				return true;
		}
		return false;
	}
	
	
	private void PauseGame(bool inPause)
	{
		CnBaseItemBehavior.pGamePaused = inPause;
		UtDebug.Log("Game Paused"+ CnBaseItemBehavior.pGamePaused);
	}
	
}
