/*
 * Shows the cover, then moves the hole to the target's world position and, for a UI target, sizes
 * the hole to the target's rect.
 */
using UnityEngine;

/// <summary>
/// チュートリアルで画面を覆い、指定したオブジェクトの所だけ穴を開けて見せる覆い.
/// </summary>
public class PinHoleCover : PrefabBehaviour
{
	[SerializeField, DisplayName("穴")]
	private RectTransform hole = null;

	/// <summary>
	/// 覆いを出し、target の位置と大きさに穴を開ける. target がなければ穴なし.
	/// </summary>
	public void Show(GameObject target)
	{
		ViewWillApper();
		if (null == hole)
		{
			return;
		}
		hole.gameObject.SafeActive(null != target);
		if (null != target)
		{
			hole.position = target.transform.position;
			var targetRect = target.transform as RectTransform;
			if (null != targetRect)
			{
				// A target without a RectTransform leaves the hole at its previous size.
				hole.sizeDelta = targetRect.rect.size;
			}
		}
	}
}
