/*
 * Lets the player filter an accessory item list by seven category toggles. InitModal restores the
 * toggles from the bitmask saved in the user's stored settings and binds the select-all button.
 * OnDecideButton turns the toggles back into a mask, keeps only items whose category bit is in
 * that mask, saves the mask and hands the filtered list to the caller's action. Each toggle owns
 * one bit: head 1, face 2, neck 4, hand 8, foot 16, back 32, other 64. FilterBitInit and
 * FilterBitCheck convert between the mask and the toggles in opposite directions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 衣装フィルターモーダル
/// </summary>
public class AcceFilterModalController : ModalController
{
    [Header("フィルターグループ")]
    [SerializeField] Toggle togHead;
    [SerializeField] Toggle togFace;
    [SerializeField] Toggle togNeck;
    [SerializeField] Toggle togHand;
    [SerializeField] Toggle togFoot;
    [SerializeField] Toggle togBack;
    [SerializeField] Toggle togOther;

    /// <summary>　全てを選択するボタン</summary>
    [SerializeField, DisplayName("全て選択ボタン")] ButtonComponent btnAllSelect = null;
    [SerializeField, DisplayName("全て選択イメージ")] Image imgAllSelect;    
    [SerializeField, DisplayName("全て選択テキスト")] Text txtAllSelect;    
    [SerializeField, DisplayName("全て選択リソース")] Sprite sprAllSelect;    
    [SerializeField, DisplayName("全てクリアリソース")] Sprite sprAllCancel;

    
    
    List<AvatarItemData> avatarImteList;
    List<Toggle> toggleList;

    // フィルター完了後アクション
    Action<List<AvatarItemData>> partsFilterAction;

    /// <summary> 全て選択フィルター(bool値) </summary>
    bool isAllSelectFilter = true;

    /// <summary>
    /// モーダルの初期化
    /// </summary>
    public void InitModal(List<AvatarItemData> avatarImteList, System.Action<List<AvatarItemData>> partsFilterAction)
    {
        // The toggles are set from the saved mask first, because the select-all check below reads
        // them back. For example, a saved mask of 5 turns on head and neck only.
        FilterBitInit(AppKvsManager.user.AvatarSelectListFilterBit);

        this.avatarImteList = new List<AvatarItemData>();
        // The caller's list itself is kept, not a copy. OnDecideButton iterates it later.
        this.avatarImteList = avatarImteList;
        this.partsFilterAction = partsFilterAction;

        if (null != btnAllSelect)
        {
            btnAllSelect.BtnInit(AllSelectButtonAction);
        }
        // This list is read only by AllSelectButtonAction to switch every toggle at once.
        toggleList = new List<Toggle>();
        toggleList.Add(togHead);
        toggleList.Add(togFace);
        toggleList.Add(togNeck);
        toggleList.Add(togHand);
        toggleList.Add(togFoot);
        toggleList.Add(togBack);
        toggleList.Add(togOther);

        // When no toggle is on, the button is put in its "select all" state and the flag is
        // cleared, so the next press turns everything on. If any toggle is on, the flag keeps its
        // default of true, so the first press clears them all.
        if(FilterBitCheck() == 0)
        {
            isAllSelectFilter = false;
            imgAllSelect.sprite = sprAllSelect;
            txtAllSelect.SetLabel(AppTextData.GetText("Common", 3001));
        }
    }

    /// <summary>
    /// Each toggle is on only when its own bit is set. Bits above 64 are ignored.
    /// </summary>
    private void FilterBitInit(int initFilterBit)
    {
        int filterBit = 0;
        filterBit = initFilterBit & 1;
        togHead.isOn = (filterBit == 1) ? true : false;
        filterBit = initFilterBit & 2;
        togFace.isOn = (filterBit == 2) ? true : false;
        filterBit = initFilterBit & 4;
        togNeck.isOn = (filterBit == 4) ? true : false;
        filterBit = initFilterBit & 8;
        togHand.isOn = (filterBit == 8) ? true : false;
        filterBit = initFilterBit & 16;
        togFoot.isOn = (filterBit == 16) ? true : false;
        filterBit = initFilterBit & 32;
        togBack.isOn = (filterBit == 32) ? true : false;
        filterBit = initFilterBit & 64;
        togOther.isOn = (filterBit == 64) ? true : false;
    }

    /// <summary>
    /// モーダルの終了ボタン
    /// </summary>
    public override void OnCancelButton()
    {
        HideModal(null);
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public override void OnDecideButton()
    {
        List<AvatarItemData> avatarFilterItemList = new List<AvatarItemData>();
        // Example: with head and hand on, the mask is 9. An item whose category bit is 8 gives 9 &
        // 8 = 8 and is kept. An item whose bit is 4 gives 0 and is dropped. A category bit of 0
        // always passes, because 0 equals 0.
        int filterBit = FilterBitCheck();

        foreach(AvatarItemData avatarItem in avatarImteList)
        {
            int subCategoryFilterBit = AppDefine.CATEGORY_BIT[(AppDefine.AVATAR_PARTS_ACCE_CATEGORY)avatarItem.subCategoryId];
            int result = filterBit & subCategoryFilterBit;
            if(result == subCategoryFilterBit)
            {
                avatarFilterItemList.Add(avatarItem);
            }
        }
        // The mask is saved only here, before the callback runs, so the next InitModal restores
        // this selection. Cancelling saves nothing.
        AppKvsManager.user.AvatarSelectListFilterBit = filterBit;
        partsFilterAction.Invoke(avatarFilterItemList);
        HideModal(null);
    }

    /// <summary>
    /// Each toggle adds a distinct power of two, so the sum equals a bitwise OR. The result ranges
    /// from 0 (none on) to 127 (all on).
    /// </summary>
    private int FilterBitCheck()
    {
        int filterBit = 0;
        if(togHead.isOn)
        {
            filterBit++;
        }
        if(togFace.isOn)
        {
            filterBit += 2;
        }
        if(togNeck.isOn)
        {
            filterBit += 4;
        }
        if(togHand.isOn)
        {
            filterBit += 8;
        }
        if(togFoot.isOn)
        {
            filterBit += 16;
        }
        if(togBack.isOn)
        {
            filterBit += 32;
        }
        if(togOther.isOn)
        {
            filterBit += 64;
        }
        return filterBit;
    }

    /// <summary>
    /// 全て選択ボタン
    /// </summary>
    public void AllSelectButtonAction()
    {
        // The flag flips after every press. True means the press clears all toggles, and false
        // means it sets all of them. The icon and label switch to describe the next press.
        if(isAllSelectFilter)
        {
            foreach(Toggle tog in toggleList)
            {
                tog.isOn = false;
            }
            imgAllSelect.sprite = sprAllSelect;
            txtAllSelect.SetLabel(AppTextData.GetText("Common", 3001));
        }
        else
        {
            foreach(Toggle tog in toggleList)
            {
                tog.isOn = true;
            }
            imgAllSelect.sprite = sprAllCancel;
            txtAllSelect.SetLabel(AppTextData.GetText("Common", 3002));
        }

        isAllSelectFilter = !isAllSelectFilter;
    }
}
