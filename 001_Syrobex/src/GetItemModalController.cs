/*
 * Shows one gained item with its count before, after and gained. SetData fills the labels and
 * keeps the item; ViewActionPrep queues a download of the item's image on the access manager and
 * continues the base opening only from the downloader's completion, opening directly when no item
 * was set. SetCautionText and SetCautionTextActive control the caution line, and cancel hides the
 * modal with the stored action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GetItemModalController : ModalController {
	//--- Inspector変数 ---
	[SerializeField, DisplayName("注意文言")]
	private Text cautionText;

	[SerializeField, DisplayName("アイテム")]
	private ItemDataView itemDataView;

	[SerializeField, DisplayName("獲得前所持数")]
	private Text beforeCountText;
	
	[SerializeField, DisplayName("獲得後所持数")]
	private Text afterCountText;

	[SerializeField, DisplayName("獲得数")]
	private Text CountText;
	
	//--- Private変数 ---
	private MstItemData itemData;	// アイテムデータ

	private Action cancelAction;	// キャンセル時のコールバック

	#region 初期化

	/// <summary> 初期化 </summary>
	public void SetData(GetItemData data ,Action action = null ) {
		
		// Null data returns before anything is stored, including the cancel action.
		if (data == null) { return; }
		
		cancelAction = action;
		
		itemData = data.item;
		
		// Recycling items skip the item view, but their counts are still written.
		if (itemData.itemType != AppDefine.ITEM_TYPE.RECYCLING_ITEM) {
			
			this.itemDataView.InitItemData(this.itemData);
		}
		
		this.beforeCountText.SetLabel(data.prevNum);
		this.afterCountText.SetLabel(data.afterNum);
		this.CountText.SetLabel(data.getCount);
	}
	
	/// <summary> モーダルが開き始めて、見えるようになった時に発生するイベント </summary>
	protected override void ViewActionPrep() {

		//ダウンロードが必要なものは、準備をする
		if (itemData != null) {

			// base.ViewActionPrep runs from the downloader's completion, so the modal opens only
			// after the queued images are handled.
			ResourceDownLoad downloader = new ResourceDownLoad((_keeper) => base.ViewActionPrep());
			switch (itemData.itemType) {
			case AppDefine.ITEM_TYPE.CARD:
				// A card downloads its card image; when the card has no master entry nothing is
				// added, but the downloader is still queued.
				MstCardData cardData = Cache.mst.GetCardData(itemData.itemId);
				if (cardData != null) {
					downloader.AddImage(cardData.GetCardImageFilePath(0));
				}
				break;
			case AppDefine.ITEM_TYPE.CARD_LUCK:
			case AppDefine.ITEM_TYPE.APART_INTERIOR:
				//ダウンロード不用
				break;
			default:
				downloader.AddImage(itemData.imageName);
				break;
			}

			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(downloader
			                                                              , Access.LOADER_TYPE.Normal
			                                                              , Access.LOADER_TYPE.DownloadProgress);
		} else {
			base.ViewActionPrep();
		}
	}


	#endregion

	/// <summary> 注意文言の設定 </summary>
	public void SetCautionText(string text) {
		cautionText.SetLabel(text);
	}

	/// <summary> 注意文言の表示切替 </summary>
	public void SetCautionTextActive(bool isActive) {
		cautionText.gameObject.SafeActive (isActive);
	}

	//--- Override function ---

	/// <summary> [ボタンの実装用メソッド] キャンセルボタンを押した時の処理 </summary>
	public override void OnCancelButton() {
		HideModal(cancelAction);
	}


}
