/*
 * Cycles a CanvasGroup through display, fade-out and fade-in phases on a timer. At the fully
 * transparent point it invokes the callback given to Play, so the caller can swap content unseen.
 * Play starts the cycle and enables the component; Stop restores full alpha and disables it.
 */
using System;
using UnityEngine;

/// <summary>
/// フェードイン・フェードアウトを実行して、SwitchItemDataViewのItem切替を補助する
/// </summary>
public class SwitchFadeView : MonoBehaviour
{
	[SerializeField]
	[DisplayName ("アイテム切替用CanvasGroup")]
	private CanvasGroup switchCanvas;

	[SerializeField]
	[DisplayName ("一つのアイテムの表示時間")]
	private float switchDispTime = 1f;
	[SerializeField]
	[DisplayName ("表示切り替えにかかる時間")]
	private float switchFadeTime = 0.25f;

	private enum SWITCH_STATUS
	{
		DISP,
		FADE_IN,
		FADE_OUT,
	}

	private bool isPlaying;
	private SWITCH_STATUS switchStatus;
	private int dispItemIdx;
	/// <summary>
	/// Counts down in the display and fade-out phases, and counts up in fade-in.
	/// </summary>
	private float nowTime = 1f;
	private Action switchAction;

	/// <summary>
	/// 表示開始
	/// </summary>
	public void Play (Action _switchAction)
	{
		switchAction = _switchAction;
		isPlaying = true;
		enabled = true;

		// Without a CanvasGroup, nowTime keeps its previous value instead of being reset to the
		// display time.
		switchStatus = SWITCH_STATUS.DISP;
		if (null != switchCanvas) {
			switchCanvas.alpha = 1f;
			nowTime = switchDispTime;
		}
	}

	/// <summary>
	/// 表示停止
	/// </summary>
	public void Stop ()
	{
		isPlaying = false;
		enabled = false;
		if (null != switchCanvas) {
			switchCanvas.alpha = 1f;
		}
	}

	/// <summary>
	/// 表示切り替え処理
	/// </summary>
	private void Update ()
	{
		if (isPlaying) {

			switch (switchStatus) {

			case SWITCH_STATUS.DISP://Itemを表示している
				nowTime -= Time.deltaTime;
				if (nowTime <= 0f) {
					switchStatus = SWITCH_STATUS.FADE_OUT;
					nowTime = switchFadeTime;
				}
				break;

			case SWITCH_STATUS.FADE_OUT://透明化へ
				nowTime -= Time.deltaTime;
				// A zero fade time gives -1, which switches the item on the same frame.
				float fadeOutVal = switchFadeTime > 0f ? nowTime / switchFadeTime : -1f;
				if (fadeOutVal <= 0f) {
					fadeOutVal = 0f;
					// The callback runs while alpha is 0, so the content change can't be seen.
					SwitchItem ();
					switchStatus = SWITCH_STATUS.FADE_IN;
					// Fade-in counts up from 0 to switchFadeTime, raising alpha from 0 to 1.
					nowTime = 0f;
				}
				if (null != switchCanvas) {
					switchCanvas.alpha = fadeOutVal;
				}
				break;

			case SWITCH_STATUS.FADE_IN://出現へ
				nowTime += Time.deltaTime;
				float fadeInVal = switchFadeTime > 0f ? nowTime / switchFadeTime : 1f;
				if (fadeInVal >= 1f) {
					fadeInVal = 1f;
					switchStatus = SWITCH_STATUS.DISP;
					nowTime = switchDispTime;
				}
				if (null != switchCanvas) {
					switchCanvas.alpha = fadeInVal;
				}
				break;
			}

		} else {
			//自身を停止
			enabled = false;
		}

	}

	/// <summary>
	/// Itemを切り替える
	/// </summary>
	private void SwitchItem ()
	{
		if (null != switchAction) {
			switchAction ();
		}
	}
}
