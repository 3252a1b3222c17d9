/*
 * Shows a single received item and its count. Either SetData overload sets the item, the count and
 * an optional callback. The GetItemData overload resolves card-luck items through their target ID
 * and converts the amount. When the modal appears, the stored item and count fill the views, and
 * cancel runs the callback before the base cancel handling.
 */
using UnityEngine;

/// <summary>
/// プレゼントＢＯＸ　モーダルコントローラー.
/// </summary>
public class PresentReciveModalController : ModalController
{
	[SerializeField]
	private ItemDataView itemDataView;

	[SerializeField, DisplayName("item num")]
	private UnityEngine.UI.Text txtItemNum; // アイテム数テキスト

	[SerializeField, DisplayName("カードのおしゃれアップ")]
	private GameObject gmoOsyareUp;

	[SerializeField, DisplayName("スクロールテキスト")]
	private ScrollText scrollTxtItemName; // アイテム名

	public MstItemData itemData; // item data

	private int reciveNum;

	private System.Action callback;

	/// <summary>
	/// アイテムデータセット
	/// 表示するアイテムのデータを本クラス内で保持しています.
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetData(MstItemData data, int num, System.Action _callback = null)
	{
		this.itemData = data;
		this.reciveNum = num;
		this.callback = _callback;

		// カードのおしゃれアップ
		// プレゼントBOXでは使用されないので毎回隠しておく
		GameObjectExtension.SafeActive(this.gmoOsyareUp, false);
	}

	/// <summary>
	/// 取得アイテムデータセット
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetData(GetItemData data, System.Action _callback = null)
	{
		// カードのおしゃれアップ
		GameObjectExtension.SafeActive(this.gmoOsyareUp, false);

		this.callback = _callback;

		switch(data.item.itemType)
		{
		case AppDefine.ITEM_TYPE.CARD_LUCK: // カードのおしゃれポイントアップ
			{
				// Card-luck items look up both the item and the card by targetId instead of
				// itemId.
				this.itemData = Cache.mst.GetItemData(data.targetId);

				MstCardData cardData = Cache.mst.GetCardData(data.targetId);

				// おしゃれアップポイントでさらに数を割る.
				if(cardData != null && cardData.raiseLuck > 0)
				{
					// The raw amount is divided by the card's raiseLuck; e.g. getCount 30 with
					// raiseLuck 10 shows 3, and integer division drops any remainder. A missing
					// card or a raiseLuck of 0 keeps the raw count and avoids dividing by zero.
					this.reciveNum = data.getCount / cardData.raiseLuck;
				}
				else
				{
					this.reciveNum = data.getCount;
				}

				// Only this branch shows the card-luck marker; both overloads hide it first.
				GameObjectExtension.SafeActive(this.gmoOsyareUp, true);
				break;
			}
		default: // チケット等
			{
				this.itemData = Cache.mst.GetItemData(data.itemId);
				this.reciveNum = data.getCount;
				break;
			}
		}
	}

	/// <summary>
	/// 見た目が変わるときに呼ばれる.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		// アイテム表示(プレゼントとカードのおしゃれアップで表示が変わる)
		this.itemDataView.InitItemData(this.itemData);

		if(this.scrollTxtItemName != null)
		{
			this.scrollTxtItemName.SetLabel(this.itemData.itemName);
		}

		// アイテム数
		this.txtItemNum.SetLabel(reciveNum);

		// View が動いたら親の処理
		base.ViewActionWillApper();
	}

	/// <summary>
	/// キャンセルボタンが押された時の処理.
	/// </summary>
	public override void OnCancelButton()
	{
		// The callback runs before base.OnCancelButton.
		if(this.callback != null)
		{
			this.callback();
		}

		base.OnCancelButton();
	}
}
