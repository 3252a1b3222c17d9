/*
 * Category tab button for the exchange list. SetData stores a category record and a callback and
 * labels the button with the category name. A tap hands this button back to the callback. Enable
 * and Disable only set the button's State, and the panel uses that to mark which category is
 * selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class ExchangeCategoryButton : PrefabBehaviour
{
    // Inspecter =====================================
    [SerializeField]
    private ButtonComponent button;
    
    // Request =====================================
    MstExchangeCategoryData myData;
    
    // CallBack =====================================
    Action<ExchangeCategoryButton> doAction;
    
    // Properties ====================================
    public int no{ get{ return null != myData ? myData.no : 0; } }
    
    // Public functions ==============================
    
    public void SetData(MstExchangeCategoryData data, Action<ExchangeCategoryButton> action)
    {
        myData = data;
        doAction = action;
        
        // The label comes from data.name, so data must not be null here.
        button.SetBtnInit(new BtnOption(data.name, 1, this.OnButton));
    }
    
    // Private functions ==============================

    private void OnButton()
    {
        if(null != doAction)
        {
            doAction(this);
        }
    }
    
    public override void Enable ()
    {
        button.State = true;
    }

    public override void Disable ()
    {
        button.State = false;
    }
}
