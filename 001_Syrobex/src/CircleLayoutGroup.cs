/*
 * Places the active children on an arc of the given radius, one every angleStep degrees going
 * downward from offsetAngle, and places them again on every LateUpdate. OnDrag, fed pointer events
 * by a caller, turns vertical drag distance into a change of offsetAngle. The angle is clamped so
 * that the first or the last child stops at the centre. StopMovement makes the rest of the current
 * drag be ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 表示中の子を円弧の上に上から順に angleStep 度ずつ並べる. OnDrag で並びをドラッグの縦の量だけ円弧に沿って回し
/// （先頭と末尾の子が中央を越えない範囲で）、StopMovement でそのドラッグに付いて行くのをやめる.
/// </summary>
public class CircleLayoutGroup : UIBehaviour
{
	[SerializeField, DisplayName("半径")]
	private float radius = 400f;

	[SerializeField, DisplayName("子の間の角度")]
	private float angleStep = 15f;

	[SerializeField, DisplayName("ドラッグ1あたりの角度")]
	private float dragAngleRate = 0.05f;

	/// <summary>先頭の子の角度（0 で中央）.</summary>
	private float offsetAngle;

	/// <summary>追っているドラッグの押した位置と前の位置、付いて行くのをやめたドラッグの押した位置.</summary>
	private Vector2? pressPosition;
	private Vector2 lastPosition;
	/// <summary>
	/// Compared with each drag's press position in OnDrag: while they are equal the drag is
	/// ignored, and a drag with a new press is tracked again.
	/// </summary>
	private Vector2? stoppedPress;

	public void OnDrag(PointerEventData eventData)
	{
		if (stoppedPress == eventData.pressPosition)
		{
			return;
		}
		if (pressPosition != eventData.pressPosition)
		{
			pressPosition = eventData.pressPosition;
			lastPosition = eventData.pressPosition;
		}
		int count = CountChildren();
		// For example, with 5 children and angleStep 15 the range is 0..60, and a 100 px upward
		// move at rate 0.05 adds 5 degrees.
		offsetAngle = Mathf.Clamp(offsetAngle + (eventData.position.y - lastPosition.y) * dragAngleRate, 0f, Mathf.Max(0, count - 1) * angleStep);
		lastPosition = eventData.position;
		Arrange();
	}

	/// <summary>
	/// 今のドラッグに付いて行くのをやめる（次に押したドラッグからまた付いて行く）.
	/// </summary>
	public void StopMovement()
	{
		stoppedPress = pressPosition;
	}

	void LateUpdate()
	{
		Arrange();
	}

	private void Arrange()
	{
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			float angle = (offsetAngle - index * angleStep) * Mathf.Deg2Rad;
			// Angle 0 lands at the origin, and x = radius·(cos−1) is never positive, so off-centre
			// children curve left; radius 400 at −15° gives about (−13.6, −103.5).
			child.localPosition = new Vector3(radius * (Mathf.Cos(angle) - 1f), radius * Mathf.Sin(angle), child.localPosition.z);
			index++;
		}
	}

	private int CountChildren()
	{
		int count = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				count++;
			}
		}
		return count;
	}
}
