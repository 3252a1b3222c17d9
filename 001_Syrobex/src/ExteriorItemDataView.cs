/*
 * List entry for one exterior item. Init loads the item master, icon and name and sets the
 * selection state, and a tap passes the view itself to the callback given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Apartment内装部分パーツクラス
/// </summary>
public class ExteriorItemDataView : SelectListItemView
{
    /// <summary>
    /// Shows the item name.
    /// </summary>
    [SerializeField]
    [DisplayName("個数")]
    private Text nameText;

    [SerializeField]
    [DisplayName("アイコン")]
    private GameImageView iconImage;

    /// <summary>
    /// タップ時アクション
    /// </summary>
    private Action<ExteriorItemDataView> tapAction;

    /// <summary>
    /// マスターデータ
    /// </summary>
    private MstItemData masterData;

    /// <summary>
    /// ユニークなIDを返す
    /// </summary>
    public int ResourceId
    {
        get
        {
            // 0 until Init has been given data, because masterData is set only then.
            return masterData != null ? this.masterData.resourceId : 0;
        }
    }

    public void Init(UserItemDataBase data, bool selected, Action<ExteriorItemDataView> _tapAction = null)
    {
        if (data != null)
        {
            this.masterData = Cache.mst.GetItemData(data.itemId);

            if (null != this.iconImage)
            {
                this.iconImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.EXTERIOR_ITEM, this.masterData.resourceId);
            }
            
            // 名前
            this.nameText.SetLabel(this.masterData.itemName);
        }

        // 選択
        this.Selected(selected);
        
        // タップアクションイベント
        this.tapAction = _tapAction;
    }

    /// <summary>
    /// Does nothing when Init was given no tap action.
    /// </summary>
    public override void OnClickButton()
    {
        // タップ時独自処理呼び出し
        if (this.tapAction != null)
        {
            this.tapAction(this);
        }
    }
}
