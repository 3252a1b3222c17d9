/*
 * Records each drag from press to release and classifies its first movement as vertical or
 * horizontal. It then passes the start and the end to overridable hooks, along with the offset
 * from the press position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 自身のドラッグを受け、始めに動いた向き（dragStartMode: 上下か左右か）を決めて、
/// ドラッグの始まりと終わりを EventDraggingStart / EventDraggingEnd で派生クラスに渡す（diff は押した位置からの移動量）.
/// </summary>
public class GestureComponent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public enum MODE
	{
		NONE,
		UPDOWN,
		SIDE,
	}

	/// <summary>ドラッグを始めた向き.</summary>
	protected MODE dragStartMode = MODE.NONE;

	private DragInfo dragInfo;

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragInfo = new DragInfo { startPosition = eventData.pressPosition, position = eventData.position };
		Vector2 diff = dragInfo.position - dragInfo.startPosition;
		// Ties go to SIDE: an offset of (3, 3) is SIDE, and (2, 5) is UPDOWN.
		dragStartMode = (Mathf.Abs(diff.y) > Mathf.Abs(diff.x)) ? MODE.UPDOWN : MODE.SIDE;
		EventDraggingStart(dragInfo, diff);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (null != dragInfo)
		{
			dragInfo.position = eventData.position;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (null == dragInfo)
		{
			// Ignores an end that has no matching begin.
			return;
		}
		dragInfo.position = eventData.position;
		EventDraggingEnd(dragInfo, dragInfo.position - dragInfo.startPosition);
		dragInfo = null;
		// Reset after the hook, so EventDraggingEnd can still read the start mode.
		dragStartMode = MODE.NONE;
	}

	protected virtual void EventDraggingStart(DragInfo dragInfo, Vector2 diff)
	{
	}

	protected virtual void EventDraggingEnd(DragInfo dragInfo, Vector2 diff)
	{
	}
}
