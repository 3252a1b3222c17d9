/*
 * Tells the player whether a ticket item was received. SetDate reads the player's held item and
 * its master data, picks the holding cap for the item type, and fills the title and footer texts.
 * It then shows either the before and after counts with a received message, or the current count
 * with a cannot-receive message. Only the objects for the chosen branch are activated here. Cancel
 * hides the modal and then runs the end action.
 */
using UnityEngine;

/// <summary>
/// 交流日チケットもっほい、チケカン　モーダルコントローラー.
/// </summary>
public class TicketGetModalController : ModalController 
{

	[SerializeField, DisplayName("アイテムイメージ")]
	private GameImageView imgTicketItem;		// アイテムイメージ

	[SerializeField, DisplayName("アイテムiconイメージ")]
	private GameImageView imgIconTicketItem;	// アイテムiconイメージ

	[SerializeField, DisplayName("アイテム数、親オブジェクト")]
	private GameObject gmoItemNum;	// アイテム数、親オブジェクト

	[SerializeField, DisplayName("リボンタイトル")]
	private UnityEngine.UI.Text txtRibonTitle; // リボンタイトル

	[SerializeField, DisplayName("アイテム名")]
	private UniText txtItemName;	// アイテム名

	[SerializeField, DisplayName("アイテム所持数")]
	private UniText txtItemNum;	// アイテム所持数

	[SerializeField, DisplayName("加算前アイテム数")]
	private UniText		txtItemBeforeNum;	// 加算前アイテム数

	[SerializeField, DisplayName("加算後アイテム累計所持数")]
	private UniText txtItemAfterNum;	// 加算後アイテム累計所持数

	[SerializeField, DisplayName("受け取り説明文言")]
	private UnityEngine.UI.Text txtMessageA;	// 受け取り説明文言

	[SerializeField, DisplayName("受け取り不可説明文言")]
	private UnityEngine.UI.Text txtMassageB;// 受け取り不可説明文言

	[SerializeField, DisplayName("モーダル下部文言")]
	private UnityEngine.UI.Text txtMessageUnder; // モーダル下部文言


	System.Action closeAction;

	// チケットの最大所持数
	int getTicketMaxNum;

	/// <summary>
	/// 表示データのセット
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="isGetTicket"></param>
	public void SetDate(int itemId, bool isGetTicket, System.Action endAction = null)
	{
		// Read in both branches: preItemCount and itemCount are the counts before and after the
		// grant.
		UserItemDataBase userItemData = Cache.user.GetConsumableItem(itemId); // ユーザーアイテム
		MstItemData itemData =  Cache.mst.GetItemData(itemId); // マスタアイテムデータ

		this.closeAction = endAction;

		// チケットの最大所持数を選択する処理
		this.SetHaveItemMaxNUm(itemData);

		// アイテムイラスト	-------------------------------------------------------------------------
		this.imgTicketItem.LoadImageName(itemData.imageName);
		this.imgIconTicketItem.LoadImageName(itemData.imageName);

		// リボンタイトル(アイテム名)-------------------------------------------------------------------------
		this.txtRibonTitle.SetLabel(AppTextData.GetText("Common", 40001, itemData.itemName));

		// モーダル下部文言-------------------------------------------------------------------------
		this.txtMessageUnder.SetLabel(AppTextData.GetText("Common", 40002, itemData.itemName, getTicketMaxNum));

		// アイテム受け取り可能　--------------------------------------------------------------------------
		if(isGetTicket)
		{
			this.txtItemBeforeNum.SetLabel(userItemData.preItemCount);	// 加算前アイテム数
			this.txtItemAfterNum.SetLabel(userItemData.itemCount);		// 加算後アイテム所持数
			this.txtItemName.SetLabel(AppTextData.GetText("Common", 40004, itemData.itemName));		// 加算されるアイテム名

			// The received amount is derived as a difference; e.g. preItemCount 2 and itemCount 5
			// gives 3 in the message.
			this.txtMessageA.SetLabel(AppTextData.GetText("Common", 40003, itemData.itemName, (userItemData.itemCount - userItemData.preItemCount))); // 受け取り説明文言

			GameObjectExtension.SafeActive(this.txtMessageA, true);
			GameObjectExtension.SafeActive(this.gmoItemNum, true);
		}
		else // アイテム受け取り不可
		{
			this.txtItemName.SetLabel(AppTextData.GetText("Common", 40005, itemData.itemName));			// アイテム名
			this.txtMassageB.SetLabel(AppTextData.GetText("Common", 40006, itemData.itemName, getTicketMaxNum)); // 受け取り不可説明文言
			this.txtItemNum.SetLabel(userItemData.itemCount);												// アイテムの数

			GameObjectExtension.SafeActive(this.txtMassageB, true);
			GameObjectExtension.SafeActive(this.txtItemNum, true);
		}
	}

	/// <summary>
	/// 所持MAXのセット
	/// </summary>
	void SetHaveItemMaxNUm( MstItemData itemData)
	{
		// Only the auto-play and land ticket types set a cap. For other types, getTicketMaxNum
		// keeps its previous value, which is 0 on a fresh instance.
		switch(itemData.itemType)
		{
		case AppDefine.ITEM_TYPE.AUTO_PLAY_TICKET: // もっほいチケット
			{
				this.getTicketMaxNum = AppDefine.AUTO_PLAY_TICKET_HAVE_GET_MAX_NUM;
			}
			break;

		case AppDefine.ITEM_TYPE.LAND_TICKET: // チケカン
			{
				this.getTicketMaxNum = Cache.mst.parkPlayTicketDistributeMaxNum; // チケカンチケット最大取得数の設定値を反映させるように変更
			}
			break;
		}
	}

	/// <summary>
	/// とりもちボタン クリック
	/// </summary>
	public override void OnCancelButton()
	{
		// Hides with closeAction as the completion; it is null when SetDate received no end
		// action.
		this.HideModal(this.closeAction);
	}
}
