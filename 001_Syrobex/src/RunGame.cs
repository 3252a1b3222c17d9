/*
 * Runs one round of the run game inside a single MonoBehaviour. Start resets the gauges and
 * counters, then builds the event list, audio player, obstacle manager, scoring context and
 * banners from the stage data held by RungameInterface. It then fades the screen in and starts the
 * music, after a countdown unless auto-play is on. Each frame, Update advances the BGM clock, lets
 * the obstacle manager judge input against it, and feeds each judged lane into combo, score,
 * character animation, tap effects and banners before refreshing the fever, score and length
 * gauges. Pausing, resuming, giving up and the song ending are coordinated through isPause,
 * isGameStart, willFinish and isGameFinish.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class RunGame : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy and ResetRungame, so it points at the live component
	/// only while the scene exists.
	/// </summary>
	public static RunGame instance { get; private set; }

	/// <summary>
	/// Text id that OpenExitConfirmModal looks up for the give-up confirmation message.
	/// </summary>
	public const int GIVE_UP_CONFIRM_MSG = 4001;

	[SerializeField] private OtoScreenCover screenCover = null;
	[SerializeField] private RungameCharacter sdChara = null;
	protected OtoAudioPlayer audioPlayer = null;
	/// <summary>
	/// Holds the BGM clock value from UpdateBgmClock; it is the time the obstacle manager judges
	/// against and the numerator of the length gauge.
	/// </summary>
	int now;
	int pre;
	[SerializeField] private ObstacleManagerBase obstacleManager = null;
	[SerializeField] private RungameInputController inputController = null;
	[SerializeField] private OtoComboCounter comboCounter = null;
	[SerializeField] private OtoCounter4 scoreCounter = null;
	[SerializeField] private Transform bannerPoolRoot = null;
	[SerializeField] private Transform bannerParentTop = null;
	[SerializeField] private Transform bannerParentBottom = null;
	[SerializeField] private ButtonComponent pauseButton = null;
	[SerializeField] private RungameMarkerTapEffect[] tapEffects = null;
	[SerializeField] private CountDownController countDownController = null;
	[SerializeField] OtoScoreGauge scoreGauge = null;
	[SerializeField] OtoScoreGauge scoreGaugeSSS = null;
	[SerializeField] RawImage feverGauge = null;
	[SerializeField] Image musicLengthGauge = null;
	[SerializeField] GameObject clearMark = null;
	[SerializeField] float endDelayTime = 3f;
	[SerializeField] GameObject autoPlayObject = null;
	[SerializeField] private Image normalLabel = null;
	[SerializeField] private Image feverLabel = null;
	[SerializeField] RungameBackgroundController backgroundController = null;

	OtoGameSe _gameSe = null;
	RungameContext _context = null;

	bool isPause = false;
	RungameBanner stageBanner = null;
	OtoStageConf stageConf = null;
	RungameModalPauseMenu pauseMenu;
	bool isGameStart = false;
	bool isGameFinish = false;
	ObscuredBool isFeverMode = false;
	/// <summary>
	/// Number of GOOD or GREAT judgements needed to enter fever; StartGame sets it to half of
	/// MaxCombo using integer division, so a MaxCombo of 301 gives 150.
	/// </summary>
	ObscuredInt needSwitchFeverModeTapCount = 0;
	ObscuredFloat remainFeverDuration = 0;
	ObscuredInt tapCount = 0;
	ObscuredInt preScore;
	/// <summary>
	/// Denominator of the music length gauge; it starts at int.MaxValue rather than zero until
	/// StartGame reads the final note.
	/// </summary>
	int finalNoteTo = int.MaxValue;
	/// <summary>
	/// Set by the tap button event and cleared whenever a lane produces a judgement, so the plain
	/// TAP sound plays only for taps that hit no note in that frame.
	/// </summary>
	bool reserveTap = false;
	private bool isStartFadeIn = false;
	/// <summary>
	/// willFinish is raised once the obstacle manager reports it is finished, and finishCheckTime
	/// records that moment so the round ends endDelayTime seconds later.
	/// </summary>
	bool willFinish = false;
	float finishCheckTime;

	public const int RUNGAME_LINE_MAX = 2;
	public const int LINE_MAX = 6;
	public const int LINE_HALF = 3;
	public const int AUDIO_FREQUENCY = 48000;
	/// <summary>
	/// uvRect width of the fever gauge when full; SetFeverGauge scales it together with the
	/// transform.
	/// </summary>
	public const float FEVER_GAUGE_UV_W = 10f;

	/// <summary>
	/// Clears the static reference without destroying the component; Awake sets it again when a new
	/// RunGame is created.
	/// </summary>
	public static void ResetRungame()
	{
		if (instance != null)
		{
			instance = null;
		}
	}

	// Use this for initialization
	void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	void Start()
	{
		InitSetting();
	}

	void InitSetting()
	{
		System.GC.Collect();
		inputController.EventOnTapButton += OnTapButton;
		isGameStart = false;
		isGameFinish = false;
		isFeverMode = false;
		isStartFadeIn = false;
		needSwitchFeverModeTapCount = 0;
		SetFeverGauge(0f);
		musicLengthGauge.fillAmount = 0f;
		remainFeverDuration = 0;
		tapCount = 0;
		preScore = 0;
		// The screen is kept awake until ExitRungame restores the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		clearMark.SafeActive(false);
		autoPlayObject.SafeActive(RungameInterface.Instance.IsAutoPlay);

		StartGame();
	}

	void StartGame()
	{
		OtoEventData.EventSequence expandedMusicalScore = RungameInterface.Instance.ExpandedMusicalScore;

		MstLiveData liveData = RungameInterface.Instance.LiveData;

		// Any of these early returns leaves the fade-in coroutine unstarted, so isGameStart never
		// becomes true and Update does nothing.
		if (liveData == null)
		{
			return;
		}
		stageConf = RungameInterface.Instance.RungameStageConf;

		if (stageConf == null)
		{
			return;
		}

		if (stageConf.charactorAnimators.Length <= 0)
		{
			return;
		}
		stageConf.ExpandedMusicalScore = expandedMusicalScore;
		stageConf.BgmVolume = Cache.kvsOption.atractionBgmVolume;
		stageConf.SeVolume = Cache.kvsOption.atractionSeVolume;
		int maxEventChannel = 10;
		OtoEventList newEventList = new OtoEventList(AUDIO_FREQUENCY, maxEventChannel);

		_gameSe = new RunGameSeCRI(stageConf);
		// The event list must be filled before InitMusicPlayer reads InitialTempo and before the
		// obstacle manager receives it.
		newEventList.ReadEventSequence(expandedMusicalScore, stageConf);

		newEventList.ReadCommonEvent(stageConf.ExpandedTimingScore);

		audioPlayer = new OtoAudioPlayer();

		audioPlayer.InitMusicPlayer(
			liveData.music.audioFileName,
			newEventList.InitialTempo,
			AUDIO_FREQUENCY
		);

		obstacleManager.InitializeObjectManager(newEventList, LINE_MAX, AUDIO_FREQUENCY, 50, 20);

		sdChara.InitSDChara(stageConf);

		audioPlayer.volume = stageConf.BgmVolume;
		isPause = false;

		_context = new RungameContext();
		_context.ResetContext();
		// SpecificNum is cast to int and then divided by 100f, so 150 becomes 1.5.
		_context.specificValue = (int)RungameInterface.Instance.SpecificNum / 100f;
		_context.needScoreS = stageConf.needScoreS;
		comboCounter.InitComboCounter();

		stageBanner = new RungameBanner();
		stageBanner.InitializeBannerObject(stageConf, bannerPoolRoot);

		scoreCounter.Initialize();
		scoreCounter.Value = 0;
		scoreCounter.UpdateDigitsImmediately();
		pauseButton.BtnInit(Pause);

		// End of the last note's span; the length gauge reaches 1 when the BGM clock gets there.
		finalNoteTo = newEventList.FinalNote.Spans.To;

		InitScoreGauge(stageConf);

		needSwitchFeverModeTapCount = (RungameInterface.Instance.MaxCombo / 2);
		isStartFadeIn = true;

		screenCover.FadeIn();
		// Music starts only after the fade-in completes; StartRungame(true) plays the BGM from
		// position 0.
		StartCoroutine(CheckEndFaceIn());
	}

	IEnumerator CheckEndFaceIn()
	{
		while (!screenCover.Uncovered)
		{
			yield return null;
		}
		StartRungame(true);
	}

	/// <summary>
	/// Splits the grade range across two gauges: the first spans the C to S thresholds and is shown
	/// at once, while the second spans S to SSS and stays hidden until UpdateScoreGauge swaps them.
	/// </summary>
	private void InitScoreGauge(OtoStageConf conf)
	{
		if (scoreGauge != null)
		{
			int[] needScoreArray = new int[]
			{
				conf.needScoreC, conf.needScoreB, conf.needScoreA, conf.needScoreS
			};
			scoreGauge.InitScoreGauge(needScoreArray);
			scoreGauge.UpdateGauge(0);
			scoreGauge.Activate(true);
		}

		if (scoreGaugeSSS != null)
		{
			int[] needScoreArray = new int[]
			{
				conf.needScoreS, conf.needScoreSS, conf.needScoreSSS
			};
			scoreGaugeSSS.InitScoreGauge(needScoreArray);
			scoreGaugeSSS.UpdateGauge(0);
			scoreGaugeSSS.Activate(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (isGameFinish)
		{
			return;
		}
		if (!isGameStart)
		{
			return;
		}

		if (isPause)
		{
			return;
		}

		// Real time is used, so Time.timeScale does not affect the end delay; Pause refuses once
		// willFinish is set, so the delay cannot be stretched by pausing.
		if (Time.realtimeSinceStartup >= finishCheckTime + endDelayTime && willFinish && !isGameFinish)
		{
			isGameFinish = true;

			RungameBreakData.instance.stageResultInfo = _context;
			RungameBreakData.instance.breakState = RungameBreakData.BREAK_STATE.GAME_END;

			foreach (RungameMarkerTapEffect effect in tapEffects)
			{
				effect.OnEndGame();
			}
			// Result data is stored and the scene left only after the character's end animation
			// calls back.
			sdChara.OnEndGame(() =>
			{
				sdChara.ResetHorseTexture();
				RungameInterface.Instance.SetRungameResultData(_context);

				ExitRungame("RUNGAME_RESULT_TOP");
			});

			return;
		}
		if (audioPlayer != null)
		{
			pre = now;
			audioPlayer.UpdateCheckAdjustClockFromRungame();
			now = audioPlayer.UpdateBgmClock();
		}
		if (_gameSe != null)
		{
			_gameSe.UpdateGameSe();
		}

		if (obstacleManager != null)
		{
			obstacleManager.UpdateObject(now);
			if (!willFinish && obstacleManager.isFinished)
			{
				finishCheckTime = Time.realtimeSinceStartup;
				willFinish = true;
			}
		}

		inputController.UpdateInputState();
		RungameInputController.TYPE[] InputTouchArray = inputController.GetRungameInput();

		// The returned array is indexed by lane and is read for LINE_MAX entries; a null entry
		// means nothing was judged on that lane this frame.
		ObstacleObjectBase[] processedArray = obstacleManager.Performed(InputTouchArray, now, stageConf.isAutoPlayMode);
		for (int lane = 0; lane < LINE_MAX; lane++)
		{
			if (processedArray[lane] == null || processedArray[lane].judgeQuality == OtoJudge.QUALITY.OUT_OF_RANGE)
			{
				continue;
			}
			reserveTap = false;
			if (stageConf.isAutoPlayMode)
			{
				// In auto-play there is no real touch, so input is synthesised for the character:
				// PRESS for a completed hit and HOLDING while a long object is still being
				// performed.
				InputTouchArray[lane] = (processedArray[lane].state != ObstacleObjectBase.STATE.PERFORMING) ? RungameInputController.TYPE.PRESS : RungameInputController.TYPE.HOLDING;
			}

			RunComboCount(processedArray[lane].judgeQuality);
			RunAddScore(processedArray[lane].judgeQuality, stageConf.CharPlayer[lane]);

			bool isSyncroObject = processedArray[lane].isSyncroObject;
			// isHit is false while the object is still in the PERFORMING state.
			bool isHit = !(processedArray[lane].state == ObstacleObjectBase.STATE.PERFORMING);
			sdChara.CallCharacterAnimation(processedArray[lane].objectType, processedArray[lane].judgeQuality, isSyncroObject, isHit);

			int upDownIndex = LineToUpDownIndex(processedArray[lane].note.lineNumber);
			tapEffects[upDownIndex].EmitTapEffect(processedArray[lane].objectType, processedArray[lane].judgeQuality, isSyncroObject, isHit);

			stageBanner.BannerEmit(processedArray[lane].judgeQuality, (upDownIndex == 0) ? bannerParentTop : bannerParentBottom);

		}
		if (reserveTap)
		{
			reserveTap = false;
			PlaySe(OtoGameSe.SE_TYPE.TAP);
		}

		sdChara.UpdateSDChara(InputTouchArray);

		FeverUpdate();
		UpdateScoreGauge((int)_context.Score);
		UpdateScoreGaugeAnimation();

		// MusicLengthGauge
		musicLengthGauge.fillAmount = (float)now / finalNoteTo;

		comboCounter.UpdateCounter(_context.comboCount);

		// ScoreLabel
		bool b = _context.Score >= stageConf.needScoreS;
		clearMark.SafeActive(b);
	}

	/// <summary>
	/// Once the score passes the first gauge's maxScore, the SSS gauge takes over. The preScore
	/// check makes the visibility swap happen only on the crossing frame: with a maxScore of 10000,
	/// a preScore of 9900 and a score of 10050, the gauges swap and the SSS gauge updates, and
	/// later frames only update it.
	/// </summary>
	void UpdateScoreGauge(int score)
	{
		if (scoreGauge != null)
		{
			if (scoreGauge.maxScore < score && scoreGaugeSSS != null)
			{
				if (preScore <= scoreGauge.maxScore)
				{
					scoreGauge.Activate(false);
					scoreGaugeSSS.Activate(true);
				}
				scoreGaugeSSS.UpdateGauge(score);
			}
			else
			{
				scoreGauge.UpdateGauge(score);
			}
		}

		preScore = score;
	}

	void UpdateScoreGaugeAnimation()
	{
		if (null != scoreGauge)
		{
			scoreGauge.UpdateGradeAnimation();
		}

		if (null != scoreGaugeSSS)
		{
			scoreGaugeSSS.UpdateGradeAnimation();
		}
	}

	/// <summary>
	/// Outside fever, the gauge fills as tapCount divided by the threshold, and reaching the
	/// threshold starts fever for FeverDuration seconds. During fever, the gauge drains by frame
	/// time, and at zero fever ends and tapCount restarts from 0. A MaxCombo of 0 or 1 gives a
	/// threshold of 0, so fever starts on the first frame and the division never sees a zero
	/// divisor.
	/// </summary>
	void FeverUpdate()
	{
		if (!isFeverMode)
		{
			if (tapCount >= needSwitchFeverModeTapCount)
			{
				SetFeverGauge(1f);
				isFeverMode = true;
				remainFeverDuration = stageConf.GameParams.FeverDuration;
				// Random.Range with int bounds excludes the upper bound, so this yields 0 or 1;
				// the chosen unit constant minus 1 indexes CharPlayer for the voice.
				int hosekiPosition = UnityEngine.Random.Range(0, 2);
				int playerPosition =
					(hosekiPosition == 0 ? AppDefine.UNIT_CENTER_LEFT : AppDefine.UNIT_CENTER_RIGHT) - 1;

				PlaySe(OtoGameSe.SE_TYPE.FEVER);
				_gameSe.PlayVoice(stageConf.CharPlayer[playerPosition], OtoGameSe.VOICE_TYPE.NORMAL_SKILL);
				sdChara.OnFeverStart();

				if (Cache.kvsOption.isAtractionFeverDirectionOn)
				{
					backgroundController.OnFeverStart();
				}

				// iTween calls FeverStart on this object with a value going from 0 to 1 over one
				// second, cross-fading the normal label out and the fever label in.
				System.Collections.Hashtable ht = new System.Collections.Hashtable();
				ht.Add("from", 0f);
				ht.Add("to", 1f);
				ht.Add("time", 1f);
				ht.Add("speed", 1f);
				ht.Add("delay", 0f);
				ht.Add("easeType", iTween.EaseType.linear);
				ht.Add("loopType", iTween.LoopType.none);
				ht.Add("onupdate", "FeverStart");
				ht.Add("onupdatetarget", this.gameObject);

				iTween.ValueTo(gameObject, ht);
			}
			else
			{
				SetFeverGauge((float)tapCount / (float)needSwitchFeverModeTapCount);
			}
		}
		else
		{
			// Only frames that reach FeverUpdate count, and Update returns early while paused, so
			// time spent paused does not shorten fever.
			remainFeverDuration -= Time.deltaTime;

			SetFeverGauge((float)remainFeverDuration / (float)stageConf.GameParams.FeverDuration);

			if (remainFeverDuration <= 0f)
			{
				SetFeverGauge(0f);
				isFeverMode = false;
				tapCount = 0;

				sdChara.OnFeverEnd();

				if (Cache.kvsOption.isAtractionFeverDirectionOn)
				{
					backgroundController.OnFeverEnd();
				}

				System.Collections.Hashtable ht = new System.Collections.Hashtable();
				ht.Add("from", 0f);
				ht.Add("to", 1f);
				ht.Add("time", 1f);
				ht.Add("speed", 1f);
				ht.Add("delay", 0f);
				ht.Add("easeType", iTween.EaseType.linear);
				ht.Add("loopType", iTween.LoopType.none);
				ht.Add("onupdate", "FeverEnd");
				ht.Add("onupdatetarget", this.gameObject);

				iTween.ValueTo(gameObject, ht);
			}
		}
	}

	void FeverStart(float value)
	{
		Color normalLabelColor = normalLabel.color;
		normalLabelColor.a = 1f - value;
		normalLabel.color = normalLabelColor;

		Color feverLabelColor = feverLabel.color;
		feverLabelColor.a = value;
		feverLabel.color = feverLabelColor;
	}

	/// <summary>
	/// Mirror of FeverStart: value 0 shows only the fever label and value 1 shows only the normal
	/// label.
	/// </summary>
	void FeverEnd(float value)
	{
		Color feverLabelColor = feverLabel.color;
		feverLabelColor.a = 1f - value;
		feverLabel.color = feverLabelColor;

		Color normalLabelColor = normalLabel.color;
		normalLabelColor.a = value;
		normalLabel.color = normalLabelColor;
	}

	/// <summary>
	/// arg is a fill ratio from 0 to 1; for example, 0.5 sets the x scale to 0.5 and the uvRect
	/// width to 5.
	/// </summary>
	void SetFeverGauge(float arg)
	{
		feverGauge.transform.SetLocalScaleX(arg);
		Rect newRect = feverGauge.uvRect;
		newRect.width = FEVER_GAUGE_UV_W * arg;
		feverGauge.uvRect = newRect;
	}

	/// <summary>
	/// Only GOOD and GREAT raise combo and tapCount. MISS and BAD reset the combo and clear
	/// isFullCombo for the rest of the round. Any other quality changes no counter and leaves
	/// isFullCombo as it was.
	/// </summary>
	void RunComboCount(OtoJudge.QUALITY judge)
	{
		bool isComboValid = true;
		switch (judge)
		{
			case OtoJudge.QUALITY.MISS:
				{
					isComboValid = false;
					_context.missCount++;
					_context.comboCount = 0;
				}
				break;
			case OtoJudge.QUALITY.BAD:
				{
					isComboValid = false;
					_context.badCount++;
					_context.comboCount = 0;
				}
				break;
			case OtoJudge.QUALITY.GOOD:
				{
					isComboValid = true;
					_context.goodCount++;
					_context.comboCount++;
					tapCount++;
				}
				break;
			case OtoJudge.QUALITY.GREAT:
				{
					isComboValid = true;
					_context.greatCount++;
					_context.comboCount++;
					tapCount++;
				}
				break;
			default:
				break;
		}

		_context.isFullCombo = _context.isFullCombo && isComboValid;
		_context.UpdateMaxCombo();
	}

	/// <summary>
	/// Adds the product of the player's soul value, the quality factor, the base factor and two 1.1
	/// multipliers, one at a combo of 100 or more and one during fever, rounded up with CeilToInt.
	/// For example, a soul of 250, a factor of 0.5 and a base of 3 with neither bonus adds 375. A
	/// MISS gets a combo multiplier of 0 and therefore adds nothing.
	/// </summary>
	void RunAddScore(OtoJudge.QUALITY judge, OtoChar player)
	{
		ObscuredFloat playerSoulValue = player.GetSoul(stageConf.scoreRate);
		ObscuredFloat _comboMagni = 1f;
		ObscuredFloat _feverMagni = isFeverMode ? 1.1f : 1f;

		if (_context.comboCount >= 100)
		{
			_comboMagni = 1.1f;
		}

		float qualityFactor = 0f;
		switch (judge)
		{
			case OtoJudge.QUALITY.BAD:
				qualityFactor = stageConf.GameParams.QualityFactorBad;
				break;
			case OtoJudge.QUALITY.GOOD:
				qualityFactor = stageConf.GameParams.QualityFactorGood;
				break;
			case OtoJudge.QUALITY.GREAT:
				qualityFactor = stageConf.GameParams.QualityFactorGreat;
				break;
			default:
				_comboMagni = 0f;
				// judge外ならカウントしないので比率を0にしてます
				break;
		}


		int addScoreValue = Mathf.CeilToInt(playerSoulValue * qualityFactor * _comboMagni * stageConf.GameParams.BaseScoreFactor * _feverMagni);
		_context.gameScore += addScoreValue;

		scoreCounter.Value = (int)_context.Score;
		scoreCounter.UpdateDigitsImmediately();
	}

	public void PlaySe(OtoGameSe.SE_TYPE seType)
	{
		_gameSe.PlaySe(seType, Cache.kvsOption.atractionSeVolume);
	}

	public void PlaySe(OtoJudge.QUALITY quality)
	{
		_gameSe.PlayTapSe(quality, Cache.kvsOption.atractionSeVolume);
	}

	public void PlayLongNoteSe()
	{
		_gameSe.PlayLongMarkerSound(true, Cache.kvsOption.atractionSeVolume);
	}

	public void StopLongNoteSe()
	{
		_gameSe.PlayLongMarkerSound(false, Cache.kvsOption.atractionSeVolume);
	}

	/// <summary>
	/// Requires an active pause. isGameStart stays false through the countdown, so gameplay resumes
	/// only when the countdown's callback runs.
	/// </summary>
	public void Resume()
	{
		if (!isPause)
		{
			return;
		}
		if (!audioPlayer.IsEnablePause())
		{
			return;
		}
		isPause = !isPause;

		StartRungame(false);
	}

	/// <summary>
	/// Setting isGameStart to false stops Update and makes a second background pause return early;
	/// the long note sound is stopped because the BGM stops here.
	/// </summary>
	public void Pause()
	{
		if (willFinish)
		{
			return;
		}
		if (!isGameStart)
		{
			return;
		}
		if (isGameFinish)
		{
			return;
		}
		if (isPause)
		{
			return;
		}
		if (!audioPlayer.IsEnablePause())
		{
			return;
		}

		audioPlayer.Pause();
		isPause = !isPause;
		isGameStart = false;
		StopLongNoteSe();
		OpenRungamePauseMenuModal();
	}

	/// <summary>
	/// When the app goes to the background, any countdown is hidden and the round is paused. During
	/// a resume countdown isGameStart is still false, so this returns before touching the
	/// countdown.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			if (!isGameStart || isGameFinish)
			{
				return;
			}

			countDownController.SetActivate(false);

			if (!isPause)
			{
				Pause();
			}
		}
		else
		{

		}
	}

	/// <summary>
	/// Volume options may have changed in the pause menu, so they are copied into the stage data
	/// and the audio player before resuming.
	/// </summary>
	void OnConfirmPauseMenu()
	{
		if (pauseMenu != null)
		{
			pauseMenu.HideModal();
		}

		stageConf.BgmVolume = Cache.kvsOption.atractionBgmVolume;
		stageConf.SeVolume = Cache.kvsOption.atractionSeVolume;
		stageConf.TapVolume = Cache.kvsOption.atractionSeVolume;
		audioPlayer.volume = Cache.kvsOption.atractionBgmVolume;

		Resume();
	}

	/// <summary>
	/// The confirmation opens after the pause modal finishes hiding, or at once if no menu was
	/// created.
	/// </summary>
	void OnGiveupPauseMenu()
	{
		if (pauseMenu != null)
		{
			pauseMenu.HideModal(OpenExitConfirmModal);
		}
		else
		{
			OpenExitConfirmModal();
		}
	}

	void OpenExitConfirmModal()
	{
		ModalMonoManager.Open("RunItem/Modal/RungameGiveUpConfilmModal", true, (prefab) =>
		{
			RungameGiveUpConfirmModal modalContent = prefab as RungameGiveUpConfirmModal;
			if (modalContent == null)
			{
				return;
			}

			string message = AppTextData.GetText("Meltanialand", GIVE_UP_CONFIRM_MSG);
			modalContent.message = message;

			modalContent.SetModalButton(
				() =>
				{
					// Confirming reads IsRestoreGame before ResetRungameInstance runs to pick the
					// destination, and sets isGameFinish so no further frame runs. Cancelling
					// reopens the pause menu, so the round stays paused.
					string nextPage =
						RungameInterface.Instance.IsRestoreGame ? "LAND_TOP" : "RUNGAME_MUSIC_SELECT";
					RungameInterface.ResetRungameInstance();
					RungameBreakData.instance.Reset();

					isGameFinish = true;

					ExitRungame(nextPage);
				},
				() =>
				{
					OpenRungamePauseMenuModal();
				}
			);
		});
	}

	void OpenRungamePauseMenuModal()
	{
		ModalMonoManager.Open("RunItem/Modal/RungameModalPause", true, (prefab) =>
		{
			// Kept so OnConfirmPauseMenu and OnGiveupPauseMenu can hide this menu later.
			pauseMenu = prefab as RungameModalPauseMenu;
			if (pauseMenu == null)
			{
				return;
			}

			pauseMenu.InitPauseMenu(
				RungameInterface.Instance.LiveData, OnConfirmPauseMenu, OnGiveupPauseMenu);

		});
	}

	/// <summary>
	/// isStart chooses between playing the BGM from 0 and resuming it from the pause point;
	/// auto-play skips the countdown and starts immediately.
	/// </summary>
	void StartRungame(bool isStart)
	{
		Action<bool> start = (initialCall) =>
		{
			countDownController.SafeActive(false);
			if (initialCall)
			{
				audioPlayer.StartBgm(0);
			}
			else
			{
				audioPlayer.Resume(this);
			}
			isGameStart = true;
		};

		if (RungameInterface.Instance.IsAutoPlay)
		{
			start(isStart);
		}
		else
		{
			countDownController.SafeActive(true);
			countDownController.SetCountDown(() => start(isStart));
		}
	}

	void ExitRungame(string nextPage)
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		screenCover.FadeOut();
		StartCoroutine(ExecExitRungame(nextPage));
	}

	/// <summary>
	/// The scene is loaded only once the cover is fully drawn.
	/// </summary>
	IEnumerator ExecExitRungame(string nextPage)
	{
		while (!screenCover.Covered)
		{
			yield return null;
		}

		AppSceneManager.LoadLevel("Main", nextPage, false);
	}

	void OnTapButton(RungameInputController.TOUCH_BUTTON type)
	{
		reserveTap = true;
	}

	public static int LineToUpDownIndex(int lineNumber)
	{
		return (LINE_HALF <= lineNumber ? 1 : 0);
	}

	public void SetGameSpeed(float speed)
	{
		if (audioPlayer != null)
		{
			audioPlayer.SetPitch(speed);
		}
	}
}
