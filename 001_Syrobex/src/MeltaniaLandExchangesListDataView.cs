/*
 * Fills one row of the point-exchange list with the item icon and amount, the owned count, the
 * cost, the remaining purchase limit and an exchange button. The list builder calls SetData for
 * each row, which stores the shop entry and callback so that OnButton can pass the same entry
 * back. Tapping the icon opens a card or item detail modal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MeltaniaLandExchangesListDataView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("アイテム")]
    private ItemDataView itemDataView;
    [SerializeField]
    [DisplayName("残数gameObject")]
    private GameObject gmoRemainingNum;
    [SerializeField]
    [DisplayName("現在の所持数")]
    private Text txthaveItemNum;
    [SerializeField]
    [DisplayName("残数")]
    private Text txtRemainingNum;
    [SerializeField]
    [DisplayName("必要ポイント")]
    private Text txtNeedPoint;
    [SerializeField]
    [DisplayName("交換ボタン")]
    public ButtonComponent btnExchange;
    [SerializeField]
    [DisplayName("Newバッジ")]
    private GameObject objNewBadge;
    [SerializeField]
    [DisplayName("ButtonFilter")]
    private GameObject gmoButtonGrayFilter;
    [SerializeField]
    [DisplayName("ButtonFilter")]
    private GameObject gmoViewGrayFilter;

    private UserContinuePointShopData userExchangeData;
    private Action<UserContinuePointShopData> exchangeAction;
    /// <summary>
    /// Owned counts above this value are shown as 999.
    /// </summary>
    private const int VIEW_MAX_NUM = 999;

    public void SetData(UserContinuePointShopData userExchangeData, bool isNew, int havePoint, Action<UserContinuePointShopData> exchangeAction = null)
    {
        this.exchangeAction = exchangeAction;
        this.userExchangeData = userExchangeData;

        // Shows the reward value only when the shop entry grants exactly one item; otherwise the
        // icon shows 1.
        int amount = userExchangeData.mstJewel.getItemList.Count == 1 ? userExchangeData.mstJewel.getItemList[0].rewardValue : 1;
        itemDataView.InitItemData(userExchangeData.mstItemData, amount, null, OpenItemDetailModal);
        txthaveItemNum.SetLabel(userExchangeData.itemCount > VIEW_MAX_NUM ? VIEW_MAX_NUM : userExchangeData.itemCount);
        objNewBadge.SetActive(isNew);

        txtNeedPoint.SetLabel(userExchangeData.mstJewel.paymentItemNum);
        // The button and both filters are reset first so that no state is carried over from a
        // previous SetData call.
        btnExchange.SetBtnInit(new BtnOption("決定", 1, OnButton), true);
        btnExchange.State = true;
        gmoButtonGrayFilter.SafeActive(false);
        // Lacking points only grays the button; its State stays true.
        if (userExchangeData.mstJewel.paymentItemNum > havePoint)
        {
            btnExchange.State = true;
            gmoButtonGrayFilter.SafeActive(true);
        }

        // A buyLimitCnt of 0 means there is no limit, so the remaining count is hidden.
        if (0 == userExchangeData.mstJewel.buyLimitCnt)
        {
            gmoRemainingNum.SafeActive(false);
        }
        else
        {
            gmoRemainingNum.SafeActive(true);
            // With a limit of 3 and 3 bought, the result is 0, which disables and grays the
            // button; a negative result is treated the same way.
            int currentRemainingNum = userExchangeData.mstJewel.buyLimitCnt - userExchangeData.buyCnt;
            txtRemainingNum.SetLabel(currentRemainingNum);
            if (0 >= currentRemainingNum)
            {
                btnExchange.State = false;
                gmoButtonGrayFilter.SafeActive(true);
            }
        }

        gmoViewGrayFilter.SafeActive(false);

        //アイテムを持ちすぎないようカテゴリで表示非表示を変更する
        if (userExchangeData.mstItemData.itemMaxHavingCount <= userExchangeData.itemCount)
        {
            gmoViewGrayFilter.SafeActive((userExchangeData.mstItemData.itemType != AppDefine.ITEM_TYPE.CARD));
        }

        ViewUpdate();
    }

    /// <summary>
    /// 交換ボタンを押した時
    /// </summary>
    private void OnButton()
    {
        // Does nothing when SetData was given no callback.
        if (null != exchangeAction)
        {
            exchangeAction(userExchangeData);
        }
    }

    /// <summary>
    /// アイテム詳細モーダルを開く
    /// </summary>
    /// <param name="view"></param>
    private void OpenItemDetailModal(ItemDataView view)
    {
        // Card items open the talent detail modal keyed by itemId; every other type uses the
        // generic item info modal.
        if (view.mstItem.itemType == AppDefine.ITEM_TYPE.CARD)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaTalentDetailModal")
                , true
                , (modal) =>
                {
                    GashaTalentDetailModalController gashaTalentDetailModalController = modal as GashaTalentDetailModalController;
                    if (null != gashaTalentDetailModalController)
                    {
                        gashaTalentDetailModalController.SetData(view.mstItem.itemId);
                    }
                }
                );
        }
        else
        {
            ModalMonoManager.OpenItemInfoModal(view.mstItem);
        }
    }
}
