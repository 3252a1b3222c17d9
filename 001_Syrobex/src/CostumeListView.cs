/*
 * Shows one costume in a selectable list: the costume icon, the selection state and a New badge,
 * and reports button presses by passing itself to the supplied action. Init stores the user
 * costume and its master data. OnAfterInstantiate hides every object in gmoHideArray.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CostumeListView : SelectListItemView
{
    [SerializeField]
    [DisplayName("ドラッグ時に非表示にするオブジェクト")]
    GameObject[] gmoHideArray;

    [SerializeField]
    [DisplayName("アイコン")]
    GameImageView iconImage;

    //ユーザー情報
    public UserCostumeData userData;

    MstCostumeData masterData;

    //選択時のコールバック
    System.Action<CostumeListView> downAction;

    public MstCostumeData itemData
    {
        get { return masterData; }
    }

    //初期化
    protected override void Awake()
    {
        base.Awake();

        selectText.SetLabel("選択中");
    }

    public void Init(UserCostumeData data, bool selected, System.Action<CostumeListView> _downAction = null)
    {
        // With null data, userData and masterData keep their previous values, while the selection,
        // the action and the badge are still reset.
        if (data != null) {
            userData = data;
            masterData = data.cosData;
            if (null != iconImage) {
                iconImage.LoadImageName(data.cosData.iconPath);   
            }
        }

        Selected(selected);
        downAction = _downAction;

        // The badge shows only for non-null data that is flagged new.
        SetNewBadge(data != null && data.isNew);
    }

    public void SetNewBadge( bool isNew)
    {
        if (null != gmoNew)
        {
            gmoNew.SafeActive(isNew);
        }
    }

    /// <summary>
    /// ボタン押下時の通知
    /// </summary>
    public override void OnButtonDown()
    {
        downAction?.Invoke(this);
    }

    public override void OnAfterInstantiate()
    {
        foreach (var item in gmoHideArray)
        {
            item.SafeActive(false);
        }
    }
}
