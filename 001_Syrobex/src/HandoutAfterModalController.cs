/*
 * Result modal shown after a handout. On instantiation it fills localized text 1010 with the other
 * player's nickname, the item name and the shared amount, and shows the item image. It also loads
 * two avatar views, one for the local user and one for the other player. SetData must run first,
 * because all of this reads uScroungePlayerData. On cancel it runs the optional follow-up delegate
 * and then hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandoutAfterModalController : ModalController
{
	public UserScroungePlayerData uScroungePlayerData;

	[SerializeField, DisplayName("自分のアバター親")]
	private Transform tranMyAvatarParent;

	[SerializeField, DisplayName("相手のアバター親")]
	private Transform tranOtherAvatarParent;

	[SerializeField, DisplayName("テキスト")]
	Text txtComment;

	[SerializeField, DisplayName("アイテムイメージ")]
	private GameImageView imgItem;

	/// <summary>
	/// Number of items handed out, passed as the third value into text 1010.
	/// </summary>
	public int sharingNum;

	/// <summary>
	/// お礼アイテムのアイコン押した時に呼ばれるデリゲート.
	/// </summary>
	public System.Action ContributionGetItemModalCreate;

	public void SetData(UserScroungePlayerData uScroungePlayerData, int sharingNum , System.Action ContributionGetItemModalCreate = null)
	{
		this.uScroungePlayerData = uScroungePlayerData;
		this.sharingNum = sharingNum;
		//ボタン押したら動くデリゲート.
		this.ContributionGetItemModalCreate = ContributionGetItemModalCreate;
	}

	protected override void ViewActionInstantiate()
	{
		UserScroungePlayerData m_ScroungeData = uScroungePlayerData;
		// The item name comes from the master item table, keyed by the scrounged item id. The same
		// lookup supplies the image on the next line.
		txtComment.SetLabel( AppTextData.GetText("Friend", 1010, m_ScroungeData.nickName, Cache.mst.item[m_ScroungeData.itemId].itemName, sharingNum));
		imgItem.LoadImageName(Cache.mst.item[m_ScroungeData.itemId].imageName);

		// Both avatar views use the same prefab, no background and the shared scrounge avatar
		// scale. Only the avatar data and the parent transform differ.
		PrefabBehaviour.Load<AvatarImageDataView>( "Prefabs/Other/Parts/AvatarImageDataView" , tranMyAvatarParent , ( AvatarImageDataView avatarView ) =>
		{
			avatarView.InitDataView( Cache.user.avatarData , AppDefine.AVATAR_DISP_PATTERN.NOT_BG );
			avatarView.ScallSetting( AppDefine.SCROUNGE_AVATAR_SIZE );
			avatarView.ViewWillApper();
		} );

		PrefabBehaviour.Load<AvatarImageDataView>( "Prefabs/Other/Parts/AvatarImageDataView" , tranOtherAvatarParent, (AvatarImageDataView avatarView) =>
		{
			avatarView.InitDataView( m_ScroungeData.avatarData , AppDefine.AVATAR_DISP_PATTERN.NOT_BG );
			avatarView.ScallSetting( AppDefine.SCROUNGE_AVATAR_SIZE );
			avatarView.ViewWillApper();
		} );
		
		base.ViewActionInstantiate();
	}

	public override void OnCancelButton()
	{
		// The delegate runs before HideModal is called, while this modal is still shown.
		if(null != ContributionGetItemModalCreate)
		{
			ContributionGetItemModalCreate();
		}
		HideModal();
	}
}
