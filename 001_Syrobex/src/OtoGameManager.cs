/*
 * Manages pooled note objects for a lane-based rhythm display and scores player input against
 * them. On initialization, ObstacleManagerBase reads an event list and builds one pool per
 * distinct object type. Each UpdateObject call first hands itself to the event list together with
 * the display window. It then updates every active object and returns objects that reached DONE to
 * their pool. AddMarker takes objects from the pools and links notes that share start or end
 * times. Performed picks, for each line, the unjudged object closest to its timing and strikes its
 * head or tail. ObstacleObjectBase is a per-note state machine that places itself between startPos
 * and endPos by a normalized distance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Subclasses decide the object type, create objects from prefabs and set their positions, while
/// this base owns pooling, the per-frame update and input judging.
/// </summary>
public abstract class ObstacleManagerBase : MonoBehaviour , IMarkerManager
{
	/// <summary>
	/// ライン数
	/// </summary>
	protected int lineMax;

	/// <summary>
	/// 仮想周波数
	/// </summary>
	protected int audioFrequency;

	/// <summary>
	/// プールされたオブジェクトを格納するTransform
	/// </summary>
	[SerializeField]
	protected Transform trnPoolRoot;

	/// <summary>
	/// Converted to time units by GetOnlineDuration, so with the default 5 and an audioFrequency of
	/// 1000 a note is online for 5000 units.
	/// </summary>
	[SerializeField] [DisplayName("ノーツが流れる時間")]
	protected float dispNoteTime = 5;

	/// <summary>
	/// ActiveなObstacleObjのキャッシュリスト
	/// </summary>
	protected List<ObstacleObjectBase> activeObjectList;

	/// <summary>
	/// プールされているオブジェクトを格納するディクショナリ
	/// </summary>
	protected Dictionary<int, List<ObstacleObjectBase>> pooledObjectData = new Dictionary<int, List<ObstacleObjectBase>>();

	/// <summary>
	/// 削除予定リスト
	/// </summary>
	private List<ObstacleObjectBase> removeObjList = new List<ObstacleObjectBase>();

	// tempo
	protected OtoTempo tempo;

	// Monoto event
	protected OtoEventList eventList;

	/// <summary>
	/// The object most recently added by AddMarker, kept so the next note with the same start time
	/// can be linked to it as a simultaneous note.
	/// </summary>
	private ObstacleObjectBase reserveObject;
	/// <summary>
	/// The most recent sustained object, kept until a later note ends after it, so notes that start
	/// or end at its end time can be linked.
	/// </summary>
	private ObstacleObjectBase reserveLongObject;

	/// <summary>
	/// OtoTimingEventからobjectTypeを取得します。
	/// </summary>
	protected abstract int GetObjectType(OtoNoteEvent note);

	/// <summary>
	/// 指定のobjecttypeに基づき、プレハブからオブジェクトを生成します。
	/// </summary>
	protected abstract ObstacleObjectBase CreateObject(int objectType);

	/// <summary>
	/// 初期化を行います。
	/// </summary>
	protected abstract void InitObject(ObstacleObjectBase obj, int linenum, OtoNoteEvent note, int objType);

	/// <summary>
	/// False until InitializeObjectManager has set the event list.
	/// </summary>
	public bool isFinished
	{
		get
		{
			if (null == eventList)
			{
				return false;
			}
			return eventList.IsFinished; 
		}
	}

	/// <summary>
	/// MonotoのObjectManager初期化関数です。
	/// </summary>
	public virtual void InitializeObjectManager(OtoEventList _eventList, int lineMax, int audioFrequency, int activeObjCapacity = 50, int poolObjCapacity = 20)
	{
		this.eventList = _eventList;
		this.tempo = eventList.InitialTempo;
		this.lineMax = lineMax;
		this.audioFrequency = audioFrequency;
		// Must be created before the pooling loop below, because PoolObject reads
		// activeObjectList.
		this.activeObjectList = new List<ObstacleObjectBase>(activeObjCapacity);

		// Called after tempo and line data are set, and before any objects are created.
		eventList.ProcessPrePeriodEvent(this);

		// Only the first note of each object type builds a pool, filled with poolObjCapacity
		// objects; later notes of an already seen type add nothing.
		foreach(var ev in eventList.getEvents)
		{
			if(ev is OtoNoteEvent)
			{
				var objectType = GetObjectType(ev as OtoNoteEvent);
				if(!pooledObjectData.ContainsKey(objectType))
				{
					pooledObjectData.Add(objectType, new List<ObstacleObjectBase>(poolObjCapacity));
					for (int i = 0; i < poolObjCapacity; i++)
					{
						// PoolObject files the object under obj.objectType and not under the
						// loop's objectType, so the two keys match only if CreateObject sets that
						// field.
						PoolObject(CreateObject(objectType));
					}
				}
			}
		}
	}

	/// <summary>
	/// プールされているオブジェクトから指定のものを１つ取得します
	/// プールされていない場合は新規で生成して返却します。
	/// </summary>
	protected ObstacleObjectBase GetPooledObject(int objectType, int line)
	{
		// Takes the last element so the removal costs nothing to shift. When the pool is empty or
		// the type is unknown, a new object is created, so the total count can grow past the
		// initial capacity.
		ObstacleObjectBase obj = null;
		if (pooledObjectData.ContainsKey(objectType) && pooledObjectData[objectType].Count > 0)
		{
			var list = pooledObjectData[objectType];
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}
		else
		{
			obj = CreateObject(objectType);							// オブジェクトの生成
		}

		return obj;
	}

	/// <summary>
	/// オブジェクトを容器にプールする。
	/// </summary>
	protected void PoolObject(ObstacleObjectBase obj)
	{
		// Safe to call on objects that were never active, as during initialization.
		if (activeObjectList.Contains(obj)) 							// 管理下にあるなら管理から外す
		{
			activeObjectList.Remove(obj);
		}
		obj.SetActive(false);											// 非アクティブ化
		if (!pooledObjectData.ContainsKey(obj.objectType))				// プール容器がなければ作る
		{
			pooledObjectData.Add(obj.objectType, new List<ObstacleObjectBase>());
		}
		// Pooled objects are reparented under trnPoolRoot. InitObject later moves only tailObj,
		// and moving the object itself back is left to subclasses.
		obj.transform.SetParent(trnPoolRoot);							// プール容器の子オブジェクトに
		pooledObjectData[obj.objectType].Add(obj);						// プール
	}

	/// <param name="now">Now.</param>
	public void UpdateObject( int now)
	{
		if (null == eventList)
		{
			return;
		}

		// Runs before the update loop, so markers added in this frame are updated in the same
		// frame.
		ProcessEvent( now);

		foreach (ObstacleObjectBase obj in activeObjectList)
		{
			obj.UpdateObject(now);
			if( !obj.isActive)
			{
				// Collected instead of pooled here, because PoolObject removes from
				// activeObjectList, and changing a list while foreach walks it throws.
				removeObjList.Add(obj);
			}
		}

		if(removeObjList.Count > 0)
		{
			foreach(ObstacleObjectBase obj in removeObjList)
			{
				PoolObject(obj);
			}
			removeObjList.Clear();
		}
	}

	/// <summary>
	/// 表示可能時間(オンライン時間)を返します。
	/// </summary>
	/// <returns>The online duration.</returns>
	protected int GetOnlineDuration(float _dispNoteTime)
	{
		// Truncated toward zero, e.g. 5 × 44100 gives 220500, and 2.5 × 3 gives 7.
		return (int)(_dispNoteTime * audioFrequency);
	}

	/// <summary>
	/// イベントリストを先読みししつつ実行させると共に、発生するオブジェクトの管理を行います。
	/// </summary>
	protected virtual void ProcessEvent(int now)
	{
		// Passes the window length and this manager, which the event list receives as its
		// IMarkerManager.
		eventList.ProcessEvent(now, GetOnlineDuration(dispNoteTime), null, this);
	}

	/// <summary>
	/// 使用する BPM と拍子を固定させる
	/// </summary>
	/// <param name="period">Period.</param>
	public virtual void SetPeriodEvent(OtoPeriodEvent period)
	{
		//nop
	}

	/// <summary>
	/// オブジェクトを生成し、アクティブリストに追加する
	/// </summary>
	public virtual void AddMarker(OtoNoteEvent note,int linenumber, int onlineFrom)
	{
		var objectType = GetObjectType(note);										// 生成するオブジェクトタイプを取得
		var obj = GetPooledObject(objectType, linenumber);							// オブジェクトの生成
		if (null != obj)															// 生成出来ているか
		{
			obj.SetActive(true);													// アクティブ化

			//判定を行うオブジェクトに行末調整オブジェクトの情報を泊付けする
			InitObject( obj, linenumber, note, objectType);

			// First branch: a hold spanning 100–200 and a new note starting at 200 make the hold's
			// tail and the new note's head both show the simultaneous sprite. The second branch
			// handles notes ending at the same time. Once the hold ends before the new note ends,
			// it is dropped.
			if (null != reserveLongObject)
			{
				if (reserveLongObject.note.Spans.To == obj.note.Spans.From)
				{
					obj.SetSyncroHeadTarget(reserveLongObject);
					reserveLongObject.SetSyncroTailTarget(obj);
				}
				else if (reserveLongObject.note.Spans.To == obj.note.Spans.To)
				{
					obj.SetSyncroTailTarget(reserveLongObject);
					reserveLongObject.SetSyncroTailTarget(obj);
				}
				else if (reserveLongObject.note.Spans.To < obj.note.Spans.To)
				{
					// Only when the hold ends strictly before the new note ends. If the hold ends
					// later, it stays reserved for following notes.
					reserveLongObject = null;
				}
			}
			
			if (null != reserveObject)
			{
				// Two notes both starting at 300 mark each other's head as simultaneous. The
				// identity check matters because a pooled instance can be handed out again. Any
				// other start time clears the reservation.
				if (reserveObject != obj && (reserveObject.note.Spans.From == obj.note.Spans.From))
				{
					obj.SetSyncroHeadTarget(reserveObject);
					reserveObject.SetSyncroHeadTarget(obj);
				}
				else
				{
					reserveObject = null;
				}
			}
			// Set after the checks, so a note is never compared with itself in the same call.
			reserveObject = obj;

			if (obj.note.isSustained)
			{
				reserveLongObject = obj;
			}

			activeObjectList.Add(obj);												// アクティブリストに追加
		}
	}

	/// <summary>
	/// タイミングに近いオブジェクトを1オブジェクトに対して判定を行います
	/// </summary>
	public virtual ObstacleObjectBase[] Performed(RungameInputController.TYPE[] inputLines, int now, bool forceTap = false)
	{
		// Indexed by line number, so each note's lineNumber must be below lineMax and within
		// inputLines.
		var pair = new ObstacleObjectBase[lineMax];
		var judges = new OtoJudge.QUALITY[lineMax];
		for (int i = 0; i < lineMax; i++)
		{
			pair[i] = null;
			judges[i] = OtoJudge.QUALITY.OUT_OF_RANGE;
		}


		//// 判定を取っているオブジェクトを格納する配列
		var performedObjs = new ObstacleObjectBase[lineMax];
		////上記の最短距離保管用
		var minDistaces = new float[lineMax];
		for (int i = 0; i < lineMax; i++)
		{
			minDistaces[i] = float.MaxValue;
		}

		// 行ごとに、ゲーム中のオブジェクトを取得して判定を保持
		foreach (var obj in activeObjectList)
		{
			/// 判定済みならスキップ
			if (IsObjectJudged(obj))
			{
				continue;
			}

			int line = obj.note.lineNumber;

			//判定取得
			var judge = obj.OnInputJudge(inputLines[line], now, forceTap);
			if(judge == OtoJudge.QUALITY.OUT_OF_RANGE)
			{
				continue;
			}

			// Long notes are measured from the tail once they are PERFORMING, and from the head
			// before that. Objects without tailObj always use the tail end (Spans.To).
			var distance = 0f;
			if(obj.IsExistTailObject)
			{
				if(obj.state == ObstacleObjectBase.STATE.PERFORMING)
				{
					distance = obj.TailDistance(now);
				}
				else
				{
					distance = obj.HeadDistance(now);
				}
			}
			else
			{
				distance = obj.TailDistance(now);
			}


			//見やすさのために絶対値にした。
			var newdis = Mathf.Abs(distance);

			//候補(タイミング)の中から一番タイミングが近いものだけを配列に残す
			if (newdis < minDistaces[line])
			{
				minDistaces[line] = newdis;
				performedObjs[line] = obj;
				judges[line] = judge;
			}
		}

		//////本当に判定したかったのはここ
		for (int i = 0; i < lineMax; i++)
		{
			//配列に入ってるオブジェクトを判定したことにして終了処理(どの位置でも止まれるのを)
			if (null != performedObjs[i])
			{
				performedObjs[i].judgeQuality = judges[i];
				var line = performedObjs[i].note.lineNumber;
				// line equals i here, because objects are stored in performedObjs by their own
				// line number.
				pair[line] = performedObjs[i];
				OnObjectTermination(performedObjs[i], judges[i]);
			}
		}

		return pair;
	}

	/// <summary>
	/// 成功か失敗かの判定の有るオブジェクトかどうかの判定を行う
	/// </summary>
	protected bool IsObjectJudged(ObstacleObjectBase obj)
	{
		// INITIALIZED, PERFORMING and NONE count as still judgeable.
		switch (obj.state)
		{
		case  ObstacleObjectBase.STATE.SUCCESSED:
		case  ObstacleObjectBase.STATE.FAILED:
		case  ObstacleObjectBase.STATE.DONE:
			return true;
		}
		return false;
	}

	/// <summary>
	/// オブジェクトの終了時に行います
	/// </summary>
	protected void OnObjectTermination(ObstacleObjectBase obj, OtoJudge.QUALITY judge)
	{
		// OUT_OF_RANGE never reaches here from Performed, because such objects are skipped before
		// selection.
		if (OtoJudge.QUALITY.OUT_OF_RANGE == judge)
		{
			return;
		}
		
		if (obj.IsExistTailObject && obj.state != ObstacleObjectBase.STATE.INITIALIZED)
		{
			ExecObjectTermination(obj, judge);
		}
		else
		{
			ExecObjectTermination(obj, judge);
		}
	}

	protected void ExecObjectTermination(ObstacleObjectBase target, OtoJudge.QUALITY judge)
	{
		// A long note that is not yet PERFORMING gets a head strike, which presumably starts the
		// hold. Once PERFORMING it gets a tail strike. Single notes always get a tail strike.
		if (target.IsExistTailObject)
		{
			if (target.state == ObstacleObjectBase.STATE.PERFORMING)
			{
				target.OnTailStruck(judge, false, false);
			}
			else
			{
				target.OnHeadStruck(judge, false, false);
			}
		}
		else
		{
			target.OnTailStruck(judge, false, false);
		}
	}
}

/// <summary>
/// Per-note display object. InitObject resets its state, UpdateObject dispatches to a state
/// handler, and the manager pools it once the state is DONE.
/// </summary>
public abstract class ObstacleObjectBase : MonoBehaviour
{
	/// <summary>
	/// 通常のノート画像(スライド操作)
	/// </summary>
	[SerializeField]
	protected Sprite normalNote;
	/// <summary>
	/// 同時ノート画像(タップ操作)
	/// </summary>
	[SerializeField]
	protected Sprite syncroNote;
	/// <summary>
	/// ノーツの頭にあたるスプライトレンダラー(非ロング時は全体のノーツ)
	/// </summary>
	[SerializeField]
	protected SpriteRenderer headNoteRenderer;
	/// <summary>
	/// ノーツの尻にあたるスプライトレンダラー(ロング時のみ利用)
	/// </summary>
	[SerializeField]
	protected SpriteRenderer tailNoteRenderer;
	/// <summary>
	/// ロング時の行末調整の座標移動対象
	/// </summary>
	[SerializeField]
	protected Transform tailObj;

	/// <summary>
	/// ロング時の行末調整オブジェクト
	/// </summary>
	protected ObstacleObjectBase syncroHeadObject;

	/// <summary>
	/// ロング時の行末調整先オブジェクト(笛ノートに格納)
	/// </summary>
	protected ObstacleObjectBase syncroTailObject;

	/// <summary>
	/// ロング時の行末調整を笛ノートでした時の判定
	/// </summary>
	protected OtoJudge.QUALITY judgeSyncroQuality;

	/// <summary>
	/// ロング時の行末調整に上側の操作をする必要があるかどうかを判定する
	/// </summary>
	protected bool isSyncroTap;

	/// <summary>
	/// Called by UpdateObject according to the current state. Each implementation moves the state
	/// forward, and reaching DONE is what lets the manager pool the object.
	/// </summary>
	protected abstract void UpdateInitializedState(int now);
	protected abstract void UpdatePerformingState(int now);
	protected abstract  void UpdateSuccessedState(int now);
	protected abstract void UpdateFailedState(int now);

	public abstract void OnHeadStruck(OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false);
	public abstract void OnTailStruck(OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false);
	public abstract void OnMissed();

	//判定ゾーンがあっているかどうか
	public abstract OtoJudge.QUALITY OnInputJudge(RungameInputController.TYPE type, int now, bool forceTap = false);

	/// <summary>
	/// Decides head-versus-tail handling in the manager's distance choice and strike dispatch.
	/// </summary>
	public bool IsExistTailObject
	{
		get { return null != tailObj; }
	}


	public STATE state { get; protected set; }

	public enum STATE
	{
		NONE,
		INITIALIZED,
		PERFORMING,
		SUCCESSED,
		FAILED,
		DONE,
	}

	/// <summary>
	/// False only in DONE, which is the manager's signal to return the object to its pool.
	/// </summary>
	public bool isActive
	{
		get { return state != STATE.DONE; }
	}

	[SerializeField]
	protected float	failDistance = -0.2f;

	[SerializeField]
	protected float badDistance = 0.3f;

	[SerializeField]
	protected float goodDistance = 0.2f;

	[SerializeField]
	protected float perfectDistance = 0.1f;

	public int onlineDuration { get; protected set; }					// 表示可能期間(タイミングが入ってからどのくらいの期間に存在可能かを意味する）
	/// <summary>
	/// Stored so OnlineDistance can multiply instead of divide. An onlineDuration of 0 makes it
	/// infinity.
	/// </summary>
	public double invOnlineDuration { get; protected set; }				// 逆数チック
	public OtoNoteEvent note { get; protected set; }					// 発生タイミングイベント
	public Vector3 startPos { get; protected set; }						// スタートポジション
	public Vector3 endPos { get; protected set; }						// エンドポジション
	public int objectType { get; protected set; }						// オブジェクトの種類を特定するための値

	public OtoJudge.QUALITY judgeQuality { get; set; }									// 判定記録用の変数
	//アクセッサ
	public ObstacleObjectBase SyncroHeadObject
	{
		get
		{
			return syncroHeadObject;
		}
	}
	public OtoJudge.QUALITY JudgeSyncroQuality
	{
		get
		{
			return judgeSyncroQuality;
		}
		set
		{
			judgeSyncroQuality = value;
		}
	}
	/// <summary>
	/// The getter reads the linked head object's flag, or returns true when there is none, while
	/// the setter writes this object's own field.
	/// </summary>
	public bool IsSyncroTap
	{
		get
		{
			if (syncroHeadObject == null)
			{
				return true;
			}
			return syncroHeadObject.isSyncroTap;
		}
		set
		{
			isSyncroTap = value;
		}
	}


	/// <summary>
	/// Set only by subclasses, since the base SetSyncroHeadTarget leaves syncroHeadObject
	/// unchanged.
	/// </summary>
	public bool isSyncroObject { get { return null != syncroHeadObject; } }


	#region Callback

	/// タイミングが始まったタイミングで1発飛んでくる
	protected virtual void OnNoteStart()
	{}

	/// 正解のタイミングになった時の処理
	protected virtual void OnSuccess()
	{}

	/// 失敗のタイミングになった時の処理
	protected virtual void OnFaild()
	{}

	#endregion Callback

	/// <summary>
	/// The base version stores no target. It only switches the head sprite when both syncroNote and
	/// headNoteRenderer are assigned.
	/// </summary>
	public virtual void SetSyncroHeadTarget(ObstacleObjectBase target)
	{
		if (syncroNote == null)
		{
			return;
		}
		if (headNoteRenderer == null)
		{
			return;
		}

		headNoteRenderer.sprite = syncroNote;
	}

	public virtual void SetSyncroTailTarget(ObstacleObjectBase target)
	{
		if (syncroNote == null)
		{
			return;
		}
		if (tailNoteRenderer == null)
		{
			return;
		}

		tailNoteRenderer.sprite = syncroNote;
	}

	public virtual void SetColor(Color col)
	{}

	/// <summary>
	/// オブジェクトを初期化します
	/// </summary>
	public virtual void InitObject(Vector3 _startPos, Vector3 _endPos, int _onlineDuration, OtoNoteEvent _note, int objType)
	{
		this.startPos = _startPos;
		this.endPos = _endPos;
		this.note = _note;
		this.objectType = objType;
		judgeQuality = OtoJudge.QUALITY.OUT_OF_RANGE;
		onlineDuration = _onlineDuration;
		invOnlineDuration = 1d / onlineDuration;
		//ここで初期化しないと、ちょっとした動作で前のが使用されて変な動きした。
		syncroHeadObject = null;
		syncroTailObject = null;
		judgeSyncroQuality = OtoJudge.QUALITY.OUT_OF_RANGE;
		isSyncroTap = false;
		if (tailObj != null)
		{
			// tailObj is moved to be a sibling while keeping its world position, so the head's
			// localPosition updates do not drag the tail along.
			tailObj.SetParent(this.transform.parent, true);
		}

		if (normalNote != null)
		{
			if (headNoteRenderer != null)
			{
				headNoteRenderer.sprite = normalNote;
			}
			if (tailNoteRenderer != null)
			{
				tailNoteRenderer.sprite = normalNote;
			}
		}

		// Set last, so the first UpdateObject after this sees fully set fields.
		state = STATE.INITIALIZED;
	}

	public virtual void UpdateObject( int now)
	{
		switch (state)
		{
			case STATE.INITIALIZED:
				UpdateInitializedState(now);
				break;
			case STATE.PERFORMING:
				UpdatePerformingState(now);
				break;
			case STATE.SUCCESSED:
				UpdateSuccessedState(now);
				break;
			case STATE.FAILED:
				UpdateFailedState(now);
				break;
			case STATE.DONE:
				break;
		}
	}

	/// <summary>
	/// オブジェクトの位置を更新する
	/// </summary>
	protected virtual void UpdatePosition(int now)
	{
		// Both positions use the same parent space, because tailObj was made a sibling in
		// InitObject.
		transform.localPosition = HeadPosition(now);

		//ここだけ気を付ける
		if(tailObj != null)
		{
			tailObj.localPosition = TailPosition(now);
		}
	}

	/// <summary>
	/// オブジェクトの表示/ 非表示化を行う
	/// </summary>
	public virtual void SetActive(bool isActive)
	{
		// tailObj is no longer a child after InitObject, so it has to be shown or hidden on its
		// own.
		gameObject.SetActive( isActive);
		if (tailObj != null)
		{
			tailObj.gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// 移動距離(今回は0.0~1.0)から、適切なポジションを返却する。
	/// </summary>
	/// <returns></returns>
	public virtual Vector3 GetPosition( float distance)
	{
		// A distance of 1 gives startPos and 0 gives endPos. Values outside 0..1 extrapolate
		// beyond either end.
		return  startPos * distance + (1.0f - distance) * endPos;
	}

	/// <summary>
	/// 移動距離(0.0~1.0)を返却する
	/// </summary>
	/// <param name="targetTime">オブジェクトの座標を取得するターゲットとなるタイミングの時刻 </param>
	/// <param name="now">現在の時刻</param>
	/// <returns></returns>
	public float OnlineDistance( int targetTime, int now)
	{
		// Offset by 4% of the window. With onlineDuration 5000, targetTime 6000 and now 1000, the
		// result is (5000 + 200) / 5000 = 1.04. At now = 6000 it is 0.04, and it reaches 0 at now
		// = 6200.
		float	distance = (float)((double)(targetTime - now + onlineDuration * 0.04f) * invOnlineDuration);
		return distance;
	}

	/// <summary>
	/// 頭版移動距離(0.0~1.0)を返却する
	/// </summary>
	public float HeadDistance(int now)
	{
		return OnlineDistance(note.Spans.From, now);
	}

	/// <summary>
	/// 尻版移動距離(0.0~1.0)を返却する
	/// </summary>
	public float TailDistance(int now)
	{
		return OnlineDistance(note.Spans.To, now);
	}

	/// <summary>
	/// 頭版の座標を返却します。
	/// </summary>
	/// <returns>The position.</returns>
	public Vector3 HeadPosition(int now)
	{
		return GetPosition(HeadDistance(now));
	}

	/// <summary>
	/// 尻版の座標を返却します。
	/// </summary>
	/// <returns>The position.</returns>
	public Vector3 TailPosition(int now)
	{
		return GetPosition(TailDistance(now));
	}

	/// <summary>
	/// tailObj was moved out of this hierarchy, so it would outlive this object unless destroyed
	/// explicitly.
	/// </summary>
	private void OnDestroy()
	{
		if(tailObj != null)
		{
			Destroy(tailObj.gameObject);
			tailObj = null;
		}
	}
}
