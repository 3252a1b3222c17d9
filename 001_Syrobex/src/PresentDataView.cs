/*
 * Displays one present row. Awake wires the receive button and records the message text's starting
 * font size. SetPresentData fills in the item, count, message and date, and OnBtnRecive hands the
 * stored present to the callback. A received present shows its read date and hides the button; an
 * unreceived one shows its receive date.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PresentDataView : PrefabBehaviour {
    //アイテムデータ
    [SerializeField, DisplayName("アイテム")] private ItemDataView itemData = null;
    //日付の名称
    [SerializeField, DisplayName("日付名")] private Text txtDateName = null;
    //日付
    [SerializeField, DisplayName("日付")] private Text txtDate = null;
    //アイテム数
    [SerializeField, DisplayName("アイテム数")] private Text txtItemNum = null;
    //メッセージ
    [SerializeField, DisplayName("メッセージ")] private Text txtMessage = null;
    //受取ボタン
    [SerializeField, DisplayName("受取ボタン")] private ButtonComponent BtnRecive = null;

    PresentApiData presentData = null;
    Action<PresentApiData> callBack = null;
    /// <summary>
    /// Captured in Awake so best-fit resizing starts from the prefab's size each time the row is
    /// filled again.
    /// </summary>
    private int messageTextBaseFontSize = 0;

    void Awake() {
        BtnRecive.SetBtnInit(new BtnOption("決定", 1, OnBtnRecive));

        if(null != txtMessage) {
            messageTextBaseFontSize = txtMessage.fontSize;
        }
    }

    /// <summary>
    /// プレゼントデータ設定
    /// </summary>
    public void SetPresentData(PresentApiData data, Action<PresentApiData> cb) {
        // Null data leaves the previous content and callback unchanged.
        if(data == null) {
            return;
        }
        presentData = data;
        callBack = cb;

        if(null != itemData) {
            itemData.InitItemData(data.item);
        }
        if(null != txtMessage) {
            txtMessage.resizeTextForBestFit = true;
            txtMessage.fontSize = messageTextBaseFontSize; 
        }
        txtMessage.SetLabel(data.message, false);
        txtItemNum.SetLabel(data.itemNum.ToString());
        // The button is shown first because a reused row may have hidden it for a received
        // present.
        BtnRecive.SafeActive(true);
        if(data.isRecived) {
            txtDateName.SetLabel("受取日:");
            // The invariant culture keeps the slash date format independent of the device locale.
            txtDate.SetLabel(data.readDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
            BtnRecive.SafeActive(false);
        } else {
            txtDateName.SetLabel("獲得日:");
            txtDate.SetLabel(data.receiveDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// プレゼントデータ設定
    /// </summary>
    public void SetPresentData(PresentApiData data) {
        // This overload fills only the item and its count. The message, dates, button and callback
        // are left as they were.
        if(null != itemData) {
            itemData.InitItemData(data.item);
        }
        txtItemNum.SetLabel(data.itemNum.ToString());
    }

    /// <summary>
    /// Does nothing until SetPresentData has supplied a callback.
    /// </summary>
    private void OnBtnRecive() {
        if(callBack != null) {
            callBack(presentData);
        }
    }
}
