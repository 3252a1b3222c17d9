/*
 * Builds the top screen of a live-item event from the event master data and the cached user event
 * data. InitData stores the event, wires the buttons and queues the BGM download. The page then
 * calls ViewActionInstantiate, which fills the drama list and the labels through
 * DisplayDataSetting, and ViewActionWillApper, which starts the opening animation and the BGM.
 * Replaying a released story runs a chain of calls: EventStoryPlay, a story start request,
 * PlayADV, FinishADV, a story end request, the result display and finally EndADV, which reopens
 * EVENT_TOP. The chain passes readStoryId, preUserParam and advViewer between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LiveItemEvent2017051101 : EventBaseTopView{
	/// <summary>
	/// アニメーター
	/// </summary>
	[SerializeField][DisplayName("アニメーター")] private Animator animator;
	/// <summary>
	/// ポイント報酬ボタン
	/// </summary>
	[SerializeField][DisplayName("ポイント報酬ボタン")] private ButtonComponent btnPoint;
	/// <summary>
	/// イベント特攻ボタン
	/// </summary>
	[SerializeField][DisplayName("イベント特攻ボタン")] private ButtonComponent btnSpecialCard;
	/// <summary>
	/// ランキングボタン
	/// </summary>
	[SerializeField][DisplayName("ランキングボタン")] private ButtonComponent btnRanking;
	/// <summary>
	/// イベントLIVEボタン
	/// </summary>
	[SerializeField][DisplayName("イベントLIVEボタン")] private ButtonComponent btnLive;
	/// <summary>
	/// イベント説明ボタン
	/// </summary>
	[SerializeField][DisplayName("イベント説明ボタン")] private ButtonComponent btnTutorial;
	/// <summary>
	/// ドラマ報酬リストスクロールビュー
	/// </summary>
	[SerializeField][DisplayName("ドラマビュー管理")] private DataViewListScrollComponent dataViewDrama;
	/// <summary>
	/// 開始アニメーションで使うBGM_ID
	/// </summary>
	[SerializeField][DisplayName("イベントBGM_ID")] private int bgmId = 5;
	/// <summary>
	/// 開始日時テキスト
	/// </summary>
	[SerializeField][DisplayName("開始日時")] private Text txtStartTime;
	/// <summary>
	/// 終了日時テキスト
	/// </summary>
	[SerializeField][DisplayName("終了日時")] private Text txtEndTime;
	/// <summary>
	/// 現在のPtテキスト
	/// </summary>
	[SerializeField][DisplayName("現在のPt")] private Text txtNowPt;
	/// <summary>
	/// ランキング位置テキスト
	/// </summary>
	[SerializeField][DisplayName("ランキング位置")] private Text txtRank;
	/// <summary>
	/// 次の報酬までのPtテキスト
	/// </summary>
	[SerializeField][DisplayName("次の報酬までPt")] private Text txtNextPt;
	/// <summary>
	/// アイテム報酬のパターン
	/// </summary>
	[HeaderAttribute("アイテム　報酬")]
	[SerializeField][DisplayName("表示パターンアイテム")] private GameObject gmoDispItemPattern;
	/// <summary>
	/// 次の報酬画像
	/// </summary>
	[SerializeField][DisplayName("次の報酬イメージ")] private GameImageView imgNextReward;
	/// <summary>
	/// 次の報酬画像:カード
	/// </summary>
	[SerializeField][DisplayName("次の報酬カードイメージ")] private GameImageView imgNextCardReward;
	/// <summary>
	/// 次の報酬画像が所属するGameObject:カード
	/// </summary>
	[SerializeField][DisplayName("次の報酬カードグループ")] private GameObject gmoCardGroup;
	/// <summary>
	/// 次の報酬画像が所属するGameObject:アイテム
	/// </summary>
	[SerializeField][DisplayName("次の報酬イメージグループ")] private GameObject gmoImgNextRewardGroup;
	/// <summary>
	/// 次の報酬名テキスト
	/// </summary>
	[SerializeField][DisplayName("次の報酬名")] private Text txtRewardName;
	/// <summary>
	/// 次の報酬の数テキスト
	/// </summary>
	[SerializeField][DisplayName("次の報酬数")] private Text txtRewardNum;
	/// <summary>
	/// ライブアイテム画像
	/// </summary>
	[SerializeField][DisplayName("イベントアイテムイメージ")] private GameImageView imgEventItem;
	/// <summary>
	/// ライブアイテム数テキスト
	/// </summary>
	[SerializeField][DisplayName("イベントアイテム数")] private Text txtEventItemNum;
	/// <summary>
	/// ストーリー報酬のパターン
	/// </summary>
	[HeaderAttribute("ストーリー　報酬")]
	[SerializeField][DisplayName("表示パターンストーリー")] private GameObject gmoDispStoryPattern;
	/// <summary>
	/// 次解放されるストーリー名テキスト
	/// </summary>
	[SerializeField][DisplayName("ストーリー名")] private Text txtStory;
	/// <summary>
	/// 終了パターン
	/// </summary>
	[HeaderAttribute("報酬終わり")]
	[SerializeField][DisplayName("報酬終了パターン")] private GameObject gmoEndPattern;
	/// <summary>
	/// ランキング表示されているGameObject
	/// </summary>
	[SerializeField][DisplayName("ランキング表示グループ")] private GameObject gmoRankingGroup;
	/// <summary>
	/// ランキング集計中パターン
	/// </summary>
	[SerializeField][DisplayName("ランキング集計中")] private GameObject gmoResultCheck;
	/// <summary>
	/// 次までのPtのパターン
	/// </summary>
	[SerializeField][DisplayName("次までのPtグループ")] private GameObject gmoNextPtGroup;
	/// <summary>
	/// 次までのPtの終了パターン
	/// </summary>
	[SerializeField][DisplayName("次までのPt終了")] private GameObject gmoNextPtEnd;
	/// <summary>
	/// 次の報酬の終了パターン
	/// </summary>
	[SerializeField][DisplayName("次の報酬終了")] private GameObject gmoNextRewardEnd;
	/// <summary>
	/// 報酬獲得可能バッヂ表示位置
	/// </summary>
	[SerializeField][DisplayName("報酬バッヂ位置")] private Transform rewardBadgeTransform;
	/// <summary>
	/// 報酬獲得可能バッヂ
	/// </summary>
	private BadgeView rewardBadge;

	/// <summary>
	/// ドラマAPI情報
	/// </summary>
	protected DramaApiData dramaApiData = new DramaApiData();
	/// <summary>
	/// イベントAPIのマスター情報
	/// </summary>
	private MstEventData mstEventData;
	/// <summary>
	/// マップスポットデータ
	/// </summary>
	private MstMapSpotData mstMapStotData;

	/// <summary>
	/// Set by EventStoryPlay and read later by RequestFinishADV and ResponseSuccessFinishADV, so
	/// only the most recently started story is ended and titled.
	/// </summary>
	private int readStoryId = 0;
	/// <summary>
	/// Kept by FinishADV so that EndADV can close the viewer after the result display.
	/// </summary>
	private AdventureViewer advViewer;
	private AppData resultData;
	/// <summary>
	/// Copied from Cache.user.eventData.isInitialized; while false on a START event,
	/// AnimationShowTopCallBack opens the tutorial automatically, and TutorialCallBack sets it to
	/// true.
	/// </summary>
	private bool isInitialize = false;
	/// <summary>
	/// リザルト表示のステップ数
	/// </summary>
	private RESULT_STEP step = RESULT_STEP.NONE;
	private enum RESULT_STEP {
		/// <summary>初期</summary>
		NONE,
		/// <summary>EXP表示</summary>
		EXP_UP,
		/// <summary>アイテム表示</summary>
		ITEM,
		/// <summary>終了</summary>
		END,
	}

	/// <summary>
	/// 直前のユーザーパラメータ
	/// </summary>
	private AppData preUserParam = null;

	/// <summary>
	/// 報酬獲得済みのID一覧
	/// </summary>
	private List<int> receivedPointRewardIds = new List<int>();

	/// <summary>
	/// リクエストを纏める対応用の変数
	/// </summary>
	private ApiAccessRapper apiAccessRaper = new ApiAccessRapper();


	/// <summary>
	/// イベントデータを通知し、画面を作る前に取り扱えるようにする.
	/// </summary>
	/// <param name="eventData">イベントのMST情報</param>
	public override void InitData(MstEventData eventData, Action endAction){
		// Stored first because every later callback and display step reads the event's id, state
		// and dates from this field.
		mstEventData = eventData;

		btnPoint.BtnInit(PointPageCallBack);
		btnSpecialCard.BtnInit(SpecialCardCallBack);
		btnTutorial.BtnInit(TutorialCallBack);
		// The event item image path is built from the event id through a format constant.
		string imagePath = string.Format( DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, mstEventData.eventId);
		imgEventItem.LoadImageName(imagePath);

		// In END the ranking button is disabled and grayed without a callback; in every other
		// state it is wired and given the default color.
		if(mstEventData.state == AppDefine.EVENT_STATUS.END){
			btnRanking.enabled = false;
			btnRanking.GetComponent<Image>().color = AppDefine.BUTTON_GRAY_COLOR;
		}else{
			btnRanking.BtnInit(RankingPageCallBack);
			btnRanking.GetComponent<Image>().color = AppDefine.BUTTON_DEFAULT_COLOR;
		}

		// Both the success and the failure callbacks call endAction, so the caller continues even
		// if the BGM download fails.
		ResourceDownLoad resourceLoader = new ResourceDownLoad((AccessKeeper _keeper) =>{
			if(endAction != null)endAction ();
		}, (_access) =>{
			if(endAction != null)endAction ();
		});
		// D4 pads the id to four digits, so the default bgmId of 5 gives "menu_bgm/bgm_0005.mp3",
		// the same id that ViewActionWillApper later plays.
		resourceLoader.AddAudioClip( string.Format("menu_bgm/bgm_{0:D4}.mp3", bgmId), false, DEFINE_FILE.RESOURCE_TYPE.AUDIO_CLIP);
		// The access keeper runs the download and shows download progress for it.
		AppMgrs.access.AccessKeeperSet( resourceLoader, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// 画面が生成された後の処理.
	/// </summary>
	protected override void ViewActionInstantiate(){
		// Sets a default pattern; DisplayDataSetting hides or shows the patterns again according
		// to the event state.
		gmoDispItemPattern.SafeActive(true);
		gmoDispStoryPattern.SafeActive(false);

		List<MstEventPtReward> dramaList = new List<MstEventPtReward>();
		// Only point rewards whose detail type is STORY_RELEASE go into the drama list;
		// ListDataSetting then fills each row.
		foreach(MstEventPtReward reward in Cache.mst.eventPtRewardData.Values){
			MstEventRewardDetail detail = reward.GetRewardDetailData();
			if(detail.rewardType == AppDefine.REWARD_TYPE.STORY_RELEASE){
				dramaList.Add(reward);
			}
		}
		dataViewDrama.InitData<MstEventPtReward>(dramaList, "Prefabs/Event/Parts/EventDramaDataView", ListDataSetting);

		// DisplayDataSetting ends by calling base.ViewActionInstantiate, so the base step runs
		// inside this call, before ViewInstantiated.
		DisplayDataSetting();

		// Read after the display so that the tutorial decision uses the cached flag as it stood
		// when the screen was built.
		isInitialize = Cache.user.eventData.isInitialized;
		ViewInstantiated();
	}

	/// <summary>
	/// 画面の表示直前の処理.
	/// </summary>
	protected override void ViewActionWillApper(){
		// May send the event/init request on a first visit; see InitAnimation.
		InitAnimation();

		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.SCENE);

		// The current page may not be an EventPageController, in which case the background state
		// and spot info are left untouched.
		EventPageController eventPageController = Syrobex.PageManager.GetCurrentPage<EventPageController>();
		if(eventPageController != null){
			eventPageController.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);

			// Kept in a field because LivePageCallBack passes the same spot to the music select
			// page.
			mstMapStotData = GetSpotData();
			eventPageController.SetSpotInfo(mstMapStotData);
		}

		ViewDidApper();
	}

	/// <summary>
	/// Returns the map spot linked to this event if it exists in spotData; otherwise it returns
	/// whichever entry the dictionary enumerates first, and null only when spotData is empty.
	/// </summary>
	private MstMapSpotData GetSpotData(){
		MstEventSpot mstEventSpot = Cache.mst.GetEventSpotOne(mstEventData.eventId);
		if(mstEventSpot != null && Cache.mst.spotData.ContainsKey(mstEventSpot.mapSpotId)) return Cache.mst.spotData[mstEventSpot.mapSpotId];
		foreach(MstMapSpotData deafault in Cache.mst.spotData.Values)return deafault;
		return null;
	}

	/// <summary>
	/// [イベント初期化]API準備が出来たら画面を更新する.
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="data">Data.</param>
	private void ResponseSuccessEventTop(ServerAccess access = null, AppData data = null){
		// Takes the fresh user event data from action.event_user_data and the received reward ids,
		// then redraws the screen and replays the opening animation.
		AppData param = data["action"];

		//新しいデータに更新
		AppData newData = param["event_user_data"];
		Cache.user.eventData.UpdateData(newData);

		Cache.user.eventData.SetClearPointRewardId(param["recieved_point_reward_ids"]);

		DisplayDataSetting();

		isInitialize = Cache.user.eventData.isInitialized;
		InitAnimation();
	}
	
	/// <summary>
	/// 情報を画面に反映するメソッド.
	/// </summary>
	private void DisplayDataSetting(){

		UserEventData userEventData = Cache.user.eventData;
		int eventRank = Cache.user.eventData.rank;

		// Only START, END and RESULT change the labels here; any other state skips to the badge
		// and point updates below.
		switch(mstEventData.state){
		case AppDefine.EVENT_STATUS.START:
			btnLive.BtnInit (LivePageCallBack);
			DateTime startTime = mstEventData.startFrom;
			DateTime endTime = mstEventData.endFrom;
			// Text 1001 and 1004 are formatted with month, day, hour and minute of the event
			// period.
			txtStartTime.SetLabel( AppTextData.GetText( "Event", 1001, startTime.Month, startTime.Day, startTime.Hour, startTime.Minute) );
			txtEndTime.SetLabel( AppTextData.GetText( "Event", 1004, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute) );
			// A rank of zero or below means the user is not ranked, so "---" is shown.
			if(0 < eventRank){
				txtRank.SetLabel( AppTextData.GetText( "Common", 1006, Cache.user.eventData.rank ) );
			}else{
				txtRank.SetLabel( "---" );
			}

			// A null result means no point reward is left above the user's current points.
			MstEventPtReward nextReward = Cache.mst.GetTopNextPtReward( Cache.user.eventData.eventPt );
			gmoDispItemPattern.SafeActive(false);
			gmoDispStoryPattern.SafeActive(false);
			// All three patterns are hidden first so that only the one chosen below stays visible.
			gmoEndPattern.SafeActive(false);
			if(nextReward != null){
				//現在の次までのポイント
				int nextPt = nextReward.eventPt - Cache.user.eventData.eventPt;
				txtNextPt.SetLabel(string.Format( "{0:#,0}", nextPt ) );
				gmoCardGroup.SafeActive(false);
				imgNextReward.SafeActive(false);
				switch(nextReward.GetRewardDetailData().rewardType){
					case AppDefine.REWARD_TYPE.GET_ITEM:
						MstItemData mstItem = nextReward.GetRewardData<MstItemData>();
						// Card rewards take their name from the card master keyed by itemId and
						// show in the card group; other items use their own name and the item
						// image.
						if(mstItem.itemType == AppDefine.ITEM_TYPE.CARD){
							gmoCardGroup.SafeActive(true);
							txtRewardName.SetLabel(Cache.mst.card[mstItem.itemId].itemName);
							imgNextCardReward.LoadImageName(mstItem.imageName);
						}else{
							imgNextReward.SafeActive(true);
							txtRewardName.SetLabel(mstItem.itemName);
							imgNextReward.LoadImageName(mstItem.imageName);
						}
						txtRewardNum.SetLabel( nextReward.GetRewardDetailData().num );
						gmoDispItemPattern.SafeActive(true);

						break;
					// Story rewards show the story title with an event-specific story icon rather
					// than an item image; reward types other than these two leave every pattern
					// hidden.
					case AppDefine.REWARD_TYPE.STORY_RELEASE:
						MstMainStoryData mstMainStory = nextReward.GetRewardData<MstMainStoryData>();
						txtStory.SetLabel( mstMainStory.title);
						string imagePath = string.Format( DEFINE_FILE.EVENT.EVENT_STORY_ICON_FORMAT, mstEventData.eventId);
						imgNextReward.SafeActive(true);
						imgNextReward.LoadImageName(imagePath);
						gmoDispStoryPattern.SafeActive(true);
						break;
				}
			}else{
				// With every reward reached, the remaining points show 0 and the end pattern
				// replaces the reward image group.
				txtNextPt.SetLabel(0);
				gmoEndPattern.SafeActive(true);
				gmoImgNextRewardGroup.SafeActive(false);
			}
			break;
		case AppDefine.EVENT_STATUS.END:
		case AppDefine.EVENT_STATUS.RESULT:
			// After the event, the dates shown switch to the result period, from resultFrom to
			// closeFrom.
			DateTime resultStartTime = mstEventData.resultFrom;
			DateTime resultEndTime = mstEventData.closeFrom;
			txtStartTime.SetLabel( AppTextData.GetText("Event", 1003, resultStartTime.Month, resultStartTime.Day, resultStartTime.Hour, resultStartTime.Minute) );
			txtEndTime.SetLabel( AppTextData.GetText("Event", 1004, resultEndTime.Month, resultEndTime.Day, resultEndTime.Hour, resultEndTime.Minute) );
			gmoNextPtGroup.SafeActive (false);
			gmoNextPtEnd.SafeActive (true);
			gmoDispItemPattern.SafeActive(false);
			gmoDispStoryPattern.SafeActive(false);
			gmoEndPattern.SafeActive(false);
			gmoNextRewardEnd.SafeActive (true);
			gmoImgNextRewardGroup.SafeActive (false);
			// During END the rank is replaced by the "aggregating" pattern; in RESULT the final
			// rank or "---" is shown.
			if(mstEventData.state == AppDefine.EVENT_STATUS.END){
				gmoRankingGroup.SafeActive (false);
				gmoResultCheck.SafeActive (true);
			}else if(0 < eventRank){
				txtRank.SetLabel( AppTextData.GetText("Common", 1006, Cache.user.eventData.rank) );
			}else{
				txtRank.SetLabel( "---" );
			}

			//Liveをできなくする
			btnLive.GetComponent<Image>().color = new Color32(100,100,100,255);
			// Disabling the component blocks LivePageCallBack after the event, on top of the gray
			// tint.
			btnLive.enabled = false;
			break;
		}

		//レッドバッヂ
		if(null == rewardBadge){
			rewardBadge = BadgeView.Create(rewardBadgeTransform);
	    }
		// For example, with 10 top rewards in the master and 7 received ids, 3 rewards are still
		// unclaimed.
		int notReceivedTopCount = Cache.mst.eventTopRewardCount - Cache.user.eventData.clearPointRewardIds.Count; //受け取っていないトップページの報酬数
		int afterEventRewardFlag = 0; //イベント終了後報酬があるか否か
		if(Cache.user.eventData.rank != 0 && mstEventData.state == AppDefine.EVENT_STATUS.RESULT){
			//配列の数からリザルト報酬の総数を算出
			int totalRankingRewardCount = Cache.mst.eventRankingRewardData.Count;
			//リザルト報酬の総数から取得可能な終了後報酬Count数か否かを判断
			if(Cache.user.eventData.rank < Cache.mst.eventRankingRewardData[totalRankingRewardCount].rankFrom){
				if(!Cache.user.eventData.receiveRankReward){
					//報酬を受け取っていない時
					afterEventRewardFlag = 1;
				}
			}
		}

		int badgeNum = notReceivedTopCount + afterEventRewardFlag;
		rewardBadge.Num = badgeNum;

		//現在のポイント
		txtNowPt.SetLabel( string.Format( "{0:#,0}", userEventData.eventPt ) );
		//アイテム所持数
		txtEventItemNum.SetLabel( string.Format("{0:#,0}", Cache.user.eventData.tokenItemNum ) );

		EventPageController eventPageController = Syrobex.PageManager.GetCurrentPage<EventPageController>();
		// The event page is hidden here; LivePageCallBack shows it again before leaving for the
		// music select page.
		if(null != eventPageController){
			//画面非表示
			eventPageController.SetActive(false);
		}

		// Because this runs on every redraw, ResponseSuccessEventTop also triggers the base
		// instantiate step again.
		base.ViewActionInstantiate();
	}

	/// <summary>
	/// 画面開始時のアニメーション処理.
	/// </summary>
	private void InitAnimation(){
		//初回起動時でEVENTデータが一度も作成されていない時アクセスする
		if(!Cache.user.eventData.isInitialized && mstEventData.state == AppDefine.EVENT_STATUS.START){
			// A first visit during START plays the first-open animation and sends event/init,
			// whose response is ignored.
			animator.SetTrigger("firstOpenTrigger");
            IDictionary<object, object> requestParam = new Dictionary<object, object>(){ { "event_id", mstEventData.eventId } };
			apiAccessRaper.RequestApiAccess( "event/init", requestParam, (ServerAccess access, AppData data) =>{});
		}else{
			animator.SetTrigger("showTopTrigger");
		}
	}

	/// <summary>
	/// リスト表示データをセットする.
	/// </summary>
	/// <param name="prefabComponent">Prefab.</param>
	/// <param name="data">Data.</param>
	private void ListDataSetting(PrefabBehaviour prefabComponent, object data){
		// A row counts as cleared when its ptRewardId is among the received point reward ids.
		MstEventPtReward mData = data as MstEventPtReward;
		EventDramaDataViewController view = prefabComponent as EventDramaDataViewController;
		bool clear = false;
		foreach(var id in Cache.user.eventData.clearPointRewardIds){
			if(mData.ptRewardId == id) clear = true;
		}

		// After the event the row is set up with four arguments; during other states an extra true
		// flag is passed.
		if(mstEventData.state == AppDefine.EVENT_STATUS.END || mstEventData.state == AppDefine.EVENT_STATUS.RESULT){
			view.InitDataView(mData.GetRewardDetailData(), EventStoryPlay, PointPageCallBack, clear);
		}else{
			view.InitDataView(mData.GetRewardDetailData(), EventStoryPlay, PointPageCallBack, clear, true);
		}
		view.ViewWillApper();
	}
	
	/// <summary>
	/// ポイント報酬ボタンのコールバックメソッド.
	/// </summary>
	public void PointPageCallBack(){
		Syrobex.PageManager.Open("EVENT_REWARD", true, mstEventData);
	}

	/// <summary>
	/// イベント特攻ボタンのコールバックメソッド.
	/// </summary>
	public void SpecialCardCallBack(){
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventSpecialCardModal"), true, (ModalController modal) =>{
			EventSpecialModalController specialModal = modal as EventSpecialModalController;
		});
	}
	
	/// <summary>
	/// ランキングボタンのコールバックメソッド.
	/// </summary>
	public void RankingPageCallBack(){
		// END shows a message and reopens the top page; every other state opens the ranking page.
		switch(mstEventData.state){
		default:
			Syrobex.PageManager.Open("EVENT_RANKING", true, mstEventData);
			break;
		case AppDefine.EVENT_STATUS.END:
			string dialogText = AppTextData.GetText("Event", 1007);
			// Falls back to a built-in message when text 1007 is missing or empty.
			if(string.IsNullOrEmpty(dialogText)) dialogText = "現在集計期間中です。";
			ReOpenEventTop(dialogText);
			break;
		}
	}
	
	/// <summary>
	/// ライブ参加ボタンのコールバックメソッド.
	/// </summary>
	public void LivePageCallBack(){
		EventPageController eventPageController = Syrobex.PageManager.GetCurrentPage<EventPageController>();
		// The event page is shown again before the state check, undoing the hide in
		// DisplayDataSetting.
		eventPageController.SetActive(true);
		switch(mstEventData.state){
		case AppDefine.EVENT_STATUS.END: 
		case AppDefine.EVENT_STATUS.RESULT: 
		case AppDefine.EVENT_STATUS.CLOSE: 
		case AppDefine.EVENT_STATUS.NOT_ACTIVE:
			// Any state other than the active one shows text 1006 and reopens the event top.
			ReOpenEventTop(AppTextData.GetText("Event", 1006));
			break;
		default:
				// Passes the spot found in ViewActionWillApper together with the event.
				Syrobex.PageManager.Open("EVENT_MUSIC_SELECT", true, mstEventData, mstMapStotData);
			break;
		}

	}
	
	/// <summary>
	/// 現在のイベント画面で開いてるPageを閉じて、閉じたPageを再度開くメソッド.
	/// </summary>
	/// <param name="dialogText">Dialog text.</param>
	private void ReOpenEventTop(string dialogText)
	{
		ModalMonoManager.OpenMessageModal(string.Empty, dialogText, BTN_TYPE.CLOSE, null, new BtnOption(
			"閉じる",
			BtnOption.BTNTAG.RED,
			() =>
			{
				// The close button reopens EVENT_TOP as a new page with the same event, so the
				// screen is rebuilt with the current state.
				Syrobex.PageManager.NewOpen("EVENT_TOP", true, mstEventData);
			}
			));

	}
	
	/// <summary>
	/// 画面表示時のアニメーション終了時のコールバックメソッド.
	/// </summary>
	private void AnimationShowTopCallBack(){
		// Opens the tutorial automatically only on a first visit while the event is in START.
		if(isInitialize || mstEventData.state != AppDefine.EVENT_STATUS.START) return;
		TutorialCallBack();
	}
	
	/// <summary>
	/// イベント説明ボタンのコールバックメソッド.
	/// </summary>
	public void TutorialCallBack(){
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true, (ModalController modal) =>{
			EventTutrialModalController tutorialModal = modal as EventTutrialModalController;
			tutorialModal.SetData(mstEventData.eventId);
			// The lambda reads isInitialize when the modal callback runs, not when
			// TutorialCallBack is called.
			tutorialModal.ActiveSecretTapScreen(isInitialize);
		});
		// Marking the field true stops AnimationShowTopCallBack from opening the tutorial again on
		// this instance.
		isInitialize = true;
	}


	/// <summary>
	/// 解放済みストーリーを閲覧.
	/// </summary>
	/// <param name="storyId">Story I.</param>
	public void EventStoryPlay(int storyId)
	{
		readStoryId = storyId;
		IDictionary<object, object> requestParam = new Dictionary<object, object>(){ { "main_story_id", storyId } };
		// The server response supplies the adventure file id; the story is also marked as read in
		// local key-value storage.
		apiAccessRaper.RequestApiAccess("story/start/index", requestParam, ResponseSuccessStartDrama);

		AppKvsManager.user.ReadDrama(storyId, true);
	}

	/// <summary>
	/// 開始[再生]API でストーリーのシーン取得できたら時の反応処理.アドベンチャージャーを開始させる
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="data">Data.</param>
	private void ResponseSuccessStartDrama(ServerAccess access = null, AppData data = null){
		// Nothing plays unless the response has both main_story_info and adv_file_id.
		if(data["action"].ContainsKey("main_story_info")){
			AppData param = data["action"]["main_story_info"];
			if(param.ContainsKey("adv_file_id")){
				int advId = (int)param["adv_file_id"];
				PlayADV(advId);
			}
		}
	}

	/// <summary>
	/// 引数のシーンIDからアドベンチャージャーを起動させる.
	/// </summary>
	/// <param name="sceneId">Scene identifier.</param>
	private void PlayADV(int sceneId){
		// A scene id of zero or below is ignored, and no viewer is loaded.
		if(sceneId > 0){
			PrefabBehaviour.Load<AdventureViewer>(DEFINE_PREFAB_ADV.PARTS.ADVENTURE_VIEWER, transform, (AdventureViewer viewer) =>{
				if(viewer != null){
					viewer.SkipTitle = false;
					viewer.Init();
					// FinishDL runs once the adventure assets are downloaded, and FinishADV runs
					// when playback ends.
					viewer.Play( sceneId, FinishDL, FinishADV );
					viewer.Stretched();
				}
			});
		}
	}

	/// <summary>
	/// アドベンチャージャー中に必要な物のDL完了時のコールバック.
	/// </summary>
	private void FinishDL(){
		AppScene appscene = AppSceneManager.CurrentScene<AppScene>();
		// The header and back button stay hidden during the adventure until EndADV turns them on
		// again.
		appscene.headerCtrl.ActivateHeader( false );
		appscene.headerCtrl.ActivateBackButton( false );
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// アドベンチャージャーが終了した時のコールバック.
	/// </summary>
	private void FinishADV(AdventureViewer viewer){
		advViewer = viewer;
		RequestFinishADV();
	}

	/// <summary>
	/// アドベンチャージャー終了を知らせるAPIリクエスト実行メソッド
	/// </summary>
	private void RequestFinishADV(){
		IDictionary<object, object> requestParam = new Dictionary<object, object>(){ { "main_story_id", readStoryId } };
		// The user parameters from before the end request are kept, so the result display can
		// compare them with the values after the reward.
		preUserParam = Cache.user.param.appData;
		apiAccessRaper.RequestApiAccess("story/end/index", requestParam, ResponseSuccessFinishADV);
	}

	/// <summary>
	/// [終了]API リクエストが通った場合の反応.
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="data">Data.</param>
	private void ResponseSuccessFinishADV( ServerAccess access = null, AppData data = null ){
		resultData = data;

		AppData action = data[ "action" ];
		AppDataDump.DumpData(data, null, "Develop");

		if(action.ContainsKey("main_story_info")){
			//ドラマ更新
			dramaApiData.UpdateReleasedDramaData(action["main_story_info"]);
		}
			
		MstMainStoryData storyData  = Cache.mst.GetMainStoryData(readStoryId);

		// Uses the story's full title number, or an empty string if readStoryId has no master
		// entry.
		ADVManager.DisplayAdvResult(resultData, storyData != null ? storyData.fullTitleNo : string.Empty, new UserParamData( preUserParam ), EndADV );
	}

	/// <summary>
	/// アドベンチャージャー終了演出が終わった時のコールバック.イベントTOPに飛ばす
	/// </summary>
	private void EndADV(){
		if(null != advViewer){
			advViewer.EndAdventureView(()=>{});
		}

		AppScene appscene = AppSceneManager.CurrentScene<AppScene>();
		appscene.headerCtrl.UpdateHeader( Cache.user.param );
		appscene.headerCtrl.ActivateHeader( true );
		appscene.headerCtrl.ActivateBackButton( true );

		// EVENT_TOP is reopened as a new page with the drama data as its argument, instead of the
		// event data.
		Syrobex.PageManager.NewOpen("EVENT_TOP", false, dramaApiData);
	}

	/// <summary>
	/// モーションから使われるSE再生用メソッド.
	/// </summary>
	/// <param name="seId">Se identifier.</param>
	public void AnimPlaySE(int seId){
		// The sound effect is played with the PANEL cache type.
		AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
	}
}
