/*
 * Shows a purchase confirmation for either a gasha exchange item or a recycle shop item. SetData
 * fills the views and the message and stores an ID, a quantity and a callback. Confirming hides
 * the modal and then passes that ID and quantity to the callback, while cancelling only hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyItemModalController : ModalController
{
	#region SerializeField
	/// <summary>
	/// アイテム.
	/// </summary>
	[SerializeField, DisplayName("アイテム")]
	private ItemDataView itemView = null ;
	/// <summary>
	/// 所持アイテム
	/// </summary>
	[SerializeField, DisplayName("所持アイテム")]
	private ItemDataView haveItemView = null;
	/// <summary>
	/// カード.
	/// </summary>
	[SerializeField, DisplayName("カード")]
	private CardBaseDataView cardView = null;

    #endregion

    #region field
    private Action<int, int> itemAction = null;
	private int actionValue = 0;
    private int buyCount = 1;
    #endregion

    public void SetData(MstGashaExchangeItemData data, int buyNum = 1, UserGashaPointData pointData = null ,Action<int, int> callback = null)
    {
        // buyNum multiplies both the shown item quantity and the point cost below.
        buyCount = buyNum;
        //// アイテム
        itemAction = callback ;
        var mstData = data.mstItemData;
        if (null != itemView)
        {
            itemView.InitItemData(data.mstItemData);
            string itemName = itemView.GetItemName();
            // The ×count suffix is added only when one exchange gives more than one item; e.g.
            // itemNum 3 with buyNum 2 shows ×6.
            if(1 < data.itemNum)
            {
                itemName = string.Format("{0}×{1}" , itemName , data.itemNum * buyCount);
                itemView.SetItemName(itemName);
            }
            // The message is set only when itemView is assigned; e.g. a gashaPoint of 50 with
            // buyNum 2 asks for 100.
            message =AppTextData.GetText("Gasha", 1402, data.gashaPoint * buyCount, itemName) ;
        }
        // カード
        if (null != cardView)
        {
            cardView.InitBaseCardData(Cache.mst.GetCardData(data.itemId));
        }
        // 所持ガシャポイント
        if (null != haveItemView && null != pointData)
        {
            haveItemView.InitItemData(pointData.mstData.mstItemData, pointData != null ? pointData.point : 0);
        }

        // listNo becomes the ID handed to the callback on confirm.
        actionValue = data.listNo; 
    }
    public void SetData(MstShopRecycleData data, Action<int, int> callback = null)
    {
        //// アイテム
        itemAction = callback;
        // This overload fixes the quantity at 1 and leaves message untouched.
        buyCount = 1;
        if (null != itemView)
        {
            itemView.InitItemData(data.item);
        }

        actionValue = data.shopRecycleId;
    }

    /// <summary>
    /// ビューの切り替え後アクション（準備の直前）.
    /// </summary>
    protected override void ViewActionPrep()
    {
        base.ViewActionPrep();
    }

    public override void OnDecideButton()
    {
        // The callback is passed to HideModal as its completion action rather than called here, so
        // it receives the values stored by the last SetData.
        HideModal(() =>
        {
            if (itemAction != null)
            {
                itemAction(actionValue, buyCount);
            }
        });
    }

    /// <summary>
    /// キャンセルボタン.
    /// </summary>
    public override void OnCancelButton()
    {
        HideModal();
    }
}
