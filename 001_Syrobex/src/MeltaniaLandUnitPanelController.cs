/*
 * Runs the formation screen for park units. ViewActionPrep picks the unit to center from the page
 * argument or the cached main unit, requests talent/top and continues once the response arrives.
 * Instantiation builds a sorted list of park units, and UnitListView registers each created unit
 * view in two dictionaries. When the scroll centers a new unit, SettingUnitParam updates the bonus
 * total and moves the SD characters from the previous unit to the new one, with targetId tracking
 * which unit holds them. Button handlers toggle card/SD and bonus/event displays on every view,
 * change the main unit and open related pages.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Syrobex;

/// <summary>
/// メリーゴーランドゲーム編成画面
/// </summary>
public class MeltaniaLandUnitPanelController : TalentTopPanelController
{
	[SpaceAttribute]
	[SerializeField]
	[DisplayName("特効リストボタン")]
	private ButtonComponent btnSpecific;
	/// <summary>
	/// SD表示/カード表示切り替えボタン
	/// </summary>
	[SerializeField]
	[DisplayName("SD表示/カード表示切り替えボタン")]
	private ButtonComponent btnViewChange;
	/// <summary>
	/// SD表示/カード表示切り替えボタンテキスト
	/// </summary>
	[SerializeField]
	[DisplayName("切り替えボタンテキスト")]
	private Text txtViewChangeButton;
	/// <summary>
	/// グレーアウト
	/// </summary>
	[SerializeField]
	[DisplayName("Grayout")]
	private GameObject gmoGrayOut;

	/// <summary>
	/// ユニットリストデータビュー
	/// </summary>
	private Dictionary<int, MeltaniaLandUnitDataView> dicUnitDataView = new Dictionary<int, MeltaniaLandUnitDataView>();

	/// <summary>
	/// UnitCardDataViewTypeのタイプ
	/// </summary>
	private MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE viewType = MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.SD;
	/// <summary>
	/// ユニットのビューの切り替えフラグ
	/// Falseの場合は特効表示
	/// Trueの場合はイベント表示
	/// </summary>
	private bool isSpecificDataView;

	/// <summary>
	/// 前回のユニットのIDをもとに最初に表示するユニットを決める
	/// </summary>
	private int targetId;
	private UserUnitData userUnitData;
	/// <summary>
	/// スクロール移動中フラグ
	/// </summary>
	private bool isScrollMove;

	protected override void Update()
	{
		// On the first update, the scroll is centered on the unit whose id matches selectUnitId.
		if (isFirst) {
			// 遷移元から来た時は何の違和感もなく変えて欲しい！
			for (var i = 0; i < unitDataList.Count; i++) {
				var unit = unitDataList [i];
				if (null != unit && null != centerOn && unit.unitId == selectUnitId) {
					centerOn.CenterOn (i, false);
				}
			}
			isFirst = false;
		}
		base.Update();

		// 移動中は暗幕を表示する
		if (centerOn.isMoving) {
			// isScrollMove makes the grayout hide once when movement stops instead of on every
			// frame.
			isScrollMove = true;
			gmoGrayOut.SafeActive (true);
		} else {
			if(isScrollMove){
				gmoGrayOut.SafeActive (false);
				isScrollMove = false;
			}
		}
	}

	protected override void ViewActionPrep()
	{
		userUnitData = GetArgument<UserUnitData>();
		// Without a page argument, the cached park main unit is selected.
		selectUnitId = null == userUnitData ? Cache.user.param.meltanialandMainUnitId : userUnitData.unitId;

		// Starts equal to the selection, so CreateSdCharaView does nothing until the centered unit
		// changes.
		targetId = selectUnitId;

		// Both dictionaries are cleared here and refilled by UnitListView as the views are
		// created.
		unitDataViewDict.Clear ();
		dicUnitDataView.Clear ();

		if (isFirst) {
			gmoGrayOut.SafeActive (false);
		}

		IDictionary<object, object> param = new Dictionary<object, object>(){
			{"unit_type", 2},
		};
		// Preparation finishes in ResponseSuccessTalentTop, which calls ViewPreped.
		RequestApiAccess("talent/top", param, ResponseSuccessTalentTop);
	}

	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		foreach(var unit in Cache.user.unit.Values){
			if(null != unit.unitCardData){
				foreach(var card in unit.unitCardData.Values){
					downloader.AddCardListImage (card.mstCard, card.awakingCount, true, Cache.CACHE_TYPE.PAGE);
					downloader.AddCostumeResource (card.costumeData, true, Cache.CACHE_TYPE.PAGE);	
					downloader.AddImage("meltanialand/unit/background.png", false, false, Cache.CACHE_TYPE.PANEL);
				}
			}
		}
	}

	protected override void ViewActionInstantiate()
	{
		this.SetUnitData ();

		// 表示中のユニットビューを取得する
		centerOn.centerChangedAction = SettingUnitParam;

		// SD/カード表示切り替えボタン
		if (null != btnViewChange) {
			btnViewChange.SetBtnInit (OnChangeViewButton);
		}

		// ユニットの特効リストボタン
		if(null != btnSpecific){
			btnSpecific.SetBtnInit (OnSpecificButton);
		}

		base.ViewActionInstantiate();
	}

	protected override void ViewActionWillApper()
	{
		ContentsBehaviour<PageManager>.Instance.SetBackGroundImage("meltanialand/unit/background.png");

		// ユニットデータビューをセットしてあげる
		CreateUnitDataViewList();

		base.ViewActionWillApper();
	}

	/// <summary>
	/// ユニットデータとマスターからユニットリストを作成
	/// </summary>
	private void CreateUnitDataViewList()
	{
		centerPruralDataView = null;
		// Clearing the center view first lets UnitListView set it again for the selected unit
		// while the views are rebuilt.
		dataViewList.InitData(unitDataList, "Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitDataView", UnitListView);
	}

	/// <summary>
	/// 中心となったユニットのパラメーター表示なので、最初に表示されたユニットにはナシ
	/// オブジェクトが作られてしまったら呼ばれるものなので、直接作ったオブジェクトには適応されない
	/// </summary>
	/// <param name="obj"></param>
	private void SettingUnitParam(GameObject obj = null)
	{
		// 表示中のカードから来る
		UnitParamGameObjectSetting(obj);
		// トータルの特効設定
		if (!isFirst) {
			// During the first build, only the view-level parameters are set; the total and SD
			// changes wait until Update clears isFirst.
			SetTotalSpecific ();

			// SDキャラの表示
			CreateSdCharaView ();
		}

		if (null != centerPruralDataView) {
			centerPruralDataView.CenterSkillMarkerClear ();
		}
	}

	private void ResponseSuccessTalentTop(ServerAccess access = null, AppData data = null)
	{
		Cache.user.SetCardBadge (data);
		ViewPreped ();
	}

	/// <summary>
	/// ユニットリストのセットアップビュー
	/// </summary>
	/// <param name="prefabComponent"></param>
	/// <param name="data"></param>
	private void UnitListView(PrefabBehaviour prefabComponent, System.Object data)
	{
		var unitData = data as UserUnitData;
		var unitDataView = prefabComponent as MeltaniaLandUnitDataView;
		unitDataView.ChangeCenterAnimation(false);
		unitDataView.InitView (unitData, viewType, isSpecificDataView, CardSelect, NextCardDetail);
		unitDataView.ViewWillApper ();

		// A rebuilt view for the same unit replaces the old entry, so each unit id maps to its
		// latest view in both dictionaries.
		if (!unitDataViewDict.ContainsKey(unitData.unitId)) {
			unitDataViewDict.Add (unitData.unitId, unitDataView);
			dicUnitDataView.Add (unitData.unitId, unitDataView);
		} else {
			dicUnitDataView [unitData.unitId] = unitDataView;
			unitDataViewDict [unitData.unitId] = unitDataView;
		}

		// 中央に見せるために必要な設定
		// 最終的にはCenterOnを使用して中心を探して欲しい
		if (selectUnitId == unitData.unitId) {
			// The selected unit becomes the center view and loads its SD characters at once,
			// rather than waiting for a center change.
			centerPruralDataView = unitDataView;
			unitDataView.CreateSdCharaView ();
			SettingUnitParam ();
		}
	}

	/// <summary>
	/// ユニットリストの取得
	/// </summary>
	private void SetUnitData()
	{
		unitDataList.Clear ();

		foreach (System.Collections.Generic.KeyValuePair<int, UserUnitData> kvp in Cache.user.unit) {
			// TL-ユニットのみココにはいる
			if(kvp.Key > AppDefine.UNIT_ID_MELTANIALAND_BASE){
				unitDataList.Add (kvp.Value);
			}
		}

		unitDataList.Sort((a, b) => {
			// Ascending by unit id; for example, ids 12 and 10 return 2, which places 10 first.
			return a.unitId - b.unitId;
		});
	}

	// ユニット編成作成が成功した場合にメインユニット設定もしてやる
	protected override void OnSuccessRequestUnit(ServerAccess access = null, AppData data = null)
	{
		if (data.ContainsKey ("action")) {
			AppData actData = data ["action"];

			// 表示の更新は値があった時だけ
			if (actData.ContainsKey ("main_unit_id")) {
				Cache.user.param.UpdateMeltaniaLandMainUnitData (actData);
			}
		}
		// 見た目の並びを再度作る
		unitDataList = UserCardSet(unitDataList);

		// もう一度表示構成どうにかする
		CreateUnitDataViewList();
	}

	/// <summary>
	/// Changes the view button.
	/// </summary>
	private void OnChangeViewButton()
	{
		foreach (var kvp in dicUnitDataView) {
			// When switching to SD, only the selected unit's views play the tap animation.
			kvp.Value.ChangeCardView (this.selectUnitId == kvp.Key);
		}

		var btnText = string.Empty;
		// The label names the other mode: after switching to card display it offers the SD
		// display, and the reverse.
		if(viewType == MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.SD){
			btnText = "ちびキャラ表示";
			viewType = MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.CARD;
		}else{
			btnText = "カード表示";
			viewType = MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.SD; 
		}

		txtViewChangeButton.SetLabel (btnText);
	}

	/// <summary>
	/// 特効リストモーダル
	/// </summary>
	private void OnSpecificButton(){
		ModalMonoManager.Open("Prefabs/Modal/MeltaniaLand/MeltaniaLandSpecificListModal", true, (ModalController modal) => {
			MeltaniaLandSpecifiListcModalController specificComponent = modal as MeltaniaLandSpecifiListcModalController;
			specificComponent.SetData(1);
		});
	}


	/// <summary>
	/// イベント情報のアニメーション
	/// </summary>
	private void OnChangeCardInfo()
	{
		// 表示通りにする
		gmoEventBoost.SafeActive(true);

		// Receives the flag before it flips while the cards get the negated value, so the flag
		// ends equal to what the cards were given.
		SetTweenScale(isSpecificDataView);

		foreach (var card in dicUnitDataView.Values) {
			card.ChangeCardInfo (!isSpecificDataView);
		}

		isSpecificDataView = !isSpecificDataView;
	}

	/// <summary>
	/// イベント強度値の表示
	/// </summary>
	private void SetTotalSpecific()
	{
		// Needs a view for selectUnitId to have been registered by UnitListView.
		var unit = dicUnitDataView [selectUnitId];
		specificListView.SetMeltaniaLandSpecificData (unit.totalUnitSpecificNum);
	}

	/// <summary>
	/// 自動編成ボタンを押下
	/// </summary>
	protected override void OnAutoSettingButton()
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/AutoSettingModal"), true, (ModalController modal) => {
			AutoSettingModalController autoModal = modal as AutoSettingModalController;
			if (null != autoModal) {
				autoModal.SetData(AutoSettingAction, true);
			}
		});
	}

	/// <summary>
	/// イベント情報ボタンをセットアップ
	/// </summary>
	protected override void SetEventInfoButton()
	{
		btnEventInfoButton.SetBtnInit (OnChangeCardInfo);
	}
		
	/// <summary>
	/// メインユニット変更ボタンを押下
	/// </summary>
	protected override void OnMainUnitChangeButton()
	{
 		AppAudioManager.PlaySE(1, Cache.CACHE_TYPE.PANEL);
		// Uses the unit of the centered view as the new main unit.
		IDictionary<object, object> param = new Dictionary<object, object>(){
			{"main_unit_id", centerPruralDataView.unitData.unitId},
			{"unit_type", 2},
		};
		RequestApiAccess("unit/edit/main", param, OnSuccessRequestUnit);
	}

	/// <summary>
	/// ユニットが切り替わるときにSDキャラの状態を更新
	/// </summary>
	private void CreateSdCharaView()
	{
		// Example: moving from unit 3 to unit 5 removes unit 3's SD characters; if the scroll is
		// still moving, targetId stays 3, so a later call repeats the removal and then creates
		// unit 5's characters once movement stops.
		if (targetId != selectUnitId) {
			// 前回の前回の対象を削除しているのでnullチェック
			MeltaniaLandUnitDataView prevView;
			// TryGetValue and the null check cover a previous unit whose view is no longer
			// registered.
			if (dicUnitDataView.TryGetValue(targetId, out prevView) && null != prevView)
			{
				prevView.DeleteSdCharaView();
			}
			// 移動中は作成しない
			if (!centerOn.isMoving) { 
				targetId = selectUnitId;
				dicUnitDataView[targetId].CreateSdCharaView();
			}
		}
	}

	// =================================== //
	//  --- ボタンの挙動をオーバーライド ---
	// =================================== //
	/// <summary>
	///	カードリストボタン押下
	/// </summary>
	protected override void OnCardListButton()
	{
		Syrobex.PageManager.Open("TALENT_CARD_DATA", true, 
			AppDefine.CARD_PAGE_STATE.CARD_LIST,
			centerPruralDataView.unitData, AppDefine.UNIT_TYPE.MELTANIALAND);
	}

	/// <summary>
	/// 特訓ボタン押下
	/// </summary>
	protected override void OnMeltaniaBoardButton()
	{
		Syrobex.PageManager.Open("TALENT_GROWTH_BOARD_DATA", true, 
			AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD,
			centerPruralDataView.unitData, AppDefine.UNIT_TYPE.MELTANIALAND);
	}

	/// <summary>
	/// カードを選択するときの処理
	/// </summary>
	/// <param name="posData"></param>
	protected override void CardSelect(UserUnitPositionData posData)
	{
		Syrobex.PageManager.Open("TALENT_CARD_DATA", true, 
			posData, AppDefine.CARD_PAGE_STATE.UNIT_CHANGE,
			centerPruralDataView.unitData, AppDefine.UNIT_TYPE.MELTANIALAND);
	}

	/// <summary>
	/// カードリスト内でカードがクリックされた時に処理
	/// 次のビューを開く
	/// </summary>
	/// <param name="selectCard"></param>
	protected override void NextCardDetail(CardListDataView selectCard)
	{
		Syrobex.PageManager.Open("TALENT_CARD_DETAIL", true, 
			selectCard.myData, centerPruralDataView.unitData);
	}

	/// <summary>
	/// backボタン
	/// </summary>
	public override void OnBack()
	{
		// Back returns to the park top page.
		Syrobex.PageManager.Open ("LAND_TOP", true);
	}
}
