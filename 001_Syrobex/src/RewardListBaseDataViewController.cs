using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベント報酬リスト共通.
/// </summary>
public class RewardListBaseDataViewController : PrefabBehaviour {

	/// <summary>
	/// アイテムグループ.
	/// </summary>
	[HeaderAttribute("アイテムグループ")][SerializeField][DisplayName("アイテムグループ")] private GameObject gmoItemGroup;
	/// <summary>
	/// アイテムアイコン.
	/// </summary>
	[SerializeField][DisplayName("アイテムイメージ")] private GameImageView imgItemIcon;
	/// <summary>
	/// カードグループ.
	/// </summary>
	[HeaderAttribute("カードグループ")][SerializeField][DisplayName("カードグループ")] private GameObject gmoCardGroup;
	/// <summary>
	/// カードアイコン.
	/// </summary>
	[SerializeField][DisplayName("カードイメージ")] private GameImageView imgCardIcon;
	/// <summary>
	/// 個数.
	/// </summary>
	[SerializeField][DisplayName("アイテム数")] private Text txtItemNum;
	/// <summary>
	/// アイテム名.
	/// </summary>
	[SerializeField][DisplayName("アイテム名")] private Text txtItemName;

	/// <summary>
	/// 報酬の閲覧 引数のアイテムの報酬の獲得
	/// </summary>
	/// <param name="mItem">M item.</param>
	/// <param name="num">Number.</param>
	public void InitDataView(MstItemData mItem, int num){
		// Both groups are hidden first, so a reused view shows only the group for the current item
		// type.
		gmoItemGroup.SafeActive(false);
		gmoCardGroup.SafeActive(false);
		if(mItem.itemType == AppDefine.ITEM_TYPE.CARD){
			gmoCardGroup.SafeActive(true);
			imgCardIcon.LoadImageName(mItem.imageName);
			// Cards take their display name from the card master, not from the item name.
			txtItemName.SetLabel(Cache.mst.card[mItem.itemId].itemName);
		}else{
			gmoItemGroup.SafeActive(true);
			imgItemIcon.LoadImageName(mItem.imageName);
			txtItemName.SetLabel(mItem.itemName);
		}
		txtItemNum.SafeActive(true);
		// Shown as "×" followed by the count, for example "×3".
		txtItemNum.SetLabel("×" + num);

		ViewWillApper();
	}

	/// <summary>
	/// ストーリー報酬の閲覧.
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="mMainStory">Main story data.</param>
	public void InitDataView(int eventId, MstMainStoryData mMainStory){
		gmoCardGroup.SafeActive(false);
		gmoItemGroup.SafeActive (true);
		string imagePath = string.Format( DEFINE_FILE.EVENT.EVENT_STORY_ICON_FORMAT, eventId);
		imgItemIcon.LoadImageName(imagePath);
		// Story rewards have no count, so the count label is hidden.
		txtItemNum.SafeActive(false);
		txtItemName.SetLabel(mMainStory.title + " 解放");

		ViewWillApper();
	}
}
