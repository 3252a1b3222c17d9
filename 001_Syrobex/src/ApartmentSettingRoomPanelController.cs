/*
 * Runs a room-assignment panel for the dormitory in five modes: a top screen, bulk eviction,
 * random auto-assignment of characters to empty rooms, moving characters between rooms, and
 * changing room interiors. Each preparation pass merges the user's cached room data into
 * userApartmentData and rebuilds the room map view from it. Handlers switch currentMode through
 * ChangeMode and edit userApartmentData or the map's room views. Bulk eviction, auto-assignment
 * and room setting then post the full room set to the server, and the success handler updates the
 * cache, resets state and starts the apartment's room reset coroutine. A shared isPlayAnimation
 * flag is toggled around animator triggers, and it makes most handlers ignore input while a
 * transition plays.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ApartmentSettingRoomPanelController : PanelController
{
	/// <summary>
	/// currentMode holds one of these values. ChangeMode sets the labels for each value, and
	/// OnSelectedRoomView and OnBack branch on it.
	/// </summary>
	public enum ViewMode
	{
		SettingTop=0,	//入居初期updateの前
		AllRemove,		//全退去
		AutoAssign,		//おまかせ入居
		Moving,			//部屋移動
		Remodeling,		//模様替え
	}

	/// <summary>背景</summary>
	[SerializeField, DisplayName("背景")]
	private GameImageView imgBg = null;

	/// <summary>ApartmentMapDataViewの親</summary>
	[SerializeField, DisplayName("ApartmentMapDataView親")]
	private Transform trnMapDataView = null;

	/// <summary>内容文言GameObject</summary>
	[SerializeField, DisplayName("内容説明")]
	private Text txtDiscription = null;

	[SerializeField, DisplayName("ヘッダー")]
	private Text txtHeadline = null;

	/// <summary>リボン</summary>
	[SerializeField, DisplayName("リボン")]
	private GameObject gmoRibbon = null;

	/// <summary>文言のGameObject</summary>
	[SerializeField,DisplayName("GameObject文言")]
	private GameObject gmoWording=null;
	/// <summary>文言</summary>
	[SerializeField,DisplayName("Text文言")]
	private Text txtWording=null;

	/// <summary>キャラの行動中カーテン</summary>
	[SerializeField, DisplayName("キャラ移動中カーテン")]
	private GameObject gmoCharaMovingCurtain = null;

	/// <summary>backボタン</summary>
	[SerializeField, DisplayName("backボタン")]
	ButtonComponent btnBack = null;

	[Header("= = = = トップ画面ボタン = = = =")]
	/// <summary>部屋設定ボタン</summary>
	[SerializeField,DisplayName("部屋設定")]
	ButtonComponent btnRoomSetting = null;
	/// <summary>セット一覧ボタン</summary>
	[SerializeField,DisplayName("セット一覧ボタン")]
	ButtonComponent btnRoomSettingList=null;
	/// <summary>一括退去ボタン</summary>
	[SerializeField,DisplayName("一括退去ボタン")]
	ButtonComponent btnAllRemove=null;
	/// <summary>おまかせ入居ボタン</summary>
	[SerializeField,DisplayName("おまかせ入居")]
	ButtonComponent btnAuto=null;

	[Header("= = = = おまかせ入居画面ボタン = = = =")]
	/// <summary>やり直しボタン</summary>
	[SerializeField,DisplayName("やり直しボタン")]
	ButtonComponent btnRetry=null;
	/// <summary>おまかせ入居決定ボタン</summary>
	[SerializeField,DisplayName("おまかせ入居決定ボタン")]
	ButtonComponent btnAutoAssignDecided=null;

	[Header("= = = = 一括退去選択画面ボタン = = = =")]
	/// <summary>一括退去決定ボタン</summary>
	[SerializeField,DisplayName("一括退去選択決定ボタン")]
	ButtonComponent btnSelectRemoveDecided=null;

	[Header("= = = = 引っ越し、模様替え画面ボタン = = = =")]
	/// <summary>引っ越しボタン</summary>
	[SerializeField,DisplayName("引っ越しボタン")]
	ButtonComponent btnMoving = null;
	/// <summary>模様替えボタン</summary>
	[SerializeField,DisplayName("模様替えボタン")]
	ButtonComponent btnRemodeling = null;
	/// <summary>キャラ内装確定ボタン</summary>
	[SerializeField,DisplayName("キャラ内装確定ボタン")]
	ButtonComponent btnRoomACharaDecide = null;
	/// <summary>内装画面ボタン</summary>
	[SerializeField,DisplayName("内装選択ボタン")]
	ButtonComponent btnInteriorSelect=null;

	[Header("= = = = ナビうさ = = = =")]
	/// <summary>window</summary>
	[SerializeField, DisplayName("Window")]
	private GameObject gmoWindow = null;
	/// <summary>window Text</summary>
	[SerializeField, DisplayName("Window Text")]
	private Text messageText = null;
	/// <summary>window演出</summary>
	[SerializeField, DisplayName("window演出")]
	private Animator usagiAnimator = null;
	/// <summary>トップアニメーター</summary>
	[SerializeField,DisplayName("Animator")]
	private Animator topAnimator=null;

	[Header("= = = = ヘルプ = = = =")]
	/// <summary>helpボタン</summary>
	[SerializeField, DisplayName("ヘルプボタン")]
	private ButtonComponent btnHelp = null;
	/// <summary>ヘルプ画面</summary>
	[SerializeField, DisplayName("ヘルプView")]
	private GameObject gmoHelpView = null;
	/// <summary>ヘルプスクリーン</summary>
	[SerializeField, DisplayName("ヘルプTapScreen")]
	private ButtonComponent btnHelpTapScreen = null;

	///<summary> パネル共有データ</summary>
	private Dictionary<int, MapRoomDataView> dicMapRoomCharaData=new Dictionary<int, MapRoomDataView>();
	/// <summary>
	/// Working room map keyed by room number. Init fills it from Cache.user.apartmentRoom, the
	/// handlers edit it, and the whole map is sent to the server.
	/// </summary>
	private IDictionary<int, UserApartmentRoomData> userApartmentData = new Dictionary<int, UserApartmentRoomData>();
	private List<int> selectRoomNoList = new List<int>();
	/// <summary>
	/// Room numbers filled by the latest auto-assignment, so that Retry can re-roll them and the
	/// auto-assignment cancel can empty them again. Init clears it.
	/// </summary>
	private List<int> vacantRoomList = new List<int>();
	/// <summary>
	/// Rooms chosen for bulk eviction. It is rebuilt on each decide press and read only when the
	/// confirmation modal's evict button fires.
	/// </summary>
	private List<int> removeRoomList = new List<int>();
	private Dictionary<int,CharaDataView> dicCharaDataView = new Dictionary<int, CharaDataView>();
	private Dictionary<int, InteriorItemDataView> dicInteriotDataView = new Dictionary<int, InteriorItemDataView>();
	/// <summary>
	/// Team chosen in the filter modal, kept so Retry draws from the same character pool.
	/// </summary>
	private int selectedTeamId;

	/// <summary>フロアDataView</summary>
	private ApartmentRoomMapDataView roomMapDataView;
	/// <summary>選択しているMapRoomView</summary>
	private MapRoomDataView selectRoomView;

	/// <summary>
	/// Holds the enumerator from ResetRoom before it is started. The room-setting response clears
	/// it inside the reset callback.
	/// </summary>
	private IEnumerator ApartmentRoomRestCoroutine;

	/// <summary>アニメーション中フラグ</summary>
	private bool isPlayAnimation;
	/// <summary>部屋の設定が変わったかどうか</summary>
	private bool isRoomChange;

	///<summary>モード</summary>
	private ViewMode currentMode;

	private void Awake()
	{
		btnRoomSettingList.SetBtnInit(OnClickRoomSettingListButton);
		btnAllRemove.SetBtnInit(OnClickAllRemoveButton);
		btnAuto.SetBtnInit(OnClickAutoButton);
		btnAutoAssignDecided.SetBtnInit(OnClickDecideButton);
		btnSelectRemoveDecided.SetBtnInit(OnClickSelectAllRemoveDecidedButton);
		btnRetry.SetBtnInit(OnClickRetryButton);
		btnMoving.SetBtnInit(OnClickMovingButton);
		btnRemodeling.SetBtnInit(OnClickRemodelingButton);
		btnRoomACharaDecide.SetBtnInit(OnClickRoomSettingDecideButton);
		// The top-screen room setting button shares the moving handler, so it opens the panel
		// straight into Moving mode.
		btnRoomSetting.SetBtnInit(OnClickMovingButton);
		btnInteriorSelect.SetBtnInit(OnClickSelectInterior);
		btnBack.SetBtnInit(OnBack);
		btnHelp.SetBtnInit(OnClickHelpButton);
		btnHelpTapScreen.SetBtnInit(OnClickHelpButton);
	}

	/// <summary>
	/// Returns the panel to SettingTop, clears the auto-assignment and eviction bookkeeping and
	/// drops selection frames. It then merges the cache into userApartmentData by key: existing
	/// keys are overwritten, new keys are added, and keys that are absent from the cache are left
	/// as they were.
	/// </summary>
	private void Init()
	{
		ChangeMode(ViewMode.SettingTop);

		if (vacantRoomList.Count > 0)
			vacantRoomList.Clear();

		if (removeRoomList.Count > 0)
			removeRoomList.Clear();

		InitSelect();

		foreach(var w in Cache.user.apartmentRoom)
		{
			if (userApartmentData.ContainsKey(w.Key))
				userApartmentData[w.Key] = w.Value;
			else
				userApartmentData.Add(w.Key, w.Value);
		}
	}

	/// <summary>選択しているマスからフレームを外す</summary>
	private void InitSelect()
	{
		// Before the first map load finishes, roomMapDataView is null, so there is nothing to
		// deselect.
		if(roomMapDataView != null)
		{
			selectRoomView = null;
			foreach (var m in roomMapDataView.dicRoomDataView)
			{
				// SetSelectFrame is called only on rooms that are flagged as selected.
				// OnSelectedRoomView uses the same call both to frame a newly tapped room and to
				// unframe the previous one.
				if (m.Value.isSelectRoom)
					m.Value.SetSelectFrame();
			}
		}
	}

	protected override void ViewActionPrep()
	{
		// Init must come before CreateRoomMap so the map is drawn from freshly merged cache data.
		Init();
		//マップ描画
		CreateRoomMap(userApartmentData);
		base.ViewActionPrep();
	}

	/// <summary>事前読み込みリソースの登録</summary>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		// The background is preloaded under the panel cache type so that ViewActionInstantiate can
		// load it by the same name.
		downloader.AddImage("drama/story_bg.png", true, true, Cache.CACHE_TYPE.PANEL);
	}

	protected override void ViewActionInstantiate()
	{
		imgBg.LoadImageName("drama/story_bg.png");

		base.ViewActionInstantiate();
		// ヘッダー非表示
		ActivateHeader(false);
	}

	/// <summary>寮セット作成</summary>
	/// <param name="dicRoomData">部屋の番号とデータ</param>
	/// <param name="mode">表示モード</param>
	private void CreateRoomMap(IDictionary<int, UserApartmentRoomData> dicRoomData = null, ViewMode mode = ViewMode.SettingTop)
	{
		// The mode is set first, then any earlier map view is destroyed and the prefab is loaded
		// again; a null dictionary falls back to userApartmentData. Loading is callback based, so
		// roomMapDataView only points at the new view once the prefab has loaded.
		ChangeMode(mode);
		if (trnMapDataView.childCount > 0)
			trnMapDataView.DestroyChildObject();

		if (dicRoomData == null)
			dicRoomData = userApartmentData;

		// MapData_Viewの表示
		PrefabBehaviour.Load<ApartmentRoomMapDataView>("Prefabs/Apartment/Parts/ApartmentRoomMapDataView", trnMapDataView, (_view) =>
		{
			roomMapDataView = _view;
			// Taps on rooms come back through OnSelectedRoomView, which decides what a tap means
			// from currentMode.
			_view.SetData(dicRoomData,null, OnSelectedRoomView);
			_view.ViewWillApper();
		});
	}

	//==================================================================================//
	//ボタンイベント設定																//
	//==================================================================================//

	/// <summary>セット一覧ボタンを押した時</summary>
	private void OnClickRoomSettingListButton()
	{
		if (isPlayAnimation) return;
		GameTimeManager.Stop();
		Syrobex.PageManager.Open("APARTMENT_SETTING_ROOM_LIST");
	}
	/// <summary>おまかせ入居ボタンを押した時</summary>
	private void OnClickAutoButton()
	{
		if (isPlayAnimation) return;

		bool isPopMsg = false;
		string msg = string.Empty;

		// A false result means no room is empty, so the navigator window shows the message for 1.6
		// seconds and the mode does not change.
		if(!ContentsBehaviour<ApartmentManager>.Instance.IeEmptyRoom())
		{
			isPopMsg = true;
			msg= AppTextData.GetText("Apartment", 1012);
		}

		if(isPopMsg)
		{
			SetMessage(msg, 1.6f);
		}
		else
		{
			// The mode switches before the modal opens so the labels change at once. Cancelling
			// the modal returns to SettingTop, and deciding runs OnFilterModalDecide.
			ChangeMode(ViewMode.AutoAssign);
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/RoomAssignFilterModal"), true, (_ctrl) =>
			{
				var ctrl = (RoomAssignFilterModalController)_ctrl;
				ctrl.setData(OnFilterModalDecide, OnFilterModalCancel);

			});
		}
	}

	/// <summary>合宿選択モダールを消した時の処理</summary>
	private void OnFilterModalCancel()
	{
		ChangeMode(ViewMode.SettingTop);
	}

	/// <summary>合宿選択モダールで選択した時</summary>
	private void OnFilterModalDecide(int teamId)
	{
		// Stored even when the team turns out to be empty, because Retry reads it later.
		selectedTeamId = teamId;
		bool isPopMsg = false;
		string msg = string.Empty;
		//自分の持つキャラを取得
		List<UserCharaData> charaList = Cache.user.GetLivingUserCharaList(false,teamId);
		// An empty character list for the team shows a message and returns to the top screen
		// without assigning anything.
		if (charaList.Count == 0)
		{
			isPopMsg = true;
			msg = AppTextData.GetText("Apartment", 1013);
		}
		if (isPopMsg)
		{
			SetMessage(msg, 1.6f);
			ChangeMode(ViewMode.SettingTop);
		}
		else
		{
			AutoAssign(charaList);
		}
	}

	/// <summary>おまかせ入居を実行する</summary>
	/// <param name="_charaList">自分の持つキャラのリスト</param>
	private void AutoAssign(List<UserCharaData> _charaList)
	{
		// Walks the rooms in the map dictionary's order. Each empty room gets a randomly picked
		// remaining character, written into userApartmentData with newFlag 1, and that character
		// is removed so no character is placed twice. Example: with 3 empty rooms and 2
		// characters, the first two empty rooms are filled, and the third stays empty and is not
		// added to vacantRoomList.
		var dicRoom = roomMapDataView.dicRoomDataView;
		// Both names refer to the same list, so the removals below also shrink the caller's list.
		var charaList = _charaList;

		foreach (var room in dicRoom)
		{
			if (charaList.Count == 0) break;
			if (room.Value.isEmptyChara)
			{
				// The integer overload of Random.Range excludes the upper bound, so the index
				// always falls between 0 and Count-1.
				var temp = UnityEngine.Random.Range(0, charaList.Count);
				userApartmentData[room.Key].charaId = charaList[temp].charaId;
				userApartmentData[room.Key].newFlag = 1;
				charaList.RemoveAt(temp);

				vacantRoomList.Add(room.Key);
			}
		}

		// Redraws the map so the new occupants show, then locks input while the AutoAssign
		// animation plays.
		CreateRoomMap(userApartmentData, ViewMode.AutoAssign);
		ChangePlayAnimationState();
		topAnimator.SetTrigger("AutoAssign");
	}

	/// <summary>一括退去ボタンを押した時</summary>
	private void OnClickAllRemoveButton()
	{
		if (isPlayAnimation) return;

		ChangeMode(ViewMode.AllRemove);
		// The decide button stays disabled until OnSelectedRoomView finds at least one selected
		// room.
		btnSelectRemoveDecided.State = false;
		ChangePlayAnimationState();
		topAnimator.SetTrigger("SelectRemove");
	}
	
	/// <summary>模様替えを押した時</summary>
	private void OnClickRemodelingButton()
	{
		if (isPlayAnimation) return;


		// The Reform transition, and the input lock with it, only runs when entering from outside
		// Moving and Remodeling. Switching between those two tabs just changes the mode.
		if(currentMode != ViewMode.Remodeling && currentMode!=ViewMode.Moving)
		{
			ChangePlayAnimationState();
			
			topAnimator.SetTrigger("Reform");
		}
		
		ChangeMode(ViewMode.Remodeling);

		InitSelect();

		// The interior button is enabled only if some room is still flagged as selected after
		// InitSelect.
		bool isFlag = false;
		foreach (var r in roomMapDataView.dicRoomDataView)
		{
			if (r.Value.isSelectRoom)
			{
				isFlag = true;
				break;
			}
		}
		btnInteriorSelect.State = isFlag;

	}
	
	/// <summary>部屋移動を押した時</summary>
	private void OnClickMovingButton()
	{
		if (isPlayAnimation) return;

		if (currentMode != ViewMode.Remodeling && currentMode!=ViewMode.Moving)
		{
			ChangePlayAnimationState();

			topAnimator.SetTrigger("Reform");
		}

		ChangeMode(ViewMode.Moving);

		InitSelect();
	}

	/// <summary>キャラダータ選択</summary>
	/// <param name="data">キャラデータ</param>
	/// <param name="isLiving">現在住んでいるかどうか</param>
	private void OnClickCharaDataView(UserCharaData data, bool isLiving)
	{
		// Callback from the character select modal. If the chosen character already lives in
		// another room, that room receives the selected room's previous occupant, which swaps the
		// two. Example: room 3 is selected and holds A, and the user picks B from room 5; room 5
		// then gets A and room 3 gets B. isRoomChange makes OnBack ask before it discards the
		// change.
		isRoomChange = true;
		var selectBeforeRoomNo = 0;
		var selectBeforeCharaId = selectRoomView.charaId;

		if (isLiving)
		{
			// dicMapRoomCharaData is rebuilt in OnSelectedRoomView just before this modal opens,
			// and it maps each character id to the room view that holds it.
			selectBeforeRoomNo = dicMapRoomCharaData[data.charaId].roomData.roomNo;

			var mapRoomDataView = roomMapDataView.dicRoomDataView[selectBeforeRoomNo];
			mapRoomDataView.SetCharaData(selectBeforeCharaId);
			mapRoomDataView.SetMapRoomCurtain();
		}

		// The list entry for the previous occupant is updated only when the selected room was
		// empty and such an entry exists. selectBeforeRoomNo stays 0 unless the picked character
		// was living elsewhere.
		if(
			selectRoomView.isEmptyChara &&
			dicCharaDataView.ContainsKey(selectBeforeCharaId))
		{
			dicCharaDataView[selectBeforeCharaId].SetSelect(isLiving);
			dicCharaDataView[selectBeforeCharaId].myData.livingRoomNo = selectBeforeRoomNo;
		}

		selectRoomView.SetCharaData(data.charaId);
		selectRoomView.SetMapRoomCurtain();
	}

	/// <summary>内装選択</summary>
	/// <param name="itemData">アイテムデータ</param>
	private void OnClickInteriorModalDecide(MstItemData itemData)
	{
		// Applies the chosen interior item to every selected room and clears each room's curtain
		// with a fully transparent colour.
		isRoomChange = true;
		foreach (var r in roomMapDataView.dicRoomDataView)
		{
			var r2 = r.Value;
			if (r2.isSelectRoom)
			{
				r2.SetRoomData(itemData.itemId);
				r2.roomView.SetCurtain(false,new Color32(0,0,0,0));
			}
		}
	}

	/// <summary>内装画面ボタン</summary>
	private void OnClickSelectInterior()
	{
		if (isPlayAnimation) return;
		//ボタンが押された時
		if(btnInteriorSelect.State)
		{
			ModalMonoManager.Open("Prefabs/Modal/Apartment/ApartmentInteriorSelectModal", true, modal =>
			{
				var ctrl = modal as ApartmentInteriorSelectModalController;
				ctrl.SetData(OnClickInteriorModalDecide);

			});
		}
		else
		{
			CreateNotSelectRoomModal();
		}
	}

	private void CreateNotSelectRoomModal()
	{
		ModalMonoManager.OpenMessageModal(string.Empty, "部屋を選択してください", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", (int)AppDefine.ENABLED_FLAG.ON), TextAnchor.MiddleCenter);
	}
	
	/// <summary>やり直しボタンを押した時</summary>
	private void OnClickRetryButton()
	{
		if (isPlayAnimation) return;

		//自分の持つキャラを取得
		List<UserCharaData> charaList = Cache.user.GetLivingUserCharaList(false,selectedTeamId);

		// Only the rooms from the last auto-assignment are re-rolled, using a fresh character list
		// for the same team. Every other room keeps its occupant, and the new flags set by
		// AutoAssign remain.
		foreach (var v in vacantRoomList)
		{
			if (charaList.Count == 0) break;
			var temp = UnityEngine.Random.Range(0, charaList.Count);
			userApartmentData[v].charaId = charaList[temp].charaId;
			charaList.RemoveAt(temp);
		}

		CreateRoomMap(userApartmentData, ViewMode.AutoAssign);
	}
	/// <summary>一括退去選択キャンセルボタンを押した時</summary>
	private void OnClickSelectAllRemoveCancelButton()
	{
		ChangeMode(ViewMode.SettingTop);
		CancelData();
	}
	/// <summary>おまかせ入居キャンセルボタンを押した時</summary>
	private void OnClickAutoAssignCancelButton()
	{
		// Empties only the rooms that auto-assignment filled and clears their new flags.
		// CancelData then reloads the data from the cache.
		foreach (var r in vacantRoomList)
		{
			userApartmentData[r].charaId = 0;
			userApartmentData[r].newFlag = 0;
		}

		ChangeMode(ViewMode.SettingTop);
		CancelData();
	}

	/// <summary>データリセット</summary>
	private void CancelData()
	{
		// Init resets currentMode to SettingTop, so the redraw below always uses the top mode. The
		// lock is set before the Cancel trigger so input waits for the animation.
		Init();
		ChangePlayAnimationState();
		topAnimator.SetTrigger("Cancel");
		CreateRoomMap(userApartmentData,currentMode);
	}

	/// <summary>一括退去を押した時</summary>
	private void OnClickSelectAllRemoveDecidedButton()
	{
		if (isPlayAnimation) return;

		// removeRoomList is rebuilt on each press from the current selection.
		removeRoomList.Clear();
		foreach (var r in roomMapDataView.dicRoomDataView)
		{
			if (r.Value.isSelectRoom)
				removeRoomList.Add(r.Key);
		}
		// モーダルで確認
		var dataMap = TreeData.Map;
		// Only the evict button continues; cancel closes the modal with no action, and
		// removeRoomList waits in place until evict is pressed.
		dataMap["title"] = new TreeData("     退去確認");
		dataMap["message"] = new TreeData("選択されたキャラが寮から退去します。\nよろしいですか？");
		dataMap["button_type"] = new TreeData((int)BTN_TYPE.BOTH);
		dataMap["alignment"] = new TreeData((int)TextAnchor.MiddleCenter);
		dataMap["title_alignment"] = new TreeData((int)TextAnchor.MiddleLeft);
		dataMap["title_fontSize"] = new TreeData(23);
		dataMap["fontSize"] = new TreeData(23);
		dataMap["width"] = new TreeData(560f);

		ModalMonoManager.OpenMessageModal(dataMap, new BtnOption("退去", (int)AppDefine.ENABLED_FLAG.ON, () =>
		{
			OnClickAllRemoveDecidedButton();

		}), new BtnOption("キャンセル", (int)AppDefine.ENABLED_FLAG.ON));
	}

	/// <summary>一括退去を押した時</summary>
	private void OnClickAllRemoveDecidedButton()
	{
		// Clears the occupant of each chosen room, redraws the map and posts the state of every
		// room, not only the evicted ones.
		foreach (var r in removeRoomList)
		{
			userApartmentData[r].charaId = 0;
		}
		Init();
		CreateRoomMap(userApartmentData);

		// サーバー処理
		AccessUpdateMulltiRoomAssign(userApartmentData);

		ChangeMode(ViewMode.SettingTop);
	}

	/// <summary>おまかせ入居決定を押した時</summary>
	private void OnClickDecideButton()
	{
		if (isPlayAnimation) return;

		// The rooms placed by AutoAssign are already in userApartmentData, so deciding only posts
		// the data and returns to the top screen.
		Init();

		// サーバー処理
		AccessUpdateMulltiRoomAssign(userApartmentData);

		ChangeMode(ViewMode.SettingTop);
	}

	/// <summary>サーバー接続</summary>
	private void AccessUpdateMulltiRoomAssign(IDictionary<int, UserApartmentRoomData> _data)
	{
		// Builds one room_no and chara_id pair for every entry in the data. After that it clears
		// the new mark and new flag on every map room, sends the pairs to the multi enter/leave
		// endpoint, and shows the moving curtain until the reset callback in the response hides
		// it.
		IDictionary<object, object> postData = new Dictionary<object, object>();
		var roomList = new List<IDictionary<object, object>>();

		foreach (var v in _data)
		{
			var map = new Dictionary<object, object>();
			map.Add("room_no", v.Value.roomNo);
			map.Add("chara_id", v.Value.charaId);
			roomList.Add(map);
		}

		foreach(var r in roomMapDataView.dicRoomDataView)
		{
			r.Value.SetNewMark(false);
			// This indexes _data with every map room key, so the map must not hold a room that is
			// missing from the data, or the indexer throws.
			_data[r.Key].newFlag = 0;
		}

		postData.Add("rooms", roomList);

		RequestApiAccess("dormitory/room/enterLeaveRoomMulti", postData, ResponseSuccessUpdateRoomAssign);

		gmoCharaMovingCurtain.SafeActive(true);
	}

	/// <summary>サーバーから正常な値が帰ってきた時</summary>
	/// <param name="access"></param>
	/// <param name="data"></param>
	private void ResponseSuccessUpdateRoomAssign(ServerAccess access, AppData data)
	{
		// Only action.dormitory is read. When data is null or has no action, the cache update is
		// skipped, but the reset below still runs.
		if (data != null && data.ContainsKey("action"))
		{   // [action.dormitory] のみ更新する
			var dormitory = data["action"]["dormitory"];
			Cache.user.UpdateApartment(dormitory);

			if (dormitory.ContainsKey("rooms"))
				Cache.user.UpdateRoom(dormitory["rooms"]);
		}

		Init();	
		ChangePlayAnimationState();
		topAnimator.SetTrigger("Cancel");

		// The 0.5 argument and the callback go to ResetRoom, and the callback hides the curtain
		// that AccessUpdateMulltiRoomAssign showed.
		ApartmentRoomRestCoroutine = ContentsBehaviour<ApartmentManager>.Instance.ResetRoom(()=>
		{
			gmoCharaMovingCurtain.SafeActive(false);
		},0.5f);
		StartCoroutine(ApartmentRoomRestCoroutine);

	}

	/// <summary>内装決定ボタンを押した時</summary>
	private void OnClickRoomSettingDecideButton()
	{
		if (isPlayAnimation) return;

		// Clearing isRoomChange marks the edits as committed. The map room views are the source of
		// truth in Moving and Remodeling, so their occupant and interior are copied into
		// userApartmentData before the post.
		isRoomChange = false;
		foreach (var r in roomMapDataView.dicRoomDataView)
		{
			userApartmentData[r.Key].charaId = r.Value.charaId;
			userApartmentData[r.Key].interiorItemId = r.Value.interiorItemId;
		}

		AccessUpdateRoomSetting(userApartmentData);
	}

	/// <summary>
	/// Works like the multi-assign post but also sends interior_item_id, and it goes to the room
	/// change endpoint. It leaves new flags alone.
	/// </summary>
	private void AccessUpdateRoomSetting(IDictionary<int, UserApartmentRoomData> _data)
	{
		IDictionary<object, object> postData = new Dictionary<object, object>();
		var roomList = new List<IDictionary<object, object>>();

		foreach (var v in _data)
		{
			var map = new Dictionary<object, object>();
			map.Add("room_no", v.Value.roomNo);
			map.Add("chara_id", v.Value.charaId);
			map.Add("interior_item_id", v.Value.interiorItemId);
			roomList.Add(map);
		}
		postData.Add("rooms", roomList);

		RequestApiAccess("dormitory/room/change", postData, ResponseSuccessUpdateRoomsetting);

		gmoCharaMovingCurtain.SafeActive(true);
	}

	private void ResponseSuccessUpdateRoomsetting(ServerAccess access, AppData data)
	{
		if (data != null && data.ContainsKey("action"))
		{   // [action.dormitory] のみ更新する
			var dormitory = data["action"]["dormitory"];
			Cache.user.UpdateApartment(dormitory);

			if (dormitory.ContainsKey("rooms"))
				Cache.user.UpdateRoom(dormitory["rooms"]);
		}

		// Every map room's curtain is refreshed from its new data before Init resets the mode and
		// selection.
		foreach(var r in roomMapDataView.dicRoomDataView)
		{
			r.Value.SetMapRoomCurtain();
		}

		Init();
		// This callback also clears the stored enumerator once the reset finishes.
		ApartmentRoomRestCoroutine = ContentsBehaviour<ApartmentManager>.Instance.ResetRoom(() =>
		{
			gmoCharaMovingCurtain.SafeActive(false);
			ApartmentRoomRestCoroutine = null;

		}, 0.5f);
		StartCoroutine(ApartmentRoomRestCoroutine);
		ChangePlayAnimationState();
		topAnimator.SetTrigger("Cancel");
	}

	/// <summary>ヘルプボタンを押した時に</summary>
	private void OnClickHelpButton()
	{
		if (isPlayAnimation) return;

		// The help button and the full-screen help tap share this handler, so either one toggles
		// the view.
		gmoHelpView.SafeActive(!gmoHelpView.activeSelf);
	}

	/// <summary>セリフ設定</summary>
	/// <param name="message">文言</param>
	/// <param name="displayTime">表示時間</param>
	private void SetMessage(string message, float displayTime = 0)
	{
		// A null or empty message hides the window. A positive displayTime hides it again after
		// that many seconds, and the default of 0 leaves it shown.
		gmoWindow.SafeActive(!string.IsNullOrEmpty(message));
		messageText.SetLabel(message);
		// 表示中アニメーションの再生
		var useAnim = null != usagiAnimator && usagiAnimator.gameObject.activeInHierarchy;
		if (useAnim) usagiAnimator.SetBool("talk", true);
		// 指定した時間だけ表示してみる
		if (displayTime > 0) StartCoroutine(Wait(displayTime, () =>
		{
			gmoWindow.SafeActive(false);
			if (useAnim) usagiAnimator.SetBool("talk", false);
		}));
	}

	/// <summary>
	/// A frame-based timer that adds Time.deltaTime each frame and runs the callback on the first
	/// frame where the total reaches time; at 60 fps a time of 1.6 takes about 96 frames.
	/// Time.deltaTime is scaled by Time.timeScale, so a paused timescale stalls the wait.
	/// </summary>
	private IEnumerator Wait(float time, Action callback)
	{
		var t = 0f;
		while (time > t)
		{
			t += Time.deltaTime;
			yield return null;
		}
		if (null != callback) callback();
	}

	/// <summary>ヘッダー表示/非表示</summary>
	private void ActivateHeader(bool isActive)
	{
		var appScene = AppSceneManager.CurrentScene<AppScene>();
		// The header may be absent in the current scene, so the call is skipped when it is null.
		if (null != appScene.headerCtrl)
			appScene.headerCtrl.ActivateHeader(isActive);
	}

	/// <summary>対象を選択状態へ</summary>
	/// <param name="dataView">選択された部屋</param>
	private void OnSelectedRoomView(MapRoomDataView dataView)
	{
		// A tap means something different in each mode. In AllRemove and Remodeling it toggles the
		// room's selection and enables the mode's decide button if any room is selected. In Moving
		// it moves the single selection and opens character selection, and in SettingTop and
		// AutoAssign it does nothing.
		switch (currentMode)
		{
			case ViewMode.AllRemove:
				dataView.ModeRemoveSelectRoom();
				var isAllRemove = false;
				foreach (var r in roomMapDataView.dicRoomDataView)
				{
					if (r.Value.isSelectRoom)
					{
						isAllRemove = true;
						break;
					}
				}
				btnSelectRemoveDecided.State = isAllRemove;
				break;

			case ViewMode.Remodeling:
				dataView.SetSelectFrame();
				var isreform = false;
				foreach (var r in roomMapDataView.dicRoomDataView)
				{
					if (r.Value.isSelectRoom)
					{
						isreform = true;
						break;
					}
				}
				btnInteriorSelect.State = isreform;
				break;

			case ViewMode.Moving:

				MapRoomDataView beforeSelectRoomData = selectRoomView;

				selectRoomView = dataView;

				// Falls back to 0 when nothing was selected before. The value is only used for
				// lookup when an earlier selection exists.
				var selectRoomNo = beforeSelectRoomData != null ? beforeSelectRoomData.roomData.roomNo : 0;

				// A room whose character is out keeps the previous selection, and no modal opens.
				if (selectRoomView.isOutingChara)
				{
					selectRoomView = beforeSelectRoomData;
				}
				else
				{
					// A tap on a different room frames the new room and unframes the old one. For
					// example, with room 2 selected, a tap on room 4 frames room 4 and unframes
					// room 2; tapping room 2 again leaves its frame as it is.
					if (beforeSelectRoomData == null || selectRoomView.roomData.roomNo != selectRoomNo)
					{
						dataView.SetSelectFrame();

						if (beforeSelectRoomData != null)
						{
							roomMapDataView.dicRoomDataView[selectRoomNo].SetSelectFrame();
						}
					}

					dicMapRoomCharaData.Clear();

					foreach (var r in roomMapDataView.dicRoomDataView)
					{
						if (r.Value.charaId != 0)
						{
							// Dictionary.Add throws on a duplicate key, so each character id must
							// occupy at most one room.
							dicMapRoomCharaData.Add(r.Value.charaId, r.Value);
						}
					}

					ModalMonoManager.Open("Prefabs/Modal/Apartment/ApartmentCharaSelectModal", true, modal =>
					{
						var ctrl = modal as ApartmentCharaSelectModalController;
						ctrl.SetData(dicMapRoomCharaData,OnClickCharaDataView);
					});					
				}
				break;

			default:
				break;

		}
	}

	/// <summary>
	/// Back inside a mode returns to the top screen instead of leaving the panel. With unsaved
	/// edits in Moving or Remodeling it asks first, and "yes" reloads the data and clears
	/// isRoomChange. Only SettingTop reaches base.OnBack.
	/// </summary>
	public override void OnBack()
	{
		if (isPlayAnimation) return;

		switch (currentMode)
		{
			case ViewMode.AutoAssign:
				OnClickAutoAssignCancelButton();
				break;

			case ViewMode.AllRemove:
				OnClickSelectAllRemoveCancelButton();
				break;

			case ViewMode.Moving:
			case ViewMode.Remodeling:
				if (isRoomChange)
				{
					ModalMonoManager.OpenMessageModal(string.Empty, "変更せずに戻りますか？", BTN_TYPE.BOTH, new BtnOption("はい", (int)AppDefine.ENABLED_FLAG.ON, () =>
					{
						CancelData();
						isRoomChange = false;
					}), new BtnOption("いいえ", (int)AppDefine.ENABLED_FLAG.ON), TextAnchor.MiddleCenter);

				}
				else
				{
					CancelData();
				}
				break;

			default:
				base.OnBack();
				break;
		}

	}

	private void ChangeMode(ViewMode mode)
	{
		// Sets currentMode and then the ribbon, wording, help button and labels for that mode.
		// Moving and Remodeling also set the two tab button states and show the interior button
		// only in Remodeling.
		currentMode = mode;

		switch (mode)
		{
			case ViewMode.SettingTop:
				gmoRibbon.SafeActive(true);
				gmoWording.SafeActive(false);
				btnHelp.gameObject.SafeActive(true);
				txtDiscription.SetLabel("ツキノ寮の部屋の様子を変更できます");
				txtHeadline.SetLabel("へやわり");
				break;

			case ViewMode.Moving:
				gmoRibbon.SafeActive(false);
				gmoWording.SafeActive(true);
				btnHelp.gameObject.SafeActive(false);
				btnMoving.State = true;
				btnRemodeling.State = false;
				btnInteriorSelect.gameObject.SafeActive(false);
				txtDiscription.SetLabel("変更したい部屋を選択してください");
				txtHeadline.SetLabel("部屋設定");
				txtWording.SetLabel("おでかけ中の部屋は変更できません");

				break;

			case ViewMode.Remodeling:
				gmoRibbon.SafeActive(false);
				gmoWording.SafeActive(true);
				btnHelp.gameObject.SafeActive(false);
				btnMoving.State = false;
				btnRemodeling.State = true;
				btnInteriorSelect.gameObject.SafeActive(true);
				txtDiscription.SetLabel("内装を変更したい部屋を選択してください");
				txtHeadline.SetLabel("部屋設定");
				txtWording.SetLabel("部屋を複数選択すれば一度にたくさんの部屋を変更できます");
				break;

			case ViewMode.AllRemove:
				gmoRibbon.SafeActive(false);
				gmoWording.SafeActive(true);
				btnHelp.gameObject.SafeActive(false);
				txtDiscription.SetLabel("退去させたいキャラを選択してください");
				txtHeadline.SetLabel("一括退去");
				txtWording.SetLabel("おでかけ中のキャラは選択できません");
				break;

			case ViewMode.AutoAssign:
				gmoRibbon.SafeActive(false);
				gmoWording.SafeActive(true);
				btnHelp.gameObject.SafeActive(false);
				txtDiscription.SetLabel("ツキノ寮の部屋の様子を変更できます");
				txtHeadline.SetLabel("おまかせ入居");
				txtWording.SetLabel("この配置でよろしいですか？");
				break;

			default:
				break;
		}
	}

	/// <summary>アニメーション中フラグを切り替え</summary>
	public void ChangePlayAnimationState()
	{
		// This flips the flag rather than setting it, so calls must pair up: one before each
		// animator trigger and one when the transition ends. Until the second call, every handler
		// guarded by isPlayAnimation returns early. The method is public so it can be called from
		// outside this class.
		isPlayAnimation = !isPlayAnimation;
	}
}
