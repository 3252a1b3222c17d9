/*
 * Lets the player choose how many times to exchange a held payment item for a jewel shop set, then
 * hands the choice back through callbacks. Init reads the set's master data and takes the user's
 * payment item from the cache. It fills the labels, works out the largest allowed exchange count
 * and sets up the slider and the two step buttons. The slider, the buttons and UpdateDisplay all
 * read and write exchangeCount, and UpdateDisplay re-derives the after-exchange labels from it.
 * Init must run before any interaction, because UpdateDisplay and the callbacks read the fields it
 * sets.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ツキジュエル交換モーダルクラス
/// </summary>
public class ContinuePointItemExchangeModalController : ModalController
{
    //アイテムicon画像
    [SerializeField, DisplayName("アイテムicon画像")]
    private ItemDataView ItemIcon;
    //必要アイテムicon画像
    [SerializeField, DisplayName("必要アイテムicon画像")]
    private ItemDataView needItemIcon;
    //必要アイテム所持icon画像
    [SerializeField, DisplayName("必要アイテム所持icon画像")]
    private ItemDataView haveItemIcon;
    //アイテム所持数
    [SerializeField, DisplayName("アイテム所持数")]
    private Text txtHavingItemNum;
    //必要アイテム数
    [SerializeField, DisplayName("必要アイテム数")]
    private Text txtNeedItemNum;
    //アイテム消費前の所持数
    [SerializeField, DisplayName("アイテム消費前の所持数")]
    private Text txtBeforeItemNum;
    //アイテム消費後の所持数
    [SerializeField, DisplayName("アイテム消費後の所持数")]
    private Text txtAfterItemNum;
    //交換前個数
    [SerializeField, DisplayName("交換前個数")]
    private Text txtBeforeExchangeItemNum;
    //交換個数
    [SerializeField, DisplayName("交換個数")]
    private Text txtAfterExchangeItemNum;
    //アイテム個数
    [SerializeField, DisplayName("アイテム個数")]
    private Text txtShopItemNum;
    //最大ボタン
    [SerializeField, DisplayName("最大ボタン")]
    private ButtonComponent maxButton;
    //最小ボタン
    [SerializeField, DisplayName("最小ボタン")]
    private ButtonComponent minButton;
    //最大交換数
    [SerializeField, DisplayName("最大交換数")]
    private Text txtMaxExchangeItemNum;
    //ゲージ
    [SerializeField, DisplayName("ゲージ")]
    private Slider slider;
    //トップテキスト
    [SerializeField, DisplayName("トップテキスト")]
    private Text txtTop;

    //ユーザー所持ツキジュエル
    private UserItemDataBase userContinuePoint;
    //ジュエルマスターデータ
    private MstShopJewelData mstShopJewelData;
    //交換バックアクション
    private System.Action<MstShopJewelData, int> exchangeAction;
    //リロードアクション
    private System.Action reloadAction;
    //交換数
    private int exchangeCount = 1;

    /// <summary>
    /// コンティニューポイント交換用モーダルの初期化
    /// </summary>
    /// <param name="userContinuePointData"></param>
    /// <param name="_exchangeAction"></param>
    /// <param name="_reloadAction"></param>
    public void Init(UserContinuePointShopData userContinuePointData, System.Action<MstShopJewelData, int> _exchangeAction = null, System.Action _reloadAction = null)
    {
        // The set's paymentItemId picks which consumable the user pays with. Every held-count
        // label and the maximum count below are based on that item.
        mstShopJewelData = userContinuePointData.mstJewel;
        userContinuePoint = Cache.user.GetConsumableItem(userContinuePointData.mstJewel.paymentItemId);
        // Both callbacks are optional. If one is null, decide or cancel still runs the base modal
        // handling and simply skips it.
        exchangeAction = _exchangeAction;
        reloadAction = _reloadAction;

        if (slider != null)
        {
            // Every slider change goes through OnValueChange. This includes the value Init assigns
            // below and the values the step buttons assign, so the labels follow the slider
            // whichever way it moves.
            slider.onValueChanged.AddListener(OnValueChange);
        }

        // テキストセット
        //アイテム名
        txtTop.SetLabel(AppTextData.GetText("Shop", 4002, userContinuePoint.itemData.itemName));
        //アイテム画像
        ItemIcon.InitItemData(userContinuePointData.mstItemData);
        //アイテム個数
        txtShopItemNum.SetLabel(mstShopJewelData.getItemList[0].rewardValue);
        //司令塔の所持数
        txtHavingItemNum.SetLabel(userContinuePointData.itemCount);
        //ツキジュエルの必要数
        txtNeedItemNum.SetLabel(userContinuePointData.mstJewel.paymentItemNum);
        //現在の所持数
        txtBeforeItemNum.SetLabel(userContinuePoint.itemCount);
        //使用後の所持数
        txtAfterItemNum.SetLabel(CalcContinuePoint(userContinuePoint.itemCount, userContinuePointData.mstJewel.paymentItemNum, this.exchangeCount));
        //交換前
        txtBeforeExchangeItemNum.SetLabel(0);
        //交換後
        txtAfterExchangeItemNum.SetLabel(exchangeCount);

        // Both icons show the payment item, not the jewel set item, which was shown by ItemIcon
        // above.
        needItemIcon.InitItemData(userContinuePoint.itemData);
        haveItemIcon.InitItemData(userContinuePoint.itemData);

        //交換最大数
        int maxNum = GetMaxExchangeNum(userContinuePointData, userContinuePoint.itemCount);
        // maxNum is the smallest of what the user can afford, the item's holding cap and the
        // remaining purchase limit. GetMaxExchangeNum explains how each is found.
        txtMaxExchangeItemNum.SetLabel(maxNum);

        //スライダーの設定し直し
        if (maxNum == 1)
        {
            // With only one exchange possible, the slider is pinned full at 1 on a 0–1 range and
            // disabled. Both step-button guards then fail, so exchangeCount stays 1.
            slider.minValue = 0;
            slider.maxValue = 1;
            slider.value = 1;
            slider.enabled = false;
        }
        else
        {
            // In this case the range starts at 1, so the slider can never choose zero exchanges.
            // The value starts at the current exchangeCount, which is 1 on a fresh modal.
            slider.minValue = 1;
            slider.maxValue = maxNum;
            slider.value = exchangeCount;
            slider.enabled = true;
        }

        // Despite the names, these buttons step the count by one, up and down. They do not jump to
        // the limits.
        maxButton.SetBtnInit(OnMaxButton);
        minButton.SetBtnInit(OnMinButton);
    }

    /// <summary>
    /// 交換後の所持数を求める
    /// </summary>
    /// <param name="nowItemNum"></param>
    /// <param name="needItemNum"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    private int CalcContinuePoint(int nowItemNum, int needItemNum, int count)
    {
        // Gives the held count left after count exchanges. For example, holding 50 with a cost of
        // 10 and a count of 3 gives 50 - 30 = 20. Nothing clamps the result, so it goes negative
        // if count is more than the user can afford.
        return nowItemNum - (needItemNum * count);
    }

    /// <summary>
    /// 得るツキジュエルの上限を求める
    /// </summary>
    /// <param name="userContinuePointData"></param>
    /// <param name="userContinuePointNum"></param>
    /// <returns></returns>
    private int GetMaxExchangeNum(UserContinuePointShopData userContinuePointData, int userContinuePointNum)
    {
        // nMaster is the item's maximum holdable count and caps the affordable count.
        int nMaster = userContinuePointData.mstItemData.itemMaxHavingCount;
        // A buyLimitCnt of 0 means the set has no purchase limit. Otherwise nMax is the number of
        // purchases left; for example, a limit of 5 with 2 bought gives 3.
        int nMax = userContinuePointData.mstJewel.buyLimitCnt != 0 ? userContinuePointData.mstJewel.buyLimitCnt - userContinuePointData.buyCnt : 0;
        // Integer division gives the number of whole exchanges the user can afford, so
        // paymentItemNum must be nonzero or this throws. For example, 35 held at 10 each gives 3.
        int nOwn = userContinuePointNum / userContinuePointData.mstJewel.paymentItemNum;

        // Worked through with the numbers above: nOwn 3 stays below a holding cap of 99, and nMax
        // 3 is not below nOwn, so 3 is returned. When nMax is 0 or less, including when bought
        // equals the limit, the result comes from nOwn alone.
        if (nOwn > nMaster)
            nOwn = nMaster;

        //最大購入数が存在しない場合は、自分の所持品から計算
        if (nMax <= 0)
            return nOwn;

        //最大交換数より、自分の所持品が少ない場合は、自分の所持品から計算
        return (nOwn < nMax) ? nOwn : nMax;
    }

    //スライダーで交換数の変更
    private void OnValueChange(float value)
    {
        // The float slider value is truncated toward zero, so 2.7 becomes 2.
        exchangeCount = (int)value;
        UpdateDisplay();
    }

    //ラベルの情報更新
    private void UpdateDisplay()
    {
        //交換数
        txtBeforeExchangeItemNum.SetLabel(exchangeCount - 1);
        // The before label shows one less than the chosen count. Init shows 0 for the starting
        // count of 1, so the two paths agree.
        txtAfterExchangeItemNum.SetLabel(exchangeCount);
        //消費後の所持数
        txtAfterItemNum.SetLabel(CalcContinuePoint(userContinuePoint.itemCount, mstShopJewelData.paymentItemNum, exchangeCount));
    }

    /// <summary>
    /// 交換個数+1
    /// </summary>
    private void OnMaxButton()
    {
        // The count can rise only up to slider.maxValue. Assigning slider.value fires
        // OnValueChange, which sets the same count and refreshes the labels before the explicit
        // refresh here.
        if (slider.maxValue > exchangeCount)
        {
            exchangeCount += 1;
            slider.value = exchangeCount;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// 交換個数ー1
    /// </summary>
    private void OnMinButton()
    {
        // The count never drops below 1, which matches the slider's minimum of 1 when more than
        // one exchange is possible.
        if (1 < exchangeCount)
        {
            exchangeCount -= 1;
            slider.value = exchangeCount;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// 交換
    /// </summary>
    public override void OnDecideButton()
    {
        // The base decide handling runs first. Then the set and the chosen count go to the caller,
        // which performs the actual exchange.
        base.OnDecideButton();
        if (exchangeAction != null) exchangeAction(mstShopJewelData, exchangeCount);
    }

    //閉じる
    public override void OnCancelButton()
    {
        base.OnCancelButton();

        // Only cancelling asks the caller to reload. Deciding leaves any refresh to
        // exchangeAction.
        if (reloadAction != null)
        {
            reloadAction();
        }
    }
}
