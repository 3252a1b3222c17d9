/*
 * Shows four rarity variants of one growth item category as image buttons. The chosen variant's
 * master data is reported through the selection callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ScroungeItemDataView : PrefabBehaviour 
{
    [SerializeField, DisplayName("アイテム総称")]
    private Text txtItemName;
    [SerializeField, DisplayName("レア度1アイテムボタン")]
    private ButtonComponent btnRare1Item;
    [SerializeField, DisplayName("レア度2アイテムボタン")]
    private ButtonComponent btnRare2Item;
    [SerializeField, DisplayName("レア度3アイテムボタン")]
    private ButtonComponent btnRare3Item;
    [SerializeField, DisplayName("レア度4アイテムボタン")]
    private ButtonComponent btnRare4Item;
    [SerializeField, DisplayName("レア度1アイテムイメージ")]
    private GameImageView imgRare1Item;
    [SerializeField, DisplayName("レア度2アイテムイメージ")]
    private GameImageView imgRare2Item;
    [SerializeField, DisplayName("レア度3アイテムイメージ")]
    private GameImageView imgRare3Item;
    [SerializeField, DisplayName("レア度4アイテムイメージ")]
    private GameImageView imgRare4Item;

    /// <summary>
    /// Entry i is both shown on and returned by the rarity i+1 button.
    /// </summary>
    private List<MstGrowthItemData> mGrowthItemList;

    private Action<MstGrowthItemData> SelectItemcallBack;
    /// <summary>
    /// 初期化.
    /// </summary>
    public void InitDataView(List<MstGrowthItemData> growthItemDataList, Action<MstGrowthItemData> SelectItemcallBack)
    {
        mGrowthItemList = growthItemDataList;
        this.SelectItemcallBack = SelectItemcallBack;
        //同じmasterIdのアイテムが来る前提
        if(mGrowthItemList.Count > 0)
        {
            txtItemName.SetLabel(mGrowthItemList[0].categoryId);
            btnRare1Item.BtnInit(OnRare1Button);
            btnRare2Item.BtnInit(OnRare2Button);
            btnRare3Item.BtnInit(OnRare3Button);
            btnRare4Item.BtnInit(OnRare4Button);
            imgRare1Item.LoadImageName(mGrowthItemList[0].itemData.imageName);
            imgRare2Item.LoadImageName(mGrowthItemList[1].itemData.imageName);
            imgRare3Item.LoadImageName(mGrowthItemList[2].itemData.imageName);
            imgRare4Item.LoadImageName(mGrowthItemList[3].itemData.imageName);
        }
    }

    private void OnRare1Button()
    {
        OnItemButton(1);
    }

    private void OnRare2Button()
    {
        OnItemButton(2);
    }

    private void OnRare3Button()
    {
        OnItemButton(3);
    }

    private void OnRare4Button()
    {
        OnItemButton(4);
    }

    /// <summary>
    /// rare runs from 1 to 4, so the rarity 3 button returns entry 2. Nothing happens without a
    /// callback.
    /// </summary>
    private void OnItemButton(int rare)
    {
        if( SelectItemcallBack != null )
        {
            SelectItemcallBack(mGrowthItemList[rare - 1]);
        } //end if
    }
}
