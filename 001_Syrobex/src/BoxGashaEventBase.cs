/*
 * Drives the top screen of a box-gasha event. ApiAccess stores the event master data and
 * callbacks, then requests event/004/top. The success handler refreshes the user cache, collects
 * any granted items and the first initial story id, binds the buttons and calls endAction. When
 * the view is built, the drama list is filled from the user's released stories, and the period
 * labels and point counts are set according to the event state. On each appearance the opening
 * animation restarts, and on a first visit to a running event event/init is called and an initial
 * story may play before the top animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Syrobex;

public class BoxGashaEventBase : EventBaseTopView {
	/// <summary>
	/// Unit appended to the remaining-point count on each drama row; it is handed on through
	/// ListDataSetting.
	/// </summary>
	[SerializeField][DisplayName("ポイントの単位")]	private string strUnitOfPoint = "個";   ///< ポイントの単位
	[SerializeField][DisplayName("アニメーター")] private Animator animator;

	[SerializeField][DisplayName("キャラ画像")]
	GameImageView imgChara;
	[SerializeField][DisplayName("キャラ白画像")]
	GameImageView imgCharaWhite;

	[SerializeField][DisplayName("イベント特攻ボタン")] private ButtonComponent btnSpecialCard;	///< イベント特攻ボタン
	[SerializeField][DisplayName("イベント説明ボタン")] private ButtonComponent btnTutorial;		///< イベント説明ボタン
	[SerializeField][DisplayName("イベント継続ボタン")] private ButtonComponent btnContinueEpExchange;	///< イベント継続ボタン
	[SerializeField][DisplayName("イベントLIVEボタン")] private ButtonComponent btnEventLive;		///< イベントLIVEボタン
	[SerializeField][DisplayName("ドラマビュー管理")]		private DataViewListScrollComponent dataViewDrama;	///< ドラマビュー管理
	[SerializeField][DisplayName("対象期間名")]		private Text txtTimeName;	// 対象期間名
	[SerializeField][DisplayName("開始日時")]		private Text txtStartTime;	// 開始日時
	[SerializeField][DisplayName("終了日時")]		private Text txtEndTime;	// 終了日時
	[SerializeField] [DisplayName("イベントアイテムイメージ")] private GameImageView imgEventItem;     ///< イベントアイテムイメージ
	[SerializeField] [DisplayName("イベントアイテム名")] private Text txtEventItemName;      ///< イベントアイテム名
	[SerializeField] [DisplayName("イベントアイテム数")] private Text txtEventItemNum;       // <イベントアイテム数
	[SerializeField]	[DisplayName("累計獲得アイテム数")]	private Text txtEventPtSum;  // <累計交換アイテム数
	/// <summary>
	/// Panel name passed to the EVENT_GASHA page when the box gasha button is pressed.
	/// </summary>
	[SerializeField][DisplayName("ガシャパネルのパネル名")] private string strGashaPanelName = "ナビウサ。ガシャ";    // <ガシャパネルのパネル名
	[SerializeField][DisplayName("BOXガシャボタン")] ButtonComponent boxGashaButton;				// BOXガシャを開くボタン

	MstEventData			mstEventData;		///< イベントマスタデータ
	MstEventBoxData			mstEventBoxData;	///< ボックスガシャマスタデータ
	UserEventData			userEventData;		///< ユーザーイベントデータ
	MstMapSpotData			mstMapStotData;		///< マップスポットマスタデータ
	/// <summary>
	/// Stays null unless the top response carries a non-empty get_items; EventItemGetCallBack
	/// searches it for the gasha item.
	/// </summary>
	List<GetItemData>		getItemList = null;	///< 獲得アイテムリスト

	/// <summary>
	/// Cleared at the end of InitAnimation and set only in AnimationShowTopCallBack, so input is
	/// blocked between those two points.
	/// </summary>
	bool isOpendAnimation = false;
	System.Action endAction = null;
	System.Action errorAction = null;
	CenterOnChild centerOnChild;
	/// <summary>
	/// First id from get_main_story_ids, or 0 when there is none. A positive value plays that story
	/// on first entry and keeps the new badge off its row.
	/// </summary>
	int initMainStoryId;

	ApiAccessRapper apiAccessRaper = new ApiAccessRapper();

	/// <summary>
	/// Guard checked by every button handler: true while a drama plays or before the opening
	/// animation has finished.
	/// </summary>
	public override bool cantTransition {
		get {
			if (isDramaPlaying) return true;
			if (!(isOpendAnimation)) return true;

			return false;
		}
	}

	/// <summary>
	/// The view callbacks read the fields set here and in the success handler, so this request has
	/// to complete before the view is built. Errors go through the cancel-type error modal to
	/// errorAction.
	/// </summary>
	public override void ApiAccess(MstEventData mstEvent, System.Action endAction, System.Action _errorAction = null) {
		mstEventData = mstEvent;
		mstEventBoxData = Cache.mst.GetEventBox(mstEventData.eventId);
		this.endAction = endAction;
		errorAction = _errorAction;

		IDictionary<object,object> api_params = new Dictionary<object,object>() {
			{"event_id", mstEvent.eventId},
		};

		apiAccessRaper.RequestApiAccess("event/004/top", api_params, ResponseSuccessEventTop, true, null, ResponseErrorEventTop);
	}

	/// <summary>
	/// Order matters here: the cache is updated before userEventData is read back from it, and
	/// InitData runs last so endAction fires only after every field is filled.
	/// </summary>
	void ResponseSuccessEventTop(ServerAccess access, AppData data){
		AppData action = data["action"];
		AppData userEventDataApi = action["event_user_data"];

		Cache.user.UpdateUserEventData(action);

		if (action.ContainsKey("event_item")) {
			Cache.user.UpdateEventItem(action["event_item"]);
		}

		if (action.ContainsKey("get_items")) {
			AppData get_items = action["get_items"];
			// An empty get_items leaves getItemList null rather than an empty list.
			if (get_items.Count > 0) {
				getItemList = new List<GetItemData>();
				foreach (AppData item in get_items["item"].getArray) {
					GetItemData _addItem = new GetItemData(item);
					getItemList.Add(_addItem);
				}
			}
		}

		initMainStoryId = 0;
		if (action.ContainsKey("get_main_story_ids")) {
			AppData initMainStoryIds = action["get_main_story_ids"];
			// Only the first element is kept; for example, ids [12, 15] give initMainStoryId 12.
			foreach (AppData id in initMainStoryIds.getArray) {
				initMainStoryId = (int)id;
				break;
			}
		}

		userEventData = Cache.user.GetUserEventData((int)userEventDataApi["event_id"]);

		InitData();
	}

	void ResponseErrorEventTop(ServerAccess access, AppData data){
		Access.ErrorModalTypeCancel(access, errorAction);
	}

	/// <summary>
	/// Only the event BGM is queued for preloading.
	/// </summary>
	public override void AddPreloadResource(ref ResourceDownLoad preDownloader) {
		preDownloader.AddBgm(bgmId);
	}

	/// <summary> ボタンの初期化 </summary>
	private void InitData() {
		int eventId = mstEventData.eventId;

		// キャラ
		if (imgChara != null) {
			imgChara.LoadImageName (string.Format (DEFINE_FILE.EVENT.EVENT_CHARA_FORMAT, eventId));
		}
		if (imgCharaWhite != null) {
			imgCharaWhite.LoadImageName (string.Format (DEFINE_FILE.EVENT.EVENT_CHARA_WHITE_FORMAT, eventId));
		}

		// ボタン初期化
		btnSpecialCard.BtnInit(SpecialCardCallBack);
		btnTutorial.BtnInit(OnPushTutorial);
		if (btnContinueEpExchange != null) {
			btnContinueEpExchange.BtnInit(OnPushContinueEpExchange);
		}
		string path = string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, eventId);
		imgEventItem.LoadImageName(path);

		MstItemData iMstItemData = Cache.mst.GetEventItemData(mstEventData);
		// An unknown event item leaves the name label empty.
		txtEventItemName.SetLabel(( iMstItemData != null ? iMstItemData.itemName : string.Empty));

		boxGashaButton.SetBtnInit( OnButtonBoxGasha, true );

		AppHeaderController appHeader = this.header as AppHeaderController;
		if (null != appHeader) {
			appHeader.ShowEventInfo (true, eventId);
		}

		// endAction runs only on the success path, after all setup above is done.
		if(endAction != null) endAction();
	}

	/// <summary>
	/// The drama list is filled first. DisplayDataSetting then ends by calling the base
	/// ViewActionInstantiate, and ViewInstantiated comes last.
	/// </summary>
	protected override void ViewActionInstantiate() {
		if (dataViewDrama != null) {
			dataViewDrama.InitData<ReleaseStory>(userEventData.releasedStoryList, "Prefabs/Event/Parts/EventDramaDataView", ListDataSetting);
		}
		DisplayDataSetting();
		ViewInstantiated();
	}

	/// <summary>
	/// Runs on each appearance: it restarts the opening sequence, which blocks transitions again,
	/// plays the BGM, and resolves the spot used by the LIVE page.
	/// </summary>
	protected override void ViewActionWillApper() {
		InitAnimation();

		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.SCENE);

		mstMapStotData = GetSpotData();

		ViewDidApper();

		//初期解放されているStoryの位置を取得
		CallbackWaitForFrame ( InitReleasedStoryPosition, 1);
	}

	/// <summary>
	/// Finds the index of lastReleaseStory within releasedStoryList and centers the scroll on it
	/// without animation. Nothing moves when there is no drama list, no last story, no master data
	/// for it, or no matching entry.
	/// </summary>
	private void InitReleasedStoryPosition() {
		if(dataViewDrama == null) return;

		centerOnChild = dataViewDrama.scrollRect.content.GetComponent<CenterOnChild>();
		if(userEventData.lastReleaseStory != null) {
			MstMainStoryData mainStoryData = Cache.mst.GetMainStoryData(userEventData.lastReleaseStory.mainStoryId);
			if(mainStoryData != null ) {
				for(int cnt = 0; cnt < userEventData.releasedStoryList.Count; cnt++) {
					ReleaseStory addInfo = userEventData.releasedStoryList[cnt];
					if(addInfo == null ) continue;

					if(addInfo.mainStoryId == mainStoryData.mainStoryId) {
						if(centerOnChild != null ) {
							centerOnChild.CenterOn(cnt, false);
						}
						break;
					}
				}
			}
		}
	}

	/// <summary> スポットデータを取得 </summary>
	private MstMapSpotData GetSpotData() {
		MstEventSpot iMstEventSpot = Cache.mst.GetEventSpotOne(mstEventData.eventId);
		if (iMstEventSpot != null && Cache.mst.spotData.ContainsKey(iMstEventSpot.mapSpotId))
			return Cache.mst.spotData[iMstEventSpot.mapSpotId];

		foreach(MstMapSpotData _spotData in Cache.mst.spotData.Values ) {
			return _spotData;
		}
		return null;
	}

	/// <summary> 画面の情報をイベントの状態により切り替え </summary>
	private void DisplayDataSetting() {
		// Only START, END and RESULT change the labels; any other state leaves the period texts
		// and the LIVE button as they were.
		switch (mstEventData.state) {
		case AppDefine.EVENT_STATUS.START:
			btnEventLive.BtnInit(EventLivePageCallBack);

			DateTime fromDateTime = mstEventData.startFrom;
			DateTime endDateTime = mstEventData.endFrom;

			txtTimeName.SetLabel(AppTextData.GetText("Event", 1000));
			txtStartTime.SetLabel(AppTextData.GetText("Event", 1003, fromDateTime.Month, fromDateTime.Day, fromDateTime.Hour, fromDateTime.Minute));
			txtEndTime.SetLabel(AppTextData.GetText("Event", 1004, endDateTime.Month, endDateTime.Day, endDateTime.Hour, endDateTime.Minute));
			break;
		case AppDefine.EVENT_STATUS.END:
		case AppDefine.EVENT_STATUS.RESULT:
			DateTime resultFromDateTime = mstEventData.resultFrom;
			DateTime closeFromDateTime = mstEventData.closeFrom;

			txtTimeName.SetLabel(AppTextData.GetText("Event", 1001));
			txtStartTime.SetLabel(AppTextData.GetText("Event", 1003, resultFromDateTime.Month, resultFromDateTime.Day, resultFromDateTime.Hour, resultFromDateTime.Minute));
			txtEndTime.SetLabel(AppTextData.GetText("Event", 1004, closeFromDateTime.Month, closeFromDateTime.Day, closeFromDateTime.Hour, closeFromDateTime.Minute));

			// ボタンはOFF
			btnEventLive.GetComponent<Image>().color = new Color((float)0x64 / (float)0xFF, (float)0x64 / (float)0xFF, (float)0x64 / (float)0xFF);
			btnEventLive.enabled = false;
			break;
		}

		// "#,0" groups thousands; for example, 1234567 points shows as 1,234,567, and 0 shows as
		// 0.
		txtEventPtSum.SetLabel(string.Format("{0:#,0}", userEventData.eventPt));
		// Falls back to 0 when the event item master or the user's item record is missing.
		int iChangeItemNum = 0;
		MstItemData iMstItemData = Cache.mst.GetEventItemData(mstEventData);
		if (iMstItemData != null) {
			UserItemDataBase iExchangeItemData = Cache.user.GetEventItem(iMstItemData.itemId);
			if (iExchangeItemData != null) {
				iChangeItemNum = iExchangeItemData.itemCount;
			}
		}
		txtEventItemNum.SetLabel(string.Format("{0:#,0}", iChangeItemNum));

		EventPageController parentPage = PageManager.GetCurrentPage<EventPageController>();
		if (null != parentPage) {
			// The parent event page is hidden while this view shows; EventLivePageCallBack
			// reactivates it before leaving.
			parentPage.SetActive (false);
		}

		// The base instantiation runs at the end of the state-dependent setup.
		base.ViewActionInstantiate();
	}

	/// <summary> イベント開始アニメーションの初期化 </summary>
	private void InitAnimation() {
		EventPageController mParentController = PageManager.GetCurrentPage<EventPageController>();
		if (mParentController != null)
			mParentController.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);

		// On a first visit to a running event, the header buttons stay off and event/init is
		// called before the top animation starts. Every other case triggers the animation at once.
		if (!userEventData.isInitialized && mstEventData.state == AppDefine.EVENT_STATUS.START) {
			header.ActivateHeaderButtons(false);

			IDictionary<object,object> api_params = new Dictionary<object,object>() {
				{"event_id", mstEventData.eventId},
			};

			apiAccessRaper.RequestApiAccess("event/init",api_params, (ServerAccess accessSucc, AppData dataSucc) =>	{
				// With an initial story, the default background is shown and the story plays;
				// EndFirstADVPlay later sets the event background and triggers the animation.
				if(0 < initMainStoryId){
					ContentsBehaviour<PageManager>.Instance.DisplayDefaultBackground();
					EventStoryPlay(initMainStoryId, EndFirstADVPlay);
				}else{
					ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));
					animator.SetTrigger("showTopTrigger");
				}
			}, true);

		} else {
			// On this path isEventTutorialDisp is set directly; on the first-visit path
			// EventItemGetCallBack sets it.
			isEventTutorialDisp = true;
			ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));
			animator.SetTrigger("showTopTrigger");
		}

		// Reset on every call, so cantTransition blocks input until AnimationShowTopCallBack runs.
		isOpendAnimation = false;
	}

	/// <summary> ScrollViewの初期化 </summary>
	private void ListDataSetting(PrefabBehaviour prefabComponent, object data) {
		// Row setup callback for the drama list. It passes SelectedDramaView as the tap handler
		// and initMainStoryId, whose row gets no new badge.
		ReleaseStory iReleaseStoryInfo = data as ReleaseStory;
		EventDramaDataView iView = prefabComponent as EventDramaDataView;
		iView.InitDataView(iReleaseStoryInfo, userEventData, SelectedDramaView, initMainStoryId, strUnitOfPoint);
		iView.ViewWillApper();
	}

	/// <summary> 特攻ボタン </summary>
	public void SpecialCardCallBack() {
		if (cantTransition) return;

		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventSpecificModalController"), true, (modal) => {
			EventSpecificModalController iConect = modal as EventSpecificModalController;
			iConect.InitData(mstEventData.eventId);
		});
	}

	/// <summary> LIVE遷移 </summary>
	public void EventLivePageCallBack() {
		if (cantTransition) return;

		EventPageController mParentController = PageManager.GetCurrentPage<EventPageController>();
		mParentController.SetActive(true);
		// An inactive live shows a message whose close button reopens EVENT_TOP. Otherwise the
		// LIVE music selection opens with the event and the spot resolved in ViewActionWillApper.
		if (!mstEventData.isEventLiveActive) {
			//おかしな場合イベントトップを繋ぎ直す　ナビのコピペ
			ReOpenEventTop(AppTextData.GetText("Event", 1006));
		} else {
			PageManager.Open("LIVE_MUSIC_SELECT", true, mstEventData, mstMapStotData);
		}

	}

	/// <summary> 前画面開き直し </summary>
	private void ReOpenEventTop(string dialogText) {
		ModalMonoManager.OpenMessageModal(string.Empty, dialogText,
			BTN_TYPE.CLOSE, null,new BtnOption("閉じる", BtnOption.BTNTAG.RED, () => {
				// Reloads the event top page with the same event data once the message is closed.
				PageManager.NewOpen("EVENT_TOP", true, mstEventData);
			}));
	}

	/// <summary>
	/// Unlocks transitions. For a running event that is not yet initialized, it opens the tutorial
	/// with EventItemGetCallBack. It then re-enables the header parts that InitAnimation turned
	/// off.
	/// </summary>
	private void AnimationShowTopCallBack() {
		isOpendAnimation = true;
		AppDebug.Log("AnimationShowTopCallBack " + mstEventData.state,"Develop");

		switch (mstEventData.state) {
		case AppDefine.EVENT_STATUS.START:
			if (!userEventData.isInitialized) {
				TutorialCallBack(EventItemGetCallBack);
			}
			break;
		default:
			break;
		}
		if (null != header) {
			header.ActivateHeader(true);
			header.ActivateBackButton(true);
			header.ActivateHeaderButtons(true);
		}
	}

	/// <summary> イベント説明遷移 </summary>
	private void OnPushTutorial() {
		if (cantTransition) return;
		TutorialCallBack();
	}
	/// <summary> イベント継続ポイント交換 </summary>
	private void OnPushContinueEpExchange() {
		if (cantTransition) return;
		PageManager.Open("CONTINUE_POINT", true, mstEventData);
	}

	/// <summary> イベント説明モーダルを開く </summary>
	public void TutorialCallBack(System.Action eventItemGetCallBack = null) {
		// EventItemGetCallBackは初回のみ呼ばれる状態だった
		// 一度読んですでに説明を聞いているかどうか判断する
		bool distCloseFirst = userEventData.isInitialized || !mstEventData.isEventLiveActive;

		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true, (modal) => {
			EventTutrialModalController iConect = modal as EventTutrialModalController;
			iConect.SetData(mstEventData.eventId, MstEventDescription.DISPLAY_TYPE.TOP, distCloseFirst, eventItemGetCallBack);
		});

		// eventItemGetCallBackがnullでなかったら（お知らせから来た場合もnullになる）、ここに入った時点でイニシャライズを行っているor行ったと判断する
		if ( eventItemGetCallBack != null ) {userEventData.isInitialized = true;}
	}

	/// <summary> イベントアイテム獲得モーダルを開く </summary>
	private void EventItemGetCallBack() {
		// Opens the item-get modal for the first granted item whose id equals the box's gasha item
		// id. With no match or no granted items, no modal opens, but isEventTutorialDisp is still
		// set.
		if (getItemList != null) {
			int eventItemId = mstEventBoxData.gashaItemId;
			foreach (GetItemData getItem in getItemList) {
				if (getItem.itemId == eventItemId) {
					ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventItemGetModal"), true, (eventItemModal) => {
						EventItemGetModalController iConect = eventItemModal as EventItemGetModalController;
						if (null != iConect) {
							iConect.SetData(mstEventData, getItem);
						}
					});
					break;
				}
			}
		}
		isEventTutorialDisp = true;
	}

	/// <summary> dataviewをタップ時の挙動 </summary>
	private void SelectedDramaView(int storyId = 0) {
		// A storyId of 0 marks a locked story, as sent by EventDramaDataView. A nonzero id plays
		// that story once the opening animation has finished.
		if (cantTransition) return;
		// 閲覧可か判定
		if (storyId != 0) {
			if (isOpendAnimation) {
				EventStoryPlay(storyId, null);
			}
		} else {
			// A locked story shows a close-only message, but only when master data exists for the
			// user's event id.
			MstEventData iMst = Cache.mst.GetEventData(userEventData.eventId);
			if (iMst != null) {

				string message = AppTextData.GetText("Event", 1016);
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, (modal) => {
					ButtonStandardModalController ctrl = modal as ButtonStandardModalController;
					if (null != ctrl) {
						AppData setParameters = TreeData.Map;
						setParameters["button_type"] = (TreeData)((int)BTN_TYPE.CLOSE);
						ctrl.DisplaySetting(setParameters);
						ctrl.message = message;
						ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.BTNTAG.RED, () => {
							ctrl.HideModal();
						}));
					}
				});
			}
		}
	}

	/// <summary>イベント初回ADVを見終わったので</summary>
	private void EndFirstADVPlay() {
		// Called after the initial story: with a positive initMainStoryId it shows the event
		// background and starts the top animation, otherwise it reopens EVENT_TOP.
		if(0 < initMainStoryId){
			ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));
			animator.SetTrigger("showTopTrigger");
		}else{
			PageManager.NewOpen("EVENT_TOP", false, mstEventData);
		}
	}

	/// <summary>イベントトップで再生されるSE </summary>
	public void AnimPlaySE( int seId ) {
		AppAudioManager.PlaySE( seId, Cache.CACHE_TYPE.PANEL);
	}

	// BoxGashaボタンの挙動
	private void OnButtonBoxGasha(){
		if (cantTransition) return;

		// A missing or out-of-session event leads to HOME_TOP after the message instead of the
		// gasha page.
		if (mstEventData == null || !mstEventData.inSession ) {
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Event", 1006) ,//他のページからの遷移はイベントトップに飛ばしてましたが、イベントが終了してるのか分からないのでホームへ誘導
				BTN_TYPE.CLOSE, null,new BtnOption("閉じる", BtnOption.BTNTAG.RED, () => {
					PageManager.NewOpen("HOME_TOP", true);
				}));
		} else {
			PageManager.Open("EVENT_GASHA", true, mstEventData, strGashaPanelName);
		}

	}
}
