/*
 * Drives one pet and its box in a pick-a-box game by changing the pet's animations and the box
 * material's texture and alpha. Start slows every clip, hooks an event onto the end of LGSleepIn,
 * and sets the box to the FULL texture at full opacity. fadeOut, blinkBox, setHint and PlayCheer
 * only store flags or timestamps, and Update compares them with Time.time each frame. Hover and
 * click swap box textures, and a click reports the pet to PtMain and sets PtMain.blockSquares,
 * which every instance checks before reacting.
 */
using UnityEngine;

public class PtPetBehavior : MonoBehaviour 
{
    public UiPtMain PtMain;
	public int petId;
	public GameObject boxObj;
	
   	bool mClicked = false;
	bool mFadeOut = false;
	int mBlinkBox = -1;
	double mNextBlink = 0;
	double mNextIdle = 0;
	
    double mPlayCheer = 0;
    double mHintEnd = 0;
    bool mHint = false;

    bool mSleep = false;
	
    public Material boxMaterial;

    void OnEndAnim(AnimationEvent inEvent)
    {
        // The string parameter holds the petId written in Start, so this handles only the event
        // this instance added.
        if (inEvent.animationState.name == "LGSleepIn"
            && inEvent.stringParameter == petId.ToString())
        {
            // Only a flag here; Update starts the looping LGSleep on the next frame.
            mSleep = true;
        }
    }

	// Use this for initialization
	void Start () 
	{
        // Slow down the animations a bit
        foreach (AnimationState state in animation)
        {
            state.speed = 0.3f;
        }

        // Integer Random.Range excludes the maximum, so the first fidget comes 5 to 19 whole
        // seconds after start.
        mNextIdle = Time.time + Random.Range(5, 20);
        animation["LGSleep"].wrapMode = WrapMode.Loop;
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = "OnEndAnim";
        evt.time = animation["LGSleepIn"].length;
        evt.stringParameter = petId.ToString();
        animation["LGSleepIn"].clip.AddEvent(evt);
        animation.Play("LGStill");
        UtDebug.Log(boxObj.name);
        // Renderer.materials returns per-renderer material instances, so later texture and colour
        // changes touch only this box.
        boxMaterial = GameObject.Find("/" + boxObj.name + "/ToyFinderBGMesh").renderer.materials[0];
        boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[(int)UiPtMain.PetBoxTypes.FULL]); 
        
        // Full alpha
        Color matColor = boxMaterial.GetColor("_Color");
        matColor.a = 1f;
        boxMaterial.SetColor("_Color", matColor);
	}
	
	public void fadeOut(int id)
	{
        boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[id]); 
        
        // No alpha
        Color matColor = boxMaterial.GetColor("_Color");
        // Alpha starts at 0 so that Update raises it back to 1, making this a fade in.
        matColor.a = 0f;
        boxMaterial.SetColor("_Color", matColor);
		// At 0.03 per frame, alpha passes 1 on the 34th frame, where Update clamps it.
		mFadeOut = true;
	}
	
	public void blinkBox(int id)
	{
		// Any value other than -1 starts blinking; the id indexes _BoxTextures.
		mBlinkBox = id;
	}

    public void setHint()
    {
        if(!mClicked)
        {
            // The highlight lasts half a second and is skipped once this pet has been clicked.
            mHintEnd = Time.time + .5;
            boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[(int)UiPtMain.PetBoxTypes.HILITE]); 
	        mHint = true;
        }
    }
			
	public void PlayCheer()
	{
		// Integer range (0, 2) gives a delay of 0 or 1 second.
		mPlayCheer = Time.time + UnityEngine.Random.Range(0, 2);
	}
		
	// Update is called once per frame
	void Update () 
	{
        // Handle Blinking
		if(mBlinkBox != -1 && Time.time > mNextBlink)
		{
			// Toggles every 0.2 seconds between the blink texture and FULL.
			mNextBlink = Time.time + .2;
			if(boxMaterial.GetTexture("_MainTex") == PtMain._BoxTextures[mBlinkBox])
			{
				boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[(int)UiPtMain.PetBoxTypes.FULL]); 
			}
			else
			{
				boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[mBlinkBox]); 
			}
		}

        // Handle Idle Animations
		if(!mClicked 
        && Time.time > mNextIdle)
		{
			// Random.Range(1, 3) yields 1 or 2, so this plays LGFidget01 or LGFidget02.
			animation.Play("LGFidget0" + UnityEngine.Random.Range(1, 3));
			mNextIdle = Time.time + UnityEngine.Random.Range(5, 20);
		}

        // Check Hint
		if(mHint
        && Time.time > mHintEnd)
		{
            boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[(int)UiPtMain.PetBoxTypes.FULL]); 
	        mHint = false;
			// Ending a hint clears the shared block, letting all pets take hover and clicks again.
			PtMain.blockSquares = false;
		}
		
		// Handle Fade Out/In
		if(mFadeOut)
		{
			Color alpha = boxMaterial.GetColor("_Color");
			alpha.a += .03f;
			if(alpha.a >= 1)
			{
				mFadeOut = false;
                alpha.a = 1f;
                boxMaterial.SetColor("_Color", alpha);
			}
            else
            {
                boxMaterial.SetColor("_Color", alpha);
            }
		}

        // Handle Events
        if(mSleep)
        {
            mSleep = false;
            animation.Play("LGSleep");
        }

        // Handle Timed Animation Triggers
		if(mPlayCheer != 0
        && Time.time > mPlayCheer)
		{
			animation.Play("LGCheer");
			mPlayCheer = 0;
		}
	}
	
	// Hover
	void OnMouseOver()
	{
		if(!mClicked 
        && !mHint
		&& !PtMain.IsPlayingIntro()
		&& !PtMain.blockSquares
        && !UiExitGameDB.mIsExitGameDBVisible)
		{
            boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[(int)UiPtMain.PetBoxTypes.UP]); 
		}
	}
	
	// Click
	void OnMouseDown()
	{
		 if(mClicked 
		 || PtMain.IsPlayingIntro()
         || PtMain.blockSquares
         || UiExitGameDB.mIsExitGameDBVisible)
         {
             return;
         }

         // Setting both flags first blocks repeated clicks on this and every other pet.
         mClicked = true;
         PtMain.blockSquares = true;

         if(!PtMain.questionStarted)
         {
             int len = PtMain.petList.Length;
             // Picks a random petList index other than this pet's id to hold the present.
             do
             {
                 PtMain.petWithPresent = Random.Range(0, len);
             }
             while (PtMain.petWithPresent == petId);

             boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[(int)UiPtMain.PetBoxTypes.DOWN]); 
             animation.Play("LGCorrect");
             PtMain.ProcessDirection(petId);
         }
         else
         {
             PtMain.ProcessDirection(petId);
         }
	}
	
	// Exit Hover
	void OnMouseExit()
	{
		if(!mClicked 
        && !mHint
		&& !PtMain.IsPlayingIntro()
        && !PtMain.blockSquares
        && !UiExitGameDB.mIsExitGameDBVisible)
		{
            boxMaterial.SetTexture("_MainTex", PtMain._BoxTextures[(int)UiPtMain.PetBoxTypes.FULL]); 
		}
	}
}
