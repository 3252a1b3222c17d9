/*
 * Wires the give-up confirmation modal's two buttons to caller callbacks.
 */
using UnityEngine;

public class RungameGiveUpConfirmModal : ModalController
{
    [SerializeField]
    private ButtonComponent giveUpBtn;
    [SerializeField]
    private ButtonComponent returnLiveBtn;

    /// <summary>
    /// モーダルボタンのセットアップ
    /// </summary>
    public void SetModalButton(System.Action giveUp, System.Action retLive)
    {
        if (giveUpBtn != null)
        {
            // Each callback is handed to HideModal rather than run directly. A button left
            // unassigned is skipped.
            giveUpBtn.SetBtnInit(() =>
            {
                this.HideModal(giveUp);
            }, true);
        }
        if (returnLiveBtn != null)
        {
            returnLiveBtn.SetBtnInit(() =>
            {
                this.HideModal(retLive);
            }, true);
        }
    }
}
