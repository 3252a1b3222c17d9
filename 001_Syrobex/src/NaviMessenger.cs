/*
 * Places a guide message at a normalized screen anchor and types it out; Update runs endAction
 * once after the typewriter stops being active, or at once when none is set.
 */
using System;
using UnityEngine;

/// <summary>
/// チュートリアルの案内役のメッセージ. 画面の anchorPos（0〜1）の位置に出て文字を一文字ずつ出し、出し終えたら endAction を呼ぶ.
/// </summary>
public class NaviMessenger : PrefabBehaviour
{
	[SerializeField, DisplayName("メッセージ")]
	private UGUITypeWriterEffect typeWriter = null;

	private Action endAction;

	public void PlayText(string message, Vector2 anchorPos, Action endAction)
	{
		var rect = transform as RectTransform;
		if (null != rect)
		{
			rect.anchorMin = rect.anchorMax = anchorPos;
			rect.anchoredPosition = Vector2.zero;
		}
		this.endAction = endAction;
		if (null != typeWriter)
		{
			typeWriter.SetLabel(message);
		}
	}

	void Update()
	{
		if (null != endAction && (null == typeWriter || !typeWriter.isActive))
		{
			// Cleared before the call, so a callback that starts another PlayText keeps its new
			// endAction.
			var action = endAction;
			endAction = null;
			action();
		}
	}
}
