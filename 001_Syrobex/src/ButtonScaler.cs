/*
 * Update moves localScale from its current value toward the pressed or base scale over tweenTime
 * seconds, one step per frame.
 */
using UnityEngine;

/// <summary>
/// ボタンを押している間だけ少し縮める. Init で今の大きさを元の大きさとし、UpdateTween(true) で縮めた大きさへ、
/// UpdateTween(false) で元の大きさへ、tweenTime 秒かけて変える.
/// </summary>
public class ButtonScaler : MonoBehaviour
{
	[SerializeField, DisplayName("押下時の倍率")]
	private float pressScale = 0.9f;

	[SerializeField, DisplayName("変化時間（秒）")]
	private float tweenTime = 0.1f;

	private Vector3 baseScale = Vector3.one;
	private Vector3 fromScale;
	private Vector3 toScale;
	private float elapsed;
	private bool isTweening;

	/// <summary>
	/// 今の大きさを元の大きさにする.
	/// </summary>
	public void Init()
	{
		baseScale = transform.localScale;
		isTweening = false;
	}

	/// <summary>
	/// 押している（isPress）大きさへ変え始める.
	/// </summary>
	public void UpdateTween(bool isPress)
	{
		// Starting from the current scale lets a release in the middle of the shrink return
		// smoothly instead of jumping.
		fromScale = transform.localScale;
		toScale = isPress ? baseScale * pressScale : baseScale;
		elapsed = 0f;
		isTweening = true;
	}

	void Update()
	{
		if (!isTweening)
		{
			return;
		}
		elapsed += Time.deltaTime;
		// Example: with tweenTime 0.1 and 0.05 s elapsed, rate is 0.5, halfway; a tweenTime of
		// zero or less snaps in one frame.
		float rate = (tweenTime > 0f) ? Mathf.Clamp01(elapsed / tweenTime) : 1f;
		transform.localScale = Vector3.Lerp(fromScale, toScale, rate);
		// Stops once rate reaches 1, which leaves the scale exactly at toScale.
		isTweening = rate < 1f;
	}
}
