/*
 * Lets the user choose how many of one furniture item to exchange, paying with the cached
 * consumable item held in userRecyclePoint; the choice is made with a slider and step buttons.
 * Init reads the held counts from the user cache and works out the largest allowed count. It then
 * sets up the slider for zero, exactly one, or several possible exchanges. Slider moves and button
 * presses all go through exchangeCount and UpdateDisplay. Deciding hands the item and count to the
 * exchange callback, while cancelling, or deciding with a count of zero, calls the reload
 * callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class StudioFurnitureExchangeModalConroller : ModalController
{
    #region インスペクター

    [SerializeField]
    [DisplayName("アイテムicon画像")]
    private ItemDataView ItemIcon;

    [SerializeField]
    [DisplayName("アイテム所持数")]
    private Text txtHavingItemNum;

    [SerializeField]
    [DisplayName("必要アイテム数")]
    private Text txtNeedItemNum;

    [SerializeField]
    [DisplayName("アイテム消費前の所持数")]
    private Text txtBeforeItemNum;

    [SerializeField]
    [DisplayName("アイテム消費後の所持数")]
    private Text txtAfterItemNum;

    [SerializeField]
    [DisplayName("交換個数")]
    private Text txtExchangeItemNum;

    [SerializeField]
    [DisplayName("最大ボタン")]
    private ButtonComponent maxButton;

    [SerializeField]
    [DisplayName("最小ボタン")]
    private ButtonComponent minButton;

    [SerializeField]
    [DisplayName("最大交換数")]
    private Text txtMaxExchangeItemNum;

    [SerializeField]
    [DisplayName("ゲージ")]
    private Slider slider;

    [SerializeField]
    [DisplayName("トップテキスト")]
    private Text txtTop;

    #endregion
    UserItemDataBase userRecyclePoint;
    private MstShopRecycleData mstRecycleItemData;

    private Action<MstShopRecycleData, int> exChangeAction;
    private Action reloadAction;

    /// <summary>
    /// Starts at 1; Init relies on this start value for its first labels and for the slider's
    /// starting position.
    /// </summary>
    private int exchangeCount = 1;

    public void Init(MstShopRecycleData recycleItemData, UserRecycleShopData userRecycleData, Action<MstShopRecycleData, int> _exchangeAction, Action _reloadAction)
    {
        this.mstRecycleItemData = recycleItemData; 
        this.userRecyclePoint = Cache.user.GetConsumableItem(601);
        var userFurniture = Cache.user.GetFurnitureItem(recycleItemData.itemId);
        // A furniture item the user does not own counts as zero held.
        var userFurnitureNum = userFurniture != null ? userFurniture.itemCount : 0;

        exChangeAction = _exchangeAction;
        reloadAction = _reloadAction;

        if (slider != null)
        {
            // The listener is added before the slider's range and value are set below, so those
            // assignments can already update exchangeCount through OnValueChange.
            slider.onValueChanged.AddListener(OnValueChange);
        }

        this.txtTop.SetLabel(AppTextData.GetText("Studio", 6));
        this.ItemIcon.InitItemData(recycleItemData.item, null, null);
        this.txtHavingItemNum.SetLabel(userFurnitureNum);
        this.txtNeedItemNum.SetLabel(recycleItemData.recyclePoint);
        this.txtBeforeItemNum.SetLabel(userRecyclePoint.itemCount);
        this.txtAfterItemNum.SetLabel(CalcRecyclePoint(userRecyclePoint.itemCount, recycleItemData.recyclePoint, exchangeCount));
        this.txtExchangeItemNum.SetLabel(exchangeCount);

        // Without a user record, one is built from the master data so that the remaining-exchange
        // limit can still be read.
        if (userRecycleData == null)
        {
            userRecycleData = new UserRecycleShopData(this.mstRecycleItemData);
        }

        int max = GetMaxExchangeNum(userRecycleData, userFurnitureNum, userRecyclePoint.itemCount);
        this.txtMaxExchangeItemNum.SetLabel(max);
        // With no possible exchange, the count drops to 0 and UpdateDisplay refreshes the labels
        // that were written above with a count of 1.
        if (max < 1)
        {
            this.exchangeCount = 0;
            slider.minValue = 0;
            slider.maxValue = 0;
            slider.value = 0;
            slider.enabled = false;
            UpdateDisplay();
        }
        else if (max == 1)
        {
            // With exactly one possible exchange, the slider is fixed at 1 and disabled, and
            // exchangeCount keeps its start value of 1.
            slider.minValue = 0;
            slider.maxValue = 1;
            slider.value = 1;
            slider.enabled = false;

        }
        else
        {
            // Otherwise the slider runs from 1 to max and starts at the current count.
            slider.minValue = 1;
            slider.maxValue = max;
            slider.value = this.exchangeCount;
            slider.enabled = true;
        }

        maxButton.SetBtnInit(OnMaxButton);
        minButton.SetBtnInit(OnMinButton);
    }

    private int CalcRecyclePoint(int nowItemNum, int needItemNum, int count)
    {
        // For example, 300 held, 100 needed and a count of 2 leave 300 - 100 * 2 = 100.
        return nowItemNum - needItemNum * count;
    }

    private int GetMaxExchangeNum(UserRecycleShopData userRecycleData, int userInteriorNum, int userRecyclePointNum)
    {
        // The result is the smallest of three limits: the remaining exchanges, the room left under
        // the item's holding cap, and how many times the held points cover the price, using
        // integer division. For example, 250 points at 100 each give 2, a remnant of 5 keeps 2,
        // and a cap of 10 with 9 owned lowers it to 1.
        int limitMax = userRecycleData.remnant;
        MstItemData mstItemData = Cache.mst.GetItemData(userRecycleData.mstData.itemId);
        int maxHavingItem = mstItemData.itemMaxHavingCount - userInteriorNum;
        int userMax = userRecyclePointNum / userRecycleData.mstData.recyclePoint;

        if (userMax > limitMax)
        {
            userMax = limitMax;
        }

        if (userMax > maxHavingItem)
        {
            userMax = maxHavingItem;
        }

        return userMax;
    }


    private void OnValueChange(float value)
    {
        // The slider's float value is truncated to an int.
        this.exchangeCount = (int)value;
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        this.txtExchangeItemNum.SetLabel(this.exchangeCount);
        this.txtAfterItemNum.SetLabel(CalcRecyclePoint(userRecyclePoint.itemCount, mstRecycleItemData.recyclePoint, this.exchangeCount));
    }

    private void OnMaxButton()
    {
        // Raises the count by one step, up to the slider's maximum; assigning slider.value also
        // reaches OnValueChange through the listener.
        if (slider.maxValue > this.exchangeCount)
        {
            exchangeCount++;
            slider.value = exchangeCount;
            UpdateDisplay();
        }
    }

    private void OnMinButton()
    {
        // Lowers the count by one step, never below 1.
        if (1 < this.exchangeCount)
        {
            exchangeCount--;
            slider.value = exchangeCount;
            UpdateDisplay();
        }
    }

    public override void OnDecideButton()
    {
        base.OnDecideButton();
        if (this.exchangeCount < 1)
        {
            // Nothing to exchange: back to the shop, as on cancel.
            reloadAction();
            return;
        }
        exChangeAction(this.mstRecycleItemData, this.exchangeCount);
    }

    public override void OnCancelButton()
    {
        // Cancelling only calls the reload callback, after the base cancel handling.
        base.OnCancelButton();
        reloadAction();
    }
}
