/*
 * Shows the points gained from a draw: the item image, a title and name lines built from text
 * entries, the gained count and the running total. The cancel button is rerouted through
 * OnCancelButton, which hides the modal with the caller's original action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GashaGetPointModalController : ModalController
{
	[DisplayName("アイテムイメージ"), SerializeField]
	private ItemDataView itemView;
	
	[DisplayName("入手"), SerializeField]
	private Text getItemNameText;
	
	[DisplayName("入手数"), SerializeField]
	private Text getEventItemNumText;
	
	[DisplayName("累計"), SerializeField]
	private Text totalItemNameText;
	
	[DisplayName("累計数"), SerializeField]
	private Text totalEventItemNumText;

	private Action cancelAction = null;

	public void SetData(UserGashaPointData pointData)
	{

		// A null pointData or a missing master item returns before the title or any label is set.
		if(pointData == null)
		{
			return;
		}

		// 　アイテムイメージ表示
		MstItemData mstItemData = pointData.mstData.mstItemData;

		if(mstItemData == null)
		{
			return;
		}
		
		txtTitle.SetLabel(AppTextData.GetText("Gasha", 1201, mstItemData.itemName));

		if(null != itemView)
		{
			itemView.InitItemData(mstItemData);
		}
		
		getItemNameText.SetLabel(AppTextData.GetText("Gasha", 1202, mstItemData.itemName));
		// The gained count and the total both go through the same Common text entry 1006.
		getEventItemNumText.SetLabel(AppTextData.GetText("Common", 1006, pointData.getCount));
		totalItemNameText.SetLabel(AppTextData.GetText("Gasha", 1203, mstItemData.itemName));
		totalEventItemNumText.SetLabel(AppTextData.GetText("Common", 1006, pointData.point));

	}

	public override void SetCancelButton(BtnOption option)
	{
		if (option != null)
		{
			// Stores the caller's action, then replaces it so cancelling goes through HideModal.
			cancelAction = option.action;
			option.action = OnCancelButton;
		}
		base.SetCancelButton(option);
	}

	public override void OnCancelButton()
	{
		HideModal(cancelAction);
	}
}
