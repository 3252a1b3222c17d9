/*
 * Fills a modal that shows a point item being converted into the user's current point item.
 * SetData puts the item lost and its count in the before and after views, shows the held count
 * after conversion, and builds the message. SetCancelButton reroutes the cancel button through
 * OnCancelButton, which hides the modal with the stored action. Whichever of SetData or
 * SetCancelButton runs last decides that action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GashaChangePointModalController : ModalController
{

    [DisplayName("変換前アイテム"), SerializeField]
	private ItemDataView beforeItemView;
	
	[DisplayName("変換後アイテム"), SerializeField]
	private ItemDataView afterItemView;
	
	[DisplayName("所持アイテム"), SerializeField]
	private ItemDataView itemView;

	[DisplayName("変換前所持数"), SerializeField]
    private Text beforeItemNumText;

    /// <summary>
    /// The action given to HideModal on cancel. It can be overwritten by either SetData or
    /// SetCancelButton.
    /// </summary>
    private Action cancelAction = null;

    public void SetData(UserGashaPointData pointData, int preExchangeItemCnt = 0, Action callback = null)
    {
        // A null pointData returns before anything changes, so the previous cancel action and
        // views stay.
        if (pointData == null)
        {
            return;
        }

        cancelAction = callback;

        int afterPoint;
        if (null != beforeItemView)
        {
            beforeItemView.InitItemData(pointData.mstData.mstItemData, pointData.lostCount, null, null);
        }


        // If there is no current point data, only the before view is filled and the message is
        // left unchanged.
        UserGashaPointData afterPointData = Cache.user.GetGashaPointData();
        if(afterPointData != null)
        {
            // Held count after conversion: for example, 5 held plus lostCount 3 gives 8, which is
            // shown in itemView.
            afterPoint = preExchangeItemCnt + pointData.lostCount;

            if (null != afterItemView)
            {
                afterItemView.InitItemData(afterPointData.mstData.mstItemData, pointData.lostCount, null, null);
            }
            if (null != itemView)
            {
                itemView.InitItemData(afterPointData.mstData.mstItemData, afterPoint, null, null);
            }

            beforeItemNumText.SetLabel(preExchangeItemCnt);

            // Passes both item names, with lostCount given twice, to text entry 1301 of the Gasha
            // table.
            message = AppTextData.GetText("Gasha", 1301, pointData.mstData.mstItemData.itemName, pointData.lostCount, afterPointData.mstData.mstItemData.itemName, pointData.lostCount);
        }

    }

    public override void SetCancelButton(BtnOption option)
    {
        if (option != null)
        {
            // Keeps the caller's action, then points the button at OnCancelButton so closing goes
            // through HideModal.
            cancelAction = option.action;
            option.action = OnCancelButton;
        }
        base.SetCancelButton(option);
    }
    
    public override void OnCancelButton()
    {
        HideModal(cancelAction);
    }
}
