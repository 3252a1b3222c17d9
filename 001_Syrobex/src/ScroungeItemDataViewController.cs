/*
 * Shows one item category as four buttons, one per rarity from 1 to 4, each with the image of the
 * matching list entry. A tap on rarity n reports the list entry at index n-1 through the selection
 * callback stored at setup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ScroungeItemDataViewController : PrefabBehaviour
{
    /// <summary> アイテム総称テキスト </summary>
    [SerializeField, DisplayName("アイテム総称")]
    Text txtItemName;

    /// <summary> レア度1のアイテムボタン </summary>
    [SerializeField, DisplayName("レア度1アイテムボタン")]
    ButtonComponent btnRare1Item;

    /// <summary> レア度2のアイテムボタン </summary>
    [SerializeField, DisplayName("レア度2アイテムボタン")]
    ButtonComponent btnRare2Item;

    /// <summary> レア度3のアイテムボタン </summary>
    [SerializeField, DisplayName("レア度3アイテムボタン")]
    ButtonComponent btnRare3Item;

    /// <summary> レア度4のアイテムボタン </summary>
    [SerializeField, DisplayName("レア度4アイテムボタン")]
    ButtonComponent btnRare4Item;

    /// <summary> レア度1アイテムイメージ </summary>
    [SerializeField, DisplayName("レア度1アイテムイメージ")]
    GameImageView imgRare1Item;

    /// <summary> レア度2アイテムイメージ </summary>
    [SerializeField, DisplayName("レア度2アイテムイメージ")]
    GameImageView imgRare2Item;

    /// <summary> レア度3アイテムイメージ </summary>
    [SerializeField, DisplayName("レア度3アイテムイメージ")]
    GameImageView imgRare3Item;

    /// <summary> レア度4アイテムイメージ </summary>
    [SerializeField, DisplayName("レア度4アイテムイメージ")]
    GameImageView imgRare4Item;

    /// <summary> 報酬アイテムデータリスト </summary>
    List<MstGrowthItemData> mGrowthItemList;

    Action<MstGrowthItemData> SelectItemcallBack;

    public void InitDataView(List<MstGrowthItemData> growthItemDataList, Action<MstGrowthItemData> SelectItemcallBack)
    {
        mGrowthItemList = growthItemDataList;
        this.SelectItemcallBack = SelectItemcallBack;
        // An empty list sets nothing up. Otherwise entries 0 to 3 are read for the images, so a
        // non-empty list needs at least four entries, in the order of the rarity 1 to 4 buttons.
        if (mGrowthItemList.Count > 0)
        {
            // The category label is taken from the first entry.
            txtItemName.SetLabel(mGrowthItemList[0].categoryId);
            btnRare1Item.BtnInit(OnRare1Button);
            btnRare2Item.BtnInit(OnRare2Button);
            btnRare3Item.BtnInit(OnRare3Button);
            btnRare4Item.BtnInit(OnRare4Button);
            imgRare1Item.LoadImageName((mGrowthItemList[0].itemData.imageName));
            imgRare2Item.LoadImageName((mGrowthItemList[1].itemData.imageName));
            imgRare3Item.LoadImageName((mGrowthItemList[2].itemData.imageName));
            imgRare4Item.LoadImageName((mGrowthItemList[3].itemData.imageName));
        }
    }

    #region コールバック
    /// <summary> レア度1のアイテムボタンを押した時のレア度の設定</summary>
    void OnRare1Button()
    {
        OnItemButton(1);
    }

    /// <summary> レア度2のアイテムボタンを押した时のレア度の設定 </summary>
    void OnRare2Button()
    {
        OnItemButton(2);
    }

    /// <summary> レア度3のアイテムボタンを押した时のレア度の設定 </summary>
    void OnRare3Button()
    {
        OnItemButton(3);
    }

    /// <summary> レア度4のアイテムボタンを押した时のレア度の設定 </summary>
    void OnRare4Button()
    {
        OnItemButton(4);
    }

    /// <summary> アイテムボタンタップ時 </summary>
    void OnItemButton( int rare )
    {
        // Rarity maps to a zero-based index, e.g. rarity 3 reports mGrowthItemList[2]; with no
        // callback the tap does nothing.
        if( null != SelectItemcallBack )
            SelectItemcallBack(mGrowthItemList[rare-1]);
    }

    #endregion
}
