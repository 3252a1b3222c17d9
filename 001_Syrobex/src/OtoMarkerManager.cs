/*
 * Runs the note markers of a rhythm game: it keeps object pools per kind of marker, spawns a
 * marker for each note event, links markers that start or end together, moves them every frame and
 * grades per-line input against them. InitMarkerManager must run first. It stores the game, sizes
 * the per-line skill arrays, builds the timing windows and the judge thresholds in samples.
 * CreateMarker then builds the pools, and AddMarker takes markers from them. Each frame
 * UpdateOnlineMarkers refills _performTargetMarkers, and Perform grades only those markers through
 * DelayFromTarget3 and Judge3. For each line, Perform passes the best candidate to
 * OnMarkerTermination, which calls _onMarker2Termination and then _execMarker2Termination to play
 * effects and record results.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ZalroNix;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds mutable per-game state (pools, pairing reservations, per-line skill levels) that the
/// public methods read and change in place, so calls are expected from one game loop.
/// </summary>
public class OtoMarkerManager : IMarkerManager
{
	/// <summary>
	/// Holds four pools in the order normal, long, jump, dummy; UpdateOnlineMarkers,
	/// ResetMarkerManager and SetVisibleMarker walk every in-use marker of each.
	/// </summary>
	protected List<OtoMarker2Pool>			_marker2Pools;
	protected OtoMarker2Pool				_normalMarker2Pool; // only one
	protected OtoMarker2Pool				_jumpMarker2Pool; // only one
	protected OtoMarker2Pool				_longMarker2Pool; // only one
	protected OtoMarker2Pool				_dummyMarker2Pool; // only one
	/// <summary>
	/// Rebuilt by every UpdateOnlineMarkers call; Perform judges only the markers listed here, so a
	/// marker not yet close enough to the target cannot be hit.
	/// </summary>
	protected List<OtoNoteMarker>			_performTargetMarkers;
	/// <summary>
	/// Time windows in samples, symmetric around zero, set once by InitializeTimeSpan from marker
	/// radii at the initial tempo.
	/// </summary>
	protected OtoTimeSpan					_normalInner;
	protected OtoTimeSpan					_normalOuter;
	protected OtoTimeSpan					_targetInner;
	protected OtoTimeSpan					_targetOuter;
	/// <summary>
	/// Multipliers Judge3 applies to the target windows when a line's skill level is positive (big)
	/// or negative (small).
	/// </summary>
	protected float							_targetBigRate;
	protected float							_targetSmallRate;

	/// <summary>
	/// Replace the normal target windows in Judge3 when the input's perform type is FLICK.
	/// </summary>
	protected OtoTimeSpan					_targetInnerFlick;
	protected OtoTimeSpan					_targetOuterFlick;
	
	/// <summary>
	/// The target scales already include _performSpeedRate; the normal scales come straight from
	/// the game parameters.
	/// </summary>
	protected float							_targetOuterScale;
	protected float							_targetInnerScale;
	protected float							_normalOuterScale;
	protected float							_normalInnerScale;

	protected float							_targetOuterScaleFlick;
	protected float							_targetInnerScaleFlick;

	private const float MARKER_ADD_RANGE = 10.0f;
	protected OtoGame						_game;

	/// <summary>
	/// Equals markerSpeedBase times the square root of 1/InvMarkerSpeed; e.g. base 1 and
	/// InvMarkerSpeed 0.25 give sqrt(4) = 2, so target windows scale twice as wide.
	/// </summary>
	protected float							_performSpeedRate;
	protected bool							_isUserAttack;

	/// <summary>
	/// A marker joins the judge candidates once its preDistance is at or below this value.
	/// </summary>
	protected float						targetDistance = 0.33f;
	/// <summary>
	/// Records the time passed to the latest UpdateOnlineMarkers call.
	/// </summary>
	protected int						_prevTime;
	/// <summary>
	/// All three arrays are indexed by line. Wide and Narrow add up skill power, and SetJudgeSize
	/// reduces them to a level of -1, 0 or 1 in nowTargetSizeList, which Judge3 and Judge4 read.
	/// </summary>
	public		int[]					nowTargetSizeWideList;	// 判定ターゲットの調整用（拡大）
	public		int[]					nowTargetSizeNarrowList;	// 判定ターゲットの調整用（縮小）
	public		int[]					nowTargetSizeList;	// 判定ターゲットの調整用

	private	const int	depthBaseNormal = 5;				// キャラクターよりも下に
	private	const int	depthBaseBoss = 20;					// キャラクターよりも下に


	// 判定処理ここから
	private int							justPerfectJudgeTime;
	/// <summary>
	/// Judge thresholds in samples; they are zero until InitMarkerManager converts the second
	/// values below.
	/// </summary>
	private int							perfectJudgeTime;
	private int							greatJudgeTime;
	private int							goodJudgeTime;
	private int							badJudgeTime;
	private int							missJudgeTime;
	/// <summary>
	/// Converted with frequency: 0.033333335 s gives 1600 samples, perfect 4000, great 8000, good
	/// 12000, bad about 13600 and miss 16000.
	/// </summary>
	private float						justPerfectJudgeSec = 0.033333335f;
	private float						perfectJudgeSec = 0.083333336f;
	private float						greatJudgeSec = 0.16666667f;
	private float						goodJudgeSec = 0.25f;
	private float						badJudgeSec = 0.28333333f;
	private float 						missJudgeSec = 0.33333334f;
	/// <summary>
	/// Only Judge4 uses these: each threshold is multiplied by 1.2 when the line's skill level is
	/// positive and by 0.8 when negative.
	/// </summary>
	private const float					skillAddTimeRate = 1.2f;	// スキル判定で拡大して判定
	private const float					skillDecTimeRate = 0.8f;	// スキル判定で縮小して判定
	
	/// <summary>
	/// Becomes 1600 samples; Judge4 adds it to every threshold except MISS for LONG_RELEASE input.
	/// </summary>
	private int							longReleaseAdjustTime;		// LongノーツのReleaseのクリック判定を緩くする
	private float						longReleaseAdjustSec = 0.033333335f;
	/// <summary>
	/// Replaced from the game config in InitMarkerManager; _execMarker2Termination compares the
	/// integer value of the quality against it.
	/// </summary>
	private int							getItemBorderQuality = 3;	// Ｃ以上でアイテム取得

	/// <summary>
	/// Samples per second used to turn the judge seconds into sample counts.
	/// </summary>
	private const float							frequency = 48000.0f;
	// 判定処理ここまで

	public bool								isMarkerInPool { get; private set; }

	// 支援モード
	private bool								isSupportTapMode = false;
	/// <summary>
	/// int.MinValue means no lane has been chosen yet; SetSupportFlg picks a lane only while this
	/// is negative.
	/// </summary>
	public int									supportTapLine { get; private set; }

	// ノーツ表示
	private bool								isVisibleMarker = true;

	/// <summary>
	/// Helper transform under the timeline root; AddMarker moves it to world positions to read them
	/// back as local positions for jump markers.
	/// </summary>
	private Transform							trnCheckTimeLinePos;

	/// <summary>
	/// Per-line count of markers added since InitMarkerManager; each new marker's depth comes from
	/// it.
	/// </summary>
	private List<int>								addedNoteCount = new List<int>();

	public OtoMarkerManager()
	{
	}

	/// <summary>
	/// Clones the prefab as the pool's template and warms the pool up: it takes initialCapacity
	/// instances, parents them under the timeline root and enables them, then returns every in-use
	/// instance. It also sets isMarkerInPool, makes markers visible and clears the pairing
	/// reservations as side effects, so every pool creation resets those.
	/// </summary>
	protected OtoMarker2Pool CreateMarker2Pool(GameObject prefab, int initialCapacity, int prefillCount)
	{
		GameObject		newObject;
		newObject = prefab.CloneAs<GameObject>();

		OtoNoteMarker	onm = newObject.GetComponent<OtoNoteMarker>();
		// Only logs; the next line still uses onm, so a prefab without the component fails there.
		if (onm == null) AppDebug.LogError("the marker prefab lacks OtoMarker2 component","Develop");

		onm.SetActivate(false);

		OtoMarker2Pool	pool = new OtoMarker2Pool(onm, initialCapacity);
		pool.isForceActiate = false;

		Transform trnRoot = OtoStage.Instance.StageSet.TimelineRoot;
		// Every instance is created, parented and switched on once here so its objects exist
		// before play; the following loop hands them back to the pool.
		for (int i = 0; i < initialCapacity; ++i)
		{
			OtoNoteMarker	nm = pool.Get();
			OtoUIUtil.SetParent(nm.transform, trnRoot);
			nm.SetActivate(true);
			nm.gameObject.SetActive(true);
		}

		for ( int i = 0; i < pool.InUseObjects.Count; ++i )
		{
			OtoNoteMarker	nm = pool.InUseObjects[i];
			if (nm == null) continue;
			nm.SetActivate(false);
			pool.Put(nm);
		}

		// Set true after warm-up; UpdateOnlineMarkers recomputes it from the real in-use markers
		// each frame.
		isMarkerInPool = true;

		isVisibleMarker = true;
		// オブジェクトにセット
		SetUnActiveMarker(pool);

		// Clears reserveDoubleMarker and reserveLongMarker so a newly built pool never pairs with
		// a stale marker.
		ResetDoubleMarker();

		return pool;
	}

	// 非アクティブオブジェクトをセットし直す（でないとスライス再生時ノーツが沸く
	private void SetUnActiveMarker(OtoMarker2Pool pool)
	{
		// Does nothing for a null pool or a pool with no stored objects.
		if( pool == null 
			|| pool.InPoolObjects == null 
			|| pool.InPoolObjects.Count == 0 ) return;

		foreach( OtoNoteMarker nm in pool.InPoolObjects )
		{
			if (nm == null) continue;
			nm.gameObject.SetActive(false);
			
			// Drives each pooled marker once through init, appearance, head strike, tail strike
			// and idle input with neutral arguments (zero time, IGNORED quality, Never span),
			// while the object is inactive.
			nm.InitializeNote (0, null, OtoTimeSpan.Never, null, default(OtoTempo));
			nm.UpdateAppearance(0);
			nm.OnHeadStruck(0, OtoJudge.QUALITY.IGNORED, false);
			nm.OnTailStruck(0, OtoJudge.QUALITY.IGNORED, false, false);
			nm.DryInput(new OtoInput(OtoInput.TYPE.IDLE, 0), false);
		}
	}

	/// <summary>
	/// Must run before CreateMarker, AddMarker and Perform: it stores the game, which AddMarker and
	/// Perform read, and computes the windows and thresholds Perform relies on.
	/// </summary>
	public void InitMarkerManager(OtoGame game, OtoTimeline timeline, 
								 OtoTempo initialTempo,
								 OtoPinpointNoteMarker normalMarkerPrefab,
								 OtoLongMarker longMarkerPrefab,
								 GameObject lineItemPrefab,
								 int lineItemAtTime)
	{
		_game = game;

		OtoStage		stage = OtoStage.Instance;
		OtoGameParameters		gp = stage.Conf.GameParams;

		// One slot per timeline line; every skill counter and level starts at zero.
		nowTargetSizeWideList = new int[stage.Conf.TimeLineSub.Length];
		nowTargetSizeNarrowList = new int[stage.Conf.TimeLineSub.Length];
		nowTargetSizeList = new int[stage.Conf.TimeLineSub.Length];
		
		_isUserAttack = true;
		getItemBorderQuality = (int)_game.Conf.getItemBoader;

		// For example markerSpeedBase 1 and InvMarkerSpeed 4 give sqrt(0.25) = 0.5, halving the
		// target scales computed next.
		_performSpeedRate = ((float)gp.markerSpeedBase) * Mathf.Sqrt(1.0f/timeline.InvMarkerSpeed);
		_performTargetMarkers = new List<OtoNoteMarker>();

		InitializeTimeSpan(initialTempo, timeline, gp, stage, normalMarkerPrefab, longMarkerPrefab);

		// Nilを呼び出しておくことで最初から遅延をなくしておく
		Perform(0, 0, false, null, _game.Conf, false);
		// Both calls pass a null marker and so return at once.
		_onMarker2Termination(0, null, null, default(OtoTimeSpan), false, false, false, false);
		_execMarker2Termination(0, null, null, default(OtoTimeSpan), false, false);

		isSupportTapMode = false;
		supportTapLine = int.MinValue;

		addedNoteCount.Clear();
		// Casts truncate: 0.033333335 × 48000 ≈ 1600.00008, stored as 1600.
		justPerfectJudgeTime = (int)(justPerfectJudgeSec * frequency);
		perfectJudgeTime = (int)(perfectJudgeSec * frequency);
		greatJudgeTime = (int)(greatJudgeSec * frequency);
		goodJudgeTime = (int)(goodJudgeSec * frequency);
		badJudgeTime = (int)(badJudgeSec * frequency);
		missJudgeTime = (int)(missJudgeSec * frequency);
		longReleaseAdjustTime = (int)(longReleaseAdjustSec * frequency);
		// Starts one depth counter per line at zero.
		for( int i = 0; i < game.timelineSub.Count; ++i )
		{
			addedNoteCount.Add(0);
		}
	}
	// 呼び出し元の関数を抜けたくないため spans-> member に
	private void InitializeTimeSpan(OtoTempo initialTempo, 
									OtoTimeline timeline, 
									OtoGameParameters gameParams,
									OtoStage stage, 
									OtoPinpointNoteMarker normalMarker,
									OtoLongMarker longMarker
									)

	{
		// Turns each marker radius in pixels into a sample window: radius × scale, clamped to
		// 5–200 pixels, then Pixels2Samples at initialTempo, giving ±samples. The windows are
		// computed only here, so later tempo changes do not resize them.
		OtoTempo tempo = initialTempo;

		OtoTargetMarker targetMarker = stage.TargetMarker;

		_targetBigRate		= (float)gameParams.BiggerMarkerScaleRate;
		_targetSmallRate	= (float)gameParams.SmallMarkerScaleRate;

		float targetOuterRadius = targetMarker.OuterRadius;
		float targetInnerRadius = targetMarker.InnerRadius;
		float normalOuterRadius = normalMarker.OuterRadius;
		float normalInnerRadius = normalMarker.InnerRadius;
		// The flick radii start from the same target radii and differ only by the flick scales.
		float targetOuterRadiusFlick = targetMarker.OuterRadius;	// Flick時の表示が見えないから拡大して表示する
		float targetInnerRadiusFlick = targetMarker.InnerRadius;	// Flick時の表示が見えないから拡大して表示する

		// Example: target outer radius 40 with scale 1.5 × speed rate 2 gives 120 and stays; a
		// result of 300 is clamped to 200, one of 2 is raised to 5.
		ZalroNix.RangeF limit = new ZalroNix.RangeF(5.0f, 200.0f);

		_normalOuterScale = (float)gameParams.NormalMarkerOuterScale;
		_normalInnerScale = (float)gameParams.NormalMarkerInnerScale;
		
		_targetOuterScale = (float)gameParams.TargetMarkerOuterScale * _performSpeedRate;
		_targetInnerScale = (float)gameParams.TargetMarkerInnerScale * _performSpeedRate;
		_targetInnerScaleFlick = (float)gameParams.FlickMarkerInnerScale * _performSpeedRate;
		_targetOuterScaleFlick = (float)gameParams.FlickMarkerOuterScale * _performSpeedRate;


		targetOuterRadius *= _targetOuterScale;
		targetInnerRadius *= _targetInnerScale;
		normalOuterRadius *= _normalOuterScale;
		normalInnerRadius *= _normalInnerScale;
		targetOuterRadiusFlick *= _targetOuterScaleFlick;
		targetInnerRadiusFlick *= _targetInnerScaleFlick;

		targetOuterRadius = limit.Clamp(targetOuterRadius);
		targetInnerRadius = limit.Clamp(targetInnerRadius);
		normalOuterRadius = limit.Clamp(normalOuterRadius);
		normalInnerRadius = limit.Clamp(normalInnerRadius);
		targetOuterRadiusFlick = limit.Clamp(targetOuterRadiusFlick);
		targetInnerRadiusFlick = limit.Clamp(targetInnerRadiusFlick);

		int targetOuterSamples = timeline.Pixels2Samples(targetOuterRadius, tempo);
		int targetInnerSamples = timeline.Pixels2Samples(targetInnerRadius, tempo);
		int normalOuterSamples = timeline.Pixels2Samples(normalOuterRadius, tempo);
		int normalInnerSamples = timeline.Pixels2Samples(normalInnerRadius, tempo);
		int targetOuterSamplesFlick = timeline.Pixels2Samples(targetOuterRadiusFlick, tempo);
		int targetInnerSamplesFlick = timeline.Pixels2Samples(targetInnerRadiusFlick, tempo);

		// Each window runs from minus to plus the same sample count, centred on the note time.
		_targetInner = new OtoTimeSpan(-targetInnerSamples, targetInnerSamples);
		_targetOuter = new OtoTimeSpan(-targetOuterSamples, targetOuterSamples);
		_normalInner = new OtoTimeSpan(-normalInnerSamples, normalInnerSamples);
		_normalOuter = new OtoTimeSpan(-normalOuterSamples, normalOuterSamples);
		_targetOuterFlick = new OtoTimeSpan(-targetOuterSamplesFlick, targetOuterSamplesFlick);
		_targetInnerFlick = new OtoTimeSpan(-targetInnerSamplesFlick, targetInnerSamplesFlick);
	}

	/// <summary>
	/// The pools need OtoStage.Instance's timeline root, so the stage must exist. The list order
	/// fixes the order in which UpdateOnlineMarkers walks markers.
	/// </summary>
	public void CreateMarker(GameObject	timingMarker2Prefab,
							 int		numTimingMarker2AtATime,
							 GameObject	normalMarker2Prefab,
							 int		numNormalMarker2AtATime,
							 GameObject	longMarker2Prefab,
							 int		numLongMarker2AtATime,
							 GameObject	jumpeMarker2Prefab,
							 int		numjumpMarker2AtTime
							 )
	{
		_normalMarker2Pool = CreateMarker2Pool (normalMarker2Prefab, numNormalMarker2AtATime, numNormalMarker2AtATime);
		_longMarker2Pool = CreateMarker2Pool (longMarker2Prefab, numLongMarker2AtATime, numLongMarker2AtATime);
		_jumpMarker2Pool = CreateMarker2Pool (jumpeMarker2Prefab, numjumpMarker2AtTime, numjumpMarker2AtTime);

		// The dummy pool is built from a runtime object with OtoDummyMarker and holds one
		// instance.
		GameObject	dummyPrefab = new GameObject("dummyMarker");
		dummyPrefab.AddComponent<OtoDummyMarker>();
		_dummyMarker2Pool = CreateMarker2Pool(dummyPrefab,1,1);

		_marker2Pools = new List<OtoMarker2Pool>();
		_marker2Pools.Add (_normalMarker2Pool);
		_marker2Pools.Add (_longMarker2Pool);
		_marker2Pools.Add (_jumpMarker2Pool);
		_marker2Pools.Add (_dummyMarker2Pool);

		// Parented with worldPositionStays false, so its local position space is the timeline
		// root's.
		trnCheckTimeLinePos = new GameObject("TimeLinePosChecker").transform;
		trnCheckTimeLinePos.SetParent(OtoStage.Instance.StageSet.TimelineRoot, false);
	}

	/// <summary>
	/// Destructs every pool and drops the pool references.
	/// </summary>
	public void Destroy()
	{
		OtoComponentPool<OtoNoteMarker>.DestructPools(_marker2Pools.ToArray());
		if (_marker2Pools != null)
		{
			_marker2Pools.Clear();
			_marker2Pools = null;
		}
		_normalMarker2Pool = null;
		_longMarker2Pool = null;
		_dummyMarker2Pool = null;
	}

	/// <summary>
	/// Returns every in-use marker to its pool after DispApearMarker and empties the candidate
	/// list; pairing reservations and depth counters are left as they are.
	/// </summary>
	public void ResetMarkerManager()
	{
		AppDebug.Log ("-----ResetMarkerManager","Develop");
		for (int j = 0; j < _marker2Pools.Count; ++j) {
			for (int i = 0; i < _marker2Pools[j].InUseObjects.Count; ++i) {
				OtoNoteMarker nm = _marker2Pools[j].InUseObjects[i];
				if (nm == null) continue;
				nm.DispApearMarker();
				nm.SetActivate(false);
				_marker2Pools[j].Put(nm);
			}
		}
		_performTargetMarkers = new List<OtoNoteMarker>();
	}

	/// <summary>
	/// reserveDoubleMarker is the previous marker AddMarker set up, kept to pair with the next one
	/// if both start on the same sample; reserveLongMarker is the latest sustained marker, kept to
	/// link its tail.
	/// </summary>
	OtoNoteMarker			reserveDoubleMarker;
	OtoSpanningNoteMarker	reserveLongMarker;

	/// <summary>
	/// Pair index handed to both markers of a pair; it cycles 0, 1, 2 because it wraps at
	/// maxSyncroCount.
	/// </summary>
	int						nowSyncroCount;
	readonly int			maxSyncroCount = 3;

	public void ResetDoubleMarker()
	{
		reserveDoubleMarker = null;
		reserveLongMarker = null;
	}

	/// <summary>
	/// 新しいノーツマーカーを追加する
	/// </summary>
	/// <param name="note">ノーツイベント</param>
	public void AddMarker(OtoNoteEvent note, int linenumber, int onlineFrom) {
		// Pool choice: tap and flick notes use the long pool when sustained, otherwise the normal
		// pool. Jump notes use the jump pool and dummies the dummy pool. Any other event type adds
		// nothing.
		OtoTimeline timeline = _game.timelineSub[linenumber];
		OtoStage		stage = OtoStage.Instance;
		OtoStageConf	config = stage.Conf;

		OtoBeatClock	beatClock = _game.beatClock;
		OtoTempo tempo = beatClock.Tempo;
		int exactFrom = note.Spans.From;
		int aheadTime = note.Spans.To;

		OtoTimeSpan		visibleSpan;
		// scaleRate stays 1, so preFrom reduces to onlineFrom: exactFrom 96000 and onlineFrom
		// 48000 give 96000 - 48000 = 48000.
		float			scaleRate = 1.0f;
		OtoMarker2Pool	pool;
		if (note is OtoTapNoteEvent) {
			
			if (note.isSustained) {
				pool = _longMarker2Pool;
			} else {
				pool = _normalMarker2Pool;
			}
		} else if (note is OtoFlickNoteEvent) {

			if (note.isSustained) {
				pool = _longMarker2Pool;
			} else {
				pool = _normalMarker2Pool;
			}
		} else if (note is OtoTapJumpNoteEvent) {
			pool = _jumpMarker2Pool;
		} else if (note is OtoDummyEvent) {
			pool = _dummyMarker2Pool;
		} else {
			pool = null;
		}
		// Linear blend between base and max; base 1, max 2 and rate 0.5 give 1.5.
		float markerScale = config.markerScaleBase + config.markerScaleRate * (config.markerScaleMax - config.markerScaleBase);
		if (pool != null) {
			OtoNoteMarker	marker = pool.Get();


			OtoUIUtil.SetParent(marker.transform, stage.UI.transform);
			marker.gameObject.SetActive(false);	// リセットが先

			// Turned on after the object was deactivated, so it is not shown until
			// UpdateOnlineMarkers enables it at its visible start.
			marker.SetActivate(true);

			marker.isVisible = isVisibleMarker;

			// For jump markers the visible span starts at the note's jumpSpanFrom, and the start
			// offset is the source line's local position minus the destination line's, both read
			// through the helper transform.
			if ( marker.isJumpingMarkre ) {

				OtoTapJumpNoteEvent	tape = note as OtoTapJumpNoteEvent;

				visibleSpan = new OtoTimeSpan (tape.jumpSpanFrom, aheadTime);

				int		lineNumFrom = tape.lineJumpFrom;
				OtoTimeline	fromTimeline = _game.timelineSub[lineNumFrom];

				trnCheckTimeLinePos.position = timeline._transform.position;
				Vector3	target = trnCheckTimeLinePos.localPosition;

				trnCheckTimeLinePos.position = fromTimeline._transform.position;
				Vector3	from = trnCheckTimeLinePos.localPosition;		// stage でローカル

				// A jump-flagged marker that is not an OtoJumpingMarker gets the generic
				// initializer with the same offset and no previous span.
				OtoJumpingMarker		jump = marker as OtoJumpingMarker;
				if (jump != null) {
					int preFromDelay = exactFrom -onlineFrom;
					int preFrom = exactFrom - (int)((preFromDelay)*scaleRate);

					OtoTimeSpan		previouslyVisible = new OtoTimeSpan(preFrom, aheadTime);
					
					jump.InitializeNote(linenumber, from-target, Vector3.zero, timeline._gameObject.transform, visibleSpan, note, tempo, previouslyVisible, new Vector3(timeline.startPos.x, timeline.startPos.y), new Vector3(timeline.endPos.x, timeline.endPos.y));
				} else {
					marker.InitializeNote (linenumber, from-target, Vector3.zero, timeline._gameObject.transform, visibleSpan, note, tempo);
				}
			} else {

				int preFromDelay = exactFrom -onlineFrom;
				int preFrom = exactFrom - (int)((preFromDelay)*scaleRate);

				visibleSpan = new OtoTimeSpan(preFrom, aheadTime);

				// Chooses between passing the timeline itself and passing its start and end points
				// explicitly.
				if( config.useTimelinePosToMarker )
				{
					marker.InitializeNote (linenumber, timeline, visibleSpan, note, tempo);
				}
				else
				{
					// 任意の場所にセットとする
					marker.InitializeNote (linenumber, new Vector3(timeline.startPos.x, timeline.startPos.y), new Vector3(timeline.endPos.x, timeline.endPos.y), timeline._gameObject.transform, visibleSpan, note, tempo);
				}
			}

			// スキルアイテムノーツ用処理
			if(marker.isDummy) return;
			
			if( note.getItemType == OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM)
			{
				marker.SetEventItemSprite(config.getItemSprite);
			}
			else if(note.getItemType == OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM)
			{
				marker.SetEventItemSprite(config.getEventItemSprite);
			}

			// サイズ調整
			marker.InitScale(markerScale);
			marker.SetAttribute(nowAttribute);
			marker.ChangeSprite(OtoStage.Instance.Conf);

			// ２つ目
			if (reserveDoubleMarker != null) { 
				if (reserveDoubleMarker != marker && reserveDoubleMarker.Note.Spans.From == marker.Note.Spans.From) {
					marker.SetSyncroHeadTarget (reserveDoubleMarker, reserveDoubleMarker.mTran, nowSyncroCount, true);
					reserveDoubleMarker.SetSyncroHeadTarget (marker, marker.mTran, nowSyncroCount, false);
					reserveDoubleMarker.InitMarkerSprite ();

					nowSyncroCount++;
					if (nowSyncroCount >= maxSyncroCount) nowSyncroCount = 0;
				} else {
					reserveDoubleMarker = null;
				}
			}

			// 前回がロングノーツで、同時押しが来る場合
			if (reserveLongMarker != null) {
				// Example: a long note 0–48000 then a tap at 48000 links the tap's head to the
				// long tail; two long notes ending together link both tails; a long note ending
				// earlier than this marker is dropped, and otherwise it stays reserved.
				if (reserveLongMarker.Note.Spans.To == marker.Note.Spans.From) {
					// 前回が終端、今回がの始点場合。
					marker.SetSyncroHeadTarget (reserveLongMarker, reserveLongMarker._tail, nowSyncroCount, false);
					reserveLongMarker.SetSyncroTailTarget (marker, marker.mTran, nowSyncroCount);

					nowSyncroCount++;
					if (nowSyncroCount >= maxSyncroCount) nowSyncroCount = 0;

				} else if (reserveLongMarker.Note.Spans.To == marker.Note.Spans.To) {
					// 前回が終端、今回が終端の場合
					OtoSpanningNoteMarker longMarker = marker as OtoSpanningNoteMarker;
					longMarker.SetSyncroTailTarget (reserveLongMarker, reserveLongMarker._tail, nowSyncroCount);
					reserveLongMarker.SetSyncroTailTarget (longMarker, longMarker._tail, nowSyncroCount);

					nowSyncroCount++;
					if (nowSyncroCount >= maxSyncroCount) nowSyncroCount = 0;

				} else if (reserveLongMarker.Note.Spans.To < marker.Note.Spans.To) {
					reserveLongMarker = null;
				}
			}
				
			// Set even when pairing just happened, so a third note on the same sample pairs with
			// the second.
			reserveDoubleMarker = marker;

			// 今回がロングノーツの場合、シンクロ情報の更新ように保持しておく
			if (note.isSustained) {
				reserveLongMarker = marker as OtoSpanningNoteMarker;
			}

			// 表示優先順位
			while( addedNoteCount.Count < linenumber )
			{
				addedNoteCount.Add(0);
			}
			// The per-line count gives the depth order; later markers on a line get higher values.
			marker.InitNotesDepth(addedNoteCount[linenumber]);
			addedNoteCount[linenumber]++;

			// 登場処理
			marker.InitMarkerSprite ();
		}
	}

	/// <summary>
	/// 画面上のノーツの表示位置を更新する
	/// </summary>
	/// <param name="time">現在のゲームの経過時間</param>
	public void UpdateOnlineMarkers(int time) {
		// 参照はるで良い

		if( _performTargetMarkers == null ) 
				 	_performTargetMarkers = new List<OtoNoteMarker>();
		else 	_performTargetMarkers.Clear();
		// Ends true only if at least one non-null in-use marker exists in any pool.
		isMarkerInPool = false;

		for ( int j = 0; j < _marker2Pools.Count; ++j) {
			for (int i = 0; i < _marker2Pools[j].InUseObjects.Count; ++i) {
				OtoNoteMarker nm = _marker2Pools[j].InUseObjects[i];
				if (nm == null) continue;
				isMarkerInPool = true;

				GameObject myGameObject = nm.gameObject;
				// Active once time reaches the visible start and until the marker is done;
				// SetActive is called only when the state changes.
				bool preActive = time >= nm.VisibleSpan.From && !nm.IsDone;

				if( myGameObject.activeSelf != preActive )
				{
					myGameObject.SetActive( preActive );
				}
				if( preActive )
				{
					// Fever sprites while the game is in fever, normal otherwise; the sprite is
					// swapped only when it differs from the marker's previous state.
					OtoMarker2.SPRITE_STATE	nowState = OtoMarker2.SPRITE_STATE.NORMAL;
					if ( _game.IsInFever() ) nowState = OtoMarker2.SPRITE_STATE.FEVER;

					if ( nowState != nm.prevSpriteState )
						nm.SetSpriteFromGameMode(nowState, time);
				}
				// Runs for every in-use marker, active or not.
				nm.UpdateAppearance(time);

				// Dummies are always candidates, so Perform can still resolve them though they are
				// never shown.
				if( nm.preDistance <= targetDistance ) 
				{
					_performTargetMarkers.Add(nm);
				}
				else if (nm.isDummy) {	   // ダミーは、画面に出す必要がない
					_performTargetMarkers.Add(nm);
				}
					

				// Done markers are returned in the same pass, after possibly being added to the
				// candidate list.
				if( nm.IsDone )
				{
					nm.SetActivate(false);
					_marker2Pools[j].Put(nm);
				}
			}
		}
		_prevTime = time;
	}



	/// <summary>
	/// Per-line scratch arrays kept between calls and reallocated only when the line count changes.
	/// </summary>
	private OtoNoteMarker[] mostEmergentMarkers = null;
	private int[] 			mostEmergentDelays = null;
	private int[] 			mostEmergentExpected = null;
	private int[]			mostEmergentSpanTo = null;
	private int[]			mostEmergentAbsDelays = null;

	/// <summary>
	/// 入力に応じてノーツの演出を進める
	/// </summary>
	/// <param name="now">現在時刻</param>
	/// <param name="lineCnt">入力の総数</param>
	/// <param name="lineInput">入力の配列</param>
	/// <param name="conf">コンフィグ</param>
	/// <returns>入力に対して実施された判定の配列。配列のインデックスは入力と対応している</returns>
	public OtoJudge[] Perform(int now, int lineCnt, bool isInFever, OtoInput[] lineInput, OtoStageConf conf, bool isForceTap = false)
	{
		// A null input array only runs Judge3 once with a null marker and returns null, as
		// InitMarkerManager's warm-up call does.
		if ( lineInput == null ) 
		{
			Judge3 (null, 0, lineCnt, isInFever, new OtoTimeline(), OtoInput.Null(), OtoTimeSpan.PERFORM_TYPE.NORMAL);
			return null;
		}

		if ( mostEmergentMarkers == null || mostEmergentMarkers.Length != lineCnt )
			mostEmergentMarkers = new OtoNoteMarker[lineCnt];

		if ( mostEmergentDelays == null || mostEmergentDelays.Length != lineCnt )
			mostEmergentDelays = new int[lineCnt];

		if ( mostEmergentExpected == null || mostEmergentExpected.Length != lineCnt )
			mostEmergentExpected = new int[lineCnt];

		if ( mostEmergentSpanTo == null || mostEmergentSpanTo.Length != lineCnt )
			mostEmergentSpanTo = new int[lineCnt];

		if ( mostEmergentAbsDelays == null || mostEmergentAbsDelays.Length != lineCnt )
			mostEmergentAbsDelays = new int[lineCnt];

		int		delay = 0;
		// Every line starts with no best marker, so its span end is int.MaxValue.
		for ( int i = 0; i < mostEmergentSpanTo.Length; ++i ) {
			mostEmergentSpanTo [i] = int.MaxValue;
		}

		// 判定があったか
		OtoJudge.QUALITY[]							qual = new OtoJudge.QUALITY[lineCnt];
		// 判定があったか
		OtoJudge[]									judges = new OtoJudge[qual.Length];
		OtoTimeSpan.PERFORM_TYPE[]					perfomrPerType = new OtoTimeSpan.PERFORM_TYPE[qual.Length];

		// 過去判定で一番近いノート（ということは１つ）に対してジャッジを行う
		for( int i = 0; i < lineCnt; ++i)
		{
			// Defaults per line: no marker, OUT_OF_RANGE and a distance of 1.0; a line with no
			// candidate keeps them.
			mostEmergentMarkers [i] = null;
			mostEmergentDelays [i] = int.MinValue;
			mostEmergentExpected [i] = int.MaxValue;
			qual[i] = OtoJudge.QUALITY.OUT_OF_RANGE;
			judges[i] = new OtoJudge();
			perfomrPerType[i] = OtoTimeSpan.PERFORM_TYPE.NORMAL;
			mostEmergentAbsDelays [i] = int.MaxValue;

			_game.mostEmergentyDistances [i] = 1.0f;
		}
		for( int idx = 0; idx < _performTargetMarkers.Count; ++idx )
		{
			OtoNoteMarker	marker = _performTargetMarkers[idx];
			int lineNum = marker.lineNumber;
			delay = mostEmergentDelays [lineNum];

			// Markers already performed are not judged again.
			if (marker.IsPerformed) continue;

			OtoTimeline			timeline = OtoGameRunner.Instance.Game.timelineSub[lineNum];
			OtoInput					input = lineInput[lineNum];
			bool			isTapByTarget = isSupportTapMode && lineNum == supportTapLine;

			OtoTimeSpan		expected = marker.Expected(input);
			// The force flag applies when the caller forces a tap or this line is the support
			// lane.
			OtoTimeSpan		performed = marker.DryInput(input, isForceTap || isTapByTarget);

			// Lateness allowed before an unplayed note is judged: e.g. target outer 4000 × big
			// rate 1.5 + normal outer 2000 = 8000 samples.
			int backWardMaxTime = (int)((float)_targetOuter.To * _targetBigRate) + _normalOuter.To;
			// int.MinValue means no judgement yet; such a marker keeps an absolute delay of
			// int.MaxValue and can never be selected below.
			int computedData = DelayFromTarget3(marker, expected, performed, input.Timestamp2, backWardMaxTime);

			int absdelay = int.MaxValue;
			if (computedData != int.MinValue) {
				absdelay = Mathf.Abs (computedData);
			}
		
			OtoJudge.QUALITY quality = Judge3(marker, computedData, lineNum, isInFever, timeline,input, performed.performType);

			// Dummies record IGNORED but keep their absolute delay, so they still compete for the
			// line's best marker.
			if (marker.isDummy) {
				quality = OtoJudge.QUALITY.IGNORED;
				computedData = int.MaxValue;
			}

			// 対象のマーカーから外れるの防止などで、なるべく遅延を少なくするマーカーを設定したい。
			if (absdelay < mostEmergentAbsDelays [lineNum] && quality != OtoJudge.QUALITY.OUT_OF_RANGE) {
				mostEmergentMarkers [lineNum] = marker;
				mostEmergentDelays [lineNum] = computedData;
				mostEmergentAbsDelays [lineNum] = absdelay;
				qual [lineNum] = quality;
				perfomrPerType[lineNum] = performed.performType;
				mostEmergentSpanTo [lineNum] = marker.VisibleSpan.To;
			}


			// ターゲットにもっとも近い位置にいるノーツの距離をとる
			if (marker.headDistance <= _game.mostEmergentyDistances[lineNum]) {
				_game.mostEmergentyDistances [lineNum] = marker.headDistance;
			}
			// Earliest note start among all candidates on the line, whether selected or not.
			if (mostEmergentExpected[lineNum] >= marker.Note.Spans.From) {
				mostEmergentExpected [lineNum] = marker.Note.Spans.From;
			}
		}
	

		// 判定を終了する
		for( int p = 0; p < lineCnt; ++p)
		{
			// Lines without a chosen marker return a judge with OUT_OF_RANGE and the default delay
			// of int.MinValue.
			OtoNoteMarker marker = mostEmergentMarkers [p];
			delay = mostEmergentDelays [p];


			OtoJudge.QUALITY quality = qual[p];
			judges[p].quality = quality;
			judges[p].delay = delay;
			judges[p].performedType = perfomrPerType [p];
			judges[p].expectedTime = mostEmergentExpected [p];

			if (marker != null)
			{
				bool isTapSupport = isSupportTapMode && p == supportTapLine;
				if (isForceTap || isTapSupport) {

					switch( quality ) {
					case OtoJudge.QUALITY.IGNORED:
					case OtoJudge.QUALITY.OUT_OF_RANGE:
						break;
					default:
						quality = OtoJudge.QUALITY.GREAT;	// 判定なしかタップ範囲外の時に限り、Greatと見せかける
						break;
					}
				}

				// タップスキル対応、ここにあることで、ターゲットから外れるポジションから補う形にしている
				// 0(Great)にしているので、この変更は注意する
				OtoJudge.QUALITY	newQual = _game.CheckTapSkill(quality, _game.Context.ComboCount, p);
				// True only when the tap skill changed the quality.
				judges[p].isSkillSupport = newQual != quality;
				quality = newQual;

				judges[p].quality = quality;
				judges[p].flickBonus = marker.flickBonus;
				// performedTime is the note's start, not the input time.
				judges[p].performedTime = marker.Note.Spans.From;
				OnMarkerTermination(marker, judges[p]);
			}
		}
		return judges;
	}

	private bool	IsLeft(int line) {
		return line <= 1;
	}

	/// <summary>
	/// OnMarkerTermination passes its own finished, hadTimedOut, isPinpoint and isFinalMarker in
	/// that order, so the last parameter here carries finished or pinpoint or timed out.
	/// Simultaneous markers wait until both partners are tapped, then finish together with the
	/// lower quality.
	/// </summary>
	protected void _onMarker2Termination(int time, OtoNoteMarker marker, OtoJudge judge,
		OtoTimeSpan performed, bool isFinalPerformance, bool hasTimeOut, bool isPinpoint, bool finished)
	{
		// with-nil for alternative prototype implementation
		if (marker == null) 
			return;

		// ゲーム終了時に、あたり判定のエフェクトを出す。
		bool isFinalMarker = marker.Note.Spans.From == _game._finishNote.Spans.From;

		// 判定に応じてエフェクト＆UI処理
		switch(judge.quality)
		{
		case OtoJudge.QUALITY.MISS:
		case OtoJudge.QUALITY.BAD:
			// このエフェクトは、物を壊す衝撃波のため、MISS、BADが該当。
			if ( isFinalMarker && finished ) {
				OtoStage.Instance.UI.EmitLastEffect(_game.GetNowAttribute());
			}
			break;
		case OtoJudge.QUALITY.GOOD:
		case OtoJudge.QUALITY.GREAT:
		case OtoJudge.QUALITY.PERFECT:
		case OtoJudge.QUALITY.JUST_PERFECT:
			// The synchronized-tap highlight on both lines fires only when the partner has already
			// been performed.
			if (marker.syncroTargetHeadMarker != null && marker.syncroTargetHeadMarker.IsPerformed) {
				OtoStage.Instance.ActivateTargetMarkerSyncroTap (marker.lineNumber);
				OtoStage.Instance.ActivateTargetMarkerSyncroTap (marker.syncroTargetHeadMarker.lineNumber);
			}
				
			// ラストタイミング
			if (isFinalMarker && finished) {
				OtoStage.Instance.UI.EmitLastEffect(_game.GetNowAttribute());
			}
			break;
		}
		switch(judge.quality)
		{
			// Ignored results end here for the marker and its partner, so LastPerformedMarker is
			// not updated.
			case OtoJudge.QUALITY.IGNORED:
			marker.OnIgnored(time, judge.quality, false);
				if ( marker.isSyncroMarker ) {
					marker.syncroTargetHeadMarker.OnIgnored(time, judge.quality, false);
				}
				return;
		}


		// Non-pinpoint markers past their initial stage skip the pairing logic.
		if (!isPinpoint && ! marker.IsInitial)
		{
			_execMarker2Termination(time, marker, judge, performed, finished, isFinalMarker);
			return ;
		}

		if ( marker.isSyncroMarker ) {
			switch(judge.quality)
			{
				case OtoJudge.QUALITY.MISS:
				case OtoJudge.QUALITY.BAD:
				case OtoJudge.QUALITY.GOOD:
				case OtoJudge.QUALITY.GREAT:
				case OtoJudge.QUALITY.PERFECT:
				case OtoJudge.QUALITY.JUST_PERFECT:
					// Stores this marker's result so the partner can read it when it is tapped
					// later.
					marker.isSyncroTaped = true;
					marker.syncroQuality = judge.quality;
					marker.syncroIsFinished = finished;
					marker.syncroPerformed = performed;
					marker.OnlyHit ();

					if (marker.isSyncroTargetTaped) {
						// より低い値の判定にする
						if (judge.quality > marker.syncroTargetHeadMarker.syncroQuality) {
							judge.quality = marker.syncroTargetHeadMarker.syncroQuality;
						}

						_execMarker2Termination (time, marker, judge, performed, finished, isFinalMarker);
						OtoNoteMarker targetMarker = marker.syncroTargetHeadMarker;
						_execMarker2Termination (time, targetMarker, judge, targetMarker.syncroPerformed, targetMarker.syncroIsFinished, isFinalMarker);
					}
					break;
				default:
					break;
			}
		} else {
			_execMarker2Termination (time, marker, judge, performed, finished, isFinalMarker);
		}

	}
	/// <summary>
	/// Branches in priority order: MISS shows the miss and returns early. Undetermined input
	/// strikes the head. A finished long note still in its initial stage strikes the head. Any
	/// other finished marker strikes the tail and may grant items. A marker still performing shows
	/// progress.
	/// </summary>
	private void _execMarker2Termination(int time, OtoNoteMarker marker, OtoJudge judge,
		OtoTimeSpan performed, bool finished, bool isFinalMarker) {
		if (marker == null) 
			return;

		if (judge.quality == OtoJudge.QUALITY.MISS) {
			marker.OnMissed(time, judge.quality, false);
			return ;
		}
		if (performed.IsUndetermined) {
			// if we are automatically determined with no performance,
			// present a head marker vanish animation	
			marker.OnHeadStruck(time, judge.quality, judge.isSkillSupport);
		}
		else if (finished && marker.isLongNote && marker.IsInitial) {
			marker.OnHeadStruck(time, judge.quality, judge.isSkillSupport);
		}
		else if (finished) {
			// if we are supposed to be marked as finished
			// show an according appropriate animation
			marker.OnTailStruck(time, judge.quality, judge.isSkillSupport, isFinalMarker);

			// Example: with a border of 3, only qualities whose integer value is 3 or more give an
			// item.
			if ( (int)judge.quality >= getItemBorderQuality )
			{
				if( marker.Note.getItemType == OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM)
				{
					_game.GetLivetem(judge.quality, marker.lineNumber, marker.getItemIndex);
					marker.GetItem();
				}
				else if( marker.Note.getItemType == OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM)
				{
					_game.GetEventLiveItem(judge.quality, marker.lineNumber);
				}
			}
			
		}
		else if (marker.IsPerforming) {
			marker.OnPerforming (time, judge.quality, judge.isSkillSupport);
		}
		// and set the sticky attribute
		_game.LastPerformedMarker = marker;
	}

	/// <summary>
	/// ノーツが入力やタイムアウトで終端した時に呼ばれる
	/// </summary>
	/// <param name="marker"></param>
	/// <param name="judge"></param>
	public void OnMarkerTermination(OtoNoteMarker marker, OtoJudge judge)
	{
		// Reads the line's current input and the marker's own performed span; the timestamp
		// becomes the effect time.
		OtoInput		input = OtoInputPort.Instance.lineInput[marker.lineNumber];
		OtoTimeSpan		performed = marker.DryInput();

		// Prepare the metadata
		int		now = input.Timestamp2;
		bool	finished = marker.isReleased;
		bool	hadTimedOut = performed.IsNever;
		bool	isPinpoint = marker.Note.Spans.IsPinpoint;
		// True if the marker was released, is a pinpoint note or timed out.
		bool	isFinalMarker = finished || isPinpoint || hadTimedOut;

		// Input quality evaluation switch
		switch(judge.quality)
		{
			// The five graded or ignored qualities are forwarded the same way; OUT_OF_RANGE,
			// FLICK_PRESS and anything else produce no termination.
			case OtoJudge.QUALITY.GREAT:
			case OtoJudge.QUALITY.PERFECT:
			case OtoJudge.QUALITY.JUST_PERFECT:
				_onMarker2Termination(now, marker, judge, performed, finished,
					hadTimedOut, isPinpoint, isFinalMarker);
				break;
			case OtoJudge.QUALITY.GOOD:
				_onMarker2Termination(now, marker, judge, performed, finished,
					hadTimedOut, isPinpoint, isFinalMarker);
				break;
			case OtoJudge.QUALITY.BAD:
				_onMarker2Termination(now, marker, judge, performed, finished,
					hadTimedOut, isPinpoint, isFinalMarker);
				break;
			case OtoJudge.QUALITY.MISS:
				_onMarker2Termination(now, marker, judge, performed, finished,
					hadTimedOut, isPinpoint, isFinalMarker);
				break;
			case OtoJudge.QUALITY.IGNORED:
				_onMarker2Termination(now, marker, judge, performed, finished,
					hadTimedOut, isPinpoint, isFinalMarker);
				break;
			case OtoJudge.QUALITY.OUT_OF_RANGE:
			case OtoJudge.QUALITY.FLICK_PRESS:
			default:
				break;
		}
	}


	/// <summary>
	/// 入力と、期待する入力の実施時刻の差を取る
	/// </summary>
	/// <param name="marker">判定対象のMarker</param>
	/// <param name="expected">期待する判定</param>
	/// <param name="performed">実際に行われた入力</param>
	/// <param name="now">現在時刻</param>
	/// <param name="timeout">許容する遅延のサンプル数</param>
	/// <returns>差分</returns>
	public int DelayFromTarget3 (OtoNoteMarker marker, OtoTimeSpan expected, OtoTimeSpan performed, int now, int timeout)
	{
		// int.MinValue means the delay cannot be decided yet. With no input, only lateness beyond
		// timeout counts: an expected pinpoint at 48000 with timeout 8000 gives 9000 at now 57000,
		// but int.MinValue at 55000.
		int delay = int.MinValue;
		
		if (performed.IsNever)
		{
			if (expected.IsUndetermined)
			{
				if (now > expected.From + timeout)
				{
					delay = now - expected.From;
				}
			}
			else if (expected.HasDuration || expected.IsPinpoint)
			{
				if (now > expected.To + timeout)
				{
					delay = now - expected.To;
				}
			}
		} 
		else if (performed.IsUndetermined)
		{
			// Input that has started but not ended is measured from its start; finished or
			// pinpoint input is measured from its end.
			delay = performed.From - expected.From;
		}
		else if (performed.HasDuration)
		{
			delay = performed.To - expected.To;
		} 
		else 
		{
			// assert(performed.IsPinpoint())
			delay = performed.To - expected.To;
		}
		return delay;
	}
	/// <summary>
	/// 遅延時間情報から判定結果を出す
	/// </summary>
	/// <param name="marker">判定対象のMarker</param>
	/// <param name="delayFromTarget">遅延時間</param>
	/// <returns>判定結果</returns>
	public OtoJudge.QUALITY Judge3(OtoNoteMarker marker, int delayFromTarget, int lineNum, bool isInFever, OtoTimeline timeline,
									OtoInput input, OtoTimeSpan.PERFORM_TYPE performType)
	{
		// Shifts the note's windows by the delay and compares them with the target windows, scaled
		// for the line's skill level and perform type. It can return only GREAT, GOOD, BAD, MISS,
		// IGNORED, OUT_OF_RANGE or FLICK_PRESS, never PERFECT or JUST_PERFECT.
		OtoJudge.QUALITY quality = OtoJudge.QUALITY.OUT_OF_RANGE;
	
		if (delayFromTarget == int.MinValue) return OtoJudge.QUALITY.OUT_OF_RANGE;
		
		// Example: a normal inner window of ±2000 with delay 3000 becomes 1000..5000.
		OtoTimeSpan		skillModInner = _normalInner.WithOffset(delayFromTarget);
		OtoTimeSpan		skillModOuter = _normalOuter.WithOffset(delayFromTarget);
				
		OtoTimeSpan		targetOuter = _targetOuter;
		OtoTimeSpan		targetInner = _targetInner;

		const int			hitDelayLimit = 4800;
		OtoTimeSpan	innerSpan = skillModInner;
		OtoTimeSpan outerSpan = skillModInner;	// GOOD: the note's inner span inside the target's outer window (the outer one may not fit at all)
		OtoJudge.QUALITY		missQual = OtoJudge.QUALITY.MISS;

		int nowSkillLv = 0;
		if (nowTargetSizeList.Length > lineNum) {
			nowSkillLv = nowTargetSizeList [lineNum];
		}

		float		flickDecSkillRate = 0.0f;
		// Flick input swaps in the flick windows; a long release adds 0.08 to whichever multiplier
		// follows, e.g. big rate 1.5 becomes 1.58.
		switch(performType){
		case OtoTimeSpan.PERFORM_TYPE.FLICK:
			targetOuter = _targetOuterFlick;
			targetInner = _targetInnerFlick;
			break;
		case OtoTimeSpan.PERFORM_TYPE.LONG_RELEASE:
			flickDecSkillRate = 0.08f;
			break;
		}

		if (nowSkillLv > 0) {
			targetOuter.SetMultiplication (_targetBigRate + flickDecSkillRate);
			targetInner.SetMultiplication (_targetBigRate + flickDecSkillRate);
		} else if( nowSkillLv < 0 ) {
			targetOuter.SetMultiplication (_targetSmallRate + flickDecSkillRate);
			targetInner.SetMultiplication (_targetSmallRate + flickDecSkillRate);
		} else {
			targetOuter.SetMultiplication (1.0f + flickDecSkillRate);
			targetInner.SetMultiplication (1.0f + flickDecSkillRate);
		}
		// A null marker returns IGNORED only after the windows have been scaled.
		if (marker == null) return OtoJudge.QUALITY.IGNORED;	// ターゲットに入らないかもしれないものはInnerもOuterも判定無し

		// The target starting more than 4800 samples after the note's outer end means the input
		// did not reach it; MISS only if the marker is already being performed.
		if (targetOuter.From > skillModOuter.To + hitDelayLimit) {
			// 正解判定まで届かなかった
			if ( marker.IsPerforming )			quality = OtoJudge.QUALITY.MISS;
			else								quality = OtoJudge.QUALITY.OUT_OF_RANGE;
		}
		else if (targetOuter.To < skillModOuter.From + hitDelayLimit)
		{
			// 地帯判定まスで届かなかった
			if (marker is OtoBonusMarker) quality = OtoJudge.QUALITY.IGNORED;
			else						  quality = missQual;
		}
		else if (targetInner.Covers(innerSpan))
		{
			quality = OtoJudge.QUALITY.GREAT;
		}
		else if (targetOuter.Covers(outerSpan))
		{
			quality = OtoJudge.QUALITY.GOOD;
		}
		else if(input.Type == OtoInput.TYPE.PRESS || 
				input.Type == OtoInput.TYPE.RELEASE)
		{
			quality = OtoJudge.QUALITY.BAD;
		}
		else
		{
			quality = OtoJudge.QUALITY.OUT_OF_RANGE;
		}
		// Any graded result on a flick-press marker becomes FLICK_PRESS, which OnMarkerTermination
		// ignores.
		if (quality != OtoJudge.QUALITY.OUT_OF_RANGE && marker.isFlickPress) {
			quality = OtoJudge.QUALITY.FLICK_PRESS;
		}
		return quality;
	}
	

	// InputやらExpectedやらの情報を使用しない
	public OtoJudge.QUALITY Judge4(OtoNoteMarker marker, int delayFromTarget, int lineNum, int absDelayFromTarget, OtoInput input, OtoTimeSpan.PERFORM_TYPE performType)
	{
		// Grades by absolute delay against the sample thresholds, each scaled by the skill rate.
		// Example with delay 5000 and no skill: 5000 > 4000 and ≤ 8000 gives GREAT; for a long
		// release each bound gains 1600, so 5000 ≤ 5600 gives PERFECT.
		if (delayFromTarget == int.MinValue) return OtoJudge.QUALITY.OUT_OF_RANGE;
		
		OtoJudge.QUALITY quality = OtoJudge.QUALITY.OUT_OF_RANGE;

		int deltVal = absDelayFromTarget;
		int	longReleaseTimeUp = 0;
		if( performType == OtoTimeSpan.PERFORM_TYPE.LONG_RELEASE )	longReleaseTimeUp = longReleaseAdjustTime;

		float		nowSkillRate = 1.0f;
		int nowSkillLv = 0;
		if (nowTargetSizeList.Length > lineNum) {
			nowSkillLv = nowTargetSizeList [lineNum];
		}
		if (nowSkillLv > 0) {
			nowSkillRate = skillAddTimeRate;
		}
		else if( nowSkillLv < 0 ) {
			nowSkillRate = skillDecTimeRate;
		}

		if( deltVal <= justPerfectJudgeTime * nowSkillRate + longReleaseTimeUp )			quality = OtoJudge.QUALITY.JUST_PERFECT;
		else if( deltVal <= perfectJudgeTime * nowSkillRate + longReleaseTimeUp )			quality = OtoJudge.QUALITY.PERFECT;
		else if( deltVal <= greatJudgeTime * nowSkillRate + longReleaseTimeUp ) 			quality = OtoJudge.QUALITY.GREAT;
		else if( deltVal <= goodJudgeTime * nowSkillRate + longReleaseTimeUp )				quality = OtoJudge.QUALITY.GOOD;
		else if( deltVal <= badJudgeTime * nowSkillRate + longReleaseTimeUp )				quality = OtoJudge.QUALITY.BAD;
		else if( deltVal <= missJudgeTime * nowSkillRate )									quality = OtoJudge.QUALITY.MISS;
		else if( delayFromTarget > missJudgeTime )											quality = OtoJudge.QUALITY.MISS;	// 早くに押した扱い
		else if( performType == OtoTimeSpan.PERFORM_TYPE.LONG_RELEASE && input.Type == OtoInput.TYPE.RELEASE )	quality = OtoJudge.QUALITY.MISS;	// 離すタイミングで早くに離したら

		return quality;
	}

	private AppDefine.PARAM_ATTRIBUTE newAttribute;

	public AppDefine.PARAM_ATTRIBUTE	nowAttribute	{ get; protected set; }

	/// <summary>
	/// データの属性のゲット
	/// </summary>
	public void SetPeriodEvent(OtoPeriodEvent period)
	{
		// Notifies the stage only when the attribute actually changes.
		if( newAttribute != nowAttribute )
		{
			nowAttribute = newAttribute;
			OtoStage.Instance.ChangeAttribute(nowAttribute);
		}
	}

	/// <summary>
	/// SkillSystemに置かない理由としては、属性の変化を利用するため、こっちもってきた。けど移動した方が良さそう
	/// </summary>
	public void SetJudgeSizeWide( int pow, List<int> targetIndexs )
	{
		// Adds the power to each listed line's wide counter and recomputes that line's level; an
		// index outside the array throws.
		foreach( int idx in targetIndexs )
		{
			nowTargetSizeWideList[idx] += pow;
			SetJudgeSize (idx);
		}
	}
	public void SetJudgeSizeNarrow( int pow, List<int> targetIndexs )
	{
		foreach( int idx in targetIndexs )
		{
			nowTargetSizeNarrowList[idx] += pow;
			SetJudgeSize (idx);
		}
	}
	/// <summary>
	/// Level is +1 with any wide power, -1 with any narrow power, 0 with both or neither; e.g. wide
	/// 2 and narrow 1 give 0.
	/// </summary>
	private void SetJudgeSize( int index )
	{
		int nowSkillLv = 0;
		if (nowTargetSizeWideList.Length > index && nowTargetSizeWideList [index] > 0) {
			nowSkillLv++;
		}
		if (nowTargetSizeNarrowList.Length > index && nowTargetSizeNarrowList [index] > 0) {
			nowSkillLv--;
		}
		if (nowTargetSizeList.Length > index) {
			nowTargetSizeList [index] = nowSkillLv;
		}
	}


	/// <summary>
	/// スキルの支援タップを設定するか
	/// </summary>
	public void SetSupportFlg( bool isActive ) {
		// The lane is drawn from 0 to the line count minus one only on the first call. It stays
		// the same for later calls until InitMarkerManager resets it.
		isSupportTapMode = isActive;

		if( supportTapLine < 0 ) {
			// 一回のスキルの実行に限り、同じレーンをタップする予定
			supportTapLine = UnityEngine.Random.Range (0, OtoGameRunner.Instance.Game.Conf.TimeLineSub.Length);
		}
	}

	public void SetVisibleMarker( bool isVisible )
	{
		// Kept for markers added later by AddMarker, and applied right away to every in-use
		// marker.
		isVisibleMarker = isVisible;

		for ( int j = 0; j < _marker2Pools.Count; ++j) {
			for (int i = 0; i < _marker2Pools[j].InUseObjects.Count; ++i) {
				if (_marker2Pools [j].InUseObjects [i] != null) {
					_marker2Pools[j].InUseObjects[i].SetVisible (isVisible);
				}
			}
		}
	}
}
