/*
 * Lets the ScrollRect react only when the drag starts along an axis it scrolls, and turns
 * scrolling back on when the drag ends.
 */
using UnityEngine;

using Syrobex;
using UnityEngine.UI;

/// <summary>
/// ドラッグ開始位置によってScrollView機能を切り替える
/// </summary>
public class SwitchDragScroll : GestureComponent
{
	public ScrollRect scrollRect;

	protected override void EventDraggingStart(DragInfo dragInfo, Vector2 diff)
	{
		// For example, a vertical-only ScrollRect with a sideways drag start gives false, so
		// scrolling stays off for that drag.
		bool isValid = false;

		// 縦スクロール
		isValid |= scrollRect.vertical && dragStartMode.Equals(GestureComponent.MODE.UPDOWN);

		// 横スクロール
		isValid |= scrollRect.horizontal && dragStartMode.Equals(GestureComponent.MODE.SIDE);

		scrollRect.enabled = isValid;

		// ドラッグ開始処理実行
		base.EventDraggingStart(dragInfo, diff);
	}

	/// <summary>
	/// Re-enabled before the base handling, so the next drag starts with scrolling on.
	/// </summary>
	protected override void EventDraggingEnd(DragInfo dragInfo, Vector2 diff)
	{
		// 有効化
		scrollRect.enabled = true;

		// ドラッグ終了処理実行
		base.EventDraggingEnd(dragInfo, diff);
	}
}
