/*
 * Shows a confirmation modal before jewels or another consumable item are spent. It displays the
 * held count before and after, a paid/free breakdown for jewels, action-point recovery figures,
 * gacha point gain and jewel-shop pack contents. OpenModal works out how the cost splits into free
 * and paid parts: it asks the server for an estimate for jewels and checks the user cache for
 * other items. ExecOpen then loads the prefab and calls SetData, the button setters and
 * DisplaySetting in that order. SetData fills every section and sets isPurchase when the holding
 * cannot cover the cost, and ViewActionWillApper and OnDecideButton read that flag to turn the
 * decide button into a purchase entry point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StoneConsumptionModalController : ModalController
{
    /// <summary>サイズ</summary>
    [SerializeField, DisplayName("位置設定用Root")]
    RectTransform	posSetRoot = null;

    /// <summary>サイズ</summary>
    [SerializeField, DisplayName("サイズ確認オブジェクト")]
    RectTransform	trnTargetSize = null;

    /// <summary>基準サイズ</summary>
    [SerializeField, DisplayName("基準サイズ")]
    float			maxHeight = 300f;

    /// <summary>最低位置</summary>
    [SerializeField, DisplayName("最低位置")]
    float			minPosition = -60;


    /// <summary>
    /// The before label shows the held count and the after label shows that count minus the full
    /// cost; the after label is hidden when the result would be negative.
    /// </summary>
    [SerializeField, DisplayName("所持ジュエル:Before")]
    Text txtBefore;

    [SerializeField, DisplayName("所持ジュエル:After")]
    Text txtAfter;

    [SerializeField, DisplayName("内訳ルート")]
    GameObject gmoBreakDown;

    [SerializeField, DisplayName("内訳(有償):Before")]
    Text txtChargedBefore;

    [SerializeField, DisplayName("内訳(有償):After")]
    Text txtChargedAfter;

    [SerializeField, DisplayName("内訳(無償):Before")]
    Text txtFreeBefore;

    [SerializeField, DisplayName("内訳(無償):After")]
    Text txtFreeAfter;

    /// <summary>
    /// Active only for the AP_REPAIR pattern; DisplayApInfo switches it on or off.
    /// </summary>
    [SerializeField, DisplayName("APルート")]
    GameObject gmoApRepair;

    /// <summary>
    /// Shown for every other pattern; under AP_REPAIR it is hidden when the held count covers the
    /// cost.
    /// </summary>
    [SerializeField, DisplayName("AP時+石有り時の非表示object")]
    GameObject gmoRemoveApRepair;

    [SerializeField, DisplayName("AP現在値")]
    Text txtApBefore;

    [SerializeField, DisplayName("AP回復後")]
    Text txtApAfter;

    [SerializeField, DisplayName("アイテムアイコン")]
    ItemDataView itemView;

    [SerializeField, DisplayName("アイテム名")]
    Text textItemName;

	[SerializeField, DisplayName("矢印")]
	GameObject gmoArrow;

    /// <summary>
    /// PurchaseOverCheck writes either the shortage text or the consumption-order note here;
    /// LackCommentAp gets the consumption-order note under AP_REPAIR.
    /// </summary>
    [SerializeField, DisplayName("必要個数不足テキスト")]
    Text LackComment;

    [SerializeField, DisplayName("必要個数不足テキスト(AP回復時)")]
    Text LackCommentAp;

    /// <summary>
    /// DisplayGetGashaPoint skips the gasha-point section entirely unless both of these
    /// ItemDataViews are assigned.
    /// </summary>
    [SerializeField, DisplayName("獲得アイテム(ガシャ)")]
    ItemDataView	getGashaBonusView = default(ItemDataView);

    [SerializeField, DisplayName("獲得アイテム数(After)")]
    Text			getGashaBonusCount = default(Text);

    [SerializeField, DisplayName("所持アイテム")]
    ItemDataView	haveGashaBonusItemView = default(ItemDataView);

    [SerializeField, DisplayName("獲得アイテムパック")]
    JewelShopListDataView getItemPackVeiw = default(JewelShopListDataView);

    [SerializeField, DisplayName("獲得アイテムパックの一覧")]
    Transform trnItemPackListRoot;

    /// <summary>
    /// Set by DisplayStoneInfo when the held count minus the cost is below zero, and never cleared
    /// in this class; it turns the decide button into a purchase path.
    /// </summary>
    bool		isPurchase;
    MstItemData itemData;
    /// <summary>
    /// Hold the caller's original button actions, captured by SetDecideButton and SetCancelButton
    /// before the button actions are redirected to this class's handlers.
    /// </summary>
    protected System.Action decideAction;
    protected System.Action cancelAction;
    AppDefine.STONE_MODAL_PATTERN currentPattern = AppDefine.STONE_MODAL_PATTERN.GASHA;

    /// <summary>
    /// Amount gained, assigned in SetData before DisplayApInfo and DisplayGetGashaPoint read it;
    /// for GASHA a zero is stored as 1.
    /// </summary>
    int getItemCount;

    /// <summary>
    /// モーダル作成
    /// </summary>
    /// <remarks>所持数が足りない時は何もしない</remarks>
    public static void OpenModal(
        AppDefine.STONE_MODAL_PATTERN pattern,
        int consumeCount,
        BtnOption decide,
        BtnOption cancel,
        AppData displaySetting)
    {
        // Uses master item id 1 as the consumed item with no gained count, then follows the same
        // path as the full overload.
        MstItemData stone = Cache.mst.GetItemData(1);
        OpenModal(pattern, consumeCount, stone, 0, decide, cancel, displaySetting);
    }

    /// <summary>
    /// Splits the cost into free and paid parts according to the item type, then opens the modal
    /// through ExecOpen; for non-jewel items that the user cannot cover, it opens a shortage
    /// message instead.
    /// </summary>
    public static void OpenModal(
        AppDefine.STONE_MODAL_PATTERN pattern,
        int consumeCount,
        MstItemData mstItem,
        int getItemCount,
        BtnOption decide,
        BtnOption cancel,
        AppData displaySetting)
    {
        // アイテム情報が取得できなかったらNop
        if (null == mstItem)
        {
            // A null master item opens nothing and calls neither callback.
            return;
        }

        // 石の時は無償・有償の区別を行う
        if (mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY ||
            mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_FREE)
        {
            // For GAME_MONEY and GAME_MONEY_FREE the server decides the split: the cost is sent as
            // "num" and the modal opens only in the response callback, so nothing is shown until
            // the estimate returns.
            IDictionary<object, object> param = new Dictionary<object, object>() { { "num", consumeCount } };

            var access = new ApiAccessRapper();
            access.RequestApiAccess("money/spend/estimate", param,
                (acc, res) =>
            {
                // Missing keys count as zero; for example, an estimate of free 30 and charge 20
                // for a cost of 50 makes the breakdown subtract 30 from free jewels and 20 from
                // paid jewels.
                AppData act = res["action"]["estimate"];
                int free = act.ContainsKey("free") ? (int)act["free"] : 0;
                int charge = act.ContainsKey("charge") ? (int)act["charge"] : 0;
                ExecOpen(pattern, consumeCount, free, charge, mstItem, getItemCount, decide, cancel, displaySetting);
            });
        }
        else if (mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE)
        {
            // For paid-only jewels the whole cost counts as paid and no estimate is requested;
            // there is no shortage check here, so an uncovered cost reaches SetData and becomes
            // the purchase case.
            ExecOpen(pattern, consumeCount, 0, consumeCount, mstItem, getItemCount, decide, cancel, displaySetting);
        }
        else
        {
            // -1 marks an item that is not held: if the item is in neither the consumable cache
            // nor the gacha coupon cache, nextCount stays -1 and the shortage message is shown.
            int itemCount = -1;
            int nextCount = -1;

            if (Cache.user.consumableItem.ContainsKey(mstItem.itemId))
            {
                itemCount = Cache.user.consumableItem[mstItem.itemId].itemCount;
                // For example, 3 held with a cost of 5 gives -2, which opens the message; 5 held
                // gives 0, which still opens the modal.
                nextCount = itemCount - consumeCount;
            }
            else if (Cache.user.gachaCoupon.ContainsKey(mstItem.itemId))
            {
                itemCount = Cache.user.gachaCoupon[mstItem.itemId].itemCount;
                nextCount = itemCount - consumeCount;
            }

            if (nextCount < 0)
            {
                // The message's only button runs the caller's cancel action if one was given, so
                // the caller sees the same outcome as a cancel.
                ModalMonoManager.OpenMessageModal(
                    string.Empty,
                    string.Format("{0}が不足しています。", mstItem.itemName),
                    BTN_TYPE.DONE,
                    new BtnOption("閉じる", 1, () =>
                        {
                            if (null != cancel)
                            {
                                cancel.action();
                            }
                        })
                    );

            }
            else
            {
                // The free part is 0 and the paid part equals the cost; these values only feed the
                // breakdown, which stays hidden for non-jewel items.
                ExecOpen(pattern, consumeCount, 0, consumeCount, mstItem, getItemCount, decide, cancel, displaySetting);
            }
        }
    }

    /// <summary>
    /// Picks the JEWEL_SHOP prefab or the common one. On the created instance it runs SetData,
    /// wraps the decide and cancel buttons when they are given, and applies DisplaySetting when it
    /// is given.
    /// </summary>
    private static void ExecOpen(
        AppDefine.STONE_MODAL_PATTERN pattern,
        int consumeAll,
        int consumeFree,
        int consumeCharged,
        MstItemData mstItem,
        int getItemCount,
        BtnOption decide,
        BtnOption cancel,
        AppData displaySetting)
    {
        string prefab;
        // 【UI-365】特殊ケースのみ別prefabを使用する
        if (pattern == AppDefine.STONE_MODAL_PATTERN.JEWEL_SHOP)
        {
            prefab = "Prefabs/Modal/Common/StoneConsumptionModal_JewelShop";
        }
        else
        {
            prefab = "Prefabs/Modal/Common/StoneConsumptionModal";
        }

        // モーダル作成
        ModalMonoManager.Open(prefab, true, (modal) =>
        {
            // If the loaded modal is not this controller type, nothing is configured and the
            // callbacks are never attached.
            var modalCtrl = modal as StoneConsumptionModalController;
            if (null != modalCtrl)
            {
                modalCtrl.SetData(pattern, consumeAll, consumeFree, consumeCharged, mstItem, displaySetting, getItemCount);

                if (null != decide)
                {
                    modalCtrl.SetDecideButton(decide);
                }

                if (null != cancel)
                {
                    modalCtrl.SetCancelButton(cancel);
                }

                if (null != displaySetting)
                {
                    modalCtrl.DisplaySetting(displaySetting);
                }
            }
        });
    }
    #region このmodalのみのオーバーライド
    /// <summary>表示設定</summary>
    /// <param name="data">設定情報</param>
    public override void DisplaySetting(AppData data)
    {
        // After the base handling, an integer "width" entry resizes posSetRoot horizontally; its
        // vertical position is left to CheckModalPosition.
        base.DisplaySetting(data);
        // ウィンドウサイズ設定
        if (null != posSetRoot && data.ContainsKey("width"))
        {
            var width = (int)data["width"];
            var size = posSetRoot.sizeDelta;
            size.x = width;
            posSetRoot.sizeDelta = size;
        }

    }
    #endregion
    /// <summary>
    /// Sets the title and message for the pattern and works out the held count nowNum for the item
    /// type. It then passes that count and the cost to each section's display method; the
    /// "gasha_id" and "shop_item_id" entries in data drive the gasha point and jewel-shop sections.
    /// </summary>
    private void SetData(
        AppDefine.STONE_MODAL_PATTERN pattern,
        int consumeAll,
        int consumeFree,
        int consumeCharged,
        MstItemData mstItem,
        AppData data,
        int _getItemCount = 0)
    {
        currentPattern = pattern;
        itemData = mstItem;
        string consumeItemName = itemData.itemName;
        switch (pattern)
        {
            // Each pattern fills text-table entries with the item name and cost; patterns not
            // listed leave the title and message untouched, and GASHA sets only the message.
            case AppDefine.STONE_MODAL_PATTERN.OUTING:
                txtTitle.SetLabel(AppTextData.GetText("Apartment", 3038));
                txtMessage.SetLabel(AppTextData.GetText("Apartment", 3039, consumeItemName, consumeAll));
                break;
            case AppDefine.STONE_MODAL_PATTERN.GASHA:
                // For GASHA, a gained count of zero is shown and stored as 1.
                if (0 == _getItemCount)
                {
                    _getItemCount = 1;
                }

                // Paid-only jewels are shown under NAME_GAME_MONEY_CHARGE instead of the master
                // item name; the item label and the shortage text use the same substitution.
                if (itemData.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE)
                {
                    consumeItemName = AppDefine.NAME_GAME_MONEY_CHARGE;
                }

                txtMessage.SetLabel(string.Format(AppTextData.GetText("Gasha", 1001, consumeItemName, consumeAll, _getItemCount)));
                break;
            case AppDefine.STONE_MODAL_PATTERN.BOARD_PANEL:
                txtTitle.SetLabel(AppTextData.GetText("Talent", 1504));
                txtMessage.SetLabel(AppTextData.GetText("Talent", 1505, consumeItemName, consumeAll));
                break;
            case AppDefine.STONE_MODAL_PATTERN.LIVE_CHANGE_ITEM:
                txtTitle.SetLabel(AppTextData.GetText("Live", 1200));
                txtMessage.SetLabel(AppTextData.GetText("Live", 1201, consumeItemName, consumeAll));
                break;
            case AppDefine.STONE_MODAL_PATTERN.AP_REPAIR:
                txtTitle.SetLabel(AppTextData.GetText("Shop", 2040));
                txtMessage.SetLabel(AppTextData.GetText("Shop", 2041, consumeItemName, consumeAll, _getItemCount));
                break;
            // 【UI-365】ショップのタイトル等調整
            case AppDefine.STONE_MODAL_PATTERN.JEWEL_SHOP:
                // The pack name keeps its fixed default unless "shop_item_id" resolves to master
                // shop data, in which case that data's set name is used.
                string setName = "アイテムパック";
                if (null != data && data.ContainsKey("shop_item_id"))
                {
                    int shopId = (int)data["shop_item_id"];
                    // パック名はmasterデータを使用する
                    MstShopJewelData jewelShopData = Cache.mst.GetShopJewelData(shopId);
                    if (null != jewelShopData)
                    {
                        setName = jewelShopData.setName;
                    }
                }
                txtTitle.SetLabel(AppTextData.GetText("Shop", 2080));
                if (itemData.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE)
                {
                    consumeItemName = AppDefine.NAME_GAME_MONEY_CHARGE;
                }
                txtMessage.SetLabel(AppTextData.GetText("Shop", 2081, consumeItemName, consumeAll, setName));
                break;
        }

        // Must be stored before DisplayApInfo and DisplayGetGashaPoint run, because both read this
        // field rather than the parameter.
        this.getItemCount = _getItemCount;

        // Stays 0 when the user holds none of a ticket or consumable, so any positive cost
        // produces a negative remainder and the purchase case.
        int nowNum = 0;

        // 消費アイテムの種類でHave数を取得
        switch (mstItem.itemType)
        {
            case AppDefine.ITEM_TYPE.GAME_MONEY:
            case AppDefine.ITEM_TYPE.GAME_MONEY_FREE:
                // Both jewel types compare against the total stone count, while paid-only jewels
                // compare against chargedStone alone.
                nowNum = Cache.user.param.stone;
                break;
            case AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE:
                nowNum = Cache.user.param.chargedStone;
                break;
            case AppDefine.ITEM_TYPE.LIMIT_GACHA_TICKET:
                UserItemDataBase limitedTicket = Cache.user.GetGachaCoupon(mstItem.itemId);
                if (null != limitedTicket)
                {
                    nowNum = limitedTicket.itemCount;
                }
                break;
            default:
                UserItemDataBase consumable = Cache.user.GetConsumableItem(mstItem.itemId);
                if (null != consumable)
                {
                    nowNum = consumable.itemCount;
                }
                break;
        }

        // ツキノジュエル使用時内訳の表示を行う
        bool isStone = mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY ||
                       mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_FREE;
        // The arguments pass the charged amount before the free amount, matching the parameter
        // order of DisplayStoneInfo.
        DisplayStoneInfo(isStone, consumeAll, consumeCharged, consumeFree, nowNum);

        // APのデータ表示
        DisplayApInfo(pattern, getItemCount, consumeAll, nowNum);

        // 購入時テキスト情報
        PurchaseOverCheck(LackComment, itemData.itemName, nowNum - consumeAll);

		// Gasha point data is kept only when the schedule's point data has isLimit set; otherwise
		// it is null, which disables the point views.
		MstGashaPointData pointData = null;

		// 獲得ポイント演出関連
		if (null != data)
		{
			if (data.ContainsKey("gasha_id"))
			{
				int gashaId = (int)data["gasha_id"];
				var schedule = Cache.mst.GetGashaSchedule (gashaId);
				if (null != schedule) {
					pointData = Cache.mst.GetGashaPointData (schedule.gashaPointId);
					if (null != pointData && !pointData.isLimit) {
						pointData = null;
					}
				}
			}
		}

		DisplayGetGashaPoint(pointData);

        // ジュエルショップの購入情報
        MstShopJewelData jewelShopData2 = null;
        if (null != data)
        {
            if (data.ContainsKey("shop_item_id"))
            {
                int shopId = (int)data["shop_item_id"];
                jewelShopData2 = Cache.mst.GetShopJewelData(shopId);
            }
        }
        DisplayJewelShopInfo(jewelShopData2);
    }

    /// <summary>
    /// Sets the item icon, the name and the before and after counts. For jewels, the paid and free
    /// rows each subtract their own part: with 40 paid and 100 free held and a free/charge split of
    /// 30/20, they read 40 to 20 and 100 to 70.
    /// </summary>
    private void DisplayStoneInfo(
        bool displayBreakDown,
        int consumeAll,
        int consumeCharged,
        int consumeFree,
        int nowNum)
    {
        int afterNum = nowNum - consumeAll;

        if (null != itemView)
        {
            itemView.InitItemData(itemData, null, null);
        }

        // アイテム名表示
        if (null != textItemName)
        {
            string dispName = itemData.itemName;

            if (itemData.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE)
            {
                dispName = AppDefine.NAME_GAME_MONEY_CHARGE;
            }

            textItemName.SetLabel(dispName);
        }

        // 数値等
        txtBefore.SetLabel(nowNum);
        txtAfter.SetLabel(afterNum);

        // 購入可能な場合の表示
        if (0 > afterNum)
        {
            isPurchase = true;
            txtAfter.gameObject.SetActive(false);
            gmoArrow.SetActive(false);
        }

        // 【UI-141】ジュエルのみ内訳表示する
        gmoBreakDown.SafeActive(displayBreakDown && (0 < consumeAll));
        if (displayBreakDown)
        {
            // 有償
            txtChargedBefore.SetLabel(Cache.user.param.chargedStone);
            txtChargedAfter.SetLabel(Cache.user.param.chargedStone - consumeCharged);
            // 無償
            txtFreeBefore.SetLabel(Cache.user.param.freeStone);
            txtFreeAfter.SetLabel(Cache.user.param.freeStone - consumeFree);
        }
    }

    #region AP回復
    /// <summary>
    /// アイテム情報表示
    /// </summary>
    private void DisplayApInfo(AppDefine.STONE_MODAL_PATTERN pattern, int getItemCount, int consumeAll, int nowNum)
    {
        // APの回復以外は非表示
        if (AppDefine.STONE_MODAL_PATTERN.AP_REPAIR != pattern)
        {
            gmoApRepair.SafeActive(false);
            gmoRemoveApRepair.SafeActive(true);
        }
        else
        {
            // Under AP_REPAIR the alternate object is hidden when the held count covers the cost.
            // AP above the maximum is written as the maximum plus the overflow: with max 100,
            // current 120 and 50 gained, the before label reads 100(+20) and the after label reads
            // 100(+70).
            gmoApRepair.SafeActive(true);
            bool isRemove = consumeAll <= nowNum;
            gmoRemoveApRepair.SafeActive(!isRemove);
            if (Cache.user.param.nowActionPt > Cache.user.param.actionPtMax)
            {
                txtApBefore.SetLabel(string.Format("{0}(+{1})", Cache.user.param.actionPtMax, Cache.user.param.nowActionPt - Cache.user.param.actionPtMax));
            }
            else
            {
                txtApBefore.SetLabel(Cache.user.param.nowActionPt);
            }

            // 回復後の値
            int afterValue = Cache.user.param.nowActionPt + getItemCount;

            // 200%に上限したのでそれを反映
            string text = string.Format("{0}", afterValue > Cache.user.param.actionPtMax ? Cache.user.param.actionPtMax : afterValue);

            bool isOver = afterValue > Cache.user.param.actionPtMax;

            if (isOver)
            {
                text += string.Format("(+{0})", afterValue - Cache.user.param.actionPtMax);
            }

            txtApAfter.SetLabel(text);

            // Falls back to a fixed note when the text table returns an empty string;
            // PurchaseOverCheck uses the same entry and the same fallback for jewels.
            string message = string.Format(AppTextData.GetText("Gasha", 1005));

            if (string.IsNullOrEmpty(message))
            {
                message = "※ツキノジュエルは無償から優先的に消費されます";
            }
            LackCommentAp.SetLabel(message);
        }
    }
	#endregion

	/// <summary>
	/// ガシャポイント獲得演出
	/// </summary>
	/// <param name="pointData">ガシャポイント情報</param>
	private void DisplayGetGashaPoint(MstGashaPointData pointData)
	{
		// Both item views show the current point total, and the count label adds the gained
		// amount: 10 points with a gain of 1 shows 11. A missing user point record counts as 0.
		if (null == getGashaBonusView || null == haveGashaBonusItemView) {
			return;
		}

		// 表示するものがない
		if (null == pointData) {
			getGashaBonusView.Disable();
			haveGashaBonusItemView.Disable();
		} else {
			getGashaBonusView.Enable();
			haveGashaBonusItemView.Enable();

			// 現在ガシャポイント
			var poinItemdData = Cache.user.GetGashaPointData(pointData.gashaPointId);
			int currentPoint = poinItemdData != null ? poinItemdData.point : 0;
	
			// 獲得数間
			getGashaBonusView.InitItemData(pointData.mstItemData, currentPoint, null, null);
			getGashaBonusCount.SetLabel(currentPoint+getItemCount);

			// 所持アイテム数
			haveGashaBonusItemView.InitItemData(pointData.mstItemData, currentPoint, null, null);
		}
	}

	/// <summary>
	/// ジュエルショップ情報表示
	/// </summary>
	private void DisplayJewelShopInfo(MstShopJewelData jewelShopData)
	{
		// Adds one JewelShopConsumptionView per reward under trnItemPackListRoot. Each view is
		// filled in its own load callback with the reward's master item and amount.
		if (null == getItemPackVeiw)
		{
			return;
		}

		if (null != jewelShopData)
		{
			getItemPackVeiw.Enable();
			getItemPackVeiw.InitData(jewelShopData);

			if (null != trnItemPackListRoot)
			{
				foreach (var reward in jewelShopData.getItemList)
				{
					PrefabBehaviour.Load<RewardListBaseDataView>("Prefabs/Shop/Parts/JewelShopConsumptionView", trnItemPackListRoot,
						(_view) =>
						{
							_view.InitDataView(Cache.mst.GetItemData(reward.rewardId), reward.rewardValue, true);
							_view.ViewWillApper();
						});
				}
			}
		}
		else
		{
			getItemPackVeiw.Disable();
		}
	}

	#region ModalController
	/// <summary>
	/// In the purchase case the decide label becomes the item name plus a purchase suffix. The
	/// position check is deferred two frames through the modal manager, so CheckModalPosition
	/// measures the height after that wait rather than during this call.
	/// </summary>
	protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        // 購入項目時の表記を変更する
        if (isPurchase)
		{
            decideButton.txtName.SetLabel(itemData.itemName + "購入");
        }

        ContentsBehaviour<ModalMonoManager>.Instance.CallbackWaitForFrame(CheckModalPosition, 2);
    }

    /// <summary>
    /// Moves posSetRoot down by however much trnTargetSize exceeds maxHeight, but not below
    /// minPosition. With maxHeight 300 and minPosition -60, a height of 250 gives 0, 340 gives -40
    /// and 400 gives -60.
    /// </summary>
    void CheckModalPosition()
    {
        if (null != posSetRoot && null != trnTargetSize)
        {
            var height = trnTargetSize.rect.height;
            AppDebug.Log("rect:" + trnTargetSize.rect + ". size:" + trnTargetSize.sizeDelta, "Develop");
            float pos = 0f;
            if (height > maxHeight)
            {
                pos = maxHeight - height;
            }

            if (pos <= minPosition)
            {
                pos = minPosition;
            }

            posSetRoot.SetAnchorPositionY(pos);
        }
    }

    /// <summary>
    /// Stores the caller's action in decideAction and points the button at OnDecideButton so the
    /// purchase case can replace it; a null option goes straight to the base.
    /// </summary>
    public override void SetDecideButton(BtnOption option)
    {
        if (null != option)
        {
            decideAction = option.action;
            option.action = OnDecideButton;
        }
        base.SetDecideButton(option);
    }

    public override void SetCancelButton(BtnOption option)
    {
        if (null != option)
        {
            cancelAction = option.action;
            option.action = OnCancelButton;
        }
        base.SetCancelButton(option);
    }

    /// <summary>
    /// In the purchase case it first closes through OnCancelButton, which hands the caller's cancel
    /// action to HideModal. It then chains InitPurchaseInfo, CheckItemConsume and ShowPurchaseMenu
    /// through callbacks. Otherwise HideModal receives the caller's decide action.
    /// </summary>
    public override void OnDecideButton()
    {
        if (isPurchase)
		{
            OnCancelButton();
            PurchaseManager.instance.InitPurchaseInfo(EndPurchaseInit);
        }
        else
        {
            HideModal(decideAction);
        }
    }

    void EndPurchaseInit()
    {
        PurchaseManager.instance.CheckItemConsume(ShowPurchaseMenu, false);
    }

    void ShowPurchaseMenu()
    {
        PurchaseManager.instance.ShowPurchaseMenu(null);
    }

    public override void OnCancelButton()
    {
        HideModal(cancelAction);
    }

    /// <summary>
    /// A negative remainder shows the shortage as its absolute value, so -20 shows 20. Otherwise
    /// jewels get the consumption-order note and paid-only jewels get the paid-only note, each with
    /// a fixed fallback when the text table is empty; other item types clear the text.
    /// </summary>
    private void PurchaseOverCheck(Text targetText, string itemName, int afterNum)
    {
        // 対象箇所が指定されていない場合は何もしない
        if (null == targetText)
        {
            return;
        }
        string text;

        if (afterNum < 0)
        {
            if (itemData.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE)
            {
                itemName = AppDefine.NAME_GAME_MONEY_CHARGE;
            }
            text = string.Format(AppTextData.GetText("Gasha", 1003, itemName, Mathf.Abs(afterNum)));
            targetText.SetLabel(text);
        }
        else
        {
            text = string.Empty;

            switch (itemData.itemType)
            {
                case AppDefine.ITEM_TYPE.GAME_MONEY:
                case AppDefine.ITEM_TYPE.GAME_MONEY_FREE:
                    text = string.Format(AppTextData.GetText("Gasha", 1005));
                    if (string.IsNullOrEmpty(text))
                    {
                        text = "※ツキノジュエルは無償から優先的に消費されます";
                    }
                    break;
                case AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE:
                    text = string.Format(AppTextData.GetText("Gasha", 1006));
                    if (string.IsNullOrEmpty(text))
                    {
                        text = "※有償ツキノジュエルのみ消費されます";
                    }
                    break;
            }
            targetText.SetLabel(text);
        }
    }
    #endregion
}
