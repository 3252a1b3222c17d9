/*
 * Shows a reward the player has received, switching between a card layout, an item layout and a
 * story-unlock layout. The event-point overload reads reward master data and picks a layout from
 * the reward type. The second overload takes an already-resolved item and also stores the confetti
 * flag and close callback. AnimOpened uses that flag to show the confetti once the open animation
 * ends. The cancel button hides the modal and passes it the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EventRewardGetModalController : ModalController {

	[SerializeField][DisplayName("アイテムイメージ")] private GameImageView imgEventItem;

	// カード
	[SerializeField][DisplayName("カードグループ")] private GameObject gmoCardGroup;
	[SerializeField][DisplayName("カードイメージ")] private GameImageView imgEventCard;

	// アイテム
	[Header("アイテム")]
	[SerializeField][DisplayName("アイテムグループ")] private GameObject gmoItemGroup;
	[SerializeField][DisplayName("報酬アイテム名")] private ScrollText txtCompensationItemName;
	[SerializeField][DisplayName("報酬アイテム数")] private Text txtCompensationItemNum;
	[SerializeField][DisplayName("注意書き")] private GameObject gmoAlertText;

	// ストーリー
	[Header("ストーリー")]
	[SerializeField][DisplayName("ストーリーグループ")] private GameObject gmoStoryGroup;
	[SerializeField][DisplayName("報酬アイテム名")] private Text txtStoryItemName;

	/// <summary>
	/// 報酬設定.
	/// </summary>
	public void SetData( MstEventPtReward ptReward ){
		// All four groups are hidden first because only the branch that matches the reward turns
		// its group back on.
		GameObjectExtension.SafeActive( gmoItemGroup, false );
		GameObjectExtension.SafeActive( gmoStoryGroup, false );

		GameObjectExtension.SafeActive( gmoCardGroup, false );
		GameObjectExtension.SafeActive( imgEventItem , false );

		// Only the first reward detail is shown, so a reward with several details displays just
		// its first entry.
		var rewardList = Cache.mst.GetEventRewardDetail( ptReward.rewardDetailId );
		var rewardDetail = rewardList[ 0 ];
		switch( rewardDetail.rewardType ){
		case AppDefine.REWARD_TYPE.GET_ITEM:
			MstItemData item = Cache.mst.GetItemData( rewardDetail.targetId );
			// Both CARD and CARD_LUCK items use the card group, and any other item type uses the
			// plain item image.
			if( item.itemType == AppDefine.ITEM_TYPE.CARD || item.itemType == AppDefine.ITEM_TYPE.CARD_LUCK ){
				GameObjectExtension.SafeActive( gmoCardGroup, true );
			}else{
				GameObjectExtension.SafeActive( imgEventItem , true );
			}

			itemDataView.InitItemData( item, null, null);

			// The name label is checked for null, but the count label is used without a check.
			if( this.txtCompensationItemName != null )			this.txtCompensationItemName.SetLabel( item.itemName );
			txtCompensationItemNum.SetLabel( rewardDetail.num );

			GameObjectExtension.SafeActive( gmoItemGroup, true );

			break;

		case AppDefine.REWARD_TYPE.STORY_RELEASE:
			MstMainStoryData storyData = Cache.mst.GetMainStoryData( rewardDetail.targetId );
			GameObjectExtension.SafeActive( imgEventItem , true );

			// The story icon is chosen by event id, not by story id, so all story rewards of one
			// event share one icon.
			var filename = string.Format(DEFINE_FILE.EVENT.EVENT_STORY_ICON_FORMAT, ptReward.eventId);
			imgEventItem.LoadImageName(filename);

			txtStoryItemName.SetLabel( storyData.title );
			GameObjectExtension.SafeActive( gmoStoryGroup, true );

			break;
		}
	}

	/// <summary>
	/// 報酬設定.
	/// </summary>
	public void SetData( GetItemData getItem, bool _isParticle = true, Action action = null ){
		// AnimOpened reads this flag. The event-point overload never sets it, so there it stays
		// false on a fresh instance.
		this.isParticle = _isParticle;
		this.cancelAction = action;

		GameObjectExtension.SafeActive( gmoCardGroup, false );
		GameObjectExtension.SafeActive( imgEventItem , false );
        GameObjectExtension.SafeActive( gmoAlertText, false );

		if( getItem.itemType == AppDefine.ITEM_TYPE.CARD ){
			GameObjectExtension.SafeActive( gmoCardGroup, true );
        }else if(getItem.itemType == AppDefine.ITEM_TYPE.CARD_LUCK) {
            GameObjectExtension.SafeActive(gmoCardGroup, true);
        }else{
			GameObjectExtension.SafeActive( imgEventItem, true );
		}

		itemDataView.InitItemData( getItem.item, null, null );
		txtCompensationItemNum.SetLabel( getItem.getCount );
	}

	// 演出パーティクルOFF
	[SerializeField][DisplayName("紙ふぶき演出")] private GameObject gmoParticle;
	private bool isParticle = false;
	private Action cancelAction = null;

	public override void AnimOpened()
	{
		if( isParticle )
			GameObjectExtension.SafeActive( gmoParticle, true );
	}

	public override void OnCancelButton()
	{
		this.HideModal(this.cancelAction);
	}

	[SerializeField] private ItemDataView itemDataView;
}
