/*
 * Shared base for sort/filter modals. It tracks one selected SortButton, giving it the select
 * sprite and the previous one the not-select sprite. It also provides a select-all button that
 * flips every toggle in togAllList. Subclasses call SortButtonInit during setup and read
 * selectSort.sortId when confirming.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public abstract  class SortFilterModalControllerBase : ModalController
{

    #region ソート関連
    [Header("ソート関連")]
    [SerializeField, DisplayName("並び替えボタン")]
    protected SortButton[] arraySortButton = null;
    [SerializeField, DisplayName("フィルターグループ")]
    protected FilterGroup[] arrayFilterGroup = null;
    [SerializeField, DisplayName("並び替えヘッダー")]
    protected GameObject gmoSortHeader = null ;
    [SerializeField, DisplayName("フィルターヘッダー")]
    protected GameObject gmoFilterHeader = null ;
    [SerializeField, DisplayName("非選択イメージ")]
    private Sprite sprNotSelect = null;
    [SerializeField, DisplayName("選択中イメージ")]
    private Sprite sprSelect = null;

    #region field

    protected SortButton selectSort = null;

    #endregion

    #endregion
    #region field
    [Header("全選択")]
    [SerializeField, DisplayName("全て選択ボタン")]
    protected ButtonComponent btnAllSelect = null;

    [SerializeField, DisplayName("全て選択イメージ")]
    private Image imgAllSelect = null;

    [SerializeField, DisplayName("全て選択テキスト")]
    private Text txtAllSelect = null;

    [SerializeField, DisplayName("全て選択リソース")]
    private Sprite sprAllSelect = null;

    [SerializeField, DisplayName("全てクリアリソース")]
    private Sprite sprAllCancel = null;
    #endregion

    protected bool isAllSelectFilter = true;

    [SerializeField]
    protected List<Toggle> togAllList = null;
    /// <summary>
    /// ソートボタンの初期化.
    /// </summary>
    /// <param name="sortId">Sort identifier.</param>
    protected void SortButtonInit(int sortId)
    {

        // Selects the button whose sortId matches, then registers SelectStateAction so later
        // presses move the selection. If none match, selectSort keeps its previous value.
        foreach (var sbn in arraySortButton)
        {
            if(sbn.sortId == sortId)
            {
                SelectStateAction(sbn);
            }
            sbn.SetData(SelectStateAction);
        }
    }
    /// <summary>
    /// 選択状態のアクション.
    /// </summary>
    /// <param name="button">Button.</param>
    private void SelectStateAction(SortButton button)
    {
        // 元の選択を非選択にする
        if (null != selectSort) selectSort.ChangeImage(sprNotSelect);
        // ボタンを選択中にする
        selectSort = button ;
        button.ChangeImage(sprSelect);
    }

    public void AllSelectButtonAction()
    {
        // isAllSelectFilter starts true, so the first press makes it false, turns every toggle on
        // and shows the cancel sprite and label. The next press turns them all off and restores
        // the select-all look.
        isAllSelectFilter = !isAllSelectFilter ;
        if(isAllSelectFilter)
        {
            SetAllSelectButton(false);
            imgAllSelect.sprite = sprAllSelect ;
            txtAllSelect.SetLabel(AppTextData.GetText("Common", 3001));
        }
        else
        {
            SetAllSelectButton(true);
            imgAllSelect.sprite = sprAllCancel;
            txtAllSelect.SetLabel(AppTextData.GetText("Common", 3002));
        }
    }

    /// <summary>
    /// Changes only the button's sprite and label; isAllSelectFilter and the toggles keep their
    /// state.
    /// </summary>
    protected  void SettingAllSelectButton(bool flag)
    {
        if (flag)
        {
            imgAllSelect.sprite = sprAllSelect;
            txtAllSelect.SetLabel(AppTextData.GetText("Common", 3001));
        }
        else
        {
            imgAllSelect.sprite = sprAllCancel;
            txtAllSelect.SetLabel(AppTextData.GetText("Common", 3002));
        }
    }

    protected virtual void SetAllSelectButton(bool isSelect)
    {
        // Sets every toggle in the list, hidden or not, including any that subclasses add to
        // togAllList.
        foreach(var t in togAllList)
        {
            t.isOn = isSelect;
        }
    }
}
