/*
 * Shows a speech balloon and counts its display time in Update only while the view is in the
 * appeared state, then destroys it through ViewWillDestroy once the time has passed; a time of 0
 * never starts the count. voiceSource tracks the playing voice: PlayVoice's last callback stores
 * it and the other clears it, so StopVoice only stops a source it still holds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラの吹き出し. メッセージを出し、表示時間（0：無制限）が過ぎたら破棄する. キャラのボイスも鳴らせる.
/// </summary>
public class BalloonView : PrefabBehaviour
{
	/// <summary>パス</summary>
	private const string PREFAB_PATH = "Prefabs/Common/Parts/BalloonView";

	[SerializeField, DisplayName("メッセージ")]
	private Text txtMessage = null;

	/// <summary>経過時間と表示制限時間</summary>
	private float deltaTime;
	private float limitTime;

	/// <summary>破棄するときに呼ぶ</summary>
	private Action<PrefabBehaviour> destroyAction;

	/// <summary>鳴らしているボイス</summary>
	private AppAudioSourceBase voiceSource;

	/// <summary>
	/// parent の下に吹き出しを作って callback に渡す（読めなければ null）.
	/// </summary>
	public static void Create(Transform parent, Action<BalloonView> callback)
	{
		Load<BalloonView>(PREFAB_PATH, parent, callback);
	}

	/// <summary>
	/// メッセージと表示時間（秒, 0：無制限）. 時間が来たら破棄し、destroyAction を呼ぶ.
	/// </summary>
	public void SetData(string message, float time, Action<PrefabBehaviour> destroyAction = null)
	{
		txtMessage.SetLabel(message);
		deltaTime = 0f;
		limitTime = time;
		this.destroyAction = destroyAction;
	}

	public void PlayVoice(MstCharaData chara, int resourceId)
	{
		// Stopping first means a new voice replaces any voice this balloon is still playing.
		StopVoice();
		AppAudioManager.PlayVoice(chara, resourceId, () => voiceSource = null, source => voiceSource = source);
	}

	public void StopVoice()
	{
		if (null != voiceSource && null != AppAudioManager.Instance)
		{
			AppAudioManager.Instance.StopVoice(voiceSource);
		}
		voiceSource = null;
	}

	void Update()
	{
		if (BASE_STATUS.DID_APPER == baseStatus && 0f < limitTime)
		{
			deltaTime += Time.deltaTime;
			if (deltaTime > limitTime)
			{
				// Zeroing limitTime stops the count, so ViewWillDestroy is not called again on
				// later frames.
				limitTime = 0f;
				ViewWillDestroy(destroyAction);
			}
		}
	}
}
