/*
 * Confirms a scrounge request. During the prep phase it puts the item name and the item's receive
 * maximum, each wrapped in the red text-colour format, into localized text 1013, and loads the
 * item image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScroungeItemCheckModalController : ModalController
{
	[SerializeField, DisplayName("表示テキスト")]
	Text txtScrounge;

	[SerializeField, DisplayName("アイテムイメージ")]
	private GameImageView imgItem;

	public MstGrowthItemData mGrowthItem;

	/// <summary>
	/// セットデータ
	/// </summary>
	/// <param name="mGrowthItem"></param>
	public void SetData( MstGrowthItemData mGrowthItem)
	{
		this.mGrowthItem = mGrowthItem;
	}

	protected override void ViewActionPrep()
	{
		string itemName = string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.ITEM_RED_COLOR16, mGrowthItem.itemName);
		string itemCountMax = string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.ITEM_RED_COLOR16, mGrowthItem.GetReceiveMax());
		txtScrounge.SetLabel(AppTextData.GetText("Friend", 1013, itemName, itemCountMax));
		imgItem.LoadImageName(mGrowthItem.itemData.imageName);
		base.ViewActionPrep();
	}
}
