/*
 * Asks the player to confirm receiving a panel mission card reward. The message shows the card's
 * name and the card view shows the card. Confirming closes the modal and then calls the callback
 * with the reward's list number and 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelMissionExchangeConfirmModalController : ModalController
{
    [SerializeField, DisplayName("カード")]
    private CardBaseDataView cardView;
    Action<int,int> itemAction;
    int actionValue;

    const string cardName = "{0} {1}";
    const string msg = "<color=#ED003EFF>{0}</color>を受取ります。\nよろしいですか？";

    public void SetData(MstPanelMissionCompleteRewardData rewardData, Action<int, int> callback = null)
    {
        itemAction = callback;
        MstCardData mmm = Cache.mst.GetCardData(rewardData.targetId);
        message = string.Format(msg, mmm.cardName);
        if (null != cardView)
            cardView.InitBaseCardData(Cache.mst.GetCardData(rewardData.targetId), 0, true);
        // The list number is kept as the first callback argument, identifying which reward to
        // receive.
        actionValue = rewardData.listNo;
    }

    public override void OnDecideButton()
    {
        // The callback is optional. When it is null, confirming only closes the modal.
        HideModal(() =>
        {
            if (null != itemAction)
                itemAction(actionValue, 1);
        });
    }

    
}
