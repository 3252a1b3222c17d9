/*
 * Lists every master item of the LIFE_RECOVER type and lets the user pick one they hold. Rows for
 * held items get a press handler and an enabled button. Other rows show a count of 0 and are
 * disabled. Picking a row passes the user's item to selectAciton and hides the modal.
 */
using UnityEngine;

/// <summary>
/// 使用アイテム選択モーダル
/// </summary>
public class ShopLifeRecoverSelectItemModal : ModalController
{
    /// <summary>
    /// スクローラー
    /// </summary>
    [SerializeField]
    private DataViewListScrollComponent itemScroller;

    /// <summary>
    /// アイテム選択時処理
    /// </summary>
    public System.Action<UserItemDataBase, System.Action> selectAciton;

    /// <summary>
    /// アイテム選択をセット
    /// </summary>
    /// <param name="selAciton"></param>
    public void SetData(System.Action<UserItemDataBase, System.Action> selAciton)
    {
        this.selectAciton = selAciton;
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    protected override void ViewActionWillApper()
    {
        // The list comes from master data, so items the user does not hold are shown too.
        var itemData = Cache.mst.itemTypeList[AppDefine.ITEM_TYPE.LIFE_RECOVER];
        this.itemScroller.InitData(itemData, "Prefabs/Shop/Pages/ShopRecoverItemView", InitUserItemView);
        base.ViewActionWillApper();
    }

    //体力回復アイテムを生成して表示
    private void InitUserItemView(PrefabBehaviour obj, object dat)
    {
        ItemDataView view = obj as ItemDataView;
        MstItemData data = dat as MstItemData;

        //所持しているアイテム数
        var nowItemCount = 0;
        // An item missing from the user's consumables counts as 0 held.
        if (Cache.user.consumableItem.ContainsKey(data.itemId))
        {
            nowItemCount = Cache.user.consumableItem[data.itemId].itemCount;
        }
        var hasItem = nowItemCount > 0;
        // A held item is shown from the user's own item data with a press handler. An unheld one
        // is shown from master data with count 0 and no handler.
        if(hasItem)
        {
            view.InitItemData(Cache.user.consumableItem[data.itemId], OnPushSelectItemView);
        }
        else
        {
            view.InitItemData(data, nowItemCount, null);
        }

        //ボタンの有効無効
        var btn = view.buttonComponent;
        if (btn != null)
        {
            // Setting both the visual State and the component's enabled flag makes unheld items
            // look disabled and also ignore presses.
            btn.State = hasItem;
            btn.enabled = hasItem;
        }

        view.ViewWillApper();
    }

    /// <summary>
    /// アイテム選択時処理
    /// </summary>
    /// <param name="pushItem"></param>
    private void OnPushSelectItemView(ItemDataView pushItem)
    {
        if (this.selectAciton != null)
        {
            // The second argument is always null from here, so a caller that expects a follow-up
            // callback gets none.
            this.selectAciton(pushItem.userItem, null);
        }

        // The modal hides after every selection, whether or not a callback was set.
        HideModal();
    }
}
