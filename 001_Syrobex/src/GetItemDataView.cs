/*
 * Displays one obtained reward as before, after and gained counts, plus the item's icon data. One
 * overload takes raw numbers and derives the gained count as after minus before. The other takes a
 * GetItemData and branches on the item type: closeness and friendship items set no item data,
 * card-luck items show the target item and hide the gained count, and other items show their own
 * item id.
 */
using UnityEngine;

public class GetItemDataView : PrefabBehaviour
{
	[SerializeField]
	protected ItemDataView itemDataView;
	[SerializeField, DisplayName("獲得前の数")]
	protected UnityEngine.UI.Text txtPrevItemNum;
	[SerializeField, DisplayName("獲得後の数")]
	protected UnityEngine.UI.Text txtNowItemNum;
	[SerializeField, DisplayName("獲得した数")]
	protected UnityEngine.UI.Text txtGetItemNum;
	[SerializeField, DisplayName("おしゃれアップアイコン")]
	protected GameObject gmoLuckIcon;

	public void InitRewardData(int itemId , int prevItemNum , int afterItemNum)
	{
		txtPrevItemNum.SetLabel(prevItemNum.ToString());
		txtNowItemNum.SetLabel(afterItemNum.ToString());
		// Example: prev 3 and after 8 shows 5 gained.
		txtGetItemNum.SetLabel(afterItemNum - prevItemNum);

		// An id missing from Cache.mst.item leaves the item view as it was.
		if( itemDataView != null && Cache.mst.item.ContainsKey(itemId))
		{
			itemDataView.InitItemData(Cache.mst.item[itemId] , null , null );
		}
	}

	public void InitRewardData(GetItemData rewardData)
	{
		txtPrevItemNum.SetLabel(rewardData.prevNum);
		txtNowItemNum.SetLabel(rewardData.afterNum);
		txtGetItemNum.SetLabel(rewardData.getCount);
		gmoLuckIcon.SafeActive( rewardData.itemType == AppDefine.ITEM_TYPE.CARD_LUCK );

		if( itemDataView != null )
		{
			switch(rewardData.item.itemType)
			{
				case AppDefine.ITEM_TYPE.CHARA_CLOSENESS:
				case AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP:
				{
					break;
				}
				case AppDefine.ITEM_TYPE.CARD_LUCK:
					if( itemDataView != null && Cache.mst.item.ContainsKey(rewardData.targetId))
					{
						itemDataView.InitItemData(Cache.mst.item[rewardData.targetId] , rewardData.getCount, null , null );
					}
					if( txtGetItemNum != null )
					{
						txtGetItemNum.gameObject.SetActive(false);
					}
					break;
				default:
					if( itemDataView != null && Cache.mst.item.ContainsKey(rewardData.itemId))
					{
						itemDataView.InitItemData(Cache.mst.item[rewardData.itemId] , rewardData.getCount , null , null  );
					}
					break;
			}
		}
	}

}
