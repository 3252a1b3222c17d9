/*
 * Shows a count badge. Setting Num shows or hides the badge and formats its label. Create loads
 * the badge prefab under a parent, moves it by an offset and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表示Prefab
/// </summary>
public class BadgeView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("表示数字")]
	private Text numText;

	private const int MAX_NUM = 99;
	private int num = 0;
	public int Num
	{
		get { return num; }
		// A value of 0 or less hides the badge, and any positive value shows it. Up to 99 the
		// label shows the number at size 18. Above that it shows "99+" at size 14, so 150 becomes
		// "99+".
		set {
			this.num = value;
			if (this.num <= 0) {
				this.ViewWillDisappear();
			} else {
				this.ViewWillApper();
			}
			if (this.num <= MAX_NUM) {
				this.numText.fontSize = 18;
				this.numText.SetLabel(this.num.ToString());
			} else {
				this.numText.fontSize = 14;
				this.numText.SetLabel(MAX_NUM.ToString() + "+");
			}
		}
	}

    /// <summary>
    /// 新規作成メソッド
    /// </summary>
    public static BadgeView Create(Transform parent)
    {
        return Create(parent, Vector3.zero);
    }

    /// <summary>
    /// 新規作成メソッド(オフセット)
    /// </summary>
    public static BadgeView Create(Transform parent, Vector3 offset)
    {
        // The return value is whatever the load callback assigned by the time Load returns. If the
        // callback runs later, the caller gets null while the badge still appears.
        BadgeView badge = null;
        Load<BadgeView>("Prefabs/Common/Parts/Badge", parent, (BadgeView _view) => {
            badge = _view;
            if (null != badge) {
                var rectTrans = badge.rectTransform;
                rectTrans.localPosition = rectTrans.localPosition + offset;
                badge.ViewWillApper();
            }
        });
        return badge;
    }
}
