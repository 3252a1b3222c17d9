/*
 * Update adds the frame time, turns the elapsed time into a visible character count and rebuilds
 * the shown string through Cut, which skips tags and closes any left open. When Cut reaches the
 * end of the text, Finish shows everything and fires onFinished once.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// テキストを一文字ずつ出す. SetLabel で文字列を受け取り、毎秒 charsPerSecond 文字ずつ mText に出す.
/// リッチテキストのタグは一度に出し、途中で開いているタグは閉じて出す. 出し終えると onFinished を呼ぶ.
/// skip が立っていれば全文をすぐに出す. Finish は残りをすぐに出して終える.
/// </summary>
public class UGUITypeWriterEffect : MonoBehaviour
{
	/// <summary>文字を出すテキスト（なければ同じオブジェクトのもの）.</summary>
	[SerializeField, DisplayName("テキスト")]
	private Text _text = null;

	/// <summary>毎秒出す文字数.</summary>
	public int charsPerSecond = 20;

	/// <summary>全文をすぐに出す.</summary>
	public bool skip;

	/// <summary>出し終えたときに呼ぶ.</summary>
	public UnityEvent onFinished = new UnityEvent();

	private string fullText = string.Empty;
	private int shownChars;
	private float elapsed;

	public Text mText
	{
		get
		{
			if (null == _text)
			{
				_text = GetComponent<Text>();
			}
			return _text;
		}
	}

	/// <summary>文字を出している途中か.</summary>
	public bool isActive { get; private set; }

	public void SetLabel(string text)
	{
		// Null becomes empty text; the next Update then finds nothing left and finishes at once.
		fullText = text ?? string.Empty;
		shownChars = 0;
		elapsed = 0f;
		isActive = true;
		mText.SetLabel(string.Empty);
	}

	/// <summary>
	/// 残りをすぐに出して終える.
	/// </summary>
	public void Finish()
	{
		if (!isActive)
		{
			return;
		}
		isActive = false;
		mText.SetLabel(fullText);
		onFinished.Invoke();
	}

	void Update()
	{
		if (!isActive)
		{
			return;
		}
		if (skip || charsPerSecond <= 0)
		{
			Finish();
			return;
		}
		elapsed += Time.deltaTime;
		// Example: 20 characters per second after 0.26 s gives 5.
		shownChars = (int)(elapsed * charsPerSecond);
		string shown;
		if (!Cut(shownChars, out shown))
		{
			Finish();
			return;
		}
		mText.SetLabel(shown);
	}

	/// <summary>
	/// 先頭から count 文字（タグは数えない）の文字列. 全文に届けば false.
	/// </summary>
	private bool Cut(int count, out string shown)
	{
		var builder = new StringBuilder();
		var openTags = new Stack<string>();
		int chars = 0;
		int i = 0;
		while (i < fullText.Length && chars < count)
		{
			// A < with no later > is treated as a plain character.
			int end = ('<' == fullText[i]) ? fullText.IndexOf('>', i) : -1;
			if (0 < end)
			{
				string tag = fullText.Substring(i + 1, end - i - 1);
				if (tag.StartsWith("/"))
				{
					if (0 < openTags.Count)
					{
						openTags.Pop();
					}
				}
				else
				{
					// Only the name before = is kept, so <color=red> is later closed with
					// </color>.
					openTags.Push(tag.Split('=')[0]);
				}
				builder.Append(fullText, i, end - i + 1);
				i = end + 1;
				continue;
			}
			builder.Append(fullText[i]);
			chars++;
			i++;
		}
		foreach (var tag in openTags)
		{
			// The stack yields the innermost tag first, so nested tags close in order. Example:
			// "<b>abc</b>d" with count 2 gives "<b>ab</b>".
			builder.Append("</").Append(tag).Append('>');
		}
		shown = builder.ToString();
		return i < fullText.Length;
	}
}
