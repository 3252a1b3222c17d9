/*
 * One row of a gacha point exchange list. It shows the offered item with the user's current
 * holding, the point cost, and an exchange button that is enabled only when the user's balance
 * covers the cost. InitDataView stores the data and callback and then refreshes the row; a tap
 * passes the row's item to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using EnumData = AppDefine;


public class GashaExchangeItemListView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("アイテム")]
    private ItemDataView itemView;
    [SerializeField]
    [DisplayName("必要ポイント")]
    private ItemDataView pointView;
    [SerializeField]
    [DisplayName("交換ボタン")]
    private ButtonComponent button;

    private MstGashaExchangeItemData mstItemData;
    private Action<MstGashaExchangeItemData> doAction = null;
    private MstGashaPointData gashaPointData;

    private void Awake()
    {
        button.SetBtnInit(OnButton);
    }

	public void InitDataView( MstGashaPointData pointData, MstGashaExchangeItemData itemData, Action<MstGashaExchangeItemData> callback = null)
    {
        // A null item leaves the row's earlier data and callback unchanged.
        if( itemData == null)
        {
            return;
        }

        mstItemData = itemData;
        gashaPointData = pointData;
        doAction = callback;

        ViewUpdate();
    }

    public override void ViewUpdate()
    {
        if (null != pointView && gashaPointData != null)
        {
            pointView.InitItemData(gashaPointData.mstItemData, mstItemData.gashaPoint);
        }

        var mst = mstItemData.mstItemData;
        if(mst != null)
        {
            //　アイテム取得
            int itemCount = 0;
            // A card counts as 0 or 1 depending on whether it is owned; other items use the held
            // count.
            if(mst.itemType == EnumData.ITEM_TYPE.CARD)
            {
                var data = Cache.user.GetUserCard(mst.itemId);
                itemCount = data == null ? 0 : 1;
            }
            else
            {
                var data = Cache.user.GetUserItem(mst);
                itemCount = data == null ? 0 : data.itemCount;
            }

            itemView.InitItemData(mst, itemCount, null);

            //　数量をアイテム名に付与
            if (1 < mstItemData.itemNum)
            {
                // An itemNum of 3 turns "Name" into "Name×3", while a single item keeps its plain
                // name.
                var name = itemView.GetItemName();
                name = string.Format("{0}×{1}", name, mstItemData.itemNum);
                itemView.SetItemName(name);
            }
        }

        //　ボタン状態
        button.State = false;
        // The button stays disabled when the user has no record for this point type; 120 held
        // against 100 required enables it.
        var data2 = Cache.user.GetGashaPointData(gashaPointData.gashaPointId);
        if (data2 != null)
        {
            button.State = (data2.point >= mstItemData.gashaPoint);
        }
    }

    private void OnButton()
    {
        if(doAction != null)
        {
            doAction(mstItemData);
        }
    }
}
