/*
 * Runs one rhythm-game stage from setup to teardown. InitializeStage builds the stage, lane
 * timelines, sound and skill manager. StartStage then binds a beat clock and event list to a
 * marker manager, and Run creates or resumes the shared OtoGameContext in c and spawns markers for
 * the first look-ahead window. Each frame, UpdateGameState turns touches into judgements, each
 * scored through CheckQuality, Reward and AddScore, and UpdateAppearance refreshes fever, visuals
 * and sounds. ConcludeStage adds bonuses, grades the score and hands the XOR-masked score log to
 * the result; DestroyStage releases the stage.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using static AppDefine;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// Holds the per-stage state. Each method here expects InitializeStage to have run and, for judging
/// and display, StartStage and Run as well.
/// </summary>
public class OtoGame
{
    /// <summary>
    /// Event list set by StartStage, MakeMarkerManager, RestartGame or InitializeForSkip. It feeds
    /// events to the marker manager and answers the fever and finish queries.
    /// </summary>
    protected OtoEventList _eventList;
    /// <summary>
    /// Look-ahead window in samples, set in Run. Every ProcessEvent call passes it, so markers are
    /// spawned this far ahead of the current time.
    /// </summary>
    protected int _onlindeDuraiton;
    protected OtoMarkerManager _markerManager;
    /// <summary>
    /// Holds one timeline per configured lane that has an anchor in the stage set. Index 0 also
    /// serves as the main timeline.
    /// </summary>
    public List<OtoTimeline> timelineSub;
    protected OtoGameSe _gameSe;
   	// The state of this game.
    protected OtoGameContext c;
    /// <summary>
    /// Fever state from the previous UpdateAppearance, so the score light is switched only when
    /// fever changes.
    /// </summary>
    protected bool _wasInFever;
    protected bool _wasFeverEnd;
    /// <summary>
    /// Amount added on top of the next non-zero Reward increment; Reward zeroes it after using it.
    /// </summary>
    protected ObscuredInt reserveScore = 0;
    /// <summary>
    /// Multiplier on every rewarded note. SetPowerUp keeps it at 1.0 or above.
    /// </summary>
    protected ObscuredFloat addExtraScore = 1.0f;
    /// <summary>
    /// Each score increment recorded before ConcludeStage finishes, XOR-ed with cheatCheckKey.
    /// ConcludeStage passes the list and the key to the result's CheckCheatData.
    /// </summary>
    private List<ObscuredInt> cheatCheckValue;
    /// <summary>
    /// Random key in 1000..9998 (the integer Range excludes its upper bound), drawn anew by
    /// InitializeStage and InitializeForSkip.
    /// </summary>
    private int cheatCheckKey;
    public OtoGameBaseStage StageState;
    public const int NUM_BROMIDE_SLOTS = 6;
    /// <summary>
    /// Z distance from the camera to the target marker, computed once on the first update. It is
    /// used as screen depth when touches are turned into world points, and float.MinValue marks it
    /// as not yet computed.
    /// </summary>
    private float screenPosZ = float.MinValue; // cache
    private Camera _camera;
    /// <summary>
    /// Reset to false and 0 at the start of each UpdateGameState, before markers are judged.
    /// UpdateAppearance then uses the flag to drive the long-marker sound, with the volume scaled
    /// by TapVolume.
    /// </summary>
    public bool IsPerformingLongMarker;
    public float PerformingLongMarkerVolume;

    /// <summary>
    /// Cleared at the start of each UpdateMarkerJudge.
    /// </summary>
    public bool _gotFinishNotePerformed;
    /// <summary>
    /// StartStage replaces this with a fresh inactive OtoDummyMarker, destroying the previous
    /// dummy. It is passed to StageState with every judgement.
    /// </summary>
    public OtoMarker2 LastPerformedMarker = null;
    /// <summary>
    /// Holds one entry per stage-set lane, each starting at 1.0, and is passed with every touch to
    /// Stage.InputTargetMarker.
    /// </summary>
    public Dictionary<int,float> mostEmergentyDistances;

    public OtoGame()
    {
    }

	public OtoStage Stage { get; protected set; }

    public OtoStageConf Conf { get; protected set; }

    public OtoGameParameters Params { get; protected set; }
    public OtoBeatClock beatClock { get; protected set; }
    /// <summary>
    /// Returns the first lane's timeline, or null until MakeTimeLine has added one.
    /// </summary>
    public OtoTimeline timeline
    {
        get
        {
            return timelineSub != null && timelineSub.Count > 0 ? timelineSub[0] : null;
        }
    }

	public OtoSkillManager _skillManager { get; protected set; }
    public OtoGameContext Context
    {
        get { return c;}
    }
    private bool isReservedTapSound;
    private ObscuredInt dispIncrementScore;
    private bool isForcePerfect;
    private bool isConcludeEnd;

    public  bool isMarkerJudged { get; private set; }
    private bool _isInFever;
	public OtoNoteEvent _finishNote
	{
		get { return _eventList.FinalNote; }
	}
    public bool IsInFever()
    {
        return _isInFever;
    }

	/// <summary>
	/// Stores 1 + rate, clamped from below to 1.0. For example, rate 0.15 gives 1.15, while rate
	/// -0.3 gives 1.0.
	/// </summary>
	public void SetPowerUp(float rate)
	{
		this.addExtraScore = 1.0f + rate;
        if ((float)this.addExtraScore < 1.0f)
        {
            this.addExtraScore = 1.0f;
        }
	}
    public bool isTuningMode { get; private set; }  //タイミングチューニング画面ならtrue
    /// <summary>
    /// Returns false and changes nothing when Conf or the marker manager is missing, as between
    /// InitializeStage and the first StartStage. StartStage calls it again once the manager exists.
    /// </summary>
    public bool SetTuningTapTest(bool _isTuningMode)
    {
        if (Conf != null && _markerManager != null)
        {
            isTuningMode = _isTuningMode;
            // flg is false, hiding the markers, only when both the config and this flag are in
            // tuning mode.
            bool flg = !Conf.isTuningMode || !isTuningMode;
            _markerManager.SetVisibleMarker(flg);

            return true;
        }
        return false;
    }
    public Material SpriteDefaultMaterial{get;set;}

    public bool isPlayingLeaderSkillEff{//多分リーダースキル発動演出中
        // True only while a stage exists and reports its leader-skill sequence as playing.
        get{
            if (Stage != null && Stage.isPlayingLeaderSkill)
                return true;
            else
                return false;
        } 
    }

    /// <summary>
    /// Stage側クラスを、スキル以外の部分作る(初期化部分)
    /// </summary>
    public void InitializeStage(int audiofrequency)
    {
		UnityEngine.Debug.Log("InitializeStage.Start" + Time.realtimeSinceStartup);
        // With the context cleared, the IGNORED judgement below and the per-frame methods skip
        // their context work until Run creates a new one.
        c = null;
        Stage = OtoStage.Instance;
        // SE and tap volume both take the saved SE volume option.
        Stage.Conf.SeVolume = Cache.kvsOption.musicSeVolume;
        Stage.Conf.TapVolume = Cache.kvsOption.musicSeVolume;
        Conf = Stage.Conf;

        if (_camera == null)
        {
            _camera = Camera.main;
        }

        Params = Conf.GameParams;
        _markerManager = null;
        _skillManager = null;

        cheatCheckValue = new List<ObscuredInt>();
        // A new key for each stage, so masked values from an earlier stage do not match this one.
        cheatCheckKey = UnityEngine.Random.Range(1000, 9999);

        // Training mode makes CheckForceTap return true, so notes are judged as forced taps and
        // live touches are ignored.
        isSampleMode = Conf.isTrainingMode;

        isMarkerJudged = false;
        isForcePerfect = false;
        isTapSeCalled = false;
        isTimelineFever = false;
        wasTimelineFever = false;
        wasForceTap = false;

        OtoJudge judge = new OtoJudge();
        judge.quality = OtoJudge.QUALITY.IGNORED;

        // StageState is created only when missing. Later calls keep the existing one until
        // _initializeGauges replaces it for live stages.
        if (StageState == null)
        {
            StageState = new OtoGameNormalStage(this, _createPlayer());
        }

        // c is still null here, so this IGNORED judgement yields no score and returns before
        // StageState is updated.
        CheckQuality(judge, 0, 0);
        Stage.Initialize(audiofrequency);
        // MakeTimeLine runs after Stage.Initialize because it reads the lane anchors from
        // OtoStage.Instance.StageSet.
        MakeTimeLine();
            
        Stage.UI.DisplayHitScore(false, 0, true);
        Stage.SetSkillLabel(null, null);

		OtoTools.SetParent (null, null, false);
        isTuningMode = false;
        // Holds one distance per stage-set lane, each set to 1.0.
        mostEmergentyDistances = new Dictionary<int,float>();
        int maxNumLine = (Stage.StageSet.TimelineSub.Length);
        for (int i = 0; i < maxNumLine; i++)
        {
            mostEmergentyDistances[i] = 1.0f;
        }

        _gameSe = new OtoGameSeCRI(Conf);
        _skillManager = new OtoSkillManager();
        // Training and tuning modes run with no skills, so the skill manager gets a null skill
        // list.
        if (Conf.isTrainingMode || Conf.isTuningMode)
        {
            _skillManager.Initialize(this, null);
        }
        else
        {
            _skillManager.Initialize(this, Conf.SkillList);
        }

        // With a replacement material, sprites on either listed shader are given it. Otherwise,
        // sprites on Sprites/Default have their shared material's shader switched to
        // Custom/SpritesSimple, which affects every renderer sharing that material.
        if (SpriteDefaultMaterial != null)
        {
            SpriteRenderer[] renderers = GameObject.FindObjectsOfType<SpriteRenderer>();
            foreach (SpriteRenderer rend in renderers)
            {
                if (rend.sharedMaterial.shader.name.Equals("Sprites/Default") 
                    || rend.sharedMaterial.shader.name.Equals("Custom/SpritesSimple"))
                {
                    rend.sharedMaterial = SpriteDefaultMaterial;
                }
            }
        }
        else
        {
            SpriteRenderer[] renderers = GameObject.FindObjectsOfType<SpriteRenderer>();
            foreach (SpriteRenderer rend in renderers)
            {
                if (rend.sharedMaterial.shader.name.Equals("Sprites/Default"))
                {
                    rend.sharedMaterial.shader = Shader.Find("Custom/SpritesSimple");
                }
            }
        }

        // Combined with the auto-play check, this shows the icon exactly when auto-play is on; the
        // time argument is not read.
        Stage.UI.DisplayAutoplayIcon(CheckForceTap(0) && Conf.isAutoPlayMode);
        isConcludeEnd = false;


        isReservedTapSound = false;
        // release memory
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Prepares only what scoring needs without a stage: parameters, a fresh context, a new cheat
    /// key and list, and the event list. Stage, Conf, timelines and the marker manager are left as
    /// they were.
    /// </summary>
    public void InitializeForSkip(OtoGameParameters gameParam, OtoEventList eventList, OtoStageConf config)
    {
        this.Params = gameParam;
        c = new OtoGameContext();
        cheatCheckValue = new List<ObscuredInt>();
        cheatCheckKey = UnityEngine.Random.Range(1000, 9999);
        _eventList = eventList;
        isConcludeEnd = false;
    }

    /// <summary>
    /// Creates a timeline for each configured lane that the stage set anchors. Outer lanes are 0.33
    /// wide and inner lanes 0.4, so five lanes give 0.33, 0.4, 0.4, 0.4, 0.33, and a single lane
    /// gets 0.33.
    /// </summary>
    void MakeTimeLine()
    {
        timelineSub = new List<OtoTimeline>();
        for (int i = 0; i < Conf.TimeLineSub.Length; i++)
        {
            float width = 0.4f;
            if (i == 0 || i == Conf.TimeLineSub.Length - 1)
            {
                width = 0.33f;
            }
            if (OtoStage.Instance.StageSet.TimelineSub.Length > i)
            {
                OtoTimeline timeline = _createTimeline(
                                            Conf.TimeLineSub[i],
                                            width, 
                                            OtoStage.Instance.StageSet.TimelineSub[i]
                                       );

                timelineSub.Add(timeline);
            }
        }
    }

	/// <summary>
	/// Builds one lane on its anchor from the morphed shape, passes 50 to CreateTimeLine, and
	/// returns it inactive; Run activates every lane.
	/// </summary>
	protected OtoTimeline _createTimeline(GarnotiaTimelineConf _lineConf,  float width, Transform anchor)
	{
		OtoTimeline newLine = new OtoTimeline();
        // The expanded shape is cached on the lane config, so later stages reuse it instead of
        // extracting it again.
        if (_lineConf.ExpandedShape.curves == null)
        {
            _lineConf.ExpandedShape = OtoJsonContainer.ExtractTimelineShape(_lineConf.Shape);
        }
        bool useColorGradation = false;
        LorviRa.OtoMorphingCurve shape = OtoTimelineShape.MorphingTimeline(_lineConf, Conf.TimelineColor, useColorGradation);

		newLine.CreateInitial(anchor, _lineConf, width);
		newLine.CreateTimeLine(shape, 50);
		newLine.Debug();

        newLine._gameObject.SetActive(false);//timeline

		return newLine;
	}

    /// <summary>
    /// 終了前
    /// </summary>
    public void DestroyStage()
    {
        // Dereferences the marker manager, stage and sound player without checks, so it needs a
        // completed InitializeStage and a first StartStage.
        _markerManager.Destroy();
        _markerManager = null;
        _skillManager = null;

        Stage.Destroy();
        Stage = null;
        // The singleton is reset after Destroy, so the next InitializeStage gets a fresh
        // OtoStage.Instance.
        OtoStage.ResetStage();

        Params = null;
        
        if(Conf != null){
            Conf.ResetValues();
            Conf = null;
        }
        c = null;

        _gameSe.DeleteSe();
        _gameSe = null;
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// On the first start, this builds a new marker manager, destroying any leftover one, and that
    /// manager also loads the event list. Later starts rewind each timeline, swap in the event
    /// list, pre-process it and reset the existing manager. Either way, max combo, marker
    /// visibility and the dummy marker are then refreshed.
    /// </summary>
    public void StartStage(OtoBeatClock newBeatClock, OtoEventList eventList, int numExpectedOnlineNotes, bool isFirst = false)
    {
        beatClock = newBeatClock;
        if (isFirst)
        {
            if (_markerManager != null)
            {
                //Destroyされてなかったので上書きではなくDestroyしてから作り直す
                _markerManager.Destroy();
            }
			MakeMarkerManager(eventList, numExpectedOnlineNotes);
        }
        else
        {

            foreach (OtoTimeline line in timelineSub)
            {
                line.RestartData();//timeline
            }
            _eventList = eventList;
            _eventList.ProcessPrePeriodEvent(_markerManager);
            _markerManager.ResetMarkerManager();
        }
        // Max combo equals the event list's essential note count, so the full-combo ceiling
        // follows the chart.
        this.Params.SetMaxCombo(_eventList.NumEssentialNotes);
       
        // Re-applies marker visibility now that a marker manager exists; before StartStage this
        // call returns false.
        SetTuningTapTest(this.isTuningMode);
        if (LastPerformedMarker != null && LastPerformedMarker is OtoDummyMarker)
        {
            GameObject.Destroy(LastPerformedMarker.gameObject);
        }
        LastPerformedMarker = new GameObject("dummy").AddComponent<OtoDummyMarker>();
        LastPerformedMarker.gameObject.SetActive(false);

        // Drops any pending hit-score display, so nothing from a previous run is shown.
        dispIncrementScore = 0;

		Stage.CharactorActivate (true);
    }

    public void RestartGame( OtoEventList eventList, OtoGameContext context = null){
        _eventList =  eventList;
    }

    /// <summary>
    /// Creates a manager bound to the main timeline and the initial tempo. It pools 5 timing
    /// markers, numExpectedOnlineNotes normal markers, and half that many long and jump markers by
    /// integer division, so 7 expected notes give 3 of each.
    /// </summary>
    public void MakeMarkerManager(OtoEventList eventList, int numExpectedOnlineNotes)
    {
        OtoMarkerManager markerManager = new OtoMarkerManager();
        markerManager = new OtoMarkerManager();

        markerManager.InitMarkerManager(this, timeline, eventList.InitialTempo, Conf.NormalMarker.GetComponent<OtoPinpointNoteMarker>(), Conf.LongMarker.GetComponent<OtoLongMarker>(), Conf.TimingLineMarker, 1);
        markerManager.CreateMarker(Conf.TimingMarker, 5, Conf.NormalMarker, numExpectedOnlineNotes,
                    Conf.LongMarker, numExpectedOnlineNotes / 2,
                    Conf.jumpMarker, numExpectedOnlineNotes / 2);

        _eventList = eventList;
        _markerManager = markerManager;

        // Pre-period events are processed as soon as the manager exists, before Run spawns the
        // first window.
        _eventList.ProcessPrePeriodEvent(_markerManager);
        // The animator speed follows the tempo at time 0.
        Stage.InitAnimatorSpeed (eventList.Tempo (0));
    }
    /// <summary>
    /// A null context starts a fresh run with a new, reset context; otherwise the given context is
    /// resumed. Gauges are then rebuilt, lanes and target markers are shown, and events in the
    /// first look-ahead window are processed at time 0 so markers are on screen when play begins.
    /// </summary>
    public void Run(OtoGameContext context)
    {
		bool isFirst = (context == null);
        //ここで、コンテキストを作成する
        if (isFirst)
        {
            context = new OtoGameContext();
            c = context;
            c.ResetContext();
        }
        else
        {
            c = context;
        }
        // Reuses StageState's players when present; otherwise it builds fresh ones from Conf.
        var players = (StageState != null) ? StageState.Player : _createPlayer();

        _initializeGauges(players);
        _initializeStageParamater();

        foreach (OtoTimeline line in timelineSub)
        {
            line._gameObject.SetActive(true);//timeline
        }
        foreach (OtoTargetMarker targetMarker in Stage.TargetMarkerSub)
        {
            targetMarker.gameObject.SetActive(true);
        }

        // ファストフォワード
        _onlindeDuraiton = (int) _eventList.InitialTempo.Beats2Samples(this.timeline.OnlineDurationInBeats);
        _eventList.ProcessEvent(0, _onlindeDuraiton, this.timelineSub, _markerManager);
		_markerManager.AddMarker(new OtoDummyEvent(-1), 0, 0);
    }

 

    /// <summary>
    /// パッシブスキル発動状況をチェックし、演出を行います。
    /// リーダースキル発動時にtrueを返す
    /// </summary>
    public bool EffectPassiveSkill()
    {
        return _skillManager.CheckPassiveSkill();
    }


    public void StartCountdown(int countZeroTime, int countdownFrom = 3, int countdownTo = 0)
    {
        
    }

    /// <summary>
    /// Clears the lost and won flags and rebuilds StageState from the current players, while score
    /// and combo in the context are kept.
    /// </summary>
    public void ContinueStage()
    {
        c.IsLost = false;
        c.IsWon = false;
        
        _initializeGauges(StageState.Player);
    }

    public void AcceptDefeat()
    {
        // The next UpdateGameState sees IsOver turn on and marks the context finished.
        c.IsOver = true;
    }

    public void ConcludeStage(OtoStageResult result) 
    {
        // Master means a run that was not given up and had no GOOD judgements. A given-up run is
        // never a full combo.
        bool IsMaster = false;
        if(!result.StageGivenUp)
        {
            result.IsFullCombo = c.IsFullCombo;
            if(c.NumGoodPerformance == 0)
            {
                IsMaster = true;
            }
        } else
        {
            result.IsFullCombo = false;
        }
        result.isAutoPlayMode = Conf.isAutoPlayMode;

        // Result skills see the score before bonuses, and their bonus is added to Score. The
        // full-combo and master bonuses go only into bonusScore, not into Score.
        var bonusScore = _skillManager.FactorResultSkill(c.Score, result.IsFullCombo, IsMaster);
        c.Score += bonusScore;
        c.bonusScore = bonusScore;

        if (result.IsFullCombo)
        {
            c.bonusScore += Params.FullComboBonus;
            // The master bonus needs both a full combo and zero GOOD judgements.
            if (c.NumGoodPerformance == 0)
            {
                c.bonusScore += Params.MasterComboBonus;
            }
        }

        result.ScoreBase = c.flatScore;
        result.BonusScoreByEventSkill = 0;
        result.AddScore = c.addScore;
        result.ResultAddScore = c.bonusScore;

        AppDebug.Log("C:Score=" + c.Score + ", add=" + c.addScore + ", bonus=" + c.bonusScore+ ", flat=" + c.flatScore, "Develop");
        AppDebug.Log("R:Score=" + result.Score + ", add=" + result.AddScoreSum+ ", bonus=" + result.BonusScoreByEventSkill+ ", flat=" + result.ScoreBase, "Develop");
        
        // Passes the masked increment log and its key, so the result can compare them against its
        // score.
        result.CheckCheatData(cheatCheckKey, cheatCheckValue);
        result.SetComboData(c);
        result.SetItemData(c);
        result.NumEssentialNotes = _eventList.NumEssentialNotes;

        //ランク計算
        if(result.Score >= Conf.needScoreSSS)
        {
            result.resultGrade = LIVE_RANK.SSS;
        }
        else if(result.Score >= Conf.needScoreSS)
        {
            result.resultGrade = LIVE_RANK.SS;
        }
        else if(result.Score >= Conf.needScoreS)
        {
            result.resultGrade = LIVE_RANK.S;
        }
        else if(result.Score >= Conf.needScoreA)
        {
            result.resultGrade = LIVE_RANK.A;
        }
        else if(result.Score >= Conf.needScoreB)
        {
            result.resultGrade = LIVE_RANK.B;
        }
        else
        {
            result.resultGrade = LIVE_RANK.C;
        }
        if (Stage != null) Stage.EndGame(result.resultGrade);
       

        //ゲームが中断されたらSetupのリセットもする
        if(result.StageGivenUp){
            MusicBreakData.instance.Reset();
        }else{
            // ブレイク理由設定(正常に終了した為、GAME_END状態で遷移する)
            MusicBreakData.instance.stageResultInfo = result;
            MusicBreakData.instance.breakState = MusicBreakData.BREAK_STATE.GAME_END;
        }
        
        // From here on, AddScore stops logging cheat-check values and UpdateGameState stops
        // judging markers.
        isConcludeEnd = true;
    }

    /// <summary>
    /// Updates the combo and judgement counters, then returns soul × BaseScoreFactor × quality
    /// factor × combo factor, truncated. GOOD and better extend the combo, while BAD and MISS reset
    /// it and end the full combo. Flick-press, out-of-range, ignored and unknown qualities return 0
    /// with the combo untouched. For example, soul 1000, base factor 0.5, quality factor 1.0 and
    /// combo factor 1.1 give 550. Without a context the result is 0.
    /// </summary>
    protected ObscuredInt _plainReward(OtoChar player, OtoJudge judge, PARAM_ATTRIBUTE markerAttrib,  bool isInFever, bool isPlaySound = true)
    {

        ObscuredFloat factor = 1.0f;
        ObscuredBool isPerfectProgress = false;

        if (c == null) {
            return 0;
        }

        int comboCntPrev = (int)c.ComboCount;
        switch (judge.quality)
        {
        case OtoJudge.QUALITY.JUST_PERFECT:
            // from now on is Perfect's actions.
            c.ComboCount += 1;
            c.NumJustPerfectPerformance++;

            isPerfectProgress = true;
            break;
        case OtoJudge.QUALITY.PERFECT:
            // from now on is Perfect's actions.
            c.ComboCount += 1;
            c.NumPerfectPerformance++;

            isPerfectProgress = true;
            break;
        case OtoJudge.QUALITY.GREAT:
            c.ComboCount += 1;
            c.NumGreatPerformance++;

            isPerfectProgress = true;
            break;
        case OtoJudge.QUALITY.GOOD:
            // from now on is comboed Good's actions
            c.ComboCount += 1;
            c.NumGoodPerformance++;
            isPerfectProgress = true;
            break;
        case OtoJudge.QUALITY.BAD:
            c.ComboCount = 0;
            c.NumBadPerformance += 1;
            isPerfectProgress = false;
            break;
        case OtoJudge.QUALITY.MISS:
            c.ComboCount = 0;
            c.NumMissed += 1;
            isPerfectProgress = false;
            break;
        case OtoJudge.QUALITY.FLICK_PRESS:
        case OtoJudge.QUALITY.OUT_OF_RANGE:
            isPerfectProgress = true;
            return 0;
        case OtoJudge.QUALITY.IGNORED:
            isPerfectProgress = true;
            c.NumIgnored++;
            // Tap progress.
            return 0;
        default:
            return 0;
        }

        ObscuredInt soul = (ObscuredInt)player.GetSoul(Conf.scoreRate);

        // Skills get the change in combo: +1 for a hit, or -30 when a combo of 30 is reset.
        _skillManager.AddSkillComboCount((int)c.ComboCount - comboCntPrev);

        factor = (ObscuredFloat)Params.GetFactor(judge.quality, isInFever);

        // Once a BAD or MISS clears IsFullCombo, it stays false for the rest of the run.
        c.IsFullCombo = c.IsFullCombo && isPerfectProgress;

        // Flick judgements multiply the quality factor by 1.2.
        if(judge.performedType == OtoTimeSpan.PERFORM_TYPE.FLICK)
        {
            factor = (ObscuredFloat)((float)factor * 1.2f); //cue + cue
        }
        
        //comboCalc
        ObscuredFloat comcbo = Params.ComboAddScoreFactor((int)c.ComboCount);
        // Auto-play ignores the combo factor.
        if (Conf.isAutoPlayMode)
        {
            comcbo = 1.0f;
        }
        ObscuredInt plainScore = (ObscuredInt)(int)((soul * Params.BaseScoreFactor * factor * comcbo)); 

		return plainScore;

    }
	/// <summary>
	/// Turns the base score into the increment: base × addExtraScore × flick bonus, truncated, plus
	/// the held-back reserve and any score-up skill amount. A zero base returns 0 early, so skills,
	/// reserve and max combo are skipped then. For example, base 500, multiplier 1.1 and flick
	/// bonus 1.0 give 550 before skills.
	/// </summary>
	public int Reward(OtoChar player, int lilneNum, OtoJudge judge, PARAM_ATTRIBUTE attribute, bool inFever)
    {
        OtoJudge.QUALITY judgement = judge.quality; // perfect / good / bad / msitoss
        ObscuredInt plainScore = _plainReward(player, judge, attribute, inFever);
        if (plainScore == 0)
        {
            return 0;
        }
        ObscuredFloat flickBonus = 1.0f;
        switch (judgement)
        {
            case OtoJudge.QUALITY.GREAT:
            case OtoJudge.QUALITY.PERFECT:
            case OtoJudge.QUALITY.JUST_PERFECT:
                _skillManager.AddSkillPerfectCount(1);
                flickBonus = judge.flickBonus;
                // In fever, a flick bonus above 1 is raised by a factor of 1.0417, so 1.2 becomes
                // about 1.25.
                if(_isInFever && (float)flickBonus > 1.0f)
                {
                    flickBonus = (ObscuredFloat)((float)flickBonus * 1.0417f);
                }
                break;
            default:
                break;
        }

        ObscuredInt bonusScore = (int)(plainScore * (float)this.addExtraScore * (float)flickBonus);

        ObscuredInt skillAdd = 0;
        
        skillAdd = _skillManager.CheckScoreUpSkill(bonusScore, c.ComboCount, judgement, lilneNum);

        ObscuredInt incrementScore = bonusScore + reserveScore + skillAdd;
        reserveScore = 0;

        // The base score and the increment are kept apart so the context can split flat score from
        // added score.
        AddScore(plainScore, incrementScore);

        if (c.ComboCount > c.MaxComboCount)
        {
            c.MaxComboCount = c.ComboCount;
        }

        return incrementScore;
    }

    /// <summary>
    /// flatScore collects base scores, Score collects increments capped at ScoreMax, and addScore
    /// collects the difference. For example, base 500 with increment 550 adds 50 to addScore, and a
    /// skill call with base 0 puts the whole amount into addScore.
    /// </summary>
    private void AddScore(ObscuredInt plainScore, ObscuredInt incrementScore)
    {
        c.flatScore += plainScore;
        c.Score += incrementScore;
        c.addScore += incrementScore - plainScore;
        if (c.Score >= Params.ScoreMax) {
            c.Score = Params.ScoreMax;
        }

        if (!isConcludeEnd)
        {
            // Each logged increment is XOR-masked with this stage's key rather than stored as is.
            ObscuredInt set = incrementScore ^ cheatCheckKey;
            cheatCheckValue.Add(set);
        }

        // Collected until UpdateAppearance shows it and zeroes it, so several hits in one frame
        // appear as one number.
        dispIncrementScore += incrementScore;
        
    }

    /// <summary>
    /// Only GOOD and better collect the item. Its index is appended, and the stage gets the lane
    /// and the new item count.
    /// </summary>
    public void GetLivetem(OtoJudge.QUALITY quality, int line, int itemIndex)
    {
        switch (quality)
        {
            case OtoJudge.QUALITY.GOOD:
            case OtoJudge.QUALITY.GREAT:
            case OtoJudge.QUALITY.PERFECT:
            case OtoJudge.QUALITY.JUST_PERFECT:
                c.getItemList.Add(itemIndex);
                if (Stage != null)
                {
                    Stage.GetItemEvent(line , c.getItemList.Count);
                }
                
                break;
            default:
                break;
        }
    }
	/// <summary>
	/// Counts event items for GOOD and better judgements only, then reports the lane and the new
	/// count to the stage.
	/// </summary>
	public void GetEventLiveItem(OtoJudge.QUALITY quality, int line)
    {
        switch (quality)
        {
            case OtoJudge.QUALITY.GOOD:
            case OtoJudge.QUALITY.GREAT:
            case OtoJudge.QUALITY.PERFECT:
            case OtoJudge.QUALITY.JUST_PERFECT:
                c.getEventItemCount++;
                if (Stage != null)
                {
                    Stage.GetEventItemEvent(line , c.getEventItemCount);
                }
                break;
            default:
                break;
        }
    }


	/// <summary>
	/// Runs the logic step for one frame. Touches update the target markers first, even without a
	/// context. Then input is sampled for this time, character state advances, events in the
	/// look-ahead window are processed, and markers are judged unless the stage has concluded.
	/// </summary>
	public void UpdateGameState(int time)
	{
        UpdateTargetMarker(time);
        if (c == null) {
            return;
        }
        if (screenPosZ == float.MinValue) {
            screenPosZ = Stage.TargetMarker.transform.position.z - _camera.transform.position.z;
        }
		bool wasWonFlag = c.IsWon;
		bool wasLostFlag = c.IsLost;
        bool wasOverFlag = c.IsOver;
        lineInput = OtoInputPort.Instance.In(time);
        IsPerformingLongMarker = false;
        PerformingLongMarkerVolume = 0.0f;
        StageState.UpdateCharaState(time);
        
        _eventList.ProcessEvent(time, _onlindeDuraiton, this.timelineSub, _markerManager);

        // Finishes only when the event list is done and no marker remains in the pool, so the last
        // notes can still be judged.
        if (_eventList.IsFinished && !_markerManager.isMarkerInPool)
        {
            c.IsFinished = true;
        }

        if (!this.isConcludeEnd)
        {
            UpdateMarkerJudge(time, lineInput);
            _skillManager.UpdateSkillInfomation(time);
        }

        if (!wasWonFlag && c.IsWon)
        {
        }
        else if (!wasLostFlag && c.IsLost)
        {
        }
        else if (!wasOverFlag && c.IsOver)
        {
            c.IsFinished = true;
        }
    }

	/// <summary>
	/// True in training or auto-play mode; otherwise it returns isForcePerfect, which
	/// InitializeStage clears. The time argument is not read.
	/// </summary>
	private bool CheckForceTap(int time)
    {
        if (isSampleMode)
        {
            return true;
        }
        if (Conf.isAutoPlayMode)
        {
            return true;
        }
        return isForcePerfect;
    }
    
	// Tap, tap, tap, tap...
    private void UpdateTargetMarker(int time)
    {
        if (Stage == null)
        {
            return;
        }
        if (screenPosZ == float.MinValue) {
            screenPosZ = Stage.TargetMarker.transform.position.z - _camera.transform.position.z;
        }
        // Record modifications of input TargetMarker.
        Stage.PreInputTargetMarker();
        
        bool isForceTap = CheckForceTap(time);
        if (!isForceTap)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
                {
                    Vector3 screenPos = touch.position;
                    // Uses the cached camera-to-marker depth, so touches map onto the target
                    // marker's plane.
                    screenPos.z = this.screenPosZ;
                    Vector3 position = _camera.ScreenToWorldPoint(screenPos);
                    Stage.InputTargetMarker(position, touch.phase == TouchPhase.Began,this.mostEmergentyDistances); // announce global marker about this touch
                }
            }
        }
        // The autoplay icon is refreshed only when the force-tap state flips.
        if (wasForceTap != isForceTap)
        {
            Stage.UI.DisplayAutoplayIcon(isForceTap && Conf.isAutoPlayMode);
            wasForceTap = isForceTap;
        }

        // End of record. Commit changes.
        Stage.LateInputTargetMarker();
    }

    /// <summary>
    /// Gets one judgement per input lane, and index i serves as the lane for both input and
    /// StageState.Player. In normal play, each judgement is scored, and in the config's tuning
    /// mode, hit judgements also sound. With the tuning tap test on, judgements are not scored;
    /// instead, a press near the last expected time sets the timing value.
    /// </summary>
    private void UpdateMarkerJudge(int time, OtoInput[] input)
    {
        _gotFinishNotePerformed = false;
        OtoJudge[] judges = _markerManager.Perform(time, timelineSub.Count, _isInFever, input, Conf, CheckForceTap(time));

        for (int i = 0; i < judges.Length; i++)
        {
            OtoJudge judge = judges[i];
            if (!isTuningMode)
            {
                CheckQuality(judge, i, time);
                if (Conf.isTuningMode)
                {
                    switch (judge.quality)
                    {
                        case OtoJudge.QUALITY.BAD:
                        case OtoJudge.QUALITY.GOOD:
                        case OtoJudge.QUALITY.GREAT:
                        case OtoJudge.QUALITY.PERFECT:
                        case OtoJudge.QUALITY.JUST_PERFECT:
                            PlayMarkerSound(judge.quality, input[i].Type);
                            break;
                    }
                }
            }
            else
            {
                if (judge.hasExpectedTime)
                {
                    tuningLastExpectedTime = judge.expectedTime;
                }
                if (input[i].Type == OtoInput.TYPE.PRESS)
                {
                    int diff = time - tuningLastExpectedTime;
                    // The two ranges together accept any press whose diff lies between
                    // -tuningCheckTargetDelay and +tuningCheckTargetDelay samples.
                    if ((0 <= diff && diff <= tuningCheckTargetDelay) || (0 >= diff && diff >= -tuningCheckTargetDelay))
                    {
                        float diffSamples = diff;
                        // Timing is markerTiming + diff/48000 − adjustTimingValue, clamped to
                        // −0.5..0.5. With markerTiming 0 and diff 4800, the result is 0.1 − 0.072
                        // = 0.028.
                        float timing = MusicOptionData.markerTiming + diffSamples / 48000.0f;
                        timing -= adjustTimingValue;
                        if (timing <= -0.5f)
                        {
                            timing = -0.5f;
                        }
                        else if (timing > 0.5f)
                        {
                            timing = 0.5f;
                        }
                        Stage.UI.SetTimingValue(timing);
                        // Int32.MaxValue pushes later diffs far negative, so a second press is
                        // ignored until a new expected time arrives.
                        tuningLastExpectedTime = Int32.MaxValue;
                        Stage.UI.TuningTapButtonPushed();
                        PlayMarkerSound(OtoJudge.QUALITY.GREAT, OtoInput.TYPE.PRESS);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scores the judgement first. Any judgement other than flick-press, out-of-range or ignored
    /// then sets isMarkerJudged and cancels a reserved tap sound. With a context, StageState is
    /// updated and its won and lost flags copied. The line index must exist in StageState.Player.
    /// </summary>
    private void CheckQuality(OtoJudge judge, int line, int time)
    {
        OtoJudge.QUALITY judgement = judge.quality; // perfect / good / bad / msitoss
        Reward(StageState.Player[line], line, judge, this.GetNowAttribute(), _isInFever);
        switch (judgement)
        {
            case OtoJudge.QUALITY.FLICK_PRESS:
            case OtoJudge.QUALITY.OUT_OF_RANGE:
            case OtoJudge.QUALITY.IGNORED:
                break;
            default:
                isMarkerJudged = true;
                isReservedTapSound = false;
                break;
        }

        if (c == null) {
            return;
        }
        StageState.UpdateGameState(line ,_isInFever, judgement, LastPerformedMarker, time);

        c.IsLost = StageState.IsLost;
        c.IsWon = StageState.IsWon;
    }
    

    /// <summary>
    /// Plays the skill SE, shows the start-skill or normal skill label, starts the skill motion,
    /// and plays the deck member's leader-skill or normal-skill voice.
    /// </summary>
    public void ReserveSkillEffect(MstSkillData skill, Action<MstSkillData> addSkillAction = null, bool isStartSkills = false)
    {
        _gameSe.PlaySe(OtoGameSe.SE_TYPE.SKILL_FIRE, Conf.TapVolume);
        if (isStartSkills)
        {
            Stage.SetStartSkillLabel(skill, addSkillAction);
        }
        else
        {
            Stage.SetSkillLabel(skill, addSkillAction);
        }
        Stage.StartSkillMotion(skill);

        if (skill.isCenterSkill)
        {
            _gameSe.PlayVoice(StageState.GetPlayerOne(skill.deckIndex), OtoGameSe.VOICE_TYPE.LEADER_SKILL);
        }
        else
        {
            _gameSe.PlayVoice(StageState.GetPlayerOne(skill.deckIndex), OtoGameSe.VOICE_TYPE.NORMAL_SKILL);
        }
    }

    /// <summary>
    /// スキルエフェクトを最初に呼ぶメソッドです。
    /// スキルエフェクトに必要な実処理を主にここで行ってください。
    /// effectData自体のスキルエフェクトの起動判定は呼び出す前に行なう想定ですので、ここではやりません。
    /// </summary>
    /// <param name="effect"></param>
    public void EmitSkillEffect(EffectData effect)
    {
        switch (effect.effectType)
        {
			case MstSkillData.EFFECT_TYPE.JUDGE_WIDE:
				// Passes +1 here, and EndSkillEffect passes -1 for the same ranges, so emit and
				// end calls must pair to restore the judge size.
				_markerManager.SetJudgeSizeWide(1, effect.targetRangeIndexs);
                Stage.EmitJudmentPowSkillEffect(_markerManager.nowTargetSizeList, effect.targetRangeIndexs);
				break;
			case MstSkillData.EFFECT_TYPE.JUDGE_NARROW_AND_SCORE_UP:
				_markerManager.SetJudgeSizeNarrow(1, effect.targetRangeIndexs);
                Stage.EmitJudmentPowSkillEffect(_markerManager.nowTargetSizeList, effect.targetRangeIndexs);
				break;
			case MstSkillData.EFFECT_TYPE.BRAVE_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.YELLOW, effect, true);
				break;
			case MstSkillData.EFFECT_TYPE.LOVE_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.RED, effect, true);
				break;
			case MstSkillData.EFFECT_TYPE.COOL_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.BLUE, effect, true);
				break;
			// Raises soul for all three attributes with the same effect; EndSkillEffect lowers all
			// three again.
			case MstSkillData.EFFECT_TYPE.ALL_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.BLUE, effect, true);
				StageState.ChangeSoul (PARAM_ATTRIBUTE.RED, effect, true);
				StageState.ChangeSoul (PARAM_ATTRIBUTE.YELLOW, effect, true);
				break;
			case MstSkillData.EFFECT_TYPE.JUDGE_CHANGE:
			case MstSkillData.EFFECT_TYPE.COMBO_CONTINUE:
				Stage.UI.EmitJudgeChangeSkillEffect();
				break;
			case MstSkillData.EFFECT_TYPE.ADD_SCORE:
				// Only momentary ADD_SCORE adds effectValue2 directly, as added score with no base
				// score. Other finish types only show the effects.
				if (effect.finishType == MstSkillData.FINISH_TYPE.MOMENTARY) {
					this.AddScore (0, (int)effect.effectValue2);
				}
				Stage.UI.EmitScoreUpSkillEffect();
                Stage.UI.FlashScoreSubLight(_isInFever);
                Stage.UI.HitScoreAddSkillEffect();
				break;
        }
    }

    public void CheckTargetMarkerFade(int time, EffectData effect)
    {
    }

    /// <summary>
    /// スキルエフェクトの終了時に呼ぶメソッドです。
    /// スキルエフェクトに必要な終了処理を主にここで行ってください。
    /// finishConditionに::Timeを指定している場合は基本的に処理を行わないです。
    /// </summary>
    /// <param name="effect"></param>
    public void EndSkillEffect(EffectData effect)
    {
        // Undoes only judge size and soul changes. JUDGE_CHANGE, COMBO_CONTINUE and ADD_SCORE
        // leave nothing to undo here.
        switch (effect.effectType)
        {
			case MstSkillData.EFFECT_TYPE.JUDGE_WIDE:
				_markerManager.SetJudgeSizeWide(-1, effect.targetRangeIndexs);
                Stage.EmitJudmentPowSkillEffect(_markerManager.nowTargetSizeList, effect.targetRangeIndexs);
				break;
			case MstSkillData.EFFECT_TYPE.JUDGE_NARROW_AND_SCORE_UP:
				_markerManager.SetJudgeSizeNarrow(-1, effect.targetRangeIndexs);
                Stage.EmitJudmentPowSkillEffect(_markerManager.nowTargetSizeList, effect.targetRangeIndexs);
				break;
			case MstSkillData.EFFECT_TYPE.ALL_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.RED, effect, false);
				StageState.ChangeSoul (PARAM_ATTRIBUTE.YELLOW, effect, false);
				StageState.ChangeSoul (PARAM_ATTRIBUTE.BLUE, effect, false);
				break;
			case MstSkillData.EFFECT_TYPE.COOL_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.BLUE, effect, false);
				break;
			case MstSkillData.EFFECT_TYPE.LOVE_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.RED, effect, false);
				break;
			case MstSkillData.EFFECT_TYPE.BRAVE_POWER_UP:
				StageState.ChangeSoul (PARAM_ATTRIBUTE.YELLOW, effect, false);
				break;
		}
    }

    /// <summary>
    /// Fever as reported by the event list now and on the previous call. _isInFever follows only
    /// when the reported fever changes.
    /// </summary>
    private bool isTimelineFever;
    private bool wasTimelineFever;
    /// <summary>
    /// Runs presentation for one frame. It plays a reserved tap sound, follows event-list fever
    /// when fever mode is on, refreshes online markers, the stage, the combo effect and, while
    /// playing, the skill icons. It then shows the collected hit score, toggles fever lighting on
    /// changes, and drives the long-marker sound and voices.
    /// </summary>
    public void UpdateAppearance(int time, int runnerState)
    {
        PlayTapSound();

        if (c == null) {
            return;
        }


        if (Conf.isUseFeverMode)
        {
            isTimelineFever = _eventList.IsInFever(time);
            if (isTimelineFever != wasTimelineFever)
            {
                _isInFever = isTimelineFever;
                wasTimelineFever = isTimelineFever;
            }
        }

        _markerManager.UpdateOnlineMarkers(time);

        this.Stage.UpdateStage(time, c);

		this.Stage.UpdateComboBonusEffect(Params.ComboAddScoreGrade((int)c.ComboCount));
        if (runnerState == OtoGameRunner.Instance.StatePlaying)
        {
            this.Stage.UpdateSkillIcon(time, this._skillManager.performingEffects);
        }

        // Outside tuning mode, the collected increment is shown once and then zeroed, together
        // with the grade gauge.
        if (!Conf.isTuningMode && (int)dispIncrementScore > 0)
        {
            Stage.UI.DisplayHitScore(IsInFever(), dispIncrementScore, false);
            Stage.UI.UpdateGradeGauge((int)c.Score);
            dispIncrementScore = 0;
        }
        Stage.UI.UpdateGradeAnimation();

        if (_wasInFever != _isInFever)
        {
            Stage.UI.SetFefverScoreSubLight(_isInFever); 
        }

        bool isFeverEnd = _eventList.IsFeverStopTime(time);
        if (_wasFeverEnd != isFeverEnd)
        {
            _wasFeverEnd = isFeverEnd;
        }

        // When the event list finishes, the fever light and the score skill effect are turned off.
        if (_eventList.IsFinished)
        {
            Stage.UI.SetFefverScoreSubLight(false);
            Stage.UI.HitScoreEndSkillEffect();
        }
        _wasInFever = _isInFever;
        PlayLongMarkerSound(IsPerformingLongMarker);
        UpdateVoiceState();
    }
    public void UpdateVoiceState()
    {
        if (_gameSe != null)
        {
            _gameSe.UpdateGameSe();
        }
    }

    protected OtoSkillGauge _createSkillGauge()
    {
        // Creates a gauge with a maximum of 100 and resets it before returning.
        int numMax = 100;
        OtoSkillGauge skillGauge = new OtoSkillGauge(numMax);
        skillGauge.Reset();
        return skillGauge;
    }

    /// <summary>
    /// Creates a new OtoChar per configured character and fills it with CopyData, in Conf order, so
    /// indices match lanes and deck positions.
    /// </summary>
    protected List<OtoChar> _createPlayer()
    {
        List<OtoChar> result = new List<OtoChar>();
        for (int i = 0; i < Conf.CharPlayer.Count; i++)
        {
            OtoChar outChar = ScriptableObject.CreateInstance<OtoChar>();
            outChar.CopyData(Conf.CharPlayer[i]);
            result.Add(outChar);
        }
        return result;
    }

    protected void _initializeGauges(List<OtoChar> player)
    {
        
        // Only live stages rebuild StageState; other stages keep the existing one.
        if (Stage.IsLive)
        {
            _initializeLiveStageGauge(player);
		}
    }

    protected void _initializeLiveStageGauge(List<OtoChar> player)
    {
        StageState = new OtoGameNormalStage(this, player);
    }

    protected void _initializeStageParamater()
    {
    }

    /// <summary>
    /// Returns NONE until a marker manager exists.
    /// </summary>
    public PARAM_ATTRIBUTE GetNowAttribute()
    {
        if (_markerManager != null)
        {
            return _markerManager.nowAttribute;
        }
        return PARAM_ATTRIBUTE.NONE;
    }

    public void PlayLongMarkerAwakeSound()
    {
    }

    /// <summary>
    /// Plays at most one reserved tap SE per frame. CheckQuality clears the reservation when a
    /// marker is judged.
    /// </summary>
    void PlayTapSound()
    {
        if (isReservedTapSound )
        {
            _gameSe.PlaySe(OtoGameSe.SE_TYPE.TAP, Conf.TapVolume);
            isReservedTapSound = false;

        }
    }

    /// <summary>
    /// Outside the playing state, the long-marker sound is stopped at volume 0.
    /// </summary>
    public void PlayLongMarkerSound(bool playFlg)
    {   
        if(OtoGameRunner.Instance.State == OtoGameRunner.Instance.StatePlaying)
        {
            _gameSe.PlayLongMarkerSound(playFlg, Conf.TapVolume * this.PerformingLongMarkerVolume);
        }
        else
        {
            _gameSe.PlayLongMarkerSound(false, 0.0f);
        }
    }

    public void PlaySkillFireSe()
    {
        _gameSe.PlaySe(OtoGameSe.SE_TYPE.SKILL_FIRE, Conf.TapVolume);
    }

    bool isSampleMode;
    bool isTapSeCalled;

    public void PlayMarkerSound(OtoJudge.QUALITY quality, OtoInput.TYPE inputType)
    {
        // Plays only while isTapSeCalled is false; InitializeStage and TapEnd clear it.
        if (!isTapSeCalled)
        {
            _gameSe.PlayTapSe(quality ,Conf.TapVolume);
        }
        
    }

    /// <summary>
    /// Tuning mode never reserves a tap sound.
    /// </summary>
    public void ReserveTapSound()
    {
        if (!this.Conf.isTuningMode)
        {
            this.isReservedTapSound = true;
        }
    }

    public void PlaySound(OtoGameSe.SE_TYPE seType)
    {
        _gameSe.PlaySe(seType, this.Conf.TapVolume);
    }

    private void TapEnd()
    {
        isTapSeCalled = false;
    }

	public void PauseGame(bool pause)
    {

    }

    //スキル用-------------
    public OtoJudge.QUALITY CheckTapSkill(OtoJudge.QUALITY quality, int comboCnt, int lineNum)
    {
        return _skillManager.CheckTapSkill(quality, comboCnt, lineNum);
    }

    /// <summary>
    /// Last force-tap state seen, so the autoplay icon changes only on transitions.
    /// </summary>
    bool wasForceTap;

    private OtoInput[] lineInput;
    /// <summary>
    /// Starts at Int32.MinValue, so before any expected time is seen, presses give diffs outside
    /// the window.
    /// </summary>
    int tuningLastExpectedTime = Int32.MinValue;
    /// <summary>
    /// Subtracted from every tuning timing value before clamping.
    /// </summary>
    float adjustTimingValue = 0.072f;
    /// <summary>
    /// Window in samples on either side of the expected time within which a tuning press counts.
    /// </summary>
    const int tuningCheckTargetDelay = 48000;
}
