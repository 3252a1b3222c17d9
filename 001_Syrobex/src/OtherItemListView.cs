/*
 * Renders one row of an item list: icon, name, description, owned count and, for some item types,
 * a use button and an AP cost. InitDataView first disables the button and hides the cost and
 * expiry parts, so a reused row starts from a known state. It then reads the master item record
 * and picks the count source and button by item type. The schedule overload runs that setup, then
 * adds an expiry label and moves the description. Taps reach either the life-recover modal, which
 * gets SetApUseLayout to refresh the row, or the callback kept in useAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherItemListView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("アイテムアイコン")]
    private GameImageView imgItemIcon = null;

    [SerializeField]
    [DisplayName("アイテム名")]
    private Text txtItemName = null;

    [SerializeField]
    [DisplayName("アイテム説明")]
    private Text descText = null;

    [SerializeField]
    private TextAnchor descAnchorDefault = TextAnchor.LowerLeft;

    [SerializeField]
    private TextAnchor descAnchorWithExpiration = TextAnchor.MiddleLeft;

    [SerializeField]
    [DisplayName("アイテム数")]
    private Text txtItemNum = null;

    [SerializeField]
    [DisplayName("使用ボタン")]
    private ButtonComponent btnUse = null;

    [SerializeField]
    [DisplayName("APコスト")]
    private GameObject gmoCost = null;

    [SerializeField]
    [DisplayName("APコスト値")]
    private Text costText = null;

    [SerializeField]
    [DisplayName("使用期限")]
    private Text txtExpirationDate = null;

    private UserItemDataBase itemData = null;
    private System.Action<OtherItemListView> useAction = null;

    /// <summary>
    /// Returns 0 before InitDataView has stored any item.
    /// </summary>
    public int itemId { get { return this.itemData != null ? this.itemData.itemId : 0; } }

    public void InitDataView(UserItemDataBase itemData, System.Action<OtherItemListView> callback = null)
    {
        this.itemData = itemData;
        if (null != this.btnUse)
            this.btnUse.Disable();

        this.gmoCost.SafeActive(false);
        this.txtExpirationDate.gameObject.SafeActive(false);

        // When the item has no master record, the else branch shows the user data count with a use
        // button instead.
        var masterData = this.itemData.itemData as MstItemData;
        if (masterData != null)
        {
            this.imgItemIcon.LoadImageName(masterData.imageName);
            this.txtItemName.SetLabel(masterData.itemName);
            this.descText.SetLabel(masterData.description);
            if (this.descText != null)
            {
                this.descText.alignment = this.descAnchorDefault;
            }

            switch (masterData.itemType)
            {
                // Growth items read their count from the cached user growth data and show 0 when
                // the user holds none.
                case AppDefine.ITEM_TYPE.GROW_ITEM:
                    // 育成素材のみは所持数が指定のItem以外は全て0で表示
                    var growItem = Cache.user.GetGrowthItem(masterData.itemId);
                    this.txtItemNum.SetLabel(growItem != null ? growItem.itemCount : 0);
                    break;

                // The count is shown only through SetApUseLayout; if the user has no consumable
                // record, the button stays disabled and the count label is not set.
                case AppDefine.ITEM_TYPE.LIFE_RECOVER:
                    this.btnUse.BtnInit(this.OnLifeRecover);
                    this.SetApUseLayout();
                    break;

                case AppDefine.ITEM_TYPE.MUSIC_RELEASE_ITEM:
                case AppDefine.ITEM_TYPE.RECYCLING_ITEM:
                    this.txtItemNum.SetLabel(itemData.itemCount);
                    break;

                case AppDefine.ITEM_TYPE.CCN_ITEM:
                    var consumItem = Cache.user.GetUserCommunicationItem(masterData.itemId);
                    this.txtItemNum.SetLabel(consumItem != null ? consumItem.itemCount : 0);
                    break;

                // The button is enabled but shows as active only with at least one item; the cost
                // line reads × followed by the cached dice AP value.
                case AppDefine.ITEM_TYPE.SUGOROKU_ITEM:
                    this.btnUse.BtnInit(this.OnUseItem);
                    this.btnUse.Enable();
                    this.btnUse.State = 0 < itemData.itemCount;
                    this.txtItemNum.SetLabel(itemData.itemCount);
                    this.gmoCost.SafeActive(true);
                    this.costText.SetLabel("×" + Cache.mst.diceAp);
                    break;

                default:
                    this.txtItemNum.SetLabel(itemData.itemCount);
                    break;
            }
        }
        else
        {
            // MasterDataが見つけられない場合はユーザーデータで情報の取得・表示を行う
            this.btnUse.BtnInit(this.OnUseItem);
            this.btnUse.Enable();
            this.btnUse.State = 0 < itemData.itemCount;
            this.txtItemNum.SetLabel(itemData.itemCount);
        }

        // Stored after the buttons are wired, but only taps read it, so it is in place before any
        // handler can run.
        this.useAction = callback;
    }

    public void InitDataView(UserScheduleItemData itemData, System.Action<OtherItemListView> callback = null)
    {
        this.InitDataView((UserItemDataBase)itemData, callback);

        this.txtExpirationDate.gameObject.SafeActive(true);
        // The expiry uses the invariant culture with a fixed year/month/day hour:minute pattern,
        // so its form does not depend on the device culture.
        this.txtExpirationDate.SetLabel(string.Format("使用期限：{0}まで", itemData.validTo.ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture)));
        if (this.descText != null)
        {
            // Overrides the default anchor set by the base call, which must run first.
            this.descText.alignment = this.descAnchorWithExpiration;
        }
    }

    private void OnLifeRecover()
    {
        // Passes SetApUseLayout as the callback, so the modal can refresh the count and button
        // state.
        LifeRecoverManager.instance.ShowSelectNumberModal(this.itemData, this.SetApUseLayout);
    }

    private void SetApUseLayout()
    {
        var userData = Cache.user.GetConsumableItem(this.itemData.itemId);
        if (userData != null)
        {
            this.btnUse.Enable();
            this.btnUse.State = 0 < userData.itemCount;
            this.txtItemNum.SetLabel(userData.itemCount);
        }
    }

    /// <summary>
    /// Wired only for sugoroku items and items without a master record; does nothing when no
    /// callback was given.
    /// </summary>
    private void OnUseItem()
    {
        if (this.useAction != null)
        {
            this.useAction(this);
        }
    }
}
