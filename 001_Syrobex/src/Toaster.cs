/*
 * Regist only queues a message; one coroutine drains the queue, so messages registered while it
 * runs appear in the same run. Example: three messages with showTime 2 stay up about 6 seconds
 * before the label hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// トースト. 登録したメッセージを Show で古い順に一つずつ表示時間だけ出す.
/// </summary>
public class Toaster : MonoBehaviour
{
	[SerializeField]
	[DisplayName("メッセージ")]
	private Text label;

	[SerializeField]
	[DisplayName("表示時間（秒）")]
	private float showTime = 2f;

	private readonly Queue<string> messages = new Queue<string>();
	private bool isShowing;

	public void Regist(string message)
	{
		messages.Enqueue(message);
	}

	/// <summary>
	/// 表示中なら、登録されたものは今の表示に続けて出る.
	/// </summary>
	public void Show()
	{
		// StartCoroutine cannot run on an inactive object, so in that case the messages stay
		// queued.
		if (!isShowing && 0 < messages.Count && gameObject.activeInHierarchy)
		{
			StartCoroutine(ShowCore());
		}
	}

	private IEnumerator ShowCore()
	{
		isShowing = true;
		while (0 < messages.Count)
		{
			label.SetLabel(messages.Dequeue());
			label.SafeActive(true);
			yield return new WaitForSeconds(showTime);
		}
		label.SafeActive(false);
		isShowing = false;
	}
}
