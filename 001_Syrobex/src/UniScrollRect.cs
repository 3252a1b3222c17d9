/*
 * Each drag override forwards to ScrollRect only when IsScrollable allows it, then calls its
 * callback in every case, so listeners always see the drag. isDragging is set on begin and cleared
 * on end even when the scroll itself ignores the drag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ドラッグを外から受け取れる ScrollRect.
/// onBeginDrag / onDrag / onEndDrag はスクロールのドラッグ時に呼ばれ、isOverrule の間はスクロール自身は動かず
/// それらだけが呼ばれる（ドラッグをリストの外へ持ち出すなど、操作を呼び出し側が決めるとき）.
/// StopMovement は stopMovement にも知らせる.
/// </summary>
public class UniScrollRect : ScrollRect
{
	/// <summary>ドラッグを呼び出し側が引き受け、スクロール自身は動かさない.</summary>
	public bool isOverrule;

	/// <summary>中身が表示領域に収まっている間はドラッグしても動かさない.</summary>
	public bool isAutoFixed;

	public Action<PointerEventData> onBeginDrag;
	public Action<PointerEventData> onDrag;
	public Action<PointerEventData> onEndDrag;

	/// <summary>スクロールが止められたときに呼ばれる.</summary>
	public Action stopMovement;

	/// <summary>ドラッグ中か（isOverrule の間も含む）.</summary>
	public bool isDragging { get; private set; }

	/// <summary>
	/// 縦・横のスクロールを許すかを設定する.
	/// </summary>
	public void SetScrollFlag(bool isVertical, bool isHorizontal)
	{
		vertical = isVertical;
		horizontal = isHorizontal;
	}

	public override void StopMovement()
	{
		// The base stop runs first, so the callback sees the velocity already set to zero.
		base.StopMovement();
		if (null != stopMovement)
		{
			stopMovement();
		}
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		isDragging = true;
		if (IsScrollable())
		{
			base.OnBeginDrag(eventData);
		}
		if (null != onBeginDrag)
		{
			onBeginDrag(eventData);
		}
	}

	public override void OnDrag(PointerEventData eventData)
	{
		if (IsScrollable())
		{
			base.OnDrag(eventData);
		}
		if (null != onDrag)
		{
			onDrag(eventData);
		}
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		isDragging = false;
		if (IsScrollable())
		{
			base.OnEndDrag(eventData);
		}
		if (null != onEndDrag)
		{
			onEndDrag(eventData);
		}
	}

	/// <summary>
	/// スクロール自身がドラッグで動くか.
	/// </summary>
	private bool IsScrollable()
	{
		if (isOverrule)
		{
			return false;
		}
		if (isAutoFixed && null != content)
		{
			var area = (null != viewport) ? viewport : (RectTransform)transform;
			// With isAutoFixed, the scroll moves only if the content is larger than the viewport,
			// or this object's own rect when there is no viewport, in either axis. Example:
			// content 300 by 400 in a 300 by 500 viewport does not move.
			return content.rect.width > area.rect.width || content.rect.height > area.rect.height;
		}
		return true;
	}
}
