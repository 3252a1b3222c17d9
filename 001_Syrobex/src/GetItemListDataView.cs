/*
 * Extends the item view with setups for several reward kinds: a plain item id and count, an
 * acquired item, an event story unlock and a growth board reward. The item-based setups end in
 * SetItemBackground, which fills the base background and frame objects from this view's own images
 * when they are unset and then applies the base background logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ItemView独自実装
/// </summary>
public class GetItemListDataView : ItemDataView {

	/// <summary>
	/// 背景画像
	/// </summary>
	[SerializeField, DisplayName("背景画像")]
	private Image imgIconBackground;
	/// <summary>
	/// フレーム画像
	/// </summary>
	[SerializeField, DisplayName("フレーム画像")]
	private Image imgIconFrame;
	/// <summary>
	/// アイコン背景画像群
	/// </summary>
	[SerializeField, DisplayName("アイコン背景画像群")]
	private List<Texture2D> texIconBackgroundList;
	/// <summary>
	/// アイコンフレーム画像群
	/// </summary>
	[SerializeField, DisplayName("アイコンフレーム画像群")]
	private List<Texture2D> texIconFrameList;
	/// <summary>
	/// 「x」
	/// </summary>
	[SerializeField, DisplayName("「x」")]
	private GameObject gmoCross;
	/// <summary>
	/// おしゃれアップ表示
	/// </summary>
	[SerializeField, DisplayName("おしゃれアップ表示")]
	private GameObject gmoOsyare;

	/// <summary>
	/// 欠片獲得時用のセットアップ
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="num"></param>
	public void SetData(int itemId, int num) {
		//アイテムデータ取得
		MstItemData item = Cache.mst.GetItemData(itemId);
		// An unknown item id skips both the item setup and the background, and only hides the
		// fashion mark.
		if (item != null) {
			this.InitItemData(item, num);
		}
		//おしゃれ非表示
		this.gmoOsyare.SafeActive(false);
		//アイコン背景設定
		if (item != null) {
			this.SetItemBackground(itemId, item.itemType);
		}
	}

	/// <summary>
	/// データセット処理(獲得アイテム専用)
	/// </summary>
	/// <param name="getItemData"></param>
	public void SetData(GetItemData getItemData) {

		//おしゃれ表示切り替え
		this.gmoOsyare.SafeActive(false);

		MstItemData item = null;
		int num = 0;
		// For CARD_LUCK the item and card are looked up by targetId rather than itemId, and the
		// count is turned into a number of luck steps.
		switch (getItemData.item.itemType) {
			case AppDefine.ITEM_TYPE.CARD_LUCK: {
					item = Cache.mst.GetItemData(getItemData.targetId);

					//縁アップの上がる数がマスタにあれば算出する
					var card = Cache.mst.GetCardData(getItemData.targetId);
					if(card != null && card.raiseLuck > 0) {

						// A count below one step still shows 1; otherwise integer division, e.g.
						// getCount 25 with raiseLuck 10 gives 2, and 5 with 10 gives 1.
						if(getItemData.getCount < card.raiseLuck) {
							num = 1;
						} else {
							num = getItemData.getCount / card.raiseLuck;
						}
					} else {
						// With no card or a raiseLuck of zero or less, the raw count is shown,
						// which also keeps the division above from running with zero.
						num = getItemData.getCount;
					}

					//おしゃれ表示する
					this.gmoOsyare.SafeActive(true);
				}
				break;
			default: {
					item = Cache.mst.GetItemData(getItemData.itemId);
					// Other types look up itemId and show getCount unchanged.
					num = getItemData.getCount;
				}
				break;
		}

		// A failed lookup leaves the view as it was, apart from the fashion mark set above.
		if (item != null) {
			//アイテムデータ取得
			this.InitItemData(item, num);
			//アイコン背景設定
			this.SetItemBackground(item.itemId, item.itemType);
		}
	}

	/// <summary>
	/// マスターIDからデータのセット
	/// </summary>
	/// <param name="eventId"></param>
	/// <param name="mMainStory"></param>
	public void SetData(int eventId, MstMainStoryData mMainStory) {
		//カード表示OFF
		this.cardImage.SafeActive(false);
		//アイテム画像表示
		this.itemImage.SafeActive(true);
		//アイテム画像設定
		string str = string.Format(DEFINE_FILE.EVENT.EVENT_STORY_ICON_FORMAT, eventId);
		// The icon name is built from the event id; count, cross and card image are hidden, and
		// ViewWillApper is called here.
		this.itemImage.LoadImageName(str);
		//個数OFF
		this.txtItemCount.SafeActive(false);
		//×OFF
		this.gmoCross.SafeActive(false);

		// アイテム名は仕様にそって手動設定する
		this.txtItemName.SetLabel(mMainStory.title + " 解放");

		//displaysetting.
		this.ViewWillApper();
	}
	
	/// <summary>
	/// 成長ボード受取専用データセット
	/// </summary>
	/// <param name="item"></param>
	public void SetData(MstGrowthBoardCompleteRewardData item) {
		// Only GET_ITEM reads master item data; the other reward types use fixed labels and
		// bundled icon paths, and unlisted types keep the previous name and image.
		switch (item.rewardType) {
			case AppDefine.REWARD_TYPE.GET_ITEM:
				MstItemData itemData = Cache.mst.GetItemData(item.targetId);
				this.txtItemName.SetLabel(itemData.itemName);
				if (this.itemImage != null) {
					this.itemImage.LoadImageName(itemData.imageName);
					this.itemImage.gameObject.SetActive(true);
				}
				break;
			case AppDefine.REWARD_TYPE.CHARA_RANK:
				this.txtItemName.SetLabel("タレントランクアップ");
				if (this.itemImage != null) {
					this.itemImage.LoadImageName("item/other/talent_rankup.png");
					this.itemImage.gameObject.SetActive(true);
				}
				break;
			case AppDefine.REWARD_TYPE.LEVEL_RELEACE:
				this.txtItemName.SetLabel("レベルキャップ解放");
				this.itemImage.gameObject.SetActive(false);
				break;
			case AppDefine.REWARD_TYPE.AWAKING_COUT:
				this.txtItemName.SetLabel("覚醒");
				if (this.itemImage != null) {
					this.itemImage.LoadImageName("item/other/awaking_count.png");
					this.itemImage.gameObject.SetActive(true);
				}
				break;
			case AppDefine.REWARD_TYPE.EVOLUTION:
				this.txtItemName.SetLabel("進化");
				if (this.itemImage != null) {
					this.itemImage.LoadImageName("item/other/talent_evolution.png");
					this.itemImage.gameObject.SetActive(true);
				}
				break;
		}
		// The count is set for every reward type, and the card image is hidden afterwards.
		this.txtItemCount.SetLabel(item.num);

		this.cardImage.SafeActive(false);
	}

	/// <summary>
	/// アイテム背景画像設定
	/// </summary>
	private void SetItemBackground(int itemId, AppDefine.ITEM_TYPE itemType) {
		//nullだったら
		if (this.itemBg == null && this.imgIconBackground != null) {
			// The base fields are filled only when unset, so objects already assigned there take
			// priority over this view's images.
			this.itemBg = this.imgIconBackground.gameObject;
		}
		if (this.itemFrame == null && this.imgIconFrame != null) {
			this.itemFrame = this.imgIconFrame.gameObject;
		}

		//背景設定
		this.SetBackGround(itemId, itemType);

	}
}
