/*
 * Shows one row of the point-exchange list. SetData fills the base item view with the item and
 * count being exchanged, loads the icon of the event's currency, and wires the button only when a
 * callback is given. It then calls ViewUpdate. ViewUpdate redraws price, remaining count and
 * catchphrase, and greys the row out with a filter when the user cannot afford the exchange or has
 * none left. While the filter is on, the button stops receiving raycasts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class ExchangeListDataView : RewardListBaseDataView
{
    [Header("交換")]
    [SerializeField]
    [DisplayName("価格")]
    private Text priceText;

    [SerializeField]
    [DisplayName("残り回数")]
    private Text remainText;

    [SerializeField]
    [DisplayName("消費アイテムアイコン")]
    private GameImageView iconImage;

    [SerializeField]
    private ButtonComponent button;

    [SerializeField]
    private GameObject gmoFilter;
    
    [SerializeField]
    private GameObject gmoCatchphrase;
    
    [SerializeField]
    private Text txtCatchphrase;

    // CallBack =====================================
    Action<ExchangeListDataView> doAction;
    
    // Request =====================================
    int eventId;
    
    /// <summary>
    /// The exchange record passed to SetData. The panel reads it back when this row is tapped.
    /// </summary>
    public UserExchangeData myData { get; private set; }

    // Public functions ==============================
    
    public void SetData(int _eventId, UserExchangeData data, Action<ExchangeListDataView> action = null)
    {
        eventId = _eventId;
        myData = data;
        
        var exchange = data.mstData;
        // The master record supplies the item received and its count, which are shown through the
        // base item view.
        InitDataView(exchange.item, exchange.itemNum, true);

        if (null != iconImage)
        {
            var sugoroku = Cache.mst.GetSugorokuData(eventId);
            iconImage.LoadImageName(sugoroku.item.imageName);
        }

        // Without an action, the button is never initialised. The row is then display-only.
        if (null != action)
        {
            button.SetBtnInit(this.OnButton);
            doAction = action;
            
            button.State = true;
        }

        ViewUpdate();
    }
    
    public override void ViewUpdate()
    {
        if(null == myData)
        {
            return;
        }

        var filter = false;
        
        priceText.SetLabel(myData.mstData.point);
        remainText.SetLabel(myData.remnant);
        
        var sugoroku = Cache.user.GetSugorokuData(eventId);
        
        // Price above the user's points turns the filter on. For example, price 100 with 80 points
        // greys the row out.
        if(myData.mstData.point > sugoroku.point)
        {
            //所持ポイント不足
            filter = true;
        }

        // Zero or fewer remaining also turns the filter on. This case additionally sets the button
        // State to false.
        if(0 >= myData.remnant)
        {
            //制限数到達
            button.State = false; //表現切れてないので
            filter = true;
        }
        
        gmoFilter.SafeActive(filter);
        // While filtered, the button no longer receives raycasts, so a greyed-out row cannot be
        // tapped.
        button.SetRaycastTarget(!filter);
        
        //キャッチコピー
        gmoCatchphrase.SafeActive(!string.IsNullOrEmpty(myData.mstData.catchphrase));
        txtCatchphrase.SetLabel(myData.mstData.catchphrase);
    }
    
    // Private functions ==============================

    private void OnButton()
    {
        if(null != doAction)
        {
            doAction(this);
        }
    }
}
