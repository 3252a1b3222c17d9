/*
 * Shows the image and a localized message naming an item received as thanks. SetData must run
 * before instantiation, since ViewActionInstantiate reads mItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContributionGetItemModalController : ModalController
{
	public MstItemData mItem;

	[SerializeField, DisplayName("入手アイテムイメージ")]
	private GameImageView imgGetItem;

	[SerializeField, DisplayName("コメント")]
	Text txtComment;

	public void SetData( MstItemData item)
	{
		mItem = item;
	}

	protected override void ViewActionInstantiate()
	{
		imgGetItem.LoadImageName(mItem.imageName);
		txtComment.SetLabel(AppTextData.GetText("Friend", 1011, mItem.itemName));
		base.ViewActionInstantiate();
	}
}
