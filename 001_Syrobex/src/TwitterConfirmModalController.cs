/*
 * SetData fills in the texts, lets a subclass prepare the child capture view, starts the capture
 * and polls each frame until the view reports its image saved, then shows that image. Deciding
 * opens the tweet page with the edited text and hides the modal with the success action.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ツイートの確認モーダル. 子のキャプチャビューで投稿画像を作って見せ、ツイート文を編集させ、
/// 決定でツイート画面（文を入れた投稿の URL）を開いてから閉じ、投稿後の処理を呼ぶ.
/// </summary>
public class TwitterConfirmModalController : ModalController
{
	/// <summary>ツイートの投稿画面</summary>
	private const string TWEET_URL = "https://twitter.com/intent/tweet?text=";

	[SerializeField, DisplayName("ツイート文")]
	private InputField inputTweet = null;

	[SerializeField, DisplayName("投稿画像")]
	private RawImage imgCapture = null;

	private Action successAction;

	/// <summary>
	/// タイトル、本文、ツイート文と、投稿した後に呼ぶ処理.
	/// </summary>
	public void SetData(string title, string message, string tweetText, Action successAction)
	{
		this.title = title;
		this.message = message;
		if (null != inputTweet)
		{
			inputTweet.text = tweetText;
		}
		this.successAction = successAction;
		var captureView = GetComponentInChildren<CaptureView>(true);
		if (null != captureView)
		{
			PrepareCapture(captureView);
			captureView.InitCaptureView(() => StartCoroutine(WaitCapture(captureView)));
		}
	}

	/// <summary>
	/// キャプチャの前に派生クラスがビューにデータを渡す.
	/// </summary>
	protected virtual void PrepareCapture(CaptureView captureView)
	{
	}

	/// <summary>
	/// キャプチャビューが画像を保存したら見せる.
	/// </summary>
	private IEnumerator WaitCapture(CaptureView captureView)
	{
		// The null check ends the wait if the view is destroyed before it saves.
		while (null != captureView && !captureView.isSave)
		{
			yield return null;
		}
		if (null != captureView && null != imgCapture)
		{
			imgCapture.texture = captureView.capturedTexture;
		}
	}

	public override void OnDecideButton()
	{
		string text = (null != inputTweet) ? inputTweet.text : string.Empty;
		// Escaping stops spaces, & and # from breaking the query. Example: "a b&c" becomes
		// "a%20b%26c".
		Application.OpenURL(TWEET_URL + Uri.EscapeDataString(text));
		HideModal(successAction);
	}
}
