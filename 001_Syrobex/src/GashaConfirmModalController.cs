/*
 * Builds a confirmation modal shown before a draw. SetData stores the roll count and gasha, and
 * must run before the modal appears, because ViewActionWillApper dereferences selectGashaData. On
 * appear, the code finds the master gasha, the payment pattern for that roll count and the item it
 * costs. It then shows the held count before and after paying, with a shortage notice when the
 * result is negative.
 */
using UnityEngine;
using UnityEngine.UI;

public class GashaConfirmModalController : ModalController
{
	[SerializeField]
	private Text txtCountTitle;
	
	[SerializeField]
	private Text txtBeforeCount;
	
	[SerializeField]
	private Text txtAfterCount;
	
	[SerializeField]
	private Text txtNotice;
	
	/// <summary>
	/// 回数
	/// </summary>
	public int rollCount = 0;
	
	/// <summary>
	/// ガシャデータ
	/// </summary>
	public GashaData selectGashaData = null;

	/// <summary>
	/// データをセットする
	/// </summary>
	public void SetData (int rollCount, GashaData selectGashaData)
	{
		// Only stores the values; all lookups happen when the view is about to appear.
		this.rollCount = rollCount;
		this.selectGashaData = selectGashaData;
	}
	
	/// <summary>
	/// 表示する直前
	/// </summary>
	protected override void ViewActionWillApper ()
	{
		// ガシャのマスターデータ
		var mstGasha = Cache.mst.gasha[selectGashaData.gashaId];
		
		// パターンデータ
		var patternData = Cache.mst.gashaPayment[selectGashaData.GetRollInfo(-1)[rollCount]];
		
		// 使用アイテムのマスターデータ
		var mstItem = Cache.mst.item[patternData.itemId];
		
		int useBeforeCount = 0;
		// For the three game-money item types the balance is the stone count; for other items it
		// is the consumable count under that item id.
		if(mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY || mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE || mstItem.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_FREE)
		{
			useBeforeCount = Cache.user.param.stone;
		}
		else
		{
			useBeforeCount = Cache.user.consumableItem[mstItem.itemId].itemCount;
		}
		
		// 使用後の数
		int useAfterCount = useBeforeCount - patternData.num;
		
		// 名称
		txtTitle.SetLabel(mstGasha.name);
		txtMessage.SetLabel(string.Format("{0}を{1}個使用して\nガシャを{2}回引きますか？", mstItem.itemName, patternData.num, rollCount));
		txtCountTitle.SetLabel(string.Format("所持{0}", mstItem.itemName));
		txtBeforeCount.SetLabel(useBeforeCount);
		txtAfterCount.SetLabel(useAfterCount);
		// The notice shows the negated remainder: holding 3 with a cost of 5 gives -2, so it reads
		// 2. It is built every time but shown only when the remainder is below zero.
		txtNotice.SetLabel(string.Format("所持{0} {1} 不足しています。", mstItem.itemName, -useAfterCount));
		if(useAfterCount < 0)
		{
			UtilComponent.SetActive(txtNotice.gameObject, true);
		}
		else
		{
			UtilComponent.SetActive(txtNotice.gameObject, false);
		}
		// The base class is called after every label is set.
		base.ViewActionWillApper ();
	}
}
