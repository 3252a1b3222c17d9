/*
 * Types a message into a text box one character at a time, optionally scrolling to keep at most
 * limitLine lines, then waits for a tap or a timeout. Play formats the text and starts
 * ProcessType. ProcessFinish shows the full result, empties textCache and calls endProcessAction.
 * Update then blinks the next marker and hides the window once MaxDisplayTime has passed. A tap
 * either finishes typing at once or hides the window and calls tapAction, and OnDisable calls
 * finishAction whenever it is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Syrobex;

/// <summary>
/// トークビュー
/// </summary>
public class TalkWindowView : PrefabBehaviour
{
	/// <summary>
	/// 終了時にDisableにするか。無効の場合は無効になったあとに、それぞれイベント呼び出し
	/// </summary>
	[SerializeField]
	private bool disableWhenFinish = true;

	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Image namePlateImage;
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private ButtonComponent button;
	[SerializeField]
	private GameObject gmoNext;

	[SerializeField, Header("行の表示限界に到達した際にテキストをスクロールさせるか")]
	private bool exceedLimitLineTextScroll;

	[SerializeField, Header("表示の最大行")]
	private int limitLine;
	/// <summary>
	/// 次の表示をすぐするかのタイマー
	/// </summary>
	private float displayTime = 0.0f;
	/// <summary>
	/// Seconds since typing finished. Update advances it only while textCache is empty, and Play
	/// resets it.
	/// </summary>
	private float deltaTime = 0.0f;
	private const float MaxDisplayTime = 7.0f;

	/// <summary>
	/// The running typing coroutine, or null. It is checked so that a second coroutine is never
	/// started beside it.
	/// </summary>
	private Coroutine processType;
	private Action tapAction;
	private Action endProcessAction;
	private Action finishAction;
	private Image nextImage;

	private string textCache = string.Empty;
	private float typeSpeed = 0.1f;
	/// <summary>
	/// 改行した後の文字列
	/// </summary>
	private string[] textCacheLineString;

	public bool IsEnable
	{
		get { return gameObject.activeInHierarchy; }
	}

	void Awake()
	{
		if (null != button)
		{
			button.SetBtnInit(OnButton, true);
			// The button stays off until OnEnable.
			button.Disable();
		}
		
		nextImage = gmoNext.SafeGetComponent<Image>();
	}

	void OnEnable()
	{
		// Resumes a message that was cut off by disabling, because OnDisable stops the coroutine
		// but leaves textCache filled.
		if (!string.IsNullOrEmpty(textCache) && processType == null)
		{
			processType = StartCoroutine(ProcessType());
		}

		if (null != button)
		{
			button.Enable();
		}

	}

	public void OnDisable()
	{
		if (processType != null)
		{
			StopCoroutine(processType);
			processType = null;
		}

		if (null != button)
		{
			button.Disable();
		}

		if (finishAction != null)
		{
			finishAction();
		}
	}

	public void Update()
	{
		// displayTime stays 0 until the first Play, so nothing blinks or times out before then.
		if (string.IsNullOrEmpty(textCache) && 0 < displayTime)
		{
			if (null != nextImage)
			{
				Color col = nextImage.color;
				// PingPong moves the marker's alpha from 0 to 1 and back over each two seconds.
				col.a = Mathf.PingPong(deltaTime, 1.0f);
				nextImage.color = col;
			}

			if (deltaTime > displayTime)
			{
				Disable();
			}
			deltaTime += Time.deltaTime;
		}
	}

	public void Init(Action tapCallback, Action endProcessCallback = null, Action finishCallback = null)
	{
		tapAction = tapCallback;
		endProcessAction = endProcessCallback;
		finishAction = finishCallback;

	}

	public void Play(string message, string name, Color namePlateColor)
	{
		nameText.SetLabel(name);
		namePlateImage.color = namePlateColor;
		Play(message);
	}

	public void Play(string message)
	{
		textCache = message;

		textCache = HyphenationJpnUtility.GetFormatedText(messageText, message, messageText.rectTransform.rect.width);

		if (exceedLimitLineTextScroll)
		{
			textCacheLineString = textCache.Split(new []{Environment.NewLine}, StringSplitOptions.None);
		}

		messageText.SetLabel(string.Empty);

		deltaTime = 0.0f;
		displayTime = MaxDisplayTime;

		if(null != nextImage)
		{
			Color col = nextImage.color;
			col.a = 0.0f;
			nextImage.color = col;
		}
		Enable();

		// If Enable triggers OnEnable, that already starts the coroutine, and the null check keeps
		// a second one from starting.
		if (isActiveAndEnabled && processType == null)
		{
			processType = StartCoroutine(ProcessType());
		}
	}

	public void OnButton()
	{
		// A tap while typing only completes the text; the next tap hides the window.
		if (processType != null)
		{
			StopCoroutine(processType);
			ProcessFinish();
		}
		else
		{
			Disable();
			if (tapAction != null)
			{
				tapAction();
			}
		}

	}

	IEnumerator ProcessType()
	{
		int deleteLine = 0;
		int lineCount = 1;
		// The shown text's length is the index of the next character in textCache, which is why
		// both strings are trimmed by the same amount below.
		while (messageText.text.Length < textCache.Length)
		{
			char nextChar = textCache[messageText.text.Length];
			messageText.text += nextChar;

			if(nextChar == '\n')
			{
				lineCount++;
			}
			if(exceedLimitLineTextScroll && lineCount > limitLine)
			{
				// Drops the oldest remaining line plus one character from both the shown text and
				// textCache, keeping their indexes aligned.
				int length = textCacheLineString[deleteLine].Length + 1;
				messageText.text = messageText.text.Substring(length);
				textCache = textCache.Substring(length);
				
				deleteLine++;
				lineCount--;
			}
			yield return new WaitForSeconds(typeSpeed);
		}
		ProcessFinish();
	}

	void ProcessFinish()
	{
		if (!exceedLimitLineTextScroll)
		{
			messageText.text = textCache;
		}
		else
		{
			if (textCacheLineString.Length <= limitLine)
			{
				messageText.text = textCache;
			}
			else
			{
				messageText.text = string.Empty;
				int end = textCacheLineString.Length;
				int start = end - limitLine;
				for (int i = start; i < end; i++)
				{
					messageText.text += textCacheLineString[i] + (i != end - 1 ? Environment.NewLine : string.Empty);
				}
			}
		}
		textCache = string.Empty;
		processType = null;

		if (endProcessAction != null)
		{
			endProcessAction();
		}
	}

	/// <summary>
	/// Both branches make Unity run OnDisable, so finishAction fires either way.
	/// </summary>
	public override void Disable()
	{
		AppDebug.Log("Disable:" + disableWhenFinish,"Develop");
		if (disableWhenFinish)
		{
			gameObject.SafeActive(false);
		}
		else
		{
			enabled = false;
		}
	}

	public override void Enable()
	{
		base.Enable();
		enabled = true;
	}
}
