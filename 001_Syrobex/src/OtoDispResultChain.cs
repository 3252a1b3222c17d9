/*
 * Fills in the max combo and shows either the perfect-combo object or the full-combo object,
 * perfect taking precedence. A coroutine then calls onEnd after displaySeconds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 終了時に最大コンボとフルコンボ・パーフェクトコンボを出し、displaySeconds 後に終わりを知らせる。
/// </summary>
public class OtoDispResultChain : OtoBehavior
{
	public Text maxComboText;
	public GameObject fullComboObject;
	public GameObject perfectComboObject;
	public float displaySeconds = 2.0f;

	public void InitResult(OtoStageResult result, Action onEnd)
	{
		if (maxComboText != null)
		{
			maxComboText.text = result.NumMaxCombo.ToString();
		}
		SetActive(perfectComboObject, result.IsPerfectCombo);
		SetActive(fullComboObject, result.IsFullCombo && !result.IsPerfectCombo);
		StartCoroutine(_end(onEnd));
	}

	private IEnumerator _end(Action onEnd)
	{
		// WaitForSeconds runs on scaled time, so a time scale of 0 holds back onEnd.
		yield return new WaitForSeconds(displaySeconds);
		if (onEnd != null)
		{
			onEnd();
		}
	}
}
