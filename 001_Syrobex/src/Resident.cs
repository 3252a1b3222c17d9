/*
 * Manages one apartment resident by pairing its user data with an SD character view that is loaded
 * asynchronously, so most members work as no-ops or return defaults until the view arrives. State
 * keywords are resolved to motion data, and the motion data swaps clips into the animator. Those
 * clips are found through a suffix map that InitMotion builds from clip names. Actions such as
 * room moves, costume changes and presents are queued as skit commands and run as a coroutine on
 * the view. Room placement requested before the view exists is stored and must be applied later by
 * calling InRoom() with no arguments. Wish requests come from a rate that grows with intimacy, a
 * random lottery, and a weighted draw from master data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 住人クラス.
/// </summary>
public class Resident
{
	/// <summary>
	/// 状態データ
	/// </summary>
	private StateData stateData;
	/// <summary>
	/// モーション処理コルーチン
	/// </summary>
	private IEnumerator motionCoroutine;
	/// <summary>
	/// モーション内で更新させたいもののインスタンス.
	/// </summary>
	private ResidentMotion updateMotion;
	/// <summary>
	/// SDキャラ表示インスタンス
	/// </summary>
	private SDCharaView sdCharaSample;

	/// <summary>
	/// SDキャラサイズ
	/// </summary>
	public const float SDCHARA_NORMAL_SCALE = 1.0f;
	public const float SDCHARA_EVENT_SCALE = 1.1f;

	/// <summary>
	/// Set by Destroy; the view-load callback checks it, so a view that finishes loading after
	/// Destroy is destroyed instead of adopted.
	/// </summary>
	public bool isDestroyed = false;

	/// <summary>
	/// キャラに関係するモーション情報を制御クラス.
	/// </summary>
	private Dictionary<string, string> dicAnimClipName = new Dictionary<string, string>();	// @前後のアニメ名
	/// <summary>
	/// Holds the motion name that was current before the last accepted ChangeMotion, and
	/// BackPrevMotion replays it. It can be empty when there was no motion yet.
	/// </summary>
	private string prevMotionName = string.Empty;
	
	/// <summary>
	/// サンプル着替え中の衣装
	/// </summary>
	private int preCostumeId = 0;

	/// <summary>
	/// AI
	/// </summary>
	private ResidentAI ai = null;

	/// <summary>
	/// 移動移動
	/// </summary>
	public bool isRoomMove = false;
	/// <summary>
	/// Holds the room number from before the last SetStayRoom or Homecoming. SkitClear uses it to
	/// undo a room move that was cancelled mid-skit.
	/// </summary>
	private int preStayRoomNo = 0;

	/// <summary>
	/// スキット管理.
	/// </summary>
	private SkitManager _skit = new SkitManager();
	/// <summary>
	/// Holds the enumerator returned by skit.Run, which runs on the view. While it is non-null,
	/// SkitClear stops the view's coroutines and may roll back a room move.
	/// </summary>
	private IEnumerator skitCoroutine = null;

	/// <summary>
	/// 移動範囲.
	/// 部屋からとりだされた時決定される.
	/// </summary>
	public Syrobex.Range moveRange = new Syrobex.Range(0.0f, 0.0f);

	/// <summary>
	/// 更新したいかどうかのフラグ.
	/// </summary>
	public bool isUpdate = true;

	/// <summary>
	/// 移動スピード
	/// </summary>
	private const float MOVE_SPEED = 0.3f;

	/// <summary>
	/// おしゃれページで使っている SkitUtility で内部的に使われている
	/// 多分何かの処理で Resident を LocalAPartmentの下から一時的に移動しての表示調整で使われているので
	/// それなりに重要な値かもしれないが、設定操作はいまいち不明.
	/// </summary>
	public const int DEFAULT_SORTING_ORDER = 10;

	/// <summary>
	/// 状態を保存するクラス.
	/// </summary>
	[System.Serializable]
	public class StateData 
	{
		public int id;
		public string tooltip;
		public string keyword;
		public string motion;
	}

	/// <summary>
	/// 室内設定.
	/// </summary>
	private InRoomSetting inRoomSetting = null;
	/// <summary>
	/// Stores the arguments of an InRoom call made before the view finished loading. InRoom()
	/// applies them once and then discards them.
	/// </summary>
	private class InRoomSetting
	{
		public Vector3 pos;
		public Syrobex.Range range;
		public Transform transform;
		public int entryNumber;
		public InRoomSetting(Vector3 _pos, Syrobex.Range _range, Transform _parent, int _entryNumber)
		{
			pos = _pos;
			range = _range;
			transform = _parent;
			entryNumber = _entryNumber;
		}
	}

	// 願望関連(ローカルのみ)
	private float   wishRate;
	/// <summary>
	/// wishRate grows through AddWishRate and drops to zero on a lottery win or in FinishWish.
	/// _isReadyToWish is the backing field of isReadyToWish.
	/// </summary>
	public  bool    _isReadyToWish;

	#region Public

	/// <summary>
	/// コンストラクタ.
	/// レイアウト外で表示する用などで使用する
	/// </summary>
	public Resident(SDCharaView view, Resident src)
	{
		// Wraps an already created view with the source resident's data. No AI is created here, so
		// isWaitingSleep stays false and Execute skips the AI step. Because the view already
		// exists, the motion map can be built at once.
		sdChara = view;
		myData = src.myData;

		dispSpotOuting = false;

		InitMotion();
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Resident(UserCharaData data, UtilUnitySettingReader.SortingLayers sorting_layers, System.Action<Resident> callback = null, Transform parent = null)
	{
		// With null data the constructor stops here, so no AI and no view are ever set, and the
		// wrappers return defaults.
		if (data == null)
		{
			AppDebug.LogWarning("UserCharaData is Null","Develop");
			return;
		}

		// 共通初期化処理
		myData = data;
		ai = ResidentAIFactory.Create(data);
		
		// 頂いたデータを元にリソースから作成
		string path = myData.sdCostumeResource;
		// The load completes later. Until the callback runs, sdChara is null and any InRoom call
		// is deferred. The callback is invoked only when a non-null view was loaded.
		PrefabBehaviour.Load<SDCharaView>(path, parent, (SDCharaView _chara)=>
		{
			if (this.isDestroyed)
			{
				GameObject.Destroy(_chara.gameObject);
				return;
			}

			sdChara = _chara;
			if( null != sdChara )
			{
				// SDCHARACTER初期化
				sdChara.InitSDChara(Resident.DEFAULT_SORTING_ORDER, UtilUnitySettingReader.GetSortingLayerName(sorting_layers), LayerMask.NameToLayer("Main"), true);
				// 衣装情報の表示
				sdChara.InitCharaInfo(myData.costumeData);
				// モーション初期化
				InitMotion();
				// データが指定する手動ターンOn/Off
				sdChara.useAutoTurnMovement = false;
				if(null != callback)
					callback(this);
			}
		}, Cache.CACHE_TYPE.PANEL);

		// This runs immediately after the load is requested, not after it finishes. For example,
		// intimacy 70 of 100 adds 6.25 + 0.7 / 16 = 6.29375.
		AddWishRate();	// 初期化が終わった時点で最初のレート付与
		
		return;
	}

	#region Property

	/// <summary>
	/// 状態
	/// </summary>
	/// <value>The state.</value>
	public string State
	{
		get { return null != stateData ? stateData.keyword : string.Empty; }
	}
	public int StateId
	{
		get { return null != stateData ? stateData.id: 0; }
	}
	
	/// <summary>
	/// モーションを変えてる途中かどうか.
	/// </summary>
	public bool isChangeMotion
	{
		// True while a WaitMotionFinish coroutine started by ChangeMotion has not reached its end.
		get { return null != motionCoroutine; }
	}
	
	/// <summary>
	/// モーション
	/// 内部で管理しているモーション名の取得を行う.
	/// </summary>
	public string Motion
	{
		get { return null != sdChara && null != sdChara.charaMotion ? sdChara.charaMotion.name : string.Empty; }
	}

	public float Scale
	{
		get
		{
			return null != sdChara ? sdChara.Scale : Resident.SDCHARA_NORMAL_SCALE;
		}
		set
		{
			if (null != sdChara)
				sdChara.Scale = value;
		}
	}

	#endregion //Property
	
	/// <summary>
	/// 現在の状態を破棄.
	/// </summary>
	public void ResetState()
	{
		stateData = null;
	}

	/// <summary>
	/// 指定した状態かどうかのチェック
	/// </summary>
	/// <param name="state">State.</param>
	public bool CheckState(string state)
	{
		return null != stateData ? stateData.keyword == state : false;
	}
	public bool CheckState(int id)
	{
		return null != stateData ? stateData.id == id : false;
	}
	
	/// <summary>
	/// 状態を変える
	/// ID の場合
	/// </summary>
	public void ChangeState(int stateId)
	{
		// If ResidentSetting has no instance, null is forwarded. The state is then left unchanged
		// and the Idle motion is still requested.
		ChangeState(null != Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.Instance ? Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.Instance.GetStateData(stateId) : null);
	}
	/// <summary>
	/// 状態を変える
	/// </summary>
	/// <param name="state">State.</param>
	public void ChangeState(string state)
	{
		ChangeState(null != Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.Instance ? Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.Instance.GetStateData(state) : null);
	}


	/// <summary>
	/// A null lookup result keeps the previous stateData but still switches the motion to Idle. An
	/// empty motion field also maps to Idle.
	/// </summary>
	private void ChangeState(StateData data)
	{
		string motion = "Idle";

		// 状態設定データがない場合は特別処理をしない
		if (null == data)
		{
			AppDebug.LogWarning("ChangeState data is null","Develop");
		}
		else
		{
			stateData = data;
			motion = string.IsNullOrEmpty(data.motion) ? "Idle" : data.motion;
		}

		ChangeMotion(motion);
	}

	/// <summary>
	/// キャラに関係するモーション情報を制御クラス.
	/// 現在アニメーターコントローラーはマネージャーで管理しているのですぐ参照できる状態にしておく.
	/// </summary>
	private void InitMotion()
	{
		if( null == sdChara )
			return;

		// ResidentSetting is loaded on first use. The controller returned by ChangeAnimator
		// supplies the clip names that are mapped below.
		if( !Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.IsLoaded )
			Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.LoadInstance();

		RuntimeAnimatorController org_controller = null;
		if (null != Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.Instance)
			org_controller = sdChara.ChangeAnimator(Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.Instance.animatorController);
		
		if (null != org_controller)
		{
			AnimationClip[] anim_clips = org_controller.animationClips;
			for (int i = 0; i < anim_clips.Length; ++i)
			{
				// For example, "Base Layer.Idle_Low@Loop" is stored under the key "Loop". Names
				// without '@' are skipped, and only the first clip seen for a suffix is kept. The
				// map is never cleared, so later calls only add new suffixes.
				string clip_name = anim_clips[i].name;	// e.g) Base Layer.Idle_Low@Loop
				string[] split = clip_name.Split('@');
				if(1 < split.Length)
				{
					if (dicAnimClipName.ContainsKey(split[1]))
						continue;

					dicAnimClipName.Add(split[1], clip_name);
				}
			}
		}
	}

	/// <summary>
	/// 状態に即したSDキャラのアニメーションを変更する。
	/// </summary>
	private void ChangeClip(Syrobex.MotionSetting.Data data, Animator animator)
	{
		// The animator's controller is wrapped in an override controller only once, and later
		// calls reuse that wrapper. Each non-null clip needs its "Start", "Loop" or "End" key in
		// dicAnimClipName, otherwise the dictionary lookup throws.
		AnimatorOverrideController controller = animator.runtimeAnimatorController as AnimatorOverrideController; //すでに上書きされてないかしらべる
		if(null == controller)
		{
			controller = new AnimatorOverrideController();
			controller.runtimeAnimatorController = animator.runtimeAnimatorController;
			animator.runtimeAnimatorController = controller;
		}

		//上書き
		if (null != data.startClip)
			controller[dicAnimClipName["Start"]] = data.startClip;
		if (null != data.loopClip)
			controller[dicAnimClipName["Loop"]] = data.loopClip;
		if (null != data.endClip)
			controller[dicAnimClipName["End"]] = data.endClip;

		// コントローラー変更時に即反映させたい
		animator.Update(0.0f);
	}

	/// <summary>
	/// モーション名を変える.
	/// </summary>
	/// <param name="keyword">Keyword.</param>
	public string ChangeMotion(string keyword)
	{
		// Returns an empty string when there is no view, the view is inactive, MotionSetting is
		// missing, or no motion matches the personality and keyword. Otherwise it returns the
		// previous motion name, which may itself be empty.
		if (null == sdChara)
		{
			return string.Empty;
		}
		if (!sdChara.gameObject.activeInHierarchy)
		{
			return string.Empty;
		}

		if( !Syrobex.SyrobexScriptableObject<Syrobex.MotionSetting>.IsLoaded )
			Syrobex.SyrobexScriptableObject<Syrobex.MotionSetting>.LoadInstance();

		if( null == Syrobex.SyrobexScriptableObject<Syrobex.MotionSetting>.Instance )
			return string.Empty;

		Syrobex.MotionSetting.Data data = Syrobex.SyrobexScriptableObject<Syrobex.MotionSetting>.Instance.GetMotion(myData.personality, keyword);
		if( null == data )
		{
			return string.Empty;
		}
		string prev_motion = null != sdChara.charaMotion ? sdChara.charaMotion.name : string.Empty;
		
		// A repeat of the current motion is ignored only when no switch is pending. While a switch
		// is pending, the same keyword restarts the wait with the new data.
		if (null == motionCoroutine && prev_motion == keyword)
		{
			return string.Empty;
		}

		// 確保しておき、次などで戻れるように用意しておく
		prevMotionName = prev_motion;

		// updateMotionをnull にして一連の流れの中で更新させないように注意
		updateMotion = null;

		// モーションが終わるのを待つ処理がはいっているかどうかのチェック
		// 事前のモーションをキャンセルして再度待たせる
		if (null != sdChara.charaMotion)
		{
			// When a motion is already playing, it is finished, and the switch is deferred until
			// the animator returns to Idle. Only the very first motion, when none is playing yet,
			// is applied immediately through ChangeMotionCore.
			sdChara.charaMotion.Finish();
			// 処理待ちループの止め処理
			if (null != motionCoroutine)
			{
				sdChara.StopCoroutine(motionCoroutine);
				motionCoroutine = null;
			}
			motionCoroutine = WaitMotionFinish(data);
			sdChara.StartCoroutine(motionCoroutine);
		}
		else
		{
			ChangeMotionCore(data);
		}

		return prev_motion;
	}

	/// <summary>
	/// Idle keeps the base clips and is not executed. Every motion resets the face to "normal" and
	/// clears attached props. Only Walk and Run leave an updateMotion for Update to drive.
	/// </summary>
	private void ChangeMotionCore(Syrobex.MotionSetting.Data data)
	{
		if (null == data || null == sdChara)
		{
			return;
		}

		bool isIdleMotion = data.keyword == "Idle";

		// アニメーションに合わせてキャラの状態アニメを変える
		if (!isIdleMotion)
		{
			ChangeClip(data, sdChara.animator);
		}

		// モーションを変える
		sdChara.charaMotion = new SDCharaMotion(data, sdChara);
		if (null != sdChara.charaMotion)
		{
			// 先にモーションをセットせずに状態アニメーションの処理接続してるのでIdle ならしない
			if (!isIdleMotion)
				sdChara.charaMotion.Execute();
		}

		// 表情も合わせてかえる
		sdChara.ChangeFaicalPattern("normal");

		// AttachProp
		if (null != sdChara.structure)
			sdChara.structure.ResetAllSubItem();

		// 移動系
		if( data.keyword == "Walk"
		   || data.keyword == "Run")
		{
			// 60 fps 前提で作ってます
			float min = 1.0f;
			float max = 2.0f;
			if( data.keyword == "Run" )
			{
				min = 2.0f;
				max = 3.0f;
			}
			// Walk therefore draws a value between 30 and 60, and Run draws one between 60 and 90.
			min *= 30.0f;
			max *= 30.0f;

			// The move motion receives the stay room number as it is at this moment.
			updateMotion = new ResidentMoveMotoin(sdChara, this.stayRoomNo, UnityEngine.Random.Range(min, max));
		}
		else
			updateMotion = null;
	}
	
	/// <summary>
	/// モーションが終わったら次のモーションに変更する
	/// </summary>
	public IEnumerator WaitMotionFinish(Syrobex.MotionSetting.Data data)
	{
		// モーションが終わらないと再生できない（これ気をつけて使わないと永遠におわらない・・・）
		if (null != sdChara)
		{
			// If layer 0 never enters a state named Idle, this coroutine never finishes and
			// isChangeMotion stays true.
			yield return WaitMotion("Idle");
			
			// モーションチェンジ
			ChangeMotionCore(data);
			
			yield return null;
		}
		
		// Cleared on every exit path, including when the view was already gone, so ChangeMotion's
		// same-motion shortcut works again.
		motionCoroutine = null;
	}

	/// <summary>
	/// 対象モーション終了待ちの処理
	/// </summary>
	public IEnumerator WaitMotion(string name, float wait=0.0f)
	{
		// モーションが終わらないと再生できない（これ気をつけて使わないと永遠におわらない・・・）
		if (null != sdChara)
		{
			// 現在のステータス
			yield return null;
			// One frame is skipped first so that the state read here reflects the Finish call.
			// After that, layer 0 is polled every frame, and the loop ends early if Destroy has
			// nulled the view.
			AnimatorStateInfo info = sdChara.animator.GetCurrentAnimatorStateInfo(0);
			while (!info.IsName(name))
			{
				if (null == sdChara)
					yield break;
				info = sdChara.animator.GetCurrentAnimatorStateInfo(0);
				yield return null;
			}

			// The optional extra delay is in seconds and runs only after the named state was
			// reached.
			if (0.0f < wait)
				yield return new WaitForSeconds(wait);
		}
	}

	// 直前のモーションに戻す
	public void BackPrevMotion()
	{
		// A null previous name is passed on as an empty string, so the outcome depends on what
		// GetMotion returns for an empty keyword.
		ChangeMotion(string.IsNullOrEmpty(prevMotionName) ? string.Empty : prevMotionName);
	}

	/// <summary>
	/// 立ち
	/// </summary>
	public void Idle()
	{
		ChangeMotion("Idle");
	}
	/// <summary>
	/// 歩き
	/// </summary>
	public void Walk()
	{
		ChangeMotion("Walk");
	}
	/// <summary>
	/// 手を振る
	/// </summary>
	public void WaveHands()
	{
		ChangeMotion("WaveHands");
	}

	/// <summary>
	/// 掴まれた
	/// </summary>
	public void Catched()
	{
		ChangeMotion("Catched");
		// The sound plays even when ChangeMotion rejected or skipped the motion.
		AppAudioManager.PlaySE(AppDefine.SE_ID.GET_ITEM);
	}

	/// <summary>
	/// 振り向く
	/// </summary>
	public void TurnRight()
	{
		if (null != sdChara) sdChara.TurnRight();
	}
	/// <summary>
	/// 振り向く
	/// </summary>
	public void TurnLeft()
	{
		if (null != sdChara) sdChara.TurnLeft();
	}

	#region Property

	/// <summary>
	/// ゲームオブジェクト
	/// </summary>
	/// <value>The object.</value>
	public GameObject gameObject
	{
		get { return null != sdChara ? sdChara.gameObject : null; }
	}
	
	/// <summary>
	/// SDキャラ表示インスタンス
	/// </summary>
	/// <value>The sd chara view instance.</value>
	public SDCharaView sdChara { get; private set; }

	/// <summary>
	/// ユーザーキャラデータ
	/// </summary>
	/// <value>User chara user data.</value>
	public UserCharaData myData { get; private set; }

	/// <summary>
	/// キャラID
	/// </summary>
	/// <value>The chara identifier.</value>
	public int charaId
	{
		get { return null != myData ? myData.charaId : 0; }
	}

	/// <summary>
	/// 名前
	/// </summary>
	/// <value>The name of the chara.</value>
	public string charaName
	{
		get { return null != myData ? myData.charaName : string.Empty; }
	}

	/// <summary>
	/// 住んでいる部屋の番号
	/// </summary>
	/// <value>The living room no.</value>
	public int livingRoomNo
	{
		get { return null != myData ? myData.livingRoomNo : 0; }
	}
	/// <summary>
	/// いまいる部屋の番号
	/// </summary>
	/// <value>The stay room no.</value>
	public int stayRoomNo
	{
		get { return null != myData ? myData.stayRoomNo : 0; }
	}
	/// <summary>
	/// 衣装ID
	/// </summary>
	/// <value>The costume identifier.</value>
	public int costumeId
	{
		get { return null != myData ? myData.costumeId : 0; }
	}

	/// <summary>
	/// 衣装リソースパス
	/// </summary>
	/// <value>The costume resource.</value>
	public string costumeResource
	{
		get { return null != myData ? myData.costumeResource : string.Empty; }
	}

	/// <summary>
	/// キャラアイコンリソースパス
	/// </summary>
	/// <value>The chara icon resource.</value>
	public string charaIconResource
	{
		get { return null != myData ? myData.charaIconResource : string.Empty; }
	}

	/// <summary>
	/// 居住中かどうか
	/// </summary>
	/// <value><c>true</c> if this instance is in room; otherwise, <c>false</c>.</value>
	public bool isInRoom
	{
		get { return null != myData ? myData.isInRoom : false; }
	}

	/// <summary>
	/// おでかけ中かどうか
	/// </summary>
	/// <value><c>true</c> if this instance is outing; otherwise, <c>false</c>.</value>
	public bool isOuting
	{
		get { return null != myData ? myData.isOuting : false; }
	}

	/// <summary>
	/// おでかけ中表示でいいかどうか
	/// </summary>
	public bool dispSpotOuting { get; private set; }

	/// <summary>
	/// 自動行動で寝るかどうかのチェック.
	/// </summary>
	/// <value><c>true</c> if this instance is waiting sleep; otherwise, <c>false</c>.</value>
	public bool isWaitingSleep
	{
		// Uses the current game hour and the action points stored in the data. It is false once
		// Destroy has cleared the AI.
		get { return null != ai ? ai.IsWaitingSleep(GameTimeManager.Hour, this.myData.ap) : false; }
	}

	/// <summary>
	/// スキット管理.
	/// </summary>
	/// <value>The scenario manager.</value>
	public SkitManager skit
	{
		get
		{
			// The skit manager is recreated on demand, so this property never returns null.
			if (null == _skit)
			{
				_skit = new SkitManager();
			}
			return _skit;
		}
	}

	/// <summary>
	/// 座標
	/// </summary>
	/// <value>The position.</value>
	public Vector3 position
	{
		get { return null != sdChara ? sdChara.cacheTransform.position : Vector3.zero; }
		set { if (null != sdChara) sdChara.cacheTransform.position = value; }
	}

	/// <summary>
	/// ローカル座標
	/// </summary>
	/// <value>The local position.</value>
	public Vector3 localPosition
	{
		get { return null != sdChara ? sdChara.cacheTransform.localPosition : Vector3.zero; }
		set { if (null != sdChara) sdChara.cacheTransform.localPosition = value; }
	}

	/// <summary>
	/// ローカルスケール
	/// </summary>
	/// <value>The local scale.</value>
	public Vector3 localScale
	{
		get { return null != sdChara ? sdChara.cacheTransform.localScale : Vector3.zero; }
		set { if (null != sdChara) sdChara.cacheTransform.localScale = value; }
	}

	/// <summary>
	/// 見えてるかどうか
	/// </summary>
	/// <value><c>true</c> if this instance is show; otherwise, <c>false</c>.</value>
	public bool isShow
	{
		get { return null != sdChara ? sdChara.isShow : false; }
	}

	/// <summary>
	/// 現在のシナリオ
	/// </summary>
	public MstSideStoryData currentSideStory { get; private set; }

	#endregion //Property

	public override string ToString()
	{
		// If there is no data, ID 0 is looked up, and the default object text is used when no
		// master entry exists.
		MstCharaData chara_data = Cache.mst.GetCharaData(null != myData ? myData.charaId : 0);
		if (null != chara_data)
			return string.Format("ID:{0:D} {1:S}", chara_data.charaId, chara_data.charaName);
		return base.ToString();
	}

	/// <summary>
	/// The owner must call this every frame. It only advances the Walk or Run movement created in
	/// ChangeMotionCore, and isUpdate lets the owner pause it.
	/// </summary>
	public void Update()
	{
		if (!this.isUpdate)
			return;

		if (null != updateMotion)
		{
			updateMotion.Update();
		}
	}

	/// <summary>
	/// 自分が不要になった.
	/// </summary>
	public void Destroy()
	{
		// 願望リクエストを追加するので要求リストもクリアする
		isReadyToWish = false;
		// The ready flag is cleared before the manager is notified so that any pending request for
		// this resident is dropped. The data is still present at the time of the call.
		ContentsBehaviour<ApartmentManager>.Instance.UpdateCharaRequest(this);

		if (null != sdChara)
			sdChara.Destroy();

		// Set before the fields are nulled, so a view load that is still in flight destroys its
		// result instead of reviving this resident.
		isDestroyed	= true;
		sdChara			= null;
		myData			= null;
		updateMotion	= null;
		ai				= null;
	}

	/// <summary>
	/// Only the reference is dropped here. A SkitClear afterwards therefore skips stopping
	/// coroutines and skips the room-move rollback.
	/// </summary>
	public void OnDisable()
	{
		// 処理していたスキットは途中で止まるので破棄
		skitCoroutine = null;
	}

	/// <summary>
	/// 自動行動を行わせる
	/// ここで行う行動はMSTでフラグ制御しているものになる
	/// </summary>
	public void Execute()
	{
		// Each pass clears any queued skit, lets the AI act on this resident, then runs the skit.
		// A wish is granted on completion only if the lottery already marked the resident ready.
		// The pass is skipped while a skit is running or the resident is out.
		if (null == sdChara)
		{
			return;
		}
		if (!sdChara.gameObject.activeInHierarchy)
		{
			return;
		}
		// スキットを行っている最中は何もしない
		if (skit.isRun || isOuting)
		{
			return;
		}

		// スキットをクリアして再度行う
		SkitClear();

		//AI
		if (null != ai)
			ai.Execute(this);

		// スキット完了時に願望を出すかどうかのチェック
		SkitRun(delegate()
		{
			if (this.isReadyToWish)
			{
				Wish();
			}
		});
	}

	/// <summary>
	/// 部屋に移動させる
	/// </summary>
	/// <param name="room">Room.</param>
	public void MoveRoom(ApartmentRoomView room)
	{
		if (null == room)
		{
			return;
		}

		// In the same room, the view is redrawn for its visitor slot and moved to the room's
		// position, and only the y coordinate is recomputed. For any other room, the skit is
		// cleared, a return-from-outside command is queued first when not in the room, then a
		// visit command is queued and the skit runs.
		if (stayRoomNo == room.RoomNumber)
		{
			int charaNo = room.GetVisitorNumber(charaId);

			if (null != sdChara) sdChara.DrawSetting(charaNo);
			// The old local position is captured before the move so that its x and z are restored
			// and only the y coordinate changes.
			Vector3 charaPos = localPosition;
			SetPosition(room.transform.position);

			// 休憩位置を変更
			charaPos.y = room.CalcCharaPositionY(localPosition.y, charaNo);
			localPosition = charaPos;
		}
		else
		{
			// スキットをクリアして再度行う
			SkitClear();
			
			// 以前いた部屋から人が来る
			if( !isInRoom )
				skit.AddCommand(new SkitBackRoomCommand(this));
			// 部屋移動
			skit.AddCommand(new SkitVisitRoomCommand(this, room));
			// 処理開始
			SkitRun();
		}
	}

	/// <summary>
	/// 着替えさせる
	/// </summary>
	public void ReformRoom()
	{
		// Ignored when not in the room or while sleeping.
		if( !isInRoom || CheckState("Sleep"))
			return;

		SkitClear();
		skit.AddCommand(SkitCommandFactory.CreateCommand(typeof(SkitCharaReformCommand), this));
		SkitRun();
	}
	public void ChangeClothes()
	{
		if( !isInRoom )
			return;

		SkitClear();
		// A sleeping resident has its state reset and gets the sleep command queued instead. The
		// clothes change itself is not queued in that pass.
		if( CheckState("Sleep"))
		{
			// 着替えは脱ぐことになるスリープ状態からは直接着替えができないように
			ResetState();
			skit.AddCommand(SkitCommandFactory.CreateCommand(typeof(SkitCharaSleepCommand), this));
		}
		else
			skit.AddCommand(SkitCommandFactory.CreateCommand(typeof(SkitCharaChangeClothesCommand), this));
		SkitRun();
	}

	/// <summary>
	/// シナリオを実行する。
	/// </summary>
	public void SkitRun(System.Action callback = null)
	{
		// If the view is inactive, nothing starts and isRun is not set. Commands already queued
		// stay in the skit until the next clear.
		if (null == skit) {
			return;
		}
		if (null == sdChara) {
			return;
		}
		if( sdChara.gameObject.activeInHierarchy )
		{
			skit.isRun = true;

			skitCoroutine = skit.Run(callback);
			sdChara.StartCoroutine(skitCoroutine);
		}
	}

	/// <summary>
	/// シナリオを再実行する。
	/// </summary>
	public void SkitReRun()
	{
	}

	/// <summary>
	/// シナリオを解除する。
	/// </summary>
	public void SkitClear()
	{
		if (null == skit)
		{
			return;
		}
		// StopAllCoroutines also halts a pending WaitMotionFinish without nulling motionCoroutine.
		// A room move is reverted only while the skit is marked running and isRoomMove is set.
		if( null != skitCoroutine )
		{
			// 動いてるコマンドごとの終了処理を行わないと
			// 状態がおかしいままになる場合がある
			if( null != sdChara ) sdChara.StopAllCoroutines();	// 割と強引に切ってる
			skitCoroutine = null;

			// 移動中だったら元の部屋に戻して管理から外す
			if( skit.isRun && isRoomMove )
			{
				SetStayRoom(preStayRoomNo);
				// 移動の取り消し
				ApartmentRoomView room = ApartmentManager.GetRoom(preStayRoomNo);
				if(null != room)
					room.RemoveHomecoming(this);
			}
		}
			
		skit.Clear();
		return;
	}

	/// <summary>
	/// 表示開始アクション
	/// </summary>
	public void ViewWillApper()
	{
		if( null != sdChara ) 
			sdChara.ViewWillApper();
	}

	/// <summary>
	/// 表示失敗アクション
	/// </summary>
	public void ViewWillDisappear()
	{
		if( null != sdChara ) 
			sdChara.ViewWillDisappear();
	}

	/// <summary>
	/// いわゆる部屋に入れる
	/// レイアウトを必要とするので単純にはいれよう
	/// </summary>
	public bool InRoom()
	{
		// Call this after the view has loaded to apply a placement that was deferred. It returns
		// false when nothing was stored.
		if (null != inRoomSetting)
		{
			InRoomCore(inRoomSetting.pos, inRoomSetting.range, inRoomSetting.transform, inRoomSetting.entryNumber);
			inRoomSetting = null;
			return true;
		}
		return false;
	}
	/// <summary>
	/// The raw range is stored first. InRoomCore then narrows it once the view's width is known.
	/// </summary>
	public void InRoom(Vector3 pos, Syrobex.Range range, Transform parent=null, int entryNumber=0)
	{
		this.moveRange = range;

		if (null == sdChara)
		{
			inRoomSetting = new InRoomSetting(pos, range, parent, entryNumber);
		}
		else
		{
			InRoomCore(pos, range, parent, entryNumber);
		}
	}
	private void InRoomCore(Vector3 pos, Syrobex.Range range, Transform parent, int entryNumber)
	{
		if( null == sdChara )
			return;

		// 移動制限
		float validWidth = sdChara.width / 2.0f;
		// Half the view width is kept clear at each edge. For example, range 0..10 with width 2
		// becomes 1..9.
		this.moveRange.left = range.left + validWidth;
		this.moveRange.right  = range.right - validWidth;

		// 位置を調整
		sdChara.cacheTransform.SetParent(parent);
		// Each entry is offset by one view width. For example, x 0, width 2 and entry 3 gives x 6.
		// entryNumber is also passed to InitSDChara below.
		pos.x = pos.x + sdChara.width * entryNumber;	// 位置が被らないように調整
		sdChara.cacheTransform.localPosition = pos;
		sdChara.Scale = Resident.SDCHARA_NORMAL_SCALE;
		
		// SDCHARACTER初期化
		sdChara.InitSDChara(entryNumber, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.Chara_Layer), LayerMask.NameToLayer("Main"), true);

		// Idle is started only when no motion exists or no state is set, so an active state motion
		// survives re-entry.
		if (null == sdChara.charaMotion || string.IsNullOrEmpty(State))
		{
			Idle();
		}
	}

	/// <summary>
	/// プレゼントボックスに格納される
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="pos"></param>
	/// <param name="scale"></param>
	public void Grab(Transform parent, Vector3 pos, float scale)
	{
		// The view is reparented into the box on the UI sorting layer and passed -1 as the layer
		// argument. Catched then switches the motion and plays the pickup sound.
		if (null == sdChara)
			return;

		// 位置を調整
		sdChara.cacheTransform.SetParent(parent);
		sdChara.cacheTransform.localPosition = pos;
		sdChara.Scale = scale;

		// SDCHARACTER初期化
		sdChara.InitSDChara(0, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.UI), -1);
		
		this.Catched();
	}

	/// <summary>
	/// いるかどうかのチェック.
	/// </summary>
	/// <returns><c>true</c>, if stay room was ised, <c>false</c> otherwise.</returns>
	/// <param name="no">No.</param>
	public bool IsStayRoom(int no)
	{
		// Requires both the stay flag and a matching room number.
		return myData != null ? myData.isStay && myData.stayRoomNo == no : false;
	}

	/// <summary>
	/// いる部屋を変更する（データ変更のみ）
	/// </summary>
	/// <param name="no">No.</param>
	public void SetLivingRoom(int no)
	{
		// Moves both the home room and the current room, and leaves preStayRoomNo untouched.
		if(null != myData )
		{
			myData.livingRoomNo = no;
			myData.stayRoomNo	= no;
		}
	}

	/// <summary>
	/// いる部屋を更新する（データ変更のみ）
	/// </summary>
	public void SetStayRoom(int no)
	{
		if (null != myData)
		{
			// The old room is remembered so that SkitClear can roll back an interrupted move.
			preStayRoomNo = myData.stayRoomNo;
			myData.stayRoomNo = no;
		}
	}

	/// <summary>
	/// おでかけする
	/// </summary>
	public void Outing(int no = 0)
	{
		// Room 0 hides the view and marks the outing display. A non-zero number only changes the
		// data, and preStayRoomNo is not updated in either case.
		if (null != myData)
		{
			myData.stayRoomNo = no;
		}

		// おでかけ時は非表示を行う
		if (0 == no)
		{
			this.dispSpotOuting = true;
			if (null != sdChara)
				sdChara.ViewDidDisappear();
		}
	}

	/// <summary>
	/// 帰宅する.
	/// </summary>
	public void Homecoming()
	{
		this.dispSpotOuting = false;
		if (null != myData)
		{
			// The stay room returns to the living room, and the room being left is kept for
			// rollback.
			preStayRoomNo = myData.stayRoomNo;
			myData.stayRoomNo = myData.livingRoomNo;
		}
	}

	/// <summary>
	/// 衣装をサンプル表示させて見せるようにする
	/// </summary>
	/// <param name="data">Data.</param>
    public void SampleCostume(MstCostumeData data, System.Action<SDCharaView> callback = null)
	{
		// 受け取ったデータを見て、いま表示しているキャラをうえかえようと思います。
		if( null == sdChara )
			return;
		// The preview view is loaded under the same parent and on the same sorting layer as the
		// current view, which stays alive but is hidden once the preview appears.
		Transform parent = sdChara.transform.parent;
		string sortingLayer = sdChara.sortingLayer;

		// 古いサンプルキャラがいたら消す
		if (null != sdCharaSample)
		{
			GameObject.Destroy(sdCharaSample.gameObject);
			sdCharaSample = null;
		}

		// プレハブを抜いてるので別の方法で見た目だけ更新をかける
		string path = data.sdCharaPrefabPath;
		PrefabBehaviour.Load<SDCharaView>(path, parent, (SDCharaView _view)=>
		{
			if (null != _view)
			{
				sdCharaSample = _view;

				// 座標等それっぽく合わせる
				ApartmentRoomView room = ApartmentManager.GetRoom(this.livingRoomNo);
				
				// 位置を調整
				sdCharaSample.cacheTransform.SetParent(parent);
				// The room is looked up by living room number and its default character position
				// is used.
				sdCharaSample.cacheTransform.localPosition = room.defaultCharaPosition;
				sdCharaSample.Scale = Resident.SDCHARA_NORMAL_SCALE;
			
				// SDCHARACTER初期化
				sdCharaSample.InitSDChara(0, sortingLayer, LayerMask.NameToLayer("Main"));

				sdCharaSample.ViewWillApper();	// 仮で全更新のみ行ったがほんとは取説通りの処理の方が良いかも

				// データ差し替え
				if( 0 >= preCostumeId  )
					preCostumeId = this.myData.costumeId;
				// preCostumeId records the original costume only while it is 0 or less. Repeated
				// previews therefore keep the first value, and the -1 set on fix or reset re-arms
				// it.
				this.myData.costumeId = data.costumeId;

				sdChara.ViewWillDisappear();

				if(null != callback)
					callback(this.sdCharaSample);
			}
		}, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// サンプル衣装を本体に反映して固定する
	/// </summary>
	public void FixSampleCostume()
	{
		// The skit is cleared before the view is swapped so that commands do not act on a
		// destroyed view. The motion map is then rebuilt, and a running movement is rebound to the
		// new view.
		if (null != sdCharaSample)
		{
			if( null != sdChara )
			{
				// いろいろスキット中に入れ替わるとわからなくなるので
				SkitClear();

				// 古い衣装は捨てる
				GameObject.Destroy(sdChara.gameObject);
				sdChara = null;
			}
			
			// 衣装データ更新
			sdChara = sdCharaSample;
			sdCharaSample = null;
			
			// モーションの再定義
			InitMotion();

			// 現在のモーションをそのまま引き継ぐ
			if( null != updateMotion )
				updateMotion.SetChara(sdChara);

			this.preCostumeId = -1;
		}
	}
	
	/// <summary>
	/// サンプル衣装をリセットする
	/// </summary>
	public void ResetSampleCostume()
	{
		// Restores the costume recorded by SampleCostume. It dereferences sdChara unconditionally
		// to show the main view again.
		if (null != sdCharaSample)
		{
			GameObject.Destroy(sdCharaSample.gameObject);
			sdCharaSample = null;

			// データを元に戻す
			this.myData.costumeId = preCostumeId;
			this.preCostumeId = -1;
		}
		
		// とりあえず対象衣装を表示させて終わる
		sdChara.ViewWillApper();	
	}

	/// <summary>
	/// 衣装変更
	/// </summary>
	/// <param name="data">Data.</param>
	public void ChageCostume(MstCostumeData data)
    {
		if( null == sdChara )
			return;
		// Parent and layer are read before the view is destroyed. Until the new view loads,
		// sdChara is null and the wrappers do nothing.
		Transform parent = sdChara.transform.parent;
		string sortingLayer = sdChara.sortingLayer;
		// 古い衣装は捨てる
		if (null != sdChara)
		{
			GameObject.Destroy(sdChara.gameObject);
			sdChara = null;
		}
		
		string path = data.sdCharaPrefabPath;
		PrefabBehaviour.Load<SDCharaView>(path, parent, (SDCharaView _view)=>
		{
			if (null != _view)
			{
				// プレハブを抜いてるので別の方法で見た目だけ更新をかける
				sdChara = _view;
				
				// SDCHARACTER初期化
				sdChara.InitSDChara(Resident.DEFAULT_SORTING_ORDER, sortingLayer);
				sdChara.InitCharaInfo(data);

				sdChara.ViewWillApper();
				// おしゃれページとかアパートマネージャから呼ばれているときは一時的に表示しているだけなので
				// そのままだと残ってしまう。どこから呼ばれてるか問わず更新は必要だから上書きする。
				myData.costumeId = data.costumeId;

				// Placement goes through InRoom with entry 0. That call re-initialises the view
				// with 0 as the sorting argument and may start Idle.
				InRoom(parent.localPosition, moveRange, parent);
			}
		}, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// 親の設定
	/// </summary>
	public void SetParent(Transform parent)
	{
		if( null != sdChara )
			sdChara.cacheTransform.SetParent(parent);
	}

	/// <summary>
	/// 座標設定
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetPosition(Vector3 pos)
	{
		if( null != sdChara )
			sdChara.cacheTransform.position = pos;
	}

	/// <summary>
	/// 座標設定
	/// </summary>
	public void SetLocalPosition(Vector3 pos)
	{
		if( null != sdChara )
			sdChara.cacheTransform.localPosition = pos;
	}

	/// <summary>
	/// スケール設定
	/// </summary>
	/// <param name="scale">Scale.</param>
	public void SetScale(Vector3 scale)
	{
		if( null != sdChara )
			sdChara.cacheTransform.localScale = scale;
	}

	/// <summary>
	/// エモートの再生
	/// </summary>
	/// <param name="type">Type.</param>
	public void PlayEmoticon(int type)
	{
		if (null != sdChara)
			sdChara.PlayEmoticon(type);
	}

	/// <summary>
	/// エモートの停止
	/// </summary>
	public void StopEmoticon()
	{
		if( null != sdChara )
			sdChara.StopEmoticon();
	}
	
	/// <summary>
	/// 感情の判定
	/// </summary>
	public void CheckSituation()
    {
		if (null == myData)
		{
			return;
		}
		if (null == sdChara)
		{
			return;
		}
	}
	
	/// <summary>
	/// プロップアイテムのスプライトを変更
	/// </summary>
	/// <param name="propItemName">Prop item name.</param>
	/// <param name="setSprite">Set sprite.</param>
	public void SetSpriteForPropItem(string propItemName, string targetSpriteObjectName, Sprite setSprite, bool isReserve=true)
	{
		if( null != sdChara )
			sdChara.SetSpriteForPropItem(propItemName, targetSpriteObjectName, setSprite, isReserve);
	}

	/// <summary>
	/// ひとりごと
	/// </summary>
	public void Mutter(string text, float time)
	{
		if (null == sdChara)
			return;
		// The line is shown without a speaker or voice resource.
		sdChara.Speak(text, null, 0, time);
	}
	
	/// <summary>
	/// ひとりごと
	/// </summary>
	public void Mutter(float time=0.0f)
	{
		if (null == sdChara)
			return;
		// Skipped while a balloon is showing. The line is chosen randomly by character, costume,
		// state id (0 without a state), the living room's interior and the game time, and its
		// voice is downloaded before it is spoken.
		if (sdChara.isBalloonView)
			return;

		// レコードの準備
		ApartmentRoomView room = ApartmentManager.GetRoom(this.livingRoomNo);
		int stateId = (null != stateData) ? stateData.id : 0;
		MstVoiceMutterData voice = Cache.mst.GetRandomMutterVoice(this.charaId, this.costumeId, stateId, room.interiorId, (int)GameTimeManager.NowGameTime);
		if (null != voice)
		{
			ResourceDownLoad load = new ResourceDownLoad(delegate(AccessKeeper _keeper)
			{
				// The download finishes later, so the view may have been destroyed in the
				// meantime.
				if (null != sdChara)
				{
					sdChara.Speak(voice.text, voice.chara, voice.resourceId, time);
				}
			});
			load.AddVoiceResource(voice.charaId, voice.fileSetId, false, AppCriAtom.BIND_TYPE.TEMP);
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(load, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
		}
	}
	
	/// <summary>
	/// セリフデータを設定
	/// </summary>
	public void SetSpeakData(MstVoiceMutterData voice, float time)
	{
		if (null == voice)
			return;
		SetSpeakData(voice.text, voice.chara, voice.resourceId, time);
	}
	
	/// <summary>
	/// セリフデータを設定
	/// </summary>
	public void SetSpeakData(MstVoiceData voice, float time = 0.0f)
	{
		if (null == voice)
			return;
		SetSpeakData(voice.text, voice.chara, voice.resourceId, time);
	}
	
	/// <summary>
	/// セリフデータを設定
	/// </summary>
	public void SetSpeakData(string text, MstCharaData chara, int resourceId, float time)
	{
		if (null != sdChara)
		{
			sdChara.SetSpeakData(text, chara, resourceId, time);
		}
	}

	/// <summary>
	/// ふきだしに乗せるタイプのアイテム表示
	/// </summary>
	public BalloonItemView BalloonItem(Sprite sprite, float time=0.0f)
	{
		return null != sdChara ? sdChara.BalloonItem(sprite, time) : null;
	}

	/// <summary>
	/// タップアクション
	/// </summary>
	public void TapAction(bool flag)
	{
		if( null != sdChara )
		{
			// Pressing shrinks the view to 0.9 over 0.15 seconds, and releasing returns it to
			// scale one, both with ease-in-out.
			float time = 0.15f;
			TweenScale tween;
			if (flag)
				tween = TweenScale.Begin(sdChara.gameObject, time, Vector3.Scale(Vector3.one, new Vector3(0.9f, 0.9f, 0.9f)));
			else
				tween = TweenScale.Begin(sdChara.gameObject, time, Vector3.one);
			tween.method = UITweener.Method.EaseInOut;
		}
	}
	
	/// <summary>
	/// 願望リクエストが発生したかどうか
	/// </summary>
	public bool isReadyToWish
	{
		get { return _isReadyToWish; }
		set { _isReadyToWish = value; }
	}

	/// <summary>
	/// 62~98 99~ 
	/// 16
	/// までを64分割
	/// </summary>
	public void AddWishRate()
	{
		// Each call adds 6.25 plus at most 0.0625 for full intimacy, so sixteen calls reach about
		// 100 to 101. A maxIntimacy of 0 makes the float division infinite or NaN.
		if (null == myData)
		{
			return;
		}

		// 愛情度70に32時間滞在の確率を適応したキャラが基準で16レート分に相当.
		//	(100/16 => 6.25(16週間:常に62%):常にこの乱数に引く可能性がある面積)
		float _baseCount = 16.0f;
		float _baseLen = 100.0f / _baseCount;
		float _wishLen = _baseLen + (float)myData.intimacy / (float)myData.maxIntimacy / _baseCount;
		wishRate += _wishLen;
	}
	
	/// <summary>
	/// 願望発生のラッキー判定
	/// </summary>
	public bool LotteryReadyWish()
	{
		// The roll lies between 0 and 100. For example, a rate of 12.5 wins about one roll in
		// eight. A win resets the rate, and a flag already set by an earlier win stays true.
		float wishRand = UnityEngine.Random.Range(0f, 100f);
		AppDebug.Log("Wish Rate " + this.myData.charaName + " " + this.wishRate + "/" + wishRand, "Develop");
		
		if (wishRate > wishRand)
		{
			//Lottery!
			isReadyToWish = true;
			wishRate = 0;
		}
		return isReadyToWish;
	}
	
	/// <summary>
	/// 願望取得
	/// </summary>
	public void Wish(bool isForce = false)
	{
		// Forcing skips the room, outing and ready checks but not the myData.wish check below.
		if (!isForce)
		{
			if (!this.isInRoom || this.isOuting)
				return;

			if (!isReadyToWish)
				return;
		}
		
		// While myData.wish is true, no new wish is drawn.
		if (myData.wish)
			return;

		// 抽選処理
		int rateCount;
		List<MstWishData> list = Cache.mst.GetWishDataList(this.charaId, true, out rateCount);
		int listCount = list.Count;
		if (0 >= listCount)
		{
			return;
		}
		// 並びをシャッフルする
		Syrobex.ListExtension.ShuffleFast(list);
		// 対象データを決める用の乱数発生
		int rate = UnityEngine.Random.Range(0, rateCount);
		// 対象データを決める
		MstWishData wishData = null;
		// The draw is weighted with bounds inclusive at both ends. For example, rates 3 and 5 with
		// a roll of 3 pick the first entry, and a roll of 4 picks the second. If nothing matches,
		// the wish data stays null and SetWish ignores it.
		int counter = 0;
		for (int i = 0; i < listCount; ++i)
		{
			if (rate >= counter && rate <= counter + list[i].rate)
			{
				wishData = list[i];
				break;
			}
			counter += list[i].rate;
		}
		
		SetWish(wishData);
	}

	/// <summary>
	/// 願望取得
	/// </summary>
	void SetWish(MstWishData wishData)
	{
		if( null == wishData )
			return;

		// The request is written to storage and shown by the apartment manager, and the ready flag
		// is consumed.
		myData.wish		= false;	// プレイヤーは願いを確認していない状態
		myData.wishId	= wishData.wishId;
		AppKvsManager.user.SetCharaRequest(charaId, myData.wishId, myData.wish);
		ContentsBehaviour<ApartmentManager>.Instance.UpdateCharaRequest(this);

		// 処理終了
		isReadyToWish = false;
		
		return;
	}
	/// <summary>
	/// Sets a given wish directly, without the lottery or the room checks.
	/// </summary>
	public void TutorialWish(MstWishData wishData)
	{
		SetWish(wishData);
	}

	/// <summary>
	/// 願望終了
	/// </summary>
	public void FinishWish()
	{
		// Clears the id, ready flag and rate, and leaves myData.wish as it is.
		myData.wishId	= 0;
		isReadyToWish	= false;
		wishRate		= 0f;

		// バグで上がってる分はクリアしておく
		AppKvsManager.user.SetCharaRequest(charaId, myData.wishId, myData.wish);
		ContentsBehaviour<ApartmentManager>.Instance.UpdateCharaRequest(this);
	}
	/// <summary>
	/// 管理者メニューで使用.
	/// </summary>
	public void ResetWish()
	{
		// Clears the wish and ready flag but keeps the accumulated wishRate.
		myData.wish		= false;
		myData.wishId	= 0;
		isReadyToWish	= false;
		AppKvsManager.user.SetCharaRequest(charaId, myData.wishId, myData.wish);
		ContentsBehaviour<ApartmentManager>.Instance.UpdateCharaRequest(this);
	}
	
	/// <summary>
	/// プレゼント受取
	/// </summary>
	public void GetPresentAtRequest(Sprite presentIcon)
	{
		if (!isInRoom || CheckState("Sleep") || CheckState("GetPresent"))
			return;
		
		SkitClear();
		// The command is created through the factory and cast, then given the icon before it is
		// queued.
		SkitCharaGetPresentCommand command = SkitCommandFactory.CreateCommand(typeof(SkitCharaGetPresentCommand), this) as SkitCharaGetPresentCommand;
		command.SetPresentIcon(presentIcon);
		skit.AddCommand(command);

		SkitRun();
	}

	/// <summary>
	/// ズームレベルの更新
	/// </summary>
	public void UpdateZoomLevel(AppDefine.ZoomLevel lv)
	{
		// Without a wish or while out, the emoticon is stopped at every level. Levels 0 and 1 show
		// emoticon 0 only when isWish is true and myData.wish is false, Level 2 hides it, and
		// other levels change nothing.
		if (null == myData)
			return;
		if (null != myData)
		{
			if ((!myData.isWish || myData.isOuting))
			{
				StopEmoticon();
				return;
			}
		}
		
		if (AppDefine.ZoomLevel.Level0 == lv)
		{
			if (myData.wish)
			{
				// 表示しない
			}
			else if(myData.isWish)
			{
				PlayEmoticon(0);
			}
		}
		else if (AppDefine.ZoomLevel.Level1 == lv)
		{
			if (myData.wish)
			{
				// 表示しない
			}
			else if(myData.isWish)
			{
				PlayEmoticon(0);
			}
		}
		else if (AppDefine.ZoomLevel.Level2 == lv)
		{
			StopEmoticon();
		}
	}
#endregion //Public
}
