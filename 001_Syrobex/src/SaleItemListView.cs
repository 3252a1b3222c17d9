/*
 * Draws one row of the conversion list: the item icon, name, owned count, chosen count and points,
 * with an on or off look depending on whether a count is chosen. InitDataView keeps the
 * SaleItemData and the tap callback and fills the labels from the item. ViewUpdate then overwrites
 * the count and point labels with the chosen values. The use button forwards taps to the callback
 * and takes raycasts only when the user owns at least one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SaleItemListView : PrefabBehaviour
{
    /// <summary>
    /// 選択時.
    /// </summary>
    [SerializeField,DisplayName("選択時")]
    private GameObject gmoOn;
    /// <summary>
    /// 未選択時.
    /// </summary>
    [SerializeField,DisplayName("未選択時")]
    private GameObject gmoOff;

    /// <summary>
    /// アイテムアイコン.
    /// </summary>
    [SerializeField, DisplayName("アイテムアイコン")]
    private GameImageView imgItemIcon;

    /// <summary>
    /// アイテム名.
    /// </summary>
    [SerializeField, DisplayName("アイテム名")]
    private Text txtItemName;

    /// <summary>
    /// 所持数.
    /// </summary>
    [SerializeField, DisplayName("所持数")]
    private Text txtItemNum;

    /// <summary>
    /// 変換数.
    /// </summary>
    [SerializeField, DisplayName("変換数")]
    private Text saleNumText;
    /// <summary>
    /// 変換ポイント.
    /// </summary>
    [SerializeField, DisplayName("変換ポイント")]
    private Text pointText;

    /// <summary>
    /// 使用ボタン.
    /// </summary>
    [SerializeField, DisplayName("使用ボタン")]
    private ButtonComponent btnUse;

    /// <summary>
    /// 交換数量.
    /// </summary>
    public SaleItemData itemData{ get; private set; }

    /// <summary>
    /// 使用ボタンの反応.
    /// </summary>
    private Action useAction = null;

    private void Awake()
    {
        // The button is wired once, while the callback it calls is replaced on each InitDataView.
        btnUse.SetBtnInit(OnUseItem);
    }

    public void InitDataView(SaleItemData itemData, Action callback=null)
    {
        this.itemData = itemData;
        this.useAction = callback;
        // The owned count and the current points fill the labels first; ViewUpdate then replaces
        // the count label with the chosen count.
        SetData(itemData.item.itemData,itemData.item.itemCount,itemData.point);

        ViewUpdate();
    }

    public void SetData(MstItemData itemData, int count, int point)
    {
        txtItemNum.SetLabel(count);
        if (null != btnUse)
        {
            // With 0 owned, the button ignores raycasts.
            btnUse.SetRaycastTarget((0 < count));
        }

        // The icon and name keep their previous content when no master item is given.
        if( null != itemData )
        {
            imgItemIcon.LoadImageName(itemData.imageName);

            txtItemName.SetLabel(itemData.itemName);
        }
        saleNumText.SetLabel(count);
        pointText.SetLabel(point);
    }

    /// <summary>
    /// 表示内容更新.
    /// </summary>
    public override void ViewUpdate()
    {
        // Does nothing until InitDataView has set the data.
        if( null == itemData ) return;
        saleNumText.SetLabel(itemData.count);
        pointText.SetLabel(itemData.point);
        // The selected look is shown when the count is above zero and the unselected look when it
        // is exactly zero.
        gmoOn.SafeActive(itemData.count > 0);
        gmoOff.SafeActive(itemData.count == 0);
    }

    /// <summary>
    /// 使用ボタンの反応.
    /// </summary>
    private void OnUseItem()
    {
        // A tap is ignored when no callback was given.
        if (this.useAction != null)
        {
            this.useAction();
        }
    }
}
