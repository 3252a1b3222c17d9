/*
 * Stretches this RectTransform horizontally so its left edge follows targetL and its width spans
 * to targetR, never narrower than minSize. Awake pins the horizontal anchors and pivot to the left
 * and creates a helper "target" RectTransform under the same parent with matching anchors. Update
 * moves that helper onto each target's world position to read the target's x in this object's
 * anchor space. The work is redone only when either target's world x changes, and the helper is
 * destroyed along with this component.
 */
using UnityEngine;

public class HorizonalTargetAnchor :  MonoBehaviour
{
	[SerializeField]
	private RectTransform targetL;
	[SerializeField]
	private RectTransform targetR;
	[SerializeField]
	private float minSize;

	private RectTransform mTarget;
	private RectTransform mRectTran;

	/// <summary>
	/// Starting at float.MinValue makes the first Update always recompute the layout.
	/// </summary>
	private float preTargetPosL = float.MinValue, preTargetPosR = float.MinValue;

	void Awake()
	{
		this.InitAnchor();
	}

	void OnDestroy()
	{
		if( this.mTarget != null )
		{
			Destroy(this.mTarget.gameObject);
		}
	}

	void InitAnchor()
	{
		this.mRectTran = this.transform as RectTransform;
		if( this.mRectTran != null && this.targetL != null && this.targetR != null )
		{
			// 縦方向の座標も親からのずれも保持
			Vector2 v;
			v = this.mRectTran.anchorMax;
			v.x = 0.0f;
			this.mRectTran.anchorMax = v;

			v = this.mRectTran.anchorMin;
			v.x = 0.0f;
			this.mRectTran.anchorMin = v;

			v = this.mRectTran.pivot;
			v.x = 0.0f;
			this.mRectTran.pivot = v;

			// 座標変換用のオブジェクト
			this.mTarget = new GameObject("target").AddComponent<RectTransform>();
			this.mTarget.SetParent(this.transform.parent);
			this.mTarget.anchorMax = this.mRectTran.anchorMax;
			this.mTarget.anchorMin = this.mRectTran.anchorMin;
			this.mTarget.pivot = this.mRectTran.pivot;
		}
		else
		{
			this.enabled = false;
		}
	}

	void Update()
	{
		if( this.mRectTran != null && this.targetL != null && this.targetR != null )
		{
			if( this.preTargetPosL != this.targetL.position.x ||
				this.preTargetPosR != this.targetR.position.x )
			{
				Vector2 v;

				this.mTarget.transform.position = this.targetL.transform.position;
				float x0 = this.mTarget.anchoredPosition.x;
				this.mTarget.transform.position = this.targetR.transform.position;
				// The helper shares parent, anchors and pivot with this object, so its
				// anchoredPosition.x can be used directly as this object's anchoredPosition.x.
				float x1 = this.mTarget.anchoredPosition.x;

				v = this.mRectTran.anchoredPosition;
				v.x = x0;
				this.mRectTran.anchoredPosition = v;

				v = this.mRectTran.sizeDelta;
				// Example: x0 20 and x1 200 gives a width of 180; if targetR sits so close to or
				// left of targetL that the width drops below minSize, minSize is used.
				v.x = x1 - x0;
				if( v.x < this.minSize )
				{
					v.x = this.minSize;
				}
				this.mRectTran.sizeDelta = v;

				this.preTargetPosL = this.targetL.position.x;
				this.preTargetPosR = this.targetR.position.x;
			}
		}
		else
		{
			this.enabled = false;
		}
	}
}
