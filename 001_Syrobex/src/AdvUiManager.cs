/*
 * Drives the story screen's background, message window, colour filter, actors and screen shake.
 * Actors live in a dictionary keyed by display position, with at most one per position, plus a
 * pool list of hidden actors. TakeActor looks for a character among shown actors, then the pool,
 * then creates one from a Resources prefab, and PutActorChara moves actors between the dictionary
 * and the pool. The isActorSetting and isMessageSetting flags stay set while views load
 * asynchronously. An image view handed in through SetPreservedCharaInfo is passed to that one
 * character's actor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ADVの画面（背景・立ち絵・メッセージウィンドウ・カラーフィルタ）
/// 立ち絵（AdvCharaDataView）は表示位置（positionType）ごとに1人。
/// 下げた立ち絵やプリロードした立ち絵は非表示でプールに残し、同じキャラが出るときに使い回す。
/// </summary>
public class AdvUiManager : ContentsBehaviour<AdvUiManager>
{
	[Header("Message")]
	public Transform trMessageParent;
	public AdvMessageDataView messageView;

	[Header("Background")]
	public GameImageView bgImageView;
	public Image texTmpBg;

	[Header("ColorFilter")]
	public ImageComponent imgColorFilter;
	public CanvasFade canFadeColorFilter;

	[Header("Actor")]
	[SerializeField, DisplayName("立ち絵の親")]
	private Transform trActorParent;
	[SerializeField, DisplayName("揺らす画面")]
	private Transform trContents;

	/// <summary>立ち絵の準備中</summary>
	public bool isActorSetting { get; set; }
	/// <summary>メッセージウィンドウの準備中</summary>
	public bool isMessageSetting { get; set; }
	/// <summary>
	/// Combines both preparation flags, so it is true until the actor and the message window are
	/// both ready.
	/// </summary>
	public bool isUiSetting { get { return isActorSetting || isMessageSetting; } }

	/// <summary>メッセージを表示している</summary>
	public bool isMessage { get; private set; }

	/// <summary>メッセージの文字送り中</summary>
	public bool isTypeWrite
	{
		get
		{
			if (!isMessage || null == messageView)
			{
				return false;
			}
			// Picks whichever typewriter the current message uses, loud or normal; a missing
			// writer counts as not typing.
			var writer = messageView.isTypeLoud ? messageView.typeWriterLoud : messageView.typeWriterNormal;
			return null != writer && writer.isActive;
		}
	}

	/// <summary>メッセージが動いている（文字送り中）。タップで SkipMessage する</summary>
	public bool isMessageMoving { get { return isTypeWrite; } }

	/// <summary>表示位置 → 出ている立ち絵</summary>
	Dictionary<int, AdvCharaDataView> actorDic = new Dictionary<int, AdvCharaDataView>();
	/// <summary>非表示で残している立ち絵</summary>
	List<AdvCharaDataView> poolList = new List<AdvCharaDataView>();

	AdvMenuButtonComponent menuButton;
	string defaultBgName = string.Empty;

	/// <summary>外から渡されたキャラ画像（このキャラの立ち絵はプレハブを読まずにこれを使う）</summary>
	int preservedCharaId;
	/// <summary>
	/// Paired with preservedCharaId. PreservedView returns this only for that id and only when the
	/// id is positive, so the cleared id 0 matches no character.
	/// </summary>
	CharaImageView preservedCharaView;

	/// <summary>
	/// The running shake coroutine, kept so ShakeContents can stop it and restore
	/// shakeDefaultPosition.
	/// </summary>
	IEnumerator shakeCoroutine;
	Vector3 shakeDefaultPosition;

	#region 初期化
	/// <summary>
	/// メッセージウィンドウを用意して、何も出ていない状態にする
	/// </summary>
	public void InitUIComponent()
	{
		isMessage = false;
		// The message box prefab is loaded once, asynchronously, with isMessageSetting held until
		// it arrives; later calls only reset and hide the existing view. With no view and no
		// parent, nothing is loaded.
		if (null == messageView && null != trMessageParent)
		{
			isMessageSetting = true;
			PrefabBehaviour.Load<AdvMessageDataView>(DEFINE_PREFAB_ADV.PARTS.MESSAGE_BOX, trMessageParent, (view) =>
			{
				messageView = view;
				messageView.SafeActive(false);
				isMessageSetting = false;
			});
		}
		else if (null != messageView)
		{
			messageView.Reset();
			messageView.SafeActive(false);
		}
	}

	public void UpdateInfomanager(AdvInfoManeger advInfoMgr, AdvMenuButtonComponent advMenuButton, string defaultBgPrefabName)
	{
		AppDebug.Log("UpdateInfomanager scene:" + advInfoMgr.sceneId + " bg:" + defaultBgPrefabName, "Develop");
		this.menuButton = advMenuButton;
		// A null name is stored as empty, which SetDefaultBackGround then skips.
		this.defaultBgName = defaultBgPrefabName ?? string.Empty;
	}

	public void SetPreservedCharaInfo(int charaId, CharaImageView imageView)
	{
		this.preservedCharaId = charaId;
		this.preservedCharaView = imageView;
	}

	public void ReSetPreservedCharaInfo()
	{
		this.preservedCharaId = 0;
		this.preservedCharaView = null;
	}

	/// <summary>
	/// 立ち絵を全て破棄して、メッセージを消す
	/// </summary>
	public void RemoveAll()
	{
		// Shown actors are destroyed and the dictionary is cleared first. Then pooled actors are
		// destroyed, the shake is stopped with the contents moved back, and the message is reset.
		foreach (var actor in GetActiveCharaList())
		{
			UtilComponent.DestroyObj(actor.gameObject);
		}
		actorDic.Clear();
		RemovePoolChara(true);
		ShakeContents(0, 0, 0f, false);
		if (null != messageView)
		{
			messageView.Reset();
		}
		isMessage = false;
	}
	#endregion

	#region 背景
	/// <summary>
	/// シーケンスの背景画像にする（画像名が空か "0" なら変えない）
	/// </summary>
	public void SetBackground(MstAdvSequenceData mSequence)
	{
		if (null != mSequence && !string.IsNullOrEmpty(mSequence.imageName) && mSequence.imageName != "0")
		{
			bgImageView.LoadImageName(mSequence.imageName);
		}
	}

	/// <summary>
	/// 再生時に指定された既定の背景にする
	/// </summary>
	public void SetDefaultBackGround()
	{
		if (!string.IsNullOrEmpty(defaultBgName) && null != bgImageView)
		{
			bgImageView.LoadImageName(defaultBgName);
		}
	}
	#endregion

	#region メッセージ
	/// <summary>
	/// シーケンスのメッセージを出す。メッセージのない行は何もしないで false
	/// </summary>
	public bool SetMessage(MstAdvSequenceData mSequence)
	{
		// ShowMessageView fails only while no message view exists yet, such as while its prefab is
		// still loading; the line is then reported as not shown.
		if (null == mSequence || string.IsNullOrEmpty(mSequence.message) || !ShowMessageView())
		{
			return false;
		}
		messageView.Init(mSequence);
		isMessage = true;
		return true;
	}

	/// <summary>
	/// 話者なしの文を出す
	/// </summary>
	public bool SetMessage(string text)
	{
		if (!ShowMessageView())
		{
			return false;
		}
		messageView.Init(text);
		isMessage = true;
		return true;
	}

	bool ShowMessageView()
	{
		if (null == messageView)
		{
			return false;
		}
		// The appear animation starts only when the view is hidden. isMessageSetting stays set
		// until its callback, while the caller's Init runs at once.
		if (!messageView.gameObject.activeSelf)
		{
			isMessageSetting = true;
			messageView.ViewWillApper((view) => { isMessageSetting = false; });
		}
		return true;
	}

	/// <summary>
	/// 文字送りを終わらせて全文を出す
	/// </summary>
	public void SkipMessage()
	{
		if (null != messageView)
		{
			messageView.SkipTypeWrite();
		}
	}
	#endregion

	#region 立ち絵
	public List<AdvCharaDataView> GetActiveCharaList()
	{
		// Returns a copy, so callers can destroy or move actors while iterating without changing
		// the dictionary under the loop.
		return new List<AdvCharaDataView>(actorDic.Values);
	}

	public AdvCharaDataView GetPositionActor(int positionType)
	{
		AdvCharaDataView actor;
		return actorDic.TryGetValue(positionType, out actor) ? actor : null;
	}

	/// <summary>
	/// 出ているキャラの立ち絵（actorId はキャラID）
	/// </summary>
	public AdvCharaDataView GetActiveActorChara(int actorId)
	{
		// Linear search over shown actors by charaId; a pooled or absent character gives null.
		foreach (var actor in actorDic.Values)
		{
			if (actor.charaId == actorId)
			{
				return actor;
			}
		}
		return null;
	}

	/// <summary>
	/// シーケンスの話者の立ち絵。setInit なら（いなければ作って）シーケンスの位置・表情で出す。
	/// setInit でなければ出ている立ち絵を返すだけ（いなければ null）
	/// </summary>
	public AdvCharaDataView GetActorChara(MstAdvSequenceData mScene, bool setInit = true)
	{
		// A null sequence or a charaId of 0 or below means the line has no speaker, so no actor is
		// returned.
		if (null == mScene || 0 >= mScene.charaId)
		{
			return null;
		}
		if (!setInit)
		{
			return GetActiveActorChara(mScene.charaId);
		}
		var actor = TakeActor(mScene.charaId, mScene.positionType);
		if (null != actor)
		{
			actor.Init(mScene, PreservedView(mScene.charaId), null);
		}
		return actor;
	}

	/// <summary>
	/// キャラを衣装（リソースID。0 ならユーザーの衣装）と表情で pos に出す
	/// </summary>
	public AdvCharaDataView GetActorChara(int charaId, int costumeId, int faceType, int pos)
	{
		var actor = TakeActor(charaId, pos);
		if (null != actor)
		{
			actor.Init(charaId, GetActorId(charaId, costumeId), pos, faceType, PreservedView(charaId), null);
		}
		return actor;
	}

	/// <summary>
	/// 立ち絵を読み込んでおく。isPool なら出さずにプールに置く
	/// </summary>
	public void LoadActorChara(int charaId, int costumeId, int faceType, int pos, bool isPool)
	{
		if (!isPool)
		{
			GetActorChara(charaId, costumeId, faceType, pos);
			return;
		}
		// A character already in the pool is not loaded twice.
		if (null != FindPool(charaId))
		{
			return;
		}
		var actor = CreateActor();
		if (null != actor)
		{
			actor.Init(charaId, GetActorId(charaId, costumeId), pos, faceType, PreservedView(charaId), null);
			actor.SafeActive(false);
			poolList.Add(actor);
		}
	}

	/// <summary>
	/// 立ち絵を pos に動かす。pos が負なら下げる（非表示にしてプールへ）
	/// </summary>
	public void PutActorChara(AdvCharaDataView chara, int pos)
	{
		if (null == chara)
		{
			return;
		}
		// Iterates a copy because entries are removed inside the loop; this unlinks the actor from
		// every position it held before it is placed again.
		foreach (var pair in new List<KeyValuePair<int, AdvCharaDataView>>(actorDic))
		{
			if (pair.Value == chara)
			{
				actorDic.Remove(pair.Key);
			}
		}
		if (0 <= pos)
		{
			// The actor already at pos is withdrawn first through the -1 path, then this actor
			// takes the slot. If chara itself was there, it was removed above, so it is not
			// pooled.
			PutActorChara(pos);
			chara.positionType = pos;
			actorDic[pos] = chara;
			return;
		}

		// Withdrawn actors lose their effect data and join the pool at most once.
		chara.effectData = null;
		if (!poolList.Contains(chara))
		{
			poolList.Add(chara);
		}
		// While the menu is skipping, the actor is hidden at once with no fade-out.
		if (null != menuButton && menuButton.isSkip)
		{
			chara.SafeActive(false);
			return;
		}
		chara.DisplayAnimation(false, () =>
		{
			// フェード中にまた出されたものは消さない
			if (!actorDic.ContainsValue(chara))
			{
				chara.SafeActive(false);
			}
		});
	}

	/// <summary>
	/// pos の立ち絵を下げる
	/// </summary>
	public void PutActorChara(int pos)
	{
		PutActorChara(GetPositionActor(pos), -1);
	}

	/// <summary>
	/// 立ち絵の位置を from から to に変える（to にいた立ち絵は from へ）
	/// </summary>
	public void UpdateActorPosition(int from, int to)
	{
		var fromActor = GetPositionActor(from);
		var toActor = GetPositionActor(to);
		// Both slots are emptied before refilling, so a swap works. For example, with A at 1 and B
		// at 2, UpdateActorPosition(1, 2) leaves A at 2 and B at 1.
		actorDic.Remove(from);
		actorDic.Remove(to);
		if (null != fromActor)
		{
			actorDic[to] = fromActor;
		}
		if (null != toActor && from != to)
		{
			toActor.positionType = from;
			actorDic[from] = toActor;
		}
	}

	/// <summary>
	/// プールの立ち絵を捨てる（isDestroy なら破棄、そうでなければ非表示のまま手放す）
	/// </summary>
	public void RemovePoolChara(bool isDestroy)
	{
		foreach (var actor in poolList)
		{
			// When isDestroy is false, the pooled objects are only forgotten and stay hidden in
			// the scene.
			if (isDestroy && null != actor)
			{
				UtilComponent.DestroyObj(actor.gameObject);
			}
		}
		poolList.Clear();
	}

	/// <summary>
	/// 話者の口パク：文字送り中かボイスが鳴っている間は口を動かす
	/// </summary>
	public void ActorFaceAinmCheck(MstAdvSequenceData mSequence)
	{
		var actor = (null != mSequence) ? GetActiveActorChara(mSequence.charaId) : null;
		if (null == actor)
		{
			return;
		}
		bool isVoice = false;
		if (null != AppAudioManager.Instance)
		{
			var voice = AppAudioManager.Instance.GetSource(AppAudioManager.AUDIO_TYPE.VOICE);
			isVoice = null != voice && voice.isPlaying;
		}
		// The mouth moves while text is typing or the voice source is playing; without an audio
		// manager, only typing counts.
		actor.PlayMouthAnimation(isTypeWrite || isVoice);
	}

	/// <summary>
	/// charaId の立ち絵を pos に出せるようにする：出ている → プール → 新しく作る の順に探し、
	/// pos にいた別の立ち絵は下げる
	/// </summary>
	AdvCharaDataView TakeActor(int charaId, int pos)
	{
		// An actor that is already shown is reused and only moved, so this path never puts one
		// character at two positions.
		var actor = GetActiveActorChara(charaId);
		if (null == actor)
		{
			actor = FindPool(charaId);
			if (null != actor)
			{
				poolList.Remove(actor);
				actor.SafeActive(true);
			}
			else
			{
				actor = CreateActor();
			}
		}
		if (null != actor)
		{
			PutActorChara(actor, pos);
		}
		return actor;
	}

	AdvCharaDataView FindPool(int charaId)
	{
		return poolList.Find((actor) => actor.charaId == charaId);
	}

	/// <summary>
	/// 立ち絵の入れ物を作る（アプリ内のプレハブ）
	/// </summary>
	AdvCharaDataView CreateActor()
	{
		var prefab = Resources.Load<AdvCharaDataView>(DEFINE_PREFAB_ADV.PARTS.ACTOR_CHARA);
		if (null == prefab)
		{
			AppDebug.LogError("not found:" + DEFINE_PREFAB_ADV.PARTS.ACTOR_CHARA, "Develop");
			return null;
		}
		// Actors go under the actor parent when it is set, otherwise under this object.
		return Instantiate(prefab, null != trActorParent ? trActorParent : transform, false);
	}

	CharaImageView PreservedView(int charaId)
	{
		return (0 < charaId && charaId == preservedCharaId) ? preservedCharaView : null;
	}

	/// <summary>
	/// 立ち絵の衣装ID（MstAdvSequenceData.charaActorId と同じ決め方）
	/// </summary>
	static int GetActorId(int charaId, int costumeResourceId)
	{
		// Costume fallback order: first the costume matched by character and resource id when that
		// id is positive, then the user's costume for the character, then the character's default,
		// and 0 when none is found. For example, costumeResourceId 0 goes straight to the user's
		// costume.
		var costume = (0 < costumeResourceId) ? Cache.mst.GetCostumeDataByChara(charaId, costumeResourceId) : null;
		if (null != costume)
		{
			return costume.costumeId;
		}
		var userChara = Cache.user.GetUserChara(charaId);
		if (null != userChara)
		{
			return userChara.costumeId;
		}
		var mstChara = Cache.mst.GetCharaData(charaId);
		return (null != mstChara) ? mstChara.defaultCostumeId : 0;
	}
	#endregion

	#region 揺らし
	/// <summary>
	/// 画面を揺らす（isActive が false なら止めて元の位置に戻す）
	/// </summary>
	public void ShakeContents(int w, int h, float speed, bool isActive)
	{
		Transform target = (null != trContents) ? trContents : transform;
		// Any running shake is stopped and the target restored first, so a new shake takes its
		// rest position from the unshaken place.
		if (null != shakeCoroutine)
		{
			StopCoroutine(shakeCoroutine);
			shakeCoroutine = null;
			target.localPosition = shakeDefaultPosition;
		}
		if (!isActive)
		{
			return;
		}
		shakeDefaultPosition = target.localPosition;
		shakeCoroutine = ShakeCore(target, w, h, speed);
		StartCoroutine(shakeCoroutine);
	}

	IEnumerator ShakeCore(Transform target, int w, int h, float speed)
	{
		float t = 0f;
		while (true)
		{
			var pos = shakeDefaultPosition;
			t += Time.deltaTime * speed;
			// PingPong offsets run from 0 up to w (or h) and back, so the target only moves right
			// and up from rest. With w = 10 and speed 20, after 0.75 s t is 15 and the x offset is
			// 5. A size of zero or below leaves that axis still.
			if (w > 0) pos.x += Mathf.PingPong(t, w);
			if (h > 0) pos.y += Mathf.PingPong(t, h);
			target.localPosition = pos;
			yield return null;
		}
	}
	#endregion
}
