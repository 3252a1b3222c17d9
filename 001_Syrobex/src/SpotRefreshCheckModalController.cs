/*
 * Fills a confirmation modal for refreshing a map spot with the item that would be consumed. If
 * the player holds any of itemId, one of it is shown against the held count. Otherwise item 1 is
 * shown, with a cost of shopData.virtualMoneyNum against Cache.user.param.stone. SetData must run
 * before the modal appears, since ViewActionWillApper reads the stored fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using System;
using static AppDefine;

public class SpotRefreshCheckModalController : ModalController
{
    [SerializeField]
    private Text txtDescription;

	[SerializeField]
	private ItemDataView consumeItemView;

	[SerializeField]
	private Text txtConsumeItemCount;

	[SerializeField]
	private ItemDataView consumeItemHavingView;
    private MstMapSpotReleaseKeyData releaseKeyData;

	public MstMapSpotData targetSpotData;
	public MstShopData shopData;
	public int itemId;
	public int itemHavingCnt;

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="_spotData">Target spot.</param>
	/// <param name="_shopData">Shop data used when no item is held.</param>
	/// <param name="_itemId">Item id.</param>
	/// <param name="_itemHaving">Held item count.</param>
	public void SetData(MstMapSpotData _spotData, MstShopData _shopData, int _itemId, int _itemHaving)
    {
		// shopData is read only when _itemHaving is zero or less, so it may be null otherwise.
		targetSpotData = _spotData;
		shopData = _shopData;
		itemId = _itemId;
		itemHavingCnt = _itemHaving;
	}

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper ();

        var targetSpot = targetSpotData;
		AppDebug.Log("SpotRefreshCheckModalDisplayOption.itemHaving=" + itemHavingCnt);
		int consumeItemId;
		int havingCount;
		int consumeCount;
		if (itemHavingCnt > 0)
		{
			consumeItemId = itemId;
			havingCount = itemHavingCnt;
			consumeCount = 1;
		}
		else
		{
			consumeItemId = 1;
			havingCount = Cache.user.param.stone;
			consumeCount = shopData.virtualMoneyNum;
		}
		// The description names the item chosen above and the spot. consumeCount is shown both in
		// the item view and as text.
		MstItemData item = Cache.mst.item[consumeItemId];
		txtDescription.SetLabel(AppTextData.GetText("Live", 1100,item.itemName, targetSpot.name));
		consumeItemView.InitItemData(item, consumeCount, (System.Action<ItemDataView>)null, (System.Action<ItemDataView>)null);
		consumeItemHavingView.InitItemData(item, havingCount, (System.Action<ItemDataView>)null, (System.Action<ItemDataView>)null);
		txtConsumeItemCount.SetLabel(consumeCount);
    }
}
