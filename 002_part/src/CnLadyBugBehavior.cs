using UnityEngine;

public class CnLadyBugBehavior : CnBaseItemBehavior 
{
	/// <summary>
	/// Static, so only the first ladybug adds the two events to the shared Reveal clip.
	/// </summary>
	private static bool mAttachedEvent = false;
	
	// --------------------------------------------
	// PUBLIC FUNCTIONS
	// --------------------------------------------
	
	public CnLadyBugBehavior()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
		// Rotation is applied to the "root" child transform.
		mRotationTransform = transform.Find("root");
		
		if (mAttachedEvent == false)
		{
			UtDebug.Log("attaching animation event");
			mAttachedEvent = true;
			
			AnimationEvent evt = new AnimationEvent();
			evt.functionName = "OnEndAnim";
			evt.time = animation["Reveal"].length; // add event at the end of the Reveal anim
			evt.stringParameter = "RevealEnd";
			animation["Reveal"].clip.AddEvent(evt); // animation event added to the animation clip to evaluate again for the end game
			
			AnimationEvent evt_flip = new AnimationEvent();
			evt_flip.functionName = "OnEndAnim";
			evt_flip.time = 0.0f; // add event at the beginning of the FlipBackAnim -- so i can disable the grabbers immediately
			evt_flip.stringParameter = "FlipBackEnd";
			animation["Reveal"].clip.AddEvent(evt_flip); // animation event added to the animation clip to evaluate again for the end game
		}
	}

	public override void Start()
	{
		base.Start();
		UtDebug.Log("CnLadyBugBehavior.Start()");
		mCnBase = (CnLadyBug)_MainSceneObj.GetComponent("CnLadyBug");
	}	
	
	// Base function override.
	public override void AddContent(CmPairItem inContent, Texture inTexture, AudioClip inVO)
	{
		mLeaving = false;
		mPairID = inContent.pPairID;
		mContentVOName = inContent.pVo["Host"][0];
		mContentTextureName = inContent.pImage["85x85"];
		mContentTexture = inTexture;
		mContentVoClip = inVO;
		
		UtUtilities.SetObjectTexture(this.gameObject, 0, mContentTexture);
	}

	public void FixedUpdate()
	{
		//random idle animation
		if (mLeaving == false && pNumOpen < MAX_OPEN && !mFlipping && Random.value < 0.001f)
		{
			animation["Highlight"].wrapMode = WrapMode.Once;
			animation.Play("Highlight");
		}
	}

	/// <summary>
	/// Only flags the item as leaving and rotating; the fly animation and exit sound start later in
	/// PlayExitAnim.
	/// </summary>
	public override void ExitScreen()
	{
		mLeaving = true;
		mRotating = true;
	}

	public override void PlayExitAnim()
	{
		// Fly loops so the ladybug keeps flying until it is removed.
		animation["Fly"].wrapMode = WrapMode.Loop;
		animation.Play("Fly");
		
		//play sound
		SnSettings settings = new SnSettings();
		settings._Loop = true;
		// The looping exit sound keeps its channel in mExitSndCh, so it continues until that
		// channel is stopped.
		mExitSndCh = SnChannel.Play(mSndExitScreen, settings, true);
	}
	
}
