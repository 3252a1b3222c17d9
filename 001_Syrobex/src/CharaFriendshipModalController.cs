/*
 * Modal view whose close button, bound while the view is being prepared, hides the modal again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaFriendshipModalController : ModalController
{
    #region Serialize
    [SerializeField, DisplayName("閉じるボタン")]
    private ButtonComponent btnBackButton;

    [SerializeField, DisplayName("友好度list scroll view")]
    private DataViewListScrollComponent dataViewList;

    #endregion
    private UserCharaData selectedCharaData;
    protected override void ViewActionPrep()
    {
        // The close button gets its handler before the base class runs its own preparation step.
        btnBackButton.BtnInit(ModalEnd);
        base.ViewActionPrep();
    }

    private void ModalEnd()
    {
        HideModal(null);
    }
}
