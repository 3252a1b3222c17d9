/*
 * Asks the player to confirm exchanging one item in a paid-item event. SetData fills the message
 * with the item's name and shows the item in a list view. Decide hides the modal and then calls
 * the stored action with a count of 1.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 課金アイテムイベント　交換確認モーダル。
/// </summary>
public class LiveItemEventExchangeConfirmModalController : ModalController{
	// プレハブパス
	public const string	PREFAB_PATH = "Event/{0}/LiveItemEventExchangeConfirmModal{1}";

	// 交換アイテム
	[SerializeField]
	private LiveItemEventExchangeListDataView view;

	private Action<UserExchangeData, int>	doAction;

	private UserExchangeData	myData;

	[SerializeField][DisplayName("モーダルテキスト")]
	private Text text;
	[SerializeField][DisplayName("モーダルテキスト")]
	private string message = "下記のアイテムと{0}を交換しますか？";

	public void SetData(int eventId, UserExchangeData data, Action<UserExchangeData, int> action = null){
		this.myData = data;
		this.doAction = action;

		// 交換アイテム名
		MstItemData	myItem = Cache.mst.GetItemData( this.myData.mstData.itemId );
		// For card items the card name is used, and for other items the item name.
		string	strWord = myItem.itemType == AppDefine.ITEM_TYPE.CARD ? Cache.mst.GetCardData(myItem.itemId).cardName : myItem.itemName;
		this.text.SetLabel( string.Format( this.message, strWord ) );

		this.view.SetData( eventId, data, null );
	}

	public override void OnDecideButton(){
		// The action runs inside HideModal's callback and always asks for one exchange.
		HideModal( () => {
			if( doAction != null ){
				doAction( myData, 1 );
			}
		});
	}
}
