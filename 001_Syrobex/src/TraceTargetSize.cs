/*
 * Each frame, copies the width, the height or both of targetTransform onto this object's
 * RectTransform, its LayoutElement, or both, but only when the target's size has changed since the
 * last copy. It turns itself off when there is no target or nothing to write to.
 */
using UnityEngine;
using UnityEngine.UI;

public class TraceTargetSize : MonoBehaviour 
{
    public enum TRACE_TYPE
    {
        BOTH = 0,
        WIDTH = 1,
        HEIGHT = 2,
    }

	[SerializeField]
	private RectTransform targetTransform;
	[SerializeField]
	private RectTransform mTransform;
	[SerializeField]
	private LayoutElement mLayoutElement;

	/// <summary>
	/// The last copied size. Both values start at 0, so a target that measures 0 by 0 is never
	/// copied.
	/// </summary>
	private float preSizeX;
	private float preSizeY;

	[SerializeField]
	private TRACE_TYPE traceType;
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (targetTransform == null || mTransform == null && mLayoutElement == null)
		{
			enabled = false;
		}
		else
		{
			float sizeX = targetTransform.rect.width;
			float sizeY = targetTransform.rect.height;

			if (sizeX != preSizeX || sizeY != preSizeY)
			{
				if(mTransform != null)
				{
					// sizeDelta equals the rect size only when the anchors meet on both axes, so a
					// RectTransform with stretched anchors is left untouched.
					if(mTransform.anchorMin.x == mTransform.anchorMax.x)
					{
						if(mTransform.anchorMin.y == mTransform.anchorMax.y)
						{
							Vector2 delta = mTransform.sizeDelta;
							if(traceType == TRACE_TYPE.WIDTH || traceType == TRACE_TYPE.BOTH)
							{
								delta.x = sizeX;
							}
							if(traceType == TRACE_TYPE.HEIGHT || traceType == TRACE_TYPE.BOTH)
							{
								delta.y = sizeY;
							}
							mTransform.sizeDelta = delta;
						}
					}
				}

				if (mLayoutElement != null)
				{
					if(traceType == TRACE_TYPE.WIDTH || traceType == TRACE_TYPE.BOTH)
					{
						mLayoutElement.preferredWidth = sizeX;
					}
					if(traceType == TRACE_TYPE.HEIGHT || traceType == TRACE_TYPE.BOTH)
					{
						mLayoutElement.preferredHeight = sizeY;
					}
				}
				preSizeX = sizeX;
				preSizeY = sizeY;
			}
		}
	}
}
