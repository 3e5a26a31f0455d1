/*
 * Runs a connect-the-dots round: it loads content and bundles, places numbered stars for each set,
 * checks that they are tapped in order, and drives the comet that links them. Setup is an
 * asynchronous chain from Start to AssetBundleReady to ImageBundleReady to ContentManagerReady to
 * ContentFileReady, which reads the puzzle parameters and calls LoadStars. Play then moves through
 * callbacks: DotSelected moves the comet, CometDoneMoving fades a finished set, and DoneFadeDots
 * plus the end of the set-done voice lead to ResetStars. After the last set, the full-image fade
 * and the win voice end the round in OnSnEvent.
 */
using System;
using UnityEngine;

public class DtDotsMain : MonoBehaviour {
  public Camera    _MainCamera;
  public GameObject   _PuzImagePlane;
  public GameObject   _FullImagePlane;
  public GameObject   _DotPrefab;
  public GameObject   _LRPrefab;

  public AudioClip    _LongIntroVO;
  public AudioClip    _ShortIntroVO;
  public AudioClip    _DirectionsVO;
  public AudioClip[]  _CorrectVOs;
  public AudioClip[]  _WrongVOs;
  public AudioClip[]  _IdleVOs;
  public AudioClip[]  _HelpVOs;
  public AudioClip    _SetDoneVO;
  public AudioClip    _WinVO;
  public AudioClip    _LeaveEarlyVO;
  public AudioClip    _SndComplete;
  public AudioClip    _SndCorrect;
  public AudioClip    _SndWrong;
  public AudioClip    _SndFadeIn;
  public AudioClip    _SndNewSet;
  public AudioClip    _BackgroundMusic;

  public TextAsset    _ContentDataTextAsset;
  public string     _ImageBundleName;

  private CoIdleManager   mIdleMgr;

  private CmInterface   mCM;
  private CmRK      mRK;
  private CmBasicContent  mContent;
  private AssetBundle   mAssets = null;
  private AssetBundle   mImageBundle = null;
  private UtTable     mContentTable = null;
  private UtTableXMLReader  mContentFile;

  // Ui References
  private UiXsAppButtons    mToolbarInterface;
  private UiAnim2D      mSpeakerButton;
  private UiXsDoneDB      mDoneDB = null;
  private UiXsIncompleteDB  mIncompleteDB = null;
  private UiDtDots      mUiDots;

  private UiText[]      mTxtDot;

  private DtComet       mComet;

  //params from puzzle
  private string      mPuzRootName;
  /// <summary>
  /// Total sets in the puzzle. When mCurSet reaches it, the round ends instead of loading more
  /// stars.
  /// </summary>
  private int       mNumSets;
  /// <summary>
  /// When true, star labels restart at 1 for each set; otherwise numbering continues from the
  /// previous set.
  /// </summary>
  private bool      mResetLabel;

  //local data
  private int       mCurSet;
  private int       mLabelValue;
  /// <summary>
  /// Index of the last correctly chosen dot in the current set. A value of -1 means none, so dot 0
  /// must come first.
  /// </summary>
  private int       mCurSelect;
  private int       mSetLength;
  /// <summary>
  /// Counts star fade callbacks so DoneFadeDots acts only after every star of the set has faded.
  /// </summary>
  private int       mFadedStars;
  
  /// <summary>
  /// Wrong picks in a row since the last correct one. At two or more, the next dot shows a hint.
  /// </summary>
  private int       mCurWrong;

  /// <summary>
  /// True from the first set's intro voice until the directions voice first ends. While it is true,
  /// space or a touch stops the voice pool.
  /// </summary>
  private bool      mIntro = false;

  // from the lesson menu
  void Awake()
  {
    // When no lesson menu has made a choice, fixed defaults name the content file, table and
    // numbers bundle so the scene can run on its own.
    if(CmLessonData.pSetByLessonMenu == false)
    {
      CmLessonData.pContentFile = "ConnectStarsContent.xml";
      CmLessonData.pContentTableName = "ConnectStarsContent1to10";
      CmLessonData.pAssetBundleName = "ContentNumbers.unity3d";
      CmLessonData.pMinQuestionsPerRound = 1;
    }
    else
    {
      UtDebug.Log("FromLessonMenu:");
      UtDebug.Log("CmLessonData.pContentFile: " + CmLessonData.pContentFile);
      UtDebug.Log("CmLessonData.pContentTableName: " + CmLessonData.pContentTableName);
      UtDebug.Log("CmLessonData.pAssetBundleName: " + CmLessonData.pAssetBundleName);
      UtDebug.Log("CmLessonData.pMinQuestionsPerRound: " + CmLessonData.pMinQuestionsPerRound);
    }
  }


  // Use this for initialization
  void Start () {
    mIdleMgr = (CoIdleManager)GetComponent("CoIdleManager");
    
    mDoneDB = (UiXsDoneDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");
    mIncompleteDB = (UiXsIncompleteDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsIncompleteDB");
    mToolbarInterface = (UiXsAppButtons)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
    mSpeakerButton = (UiAnim2D)mToolbarInterface.FindItem("XsBtnSpeaker");
    mToolbarInterface.SetVisibility(false);
    
    mUiDots = (UiDtDots)GameObject.Find("PfUiDots").GetComponent("UiDtDots");
    mUiDots.SetVisibility(false);
    
    // There are ten label items, TxtDot00 through TxtDot09, and LoadStars indexes them by star
    // index.
    mTxtDot = new UiText[10];
    
    for (int count = 0; count < 10; ++count) {
      mTxtDot[count] = (UiText)mUiDots.FindItem("TxtDot0"+count);
    }
    
    mComet = (DtComet)GameObject.Find("PfDtComet").GetComponent("DtComet");

    //read in xml data
    mContentFile = new UtTableXMLReader();
    // The XML is parsed up front, and LoadStars later picks one table per set from it.
    mContentFile.LoadString(_ContentDataTextAsset.text);

    string strBundle = "RS_CONTENT/Assets/" + CmLessonData.pAssetBundleName;
    // Loading continues in AssetBundleReady, which acts only on the COMPLETE event.
    RsResourceManager.Load(strBundle, new RsResourceEventHandler(AssetBundleReady));
  }

  public void AssetBundleReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
  {
    if (inEvent == RsResourceLoadEvent.COMPLETE)
    {
      mAssets = (AssetBundle)inFile;

      string strBundle = "RS_CONTENT/Assets/" + _ImageBundleName;
      RsResourceManager.Load(strBundle, new RsResourceEventHandler(ImageBundleReady));
    }
  }

  public void ImageBundleReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
  {
    if (inEvent == RsResourceLoadEvent.COMPLETE)
    {
      mImageBundle = (AssetBundle)inFile;

      // we have to read the content file first, then build up the ui
      mCM = new CmInterface();
      // The method name passed here, ContentManagerReady, is the next step of the loading chain.
      mCM.InitCM(gameObject, "ContentManagerReady");
    }
  }

  public void ContentManagerReady()
  {
    mCM.BeginRound();
    mCM.LoadContentFile("ContentFileReady");
  }

  public void ContentFileReady()
  {
    string[] paramTypes = { "85x85" };
    string[] filterTypes = { "Host" };

    // Takes the first host content entry. Its parameters give the coordinate set name, the number
    // of sets and the label restart flag.
    mContent = mCM.GetContent<CmBasicContent>(1, false, "BasicContent", filterTypes, paramTypes, null);
    mRK = mContent.pBasicList[0].pRK;
    mPuzRootName = (string)mContent.pBasicList[0].pParamList["CoordSet"];
    mNumSets = (int)mContent.pBasicList[0].pParamList["NumberSet"];
    // RestartLabel is stored as an int, and only the value 1 enables restarting.
    mResetLabel = ((int)mContent.pBasicList[0].pParamList["RestartLabel"] == 1) ? true : false;
    mCurSet = 1;
    mLabelValue = 1;

    UtDebug.Log("mPuzRootName: " + mPuzRootName);

    LoadPuzCheaterImage();
    LoadStars();
  }
  
  private void LoadPuzCheaterImage() {
    Texture tex = FindTexture(mPuzRootName+"01");
    UtUtilities.SetObjectTexture(_PuzImagePlane, 0, tex);

    Texture tex2 = FindTexture(mPuzRootName+"02");
    UtUtilities.SetObjectTexture(_FullImagePlane, 0, tex2);
  }

  private void LoadStars() {
    // Tables are named root + "0" + set number, so set 2 reads table root02.
    mContentTable = mContentFile[mPuzRootName+"0"+mCurSet];
    int count = mContentTable.GetValue<int>(mContentTable.GetFieldIndex("tfTotalItems"), 0);
    mSetLength = count;

    int xField = mContentTable.GetFieldIndex("tfDotX");
    int yField = mContentTable.GetFieldIndex("tfDotY");

    // Content coordinates assume an 800x600 layout, and the smaller scale factor keeps the aspect
    // ratio. For example, at 1024x600, xratio 1.28 and yratio 1.0 give a unit_ratio of 1.0.
    float xratio = Screen.width/800.0f;
    float yratio = Screen.height/600.0f;
    float unit_ratio = 1.0f;
    if (xratio < yratio) {
      unit_ratio = xratio;
    } else {
      unit_ratio = yratio;
    }

    // The screen position of the puzzle plane's world bounds maximum is the origin that content
    // offsets are added to.
    Vector3 planeMax = _PuzImagePlane.renderer.bounds.max; 
    Vector3 planeScreen = _MainCamera.WorldToScreenPoint(planeMax);

    // OnScreen Units Per GameWorld Unit!
    // new screen coords = oldScreenCoords + (newSpriteScreenCoord - sprite-center-screenCoords)
    // (and the sprite center Y is hte top of the  sprite). 
    if (count > 10) {
      // Only ten label items exist, so at most ten stars are placed.
      count = 10;
    }
    
    for (int idx = 0; idx < count; ++idx) {
      int xVal = mContentTable.GetValue<int>(xField, idx);
      int yVal = mContentTable.GetValue<int>(yField, idx);

      float x_new = (xVal * unit_ratio) + planeScreen.x;
      // y is built downward from the top of the screen, and the world y is negated after
      // conversion to match.
      float y_new = (Screen.height) + (yVal * unit_ratio) - planeScreen.y;

      // unity points are from the center of the screen if using ScreenToWorldPoint     
      Vector3 tmpPt = new Vector3(x_new, y_new, _MainCamera.transform.position.z-1.0f);
      Vector3 newPt = _MainCamera.ScreenToWorldPoint(tmpPt);
      newPt.y = -1.0f*newPt.y;
      newPt.z = 1.5f;

      GameObject newObj = (GameObject)Instantiate(_DotPrefab, newPt, _DotPrefab.transform.rotation);
      // Later code finds each star by this name, Dot0 + index (for example Dot03): DtComet,
      // DotSelected and the fade steps all rely on it.
      newObj.name = "Dot0" + idx;
      newObj.SetActive(true);
      
      DtStar dtStar = (DtStar)newObj.GetComponent("DtStar");
      dtStar.pIdx = idx;

      string audioName;
      // Pads single digits, so label 7 loads DgHostNum07 and label 12 loads DgHostNum12.
      if (mLabelValue < 10) {
        audioName = "DgHostNum0" + mLabelValue;
      } else {
        audioName = "DgHostNum" + mLabelValue;
      }
      dtStar.SetVO((AudioClip)mAssets.Load(audioName));

      mTxtDot[idx].SetText(mLabelValue.ToString());
      Color blend = mTxtDot[idx].GetBlendColor();
      blend.a = 100.0f;
      mTxtDot[idx].SetBlendColor(blend);
      mTxtDot[idx].SetVisibility(true);
      ++mLabelValue;
      
      // The label sits at the star's screen point, raised by 8 pixels scaled by yratio.
      mTxtDot[idx].SetPosition(x_new, (y_new + 8.0f * yratio), true);
    }
    
    // Per-set state resets here so each set starts by expecting dot 0.
    mCurSelect = -1;
    mCurWrong = 0;

    // Only the first set shows the UI, removes the load screen and starts the music and intro
    // voice. Later sets only place stars.
    if (mCurSet == 1) {
      mUiDots.SetVisibility(true);
      mToolbarInterface.SetVisibility(true);
      RsResourceManager.DestroyLoadScreen();

      SnIChannel musicChannel = SnChannel.Play(_BackgroundMusic, "Music_Pool", true);
      musicChannel.pAudioSource.loop = true;
    
      mIntro = true;
      
      // Tutorial mode gets the long intro. The end of either intro starts the directions voice in
      // OnSnEvent.
      if (CmLessonData.pPlayTutorial == true) {
        SnChannel.Play(_LongIntroVO, "VO_Pool", true, this.gameObject);
      } else {
        SnChannel.Play(_ShortIntroVO, "VO_Pool", true, this.gameObject);
      }      
    }
  }
  
  // Update is called once per frame
  void Update () {
// skip intro
    if (Input.GetKeyDown(KeyCode.Space) || Input.touchCount > 0) {
      if (mIntro) {
        // Stopping the voice pool cuts the intro short, and OnSnEvent handles STOP the same as
        // END.
        SnChannel.StopPool("VO_Pool");
      }
    }
    
  }
  
  public void DotSelected(int dotIdx) {
    mIdleMgr.ResetIdles();
    
    GameObject dot = GameObject.Find("Dot0" + dotIdx);
    DtStar ds = (DtStar)dot.GetComponent("DtStar");

    // Only the next index in sequence counts as correct; with mCurSelect at -1, that is dot 0.
    if (dotIdx == mCurSelect + 1) {
      UtDebug.Log("Found the next dot in sequence!");
      SnChannel.Play(_SndCorrect, "SFX_Pool", true, this.gameObject);

      int randAudio = UnityEngine.Random.Range (0, _CorrectVOs.Length);
      SnChannel.Play(_CorrectVOs[randAudio], "VO_Pool", true, this.gameObject);
    
      mCurWrong = 0;   
      mCurSelect = dotIdx;
      
      GameObject prevDot;
      
      // Dot 0 starts a new line: a line prefab is spawned and given to the comet before MoveComet,
      // which needs it for vertex 0.
      if (dotIdx != 0) {
        prevDot = GameObject.Find("Dot0" + (dotIdx-1));
      } else {
        prevDot = dot;
        GameObject newObj = (GameObject)Instantiate(_LRPrefab, dot.transform.position, _LRPrefab.transform.rotation);
        newObj.name = "LR"+mCurSet;
        mComet.SetLR(newObj);
      }
      
      ObClickable oc = (ObClickable)dot.GetComponent("ObClickable");
      // Turning off the clickable keeps a connected dot from being chosen again.
      oc._Active = false;      
      ds.SpinStar();
      // The comet queues this target if it is still flying to an earlier one.
      mComet.MoveComet(dot.transform.position, ds.pIdx, prevDot.transform.position);
    } else {
      UtDebug.Log("wrong dot");
      
      ds.ShowWrong();
      SnChannel.Play(_SndWrong, "SFX_Pool", true, this.gameObject);
      
      int randAudio = UnityEngine.Random.Range (0, _WrongVOs.Length);
      SnChannel.Play(_WrongVOs[randAudio], "VO_Pool", true, this.gameObject);

      ++mCurWrong;
      // On the second wrong pick in a row, and on every wrong pick after that, the next dot is
      // highlighted.
      if (mCurWrong >= 2) {
        GameObject nextDot = GameObject.Find("Dot0"+(mCurSelect+1));
        DtStar dsnext = (DtStar)nextDot.GetComponent("DtStar");
        dsnext.ShowNext();
      }
    }
  }
  
  public void CometDoneMoving () {
    // The comet calls this each time its queue empties. Nothing happens unless the last dot of the
    // set has been selected.
    if (mCurSelect == mSetLength-1) {
      UtDebug.Log("found last dot in sequence!");
      mFadedStars = 0;
      for (int idx = 0; idx < mSetLength; ++idx) {
        GameObject dot = GameObject.Find("Dot0"+idx);
        DtFadeObj fo = (DtFadeObj)dot.GetComponent("DtFadeObj");
        // Binding the label lets it fade with its star, and each star then reports to DoneFadeDots
        // with type star.
        fo.SetUiText(mTxtDot[idx]);
        fo.FadeOut((MonoBehaviour)this.gameObject.GetComponent("DtDotsMain"), "DoneFadeDots", "star");
      }

      mComet.StopOrbit();
      
      // On the last set the full image fades in instead of the set-done voice, and its callback
      // plays the win voice.
      if (mCurSet == mNumSets) {
        UtDebug.Log("Last set in puzzle.  Done!");
        mToolbarInterface.Disable();
        mIdleMgr.StopIdles();
        
        DtFadeObj fo = (DtFadeObj)_FullImagePlane.GetComponent("DtFadeObj");
        fo.FadeIn((MonoBehaviour)this.gameObject.GetComponent("DtDotsMain"), "DoneRevealFullImg", "fullImg");
        mComet.FadeOut ();
      }
    }
  }

  // CallbAck on last fade
  public void DoneFadeDots (DtFadeTarget inObj) {
    // Only star fades count; any other type returns early.
    if (inObj.pType == "star") {
      ++mFadedStars;
    } else {
      return;
    }
    
    // Once every star of the set has faded, the dots are destroyed and their labels hidden.
    if (mFadedStars == mSetLength) {
      UtDebug.Log("done fading dots");

      for (int idx = 0; idx < mSetLength; ++idx) {
        GameObject dot = GameObject.Find("Dot0"+idx);
        dot.active = false;
        Destroy(dot);
        mTxtDot[idx].SetVisibility(false);
      }
      
      // Before the last set the set-done voice plays, and its end in OnSnEvent calls ResetStars to
      // load the next set.
      if (mCurSet != mNumSets) {
        SnChannel.Play(_SetDoneVO, "VO_Pool", true, this.gameObject);
      }
    }
  }
  
  public void ResetStars() {
    UtDebug.Log("mNumSets: " + mNumSets + ", mCurSet: " + mCurSet);
    if (mCurSet != mNumSets) {
      UtDebug.Log("another set of dots to connect!");
      ++mCurSet;
      // Label numbering resets only when RestartLabel was 1; otherwise it keeps counting from the
      // previous set.
      if (mResetLabel) {
        mLabelValue = 1;
      }
      
      LoadStars();
    }
  }

  public void DoneRevealFullImg(DtFadeTarget inObj) {
    UtDebug.Log("done fade in full img");
    SnChannel.Play(_WinVO, "VO_Pool", true, this.gameObject);
  }


  private void PlayQuestion()
  {
    // Play the question audio
    if (SnChannel.Play(_DirectionsVO, "VO_Pool", 10, false, this.gameObject) != null)
    {
      // The speaker button animates and stays non-interactive until the directions voice ends in
      // OnSnEvent.
      mSpeakerButton.Play(0, 999999, 2.0f);
      mSpeakerButton.SetInteractive(false);
    }
  }


  public void ProcessClicked(UiItem item)
  {
    string itemName = item.GetName();

    if (itemName == "XsBtnHelp")
    {
      UtDebug.Log("HelpBtn");
      mIdleMgr.ResetIdles();
      int randItem = UnityEngine.Random.Range (0, _HelpVOs.Length);
      AudioClip vo = _HelpVOs[randItem];
      SnChannel.Play(vo, "VO_Pool", -10, false, this.gameObject);
    } else if (itemName == "XsBtnBack")
    {
      mIdleMgr.StopIdles();
      mUiDots.SetVisibility(false);
      mUiDots.enabled = false;
      mToolbarInterface.SetVisibility(false);
      RsResourceManager.LoadLevel("LearningHouse");
    }
    else if (itemName == "XsBtnSpeaker")
    {
      PlayQuestion();
    }

    // OK was pressed on done dialog
    else if ((itemName == "BtnDoneDB") || (itemName == "BtnIncompleteDB"))
    {
      UtDebug.Log("got DB button OK");
      mUiDots.SetVisibility(false);
      mUiDots.enabled = false;
      mIdleMgr.StopIdles();
      mToolbarInterface.SetVisibility(false);

      // In random game mode the game manager is told the mini-game is over instead of loading the
      // LearningHouse level.
      if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
      {
        LhGameManager.SignalMiniGameOver(true);
      }
      else
      {
        RsResourceManager.LoadLevel("LearningHouse");
      }
    } else if (itemName == "SkipBtn") {
      mUiDots.SetVisibility(false);
      mToolbarInterface.SetVisibility(false);
    }
  }
  
  public void OnSnEvent(SnEvent sndEvent)
  {
    // Both a natural end and a stop are handled, so skipped clips still move the flow forward.
    if ((sndEvent.mType == SnEventType.END) || (sndEvent.mType == SnEventType.STOP))
    {
      if (SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntroVO) || SnUtility.SafeClipCompare(sndEvent.mClip, _ShortIntroVO))
      {
        UtDebug.Log("Intro VO ended");
        SnChannel.Play(_DirectionsVO, "VO_Pool", true, this.gameObject);
      }
      else if (SnUtility.SafeClipCompare(sndEvent.mClip, _DirectionsVO))
      {
        // The first end of the directions voice starts the idle prompts. Later ones, from the
        // speaker button, only reset them.
        if (mIntro) {
          mIntro = false;
          mIdleMgr.StartIdles();
        } else {
          mIdleMgr.ResetIdles();
        }
        
        mSpeakerButton.Stop();
        mSpeakerButton.SetInteractive(true);
      }
      else if (IsInVoList(_CorrectVOs, sndEvent.mClip))
      {
        UtDebug.Log("Got end of CorrectVo");
        mIdleMgr.ResetIdles();
      }
      else if (IsInVoList(_WrongVOs, sndEvent.mClip))
      {
        UtDebug.Log("Got end of WrongVo");
        mIdleMgr.ResetIdles();
      }
      else if (SnUtility.SafeClipCompare(sndEvent.mClip, _SetDoneVO)) {
        ResetStars();
      }
      else if (SnUtility.SafeClipCompare(sndEvent.mClip, _WinVO)) {
        mIdleMgr.StopIdles();
        // mRK is passed to SetResultExposed, then the result of EndRound picks the done or
        // incomplete dialog.
        mCM.SetResultExposed(mRK);
        if (mCM.EndRound(true)) {
          mDoneDB.Show(true);
        } else {
          mIncompleteDB.Show(true);
        }
      }
    }
  }

  bool IsInVoList(AudioClip[] list, AudioClip item)
  {
    // Returns true at the first clip that SafeClipCompare matches, and false for an empty list.
    for (int i = 0; i < list.Length; ++i)
    {
      if (SnUtility.SafeClipCompare(list[i], item))
        return (true);
    }
    return (false);
  }


  Texture FindTexture(string strName)
  {
      return(mImageBundle.Load(strName) as Texture);
  }

}
