/*
 * Modal that shows one item's details and calls an optional callback when closed. isOpen is reset
 * each time the view is about to appear, so closing is ignored until AnimOpened reports that the
 * open animation finished.
 */
using UnityEngine;
using System;

public class ItemInfoModalController : ModalController
{
	#region Variable
	[SerializeField]protected ItemDataView itemDataView;		// 超レアなどのviewが入った物

	protected MstItemData itemData;
	protected System.Action endAction;
	protected bool isOpen;
	#endregion Variable

	#region Function

	public void SetData(MstItemData data, System.Action action = null)
	{
		itemData = data;
		endAction = action;
	}

	public void SetData(GetItemData data, System.Action action = null)
	{
		switch(data.itemType)
		{
		// Luck-type entries show the master item named by targetId instead of the entry's own
		// item.
		case AppDefine.ITEM_TYPE.CARD_LUCK:
			itemData = Cache.mst.GetItemData(data.targetId);
			break;
		default:
			itemData = data.item;
			break;
		}
		endAction = action;
	}

	protected override void ViewActionWillApper ()
	{
		isOpen = false;
		base.ViewActionWillApper ();
		if (itemDataView != null) {
			// The item is applied here rather than in SetData, so SetData must be called before
			// the view appears.
			itemDataView.InitItemData (itemData);
		}
	}

	public override void AnimOpened()
	{
		isOpen = true;
	}

	public override void OnCancelButton ()
	{
		if(!isOpen)
		{
			return;
		}
		HideModal (endAction);
	}
	#endregion Function
}
