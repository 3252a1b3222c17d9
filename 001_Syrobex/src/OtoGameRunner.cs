/*
 * Runs one play session of a rhythm stage as a state machine whose named states, "Base.Initial"
 * through "Base.Fin", each map to an _action method that runs every frame. Update first reads the
 * BGM sample position into _now and then lets the base machine advance, so each action sees the
 * clock for the current frame. Flags such as pause, OK, give-up, lost and finished are stored as
 * state-machine parameters under ids registered in _onAwake; dialogs and callbacks set them, and
 * the actions react to them. Initial builds the game, event list and audio player over several
 * frames. Playing starts the tutorial, countdown and BGM and then updates the game each frame.
 * Fading Out builds the result, and Fin tears everything down and restores the quality, resolution
 * and fixed-step values saved earlier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class OtoGameRunner : OtoStateMachine {

    public float depthZ = 5000;

    public float maxHeightRate = 1;

    public float accHeightRate = 1;

    public float accWidthRate = 0;

    public float changeTiming = 0.9f;

    public float addYRate = 1.2f;

    /// <summary>
    /// Read once in _onAwake to derive displayAlphaSlope; a value of exactly 1 is special-cased
    /// there to avoid dividing by zero.
    /// </summary>
    public float displayStartDistance = 0.7f;

    /// <summary>
    /// Overwritten in _onAwake, so any value set in the inspector is replaced: with
    /// displayStartDistance 0.7 it becomes 1/(1-0.7) ≈ 3.33.
    /// </summary>
    public float displayAlphaSlope;

    //-----------------------------------

    protected OtoGame _game;

    /// <summary>
    /// Guards Update: nothing runs until _onStart has registered the screenshot callback and set
    /// this to true.
    /// </summary>
    private bool _didStart;

    protected OtoStage _stage;

    protected OtoStageConf _conf;

    /// <summary>
    /// Sample position returned by the BGM clock in the latest Update, or 0 while there is no audio
    /// player; the state actions pass it to UpdateGameState and UpdateAppearance.
    /// </summary>
    [SerializeField] protected int _now;

    /// <summary>
    /// Rebuilt in StartGameBGM with one null input per entry of the config's TimeLineSub array.
    /// </summary>
    protected OtoInput[] _lineInput;

    /// <summary>
    /// Set in Fading Out when the run ended from Confirmation or Paused, then copied into the stage
    /// result as StageGivenUp.
    /// </summary>
    protected bool _givenUp;

    /// <summary>
    /// Starts from the config's stone count; the continue callback overwrites it with the count the
    /// owner reports back.
    /// </summary>
    protected int _numPurchaseStone;

    public Animator endAnimator;

    protected OtoAudioPlayer audioPlayer;

    public AudioSource seAudioSource;

    protected OtoEventList _eventList;

    /// <summary>
    /// Four per online beat, so 120 online beats give 480; the event list capacity adds 4 more to
    /// this.
    /// </summary>
    protected int _numExpectedOnlineNotes;

    /// <summary>
    /// Holds the modal most recently made by ShowDialog, whatever its type; HideDialog destroys it
    /// and clears this reference.
    /// </summary>
    public OtoPauseMenu pauseMenu;

    private GameObject shutter_instance;

    /// <summary>
    /// Its Covered and Uncovered values are copied into flags on every transition after the first,
    /// and it runs the fade-in and fade-out.
    /// </summary>
    public OtoScreenCover _screenCover;

    public Animator startAnimator;
    /// <summary>
    /// Trigger set on startAnimator when a non-tuning game starts.
    /// </summary>
    public string startTrigger = "start";

    /// <summary>
    /// Animator state played directly at fade-in in tuning mode, in place of the start trigger.
    /// </summary>
    public string tuningState = "BgCamera.Started";

    public AudioClip SeShowContinueDialog;

    // ポストレックメニューのプレファブ
    public GameObject postRecPrefab;

    // for MV2
    public Transform AnchorTran;
    public Transform rightEnd;
    public Transform leftEnd;
    // for MV2 END

    protected enum MODAL_TYPE
    {
        PAUSE = 0,

        CONTINUE_CONFILM,

        TUNING_CANCEL,
    }

    /// <summary>
    /// ゲーム開始時のクオリティの値
    /// </summary>
    private int defaultQualityLv;

    /// <summary>
    /// ゲーム開始時のVsync数
    /// </summary>
    private int defaultVsyncCount;

    /// <summary>
    /// 画面サイズ管理用
    /// </summary>
    private int defaultScreenWidth, defaultScreenHeight;

    /// <summary>
    /// ゲーム開始前に既に落ちてきているノーツを描画して、
    /// 途中で切り替わらないようにするため、シェーダの描画順を管理をする。
    /// </summary>
    [SerializeField]
    private Material spriteDefaultMaterial;

    /// <summary>
    /// Fixed time step captured on the first entry to Initial and written back in EndGame.
    /// </summary>
    private float defaultFixedDelta;

    /// <summary>
    /// Turned on while a modal or tutorial screen needs input and turned off again while notes are
    /// being played.
    /// </summary>
    [SerializeField]
    private UnityEngine.EventSystems.EventSystem eventSystem;

    /// <summary>
    /// Prefab names loaded from "OtoItems/Modal/" by ShowDialog.
    /// </summary>
    protected Dictionary<MODAL_TYPE, string> modalPrefabName = new Dictionary<MODAL_TYPE, string>
    {{MODAL_TYPE.PAUSE, "ModalPause"}, {MODAL_TYPE.CONTINUE_CONFILM, "ModalGiveUpConfilm"}, {MODAL_TYPE.TUNING_CANCEL, "ModalTuningContinueConfilm"}};

    /// <summary>
    /// Ids returned by _addParam in _onAwake; the bool properties below read and write
    /// state-machine parameters through them, so they hold meaningful values only after _onAwake.
    /// </summary>
    protected int _paramGameFinished;
    protected int _paramWokeUpFromHibernation;
    protected int _paramApplicationPaused;
    protected int _paramPauseClicked;
    protected int _paramOkClicked;
    protected int _paramGiveUpClicked;
    protected int _paramCountdownEnded;
    protected int _paramScreenIsCovered;
    protected int _paramScreenIsUncovered;
    protected int _paramWaitingContinueCallback;
    protected int _paramLost;
    protected int _paramContinued;
    protected int _paramInitialized;

    protected bool _prevPauseButtonPress;
    /// <summary>
    /// Frame numbers recorded whenever the matching flag is set; Initial resets all three to 0.
    /// </summary>
    protected int _pauseClickedAt;
    protected int _okClickedAt;
    protected int _giveUpClickedAt;

    /// <summary>
    /// Set in StartGameBGM; until then Pause ignores requests and going to the background leaves
    /// the audio alone.
    /// </summary>
    protected bool isGameStarted;
    /// <summary>
    /// Null until CheckResult creates it; ConcludeStage fills it, the result effects read its
    /// grade, and EndGame hands it to the conclusion screen.
    /// </summary>
    private OtoStageResult stgResult;
    /// <summary>
    /// Set at the end of iInitialize; Fading In waits for it before starting the fade.
    /// </summary>
    private bool isEndInitial;
    /// <summary>
    /// Keeps the per-frame Fading In action from starting the fade more than once.
    /// </summary>
    private bool isStartFadeIn;
    /// <summary>
    /// In tuning mode the first finish asks the player through a dialog; every later finish
    /// restarts straight away.
    /// </summary>
    private bool _checkedRestart;

    /// <summary>
    /// Does nothing when no AppScene is current.
    /// </summary>
    void TutorialInit()
    {
        AppScene currentScene = AppSceneManager.CurrentScene<AppScene>();
        if (null != currentScene)
        {
            currentScene.InitTutorial();
        }
    }


    /// <summary>
    /// Shows one navigation message and yields every frame until its callback fires, so a caller
    /// that yields on this resumes only after the player has read the message.
    /// </summary>
    System.Collections.IEnumerator ITutorialDisplayNaviText(string message, Vector2 pos)
    {
        bool isReaded = false;
        ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(message, pos, () =>
        {
            isReaded = true;
        });
        while (!isReaded)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shows the messages in order, each waiting for the previous one; a message takes the position
    /// at the same index in posList, or (0.3, 0.5) if there is none. For example, three messages
    /// with a one-entry posList put the first at posList[0] and the other two at the default.
    /// </summary>
    System.Collections.IEnumerator ITutorialDisplayNaviText(List<string> messageList, List<Vector2> posList = null)
    {
        Vector2 basePos = new Vector2(0.3f, 0.5f);

        if (messageList.Count > 0)
        {
            for (int i = 0; i < messageList.Count; ++i)
            {
                Vector2 pos = basePos;
                if (posList != null && posList.Count > i)
                {
                    pos = posList[i];
                }
                yield return StartCoroutine(ITutorialDisplayNaviText(messageList[i], pos));
            }
        }
    }

    System.Collections.IEnumerator ITutorialPlayCalibrationText()
    {
        yield return DisplaySubTutorialModal("LIVE_TUNING");
    }

    /// <summary>
    /// Outside the tutorial this finishes at once and shows nothing.
    /// </summary>
    System.Collections.IEnumerator ITutorialPlayMusicText()
    {
        if (TutorialManager.isTutorial)
        {
            yield return DisplaySubTutorialModal("TUTORIAL_LIVE");
        }
    }

    /// <summary>
    /// Finishes at once when the setting asset, its dictionary or the key is missing. Otherwise it
    /// opens the sub-tutorial modal with that entry's images, waits for the close button, waits one
    /// more frame and then unloads unused assets.
    /// </summary>
    System.Collections.IEnumerator DisplaySubTutorialModal(string targetName)
    {
        if (Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance != null && Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption != null && Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption.ContainsKey(targetName))
        {
            bool isModalClosed = false;
            var opt = Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption[targetName];
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Tutorial/SubTutorialModal"), true, (modal) =>
            {
                var m = modal as SubTutorialModalController;
                if (m != null)
                {
                    m.SetTutorialData(opt.imageList, true);
                }
                modal.SetCancelButton(new BtnOption("閉じる", 1, () => {
                    isModalClosed = true;
                }));
            });
            while (!isModalClosed)
            {
                yield return null;
            }
            yield return null;
            Resources.UnloadUnusedAssets();
        }
    }



    public OtoGame Game {
        get {
            return _game;
        }
    }

    /// <summary>
    /// Set to 48000 in _onAwake; it turns sample counts into seconds and sizes the event list.
    /// </summary>
    public int AudioFrequency { get; protected set; }

    /// <summary>
    /// Whole samples per frame: 48000 / 60 = 800.
    /// </summary>
    public int SamplesPerFrame { get; protected set; }

    /// <summary>
    /// Null before iInitialize creates the audio player and again after EndGame clears it.
    /// </summary>
    public OtoClock Clock { get {return audioPlayer != null ? audioPlayer.bgmClock : null;}}

    public OtoBeatClock BeatClock { get {return audioPlayer != null ? audioPlayer.beatClock : null;}}

    /// <summary>
    /// Logs an error when the list has not been built yet but still returns null.
    /// </summary>
    public OtoEventList eventList
    {
        get
        {
            if (_eventList == null)
            {
                AppDebug.LogError("_EVENT LIST IS NULL!!");
            }
            return _eventList;
        }
    }

    /// <summary>
    /// Hashes of the animator state names, set in _onAwake and compared against State and prevState
    /// in the actions.
    /// </summary>
    public int StateInitial { get; protected set; }

    public int StateFadingIn { get; protected set; }

    public int StateFadingOut { get; protected set; }

    public int StatePlaying { get; protected set; }

    public int StatePaused { get; protected set; }

    public int StateResuming { get; protected set; }

    public int StateContinueDialog { get; protected set; }

    public int StateConfirmation { get; protected set; }

    public int StateFin { get; protected set; }

	protected bool _gameFinished {
		get {
			return _getBool(_paramGameFinished);
		}
		set {
			_setBool(_paramGameFinished, value);
		}
	}

	protected bool _isInitialized {
		get {
			return _getBool(_paramInitialized);
		}
		set {
			_setBool(_paramInitialized, value);
		}
	}

	protected bool _wokeUpFromHibernation {
		get {
			return _getBool(_paramWokeUpFromHibernation);
		}
		set {
			_setBool(_paramWokeUpFromHibernation, value);
		}
	}

	protected bool _applicationPaused {
		get {
			return _getBool(_paramApplicationPaused);
		}
		set {
			_setBool(_paramApplicationPaused, value);
		}
	}

	protected bool _pauseClicked {
		get {
			return _getBool(_paramPauseClicked);
		}
		set {
			_setBool(_paramPauseClicked, value);
		}
	}

	protected bool _okClicked {
		get {
			return _getBool(_paramOkClicked);
		}
		set {
			_setBool(_paramOkClicked, value);
		}
	}

	protected bool _giveUpClicked {
		get {
			return _getBool(_paramGiveUpClicked);
		}
		set {
			_setBool(_paramGiveUpClicked, value);
		}
	}

    protected bool _countdownEnded {
        get {
            return _getBool(_paramCountdownEnded);
        }
        set {
            _setBool(_paramCountdownEnded, value);
        }
    }

	protected bool _screenIsCovered {
		get {
			return _getBool(_paramScreenIsCovered);
		}
		set {
			_setBool(_paramScreenIsCovered, value);
		}
	}

	protected bool _screenIsUncovered {
		get {
			return _getBool(_paramScreenIsUncovered);
		}
		set {
			_setBool(_paramScreenIsUncovered, value);
		}
	}

    protected bool _waitingContinueCallback {
        get {
            return _getBool(_paramWaitingContinueCallback);
        }
        set {
            _setBool(_paramWaitingContinueCallback, value);
        }
    }

    protected bool _lost {
        get {
            return _getBool(_paramLost);
        }
        set {
            _setBool(_paramLost, value);
        }
    }

    protected bool _continued {
        get {
            return _getBool(_paramContinued);
        }
        set {
            _setBool(_paramContinued, value);
        }
    }

    /// <summary>
    /// The three states in which a modal stays open; _onStateTransition destroys the modal when any
    /// other state is entered.
    /// </summary>
    protected bool _isDialogShowingState(int state) {
        return state == StatePaused || state == StateContinueDialog || state == StateConfirmation;
    }


    // Methods
    // ================================================================

    public static OtoGameRunner Instance {
      // Set in _onAwake and cleared in _onDestroy, so it points to the runner that woke most
      // recently.
      get {
        return _instance;
      }
    }

    protected static OtoGameRunner _instance;

    /// ポーズ・ダイアログ表示処理外部トリガー
    ///   ポーズ・ダイアログの表示をリクエストする。
    public void Pause() {
        if(isGameStarted && audioPlayer.IsEnablePause())
        {
            _pauseClicked = true;
            _pauseClickedAt = Time.frameCount;
        }
    }

    /// Awake処理
    /// - 各パラメータのハッシュ値を作っておく。
    protected override void _onAwake() {
        // State hashes and parameter ids must be ready before any state action runs, because every
        // action and flag property uses them.
        AppDebug.Log("runner.Awake"+Time.realtimeSinceStartup);

        _instance = this;
        _didStart = false;

        // set default value
        MusicOptionData.gameSpeed = 1.0f;

        StateInitial = _hash("Base.Initial");
        StateFadingIn = _hash("Base.Fading In");
        StateFadingOut = _hash("Base.Fading Out");
        StatePlaying = _hash("Base.Playing");
        StatePaused = _hash("Base.Paused");
        StateResuming = _hash("Base.Resuming");
        StateContinueDialog = _hash("Base.Continue Dialog");
        StateConfirmation = _hash("Base.Confirmation");
        StateFin = _hash("Base.Fin");

        _paramGameFinished = _addParam("GameFinished");
        _paramWokeUpFromHibernation = _addParam("WokeUpFromHibernation");
        _paramApplicationPaused = _addParam("ApplicationPaused");
        _paramPauseClicked = _addParam("PauseClicked");
        _paramOkClicked = _addParam("OkClicked");
        _paramGiveUpClicked = _addParam("GiveUpClicked");
        _paramCountdownEnded = _addParam("CountdownEnded");
        _paramScreenIsCovered = _addParam("ScreenIsCovered");
        _paramScreenIsUncovered = _addParam("ScreenIsUncovered");
        _paramInitialized = _addParam("Initialized");
        _paramWaitingContinueCallback = _addParam("WaitingContinueCallback");
        _paramLost = _addParam("Lost");
        _paramContinued = _addParam("Continued");

        AudioFrequency = 48000;

        // Ensures a silent, non-looping AudioSource exists on this object; PlaySe fetches it later
        // to play one-shot sound effects.
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
    	}
        audioSource.SetClip(null);
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        audioSource.bypassEffects = true;
        audioSource.Stop();

        stgResult = null;

        isGameStarted = false;
        isEndInitial = false;
        isStartFadeIn = false;
        _isInitialized = false;

        showPauseMenu = true;

        // Gives the alpha slope for the display fade: with a start distance of 0.5 the slope is 2.
        if(displayStartDistance != 1.0f){
            displayAlphaSlope = 1.0f/(1.0f-displayStartDistance);
        }
        else{
            displayAlphaSlope = 1.0f;
        }

        // The quality level and vsync count are saved here and put back in CheckResult. Vsync is
        // switched off so the 60 fps target below takes effect.
        defaultQualityLv = QualitySettings.GetQualityLevel();
        defaultVsyncCount = QualitySettings.vSyncCount;
        QualitySettings.vSyncCount = 0;        
        // target FPSを60に変更
        Application.targetFrameRate = 60;


        // specific a resolution of the screen to improve performance
        int width = Screen.width;
        int height = Screen.height;

        // The full-size screen is kept so EndGame can restore it.
        defaultScreenWidth = width;
        defaultScreenHeight = height;

        // Option 1 halves each side and option 2 divides it by three, with integer division; any
        // other value keeps the full size. For example, 1920x1080 with option 2 becomes 640x360.
        switch(Cache.kvsOption.resolutionValue) {
            case 1:
                width = defaultScreenWidth/2;
                height = defaultScreenHeight/2;
                break;
            case 2:
                width = defaultScreenWidth/3;
                height = defaultScreenHeight/3;
                break;
        }

        AppDebug.Log("SetResolution:" + width + "." + height);
        Screen.SetResolution(width, height, true);
        Input.multiTouchEnabled = true;

        // 演出側とゲーム側の演算結果を一致させるため、
        // 常にフレーム間のカウントは整数の状態にしておく
        SamplesPerFrame = (int)this._samplesPerFrame;

        // Clears the end flag so the end animation does not play at the start.
        if(endAnimator != null)
        {
            endAnimator.SetBool("isEnd", false);
        }
    }

    protected override void _onDestroy() {
        _instance = null;
    }

    protected override System.Collections.IEnumerator _onStart() {
        // Update stays gated while the screenshot callback is being registered and starts running
        // once _didStart is true.
        AppDebug.Log("runner.onStart");
        _didStart = false;
        NoticeScreenShot.instance.CheckScreenShot(GetScreenShot);

        _didStart = true;

        yield break;
    }

    /// <summary>
    /// Pauses only a game that is running, so a screenshot taken during a dialog or countdown
    /// changes nothing.
    /// </summary>
    void GetScreenShot() {
        AppDebug.Log("GetScreenShot");
        if(State == StatePlaying && isGameStarted)
        {
            Pause();
        }
    }

    /// State.Initial に遷移したときの処理
    ///   ゲームに係る各種リソースを作る。
    protected void _actionInitial(int state, int prevState) {
        // The fixed step is saved on the first entry, before it is overwritten, and restored in
        // EndGame. The overwrite runs on every entry to Initial, even when the early return below is taken.
        if (prevState == StateInvalid) {
            defaultFixedDelta = Time.fixedDeltaTime;
        }
        Time.fixedDeltaTime = 10;

        AppDebug.Log("_actionInitial"+Time.realtimeSinceStartup);

        // Full setup runs only on the first entry, coming from the invalid state; a later re-entry
        // to Initial returns here.
        var prevStateIsInvalid = (prevState == StateInvalid);
        if ( !prevStateIsInvalid ) { 
            return;
        }

        _okClickedAt = 0;
        _giveUpClickedAt = 0;
        _pauseClickedAt = 0;
        _prevPauseButtonPress = false;

        _givenUp = false;

        _gameFinished = false;
        _wokeUpFromHibernation = false;
        _applicationPaused = false;
        _pauseClicked = false;
        _okClicked = false;
        _giveUpClicked = false;
        _countdownEnded = false;
        // The screen starts covered; from the next transition on, both cover flags follow
        // _screenCover.
        _screenIsCovered = true;
        _screenIsUncovered = false;
        _waitingContinueCallback = false;
        _lost = false;
        _continued = false;

        // Conf
        _conf = OtoStage.Instance.Conf;

        // Game
        AppDebug.Log("game.InitializeStage"+Time.realtimeSinceStartup);
        AppDebug.Log("_stage.UI._initializeFeverMovie"+Time.realtimeSinceStartup);

        // Setup spreads over several frames; Fading In waits on isEndInitial, which is set only at
        // its end.
        StartCoroutine(iInitialize());
    }
    
    /// <summary>
    /// The steps depend on one another in this order: the game supplies the timeline that sizes the
    /// event list, and the event list supplies the initial tempo for the audio player. The yields
    /// between the steps spread the loading cost over separate frames.
    /// </summary>
    System.Collections.IEnumerator iInitialize()
    {
        _game = new OtoGame();
        _game.SpriteDefaultMaterial = spriteDefaultMaterial;
        _game.InitializeStage(AudioFrequency);
        _stage = OtoStage.Instance;

        _numPurchaseStone = _conf.NumMelodicianStones;

        _numExpectedOnlineNotes = (int)_game.timeline.OnlineDurationInBeats * 4;
        int numExpectedOngoingEvents = _numExpectedOnlineNotes + 4; // offline beat + online last open + 素CH

        var sequence = _conf.ExpandedMusicalScore;

        var ongoingEventsCapacity = numExpectedOngoingEvents;
        _eventList = new OtoEventList(AudioFrequency, ongoingEventsCapacity);
        // The note sequence is read first and the common timing events after it, into the same
        // list.
        _eventList.ReadEventSequence(sequence, _conf);
        _eventList.ReadCommonEvent(_conf.ExpandedTimingScore);
        yield return null;

        // BGM player
        audioPlayer = new OtoAudioPlayer();
        audioPlayer.InitMusicPlayer(_conf.criBgmSheetName, _eventList.InitialTempo, SamplesPerFrame, _conf.bgmMixerGroup);
        audioPlayer.volume = _conf.BgmVolume;
        yield return null;

        AppDebug.Log("MarkerStart"+Time.realtimeSinceStartup);

        AppDebug.Log("MarkerEnd"+Time.realtimeSinceStartup);

        // モデルのアニメーションがガクつくため、予めロードしておく。
        PreLoadAllAnimationClip();
        // A half-second pause after preloading before the runner reports itself initialized.
        yield return new WaitForSeconds(0.5f);

        _isInitialized = true;
        isEndInitial = true;
    }

    // モデルに設定されているAnimation Clipをすべて呼ぶことで、事前にAnimationを設定しておく。
    // これをしないと、左右の移動時などにガクつく箇所が発生することがある。
    private void PreLoadAllAnimationClip()
    {
        var animatorArray = FindObjectsOfType<Animator>();
        if (animatorArray != null)
        {
            foreach (var animator in animatorArray)
            {
                AppDebug.Log(animator);
                var runtimeAnimatorController = animator.runtimeAnimatorController;
                if (runtimeAnimatorController != null)
                {
                    foreach (var animationClip in runtimeAnimatorController.animationClips)
                    {
                        if (animationClip != null)
                        {
                            // 引くだけで十分。
                            continue;
                        }
                    }
                }
            }
        }
    }

    // Main Method
    // ================================================================

    public void Update() {
        if (!_didStart) {
            return;
        }

        if (audioPlayer != null)
        {
            audioPlayer.UpdateCheckAdjustClock();
        }

        _now = UpdateBgmClock();

        UpdateState();
    }

    /// <summary>
    /// Rebuilds the event list from the config exactly as iInitialize does, resets the stage and
    /// music player, frees assets and starts the BGM again at sample 0. Tuning mode calls it once a
    /// run has finished.
    /// </summary>
    void RestartGame()
    { 
        AppDebug.Log("ResetData");

        // Same capacity as at first load: four slots per online beat plus four.
        int numExpectedOngoingEvents = _numExpectedOnlineNotes + 4; // offline beat + online last open + 素CH
        var sequence = _conf.ExpandedMusicalScore;

        // Event
        if(_eventList != null) {
            _eventList = null;
        }
        var ongoingEventsCapacity = numExpectedOngoingEvents;
        _eventList = new OtoEventList(AudioFrequency, ongoingEventsCapacity);
        _eventList.ReadEventSequence(sequence, _conf);
        _eventList.ReadCommonEvent(_conf.ExpandedTimingScore);

        // The stage is reset here with false. StartGameBGM below starts it again with true,
        // together with the BGM from sample 0, and runs it once with the marker manager it rebuilds.
        _game.StartStage(BeatClock, _eventList, _numExpectedOnlineNotes, false);

        audioPlayer.ResetMusicPlayer();

        // 不要なアセットをすべて解放
        Resources.UnloadUnusedAssets();

        // BGMを再開
        StartGameBGM(0, null);
    }

    /// アプリケーションの状態が変化した時の処理。
    public System.Collections.IEnumerator OnApplicationPause(bool paused) {
        // バックグラウンドに入ったとき。
        if (paused) {
            // 通常状態から遷移。
            if (State == StatePlaying)
            {
                Pause();
                if(isGameStarted)
                {
                    // 音が鳴り続ける不具合があるみたいなので、念のためロジックを追加しておく
                    audioPlayer.OnApplicationPaused(paused);
                    // MVPバージョンだけの音量調整
                    audioPlayer.volume = 0;
                }
            }
            else if (State == StateResuming) {
            }
        }

        yield return 0;
    }

    /// - バックグラウンド遷移、休止、アプリケーション終了の前に呼ばれる
    public void OnApplicationQuit() {
        // Game.isMarkerJudged is read for the log line, which needs _game; that field is set only
        // once iInitialize has run.
        OtoDebug.Log(name + ".OnApplicationQuit()" + Game.isMarkerJudged);
    }

    /// - 状態遷移した後に呼ばれる
    protected override void _onStateTransition(int state, int prevState) {

        var prevStateIsNotInvalid = (prevState != StateInvalid);

        if (prevStateIsNotInvalid) {
            _screenIsCovered = _screenCover.Covered; 
            _screenIsUncovered = _screenCover.Uncovered;
        }

        base._onStateTransition(state, prevState);

		if (state != prevState && !_isDialogShowingState(state)) {
			HideDialog();
		}
    }

    // State.Fading In 処理
    protected void _actionFadingIn(int state, int prevState) {
        // 初期化が完了してヒロイン演出MOVIE再生できるようになったらヒロイン演出再生
        if (isEndInitial && !isStartFadeIn) {
            _screenCover.FadeIn();
            if(_conf.isTuningMode && startAnimator != null)
            {
                startAnimator.Play(tuningState);
            }
            isStartFadeIn = true;
        }
    }

    // State.Playing 処理
    protected void _actionPlaying(int state, int prevState) {
        if (prevState == StateFadingIn) {
            StartGame();
        }
        // カウントダウンを終え Playing に戻ってきた場合
        else if (prevState == StateResuming) {
            _countdownEnded = false;
            audioPlayer.Resume();
        }

        // 逐次処理
        if (!_applicationPaused) {
            UpdateGameState(_now);

            OtoGameContext context = _game.Context;
            if (context != null) {
                // In tuning mode a finished run loops through the dialog and then RestartGame
                // instead of raising _gameFinished. In the other modes the finished state is
                // copied into the flag.
                _lost = context.IsLost;
                if(_lost)
                {
                }
                else if(_game.Conf.isTuningMode) {
                    if(context.IsFinished)
                    {
                        if(!_checkedRestart)
                        {
                            _checkedRestart = true;
                            ShowDialog(MODAL_TYPE.TUNING_CANCEL, OnPushedTuningConfilm, OnPushedTuningGiveup);
                        }
                        else
                        {
                            RestartGame();
                        }
                    }
                }
                else {
                    _gameFinished = context.IsFinished;
                }
            }

            // Appearance is updated after the game state, with the same sample time.
            _game.UpdateAppearance(_now, state);

            // Pause(Runner)
            if (Input.GetKeyUp(KeyCode.Escape)) {
                Pause();
            }
        }
    }


    /// <summary>
    /// Tuning mode skips the start trigger. The screen is kept awake from here until EndGame
    /// restores the system setting.
    /// </summary>
    private void StartGame()
    {
        // TUNING_MODEはシークバーがENDに留まるバグがあるので、
        // 暫定として、チュートリアル表示前にSkipさせる。
        if(!_conf.isTuningMode && startAnimator != null)
        {
            startAnimator.SetTrigger(startTrigger);
        }

        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

        StartCoroutine(WaitBGMMake());
    }

    /// <summary>
    /// Waits frame by frame until iInitialize has made the audio player, then starts the tutorial
    /// and the game at time 0 with no context.
    /// </summary>
    System.Collections.IEnumerator WaitBGMMake()
    {
        while (audioPlayer == null)
        {
            AppDebug.Log("WaitForBgmMake");
            yield return null;
        }

        var time = 0;
        OtoGameContext context = null;
        AppDebug.Log(_conf.StageType);
        yield return ITutorialPlayStartText(time, context);
    }

    /// <summary>
    /// The event system is on only while tutorial modals are showing. Stage types other than
    /// TUNING, LIVE and TRAINING show no tutorial and go straight to the countdown.
    /// </summary>
    System.Collections.IEnumerator ITutorialPlayStartText(int time, OtoGameContext context)
    {
        if (eventSystem != null)
        {
            eventSystem.gameObject.SetActive(true);
        }
        // チュートリアル情報を初期化
        TutorialInit();

        switch (_conf.StageType) {

            // チューニングの場合
            case OtoStageConf.STAGE_TYPE.TUNING:
                {
                    yield return ITutorialPlayCalibrationText();
                }
                break;

            case OtoStageConf.STAGE_TYPE.LIVE:
            case OtoStageConf.STAGE_TYPE.TRAINING:
                {
                    yield return ITutorialPlayMusicText();
                }
                break;
        }

        ContentsBehaviour<TutorialManager>.Instance.HideAll();

        if (eventSystem != null)
        {
            eventSystem.gameObject.SetActive(false);
        }

        _runGame(time, context);
    }


    // State.Paused 処理
    protected void _actionPaused(int state, int prevState) {
        
        bool wasApplicationPaused = _applicationPaused;
        _applicationPaused = false;

        if (prevState == StatePlaying) {
            Resources.UnloadUnusedAssets();
            if ( ! wasApplicationPaused ) {
                _pause();
            }
        }

        if (state != prevState && showPauseMenu) {
            ShowPauseDialog();
        }

        _game.UpdateAppearance(_now, state);
    }

    // State.Resuming 処理
    protected void _actionResuming(int state, int prevState) {
        // Coming back from the continue dialog clears the finished, continued and lost flags
        // before the stage continues, so Playing does not see the old end condition again.
        if (prevState == StateContinueDialog) {
            _gameFinished = false;
            _continued = false;
            _lost = false;

            _game.ContinueStage();
        }
        // On entry the OK flag is consumed. Normal play runs the UI countdown and raises
        // _countdownEnded when it ends; tuning mode raises it at once.
        if (state != prevState) {
            _okClicked = false;

            if(_conf.isTuningMode == false)
            {
                _stage.UI.StartCountDown(_conf, ResumeFromCountDown);
            }
            else
            {
                ResumeFromCountDown();
            }

        }
        _game.UpdateAppearance(_now, state);
    }

    void ResumeFromCountDown()
    {
        Resources.UnloadUnusedAssets();

        _countdownEnded = true;
    }

    // State.Continue Dialog 処理
    protected void _actionContinueDialog(int state, int prevState) {
        if (prevState == StatePlaying) {
            audioPlayer.Pause();
        }
        if (state != prevState) {
            ShowContinueDialog();
        }

        if (_okClicked && !_waitingContinueCallback) {
            _okClicked = false;

            OtoGameOwner owner = OtoGameOwner.Instance;
            // コールバック
            OtoGameOwner.ContinueCallbackDone done = delegate(bool succeeded, int updatedNumStones) {
                _numPurchaseStone = updatedNumStones;
                if (succeeded) {
                    _continued = true;
                }
                else {
                    ShowContinueDialog();
                }
                _waitingContinueCallback = false;
            };

            _waitingContinueCallback = true;
            owner.OtoGameContinueCallback(_numPurchaseStone, done);
        }

        _game.UpdateAppearance(_now, state);
    }

    // State.Confirmation 処理
    protected void _actionConfirmation(int state, int prevState) {
        if (state != prevState) {
            ShowDialog(MODAL_TYPE.CONTINUE_CONFILM, ResumeGame, ExecGiveUp);
        }
        _game.UpdateAppearance(_now, state);
    }

    // FadingOut 処理
    protected void _actionFadingOut(int state, int prevState) {
        if (prevState == StateConfirmation) {
            _game.AcceptDefeat();
            _givenUp = true;

            // confilmで閉じる場合、ポーズしているので、ポーズを解除しておく。
            audioPlayer.Resume();
        }
        else if (prevState == StatePaused) {
            _givenUp = true;
        }

        if (state != prevState) {
            CheckResult();
        }
        UpdateGameState(_now);
        _game.UpdateAppearance(_now, state);
    }

    /// <summary>
    /// Restores the quality level and vsync count saved in _onAwake, then lets the game fill the
    /// new result before the coroutine shows it.
    /// </summary>
    void CheckResult()
    {
        QualitySettings.SetQualityLevel(defaultQualityLv);
        QualitySettings.vSyncCount = defaultVsyncCount;

        // 結果確認
        stgResult = new OtoStageResult();
        stgResult.StageGivenUp = _givenUp;
        stgResult.StageType = _conf.StageType;

        _game.ConcludeStage(stgResult);

        // 結果演算待ち
        StartCoroutine(IEgetResult());
    }


    /// <summary>
    /// First waits for as long as the UI reports isLastEmitted. Tuning shows two tutorial messages
    /// when in the tutorial and then fades. A give-up fades at once. Otherwise the result plays on
    /// a timer: 1 s, end animation, 1 s, grade, 3 s, then the chain display unless in auto play, 1
    /// s, and the fade.
    /// </summary>
    System.Collections.IEnumerator IEgetResult()
    {
        while (Game.Stage.UI.isLastEmitted)
        {
            yield return null;
        }
        if (Game.Conf.StageType == OtoStageConf.STAGE_TYPE.TUNING)
        {
            if (TutorialManager.isTutorial)
            {
                bool isReaded = false;
                ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(AppTextData.GetText("Tutorial", 6111), new Vector2(0.3f, 0.5f), () => {
                    isReaded = true;
                });
                while (!isReaded)
                {
                    yield return null;
                }
                isReaded = false;
                ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(AppTextData.GetText("Tutorial", 6121), new Vector2(0.3f, 0.5f), () => {
                    isReaded = true;
                });
                while (!isReaded)
                {
                    yield return null;
                }
            }
            ExecFadeOut();
        }
        else if (_giveUpClicked)
        {
            ExecFadeOut();
        }
        else
        {
            yield return new WaitForSeconds(1.0f);


            if(endAnimator != null)
            {
                endAnimator.SetBool("isEnd", true);
            }

            OtoStage.Instance.ActivateFinishAnimation(stgResult.resultGrade);

            yield return new WaitForSeconds(1.0f);

            GameObject resultObjGrade = InstantiateObjects("OtoItems/Objects/", "dispResultGrade", _stage.UI.DispResultRoot);
            resultObjGrade.SetActive(true);
            resultObjGrade.GetComponent<OtoDispResultGrade>().InitResult(stgResult.resultGrade);

            yield return new WaitForSeconds(3.0f);
            if(!Game.Conf.isAutoPlayMode)
            {
                bool isEndChainEffect = false;
                GameObject resultObjChain = InstantiateObjects("OtoItems/Objects/", "dispResultChain", _stage.UI.DispResultRoot);
                resultObjChain.SetActive(true);
                // The chain display reports its end through this callback; the object is destroyed
                // only after that.
                resultObjChain.GetComponent<OtoDispResultChain>().InitResult(stgResult, () =>
                {
                    isEndChainEffect = true;
                });

                while(!isEndChainEffect)
                {
                    yield return null;
                }
                Destroy(resultObjChain);
            }

            yield return new WaitForSeconds(1.0f);

            ExecFadeOut();
        }

        if (!_giveUpClicked)
        {
            yield return new WaitForSeconds(4.0f);
        }
    }

    /// <summary>
    /// The BGM fade takes the screen cover's fade length, so sound and picture end together.
    /// </summary>
    void ExecFadeOut()
    {
        AppDebug.Log("ExecFadeOut");
        audioPlayer.FadeOutBgm(_screenCover.FadeOutLength);
        _screenCover.FadeOut();
    }

    // FIN 処理
    protected void _actionFin(int state, int prevState) {
        // Runs the teardown only once, on entry.
        if (state != prevState) {
            EndGame();
        }
    }

    /// <summary>
    /// The stage, audio and config are released first. After this, Clock and BeatClock return null.
    /// The fixed step, screen size and sleep timeout go back to the values saved earlier, and the
    /// last step hands the result to the conclusion screen.
    /// </summary>
    void EndGame()
    {
        _game.DestroyStage();
        NoticeScreenShot.instance.StopCheckScreenShot();

        audioPlayer.DeleteBgm();
        audioPlayer = null;

        if (null != _conf)
        {
            _conf.ResetValues();
            _conf = null;
        }

        // 不要なアセットをすべて解放
        Resources.UnloadUnusedAssets();

        // ガベージコレクションを実行
        System.GC.Collect();

        Time.fixedDeltaTime = defaultFixedDelta;

        // resolutionを元に戻す
        int width = UnityEngine.Screen.width;
        int height = UnityEngine.Screen.height;
        AppDebug.Log(defaultScreenWidth + ":" + defaultScreenHeight + "->" + width + ":" + height);
        Screen.SetResolution(defaultScreenWidth, defaultScreenHeight, true);

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // 画面遷移
        OtoGameLauncher.Instance.LaunchConclusion(stgResult);

    }

    // State処理の設定(OtoStateMachine のおまじないパート)
    // - 本メソッドで定義してあるメソッドは、_onUpdate より前に遷移する。
    protected override Dictionary<string, Action<int, int>> _stateActionsDefinition() {
        // Each key must match a name hashed in _onAwake and the animator's state name, or that
        // state gets no action.
        return new Dictionary<string, Action<int, int>> {
            {"Base.Initial", _actionInitial},
            {"Base.Fading In", _actionFadingIn},
            {"Base.Fading Out", _actionFadingOut},
            {"Base.Playing", _actionPlaying},
            {"Base.Paused", _actionPaused},
            {"Base.Resuming", _actionResuming},
            {"Base.Continue Dialog", _actionContinueDialog},
            {"Base.Confirmation", _actionConfirmation},
            {"Base.Fin", _actionFin},
        };
    }

    // Actions
    // ================================================================
    public void HideDialog() {
        // Does nothing when no modal is open; otherwise it destroys the modal and frees its
        // assets.
        if (pauseMenu != null) {
            Destroy(pauseMenu.gameObject);
            Resources.UnloadUnusedAssets();
            pauseMenu = null;
        }
    }

    protected void ShowDialog(MODAL_TYPE modalType, Action actionOk = null, Action actionCancel = null) {
        // The scene's modal canvas is used as the parent when there is one; otherwise the stage
        // UI's modal root is used.
        Transform parent = null;

        AppScene sceneAppScene = AppSceneManager.CurrentScene<AppScene>();

        if( sceneAppScene != null && sceneAppScene.modalCanvas != null )
        {
            parent = sceneAppScene.modalCanvas.transform;
        }
        else
        {
            parent = _stage.UI.ModalRoot;
        }

        // For a known type, the game is paused and input is enabled before the prefab is created
        // and given its OK and cancel actions. The open modal is not closed here; ShowPauseDialog
        // and CallGiveUpConfilm close it before calling this.
        if (modalPrefabName.ContainsKey(modalType))
        {
            Game.PauseGame(true);
            if (eventSystem != null)
            {
                eventSystem.gameObject.SetActive(true);
            }

            pauseMenu = InstantiateObjects("OtoItems/Modal/", modalPrefabName[modalType], parent).GetComponent<OtoPauseMenu>();
            pauseMenu.gameObject.SetActive(true);

            pauseMenu.InitPauseMenu(MusicInterface.Instance.mstLiveData, actionOk, actionCancel);
        }
    }

    /// ポーズ・ダイアログ表示処理
    public void ShowPauseDialog() {
        // In tuning mode the tuning-cancel modal is used. Otherwise the pause modal is used, whose
        // cancel asks for give-up confirmation; inside a non-tuning tutorial it gets no cancel
        // action at all.
        HideDialog();

        if(_stage.IsTuningMode)
        {
            ShowDialog(MODAL_TYPE.TUNING_CANCEL, ResumeGame, ExecGiveUp);
        }
        else
        {
            Action givupCallback = CallGiveUpConfilm;
            if(TutorialManager.isTutorial && !_stage.Conf.isTuningMode)
            {
                givupCallback = null;
            }
            ShowDialog(MODAL_TYPE.PAUSE, ResumeGame, givupCallback);
        }
    }

    /// Continue ダイアログ表示
    public void ShowContinueDialog() {
        ShowDialog(MODAL_TYPE.CONTINUE_CONFILM, ResumeGame, ExecGiveUp);

        // SE
        PlaySe(SeShowContinueDialog);
    }

    /// <summary>
    /// Cleared while the help modal is up so that entering Paused does not open the pause modal on
    /// top of it.
    /// </summary>
    bool showPauseMenu = true;
    /// <summary>
    /// Works only in tuning mode with the "LIVE_TUNING" setting present. It pauses without the
    /// pause menu, and closing the help modal turns the menu back on and resumes.
    /// </summary>
    public void ShowHelpDialog()
    {
        if(_stage.IsTuningMode)
        {
            var targetName = "LIVE_TUNING";
            if (Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance != null && Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption != null && Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption.ContainsKey(targetName))
            {
                showPauseMenu = false;
                Pause();

                var opt = Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption[targetName];
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Tutorial/SubTutorialModal"), true, (modal) =>
                {
                    var m = modal as SubTutorialModalController;
                    if (m != null)
                    {
                        m.SetTutorialData(opt.imageList, true);
                    }
                    modal.SetCancelButton(new BtnOption("閉じる", 1, () => {
                        showPauseMenu = true;
                        ResumeGame();
                    }));
                });
            }
        }
    }

    // 調整画面で終了する場合、再度確認する
    void OnPushedTuningConfilm()
    {
        HideDialog();
        RestartGame();
    }

    // 調整画面で終了する場合、GiveUpに近い動作とする
    void OnPushedTuningGiveup()
    {
        _pauseClicked = true;
        _pauseClickedAt = Time.frameCount;
        ExecGiveUp();
    }

    // Continue ダイアログの Cancel ボタンを押したときの動作
    void ResumeGame() {
        AppDebug.Log("ResumeGame");
        Game.PauseGame(false);
        if (eventSystem != null)
        {
            eventSystem.gameObject.SetActive(false);
        }
        HideDialog();

        _okClicked = true;
        _okClickedAt = Time.frameCount;
        _pauseClicked = false;

        // OnClickEvent関連の結果を反映
        {
            Game.Conf.BgmVolume = Cache.kvsOption.musicVolume;
            audioPlayer.volume = Game.Conf.BgmVolume;
            Game.Conf.TapVolume = Cache.kvsOption.musicSeVolume;
            Game.Conf.SeVolume = Cache.kvsOption.musicSeVolume;
        }
    }

    /// <summary>
    /// Replaces the pause modal with a confirmation: OK returns to the pause modal and cancel gives
    /// up.
    /// </summary>
    void CallGiveUpConfilm() {
        AppDebug.Log("CallGiveUpConfilm");
        HideDialog();
        ShowDialog(MODAL_TYPE.CONTINUE_CONFILM, ShowPauseDialog, ExecGiveUp);
    }

    // Give upボタンを押したときの動作
    // 演出側整理中の暫定対応で仮呼出しです。
    // ちゃんとする場合はボタン毎に作成下さい。
    void ExecGiveUp() {
        AppDebug.Log("ExecGiveUp");
        HideDialog();
        AppDebug.Log("Cancel");
        _giveUpClicked = true;
        _giveUpClickedAt = Time.frameCount;
    }


    // SE
    // ================================================================

    public void PlaySe(AudioClip clip) {
        // A missing clip is ignored. The saved volume is clamped to 0..1, so 1.4 plays at 1.
        if (clip) {
            var vol = Cache.kvsOption.musicSeVolume;

            float ratioVolume = vol;
            ratioVolume = Mathf.Clamp01(ratioVolume);
            GetComponent<AudioSource>().PlayOneShot(clip, ratioVolume);
        }
    }


    // Sound
    // ================================================================

    // Game Speed
    public void SetGameSpeed(float speed) {
        // Does nothing before the audio player exists or after EndGame.
        if(audioPlayer != null)
        {
            audioPlayer.SetPitch(speed);
        }
    }

    public double TargetFrameRate {
        get {
            return 60;
        }
    }

    /// <summary>
    /// Keeps the fraction: 48000 / 60.0 = 800.0, and 44100 / 60.0 = 735.0.
    /// </summary>
    public double _samplesPerFrame {
        get {
            // 整数値出力にすると、端数分が演算されなくなるため、必ず端数は残しておく。
            return (AudioFrequency / (TargetFrameRate));
        }
    }

    protected int UpdateBgmClock() {
        var now = 0;
        if(audioPlayer != null)
        {
            now = audioPlayer.UpdateBgmClock();
        }

        return now;
    }

    /// <summary>
    /// The event list is moved to the start time before the countdown. The BGM starts only after
    /// the countdown, and the background combo effect is reset at that moment.
    /// </summary>
    protected void _runGame(int time, OtoGameContext context) {
        if (eventSystem != null)
        {
            eventSystem.gameObject.SetActive(false);
        }

        _eventList.Seek(time);
        ActionCount0(
            () => {
                StartGameBGM(time, context);

                // カウント終了後、曲開始前に強制的に背景を通常モードに戻しておく。
                // 初期状態がデフォルト状態になっているかはわからないので、状態を強制的に戻しておく。
                // 何度も呼ばれる場合は良くないが、今はカウント終了前後しか呼ばれないので問題ない。
                if (_stage.backGround != null) {
                    _stage.backGround.UpdateComboBonusEffect(0, false, false);
                }
            }
        );
    }

    private void ActionCount0(Action act = null)
    {
        OtoStage stage = OtoStage.Instance;
        stage.StartCountDownGimic0();

        _stage.UI.EmitGameCountDownEffect();

        StartCoroutine(WaitAndEmitCountDownEffect(act));
    }

    /// <summary>
    /// Waits 1 s, plays the start effect to its end and, if a passive skill fires, updates voice
    /// and skill screens until the leader-skill effect stops. It then frees assets, waits about 0.5
    /// s and runs the action.
    /// </summary>
    System.Collections.IEnumerator WaitAndEmitCountDownEffect(Action act = null)
    {
        yield return new WaitForSeconds(1.0f);
        bool endStartEffect = false;
        
        _stage.UI.EmitGameStartEffect(() =>
        {
            endStartEffect = true;
        });
        while(!endStartEffect)
        {
            yield return null;
        }

        //パッシブスキル
        if (_game.EffectPassiveSkill())
        {
            while (_game.isPlayingLeaderSkillEff)
            {
                _game.UpdateVoiceState();
                _stage.UpdateSkillScreen();
                yield return null;
            }

            yield return null;

            //リーダースキルの効果
            _game.UpdateVoiceState();
            _stage.UpdateSkillScreen();
        }

        AppDebug.Log("UnloadUnusedAssets");
        Resources.UnloadUnusedAssets();
        
        float waitTime = 0.5f;
        // Counts down by scaled frame time, so at 60 fps this takes about 30 frames.
        while(waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            yield return null;
        }

        AppDebug.Log("start");

        
        if(act != null)
        {
            act();

        }
    }

    void StartGameBGM(int time, OtoGameContext context)
    {
        isGameStarted = true;

        // With MusicOptionData.useCriAudio set, the BGM starts at 0 whatever the time. Otherwise
        // the time becomes seconds, so 96000 samples at 48000 Hz start 2.0 s in. In both branches
        // the stage starts and runs right after the BGM.
        if(MusicOptionData.useCriAudio)
        {
            audioPlayer.StartBgm(0, _game.timeline.OnlineDurationInBeats);
            _game.StartStage(BeatClock, _eventList, _numExpectedOnlineNotes, true);
            _game.Run(context);
        }
        else {
            double offsetSec = (double)time / AudioFrequency;
            audioPlayer.StartBgm(offsetSec, _game.timeline.OnlineDurationInBeats);

            _game.StartStage(BeatClock, _eventList, _numExpectedOnlineNotes, true);
            _game.Run(context);
        }

        _lineInput = new OtoInput[_game.Conf.TimeLineSub.Length];
        for (int i = 0; i < _lineInput.Length; ++i) {
            _lineInput[i] = OtoInput.Null();
        }
    }

    protected void UpdateGameState(int now) {
        _game.UpdateGameState(now);
    }

    /// <summary>
    /// Runs the callback after waitTime seconds of scaled time; the callback must not be null,
    /// since it is invoked without a check.
    /// </summary>
    public void WaitCallBack(float waitTime, Action CallBack)
    {
        StartCoroutine(ExecWaitCallBack(waitTime, CallBack));        
    }

    System.Collections.IEnumerator ExecWaitCallBack(float waitTime, Action CallBack)
    {
        yield return new WaitForSeconds(waitTime);

        CallBack();
    }


    protected void _pause() {
        audioPlayer.Pause();

    }

    public void OnDebugActivateScreen(bool isActive) {
    }

    /// <summary>
    /// Each debug toggle shows or hides its object only when that object exists.
    /// </summary>
    public void OnDebugActivateStage(bool isActive) {
        if (_game.Stage.StageSet.BackGround != null)
        {
            _game.Stage.StageSet.BackGround.gameObject.SetActive(isActive);
        }
    }

    public void OnDebugActivateScore(bool isActive) {
        if (_game.Stage.UI.ObjScoreCounter != null)
        {
            _game.Stage.UI.ObjScoreCounter.SetActive(isActive);
        }
        if (_game.Stage.UI.AddScoreText != null)
        {
            _game.Stage.UI.AddScoreText.gameObject.SetActive(isActive);
        }
    }

    public void OnDebugActivateCombo(bool isActive) {
        if (_game.Stage.UI.ObjComboCounter != null)
        {
            _game.Stage.UI.ObjComboCounter.SetActive(isActive);
        }
    }
}
