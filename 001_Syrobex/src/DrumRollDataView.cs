/*
 * One entry of the drum-roll picker: it shows a text label, turns white when selected and black
 * otherwise through status, and reports taps to the callback set by InitView.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DrumRollDataView : PrefabBehaviour
{
    #region member variable
    [SerializeField, DisplayName("")] private Text txtDateNum;
    [SerializeField, DisplayName("タップbutton")]
    ButtonComponent btnViewTap = null;
    Action<DrumRollDataView> callBack;
    #endregion
    #region property
    public bool status
    {
        set
        {
            if (value)
            {
                txtDateNum.color = Color.white;

            }
            else
            {
                txtDateNum.color = AppDefine.BLACK;
            }
        }
    }
    public string txtOfView
    {
        get
        {
            // Returns the shown text, which the picker uses as the selected value.
            return txtDateNum.text;
        }
    }
    #endregion
    #region function
    protected override void ViewActionWillApper()
    {
        // The button is rebound each time the view is about to appear.
        btnViewTap.SetBtnInit(OnViewTapped);
        base.ViewActionWillApper();
    }
    public void InitView(string date, Action<DrumRollDataView> cb)
    {
        txtDateNum.SetLabel(date);
        callBack = cb;
    }
    public void OnViewTapped()
    {
        if (callBack != null)
        {
            callBack(this);
        }

    }
    #endregion

}
