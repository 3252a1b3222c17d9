/*
 * Lets the user choose how many of an exchange item to trade, using a slider and two step buttons.
 * SetData works out the largest allowed count from the user's points and the remaining stock.
 * exchangeCount follows every slider change, and UpdateDisplay shows the total cost. Decide hides
 * the modal and passes the data and count to the caller. Cancel is blocked during the tutorial or
 * while a request is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 交換モーダル
/// </summary>
public class ExchangeModalController : ModalController{

	[SerializeField][DisplayName("交換アイテム")]
	private ExchangeListDataView view;

	[SerializeField][DisplayName("ゲージ")]
	private Slider slider;

	/// <summary>
	/// This class is serializable so the inspector can assign each button's parts together.
	/// </summary>
	[Serializable]
	private class GroupButton{
		public ButtonComponent	button;
		public Text				fixedText;
		public Text				valueText;
	}

	[SerializeField][DisplayName("最小ボタン")]
	private GroupButton		minButton;

	[SerializeField][DisplayName("最大ボタン")]
	private GroupButton		maxButton;

	[SerializeField][DisplayName("必要数")]
	private Text			needText;

	[SerializeField][DisplayName("必要アイテムアイコン")]
    private GameImageView	iconImage;

	[SerializeField][DisplayName("交換数")]
	private Text			exchangeText;

	[SerializeField][DisplayName("交換アイテム名")]
    private Text            itemNameText;

	public const string	PREFAB_PATH = "Prefabs/Modal/Event/ExchangeModal";

	private Action<UserExchangeData, int>	decideAction;
	private Action			cancelAction;

	private UserExchangeData	myData;
	private int					exchangeCount;

	protected override void Awake() {
		base.Awake();

		// Both buttons get the same label text and CLOSE tag, and each is wired to its own
		// handler.
		this.decideButton.SetBtnInit(new BtnOption(AppTextData.GetText(AppTextData.FILE_TYPE.APARTMENT, 0), BtnOption.BTNTAG.CLOSE, this.OnDecideButton ), true );
		this.cancelButton.SetBtnInit(new BtnOption(AppTextData.GetText(AppTextData.FILE_TYPE.APARTMENT, 0), BtnOption.BTNTAG.CLOSE, this.OnCancelButton ), true );

		this.minButton.button.SetBtnInit(this.OnMinButton,true);
		this.maxButton.button.SetBtnInit(this.OnMaxButton,true);

		// Every slider change goes to OnValueChanged, which makes the slider the source of
		// exchangeCount.
		if( null != this.slider ){
			this.slider.onValueChanged.AddListener( this.OnValueChanged );
		}
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	public void SetData(int eventId, UserExchangeData data, Action<UserExchangeData, int> decide, Action cancel = null ){
		if( data == null )	return;

		this.decideAction = decide;
		this.cancelAction = cancel;
		this.myData = data;

		UserSugorokuData myData = Cache.user.GetSugorokuData( eventId );

		MstExchangeData mstData = data.mstData;

		this.view.SetData( eventId, data, null );

		if( null != this.iconImage ){

			var mstEvent = Cache.mst.GetSugorokuData(eventId);
			this.iconImage.LoadImageName(mstEvent.item.imageName);
		}

		// The remaining stock is the limit unless sugoroku data exists. For example, 250 points, a
		// cost of 100 and 5 left gives min(250/100, 5) = min(2, 5) = 2.
		int maxCount = data.remnant;
		if( myData != null ){
			maxCount = Mathf.Min( myData.point / mstData.point, data.remnant );
		}
		this.maxButton.valueText.SetLabel( maxCount );

		// Raising minValue to 1 clamps the value up from 0, and that change reaches exchangeCount
		// through the listener.
		this.slider.value = 0.0f;
		this.slider.minValue = 1.0f;
		this.slider.maxValue = maxCount;
		var mstItemData = mstData.item;
		if(mstItemData.itemType == AppDefine.ITEM_TYPE.CARD){
			// カード
			var mstCardData = Cache.mst.GetCardData(mstItemData.itemId);
			var mstCharaData = Cache.mst.GetCharaData(mstCardData.charactorId);
			// Card rewards show the character name before the formatted item text, and other items
			// show only their item name.
			var name = mstCharaData.charaName + " " + string.Format(AppTextData.GetText(AppTextData.FILE_TYPE.COMMON, 1004, mstItemData.itemName), new object[0] );
			this.itemNameText.SetLabel( name );
		}
		else{
			this.itemNameText.SetLabel( mstItemData.itemName );
		}
	}

	/// <summary>
	/// キャンセルボタン設定.
	/// </summary>
	public override void SetCancelButton( BtnOption option ){
		// The caller's action is kept as cancelAction and replaced with OnCancelButton, so the
		// tutorial and in-progress checks still apply.
		if( option != null ){
			this.cancelAction	= option.action;
			option.action		= this.OnCancelButton;
		}
		base.SetCancelButton( option );
	}

	private void UpdateDisplay(){
		MstExchangeData mstData = this.myData.mstData;

		// For example, a count of 3 at 100 points each shows 300.
		this.needText.SetLabel( this.exchangeCount * mstData.point );
		this.exchangeText.SetLabel( this.exchangeCount );
	}

	/// <summary>
	/// 決定ボタンの処理.
	/// </summary>
	public override void OnDecideButton()
	{
		// The modal is hidden before decideAction gets the data and the chosen count.
		this.HideModal();

		if( this.decideAction != null ){
			this.decideAction(this.myData, this.exchangeCount );
		}
	}

	/// <summary>
	/// キャンセルボタンの処理.
	/// </summary>
	public override void OnCancelButton()
	{
		//チュートリアル中はキャンセルボタンの挙動を無効化する
		if( TutorialManager.isTutorial == true ){ return; }
		//通信中の時は押下を無効化する
		if( ContentsBehaviour<AccessMonoManager>.Instance.isProcess == true ){ return; }

		this.HideModal( this.cancelAction );
	}

	// 最大ボタン
	private void OnMaxButton(){
		// The count goes up by one per press and stops at the slider maximum. Setting the slider
		// value also runs OnValueChanged with the same count.
		if( this.slider.maxValue > this.exchangeCount ){
			this.exchangeCount++;
			this.slider.value = this.exchangeCount;
			this.UpdateDisplay();
		}
	}

	private void OnMinButton(){
		// The count goes down by one per press and never below 1, matching the slider minimum.
		if( this.exchangeCount > 1 ){
			this.exchangeCount--;
			this.slider.value = this.exchangeCount;
			this.UpdateDisplay();
		}
	}

	private void OnValueChanged( float value ){
		// Casting to int cuts off any fraction of the slider value.
		this.exchangeCount = (int)value;
		this.UpdateDisplay();
	}

}
