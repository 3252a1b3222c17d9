/*
 * Shows an avatar part's thumbnail, its name from the master item table and its description.
 * SetData must be called before ViewActionPrep, because the item is read only there.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarPartsInformationModalController : ModalController
{
    [SerializeField, DisplayName("パーツ名")] Text txtPartsname = null;
    [SerializeField, DisplayName("メッセージ")] Text txtPartsMessage = null;
    [SerializeField, DisplayName("パーツイメージ")] GameImageView imgviewParts = null;

    AvatarItemData avatarItem;

    public void SetData(AvatarItemData avatarItem)
    {
        this.avatarItem = avatarItem;
    }

    protected override void ViewActionPrep()
    {
        imgviewParts.LoadImageName(avatarItem.GetAvatarPartsThumbImage());
        txtPartsname.SetLabel(Cache.mst.item[avatarItem.itemId].itemName);
        txtPartsMessage.SetLabel(avatarItem.description);
        base.ViewActionPrep();
    }

    public override void OnCancelButton()
    {
        HideModal(null);
    }
}
