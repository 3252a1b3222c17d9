/*
 * One row in the furniture exchange shop that shows the furniture, required points, owned count,
 * remaining stock, a new badge and a limited-time countdown. InitStudioInterior binds the buttons,
 * decides whether exchange and trial are usable, and stores the shop data that the buttons pass
 * back. While the item is time-limited, Update redraws the countdown each time the clock's seconds
 * value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StudioFurnitureShopView : PrefabBehaviour {

    // Editor側.
    [SerializeField, DisplayName("newBudge")]      GameObject newBudge;
    [SerializeField, DisplayName("家具")]          ItemDataView itemFurniture;          // 家具.
    [SerializeField, DisplayName("必要アイテム数")]  Text        txtNeedItemNum;          // 必要なアイテム数.
    [SerializeField, DisplayName("所持アイテム数")]  Text        txtHavingItemNum;        // 所持アイテム数.
    [SerializeField, DisplayName("残りアイテム数")]  Text        txtRestItemNum;          // 残りのアイテム数.
    [SerializeField, DisplayName("お試しボタン")]   ButtonComponent trialButton;         // お試し購入ボタン.
    [SerializeField, DisplayName("期間限定表示")]   GameObject gmoLimitedInfo;           // 期間限定表示オブジェクト.
    [SerializeField, DisplayName("期間限定時間")]   Text        txtLimitedInfo;          // 期間限定時間.
    [SerializeField, DisplayName("期間限定単位")]   Text        txtLimitedUnit;          // 期間限定単位.
    [SerializeField, DisplayName("期間外表示")]    GameObject gmoInValid;               // 期間外の表示.
    [SerializeField, DisplayName("交換ボタン")]    ButtonComponent exchangeButton;       // 交換ボタン.

    int               needItemNum;     // 引き換えに必要なアイテム数.
    Action<Action>    callback = null; // カテゴリーに含まれるデータをセットした所で呼ばれるcallback.

    MstShopRecycleData recycleData;
    Action<MstShopRecycleData> exchangeAction;
    Action<MstShopRecycleData> trialAction;
    Action reloadAction;

    #region ---------- Override

    /// <summary>
    /// Starts at -1, which no seconds value equals, so the first Update of a limited item always
    /// redraws.
    /// </summary>
    int lastCheckedSec = -1;
    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="_recycleData">家具交換ショップのデータ.</param>
    /// <param name="userItem">持っているアイテムの情報.</param>
    public void InitStudioInterior(MstShopRecycleData _recycleData, UserRecycleShopData _userRecyle, UserItemDataBase userItem, System.DateTime lastDisplayedTime, Action<MstShopRecycleData> _exchangeAct, Action<MstShopRecycleData> _tryExchangeAct) {
        // Bound here rather than in Awake, so every init call binds again.
        exchangeButton.SetBtnInit(OnButtonExchange);
        trialButton.SetBtnInit(OnButtonTrial);

        // No owned item counts as zero owned.
        int havingItemCnt = (userItem != null) ? userItem.itemCount : 0;
        bool isActive = true;

        // Both buttons are disabled when stock is 0 or less, or when the owned count has reached
        // the item's maximum, e.g. a maximum of 5 with 5 owned disables them. A null userItem
        // skips the maximum check.
        if (   _userRecyle.remnant <= 0                                                      // 残り在庫が無い
            || (userItem != null && Cache.mst.GetItemData(userItem.itemId).itemMaxHavingCount <= havingItemCnt)) { // 家具の所持数が最大
            isActive = false;
        }

        if (exchangeButton != null) {
            exchangeButton.enabled = isActive;
            exchangeButton.State = isActive;
        }
        if (trialButton != null) {
            trialButton.enabled = isActive;
            trialButton.State = isActive;
        }

        // Stored before the displays below and DisplayLimitedInfo, which read recycleData.
        recycleData = _recycleData;
        exchangeAction = _exchangeAct;
        trialAction = _tryExchangeAct;

        itemFurniture.InitItemData(recycleData.item, null, null);
        txtNeedItemNum.SetLabel(recycleData.recyclePoint);
        txtHavingItemNum.SetLabel(havingItemCnt);
        txtRestItemNum.SetLabel(_userRecyle.remnant);
        // The badge shows only when the sales start is later than the indefinite-period constant
        // and also later than the last displayed time passed in.
        newBudge.SafeActive(AppDefine.indefinitePeriodFrom < recycleData.from && lastDisplayedTime < recycleData.from);

        DisplayLimitedInfo();               // 期間限定の有無で画像表示.
    }

    #endregion

    void OnButtonExchange() {
        AppDebug.Log("OnButtonExchange", "Develop");
        if (exchangeAction != null) {
            exchangeAction.Invoke(recycleData);
        }
    }

    void OnButtonTrial() {
        if (trialAction != null) {
            trialAction.Invoke(recycleData);
        }
    }

    #region ---------- 期間限定設定

    void Update () {
        if (recycleData != null && recycleData.isLimitedTo) {
            // Compares only the seconds component (0 to 59), so a change triggers one redraw per
            // clock second rather than one per frame.
            int nowSec = AppDateTime.Now.Second;
            if (nowSec != lastCheckedSec) {
                DisplayLimitedInfo();
                lastCheckedSec = nowSec;
            }
        }
    }

    void DisplayLimitedInfo() {          // 期間限定の有無で表示切り替え＋表示時間.

        if (recycleData == null) {
            return;
        }

        if (recycleData.isLimitedTo) {        // 期間限定あり.
            if (recycleData.isSalesPeriod) {  // 期間内.
                gmoLimitedInfo.SafeActive(true);
                gmoInValid.SafeActive(false);
                // Shows the largest whole unit left: 2 days 5 hours gives "2" with "日", 0 days 3
                // hours gives "3" with "時間", and anything under an hour shows minutes, so 45
                // seconds left shows "0" with "分".
                System.TimeSpan sa = (recycleData.to - AppDateTime.Now);
                if (1 <= sa.Days) {
                    txtLimitedInfo.SetLabel(sa.Days);
                    txtLimitedUnit.SetLabel("日");
                } else if (1 <= sa.Hours) {
                    txtLimitedInfo.SetLabel(sa.Hours);
                    txtLimitedUnit.SetLabel("時間");
                } else {
                    txtLimitedInfo.SetLabel(sa.Minutes);
                    txtLimitedUnit.SetLabel("分");
                }
            } else {                         // 期間外.
                // Outside the sales period the out-of-period object replaces the countdown.
                gmoInValid.SafeActive(true);           // 受け取ったデータは期間外のため期間無しと表示.
                gmoLimitedInfo.SafeActive(false);
            }
        } else {                              // 期間限定設定なしフラグ.
            // Items with no time limit show neither object.
            gmoInValid.SafeActive(false);
            gmoLimitedInfo.SafeActive(false);
        }
    }

    #endregion
}
