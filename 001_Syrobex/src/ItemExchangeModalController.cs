/*
 * Modal that lets the player choose with a slider how many units to exchange. SetData stores the
 * callbacks and rates, caps the slider maximum so the displayed cost stays within dispMaxValue,
 * and fills the source item and exchange views. Each slider change then goes to UpdateDisplay,
 * which updates currentCount and the exchange view. Deciding hides the modal and passes the chosen
 * count to decideAction. Cancelling is ignored during a tutorial or while an access is in
 * progress.
 */
#pragma warning disable 0108

using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemExchangeModalController : ModalController
{

	#region SerializeField
	[SerializeField, DisplayName("交換対象アイテム")] private ItemDataView exchangeItemView;
	[SerializeField, DisplayName("スライダー")] private CommonSlider slider;
	[SerializeField, DisplayName("交換ビュー")] private ItemExchangeVeiw exchangeVeiw;
	[SerializeField, DisplayName("交換アイテム所持数の単位")] private Text txtHavingExItemUnit;
	[SerializeField, DisplayName("交換アイテム消費数の単位")] private Text txtUseExItemUnit;
	[SerializeField, DisplayName("交換/変換の文言")] private Text txtExchangeUnit;
	[SerializeField]private Text txtGaugeMax;
	[SerializeField]private Text txtGaugeMin;

	#endregion SerializeField

	#region Variable

	// 表示数上限
	[SerializeField, DisplayName("これ以上は表示不可")] private int dispMaxValue = 999;

	public const string PREFAB_PATH = "Prefabs/Modal/Common/ItemExchangeModal";
	Action<int> decideAction;
	Action cancelAction;

	private int currentCount;
	private int exchangeCost = 1;
	private int increaseCount = 1;
	/// <summary>
	/// Source units consumed for the current count; 4 units at cost 25 gives 100.
	/// </summary>
	private int useItemCount { get{return currentCount * exchangeCost; } }

	#endregion Variable

	#region Function

	protected override void Awake()
	{
		base.Awake();
		decideButton.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), BtnOption.TYPE.POSITIVE, OnDecideButton), true);
		cancelButton.SetBtnInit(new BtnOption("キャンセル", BtnOption.TYPE.NEGATIVE, OnCancelButton), true);
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	public void SetData(UserItemDataBase exchangeItem, MstItemData getItem, int startCnt, int cost,int increaseRate, int maxCount, int minCount, Action<int> decide, Action cancel)
	{
		decideAction = decide;
		cancelAction = cancel;
		// currentCount starts at startCnt, so deciding without moving the slider returns startCnt.
		currentCount = startCnt;
		exchangeCost = cost;
		increaseCount = increaseRate;

		// 何所持数量可能か
		if(maxCount * exchangeCost > dispMaxValue)
		{
			// Integer division rounds down. With dispMaxValue 999 and cost 100, a maximum of 20
			// becomes 9, so the gauge top reads 900.
			maxCount = dispMaxValue / exchangeCost;
		}

		// The gauge labels show costs while the slider works in counts.
		txtGaugeMax.SetLabel(maxCount * exchangeCost);
		txtGaugeMin.SetLabel(minCount * exchangeCost);
		slider.SetData(maxCount, minCount, startCnt, UpdateDisplay);

		SetItemDataView(exchangeItem.itemData, exchangeItem.itemCount);
		// Both arguments are startCnt here, so the view opens with startCnt times cost consumed
		// and startCnt times increaseCount received.
		SetExchangeView(currentCount, startCnt, getItem);
	}

	public void SetData(UserGashaPointData userGashaPoint, MstItemData getItem, int startCnt, int cost, int increaseRate, int maxCount, int minCount, Action<int> decide, Action cancel = null)
	{
		// Wraps the gasha point balance as a UserItemDataBase so the item overload handles it;
		// cancel defaults to null here.
		SetData(new UserItemDataBase(userGashaPoint.mstData.itemId, userGashaPoint.point), getItem, startCnt, cost, increaseRate, maxCount, minCount, decide, cancel);
	}

	private void SetItemDataView(MstItemData itemData, int count)
	{
		exchangeItemView.InitItemData(itemData, count);

		// Gasha point items use point and exchange wording; all other item types use count and
		// conversion wording.
		if(itemData.itemType == AppDefine.ITEM_TYPE.GASHA_POINT_LIMIT 
			|| itemData.itemType == AppDefine.ITEM_TYPE.GASHA_POINT_NO_LIMIT)
		{
			txtUseExItemUnit.SetLabel("消費pt数");
			txtHavingExItemUnit.SetLabel("所持");
			txtExchangeUnit.SetLabel("交換");
		}
		else
		{
			txtUseExItemUnit.SetLabel("個数");
			txtHavingExItemUnit.SetLabel("所持数");
			txtExchangeUnit.SetLabel("変換");
		}
	}

	public void SetExchangeView(int currentValue, int exchangeValue, MstItemData itemData)
	{
		exchangeVeiw.SetData(currentValue * exchangeCost, exchangeValue * increaseCount, itemData);
	}

	public override void SetCancelButton(BtnOption option)
	{
		// The supplied action is kept as cancelAction and replaced with OnCancelButton, so the
		// tutorial and in-progress guards still run before it.
		if(option != null)
		{
			cancelAction = option.action;
			option.action = OnCancelButton;
		}

		base.SetCancelButton(option);
	}

	protected void UpdateDisplay(int value)
	{
		currentCount = value;

		// This uses the new count for both sides: at cost 25 and increaseCount 2, a value of 4
		// shows 100 consumed and 8 received.
		exchangeVeiw.UpdateData(useItemCount, currentCount * increaseCount);
	}

	public override void OnDecideButton()
	{
		HideModal();
		// Called after hiding and without a null check, so a decide callback must be supplied.
		decideAction(currentCount);
	}

	public override void OnCancelButton()
	{
		// チュートリアル中はModalを開けさせない
		if(TutorialManager.isTutorial)
		{
			return;
		}
		// 通信中は閉じれない
		if(ContentsBehaviour<AccessMonoManager>.Instance.isProcess)
		{
			return;
		}
		HideModal(cancelAction);
	}
	#endregion Function
}
