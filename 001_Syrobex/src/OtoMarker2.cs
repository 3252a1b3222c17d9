/*
 * Base class that moves a marker toward its judge line. Subclasses supply HeadDistance,
 * TailDistance and OnlineDuration. OnlineDistance turns a time into a fraction of OnlineDuration,
 * UseDistance reshapes it, and Position maps it onto a straight start-to-end path or along an
 * OtoTimeline before AdjustPosition scales it and adds depth. An Initialize overload must run
 * before UpdateAppearance, because it sets the inverse duration, line number, state and trail
 * bookkeeping that every update reads. Each update then places the marker, scales its light, draws
 * the simultaneous-press line, restores trails, fades alpha and steps any reward banner that
 * PopupRewardBanner queued.
 */
using System;
using UnityEngine;


/*
 * マーカーの位置を動かす親クラス
 */
public abstract class OtoMarker2 : OtoBehavior
{
	//マーカーの状態
	public enum STATE {INITIAL, PERFORMING, STRUCK_DISAPPEARING, MISSED_DISAPPEARING, IGNORED_DISAPPEARING, DONE};
	public enum SPRITE_STATE {NORMAL, FEVER};
	public STATE State;
	


	//マーカーが消えていくときのパーティクル半径
	public float OuterRadius = 50;
	//同上
	public float InnerRadius = 20;
	//同上、パーティクルの色
	public Color ParticleColor = Color.clear;

	//消滅演出をした時間
	protected int preTime = 0;
	

	/*<parameters>
		_mysprite;	操作対象となるマーカー画像(※ノーツの球画像) 
		_myspriteLigit; ライトの画像
		_scaler;ノーツの大きさ変化をさせるTransform
		_distanceRate;
		adjustDistance; 距離補正のための下駄
		_attribute;属性
		_lineRate;対象となるラインを変更するときの倍率
		headDistance;
	*/
	public Transform _scaler;
	/// <summary>
	/// Neither this field nor _lineRate is read anywhere in this class; Initialize resets _lineRate
	/// to 1 on each call.
	/// </summary>
	protected float _distanceRate = 1f;
	protected float _lineRate;
	public float headDistance;
	/// <summary>
	/// Subtracted in UseDistance. It cancels the 0.04 × OnlineDuration lead that OnlineDistance
	/// adds, so with this default the used distance is exactly 0 at the target time.
	/// </summary>
	protected float adjustDistance = 0.04f;
	/*<parameters>*/

	/*<sprites>
	 _mysprite;操作対象となるマーカー画像(※ノーツの球画像) 
	 _myspriteLigit; ライトの画像
	_eventItemSprite; タスクの玉にアイテムが乗っている時の、乗っているアイテム画像 
	_lightScale; ライトの伸び切ってる時のスケール 
	*/
	//ライト用の画素位置のスケール
	protected Vector2 lightScaleMin = new Vector2(-1.3f, -5.3f);//奥
	/// <summary>
	/// SetLightScale blends between these two vectors: lightScaleMax at distance 0 and
	/// lightScaleMin at distance 1.
	/// </summary>
	protected Vector2 lightScaleMax = new Vector2(3.85f, 4.6f);//手前
	//ライト用の位置調整値配列
	protected Vector2[] lightPositionList = new Vector2[]{
		new Vector2(-0.17f, 0.48f),
		new Vector2(-0.2f, 0.46f),
		new Vector2(-0.22f, 0.46f),
		new Vector2(-0.25f, 0.44f),
		new Vector2(-0.3f, 0.4f),
		new Vector2(-0.33f, 0.4f)
	};

	//ライト用の角度
	protected float[] lihgtAngleList = new float[]{
		10f, 15f, 20f, 25f, 30f, 35f
	};

	//回転などの設定
	protected int depthBase = 1;
	//同時押し生成用
	public int maxDepth = 10;

	public SpriteRenderer _mysprite;
	public SpriteRenderer _myspriteLight; 
	public SpriteRenderer _eventItemSprite;
	//とっきた
	protected bool isPerfectTaped = false;
	/*<sprites>*/


	/*<GameMode>
	_mysprite;操作対象となるマーカー画像(※ノーツの球画像) 
	_myspriteLigit;ライトの画像
	rotateItemAxis;演出用回転画像
	_attribute;属性
	useSyncroSpriteNumber; 二重押し生成によって格納されていく。0なら通常3なら４つ押し
	gameTempo;ゲームテンポ
	isFirstUpdate;初期化?
	*/	
	//ゲームモードのテンポ情報
	protected OtoTempo gameTempo;
	/// <summary>
	/// True from Initialize until the first UpdateAppearance. That first update always positions
	/// the marker, even when it is not yet within distance 1.
	/// </summary>
	protected bool isFirstUpdate;
	private AppDefine.PARAM_ATTRIBUTE _attribute;

	protected int useSyncroSpriteNumber;//同時押しで使用する際の組み

	protected Vector3 _initialOffset;
	


	protected Quaternion _neutralRotation;
	protected Animation _animation;
	/*<GameMode>*/

	/*<Timeline>
	 _invOnlineDuration;onlineの時間値
	_lastTimelineVertIndex;前回の頂点の格納値(最初はじまり時点でTimelineの頂点数)
	_Timeline; Timelineの構造体
	*/
	protected double _invOnlineDuration;
	/// <summary>
	/// Vertex hint passed to OtoTimeline.CoordAt and replaced by the index it returns. The timeline
	/// Initialize starts it at the last vertex.
	/// </summary>
	protected int _lastTimelineVertIndex;
	/// <summary>
	/// Only set by the timeline Initialize overload. Position(distance) uses it only while
	/// useCurveTimeline is true.
	/// </summary>
	public OtoTimeline Timeline { get; protected set; }	
	/*</Timeline>*/

	/*<Position>
	_animation;おそらくアニメーション表示切り替えと思われる
	useCurveTimeline;(Timeline描画かどうか)
	startPos/endPos = スタート位置(画面外的な)/ エンド位置(最終ラインの判定位置的な)
	*/
	public virtual bool isDummy { get { return false; } }
	public bool IsInitial	{ get { return State == STATE.INITIAL; } }
	public bool IsPerforming { get { return State == STATE.PERFORMING; } }
	public bool IsPerformed { get { return State != STATE.INITIAL && State != STATE.PERFORMING; } }
	/// <summary>
	/// Covers the three *_DISAPPEARING states. DONE is excluded here, but IsDisAappear includes it.
	/// </summary>
	public bool IsDisappearing { get { return State == STATE.STRUCK_DISAPPEARING || State == STATE.MISSED_DISAPPEARING || State == STATE.IGNORED_DISAPPEARING; } }
	public virtual bool isLongNote { get { return false; } }
	public virtual bool isSlideNote { get { return false; } }
	public bool IsDisAappear { get{ if(IsDisappearing)return true;if(IsDone)return true; return false;}}
	public bool IsDone { get { return State == STATE.DONE; } }
	public Vector3 startPos { get; protected set; }
	public Vector3 endPos { get; protected set; }
	public OtoTimeSpan VisibleSpan { get; set; }
	public bool useCurveTimeline { get; protected set; }
	/*</Position>*/


	protected bool isUpdated(int time) { return time <= preTime; }

	public virtual AppDefine.PARAM_ATTRIBUTE Attribute
	{
		get
		{
			return this._attribute;
		}

		set
		{
			this._attribute = value;
		}
	}

	/// <summary>
	/// 現在のライン数とライン番号
	/// maxLine=最大のライン数(0始まり)
	/// lineNumber=現在のライン数(対象となるライン=0始まり)
	/// </summary>
	public int maxLine { get; protected set; }
	public int lineNumber { get; protected set; }
	public bool isLeft { get { return lineNumber <= 2; } }


	/*<Syncro>
	isSyncroTapped==syncroTargetHeadMarker				;二重押しのタイミング値[OtoNoteMarker(this)]
	=lineToSynchroMarker.IsPerfectTapped				;
	
	*/
	/// <summary>
	/// 自分のターゲットマーカー(二重押しのヘッドマーカー)
	/// isSyncroTapped=自分とターゲットが押せたかどうか
	/// syncroQuality=目標地点に対してのタップした距離の精度?
	/// useSyncroSpriteNumber=同時押しの組み合わせ情報が格納
	/// </summary>
	public OtoNoteMarker syncroTargetHeadMarker { get; protected set; }
	/// <summary>
	/// Requires both a head target set by SetSyncroHeadTarget and the global needSyncroTap option
	/// to be on.
	/// </summary>
	public virtual bool isSyncroMarker { get { return syncroTargetHeadMarker != null && MusicOptionData.needSyncroTap; } }
	/// <summary>
	/// With no head target there is nothing to wait for, so this reports true.
	/// </summary>
	public bool isSyncroTargetTaped { get { if(syncroTargetHeadMarker == null){return true;} return syncroTargetHeadMarker.isSyncroTaped; } }
	public virtual bool isSyncroTaped
	{
		get
		{
			return this._isSyncroTaped;
		}
		set
		{
			this._isSyncroTaped = value;
		}
	}

	/// <summary>
	/// The head distance from the previous UpdateAppearance. A drop from above 0 to 0 or below
	/// shows the marker passing its target during that update.
	/// </summary>
	public float preDistance { get; protected set; }
	/*</Syncro>*/
	//距離比率の下駄をはかせる(基本1以下の数値が当初は設定されている)
	protected float _attriDistance;
	//入力許容範囲
	public virtual float flickBonus { get { return 1f; } }

	/*<State>
	_isFirstUpdate;	初期化の時に使用
	*/
	//現在表示されているか
	public bool isVisible;
	public SPRITE_STATE prevSpriteState;
	protected float accel1 = 0f;
	protected float accel2 = 0;
	/*</State>*/

	/*<laneLine> 
		レーンのデータ
		_stateTimelineVert; タイムラインで使用する頂点数 
		standardZ;Timelineが生成される際の下駄となる(別途ステージ回とかで呼ばれる時に使用する)
	*/
	//何個あるかだから0始まり
	protected int _lineMaxCount = 0;
	protected int lineSpriteIndex = 0;
	/*</laneLine>*/

	/*<particle>
		Particle;anti_spin2D.cs?;
		particle; コライダー的な必要な奴とパーティクルが入ってる。
		trail; パーティクルの子オブジェクトの軌道
		_trailTime; パーティクルオブジェクトの軌道情報の保管
	*/
	public ParticleSystem particle;
	/// <summary>
	/// Number of active updates left before the trail times saved in trailTime are restored.
	/// Initialize sets it to 2.
	/// </summary>
	private int reserveTrailFrame;
	protected bool reservePinpointParticle;
	protected bool isFinishParticle;
	public TrailRenderer[] trail;
	/// <summary>
	/// Holds each trail's original time. Initialize zeroes the live times, and UpdateAppearance
	/// puts them back later.
	/// </summary>
	private float[] trailTime;
	/*</particle>*/

	/*<accessory>
	rotateItemAxis;シウマイの果物が入ってる
	orderSprites;atrribue?属性的な？attributeの意味が良く分からんです。簡易的に言えば落ちたときに出す画像
	EventItemSprite;タスクのItem表示情報
	t_efCon;押したりタイミング調整するタスクのエフェクト
	
	*/

	[SerializeField]
	protected RotateItemAxis[] rotateItemAxisList;
	public SpriteRenderer[] orderSprites;

	public bool isReleased;

	/*<nextLine>
	popLineNumber;Perfectの判定が表示されるライン番号
	checkNextPerformLoop;ライン強制操作の判定用?
	_nextStartPos; 次の持続がはじまるポジションに強制的に移動？
	IsPerfectTapped={trueかfalseか}
	reservedQuality;タップ時の判定
	wasSkillSupported;Skill演出フラグ
	*/
	protected bool popUpReward = false;
	protected OtoJudge.QUALITY reservedQuality;
	protected bool wasSkillSupported = false;
	protected int popLineNumber;
	/// <summary>
	/// Updates still to wait before a reserved banner is shown. PopupRewardBanner sets it to 1, so
	/// the banner appears on the second PopUpReservedBanner call.
	/// </summary>
	private int reserveRewardCount;
	/*</nextLine>*/

	/*<calc>
	_startVec;タイミング取りの始発点?
	
	remPos;移動距離的な?次のポジションと現在の座標等を管理してる
	useCurveTimelineがfalseの時に操作してた 結構使われてる
	scaleVec; マーカーのxyz軸値をセットする用
	*/
	Vector3 remPos;
	Vector3 scaleVec;
	Vector2 lightSiz;
	/*</calc>*/

	//差し込まれる吸着地点用
	/*<Nazo>
	syncroTargetHeadTran=自分に合致するtarget
	syncroPositionTarget;同時押しで追加でタップされたら座標位置をtranにつけてるから多分、それをする際の情報
	useParaboraBezier; 上がって下がるようにする(多分カーブさせてるのはParabolaBezierって奴だ)
	wasReparentSyncroTarget;妙な処理生成を抑制する用
	*/
	protected Transform syncroTargetHeadTran;
	public SpriteLineMaker lineToSynchroMarker;
	public GameObject syncroObjectRoot;
	public Transform syncroPotition;
	public Transform syncroPositionTarget;
	/// <summary>
	/// Makes sure syncroPositionTarget is moved under this marker's parent only on the first
	/// Initialize, even though the marker is initialized again on each reuse.
	/// </summary>
	private bool wasReparentSyncroTarget;
	/*</Nazo>*/

	public SpriteRenderer[] syncroSprites;
	public OtoMarkerNeedSprite[] lineChangeSpriteList;

	private bool _isSyncroTaped;
	public OtoJudge.QUALITY syncroQuality = OtoJudge.QUALITY.OUT_OF_RANGE;
	public bool syncroIsFinished = false;
	public OtoTimeSpan syncroPerformed;

	protected float vertexX = 0.5f;
	protected float vertexY = 100f;
	protected float lineAccel = 1.4f;
	/// <summary>
	/// Read from MusicOptionData once, when the object is constructed. Changing the option later
	/// has no effect on an existing marker.
	/// </summary>
	private float displacement = MusicOptionData.displacement;
	private float minLightSiz = 0.2f;

	public Color Color
	{
		get
		{
			// A ParticleColor left at all zeros (Color.clear) falls back to white. Any other
			// colour is used at full opacity.
			Color color = Color.white;
			if (!this._isClear(this.ParticleColor))
			{
				color = this.ParticleColor;
				color.a = 1f;
			}
			return color;
		}
	}

	public abstract float HeadDistance(int time);
	public abstract float TailDistance(int time);

	/*<method>
	UpdateDoubleTarget;同時押しマーカーに関して
	GetAlpha; マーカーが見えるか否かの距離判定
	UpdateAlpha; マーカーの透過値に関する操作
	PopUpReservedBanner;持続時間の時にPerfectボタン的なの操作
	OnDisappearMareker;消えた時にパーティクル停止
	UpdateAppearance;ノーツ位置情報を毎フレーム
	SetLightScale; ライトマーカー画像のスケーリング化
	EmitSyncroTapEffect; 同時押しマーカーが確定した時点でのパーティクル放出
	Initialize; 上からのノーツ進行ロード
	InitNotesDepth; マーカー生成時(どっかの処理でgameRunner.cs渡し)の重なり時の前後判定用に使用する
	SetVisible; マーカーの表示非表示
	SetSyncroHeadTarget; 二重押しで生成したLINE（糸)とかTargetMarkerとかBodyの方の情報管理
	InitMarkerSprite・SetMarkerSprite・SetSyncroSprite; 何かのSpriteチェンジのやつら
	OnlyHit; 二重押し処理で片押しされた場合に回避するように処理
	DisapearMarker; 消える直前の処理
	Reparent; 影響下におくTransForm突っ込んでる 
	HeadScale; 現状はMarker拡大縮小使用してない
	Position; マーカーの位置をratio 値で位置指定する奴ら・ノーツが進んでいく挙動はこっちで担当する
	*/
	//二重押しマーカーに関して
	protected void UpdateDoubleTarget(SpriteLineMaker lineMarker, float distance, Vector3 siz, Vector3 startPos, Vector3 endPos, OtoNoteMarker syncroMarker)
	{
		// Does nothing while this marker is disappearing, or once the partner is missing,
		// disappearing or done. In those cases the line is neither updated nor redrawn.
		if(lineMarker != null)
		{
			if (this.IsDisappearing)
			{
				return;
			}
			if (syncroMarker == null || syncroMarker.IsDisAappear)
			{
				syncroMarker = null;
				return;
			}
			lineMarker.UpdateLineMarker(this.IsDisappearing || this.IsPerforming);
			// The line is only stretched between the two positions while this marker's distance is
			// not negative. Its width follows siz.x.
			if (distance >= 0f)
			{
				lineMarker.SetVector(startPos, endPos);
				float num = 1f * siz.x;
				lineMarker.width = num;
				lineMarker.UpdateDraw();
			}
		}
	}

	//見えてる時の対象となる透過
	protected float GetAlpha(float distance)
	{
		if (!this.isVisible)
		{
			return 0f;
		}
		float result = 1f;
		// Beyond displayStartDistance, alpha falls linearly to 0 at distance 1. For example, with
		// a slope of 5 and a distance of 0.9, alpha is 5 × 0.1 = 0.5. Nearer than that threshold,
		// the marker stays fully opaque.
		if (distance > OtoGameRunner.Instance.displayStartDistance)
		{
			result = OtoGameRunner.Instance.displayAlphaSlope * (1f - distance);
		}
		return result;
	}

	//見えてる時の対象となる透過
	protected virtual void UpdateAlpha(float distance)
	{
		if(this._mysprite != null)
		{
			Color color = _mysprite.color;
			color.a = GetAlpha(distance);
			_mysprite.color = color;
		}
	}

	//持続処理の「Perfect」ボタン奴
	protected void PopUpReservedBanner()
	{
		// This is a two-step delay. With a count of 1, the first call only decrements it, and the
		// next call shows the banner and clears the reservation.
		if (popUpReward)
		{
			if (this.reserveRewardCount > 0)
			{
				reserveRewardCount--;
			}
			else 
			{
				// A reserved line outside the range of StageSet.TimelineSub falls back to this
				// marker's own lineNumber for the banner position.
				if (this.popLineNumber < 0 || this.popLineNumber >= OtoStage.Instance.StageSet.TimelineSub.Length )
				{
					OtoStage.Instance.ActivateRewardBanner(reservedQuality, lineNumber, OtoStage.Instance.StageSet.TimelineSub[lineNumber].position, wasSkillSupported);
				}else{
					OtoStage.Instance.ActivateRewardBanner(reservedQuality, popLineNumber, OtoStage.Instance.StageSet.TimelineSub[popLineNumber].position, wasSkillSupported);
				}
				reserveRewardCount = 1;
				popUpReward = false;
				reservedQuality = OtoJudge.QUALITY.OUT_OF_RANGE;
			}
		}
	}

	public abstract int OnlineDuration
	{
		get;
	}

	public void SetSpriteFromGameMode(SPRITE_STATE mode, int time)
	{
		// Sprites are told to play once the head is nearer than 0.9 of the online distance.
		bool playFlg = this.HeadDistance(time) < 0.9f;
		this.SetSpriteFromGameMode(mode, this.Attribute, playFlg, time);
	}

	public virtual void SetSpriteFromGameMode(SPRITE_STATE mode, AppDefine.PARAM_ATTRIBUTE attribute, bool playFlg, int time)
	{
		this.prevSpriteState = mode;
	}

	public float OnlineDistance(int targetTime, int time)
	{
		// Example: with OnlineDuration 1000 and targetTime 5000, time 4040 gives (960 + 40) / 1000
		// = 1.0, and time 5000 gives 0.04. This method needs _invOnlineDuration from Initialize. A
		// zero duration divides to infinity in double arithmetic, not to an exception.
		double num =  targetTime - time + (float)this.OnlineDuration * 0.04f;
		float value  = (float)( num * this._invOnlineDuration );
		return value;
	}

	//判定タイミングを+下駄かせてる
	public float UseDistance(float distance)
	{
		distance -= adjustDistance;
		if (!MusicOptionData.isUseDisplacement)
		{
			return distance;
		}
		// With the displacement option on, a positive distance d becomes d² + 2·d·displacement.
		// For example, d = 0.5 and displacement = 0.1 give 0.25 + 0.1 = 0.35. Past the target, the
		// negative distance is scaled by 0.1, so the marker creeps on slowly.
		if (distance > 0f)
		{
			return distance * distance + 2f * distance * displacement;
		}
		return distance * 0.1f;
	}

	public Vector3 Position(float distance)
	{
		if (this.useCurveTimeline)
		{
			return this.Position(distance, this.Timeline);
		}
		return this.Position(distance, this.startPos, this.endPos);
	}


	//開始時と終わりの位置から、beforeEffectTimeの-2秒の時間値からfromTime
	//生成直後緊急地点までの距離をratio 値で位置指定する
	//ノーツが動かすためのポジション計算をしてる奴と見た方がいいかな
	public Vector3 Position(float distance, Vector3 _start, Vector3 _end)
	{
		// Linear blend where distance 1 is _start and distance 0 is _end. For example, 0.25 gives
		// 0.25·_start + 0.75·_end. A distance outside 0 to 1 extrapolates beyond the ends.
		Vector3 vector = _start * distance + _end * (1f - distance);
		return this.AdjustPosition(vector, distance);
	}

	//判定始まるhead情報と終了のtail 情報を取ってきて
	//どのタイミング値でマーカーをどこに配置する用かを生成してる場所に残る情報を十分に利用している件
	//上と違うのはタイムラインの獲得しを行ってる点
	public Vector3 Position(float distance, OtoTimeline _timeline)
	{
		if (_timeline == null)
		{
			// With no timeline, the marker is parked 10 units up.
			return Vector3.up * 10f;
		}
		int vertIndex;
		Vector3 vector = _timeline.CoordAt(distance, this._lastTimelineVertIndex, out vertIndex);
		vector = this.AdjustPosition(vector, distance);
		// _initialOffset is the local position captured in Awake. It is only added on the timeline
		// path; the straight-line path does not add it.
		this.remPos = vector + this._initialOffset;
		this._lastTimelineVertIndex = vertIndex;
		return this.remPos;
	}

	protected virtual Vector3 AdjustPosition(Vector3 coordAt, float distance)
	{
		OtoGameRunner instance = OtoGameRunner.Instance;
		float num = instance.addYRate;
		// The x coordinate is always widened by accWidthRate, whichever trajectory is in use.
		coordAt.x *= instance.accWidthRate;//左右
		if(MusicOptionData.isUseParabola){
			coordAt.y *= num;//上下
			//放物線軌道を使用する場合
			if(distance > 0)
			{
				// In parabola mode, depth grows as d·(d + 0.4), so d = 0.5 gives 0.45·depthZ.
				// Depth is 0 at and past the target.
				coordAt.z = instance.depthZ * distance * (distance + 0.4f);
			}else{
				coordAt.z = 0f;
			}
		}else{
			// In the other mode, the height gain increases with the square of how far the distance
			// is beyond changeTiming, and depth is depthZ·d². For example, d = 0.5 gives
			// 0.25·depthZ.
			if (distance > instance.changeTiming)//実際に落ち始めるタイミング
			{
				float num2 = distance - instance.changeTiming;
				num += num2 * num2 * instance.maxHeightRate * instance.accHeightRate;
			}
			coordAt.y *= num;
			coordAt.z = instance.depthZ * distance * distance;
		}
		return coordAt;
	}

	public Vector3 HeadPosition(int time)
	{
		// HeadPosition and TailPosition both pass the raw distance through UseDistance before
		// Position. Callers must not pass an already-reshaped value.
		float distance = this.UseDistance(this.HeadDistance(time));
		return this.Position(distance);
	}

	public Vector3 HeadPosition(float distance)
	{
		return this.Position(this.UseDistance(distance));
	}

	public Vector3 TailPosition(int time)
	{
		float distance = this.UseDistance(this.TailDistance(time));
		return this.Position(distance);
	}

	public Vector3 TailPosition(float distance)
	{
		return this.Position(this.UseDistance(distance));
	}

	public static void Reparent(Transform self, Transform parent)
	{
		// SetParent keeps world placement by default, which would rewrite the local values.
		// Restoring them keeps the same local offset and scale under the new parent. World
		// rotation is then reset to identity.
		Vector3 localPosition = self.localPosition;
		Vector3 localScale = self.localScale;
		self.SetParent(parent);
		self.localPosition = localPosition;
		self.localScale = localScale;
		self.rotation = Quaternion.identity;
	}

	//ゲーム開始前に初期化するメソッド
	public virtual void Initialize(int linenumber, OtoTimeSpan visibleSpan, OtoTempo tempo)
	{
		// This shared reset runs on every reuse of the marker. It must run after the
		// overload-specific setup, which has already chosen the path and parent.
		this.State = STATE.INITIAL;
		this.gameTempo = tempo;
		this.lineNumber = linenumber;
		this.maxLine = OtoGameRunner.Instance.Game.timelineSub.Count;
		this.VisibleSpan = visibleSpan;
		this._lineRate = 1f;
		this.syncroTargetHeadTran = null;
		this.syncroTargetHeadMarker = null;

		//同時押しの場合のsyncroマーカー
		if(this.lineToSynchroMarker != null)
		{
			this.lineToSynchroMarker.InitLineMarker(isLeft);
			this.lineToSynchroMarker.SetActivate(false);
		}
		if (syncroPositionTarget == null)
		{
			syncroPositionTarget = new GameObject("SyncroPosition").transform;
		}

		if (!wasReparentSyncroTarget)
		{
			// The syncro position object is made a sibling of this marker rather than a child, so
			// this marker's own movement does not carry it along.
			this.syncroPositionTarget.SetParent(this.mTran.parent);
			wasReparentSyncroTarget = true;
		}

		// OnlineDuration must already be valid here. For OtoNoteMarker that means Note has to be
		// assigned before this call.
		_invOnlineDuration = 1 / (double)OnlineDuration;

		//アイテムの画像
		if(this._eventItemSprite)
		{
			_eventItemSprite.enabled = false;
		}

		//同時押し画像
		if (this.syncroObjectRoot != null)
		{
			this.syncroObjectRoot.SetActive(false);
		}

		isSyncroTaped = false;
		this.syncroQuality = OtoJudge.QUALITY.OUT_OF_RANGE;
		this.reserveRewardCount = 0;
		this.isPerfectTaped = false;
		this.isFirstUpdate = true;
		this.popUpReward = false;

		// Re-applies whatever visibility was last set, so the sprite renderers match isVisible
		// after reuse.
		this.SetVisible(isVisible);
		this.SetSyncroSprite(null);
		this.useSyncroSpriteNumber = 0;

		this.reserveTrailFrame = 2;
		if (this.particle != null)
		{
			particle.gameObject.SetActive(true);
		}

		if(this.trailTime == null)
		{
			// Created once and reused afterwards. It is sized to the trail array as it is at that
			// moment.
			this.trailTime = new float[this.trail.Length];
		}
		if (trail != null)
		{
			for (int i = 0; i < trail.Length; i++)
			{
				if (trail[i] != null)
				{
					trail[i].enabled = true;
					// Trails are zeroed so the first frames after repositioning do not draw a
					// streak from the marker's old spot. UpdateAppearance restores them after two
					// active updates.
					trailTime[i] = trail[i].time;
					trail[i].time = 0;
				}
			}
		}

		//スプライトの切り替え情報
		if(this._lineMaxCount == 0)
		{
			this._lineMaxCount = OtoStage.Instance.Conf.TimeLineSub.Length;
		}
		if (this.lineNumber >= this._lineMaxCount / 2)
		{
			this.lineSpriteIndex = this._lineMaxCount -(this.lineNumber + 1);
		}else{
			this.lineSpriteIndex = this.lineNumber;
		}

		if(this.rotateItemAxisList == null)
		{
			// Kept non-null, because UpdateAppearance iterates this list without a null check.
			this.rotateItemAxisList = new RotateItemAxis[0];
		}
		foreach(RotateItemAxis item in this.rotateItemAxisList){
			if(item != null)
			{
				// Items are disabled here and advanced only by the direct Update calls in
				// UpdateAppearance.
				item.enabled = false;
			}
		}
	}

	public virtual void Initialize(int linenumber, Vector3 startPos, Vector3 endPos, Transform parent, OtoTimeSpan visibleSpan, OtoTempo tempo)
	{
		this.useCurveTimeline = false;
		this.startPos = startPos;
		this.endPos = endPos;
		OtoMarker2.Reparent(this.transform, parent);
		Initialize(linenumber, visibleSpan, tempo);
	}


	public virtual void Initialize(int linenumber, OtoTimeline timeline, OtoTimeSpan visibleSpan, OtoTempo tempo)
	{
		if (timeline == null)
		{
			// A null timeline leaves the marker completely uninitialized: no state reset and no
			// reparenting.
			return;
		}
		this.useCurveTimeline = true;
		this.Timeline = timeline;
		this._lastTimelineVertIndex = this.Timeline.VertexCount - 1;
		OtoMarker2.Reparent(this.transform, timeline._gameObject.transform); 
		Initialize(linenumber, visibleSpan, tempo);
	}


	public void InitNotesDepth(int depthIndex)
	{
		if(orderSprites.Length > 0)
		{
			// Each depth step moves the block down by 8 sorting orders, so later markers draw
			// behind earlier ones. For example, depth 2 with 3 sprites gives −16 − 3 = −19, and
			// the orders become −19, −18 and −17.
			int index = -depthIndex * 8 - orderSprites.Length;
			
			for (int i = 0; i < orderSprites.Length; i++)
			{
				if (orderSprites[i] != null)
				{
					orderSprites[i].sortingOrder = index + i;
				}
			}
		}

	}

	public virtual void SetVisible(bool visible)
	{
		this.isVisible = visible;
		if (this._mysprite)
		{
			this._mysprite.enabled = this.isVisible;
		}

		if (this._myspriteLight)
		{
			this._myspriteLight.enabled = this.isVisible;
		}
	}

	public void SetEventItemSprite(Sprite sprite)
	{
		if (this._eventItemSprite)
		{
			this._eventItemSprite.sprite = sprite;
			this._eventItemSprite.enabled = true;
		}
	}

	public virtual void SetSyncroHeadTarget(OtoNoteMarker target, Transform targetTran, int nowSyncroCount, bool isMain = true)
	{

		this.syncroTargetHeadTran = targetTran;
		this.syncroTargetHeadMarker = target;
		if(this.lineToSynchroMarker != null)
		{
			this.lineToSynchroMarker.SetMidObject(isMain);
		}

		//メインのタイミング(実際にタップさせれば合致ノーツ可能な物)
		if (isMain)
		{
			if (lineToSynchroMarker != null)
			{
				lineToSynchroMarker.SetActivate(true);
			}
			// This reads the target's line marker, so a main syncro link needs a non-null target.
			if (syncroTargetHeadMarker.lineToSynchroMarker != null)
			{
				this.syncroTargetHeadMarker.lineToSynchroMarker.SetActivate(true);
			}

		}

		// Stored one higher than the count, so 0 is kept for a marker with no simultaneous
		// partner. The value indexes syncroSpriteList in SetMarkerSprite.
		useSyncroSpriteNumber = nowSyncroCount + 1;
		if (syncroObjectRoot != null)
		{
			syncroObjectRoot.SetActive(true);
		}
	}


	public void InitMarkerSprite()
	{
		// A line sprite index outside the list is skipped, leaving the current sprite unchanged.
		if (this.lineChangeSpriteList.Length > this.lineSpriteIndex)
		{
			this.SetMarkerSprite(this.lineChangeSpriteList[this.lineSpriteIndex], this.useSyncroSpriteNumber);
		}
	}

	protected virtual void SetMarkerSprite(OtoMarkerNeedSprite useSprite, int useSyncroIndex)
	{
		if (useSprite == null)
		{
			return;
		}
		this._mysprite.sprite = useSprite.mainSprite;
		if (this.syncroSprites == null || this.syncroSprites.Length == 0)
		{
			return;
		}
		// A syncro index beyond this sprite set's list clears the syncro sprites rather than
		// keeping stale ones.
		if (useSprite.syncroSpriteList.Length > useSyncroIndex)
		{
			SetSyncroSprite(useSprite.syncroSpriteList[useSyncroIndex]);
		}else{
			SetSyncroSprite(null);
		}
	}

	private void SetSyncroSprite(Sprite sp)
	{
		for (int i = 0; i < this.syncroSprites.Length; i++)
		{
			this.syncroSprites[i].sprite = sp;
		}
	}

	/// <summary>
	/// 同時押しの時に、実装
	/// </summary>
	public virtual void OnlyHit()
	{
		if(this.lineToSynchroMarker != null)
		{
			this.lineToSynchroMarker.HitTarget();
		}
	}

	//ノーツマーカーのサイズ感を調整する場所だったけど今は使っていない
	public virtual void InitScale(float size)
	{
		if(this._mysprite != null)
		{
			scaleVec = Vector3.one * size;
			scaleVec.z = 1;
			this._mysprite.transform.localScale = scaleVec;
		}

	}

	public virtual void UpdateAppearance(int time)
	{

		this.preDistance = headDistance;
		this.headDistance = this.HeadDistance(time);
		// A marker not yet within distance 1 is moved far off-screen. The first update after
		// Initialize is exempt, so it is always placed on its path once.
		if (!this.isFirstUpdate && this.headDistance > 1f)
		{
			this.preTime = time;
			mTran.localPosition = Vector3.up * 100000;
		}
		else
		{
			this.isFirstUpdate = false;
			if (this.isPerfectTaped)
			{
				// After a perfect tap, the marker snaps to its parent's origin instead of
				// following its path.
				this.mTran.localPosition = Vector3.zero;
			}
			else
			{
				//ノーツの現在位置を随時取ってくる場所
				this.mTran.localPosition = this.HeadPosition(this.headDistance);
			}

			if (this._myspriteLight)
			{
				SetLightScale(_myspriteLight.transform, this.headDistance);
			}
			//二重押しの処理
			if (this.syncroTargetHeadTran != null)
			{
				// The simultaneous-press line runs from this marker's world position to the head
				// target's world position.
				UpdateDoubleTarget(this.lineToSynchroMarker, this.headDistance, Vector3.one, this.mTran.position, this.syncroTargetHeadTran.position, this.syncroTargetHeadMarker);
			}

			//Particleの軌跡(消える時の軌跡)
			if (this.reserveTrailFrame > 0 && base.gameObject.activeInHierarchy)
			{
				this.reserveTrailFrame--;
				if (this.reserveTrailFrame <= 0 && this.trail != null)
				{
					for (int i = 0; i < trail.Length; i++)
					{
						if (this.trail[i] != null)
						{
							trail[i].time = trailTime[i];
						}
					}
				}
			}

			switch (this.State)
			{
				case OtoMarker2.STATE.INITIAL:
				// Alpha is only driven while the marker is waiting or being played. Disappearing
				// and done markers keep their last alpha.
				case OtoMarker2.STATE.PERFORMING:
				{
					this.UpdateAlpha(this.headDistance);
					break;
				}
			}

			this.PopUpReservedBanner();
			// Stored only on updates that actually positioned the marker, or when parking it out
			// of range.
			this.preTime = time;
			foreach (RotateItemAxis item in rotateItemAxisList)
			{
				if(item != null)
				{
					item.Update();
				}
			}
		}
	}

	//Particle辺
	protected void OnDisapearMareker()
	{
		// Hides the particle object and stops the trails. Initialize turns both back on when the
		// marker is reused.
		if (particle != null)
		{
			particle.gameObject.SetActive(false);
		}

		if (this.trail != null)
		{
			for (int i = 0; i < trail.Length; i++)
			{
				if (this.trail[i] != null)
				{
					this.trail[i].enabled = false;
				}
			}
		}
	}

	//ライト(モブ子さんマーカーのこと)の拡大縮小（距離で）
	protected void SetLightScale(Transform target, float distance)
	{
		// A negative distance is clamped to 0, so past the target the light stays at full size.
		if (distance < 0)
		{
			distance = 0;
		}
		float rate = 1 - distance;
		lightSiz = rate * lightScaleMax + distance * lightScaleMin;
		// The y scale is never allowed below −0.2. For example, distance 0.5 blends y to 0.5·4.6 +
		// 0.5·(−5.3) = −0.35, which is then raised to −0.2, while x becomes 1.275.
		if(lightSiz.y < -minLightSiz)
		{
			lightSiz.y = -minLightSiz;
		}
		target.localScale = (Vector3)lightSiz;
	}

	//同時押しが確定した時点で発生するParticle
	public void EmitSyncroTapEffect()
	{
		if(this.lineToSynchroMarker != null)
		{
		}
	}

	//何かマーカーが消える直前で何か処理入れる奴
	public virtual void DispApearMarker()
	{
		// Jumps straight to DONE, skipping the disappearing states.
		this.State = STATE.DONE;
	}

	protected Vector3 HeadScale(Vector3 baseScale, float distance)
	{
		//最終ラインのノーツの大きさだけ変える処理できたけど
		//全体的に見づらくなるし 中央にあわせる方向ならやってもいいかな
		
		if(isLeft)
		{
			return Vector3.one;
		}else{
			return Vector3.one;
		}
	}

	//指定したポジションに取ってくるための処理・・・
	protected override void Awake()
	{
		base.Awake();
		// Captures the prefab's local position once. It is later added to every timeline-based
		// position.
		this._initialOffset = this.mTran.localPosition;
		this._animation = base.GetComponent<Animation>();
		if(this._scaler == null)
		{
			_scaler = this.transform;
		}

		if(OtoGameRunner.Instance.Game != null)
		{
			if(OtoGameRunner.Instance.Game.timelineSub != null)
			{
				if(OtoGameRunner.Instance.Game.timelineSub.Count == 3){
					//３本レーンはベジエをすこし調整させてる奴
					lineAccel= 1.0f;
					// accel1 and accel2 are derived from these. With vertexX 0.5, both equal
					// −vertexY / 0.25, which is −600 for three lanes and −400 otherwise.
					vertexY = 150.0f;
				}else{
					lineAccel= 1.4f;
					vertexY = 100.0f;
				}
				accel1 = -vertexY / ((1-vertexX) * (1 - vertexX));
				accel2 = -vertexY / (vertexX * vertexX);
			}
		}
	}

	public virtual void PopupRewardBanner(OtoJudge.QUALITY quality, bool isSkillSupport = false, int linenum = int.MinValue)
	{
		if(linenum < 0)
		{
			// The int.MinValue default, or any negative line, means this marker's own line.
			linenum = this.lineNumber;
		}

		if( OtoJudge.QUALITY.OUT_OF_RANGE == quality)
		{
			return;
		}
		// A MISS, or a result arriving while another banner is still pending, is shown at once.
		// Any other result is reserved and shown by PopUpReservedBanner two calls later.
		if ( quality == OtoJudge.QUALITY.MISS || this.popUpReward)
		{
			OtoStage.Instance.ActivateRewardBanner(quality, linenum, OtoStage.Instance.StageSet.TimelineSub[linenum].position, isSkillSupport);
		}
		else
		{
			this.reservedQuality = quality;
			this.popLineNumber = linenum;
			this.popUpReward = true;
			this.reserveRewardCount = 1;
			this.wasSkillSupported = isSkillSupport;
		}
	}
	protected virtual void _emitPinpointParticles(OtoGame game, OtoStage stage, OtoJudge.QUALITY quality, bool finish = false)
	{
	}

	protected bool _isClear(Color col)
	{
		// This is an exact comparison of all four channels with zero, so only a fully zero colour
		// counts as clear.
		return col.r == 0f && col.g == 0f && col.b == 0f && col.a == 0f;
	}
}
