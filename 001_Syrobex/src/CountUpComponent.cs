/*
 * Animates a Text from one integer to another over countTime seconds and calls an optional
 * callback once when the count is done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テキストの数字を from から to まで countTime 秒かけて数え上げ、数え終えたらコールバックを呼ぶ.
/// </summary>
public class CountUpComponent : MonoBehaviour
{
	[SerializeField, DisplayName("数字のテキスト")]
	private Text txtCount = null;

	[SerializeField, DisplayName("数え上げ時間（秒）")]
	private float countTime = 1f;

	private int from;
	private int to;
	private float elapsed;
	private bool isCounting;
	private Action endAction;

	public void InitCountUp(int from, int to, Action endAction = null)
	{
		this.from = from;
		this.to = to;
		this.endAction = endAction;
		elapsed = 0f;
		isCounting = true;
		txtCount.SetLabel(from);
	}

	void Update()
	{
		if (!isCounting)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float rate = (countTime > 0f) ? Mathf.Clamp01(elapsed / countTime) : 1f;
		// Intermediate values truncate, so 0 to 100 at rate 0.257 shows 25; the last frame shows
		// `to` exactly, and a countTime of 0 or less ends on the first Update.
		txtCount.SetLabel((rate < 1f) ? (int)Mathf.Lerp(from, to, rate) : to);
		if (rate < 1f)
		{
			return;
		}
		isCounting = false;
		var action = endAction;
		// Cleared before the call, so a callback that starts a new count keeps its own new action.
		endAction = null;
		if (null != action)
		{
			action();
		}
	}
}
