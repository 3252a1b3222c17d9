/*
 * Shows one received item with a title and message. When the message is empty, the text object is
 * hidden and the item view moves to (0,20,0). Closing the modal hides it and then runs the
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelMissionReciveModal : ModalController
{
    [SerializeField]
    ItemDataView itemView;
    [SerializeField]
    GameObject objText;

    GetItemData itemData;
    Action callback;
    bool isLast;

    public void SetData(GetItemData itemData, string title, string msg, bool isLast, Action callback)
    {
        this.itemData = itemData;
        this.callback = callback;
        this.isLast = isLast;
        this.title = title;
        message = msg;

        objText.SetActive(!string.IsNullOrEmpty(msg));
        if (!objText.activeSelf)
        {
            itemView.rectTransform.localPosition = new Vector3(0, 20, 0);
        }
    }

    protected override void ViewActionWillApper()
    {
        // The item view is filled here, so SetData must run before the view appears.
        itemView.InitItemData(itemData.item, itemData.getCount);
        base.ViewActionWillApper();
    }

    public override void OnCancelButton()
    {
        // The callback is invoked without a null check, so callers must supply one.
        HideModal(new System.Action(() =>
        {
            callback();
        }));
    }
}
