/*
 * Runs the live spot selection panel. ViewActionPrep asks the server for the user's spot release
 * state, and SuccessedGetSpotApi stores it in userSpotReleaseData, keyed by map spot id, before
 * calling ViewPreped. The area list, spot list, preloading, spot status checks and the decide flow
 * all read that dictionary. A tapped spot goes through DisplaySelectSpot. An open spot becomes
 * selSpot; a releasable one is kept in reserveLiveSpot until the release API succeeds. Deciding
 * saves the spot, or reports a tutorial step, and then opens the final confirmation page, while
 * the drop item list caches acquired counts per spot in dicGetDropItem.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Syrobex;
using UnityEngine.UI;

public class LiveSpotSelectPanelController : MapTopPanelController, ITutorial
{
	/// <summary>
	/// Opens the spot reward list modal. InitSpotDataView turns it off for the random spot entry
	/// and back on for real spots.
	/// </summary>
	[SerializeField]
	protected ButtonComponent dropListButton;

	[SerializeField, DisplayName("リフレッシュボタン")]
	private ButtonComponent refreshButton;

	[SerializeField]
	private LiveSpotDataView selectLiveSpotView;

	/// <summary>
	/// Used instead of dropItemList when the running live item event has a macaron entry for the
	/// displayed spot.
	/// </summary>
	[SerializeField]
	private ItemDataView macaronSpotDropView;

    /// <summary>
    /// Shown with objBoostBg only when the active live item event consumes event items;
    /// txtBoostRate shows the capped boost count.
    /// </summary>
    [SerializeField]
    private GameObject objBoostRoot;

    [SerializeField]
    private GameObject objBoostBg;

    [SerializeField]
    private Text txtBoostRate;

	/// <summary>
	/// Set only when the getSpot response carries "reflesh_data". It is read by the refresh flow
	/// and passed to the reward list modal.
	/// </summary>
	private UseShopItemApiData useShopItemApiData;

	/// <summary>
	/// Runs the panel's enter and exit motion. ViewActionWillDisappear waits for its exit before
	/// calling ViewDidApper.
	/// </summary>
	[SerializeField]
	private ObjectTransitioner transitioner;

    [SerializeField, DisplayName("期限付きアイテムビュー")]
    private ScheduleItemView scheduleItemView;

	/// <summary>
	/// Backing field for the lazily resolved livePageCtrl property.
	/// </summary>
	private LivePageController _livepagectrl;
	private UserLiveData selectedUserLivedata;

	/// <summary>
	/// Area ids that hold at least one spot flagged new. Entries are added without duplicates and
	/// removed only in RequestSuccessedSpotSelect.
	/// </summary>
	private List<int> newAreaIds = new List<int>();
	/// <summary>
	/// Areas of non-normal spots that the user has release data for. It is rebuilt on each getSpot
	/// response and stays empty during the tutorial.
	/// </summary>
	private HashSet<int> releasableSpecialAreaIds = new HashSet<int>();
	/// <summary>
	/// User release state per map spot id, replaced wholesale on each getSpot response and updated
	/// in place by SuccessedReleaseApi.
	/// </summary>
	private Dictionary<int, UserLiveSpotReleaseData> userSpotReleaseData;
	/// <summary>
	/// True when the count of releasable special areas differs from the locally stored count and is
	/// above zero. MakeAreaList then prefers a special area, and ViewActionWillApper shows message
	/// 1009.
	/// </summary>
	private bool precedenceEventArea;
	/// <summary>
	/// Set by MakeAreaList when the number of shown limited session areas changed to a nonzero
	/// value. It is reset once its message is shown.
	/// </summary>
	private bool displayedNewOpenLimitedArea;
	private LiveSpotDataView currentLiveSpotView;
	/// <summary>
	/// Last spot passed to DisplaySelectSpot, whatever its status; selSpot only ever holds an open
	/// spot.
	/// </summary>
	private MstLiveSpotData selLiveSpot;
	/// <summary>
	/// Releasable spot the user tapped. OnDecideButton re-checks it after a release, so a newly
	/// opened spot can be decided without tapping it again.
	/// </summary>
	private MstLiveSpotData reserveLiveSpot;
	/// <summary>
	/// Spot actually sent on decide, which for the random entry is the drawn spot. It is cleared on
	/// each appearance.
	/// </summary>
	private MstMapSpotData decideSpot;

	private List<SpotDispData> spotList = new List<SpotDispData>();
    /// <summary>
    /// Live item event looked up in ViewActionPrep; MakeDropItemList uses it to find macaron spots.
    /// </summary>
    private MstEventData openingMacaronEvent;

	/// <summary>
	/// One entry of the spot list. For the random area it holds only a blank MstLiveSpotData, with
	/// no release data and orderNo 0.
	/// </summary>
	private struct SpotDispData
	{
		public MstLiveSpotData liveSpotData;
		public UserLiveSpotReleaseData spotReleasedData;
		public int orderNo;
	}

    /// <summary>
    /// The ITutorial hooks forward to the normal view lifecycle; only the did-appear hook also
    /// starts the tutorial sequence.
    /// </summary>
    public void TutorialViewActionPrep()
    {
        ViewActionPrep();
    }

    public void TutorialViewActionInstantiate()
    {
        ViewActionInstantiate();
    }

    public void TutorialViewActionWillApper()
    {
        ViewActionWillApper();
    }
    
    public void TutorialViewActionDidApper()
    {
        ViewActionDidApper();
        PlayTutorialStep();
    }
    
    public void TutorialViewActionWillDisappear()
    {
        ViewActionWillDisappear();
    }

    private void PlayTutorialStep()
    {
        AppDebug.Log("NowTutorialStep=" + TutorialManager.tutorialStep, "Develop");
        StartCoroutine(IPlayTutorialLiveSpotSelectText());
    }

    /// <summary>
    /// Tutorial sequence: a white shadow, then a one second wait, then a marker on the current spot
    /// view with message 5101, then up to two seconds of waiting, then a marker on the drop list
    /// with messages 5102 and 5103.
    /// </summary>
    private IEnumerator IPlayTutorialLiveSpotSelectText()
    {
        ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
        yield return new WaitForSeconds(1.0f);

        ContentsBehaviour<TutorialManager>.Instance.ShowMarker(currentLiveSpotView, TutorialManager.MARKER_TYPE.UPPER_ARROW, 80);        
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 5101), new Vector2(0.3f, 0.15f)));

        // The countdown is checked after each frame's yield, so a tap or click ends the two second
        // wait early.
        float waitTime = 2;
        while (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            yield return null;

            // ボタンをタップすることでスキップ可能にする
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
        }

        ContentsBehaviour<TutorialManager>.Instance.HideCover(true);
        GameObject copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(dropItemList, TutorialManager.MARKER_TYPE.UPPER_ARROW);
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 5102), new Vector2(0.3f, 0.6f)));
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 5103), new Vector2(0.3f, 0.6f)));
        ContentsBehaviour<TutorialManager>.Instance.HideMarker();
        
        // The box items request leads, through SuccessedGetItem, into
        // IPlayTutorialLiveSpotDecideText. With no selected spot the sequence ends here.
        if (selLiveSpot != null)
        {
            RequestGetListApi(selLiveSpot.mapSpotData);
        }
    }

    /// <summary>
    /// Shows message 5104, then puts a marker on decideButton and binds the marker's copied button
    /// to OnTutorialDecideButton.
    /// </summary>
    private IEnumerator IPlayTutorialLiveSpotDecideText()
    {
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 5104), new Vector2(0.8f, 0.3f)));
        GameObject copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(decideButton, TutorialManager.MARKER_TYPE.DOWNER_ARROW);
        TutorialDecideButton(copy);        
    }

    private void TutorialCreateDropListButton(GameObject copy)
    {
        ButtonComponent btn = copy.transform.GetComponentInChildren<ButtonComponent>();
    }

    private void OnTutorialDropItemListButton()
    {
        // Modalが存在してたら何もしない
        if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess ||
            ModalMonoManager.IsExist)
        {
            return;
        }

        if(isProcess)
        {
            return;
        }

        if (selLiveSpot != null)
        {
            RequestGetListApi(selLiveSpot.mapSpotData);
        }
    }

    /// <summary>
    /// The marker is a copy of the highlighted object, so its own ButtonComponent must be bound for
    /// the tap on the copy to do anything.
    /// </summary>
    private void TutorialDecideButton(GameObject copy)
    {
        ButtonComponent btn = copy.transform.GetComponentInChildren<ButtonComponent>();
        ButtonComponentExtension.SetBtnInit(btn, OnTutorialDecideButton);
    }

    /// <summary>
    /// Replaces saveSpot during the tutorial by reporting step 52 with the selected spot.
    /// decideSpot is set first because the shared RequestSuccessedSpotSelect reads it.
    /// </summary>
    private void OnTutorialDecideButton()
    {
        ContentsBehaviour<TutorialManager>.Instance.HideCover(true);
        ContentsBehaviour<TutorialManager>.Instance.HideNavigation(true);
        this.decideSpot = selSpot;

        IDictionary<object, object> requestData
        = new Dictionary<object, object>() {
            {"step_no", 52},
            {"spot_id", selSpot.spotId}
        };
        
        RequestApiAccess("tutorial/step/done", requestData, RequestSuccessedSpotSelect);
    }

    /// <summary>
    /// The response content is not used. Its success callback only moves the tutorial on to the
    /// decide step.
    /// </summary>
    private void RequestGetListApi(MstMapSpotData targetSpotData)
    {
        IDictionary<object, object> requestData
        = new Dictionary<object, object>() {
            {"spot_id", targetSpotData.spotId}
        };       
        var api = new ApiAccessRapper();
        api.RequestApiAccess("live/spot/showBoxItems", requestData, SuccessedGetItem,true);
    }

    private void SuccessedGetItem(ServerAccess access, AppData appData)
    {
        StartCoroutine(IPlayTutorialLiveSpotDecideText());
    }

    /// <summary>
    /// A null lookup is not stored, so every access retries it until a LivePageController is
    /// current.
    /// </summary>
    private LivePageController livePageCtrl
    {
        get
        {
            if (_livepagectrl == null)
            {
                _livepagectrl = PageManager.GetCurrentPage<LivePageController>();
            }

            return _livepagectrl;
        }
    }

    /// <summary>
    /// Uses the user's release data for the spot when present and otherwise checks with null. A
    /// null spot counts as UNRELEASABLE.
    /// </summary>
    private MstLiveSpotData.STATUS CheckSpotStatus(MstLiveSpotData spotData)
    {
        if(spotData != null) {
            if (userSpotReleaseData != null) {
                if(userSpotReleaseData.ContainsKey(spotData.mapSpotId)) {
                    return spotData.CheckReleased( userSpotReleaseData[spotData.mapSpotId] );
                }
            }
            return spotData.CheckReleased( null );
        }
        return MstLiveSpotData.STATUS.UNRELEASABLE;
	}

	protected override bool backFadeTransition
	{
		get
		{
			return false;
		}
	}

    /// <summary>
    /// Ignored while any modal is open; otherwise goes back to the music select page.
    /// </summary>
    public override void OnBack()
    {
        if (ModalMonoManager.IsExist == false)
        {
            PageManager.Back("LIVE_MUSIC_SELECT");
        }
    }

	protected override void Awake()
    {
 		base.Awake();

        ButtonComponentExtension.SetBtnInit(dropListButton, OnDropItemListButton);
		ButtonComponentExtension.SetBtnInit(refreshButton, OnRefreshButton);
	}

    protected override MstMapSpotData GetDefaultSpotData()
    {
        return AppUtility.GetDefaultLiveSpotData();
    }

	/// <summary>
	/// Ignored while isProcess is set or no spot has been shown. The modal gets the selected spot
	/// and the refresh data.
	/// </summary>
	private void OnDropItemListButton()
	{
		if (isProcess)
		{
			return;
		}

		if (selLiveSpot != null)
		{
            ModalMonoManager.Open(
                new DisplayOption("Prefabs/Modal/Live/SpotItemListModal"),
                true,
                (ModalController modal) =>
                {
                    SpotRewardListModalController ctrl = modal as SpotRewardListModalController;
                    if (null != ctrl)
                    {
                        ctrl.SetData(selLiveSpot.mapSpotData, useShopItemApiData);
                    }
                }
            );
		}
	}

	/// <summary>
	/// ViewPreped is called only from SuccessedGetSpotApi, so preparation stays pending until the
	/// getSpot response arrives.
	/// </summary>
	protected override void ViewActionPrep()
	{
		ResetProcess();
        openingMacaronEvent = Cache.mst.GetStartEventType(AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT);
		RequestApiAccess("live/spot/getSpot", new Dictionary<object, object>(), SuccessedGetSpotApi);
	}

    private void SuccessedGetSpotApi(ServerAccess access, AppData appData)
    {
		releasableSpecialAreaIds.Clear();
		// A new dictionary rather than Clear, so spots missing from the latest response lose their
		// release data.
		userSpotReleaseData = new Dictionary<int, UserLiveSpotReleaseData>();
		
        var action = appData["action"];
        if (action.ContainsKey("spot"))
        {
			foreach (AppData spot in action["spot"].getArray)
            {
				var releaseData = new UserLiveSpotReleaseData(spot);
				userSpotReleaseData.Add(releaseData.mapSpotId, releaseData);
				
				var spotData = releaseData.mstSpotData;
				AppDebug.Log(spotData.spotId + ";" + spotData.areaId, "Develop");
				// An area is marked new only if master area data has it and it is not already
				// listed.
				if (releaseData.isNew && Cache.mst.areaData.ContainsKey(spotData.areaId) && (newAreaIds.Contains(spotData.areaId) == false))
				{
					newAreaIds.Add(spotData.areaId);
				}

                if (!TutorialManager.isTutorial && !spotData.isNormal && !releasableSpecialAreaIds.Contains(spotData.areaId)) {
                    releasableSpecialAreaIds.Add(spotData.areaId);
                }
			}
        }
		
		precedenceEventArea = false;
		// Compares against the count stored locally. For example, stored 1 and now 2 sets the flag
		// and stores 2; now 0 leaves the flag false but stores 0, so a later return of special
		// areas raises it again.
		if (releasableSpecialAreaIds.Count != Cache.kvsLocal.LastReleasableSpecialAreaCount) {
			if (releasableSpecialAreaIds.Count > 0) {
				precedenceEventArea = true;
			}
			Cache.kvsLocal.LastReleasableSpecialAreaCount = releasableSpecialAreaIds.Count;
		}

		if (action.ContainsKey("reflesh_data")) {
			useShopItemApiData = new UseShopItemApiData(action["reflesh_data"]);
		}
		
        ViewPreped();
    }

    /// <summary>
    /// In the tutorial, preloads the argument or default spot's music background and the small
    /// backgrounds of every spot in its area. Otherwise it preloads both images of each spot in
    /// userSpotReleaseData, then the item images of the default spot's reward box.
    /// </summary>
    protected override void AddPreloadResource( ref ResourceDownLoad downloader )
    {
        if ( TutorialManager.isTutorial ) {
            MstMapSpotData spotData = this.GetArgument<MstMapSpotData> ();
            if ( spotData == null ) {
                spotData = GetDefaultSpotData();
            }
            if ( spotData != null ) {
                downloader.AddImage( spotData.MusicBGImageResource, false, true, Cache.CACHE_TYPE.PANEL );
                int areaId = spotData.areaData.id;
                foreach ( MstMapSpotData spot in Cache.mst.GetSpotList( areaId ) ) {
                    downloader.AddImage( spot.SmallBGImageResource, false, true, Cache.CACHE_TYPE.PANEL );
                }
            }
        } else {
            foreach (var spotInfo in userSpotReleaseData.Values) {
                if ( spotInfo != null ) {
                    downloader.AddImage( spotInfo.mstSpotData.MusicBGImageResource, false, true, Cache.CACHE_TYPE.PANEL );
                    downloader.AddImage( spotInfo.mstSpotData.SmallBGImageResource, false, false, Cache.CACHE_TYPE.PANEL );
                }
            }
        }
        
        List<MstLiveSpotRewardData> defaultDataList = CreateDefaultSpotItemData();
        if ( defaultDataList != null ) {
            foreach(var itemData in defaultDataList) {
                MstItemData itemMstData = Cache.mst.GetItemData(itemData.itemId);
                downloader.AddImage(itemMstData.imageName, false);
            }
        }
    }

    /// <summary>
    /// The spot argument takes priority over the default live spot; the reward box list is looked
    /// up by its spot id.
    /// </summary>
    private List<MstLiveSpotRewardData> CreateDefaultSpotItemData()
    {
        MstMapSpotData spotData = this.GetArgument<MstMapSpotData> ();
        if ( spotData == null ) {
            spotData = GetDefaultSpotData();
        }

        List<MstLiveSpotRewardData> dropItemList = Cache.mst.GetSpotRewardBoxList (spotData.spotId);
        return dropItemList;
    }

    protected override void ViewActionWillApper()
    {
        if (livePageCtrl != null)
        {
            livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.SPOT_SELECT);
        }

		// Voice, user live data and the boost view are set up only on the first display; later
		// appearances only handle a decided spot in a hidden area.
		if (!displayed)
		{
            UserLiveData userLivedata = this.GetArgument<UserLiveData>();
            selectedUserLivedata = userLivedata;
            AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, AppDefine.VOICE_TYPE.SPOT_SELECT);

            MstEventData eventData = this.GetArgument<MstEventData>();
            if (eventData == null)
            {
                // 開催中のライブアイテムイベントを取得
                var actEventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT);
                // The boost is offered only when an active live item event is running its live
                // part and consumes event items.
                bool isEvent = (actEventData != null && actEventData.isEventLiveActive && actEventData.isLiveConsumeEventItem);
                objBoostRoot.SafeActive(isEvent);
                objBoostBg.SafeActive(isEvent);
                // Without an event the schedule view gets 1. With one, the stored boost is capped
                // at action points plus live tickets. For example, a boost of 5 with 2 points and
                // 1 ticket shows 3.
                int borderCount = 1;
                if (isEvent)
                {
                    borderCount = Cache.kvsLocal.LiveApBoost;
                    int myAp = Cache.user.param.nowActionPt + Cache.user.currentLiveTicketCount;
                    if (borderCount > myAp)
                    {
                        borderCount = myAp;
                    }
                    txtBoostRate.SetLabel(borderCount);
                }
                scheduleItemView.InitView(Cache.user.currentLiveTicket, borderCount);
            }
		}
		else if (decideSpot != null && !decideSpot.isDisplayableArea)
		{
			// 表示できないエリアだった...となる場合、選択画面は隠してあるので、強制的に初期化する
			InitAreaSpot(null);
		}
		// Cleared so a later appearance does not reinitialise the area for a spot decided earlier.
		decideSpot = null;

        if(transitioner != null)
        {
            transitioner.SetMoveActive(null, false);
        }

		// The special area message wins. The limited area flag is only cleared when its own
		// message is shown, so it waits for a later appearance.
		if (precedenceEventArea) {
			var msg = AppTextData.GetText("Live", 1009);
			if (!String.IsNullOrEmpty(msg))
            {
                ModalMonoManager.OpenMessageModal(string.Empty, msg);
			}
		}
		else if (displayedNewOpenLimitedArea) {
			displayedNewOpenLimitedArea = false;
			var msg = AppTextData.GetText("Live", 1014);
			if (!String.IsNullOrEmpty(msg)) {
                ModalMonoManager.OpenMessageModal(string.Empty, msg);
			}
		}
		
        base.ViewActionWillApper();
    }
    
    /// <summary>
    /// ViewDidApper runs once the transitioner's exit finishes, or at once when there is no
    /// transitioner.
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        if(transitioner != null)
        {
            transitioner.SetMoveUnActive(ViewDidApper, false);
        }
        else
        {
            ViewDidApper();
        }
    }

	/// <summary>
	/// エリアリスト
	/// </summary>
    protected override void MakeAreaList(MstMapSpotData defaultSpotData)
    {
		// Builds the area list: the random area, then each displayable area that is normal or a
		// releasable special area and has at least one live spot. It picks the area to centre on
		// and counts limited session areas for the local comparison.
		int defaultAreaId = defaultSpotData.areaId;
		int displayedLimitedAreaCount = 0;

		if (areaSelectViewList != null) {
	        List<MstMapAreaData> areaDataList = new List<MstMapAreaData>();
	        MstMapAreaData selectedAreaData = null;
            // The random area is added first, but the later sort by orderNo decides where it
            // appears.
            MstMapAreaData randomArea = MstMapAreaData.GetRandomAreaData();
            areaDataList.Add(randomArea);
	        if (defaultSpotData != null && defaultSpotData.isRandom) {
	            selectedAreaData = randomArea;
	        }

			// エリア毎のスポットリストを作っておく
			IDictionary<int,List<MstLiveSpotData>> spotListByArea = new Dictionary<int, List<MstLiveSpotData>>();
			// Live spots with no map spot data are left out, so an area holding only such spots
			// has no entry and is skipped below.
			foreach (KeyValuePair<int, MstLiveSpotData> spotData in Cache.mst.spotLiveData)
			{
                MstMapSpotData mapSpotData = spotData.Value.mapSpotData;
                if (mapSpotData != null)
                {
                    if (spotListByArea.ContainsKey(mapSpotData.areaId) == false)
					{
                        spotListByArea.Add(mapSpotData.areaId, new List<MstLiveSpotData>());
					}
                    spotListByArea[mapSpotData.areaId].Add(spotData.Value);
		        }
			}

			foreach (KeyValuePair<int, MstMapAreaData> areaInfo in Cache.mst.areaData)
	        {
	            if (areaInfo.Value.isDisplayable)
		        {
					if (areaInfo.Value.isNormal || releasableSpecialAreaIds.Contains(areaInfo.Key))
					{
						if (spotListByArea.ContainsKey(areaInfo.Value.id) == false || spotListByArea[areaInfo.Value.id].Count == 0)
						{
							// 選択可能なスポットがそもそも０個ならエリアは表示しない
							continue;
						}
						
						areaDataList.Add(areaInfo.Value);
        	            // With precedenceEventArea, each special area overwrites the choice, so
        	            // the last one iterated wins and a normal area is used only if nothing was
        	            // chosen. Otherwise the default spot's area wins, falling back to the
        	            // first area listed.
        	            if (precedenceEventArea) {
							if (areaInfo.Value.isNormal == false || selectedAreaData == null) {
								selectedAreaData = areaInfo.Value;
							}
						} else if (areaInfo.Key == defaultAreaId || selectedAreaData == null) {
	                        selectedAreaData = areaInfo.Value;
						}
					
						if (areaInfo.Value.isLimitedSession) {
							++displayedLimitedAreaCount;
						}
					}
				}
	        }
			
			// Same rule as the special area count: the flag is raised only when the shown limited
			// count changed to a nonzero value, and the new count is always stored.
			displayedNewOpenLimitedArea = false;
			if (displayedLimitedAreaCount != Cache.kvsLocal.LastLimitedNormalLiveAreaCount)
			{
				if (displayedLimitedAreaCount > 0) {
					displayedNewOpenLimitedArea = true;
				}
				Cache.kvsLocal.LastLimitedNormalLiveAreaCount = displayedLimitedAreaCount;
			}
			
			// Ascending orderNo by subtraction, which stays exact while the order numbers are
			// small.
			areaDataList.Sort( ( x, y) => {
				return x.orderNo - y.orderNo;
			} );
			areaSelectViewList.InitData<MstMapAreaData>( areaDataList, "Prefabs/Map/Parts/AreaDataView", InitAreaDataView, CenterAreaChanged, selectedAreaData);
			if (selAreaDataView != null) {
				selAreaDataView.Init(selectedAreaData);
			}
        }
    }

	/// <summary>
	/// エリアに紐づくスポットのリスト
	/// </summary>
    protected override void MakeSpotList(MstMapAreaData areaData, int defaultSpotId = 0)
    {
		// Lists the spots of one area and picks a default. The random area gets one placeholder
		// spot. Other areas get their live spots, where non-normal spots need user release data.
		// The result is sorted by orderNo.
		if (spotDataViewList == null) {
			return;
		}

        MstLiveSpotData selectSpotData = null;
        UserLiveSpotReleaseData selectSpotReleaseData = null;
		
		spotList = new List<SpotDispData>();
        
        // The placeholder spot is both the only entry and the selection, so the random area needs
        // no release data.
        if (areaData.isRandomArea) {
            SpotDispData spotAddData = new SpotDispData();
            spotAddData.liveSpotData = new MstLiveSpotData();
            spotList.Add(spotAddData);
            selectSpotData = spotAddData.liveSpotData;
        
        } else {
            foreach (KeyValuePair<int, MstLiveSpotData> spot in Cache.mst.spotLiveData)
            {
                MstMapSpotData mapSpotData = spot.Value.mapSpotData;
                if (mapSpotData != null)
                {
					bool isDisplayable = true;
					// Non-normal spots are shown only when the user has release data for them.
					if (!mapSpotData.isNormal)
					{
						isDisplayable = userSpotReleaseData.ContainsKey(mapSpotData.spotId);
					}

					if (isDisplayable && mapSpotData.areaId == areaData.id)
					{
						var spotAddData = new SpotDispData();
						spotAddData.liveSpotData = spot.Value;
						if (userSpotReleaseData.ContainsKey(spot.Value.mapSpotId)) {
							spotAddData.spotReleasedData = userSpotReleaseData[spot.Value.mapSpotId];
						}
						spotAddData.orderNo = spot.Value.orderNo;
						spotList.Add(spotAddData);
						var spotStatus = CheckSpotStatus(spot.Value);

	                    // The first spot is taken, replaced by any open spot while the current
	                    // pick is not open, and among open spots by a lower orderNo. For example,
	                    // A (order 3, locked), B (order 2, open), C (order 1, open) gives A, then
	                    // B, then C.
	                    if (selectSpotData == null)
						{
							selectSpotData = spot.Value;
						} else if (CheckSpotStatus(selectSpotData) == MstLiveSpotData.STATUS.OPEN) {
							if (spotStatus == MstLiveSpotData.STATUS.OPEN && selectSpotData.orderNo > spot.Value.orderNo) {
								selectSpotData = spot.Value;
							}
						} else if (spotStatus == MstLiveSpotData.STATUS.OPEN) {
							selectSpotData = spot.Value;
						}
					}
                }
            }
            
            spotList.Sort ((a, b) => {
                return a.orderNo - b.orderNo;
            });
        }
        
        // An explicit default spot id overrides the pick whenever the master lookup returns a
        // spot.
        MstLiveSpotData liveSpotData = Cache.mst.GetLiveSpotData(defaultSpotId);
        if (liveSpotData != null) {
            selectSpotData = liveSpotData;
        }
        
        if(selectSpotData != null && userSpotReleaseData.ContainsKey(selectSpotData.mapSpotId)) {
            selectSpotReleaseData = userSpotReleaseData[selectSpotData.mapSpotId];
        }
        
        if (selectLiveSpotView != null)
        {
            selectLiveSpotView.Init(selectSpotData, selectSpotReleaseData);
        }
        // isUserTaped is false, so a releasable default spot is highlighted without opening the
        // release modal.
        DisplaySelectSpot(selectSpotData, selectSpotReleaseData, false);
        
        // The list views are created after DisplaySelectSpot has set selSpot, so InitSpotDataView
        // can mark the selected one.
        spotDataViewList.InitData<SpotDispData>( spotList, "Prefabs/Map/Parts/SpotDataView_Live", InitSpotDataView );
    }

    /// <summary>
    /// The random entry disables the drop list button and is always selected. A real spot
    /// re-enables the button and becomes currentLiveSpotView when its release data matches selSpot.
    /// </summary>
    protected override void InitSpotDataView(PrefabBehaviour prefabComponent, object data)
    {
        LiveSpotDataView dataView = prefabComponent as LiveSpotDataView;
        SpotDispData dispData = (SpotDispData)data;

        if (dispData.liveSpotData.isRandomSpot) { // ランダム用スポットデータ
            dropListButton.State = false;
            dropListButton.enabled = false;
            dataView.Init(dispData.liveSpotData, dispData.spotReleasedData, OnLiveSpotButton);
            currentLiveSpotView = dataView;
            dataView.OnSelected(true);
        } else {
            dropListButton.State = true;
            dropListButton.enabled = true;
            if (selSpot != null && dispData.spotReleasedData != null && selSpot.spotId == dispData.spotReleasedData.mapSpotId) {
				currentLiveSpotView = dataView;
			}
			
            dataView.Init(dispData.liveSpotData, dispData.spotReleasedData, OnLiveSpotButton);
			if (selSpot != null) {
                dataView.OnSelected(selSpot.spotId);
			} else {
            	dataView.OnSelected(false);
			}
		}
		dataView.ViewWillApper();
    }

    /// <summary>
    /// Shows the new icon for areas in newAreaIds; areas start unselected.
    /// </summary>
    protected override void InitAreaDataView(PrefabBehaviour prefabComponent, object data)
    {
        AreaDataView dataView = prefabComponent as AreaDataView;
        MstMapAreaData dispData = (MstMapAreaData)data;

		if (newAreaIds.Contains(dispData.id))
		{
			dataView.SetNewIcon(true);
		}
        dataView.Init(dispData, OnAreaButton);
        dataView.OnSelected(false);
		dataView.ViewWillApper();
    }

	private void OnLiveSpotButton(MstLiveSpotData liveSpot, UserLiveSpotReleaseData userSpotRelease, LiveSpotDataView view)
    {
		// Taps are ignored while isProcess is set.
		if (isProcess) {
			return;
		}
		
		currentLiveSpotView = view;
		DisplaySelectSpot(liveSpot, userSpotRelease);
    }
    
    /// <summary>
    /// Acts on the spot's status. An open spot becomes selSpot. A releasable spot is highlighted
    /// and kept in reserveLiveSpot, opening the release modal only on a user tap. Any other status
    /// is only highlighted. The decide and refresh buttons follow whether selSpot is set.
    /// </summary>
    private void DisplaySelectSpot(MstLiveSpotData liveSpot, UserLiveSpotReleaseData userSpotRelease, bool isUserTaped = true)
	{
		if (liveSpot == null)
		{
			return;
		}

		var spotStatus = liveSpot.CheckReleased(userSpotRelease);
		if (spotStatus == MstLiveSpotData.STATUS.OPEN) {
			selSpot = liveSpot.mapSpotData;
			reserveLiveSpot = null;
			SelectSpot(selSpot);

		} else if (spotStatus == MstLiveSpotData.STATUS.RELEASABLE) {
			// The empty branch is intentional: when the spot was not tapped by the user, the
			// release modal is not opened.
			if (isUserTaped == false) {
				// 開放条件も揃ってないのに解放モーダルを開かない。
			} else {
				ModalMonoManager.Open(
		            new DisplayOption("Prefabs/Modal/Live/SpotReleaseModal"),
		            true,
		            (ModalController modal) =>
		            {
		                SpotReleaseModalController ctrl = modal as SpotReleaseModalController;
		                if (null != ctrl)
		                {
		                    ctrl.SetData(liveSpot, OnPushReleaseButton);
		                }
		            }
		        );
	        }
			SelectSpot(liveSpot.mapSpotData);
	        
	        selSpot = null;
	        reserveLiveSpot = liveSpot;
		
		} else {
			SelectSpot(liveSpot.mapSpotData);

			selSpot = null;
			reserveLiveSpot = null;
		}
		
		// Decide and refresh are enabled only for an open spot, since selSpot is cleared in the
		// other two branches.
		bool isDecidable = (selSpot != null);
        if (decideButton != null) {
            decideButton.State = isDecidable;
        }
		if (refreshButton != null) {
            refreshButton.State = isDecidable;
        }
		
		// Recorded whatever the status, so the drop list button and CheckSpotStatus in
		// OnRefreshButton see the spot shown, not only a decidable one.
		selLiveSpot = liveSpot;
		if (selectLiveSpotView != null) {
			selectLiveSpotView.Init(liveSpot, userSpotRelease);
		}
		if (selLiveSpot != null && livePageCtrl != null) {
			livePageCtrl.SetSpotInfo(selLiveSpot.mapSpotData);
		}
	}

	/// <summary>
	/// With no release key item owned, shows message 1003. Otherwise it asks the server to use the
	/// key item to release the spot.
	/// </summary>
	private void OnPushReleaseButton(MstMapSpotReleaseKeyData releaseData, int userHavingCount)
	{
		AppDebug.Log("OnPushReleaseButton:" + releaseData, "Develop");
		if (userHavingCount <= 0) {
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Live", 1003), BTN_TYPE.CLOSE, null, new BtnOption("閉じる"));
		} else {
	        IDictionary<object, object> requestData
	        = new Dictionary<object, object>() {
	            {"item_id", releaseData.itemId}
	        };
	
	        RequestApiAccess("item/spot/release", requestData, SuccessedReleaseApi);
		}
	}
	
	/// <summary>
	/// Inserts or replaces the user's release data for the released spot, then shows the released
	/// modal. Closing that modal rebuilds the spot list with the released spot as the default, so
	/// it is selected again with its new status.
	/// </summary>
	private void SuccessedReleaseApi(ServerAccess access, AppData data)
    {
		AppData actionData = data["action"];
		var release = new UserLiveSpotReleaseData(actionData["released"]);
		var releasedData = Cache.mst.spotReleaseKeyItem[release.mapSpotId];
		
        if (userSpotReleaseData.ContainsKey(release.mapSpotId)) {
			userSpotReleaseData[release.mapSpotId] = release;
		} else {
			userSpotReleaseData.Add(release.mapSpotId, release);
		}

		ModalMonoManager.Open(
	        new DisplayOption("Prefabs/Modal/Live/SpotReleasedTextModal"),
	        true,
	        (ModalController modal) =>
	        {
	            SpotReleasedTextModalController ctrl = modal as SpotReleasedTextModalController;
	            if (null != ctrl) {
	                ctrl.SetData(releasedData.spotData, releasedData);
					ctrl.SetCancelButton(new BtnOption("閉じる", 1, () => {
						var spotData = Cache.mst.spotData[releasedData.mapSpotId];
						var areaData = Cache.mst.areaData[spotData.areaId];

						MakeSpotList(areaData, spotData.spotId);
						ctrl.HideModal();
					}));
	            }
	        }
	    );
	}
	
    /// <summary>
    /// If a reserved spot has become open since it was tapped, it is selected, getSpot is fetched
    /// again, and this method runs again from the callback. reserveLiveSpot is cleared first, so
    /// the second run skips this branch.
    /// </summary>
    public override void OnDecideButton()
    {
        if (selSpot == null && reserveLiveSpot != null && userSpotReleaseData.ContainsKey(reserveLiveSpot.mapSpotId)) {
			var releaseStatus = userSpotReleaseData[reserveLiveSpot.mapSpotId];
			DisplaySelectSpot(reserveLiveSpot, releaseStatus);
			if (selSpot != null) {
				reserveLiveSpot = null;
				RequestApiAccess(
					"live/spot/getSpot",
					new Dictionary<object, object>(),
					(_access, _data) =>
					{
						OnDecideButton();
					});
				return;
			}
		}
        if (selSpot == null)
        {
            return;
        }
        if (ModalMonoManager.IsExist)
        {
            return;
        }

        // The random choice draws only from normal spots in displayable areas that the user has
        // release data for and that are open. With none it does nothing.
        if (selSpot.isRandom)
        {
            List<MstMapSpotData> spotDataList = new List<MstMapSpotData>();
            foreach (var spotData in Cache.mst.spotLiveData)
            {
                MstMapSpotData spotListData = spotData.Value.mapSpotData;
                if (spotListData != null && spotListData.isNormal && spotListData.isDisplayableArea)
                {
					if (!userSpotReleaseData.ContainsKey(spotData.Value.mapSpotId)) {
						continue;
					}
					var spotRelease = userSpotReleaseData[spotData.Value.mapSpotId];
                    if (spotData.Value.CheckReleased( spotRelease ) == MstLiveSpotData.STATUS.OPEN)
                    {
                        spotDataList.Add(spotListData);
                    }
                }
            }
            if (spotDataList.Count == 0)
            {
                return;
            }
            decideSpot = SystemUtility.GetRandomValueFromArray(spotDataList);
            SetBackGroundImage(decideSpot);
        }
        else
        {
            decideSpot = selSpot;
        }
        // A spot in a non-displayable area is not saved; the message's close button opens the home
        // page instead.
        if(!decideSpot.isDisplayableArea) {
            BtnOption btnOption = new BtnOption("閉じる", 2, () => { PageManager.NewOpen( "HOME_TOP" ); });
            string message = AppTextData.GetText( "Map", 6 );
            ModalMonoManager.OpenMessageModal( string.Empty, message, BTN_TYPE.CLOSE, null, btnOption );
            return;
        }

        IDictionary<object, object> requestData
        = new Dictionary<object, object>() {
            {"spot_id", decideSpot.spotId}
        };

        RequestApiAccess("live/spot/saveSpot", requestData, RequestSuccessedSpotSelect);
    }

	private void RequestSuccessedSpotSelect(ServerAccess access, AppData appData) {
        // Stores selSpot, which for the random choice is the random entry, while decideSpot holds
        // the drawn spot.
        Cache.kvsLocal.lastPlayedSpot = selSpot;
		
        if ( decideSpot != null && livePageCtrl != null) {
            livePageCtrl.SetSpotInfo( decideSpot );
        }
		
		if (currentLiveSpotView != null) {
			currentLiveSpotView.SetNewIcon(false);
	        // Clears the new flag on the decided spot's release data, looked up by the decided
	        // spot id.
	        if (userSpotReleaseData.ContainsKey(decideSpot.spotId)) {
	            userSpotReleaseData[decideSpot.spotId].isNew = false;
	        }
	    }
		if (currentAreaDataView != null)
		{
			// The area's new icon is removed only when no new spots remain in that area.
			var newSpotCount = userSpotReleaseData.Where(n => n.Value.mstSpotData.areaId == decideSpot.areaId && n.Value.isNew).Count();
			if (newSpotCount <= 0) {
				currentAreaDataView.SetNewIcon(false);
				newAreaIds.Remove(decideSpot.areaId);
			}
		}
		
		ProcessIncrement();
		
        // The final confirmation page gets the user live data, the decided spot, this panel's name
        // and false.
        PageManager.Open("LIVE_FINAL_CONFIRMATION", false, new object[] { selectedUserLivedata, decideSpot, panelDispOpt.panelName, false });
    }

    /// <summary>
    /// Does nothing for null or random spots. Switching from one shown spot to another uses
    /// ChangeBackGround; with no current spot or the same spot it sets the image directly.
    /// </summary>
    protected override void SetBackGroundImage(MstMapSpotData spotData)
    {
		if (spotData == null || spotData.isRandom)
		{
			return;
		}
		if (currentSpotId != 0 && currentSpotId != spotData.spotId) {
            ContentsBehaviour<PageManager>.Instance.ChangeBackGround(spotData.MusicBGImageResource);
		} else {
			ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(spotData.MusicBGImageResource);
		}
        base.SetBackGroundImage(spotData);
    }

    /// <summary>
    /// Starts at int.MinValue so the first MakeDropItemList call never matches a real spot id.
    /// </summary>
    private int dispDropSpotId = int.MinValue;
    
    /// <summary>
    /// Skips repeated calls for the spot already shown. A macaron event spot shows its single event
    /// item instead of the drop list; other spots show the reward box with acquired counts.
    /// </summary>
    protected override void MakeDropItemList(int spotId)
    {
        if (dispDropSpotId == spotId) {
            return;
        }
		dispDropSpotId = spotId;
		
		IDictionary<int, MstEventMacaronSpot> macaronSpotData = null;
		if (openingMacaronEvent != null) {
			macaronSpotData = Cache.mst.GetEventMacaronSpotData(openingMacaronEvent.eventId);
		}
		if (macaronSpotData != null && macaronSpotData.ContainsKey(spotId)) {
			if (dropItemList != null) {
				dropItemList.Disable();
			}
			var macaronSpot = macaronSpotData[spotId];
			macaronSpotDropView.InitItemData(Cache.mst.GetItemData(macaronSpot.itemId), OnDropItemButton, OnDropItemButton);
			macaronSpotDropView.ViewWillApper();
		
		} else {
	        if (macaronSpotDropView != null) {
				macaronSpotDropView.Disable();
			}
			List<MstLiveSpotRewardData> dropItemDataList = Cache.mst.GetSpotRewardBoxList(spotId);
        	// Acquired counts are fetched once per spot and afterwards taken from dicGetDropItem.
        	// Refresh is disabled when the box holds a single reward.
        	if (0 < dropItemDataList.Count)
	        {
                if (!dicGetDropItem.ContainsKey(spotId))
                {
                    RequestDropItemList();
                }
                else
                {
                    UpdateDropItemList();
                }

				if (null != refreshButton) {
					if (dropItemDataList.Count == 1) {
						refreshButton.Disable();
					} else {
						refreshButton.Enable();
					}
			    }
        	}
        	else
        	{
        	    dropItemList.Disable();
        	}
        }
    }

    /// <summary>
    /// Acquired counts per spot id, then per item id, filled by ResponceSuccessDropItemList and
    /// cleared by SuccessedRefreshApi.
    /// </summary>
    private Dictionary<int, Dictionary<int, GetItemData>> dicGetDropItem 
        = new Dictionary<int, Dictionary<int, GetItemData>>();

    private void RequestDropItemList()
    {
        // The spot id is captured when the request is made, so a late response is stored under the
        // spot it was asked for.
        int spotId = dispDropSpotId;
        IDictionary<object, object> requestData
        = new Dictionary<object, object>() {
            {"spot_id", spotId}
        };

        var api = new ApiAccessRapper();
        api.RequestApiAccess("live/spot/showBoxItems", requestData, (_access, _data) => {
            ResponceSuccessDropItemList(_data, spotId);
        },true);
    }

    private void ResponceSuccessDropItemList(AppData appData, int spotId)
    {
        AppData actionData = appData["action"];

        // Existing counts for the spot are cleared rather than replaced, so the inner dictionary
        // object is reused.
        if (dicGetDropItem.ContainsKey(spotId))
        {
            dicGetDropItem[spotId].Clear();
        }
        else
        {
            dicGetDropItem.Add(spotId, new Dictionary<int, GetItemData>());
        }

        foreach (AppData itemData in actionData["items"].getArray)
        {
            GetItemData getitemInfo = new GetItemData(itemData);
            // Dictionary.Add throws if the response lists the same item id twice.
            dicGetDropItem[spotId].Add(getitemInfo.itemId, getitemInfo);
        }

        // Redraws for dispDropSpotId, the spot shown now, which can differ from the spot whose
        // counts just arrived.
        UpdateDropItemList();
    }

    private void UpdateDropItemList()
    {
		if (null == dropItemList) {
			return;
		}
        List<MstLiveSpotRewardData> dropItemDataList = Cache.mst.GetSpotRewardBoxList(dispDropSpotId);
        if (dropItemDataList == null || dropItemDataList.Count == 0)
        {
            dropItemList.Disable();
        }
        else
        {
            dropItemList.Enable();
            dropItemList.InitData<MstLiveSpotRewardData>(dropItemDataList, "Prefabs/Map/Parts/DropItemView", InitDropItemListDataView);
        }
    }

    /// <summary>
    /// Shows the remaining count as itemNum minus acquired count, with 0 acquired when no counts
    /// are cached. For example, 10 in the box with 3 acquired shows 7.
    /// </summary>
    protected override void InitDropItemListDataView(PrefabBehaviour component, object data)
    {
        LiveSpotDropItemView dropItemView = component as LiveSpotDropItemView;
        MstLiveSpotRewardData dispData = data as MstLiveSpotRewardData;

        int spotId = dispData.spotId;
        int wholeCount = dispData.itemNum;
        int getItemCount = 0;
        if (dicGetDropItem.ContainsKey(spotId) && dicGetDropItem[spotId].ContainsKey(dispData.itemId))
        {
            getItemCount = dicGetDropItem[spotId][dispData.itemId].getCount;
        }

        dropItemView.InitDropItem(dispData.itemData, wholeCount - getItemCount, OnDropItemButton);
        dropItemView.ViewWillApper();
    }

    private void OnDropItemButton(ItemDataView view)
    {
        MstItemData dispData = view.mstItem;

        ModalMonoManager.OpenItemInfoModal(dispData);
    }

    public override void OnDropItemHelpButton()
    {
        OpenSubTutorialImageView("HELP_LIVE_SPOT");
    }

    private void OnRefreshButton()
    {
		// Refresh is offered only for an open spot.
		if (CheckSpotStatus(selLiveSpot) != MstLiveSpotData.STATUS.OPEN ) {
			return;
		}
		
		// Only the first refresh item id is used. If the user owns it, the decide button spends
		// the item; otherwise it buys the refresh through the shop entry.
		int refreshItemId = useShopItemApiData.itemIds[0];
		int itemHavingCount = 0;
		if (Cache.user.consumableItem.ContainsKey(refreshItemId)) {
			itemHavingCount = Cache.user.consumableItem[refreshItemId].itemCount;
		}
		
		ModalMonoManager.Open(
			new DisplayOption("Prefabs/Modal/Live/SpotItemRefreshConsumeModal"),
			true,
			(ModalController modal) =>
			{
				SpotRefreshCheckModalController ctrl = modal as SpotRefreshCheckModalController;
				if (null != ctrl) {
					ctrl.SetData(selSpot, useShopItemApiData.shopData, refreshItemId, itemHavingCount);
					if (itemHavingCount > 0) {
						ctrl.SetDecideButton(new BtnOption("決定", 1, () => {
							OnDecideRefreshWithItem();
							ctrl.HideModal();
						}));
					} else {
						ctrl.SetDecideButton(new BtnOption("決定", 1, () => {
							OnDecideRefreshWithMoney();
							ctrl.HideModal();
						}));
					}
					ctrl.SetCancelButton(new BtnOption("キャンセル", 2, () => {
						ctrl.HideModal();
					}));
				}
			}
		);
    }
    
    private void OnDecideRefreshWithMoney()
    {
		IDictionary<object, object> requestData
		= new Dictionary<object, object>() {
			{"shop_id", useShopItemApiData.shopData.shopId},
            {"spot_id", selSpot.spotId}
		};
	
        var api = new ApiAccessRapper();
        api.RequestApiAccess("shop/refleshBox/purchase", requestData, (_access, _data) => {
            // selSpot is read when the response arrives, so the refreshed counts go to the spot
            // selected at that moment.
            SuccessedRefreshApi(_data, selSpot.spotId);
        },true);
    }
    
    private void OnDecideRefreshWithItem()
    {
		IDictionary<object, object> requestData
		= new Dictionary<object, object>() {
			{"item_id", useShopItemApiData.itemIds[0]},
            {"spot_id", selSpot.spotId}
		};
	
        var api = new ApiAccessRapper();
		api.RequestApiAccess("item/refleshBox/use", requestData, (_access, _data) => {
        	SuccessedRefreshApi(_data, selSpot.spotId);
        },true);
    }
    
    /// <summary>
    /// The response body is not read. Clearing the cached counts makes the list show each reward's
    /// full itemNum, so 10 in the box shows 10.
    /// </summary>
    private void SuccessedRefreshApi(AppData appData, int spotId)
    {
		if (dicGetDropItem.ContainsKey(spotId)) {
            dicGetDropItem[spotId].Clear();
		}
		UpdateDropItemList();
		
		ModalMonoManager.OpenMessageModal(string.Empty, "スポットのドロップ状況をリフレッシュしました。", BTN_TYPE.CLOSE, null, new BtnOption("閉じる"));
	}
}
