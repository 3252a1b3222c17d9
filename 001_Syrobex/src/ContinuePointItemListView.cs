/*
 * Fills one row of the continue-point exchange list from a UserContinuePointShopData and routes
 * its exchange button back to the callback the caller supplies. SetData first hides every rarity
 * star. It then sets the held count, remaining purchases, cost, reset label and the button's
 * enabled state, and finally calls ViewUpdate. The entry and the callback are kept in fields so
 * that OnButton, fired later by the button, hands that same entry back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンティニューポイント交換所の各アイテムのビュークラス
/// </summary>
public class ContinuePointItemListView : RewardListBaseDataView
{
    [SerializeField, DisplayName("現在の所持数")] private Text txtItemNum;
    [SerializeField, DisplayName("残数")] private Text txtRemainingNum;
    [SerializeField, DisplayName("必要ポイント")] private Text txtNeedPoint;
    [SerializeField, DisplayName("リセット日時")] private GameObject objResetDay;
    [SerializeField, DisplayName("リセット日時テキスト")] private Text txtResetDay;
    [SerializeField, DisplayName("交換ボタン")] private ButtonComponent btnExchange;
    [SerializeField, DisplayName("Newバッジ")] private GameObject objNewBadge;
    [SerializeField, DisplayName("ランク")] private GameObject objRare;
    [SerializeField, DisplayName("星リスト")] private List<GameObject> listRareStar;

    /// <summary>
    /// Stored by SetData so that OnButton passes this exact entry to exchangeAction.
    /// </summary>
    UserContinuePointShopData userContinuewPointData;
    System.Action<UserContinuePointShopData> exchangeAction;

    /// <summary> 交換アイテムのデータをセットする </summary>
    public void SetData(UserContinuePointShopData userContinuewPointData, bool isNew, int havePoint, System.Action<UserContinuePointShopData> exchangeAction = null)
    {
        // Clears the rank frame and stars left from any earlier SetData call on this view, because
        // the card branch below only switches stars on and never off.
        ResetRareSter();

        this.exchangeAction = exchangeAction;
        this.userContinuewPointData = userContinuewPointData;

        this.InitDataView(userContinuewPointData.mstItemData, 0);

        txtItemNum.SetLabel(userContinuewPointData.itemCount);
        objNewBadge.SetActive(isNew);

        // Purchases left are the master limit minus the user's purchase count; for example, a
        // limit of 5 with 3 bought gives 2, while 0 or below greys the button out.
        int remainingNum = userContinuewPointData.mstJewel.buyLimitCnt - userContinuewPointData.buyCnt;
        txtRemainingNum.SetLabel(remainingNum);

        txtNeedPoint.SetLabel(userContinuewPointData.mstJewel.paymentItemNum);

        btnExchange.SetBtnInit(new BtnOption("決定", 1, OnButton));
        // The button starts enabled and each check below can only turn it off, so either a
        // sold-out entry or a cost above havePoint leaves it grey.
        btnExchange.State = true;

        //残数がなしかポイントが足りない場合はグレーにする
        if (remainingNum <= 0)
        {
            btnExchange.State = false;
        }
        if (userContinuewPointData.mstJewel.paymentItemNum > havePoint)
        {
            btnExchange.State = false;
        }

        // Only monthly and weekly sales show a reset label, taken from the Shop text table; any
        // other sales type hides it.
        switch (userContinuewPointData.mstJewel.salesType)
        {
            case AppDefine.SALE_TYPE.MONTHLY:
                objResetDay.gameObject.SetActive(true);
                txtResetDay.SetLabel(AppTextData.GetText("Shop", 2006));
                break;
            case AppDefine.SALE_TYPE.WEEKLY:
                objResetDay.gameObject.SetActive(true);
                txtResetDay.SetLabel(AppTextData.GetText("Shop", 2007));
                break;
            default:
                objResetDay.gameObject.SetActive(false);
                break;
        }

        if (userContinuewPointData.mstItemData.itemType == AppDefine.ITEM_TYPE.CARD)
        {
            objRare.SetActive(true);
            // Stars are lit from index 0 up to rareId minus 1, so a rareId of 3 turns on the first
            // three entries of listRareStar.
            int rare = Cache.mst.item[userContinuewPointData.mstItemData.itemId].rareId;
            for (int i = 0; i < rare; i++)
            {
                listRareStar[i].SetActive(true);
            }
        }

        ViewUpdate();
    }

    // 交換ボタンを押下
    private void OnButton()
    {
        if (exchangeAction != null)
        {
            exchangeAction(userContinuewPointData);
        }
    }

    private void ResetRareSter()
    {
        objRare.SetActive(false);

        for (int i = 0; i < AppDefine.NORMAL_MAX_RARITY; i++)
        {
            listRareStar[i].SetActive(false);
        }
    }
}
