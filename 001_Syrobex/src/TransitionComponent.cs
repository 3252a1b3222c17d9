/*
 * The base class drives ChangeParamator with a rate from 0 to 1. This class lerps the open rate
 * from its value when the transition began toward 1 or 0, chosen by the current status.
 */
using System;
using UnityEngine;

/// <summary>
/// 開く・閉じるの遷移. Open / Close で状態を OPENING / CLOSING にして TransitionParamatorBase の進行（changeSpeed）で進め、
/// 終わったら OPENED / CLOSED にしてコールバックを呼ぶ. 開き具合は canvasGroup があればその透明度にする.
/// </summary>
public class TransitionComponent : TransitionParamatorBase
{
	public enum Status
	{
		CLOSED,
		OPENING,
		OPENED,
		CLOSING,
	}

	[SerializeField, DisplayName("開き具合を表すグループ")]
	private CanvasGroup canvasGroup = null;

	public Status status { get; private set; }

	/// <summary>開き具合（0: 閉じている, 1: 開いている）と、遷移の始まりの値.</summary>
	private float openRate;
	private float fromRate;

	public void Open(Action callback = null)
	{
		Begin(Status.OPENING, Status.OPENED, callback);
	}

	public void Close(Action callback = null)
	{
		Begin(Status.CLOSING, Status.CLOSED, callback);
	}

	private void Begin(Status moving, Status end, Action callback)
	{
		status = moving;
		// Starting from the current rate lets a reversal part-way through continue smoothly.
		// Example: Close at open rate 0.6 lerps from 0.6 to 0.
		fromRate = openRate;
		SetTransition(_ =>
		{
			// The final status is set before the callback, so the callback already sees OPENED or
			// CLOSED.
			status = end;
			if (null != callback)
			{
				callback();
			}
		});
	}

	protected override void ChangeParamator(float rate)
	{
		float to = (Status.OPENING == status || Status.OPENED == status) ? 1f : 0f;
		openRate = Mathf.Lerp(fromRate, to, rate);
		if (null != canvasGroup)
		{
			canvasGroup.alpha = openRate;
		}
	}
}
