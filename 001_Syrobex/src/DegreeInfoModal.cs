/*
 * Shows a title's item info and, when the title isn't owned, shows the default image and a
 * placeholder name and disables the title image.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 称号情報のモーダル
/// </summary>
public class DegreeInfoModal : ItemInfoModalController
{
	[SerializeField]
	[DisplayName("デフォルト称号")]
	private GameObject gmoDefaultImage;
	[SerializeField]
	[DisplayName("称号画像")]
	private GameImageView imgDegreeView;
	[SerializeField]
	[DisplayName("称号名")]
	private Text txtDegreeName;

	private bool isDegreeview =false;
	private bool hasDegree = true;

	/// <summary>
	/// Must run before the view appears, since ViewActionWillApper reads hasDegree.
	/// </summary>
	public void SetData(MstItemData mst,bool hasDegree)
	{
		itemData = mst;
		this.hasDegree = hasDegree;
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
		// The default image is visible exactly when the title is not owned.
		gmoDefaultImage.SafeActive(!hasDegree);
		if (!hasDegree)
		{
			txtDegreeName.SetLabel("？？？");
			if (imgDegreeView != null)
			{
				imgDegreeView.Disable();
			}
		}
	}
}
