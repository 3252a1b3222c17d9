/*
 * Gives each audio source a volume fade on top of the subclass's playback. Only one fade runs at a
 * time: Fade stops the previous coroutine before starting a new one. Stop cancels a running fade
 * without calling its end callback.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 音源の基底（AppAudioSource: AudioSource、AppCriAtomSourse: CRI）
/// 再生と停止は派生クラスが行い、ここでは音量のフェードを持つ。
/// volumeBase はオプションで決めた基準の音量で、フェードインはそこまで戻す。
/// </summary>
public abstract class AppAudioSourceBase : MonoBehaviour
{
	/// <summary>
	/// 基準の音量（AppAudioManager がオプションの値を入れる）
	/// </summary>
	public float volumeBase = 1f;

	public abstract float volume { get; set; }

	public abstract bool isPlaying { get; }

	/// <summary>
	/// 再生位置（秒）
	/// </summary>
	public virtual float time { get; set; }

	/// <summary>
	/// The running fade, kept so a new fade or Stop can cancel it.
	/// </summary>
	IEnumerator fadeCoroutine;

	public abstract void Play(string name, System.Action callback = null, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL);

	public abstract void PlayOneShot(string name, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL, bool forceStop = true);

	/// <summary>
	/// 停止。途中のフェードは終わりのコールバックを呼ばずに止める
	/// </summary>
	public virtual void Stop()
	{
		if (null != fadeCoroutine)
		{
			// The field is left set here; subclasses clear it through Reset.
			StopCoroutine(fadeCoroutine);
		}
	}

	/// <summary>
	/// フェードの状態を消す（派生クラスが停止の後に呼ぶ）
	/// </summary>
	protected void Reset()
	{
		fadeCoroutine = null;
	}

	/// <summary>
	/// 音量を基準の音量に戻す
	/// </summary>
	public void ResetVolume()
	{
		volume = volumeBase;
	}

	/// <summary>
	/// 今の音量から基準の音量まで fadeTime 秒でフェードイン
	/// </summary>
	public void FadeIn(float fadeTime, System.Action actionEndFade = null)
	{
		Fade(fadeTime, volumeBase, actionEndFade);
	}

	/// <summary>
	/// 今の音量から to まで fadeTime 秒でフェードアウト（音は止めない）
	/// </summary>
	public void FadeOut(float fadeTime, float to = 0, System.Action actionEndFade = null)
	{
		Fade(fadeTime, to, actionEndFade);
	}

	void Fade(float fadeTime, float to, System.Action actionEndFade)
	{
		if (null != fadeCoroutine)
		{
			StopCoroutine(fadeCoroutine);
		}
		fadeCoroutine = FadeCore(fadeTime, to, actionEndFade);
		StartCoroutine(fadeCoroutine);
	}

	IEnumerator FadeCore(float fadeTime, float to, System.Action actionEndFade)
	{
		float from = volume;
		// Linear ramp over fadeTime seconds of scaled time: from 1 to 0 over 2 s, the volume is
		// about 0.5 after 1 s. A fadeTime of 0 or below skips the loop and sets the target at
		// once.
		for (float t = 0f; t < fadeTime; t += Time.deltaTime)
		{
			volume = Mathf.Lerp(from, to, t / fadeTime);
			yield return null;
		}
		// The final value is set exactly and the field cleared before the callback, so the
		// callback can start another fade.
		volume = to;
		fadeCoroutine = null;
		if (null != actionEndFade)
		{
			actionEndFade();
		}
	}
}
