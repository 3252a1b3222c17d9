/*
 * Fills one reward or item cell with a name, an image, a count and a got or not-got frame, from
 * whichever kind of master or user data the caller holds. The overloads for item data funnel into
 * the MstItemData version for name and image and then write their own count. The reward-board
 * version maps each reward type to a fixed label and image. SetCompIcon later switches the frame
 * state, and OnPushed passes the cell back to the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CompleteItemDataView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("アイテム画像")]
	private GameImageView itemImage;
	[SerializeField]
	[DisplayName("アイテム名")]
	private Text txtItemName;
	[SerializeField]
	[DisplayName("アイテム個数")]
	private Text txtItemCount;
	[SerializeField]
	[DisplayName("入手フレーム")]
	private GameObject gmoGetFrame;
	[SerializeField]
	[DisplayName("未入手フレーム")]
	private GameObject gmoNotGetFrame;
	[SerializeField]
	[DisplayName("入手アイコン")]
	private GameObject gmoGetIcon;

	/// <summary>
	/// Keeps the user item from the last user-item setup, even when that setup was given null.
	/// </summary>
	public UserItemDataBase userItem;

	private Action<CompleteItemDataView> pushedAction;

	public CompleteItemDataView ()
	{

	}

	public void InitItemData(MstGrowthBoardCompleteRewardData item, Action<CompleteItemDataView> pushedAction = null){		
		switch ((AppDefine.REWARD_TYPE)item.rewardType) {
		case AppDefine.REWARD_TYPE.GET_ITEM:

			MstItemData itemData = Cache.mst.GetItemData(item.targetId);
			txtItemName.SetLabel(itemData.itemName);
			if(itemImage != null){
				itemImage.LoadImageName(itemData.imageName);
				itemImage.gameObject.SetActive(true);
			}
			break;
		case AppDefine.REWARD_TYPE.CHARA_RANK:
			txtItemName.SetLabel ("タレントランクアップ");
			if(itemImage != null){
				itemImage.LoadImageName("item/other/talent_rankup.png");
				itemImage.gameObject.SetActive(true);
			}
			break;
		case AppDefine.REWARD_TYPE.LEVEL_RELEACE:
			txtItemName.SetLabel ("レベルキャップ解放");
			// Level cap release has no image of its own, so the image is hidden.
			if(itemImage != null){
				itemImage.gameObject.SetActive (false);
			}
			break;
		case AppDefine.REWARD_TYPE.AWAKING_COUT:
			txtItemName.SetLabel ("覚醒");
			if(itemImage != null){
				itemImage.LoadImageName("item/other/awaking_count.png");
				itemImage.gameObject.SetActive(true);
			}
			break;
		case AppDefine.REWARD_TYPE.EVOLUTION:
			txtItemName.SetLabel ("進化");
			if(itemImage != null){
				itemImage.LoadImageName("item/other/talent_evolution.png");
				itemImage.gameObject.SetActive(true);
			}
			break;
		}
		// The count and the hidden got-frame apply to every reward type, including any that the
		// switch does not match.
		txtItemCount.SetLabel ( item.num);
		gmoGetFrame.SafeActive (false);
	}

	public void InitItemData(MstItemData item,int itemCount, Action<CompleteItemDataView> pushedAction = null){
		this.InitItemData (item,pushedAction);
		// The count is written after the shared name and image setup, as a plain integer through
		// {0:D}.
		this.txtItemCount.SetLabel (string.Format("{0:D}",itemCount));
	}

	public void InitItemData(MstItemData item, Action<CompleteItemDataView> pushedAction = null){
		this.pushedAction = pushedAction;
		switch ((AppDefine.ITEM_TYPE)item.itemType) {
		// Card items hide the image, card-luck items leave the image as it was, and every other
		// type loads its own image.
		case AppDefine.ITEM_TYPE.CARD:
			if(itemImage != null){
				itemImage.gameObject.SetActive (false);
			}
			break;
		case AppDefine.ITEM_TYPE.CARD_LUCK:
			break;
		default:
			if(itemImage != null){
				itemImage.LoadImageName(item.imageName);
				itemImage.gameObject.SetActive(true);
			}
			break;
		}
		txtItemName.SetLabel(item.itemName);
	}

	public void InitItemData(UserItemDataBase userItem, Action<CompleteItemDataView> pushedAction = null){
		this.userItem = userItem;
		if (userItem == null) {
			return;
		}
		this.InitItemData (this.userItem.itemData,pushedAction);
		this.txtItemCount.SetLabel (string.Format("{0:D}",this.userItem.itemCount));
	}

	public void InitItemData(MstRewardBaseData rewardData, Action<CompleteItemDataView> pushedAction = null){
		// Name and image are filled only for item rewards found in the item master; the count is
		// written either way.
		if(rewardData.isItemData && Cache.mst.item.ContainsKey(rewardData.rewardId)){
			InitItemData(Cache.mst.item[rewardData.rewardId],pushedAction);
		}
		txtItemCount.SetLabel(string.Format("{0:D}",rewardData.rewardValue));
	}

	private void OnPushed(){
		if(pushedAction != null){
			pushedAction(this);
		}
	}

	/// <summary>
	/// A set cell shows the got icon and frame and hides the not-got frame; clearing it does the
	/// reverse.
	/// </summary>
	public void SetCompIcon(bool isSet){
		gmoGetIcon.SafeActive (isSet);	
		gmoGetFrame.SafeActive (isSet);		
		gmoNotGetFrame.SafeActive (!isSet);
	}
}
