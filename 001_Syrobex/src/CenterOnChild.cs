/*
 * Keeps one active child of the scroll content centred in the viewport by moving the content's
 * localPosition, either at once or through a SpringComponent. Update watches the drag state: when
 * a UniScrollRect drag is released, or when nothing is centred and nothing is moving, it picks the
 * child that needs the least movement and springs to it. CenterOn gets its target position from
 * GetCenterPos and fires centerChangedAction when the centred child changes. The spring's finish
 * callback picks the nearest child again and fires it once more. Indexes come from GetChildren,
 * which counts only active children in sibling order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロールの中身(content)に付け、子の一つを表示領域の中央に寄せる.
/// CenterOn で指定した子へ、ドラッグを離したとき（UniScrollRect）と中央の子がないとき（子を作り直したあと）は中央に一番近い子へ、中身を SpringComponent で動かす.
/// 中央の子が変わると centerChangedAction を呼び、寄せ終わるともう一度、そのとき中央にある子で呼ぶ（寄せる途中で子が作り直され、ビューが並びを変えても）. 子の番号は表示中の子だけを並び順に数える.
/// </summary>
public class CenterOnChild : MonoBehaviour
{
	[SerializeField, DisplayName("寄る強さ")]
	private float springStrength = 8f;

	/// <summary>中央の子が変わったときに呼ぶ.</summary>
	public Action<GameObject> centerChangedAction;

	/// <summary>中央に寄せた（寄せている）子.</summary>
	public GameObject centeredObject;

	private ScrollRect scroll;
	private SpringComponent spring;
	/// <summary>
	/// Drag state from the previous Update, used to spot the frame in which a drag is released.
	/// </summary>
	private bool wasDragging;

	private ScrollRect scrollRect
	{
		get
		{
			if (null == scroll)
			{
				scroll = GetComponentInParent<ScrollRect>();
			}
			return scroll;
		}
	}

	/// <summary>ドラッグ中か.</summary>
	public bool isDragging
	{
		get
		{
			var uni = scrollRect as UniScrollRect;
			// Only a UniScrollRect reports dragging; with a plain ScrollRect this is always false,
			// so Update recenters only when no child is centred.
			return null != uni && uni.isDragging;
		}
	}

	/// <summary>中央へ寄せている途中か.</summary>
	public bool isMoving
	{
		get { return null != spring && spring.enabled; }
	}

	/// <summary>中央の子の番号（なければ -1）.</summary>
	public int centerIdx
	{
		// IndexOf gives -1 when the centred object is inactive or no longer a child.
		get { return (null != centeredObject) ? GetChildren().IndexOf(centeredObject.transform) : -1; }
	}

	void Update()
	{
		bool dragging = isDragging;
		// With no active children, GetNearestChild returns null and CenterOn returns early, so
		// this check repeats each frame until a child appears.
		if ((wasDragging && !dragging) || (null == centeredObject && !dragging && !isMoving))
		{
			Recenter();
		}
		wasDragging = dragging;
	}

	/// <summary>
	/// target を中央に寄せる. isSpring が false ならすぐに動かす.
	/// </summary>
	public void CenterOn(Transform target, bool isSpring = true)
	{
		if (null == target)
		{
			return;
		}
		Vector3 pos = GetCenterPos(target);
		// GetCenterPos returns a Vector2, which drops z, so the content keeps its own depth.
		pos.z = transform.localPosition.z;
		if (isSpring)
		{
			spring = SpringComponent.Begin(gameObject, pos, springStrength);
			// On arrival the nearest child is picked again, which can differ from target if the
			// children changed during the move.
			spring.onFinished = () =>
			{
				Transform nearest = GetNearestChild();
				if (null != nearest)
				{
					centeredObject = nearest.gameObject;
				}
				if (null != centerChangedAction)
				{
					centerChangedAction(centeredObject);
				}
			};
		}
		else
		{
			StopSpring();
			transform.localPosition = pos;
		}
		// Notifies only on a change; the spring's finish callback notifies again either way.
		if (centeredObject != target.gameObject)
		{
			centeredObject = target.gameObject;
			if (null != centerChangedAction)
			{
				centerChangedAction(centeredObject);
			}
		}
	}

	/// <summary>
	/// index 番目の子を中央に寄せる（範囲外は端の子）.
	/// </summary>
	public void CenterOn(int index, bool isSpring = true)
	{
		var children = GetChildren();
		if (0 < children.Count)
		{
			CenterOn(children[Mathf.Clamp(index, 0, children.Count - 1)], isSpring);
		}
	}

	public void MoveNext()
	{
		// From -1 (nothing centred) this goes to child 0; past the end, CenterOn(int) clamps to
		// the last child.
		CenterOn(centerIdx + 1, true);
	}

	public void MoveBack()
	{
		CenterOn(Mathf.Max(0, centerIdx - 1), true);
	}

	/// <summary>
	/// target が表示領域の中央に来るときの中身のローカル位置. スクロールしない向きは今の位置のまま.
	/// </summary>
	public Vector2 GetCenterPos(Transform target)
	{
		Vector3 current = transform.localPosition;
		var area = (null != scrollRect && null != scrollRect.viewport) ? scrollRect.viewport : transform.parent;
		if (null == area || null == target)
		{
			return current;
		}
		Vector3 areaCenter = (area is RectTransform) ? (Vector3)((RectTransform)area).rect.center : Vector3.zero;
		// The target's offset from the area centre, in area space, is subtracted from the current
		// position: a target at (150, 0) in the area, with the centre at (0, 0) and the content at
		// (0, 0), gives (-150, 0).
		Vector3 pos = current - (area.InverseTransformPoint(target.position) - areaCenter);
		if (null != scrollRect)
		{
			if (!scrollRect.horizontal)
			{
				pos.x = current.x;
			}
			if (!scrollRect.vertical)
			{
				pos.y = current.y;
			}
		}
		return pos;
	}

	/// <summary>
	/// 中央へ寄せるのをやめる.
	/// </summary>
	public void StopSpring()
	{
		if (null != spring)
		{
			spring.enabled = false;
		}
	}

	/// <summary>
	/// 寄せるのをやめ、今のドラッグを離しても寄せない.
	/// </summary>
	public void Stop()
	{
		StopSpring();
		wasDragging = false;
	}

	/// <summary>
	/// 寄せるのをやめ、中央の子を忘れる（子を作り直す前）.
	/// </summary>
	public void Disable()
	{
		Stop();
		centeredObject = null;
	}

	/// <summary>
	/// 中央に一番近い子へ寄せる.
	/// </summary>
	private void Recenter()
	{
		CenterOn(GetNearestChild(), true);
	}

	/// <summary>
	/// 中央に一番近い子（子がなければ null）.
	/// </summary>
	private Transform GetNearestChild()
	{
		Transform nearest = null;
		float min = float.MaxValue;
		Vector3 current = transform.localPosition;
		foreach (var child in GetChildren())
		{
			// Squared distance avoids a square root; on a tie the earlier child is kept because
			// the test is strict.
			float distance = ((Vector3)GetCenterPos(child) - current).sqrMagnitude;
			if (distance < min)
			{
				min = distance;
				nearest = child;
			}
		}
		return nearest;
	}

	private List<Transform> GetChildren()
	{
		var children = new List<Transform>();
		foreach (Transform child in transform)
		{
			// Uses activeSelf, so order and indexes count only children whose own active flag is
			// on.
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		return children;
	}
}
