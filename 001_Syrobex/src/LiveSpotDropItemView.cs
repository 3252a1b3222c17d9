/*
 * Fills one drop-item cell: the item view gets the same callback for both of its actions, and
 * either a count is shown with an all-released marker when it is zero, or, for an outing reward,
 * both are hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LiveSpotDropItemView : PrefabBehaviour
{
#pragma warning disable 0649
	[SerializeField]
	private ItemDataView	itemView;

	[SerializeField]
	private Text			txtItemCount;

	[SerializeField]
	private GameObject		gmoAllReleased;
#pragma warning restore 0649

	public void InitDropItem(MstItemData itemData, int itemCount, Action<ItemDataView> pushedAction)
	{
		itemView.InitItemData (itemData, pushedAction, pushedAction);
		uGUITextExtension.SetLabel(this.txtItemCount, itemCount);
		GameObjectExtension.SafeActive(gmoAllReleased, itemCount == 0);
	}

	public void InitOutingReward(MstItemData itemData, Action<ItemDataView> pushedAction)
	{
		itemView.InitItemData (itemData, pushedAction, pushedAction);
		GameObjectExtension.SafeActive(txtItemCount, false);
		GameObjectExtension.SafeActive(gmoAllReleased, false);
	}
}
