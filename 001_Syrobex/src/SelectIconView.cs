/*
 * Shows one selectable icon: a highlight and its order number when selected, and a blocking
 * overlay when it is not selectable. Button presses go to a callback that receives this view, the
 * same shape NumberChecker.SelectIcon takes.
 */
using System;
using SelectIconNumber;
using UnityEngine;
using UnityEngine.UI;

public class SelectIconView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("選択時オブジェクト")]
    GameObject gmoPartsSelect;

    [SerializeField]
    [DisplayName("パーツ設定番号")]
    Text txtPartsSetNo;

    [SerializeField]
    [DisplayName("選択不可能時オブジェクト")]
    GameObject gmoUnSelectable;

    [SerializeField]
    [DisplayName("選択ボタン")]
    protected ButtonComponent btnSelect;

    public SelectData mSelectData { get; private set; }

    private Action<SelectIconView> selectAction;

    public virtual void InitIconView(SelectData selData, System.Action<SelectIconView> btnAction)
    {
        mSelectData = selData;
        // Null data is replaced by an unselected, selectable default, so UpdateIconState never
        // reads a null object.
        if (mSelectData == null)
        {
            mSelectData = new SelectData(null);
        }
        selectAction = btnAction;

        UpdateIconState();
        btnSelect.SetBtnInit(OnPushButton);
    }

    public virtual void UpdateIconState()
    {
        gmoPartsSelect.SafeActive(mSelectData.isSelect);
        gmoUnSelectable.SafeActive(mSelectData.selectable == false);

        // The number label is written only while selected, so it keeps its old text after
        // deselection.
        if (mSelectData.isSelect)
        {
            txtPartsSetNo.SetLabel(mSelectData.setNo);
        }
    }

    void OnPushButton()
    {
        if (selectAction != null)
        {
            selectAction(this);
        }
    }
}
