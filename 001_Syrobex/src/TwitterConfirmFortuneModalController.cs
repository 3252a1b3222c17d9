/*
 * Stores the fortune data before calling the base setup, because the base SetData calls
 * PrepareCapture at once, which then passes the data to the capture view if it is a fortune view.
 */
using System;

/// <summary>
/// 占い結果のツイートの確認モーダル. 占い結果を投稿画像のキャプチャビューに渡す.
/// </summary>
public class TwitterConfirmFortuneModalController : TwitterConfirmModalController
{
	private FortuneData fortuneData;

	public void SetData(FortuneData fortuneData, string title, string message, string tweetText, Action successAction)
	{
		this.fortuneData = fortuneData;
		SetData(title, message, tweetText, successAction);
	}

	protected override void PrepareCapture(CaptureView captureView)
	{
		var fortuneView = captureView as TwitterCaptureFortune;
		if (null != fortuneView)
		{
			fortuneView.SetFortuneData(fortuneData);
		}
	}
}
