/*
 * Lets the user choose how many of a sale item to exchange and shows the points that count yields.
 * Awake wires the decide, cancel and step buttons and the slider, and SetData then fills the view
 * from a SaleItemListView, with the slider ranging from zero to the owned count. The slider and
 * both step buttons all write exchangeCount and call UpdateDisplay. Decide stores the chosen count
 * back into the item data before handing the view to the caller's callback, while cancel closes
 * the modal without touching that data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;


/// <summary>
/// アイテム交換数選択モーダル
/// </summary>
public class ItemSelectNumberModalController : ModalController {
	
	[Serializable]
	class GroupButton {
		public ButtonComponent	button;			// ボタン
		public Text				fixedText;		// 固定表示テキスト
		public Text				valueText;		// 可変表示テキスト
	}
	
	#region Inspector設定
	[SerializeField]
	[DisplayNameAttribute("アイテム")]
	private SaleItemListView	itemDataView;
	[SerializeField]
	[DisplayNameAttribute("ゲージ")]
	private Slider				slider;
	[SerializeField]
	[DisplayNameAttribute("最小ボタン")]
	GroupButton					minButton;
	[SerializeField]
	[DisplayNameAttribute("最大ボタン")]
	GroupButton					maxButton;
	[SerializeField]
	[DisplayNameAttribute("必要数")]
	Text						needText;
	[SerializeField]
	[DisplayNameAttribute("必要アイテムアイコン")]
	GameImageView				iconImage;
	[SerializeField]
	[DisplayNameAttribute("交換数")]
	Text						exchangeText;
	[SerializeField]
	[DisplayNameAttribute("交換アイテム名")]
	Text						itemNameText;
	#endregion
	
	public const string PREFAB_PATH = "Prefabs/Modal/Shop/ItemSelectNumberModal";

	private Action<SaleItemListView>  decideAction;
	private Action cancelAction;
	private SaleItemListView myView;
	private SaleItemData myData;
	private MstCommunicationItemData mstCcnItem;
	private int	exchangeCount = 0;
	
	//---------------------------------------------------
	// 生成時
	//---------------------------------------------------
	protected override void Awake(){
		base.Awake();
		
		// 決定ボタン有り
		decideButton.SetBtnInit(new BtnOption( "決定", ButtonComponentExtension.SEKind.DECIDE, OnDecideButton));
		
		// キャンセルボタン有り
		cancelButton.SetBtnInit(new BtnOption( "キャンセル", ButtonComponentExtension.SEKind.DECIDE, OnCancelButton));
		
		// 最大最小変更
		minButton.button.SetBtnInit(OnMinButton);
		maxButton.button.SetBtnInit(OnMaxButton);
		
		// スライダー変更時
		if(null != slider){
			slider.onValueChanged.AddListener(OnValueChanged);
		}
	}
	
	//--------------------------------------------------
	//	描画前
	//--------------------------------------------------
	protected override void ViewActionWillApper(){
		base.ViewActionWillApper();
	}
	
	//--------------------------------------------------
	//	交換アイテム情報をセットする
	//--------------------------------------------------
	public void SetData(SaleItemListView view, Action<SaleItemListView> decide, Action cancel){
		
		// A null view returns at once, leaving any earlier callbacks and data in place.
		if(null == view){
			return;
		}
		
		this.decideAction = decide;
		this.cancelAction = cancel;
		this.myView = view;
		this.myData = view.itemData;
		
		// Starts from the count already stored on the item, so reopening the modal shows the last
		// decided amount.
		exchangeCount = myData.count;
		
		if(null != itemDataView){
			itemDataView.InitDataView(myData, null);
		}
		
		// 交換に必要なアイテムの情報
		mstCcnItem = Cache.mst.GetCommuninationItemData(myData.item.itemId);
		
		MstItemData itemData = myData.item.itemData;
		
		// 必要なアイテムアイコン
		if(null != iconImage){
			iconImage.LoadImageName(itemData.imageName);
		}
		
		//最小値
		minButton.valueText.SetLabel(0);
		
		//最大値 所持数
		int maxCount = myData.item.itemCount;
		maxButton.valueText.SetLabel(maxCount);
		
		// mstCcnItem is fetched above this point because setting the slider's range or value can
		// raise onValueChanged, and that handler reads recyclePoint.
		slider.minValue = 0;
		slider.maxValue = maxCount;
		slider.value = exchangeCount;
		
		//	アイテム名　カード以外は　item.csからのアイテム名
		if( itemData.itemType == AppDefine.ITEM_TYPE.CARD ){
			
			// カードのときはキャラ名を付ける
			MstCardData cardData = Cache.mst.GetCardData( itemData.itemId );
			MstCharaData charaData = Cache.mst.GetCharaData( cardData.charactorId );
			
			// Card items get the character name placed before the formatted item text.
			string itemName = charaData.charaName + " " + string.Format(AppTextData.GetText(AppTextData.FLAG.Common, 1004, itemData.itemName));
			itemNameText.SetLabel(itemName);
			
		}else{
			itemNameText.SetLabel(itemData.itemName);
		}
		
		UpdateDisplay();
	}
	
	//----------------------------------------------
	
	public override void SetCancelButton(BtnOption option)
	{
		if (option != null)
		{
			// Keeps the caller's action and routes the button through OnCancelButton, so its
			// tutorial and busy checks run before the stored action is passed to HideModal.
			this.cancelAction = option.action;
			option.action = this.OnCancelButton;
		}
		base.SetCancelButton (option);	
	}	
	
	
	
	
	
	//----------------------------------------------
	// 表示更新
	//----------------------------------------------
	private void UpdateDisplay(){
		needText.SetLabel(exchangeCount);
		
		// 交換後のptを表示
		exchangeText.SetLabel(exchangeCount * mstCcnItem.recyclePoint);
	}
	
	//--------------------------------------------------
	// ボタンイベント
	//--------------------------------------------------
	public override void OnDecideButton(){
		HideModal(null);
		// The count is written back only on decide, so a cancelled modal leaves myData.count
		// unchanged.
		myData.count = exchangeCount;
		if(null != decideAction){
			decideAction.Invoke(myView);
		}
	}
	
	public override void OnCancelButton(){
		
		// Cancel is ignored during the tutorial or while AccessMonoManager reports a process in
		// progress.
		if(TutorialManager.isTutorial){
			return;	
		}
		
		if(AccessMonoManager.Instance.isProcess){
			return;	
		}
		
		HideModal(cancelAction);
	}
	
	private void OnMaxButton(){
		// Steps up by one, capped at the slider maximum, which is the owned count.
		if(slider.maxValue > exchangeCount){
			exchangeCount++;
			slider.value = exchangeCount;
			
			UpdateDisplay();	
		}
	}
	
	private void OnMinButton(){
		// Steps down by one and never goes below zero.
		if(0 < exchangeCount){
			exchangeCount--;
			slider.value = exchangeCount;
			
			UpdateDisplay();	
		}
	}
	
	private void OnValueChanged(float value){
		// The cast truncates any fractional slider value, so 2.7 becomes 2.
		exchangeCount = (int)value;
		UpdateDisplay();	
	}
}
