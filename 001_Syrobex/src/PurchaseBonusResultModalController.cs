/*
 * Shows the rewards granted by a purchase bonus. SetData stores the list, and when the view
 * appears one item view is created per reward and the main group's height is sized to the count. A
 * null or empty list, or a missing prefab, gives a blank bonus label and a fixed height instead.
 * SetDecideButton routes the decide press through OnDecideButton, so the modal closes first and
 * the caller's action runs as the close completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 購入ボーナスの結果報酬モーダル.
/// </summary>
public class PurchaseBonusResultModalController : ModalController
{
    /// <summary> 決定アクション </summary>
    protected Action decideAction;

    [SerializeField] Text txtBonus;
    [SerializeField] RectTransform mainGroup;

    private List<GetItemData> getItemList;

    [SerializeField] GetItemDataView prfbGetItemView = null;

    [SerializeField] Transform trnItemRoot = null;

    [SerializeField] int baseHeight = 210;
    [SerializeField] int addItemHeight = 45;
    [SerializeField] int noItemHeight = 130;

    public void SetData(List<GetItemData> _getItemList)
    {
        getItemList = _getItemList;
    }

    /// <summary>
    /// ビューが登場する処理
    /// </summary>
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        if (null != getItemList
            && getItemList.Count > 0
            && null != prfbGetItemView
            )
        {
            // Items fall back to this modal's own transform when no root is assigned.
            if (null == trnItemRoot)
            {
                trnItemRoot = transform;
            }

            foreach (GetItemData item in getItemList)
            {
                GetItemDataView itemView = Instantiate(prfbGetItemView, trnItemRoot, false) as GetItemDataView;
                itemView.InitRewardData(item);
                itemView.ViewWillApper();
            }

            if(null != mainGroup)
            {
                Vector2 size = mainGroup.sizeDelta;
                // Example: 3 rewards give 210 + 45 × 3 = 345.
                size.y = baseHeight + (addItemHeight * getItemList.Count);
                mainGroup.sizeDelta = size;
            }

            txtBonus.SetLabel(AppTextData.GetText("Shop", 2060));
        }
        else
        {
            txtBonus.SetLabel(string.Empty);

            if (null != mainGroup)
            {
                Vector2 size = mainGroup.sizeDelta;
                size.y = noItemHeight;
                mainGroup.sizeDelta = size;
            }
        }
    }

    /// <summary>
    /// 決定ボタンをセットする
    /// </summary>
    /// <param name="option">Option.</param>
    public override void SetDecideButton(BtnOption option)
    {
        // The caller's action is saved and replaced with OnDecideButton. A null option goes
        // straight to the base, leaving decideAction unchanged.
        if (null != option)
        {
            decideAction = option.action;
            option.action = OnDecideButton;
        }
        base.SetDecideButton(option);
    }

    /// <summary>
    /// 決定ボタンを押した時の処理
    /// </summary>
    public override void OnDecideButton()
    {
        // decideAction is null unless SetDecideButton received an option. It is passed as the
        // completion of HideModal.
        HideModal(decideAction);
    }
}
