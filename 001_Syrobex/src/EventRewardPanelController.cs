/*
 * Shows an event's rewards in up to three tabs: point rewards, ranking rewards and, for raid
 * events only, overall (total point) rewards. ViewActionPrep resolves the event and the user's
 * progress for it, sets the labels and buttons, opens the default tab and sets the NEW badges. The
 * shared tabState decides which list, endpoint and received-id list the claim calls and their
 * responses use. A successful claim records the returned ids, re-sorts and rebuilds the visible
 * list, then chains modals: one per exchange item, then a receive modal, then, for multi-item
 * grants, one per luck card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventRewardPanelController : PanelController
{
    /// <summary>
    /// Shown on the navi top label and on the point tab label, and only for raid events.
    /// </summary>
    private const string RAID_EVENT_NAVIUSA_TOP_TEXT = "現在の個人累計スコアptは";
    private const string RAID_EVENT_EVENT_PT_TAB_TEXT = "個人報酬";
    /// <summary>
    /// Font sizes applied to txtPt when the point tab opens: EVENT_PT_TS by default,
    /// RAID_EVENT_PT_TS for raid events.
    /// </summary>
    private const int EVENT_PT_TS = 35;
    private const int RAID_EVENT_PT_TS = 23;
    private const int RAID_OVERALL_TS = 19;
    /// <summary>
    /// Event id for which the alternate suffix text and the alternate navi prefab are used.
    /// </summary>
    private const int APRIL_FOOL_EVENT_ID = 2018040101;
    /// <summary>
    /// Row prefab for both the point and the total point lists; both row setters cast each row to
    /// EventPtRewardDataView.
    /// </summary>
    private const string PATH_EVENT_POINT_REWARD_LIST = "Prefabs/Event/Parts/EventPtRewardListDataView";
    private const string PATH_EVENT_RANK_REWARD_LIST = "Prefabs/Event/Parts/EventRankingRewardListDataView";
    [SerializeField, DisplayName("全体報酬ボタン")] ButtonComponent btnOverallCompensation = null;
    [SerializeField, DisplayName("イベント報酬ボタン")] ButtonComponent btnEventCompensation = null;
    [SerializeField, DisplayName("ランキング報酬ボタン")] ButtonComponent btnRankCompensation = null;
    [SerializeField, DisplayName("イベント報酬リスト管理")] DataViewListScrollComponent eventDataView = null;
    [SerializeField, DisplayName("ランキング報酬リスト管理")] DataViewListScrollComponent rankDataView = null;
    [SerializeField, DisplayName("イベント報酬リストグループ")] GameObject gmoEventList = null;
    [SerializeField, DisplayName("ランキング報酬リストグループ")] GameObject gmoRankList = null;
    [SerializeField, DisplayName("ランキング報酬全取得ボタン")] ButtonComponent btnAllRewardGet = null;
    [SerializeField, DisplayName("イベントptグループ")] GameObject gmoPtGroup = null;
    [SerializeField, DisplayName("現在のpt")] Text txtPt = null;
    [SerializeField, DisplayName("全体のPt")] Text overallPt = null;
    [SerializeField, DisplayName("語尾")] Text txtBottom = null;
    [SerializeField, DisplayName("イベントランクグループ")] GameObject gmoRankGroup = null;
    [SerializeField, DisplayName("イベントランキンググループ")] GameObject gmoRankingGroup = null;
    [SerializeField, DisplayName("全体報酬グループ")] GameObject gmoOverallGroup = null;
    [SerializeField, DisplayName("現在のランキング")] Text txtNowRanking = null;
    [SerializeField, DisplayName("集計中表示")] GameObject gmoRankCheck = null;
    [SerializeField, DisplayName("イベントNEWバッジ")] GameObject gmoEventNew = null;
    [SerializeField, DisplayName("全体報酬NEWバッジ")] GameObject gmoEventTotalRewardNew = null;
    [SerializeField, DisplayName("ナビうさ生成root")] Transform trnNaviusaRoot = null;
    [SerializeField, DisplayName("ナビうさトップテキスト")] Text naviusaTopText = null;
    [SerializeField, DisplayName("タブ(イベントPt)テキスト")] Text tabEventPtText = null;

    /// <summary>
    /// Resolved in ViewActionPrep; userEventData is looked up by its eventId and supplies the
    /// received-id lists that the sorts, the rows and the badges read and that the success handler
    /// appends to.
    /// </summary>
    MstEventData mstEventData = null;
    UserEventData userEventData = null;
    /// <summary>
    /// NONE is only the starting value, so the first tab opened is never skipped by the "already on
    /// this tab" guards.
    /// </summary>
    enum TabState
    {
        NONE,
        OVERALL_REWARD,
        EVENT_PT_REWARD,
        RANK_REWARD,
    }
    TabState tabState = TabState.NONE;
    /// <summary>
    /// Cleared and refilled on each ViewActionPrep rather than replaced, so its instance stays the
    /// same across refreshes.
    /// </summary>
    List<MstEventRankingReward> rankingRewardList = new List<MstEventRankingReward>();
    /// <summary>
    /// Built on the first opening of a tab as a new List over the cache's result, so sorting
    /// reorders only this list.
    /// </summary>
    List<MstEventPtReward> eventPtRewardList = null;
    List<MstEventTotalPtReward> eventTotalPtRewardList = null;
    /// <summary>
    /// Luck card items from the last multi-item grant, one entry per targetId, shown one modal at a
    /// time after the list modal closes.
    /// </summary>
    List<GetItemData> getItemLuckList = new List<GetItemData>();
    /// <summary>
    /// First exchange item seen for each originalItemId; getExchangeItemNum holds the summed
    /// originalItemNum for each of those ids.
    /// </summary>
    List<GetItemData> getExchangeItemList = new List<GetItemData>();
    IDictionary<int,int> getExchangeItemNum = new Dictionary<int,int>();
    /// <summary>
    /// Items granted by the latest claim response; it drives both the exchange chain and the
    /// receive modal.
    /// </summary>
    List<GetItemData> getItemList = new List<GetItemData>();
    int eventPtTextSize = EVENT_PT_TS;
    protected override void ViewActionPrep()
    {
        // The argument is read when no event is known yet or the panel is not displayed yet; a
        // redisplayed panel keeps its current event.
        if (null == mstEventData || !displayed)
        {
            mstEventData = GetArgument<MstEventData>();
        }
         
        // Falls back to the cache's active event when no argument was supplied.
        if (null == mstEventData)
        {
            mstEventData = Cache.mst.GetActiveEvent();
        }

        rankingRewardList.Clear();
        // A null result leaves rankingRewardList empty, and AllGetButtonActiveSetting then
        // disables the ranking tab button.
        List<MstEventRankingReward> mstRankingRewardList = Cache.mst.GetEventRankingRewardList(mstEventData.eventId);
        if (null != mstRankingRewardList)
        {
            foreach (MstEventRankingReward data in mstRankingRewardList)
            {
                rankingRewardList.Add(data);
            }
        }

        userEventData = Cache.user.GetUserEventData(mstEventData.eventId);

        // For an ended event the ranking group is hidden and gmoRankCheck is shown instead of a
        // rank number.
        if (mstEventData.state == AppDefine.EVENT_STATUS.END)
        {
            gmoRankCheck.SafeActive(true);
            gmoRankingGroup.SafeActive(false);
        }
        else
        {
            gmoRankCheck.SafeActive(false);
            gmoRankingGroup.SafeActive(true);
            int rankNum = userEventData.rank;
            // A rank of 0 is shown as "---" instead of a number.
            if (rankNum == 0)
            {
                txtNowRanking.SetLabel("---");
            }
            else
            {
                txtNowRanking.SetLabel(AppTextData.GetText("Common", 1006, rankNum));
            }
        }

        txtPt.SetLabel(AppTextData.GetText("Common", 1006, userEventData.eventPt));

        // Reset on every prep, so the raid size from an earlier event does not carry over into a
        // non-raid event.
        eventPtTextSize = EVENT_PT_TS;
        bool isRaid = false;

        btnEventCompensation.BtnInit(OnEventReward);
        btnRankCompensation.BtnInit(OnRankReward);
        btnAllRewardGet.BtnInit(OnAllRewardButton);

        // The overall tab button stays hidden unless the event is a raid event.
        btnOverallCompensation.gameObject.SafeActive(false);
        if (mstEventData.eventType == AppDefine.EVENT_TYPE.RAID_EVENT)
        {
            btnOverallCompensation.gameObject.SafeActive(true);
            btnOverallCompensation.BtnInit(OnOverallReward);
            isRaid = true;
            eventPtTextSize = RAID_EVENT_PT_TS;
            overallPt.SetLabel(AppTextData.GetText("Common", 1006, userEventData.totalEventPt));
            naviusaTopText.SetLabel(RAID_EVENT_NAVIUSA_TOP_TEXT);
            tabEventPtText.SetLabel(RAID_EVENT_EVENT_PT_TAB_TEXT);
        }

        if (mstEventData.eventId == APRIL_FOOL_EVENT_ID)
        {
            txtBottom.SetLabel("だYO!");
        }
        if (null != trnNaviusaRoot)
        {
            // ナビうさエフェクト
            string prefabPath = "Prefabs/Event/Parts/RewardNaviusa";
            if (mstEventData.eventId == APRIL_FOOL_EVENT_ID)
            {
                prefabPath = "Prefabs/Event/Parts/RewardNaviusa_April";
            }
            // The navi prefab is loaded under trnNaviusaRoot, and ViewWillApper is called once it
            // has loaded.
            PrefabBehaviour.Load<PrefabBehaviour>(prefabPath, trnNaviusaRoot, (_view) =>
            {
                _view.ViewWillApper(null);
            }, Cache.CACHE_TYPE.PANEL);
        }

        // Raid events open on the overall tab and other events on the point tab; the Setting call
        // before each one is repeated inside the tab handler.
        if (isRaid)
        {
            // 全体報酬の画面
            AllGetButtonActiveSetting(false);
            OnOverallReward();
        }
        else
        {
            // イベント報酬の画面
            AllGetButtonActiveSetting(true);
            OnEventReward();
        }

        SetNewBadge();

        // The base step runs last, after the event, the tab and the badges are ready.
        base.ViewActionPrep();
    }

    /// <summary>全取得ボタンのアクティブ状態切り替え</summary>
    private void AllGetButtonActiveSetting(bool isEventPt)
    {
        // Counts the unclaimed rewards from the cache: point rewards when isEventPt is true, total
        // point rewards otherwise.
        int count = isEventPt ? Cache.mst.GetNotGetReward(userEventData).Count : Cache.mst.GetNotGetTotalReward(userEventData).Count;

        // With nothing to claim, the all-get button is disabled and grayed rather than hidden.
        if (count == 0)
        {
            btnAllRewardGet.enabled = false;
            btnAllRewardGet.GetComponent<Image>().color = AppDefine.BUTTON_GRAY_COLOR;
        }
        else
        {
            btnAllRewardGet.enabled = true;
            btnAllRewardGet.GetComponent<Image>().color = AppDefine.BUTTON_DEFAULT_COLOR;
        }

        // ランキング報酬ボタンのアクティブ設定
        if (rankingRewardList.Count == 0)
        {
            btnRankCompensation.Disable();
        }
        else
        {
            btnRankCompensation.Enable();
        }
    }

    /// <summary>ボタンにNEWバッジが付くかの設定</summary>
    private void SetNewBadge()
    {
        bool setBadge = false;
        {
            int nextPtRewardId = 0;
            // The badge shows when the out value is greater than the number of received point
            // rewards: for example 5 against 3 received shows it, and 3 against 3 hides it.
            Cache.mst.GetTopNextPtReward(userEventData.eventId, userEventData.eventPt, out nextPtRewardId);
            if (0 < nextPtRewardId - userEventData.recievedPointRewardIds.Count)
            {
                setBadge = true;
            }
        }
        gmoEventNew.SafeActive(setBadge);

        // For non-raid events the total reward badge is left as it was.
        if (mstEventData.eventType == AppDefine.EVENT_TYPE.RAID_EVENT)
        {
            int nextTotalPtRewardId = 0;
            setBadge = false;
            // Both the total points and the personal points are passed, and the out value is
            // compared with the received total-reward count in the same way as above.
            Cache.mst.GetNextTotalPtRewardData(userEventData.eventId, userEventData.totalEventPt, userEventData.eventPt, out nextTotalPtRewardId);
            if (0 < nextTotalPtRewardId - userEventData.recievedTotalPointRewradIds.Count)
            {
                setBadge = true;
            }
            gmoEventTotalRewardNew.SafeActive(setBadge);
        }
    }

    // 報酬受け取り一覧の方
    /// <summary>イベント報酬画面の生成</summary>
    private void OnEventReward()
    {
        // Also makes a tap on the tab that is already open do nothing.
        if (tabState == TabState.EVENT_PT_REWARD) { return; }

        // Only this tab sets the point font size; the other tabs keep whatever size was set last.
        txtPt.fontSize = eventPtTextSize;
        gmoEventList.SafeActive(true);
        gmoRankList.SafeActive(false);
        btnEventCompensation.State = true;
        btnRankCompensation.State = false;
        btnOverallCompensation.State = false;
        gmoPtGroup.SafeActive(true);
        gmoRankGroup.SafeActive(false);
        gmoOverallGroup.SafeActive(false);
        tabState = TabState.EVENT_PT_REWARD;

        AllGetButtonActiveSetting(true);
        if (null == eventPtRewardList)
        {
            eventPtRewardList = new List<MstEventPtReward>(Cache.mst.GetEventPtRewardList(mstEventData.eventId));
        }

        // Re-sorted on every opening because claims since the last opening may have moved rewards
        // to the received group.
        eventPtRewardList.Sort(SortPointRewardList);
        // Each row is built through EventRewardListDataSetting.
        eventDataView.InitData<MstEventPtReward>(eventPtRewardList, PATH_EVENT_POINT_REWARD_LIST, EventRewardListDataSetting);
    }

    /// <summary>
    /// Unclaimed rewards come first, then rewards in ascending eventPt. Example: A unclaimed and B
    /// claimed gives -1, so A comes first; if both are unclaimed with 300 and 100 the result is
    /// 200, so B comes first.
    /// </summary>
    int SortPointRewardList(MstEventPtReward a, MstEventPtReward b)
    {
        bool isRecivedA = userEventData.recievedPointRewardIds.Contains(a.id);
        bool isRecivedB = userEventData.recievedPointRewardIds.Contains(b.id);

        if (isRecivedA && !isRecivedB)
        {
            return 1;
        }
        if (!isRecivedA && isRecivedB)
        {
            return -1;
        }
        return a.eventPt - b.eventPt;
    }

    void EventRewardListDataSetting(PrefabBehaviour prefabComponent, object data)
    {
        MstEventPtReward mstEventPtReward = data as MstEventPtReward;
        EventPtRewardDataView ptRewardDataView = prefabComponent as EventPtRewardDataView;
        bool isRecived = userEventData.recievedPointRewardIds.Contains(mstEventPtReward.id);
        // Each row gets ApiGetPtReward as its claim callback, along with whether its id has
        // already been received.
        ptRewardDataView.InitDataView(mstEventPtReward, userEventData, ApiGetPtReward, isRecived);
        ptRewardDataView.ViewWillApper();
    }

    /// <summary>ランキング報酬画面の生成</summary>
    private void OnRankReward()
    {
        if (tabState == TabState.RANK_REWARD) { return; }

        gmoEventList.SafeActive(false);
        gmoRankList.SafeActive(true);
        btnEventCompensation.State = false;
        btnOverallCompensation.State = false;
        btnRankCompensation.State = true;
        gmoPtGroup.SafeActive(false);
        gmoOverallGroup.SafeActive(false);
        gmoRankGroup.SafeActive(true);
        tabState = TabState.RANK_REWARD;

        // Passes true, so on this tab the all-get button reflects unclaimed point rewards;
        // OnAllRewardButton sends nothing from this tab.
        AllGetButtonActiveSetting(true);

        // The ranking list is shown in cache order and is not sorted.
        rankDataView.InitData<MstEventRankingReward>(rankingRewardList, PATH_EVENT_RANK_REWARD_LIST, RankingCompensationListDataSetting);
    }
    void RankingCompensationListDataSetting(PrefabBehaviour prefabComponent, object data)
    {
        MstEventRankingReward rankData = data as MstEventRankingReward;
        EventRankingRewardListDataView rankCompensationDataView = prefabComponent as EventRankingRewardListDataView;
        // Ranking rows get no claim callback, unlike the point rows.
        rankCompensationDataView.InitDataView(rankData);
        rankCompensationDataView.ViewWillApper();
    }

    /// <summary>全体報酬画面の生成</summary>
    private void OnOverallReward()
    {
        if (tabState == TabState.OVERALL_REWARD) { return; }
        // Reuses the point tab's list group and eventDataView, filled with total point rows
        // instead.
        gmoEventList.SafeActive(true);
        gmoRankList.SafeActive(false);
        btnEventCompensation.State = false;
        btnOverallCompensation.State = true;
        btnRankCompensation.State = false;
        gmoPtGroup.SafeActive(false);
        gmoOverallGroup.SafeActive(true);
        gmoRankGroup.SafeActive(false);
        tabState = TabState.OVERALL_REWARD;

        AllGetButtonActiveSetting(false);
        if (null == eventTotalPtRewardList)
        {
            eventTotalPtRewardList = new List<MstEventTotalPtReward>(Cache.mst.GetTotalPtRewardList(mstEventData.eventId));
        }

        eventTotalPtRewardList.Sort(SortTotalPointRewardList);
        // Uses the same row prefab as the point list; the rows are built through
        // EventTotalPtRewardListDataSetting.
        eventDataView.InitData<MstEventTotalPtReward>(eventTotalPtRewardList, PATH_EVENT_POINT_REWARD_LIST, EventTotalPtRewardListDataSetting);
    }

    /// <summary>
    /// Same ordering as SortPointRewardList but by totalPoint; the difference is held in a long and
    /// returned as -1, 0 or 1.
    /// </summary>
    int SortTotalPointRewardList(MstEventTotalPtReward a, MstEventTotalPtReward b)
    {
        bool isRecivedA = userEventData.recievedTotalPointRewradIds.Contains(a.id);
        bool isRecivedB = userEventData.recievedTotalPointRewradIds.Contains(b.id);

        if (isRecivedA && !isRecivedB)
        {
            return 1;
        }
        if (!isRecivedA && isRecivedB)
        {
            return -1;
        }
        long sa = a.totalPoint - b.totalPoint;
        if (0 < sa)
        {
            return 1;
        }
        if (0 == sa)
        {
            return 0;
        }
        return -1;
    }

    void EventTotalPtRewardListDataSetting(PrefabBehaviour prefabComponent, object data)
    {
        MstEventTotalPtReward mstEventPtReward = data as MstEventTotalPtReward;
        EventPtRewardDataView ptRewardDataView = prefabComponent as EventPtRewardDataView;
        bool isRecived = userEventData.recievedTotalPointRewradIds.Contains(mstEventPtReward.id);
        // Same row type and claim callback; InitTotalEventPtDataView sets it up for a total point
        // reward.
        ptRewardDataView.InitTotalEventPtDataView(mstEventPtReward, userEventData, ApiGetPtReward, isRecived);
        ptRewardDataView.ViewWillApper();
    }

    private void OnAllRewardButton()
    {
        List<int> ptRewardIdList = new List<int>();
        // Point endpoint by default; the overall tab switches it to totalPoint.
        string url = "event/receive/point";
        if (tabState == TabState.EVENT_PT_REWARD)
        {
            List<MstEventPtReward> ptRewardList = Cache.mst.GetNotGetReward(userEventData);

            foreach (MstEventPtReward ptReward in ptRewardList)
            {
                ptRewardIdList.Add(ptReward.id);
            }
        }
        else if (tabState == TabState.OVERALL_REWARD)
        {
            url = "event/receive/totalPoint";
            List<MstEventTotalPtReward> totalPtRewardList = Cache.mst.GetNotGetTotalReward(userEventData);

            foreach (MstEventTotalPtReward totalPtReward in totalPtRewardList)
            {
                ptRewardIdList.Add(totalPtReward.id);
            }
        }

        // Sends nothing when the list is empty, as on the ranking tab or when every reward is
        // already claimed.
        if (0 < ptRewardIdList.Count)
        {
            IDictionary<object, object> param = new Dictionary<object, object>
            {
                {"event_id", mstEventData.eventId},
                {"reward_ids", ptRewardIdList}
            };

            RequestApiAccess(url, param, ResponseSuccessPtRewardGet, null, ResponseErroredPtReward);
        }
        return;
    }

    void ApiGetPtReward(int ptRewardId)
    {
        // The endpoint follows the tab open at call time, which is the tab whose list holds the
        // tapped row.
        string url = "event/receive/point";
        if (tabState == TabState.OVERALL_REWARD)
        {
            url = "event/receive/totalPoint";
        }

        IDictionary<object, object> param = new Dictionary<object, object>
        {
            {"event_id", mstEventData.eventId},
            {"reward_ids", ptRewardId}
        };

        RequestApiAccess(url, param, ResponseSuccessPtRewardGet, null, ResponseErroredPtReward);
    }

    private void ResponseSuccessPtRewardGet(ServerAccess access = null, AppData data = null)
    {
        // Expects an "action" node containing "reward" and "receive_ids" in every successful
        // response.
        AppData actionData = data["action"];
        AppData rewardData = actionData["reward"];
        // The branch follows the tab open when the response arrives.
        if (tabState == TabState.EVENT_PT_REWARD)
        {
            getItemList.Clear();
            if (rewardData.ContainsKey("event_point"))
            {
                foreach (AppData pointRewardData in rewardData["event_point"].getArray)
                {
                    if (pointRewardData.ContainsKey("item"))
                    {
                        foreach (AppData itemData in pointRewardData["item"].getArray)
                        {
                            GetItemData addData = new GetItemData(itemData);
                            getItemList.Add(addData);
                        }
                    }
                }
            }

            // The exchange list must be built before the modal chain starts, because the chain
            // reads getExchangeItemList and getExchangeItemNum.
            ExchangeItemListAddCheck(getItemList);
            // The chain starts only when items were granted; with no exchange items it goes
            // straight to the receive modal.
            if (0 < getItemList.Count)
            {
                OpenExchangeLimitItemModal();
            }

            // The returned ids are appended so that the re-sort, the row states, the all-get count
            // and the badges see them as claimed.
            foreach (AppData ptIdData in actionData["receive_ids"].getArray)
            {
                userEventData.recievedPointRewardIds.Add((int)ptIdData);
            }

            eventPtRewardList.Sort(SortPointRewardList);
            eventDataView.InitData<MstEventPtReward>(eventPtRewardList, PATH_EVENT_POINT_REWARD_LIST, EventRewardListDataSetting);

            AllGetButtonActiveSetting(true);
        }
        else if (tabState == TabState.RANK_REWARD)
        {
            AllGetButtonActiveSetting(true);
            // The ranking list is reset before it is rebuilt, and the all-get state is recomputed
            // first.
            rankDataView.ResetData();
            rankDataView.InitData<MstEventRankingReward>(rankingRewardList, PATH_EVENT_RANK_REWARD_LIST, RankingCompensationListDataSetting);
        }
        else
        {
            // Runs for the overall tab, and for any other state that is not the point or ranking
            // tab.
            getItemList.Clear();
            if (rewardData.ContainsKey("event_total_point"))
            {
                foreach (AppData pointRewardData in rewardData["event_total_point"].getArray)
                {
                    if (pointRewardData.ContainsKey("item"))
                    {
                        foreach (AppData itemData in pointRewardData["item"].getArray)
                        {
                            GetItemData addData = new GetItemData(itemData);
                            getItemList.Add(addData);
                        }
                    }
                }
            }

            ExchangeItemListAddCheck(getItemList);
            if (0 < getItemList.Count)
            {
                OpenExchangeLimitItemModal();
            }

            foreach (AppData ptIdData in actionData["receive_ids"].getArray)
            {
                userEventData.recievedTotalPointRewradIds.Add((int)ptIdData);
            }

            AllGetButtonActiveSetting(false);

            eventTotalPtRewardList.Sort(SortTotalPointRewardList);
            eventDataView.InitData<MstEventTotalPtReward>(eventTotalPtRewardList, PATH_EVENT_POINT_REWARD_LIST, EventTotalPtRewardListDataSetting);
        }

        // Badges are recomputed after every successful response.
        SetNewBadge();
    }

    void ResponseErroredPtReward(ServerAccess access = null, AppData data = null)
    {
        // The access is cancelled before the generic error message modal opens with a single close
        // button.
        access.AccessCancel(false);
        ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("OtherPage", 3031), BTN_TYPE.DONE, new BtnOption("閉じる", BtnOption.ButtonType.OK, null), null, TextAnchor.MiddleCenter);
    }

    #region モーダル表示
    /// <summary>
    /// Shows a close-only message built from the card's name and getItem.afterNum. On close,
    /// dispCount is incremented and passed to CloseAction, so with LuckUpListDispCheck three luck
    /// items show in turn at indices 0, 1 and 2, and the chain stops at 3.
    /// </summary>
    void LuckUpModal(GetItemData getItem, System.Action<int> CloseAction = null, int dispCount = 0)
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, modal =>
        {
            ButtonStandardModalController ctrl = modal as ButtonStandardModalController;
            if (null != ctrl)
            {
                AppData displaySetting = TreeData.Map;
                displaySetting["button_type"] = (TreeData)((int)BTN_TYPE.ONLY_CLOSE);
                ctrl.DisplaySetting(displaySetting);
                MstCardData mstCardData = Cache.mst.GetCardData(getItem.targetId);
                ctrl.message = AppTextData.GetText("Event", 1011, mstCardData.cardName, getItem.afterNum);
                ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.ButtonType.CLOSE, () =>
                {
                    if (null != CloseAction)
                    {
                        dispCount++;
                        CloseAction(dispCount);
                    }
                    ctrl.HideModal();
                }));
            }
        });
    }

    /// <summary>
    /// 受け取ったルンカードを表示
    /// </summary>
    void LuckUpListDispCheck(int dispCount = 0)
    {
        // 受け取る
        if (dispCount < getItemLuckList.Count)
        {
            // Passes itself as the close action, so each close opens the next entry until
            // dispCount reaches the list count.
            LuckUpModal(getItemLuckList[dispCount], LuckUpListDispCheck, dispCount);
        }
    }

    /// <summary>
    /// ダイアログに表示する被りリスト
    /// </summary>
    void LuckUpListAddCheck(List<GetItemData> getItemList)
    {
        // Rebuilt from scratch on each call; non-luck items are skipped.
        getItemLuckList = new List<GetItemData>();
        foreach (GetItemData getItem in getItemList)
        {
            if (getItem.itemType == AppDefine.ITEM_TYPE.CARD_LUCK)
            {
                bool isListAdd = false;

                foreach(GetItemData luckItem in getItemLuckList)
                {
                    // A duplicate targetId is merged into the first entry through
                    // AddAlreadyGetItemCount with the later item's getCount instead of being added
                    // again.
                    if (luckItem.targetId == getItem.targetId)
                    {
                        luckItem.AddAlreadyGetItemCount(getItem.getCount);
                        isListAdd = true;
                        break;
                    }
                }

                if (isListAdd == false)
                {
                    getItemLuckList.Add(getItem);
                }
            }
        }
    }

    /// <summary>
    /// 交換アイテムの加算リストを作る
    /// </summary>
    void ExchangeItemListAddCheck(List<GetItemData> getItemList)
    {
        // Cleared on each call so that counts from an earlier claim are not added in.
        getExchangeItemList.Clear();
        getExchangeItemNum.Clear();
        foreach (GetItemData getItem in getItemList)
        {
            // Luck cards are excluded here because they have their own modal chain.
            if (getItem.isExchangeItem && getItem.itemType != AppDefine.ITEM_TYPE.CARD_LUCK)
            {
                // Example: two items with originalItemId 7 and originalItemNum 2 and 3 leave the
                // first item in the list and a count of 5 for id 7.
                if (getExchangeItemNum.ContainsKey(getItem.originalItemId))
                {
                    getExchangeItemNum[getItem.originalItemId] += getItem.originalItemNum;
                }
                else
                {
                    getExchangeItemList.Add(getItem);
                    getExchangeItemNum.Add(getItem.originalItemId, getItem.originalItemNum);
                }
            }
        }
    }

    /// <summary>
    /// 交換アイテムの加算処理
    /// </summary>
    void OpenExchangeLimitItemModal(int dispCount = 0)
    {
        // 交換アイテム
        if (dispCount < getExchangeItemList.Count)
        {
            // One modal per distinct originalItemId, showing the summed count.
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ExchangeLimitItemModal"), true, modal =>
            {
                // Copies the index before the close handler increments dispCount, so this modal
                // shows its own entry.
                int dispId = dispCount;
                ExchangeLimitItemModalController ctrl = modal as ExchangeLimitItemModalController;
                if (null != ctrl)
                {
                    GetItemData getItem = getExchangeItemList[dispId];
                    ctrl.SetData(getItem, getExchangeItemNum[getItem.originalItemId]);
                    ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.ButtonType.CLOSE, () =>
                    {
                        // Opens the next exchange modal, or the receive modal once every entry has
                        // been shown, before hiding this one.
                        OpenExchangeLimitItemModal(++dispCount);
                        ctrl.HideModal();
                    }));
                }
            });
        }
        else
        {
            // Reached once dispCount passes the last exchange item, or at once when there are
            // none.
            OpenReciveItemModal();
        }
    }

    /// <summary>
    /// 受け取りモーダルの表示切替
    /// </summary>
    void OpenReciveItemModal()
    {
        if (getItemList.Count == 1)     // 1つ獲得表示
        {
            GetItemData getItem = getItemList[0];
            // A single non-luck item uses the event reward modal, and a single luck card uses
            // LuckUpModal with no close chain.
            if (getItemList[0].itemType != AppDefine.ITEM_TYPE.CARD_LUCK)
            {
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventRewardGetModal"), true, modal =>
                {
                    EventRewardGetModalController ctrl = modal as EventRewardGetModalController;
                    ctrl.SetData(getItem, true);
                });
            }
            else
            {
                LuckUpModal(getItem);
            }
        }
        else  // 複数表示モーダル
        {
            // The luck list is built only on the multi-item path; its modals open after the list
            // modal is closed.
            LuckUpListAddCheck(getItemList);

            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, modal =>
            {
                GetItemListModalController ctrl = modal as GetItemListModalController;
                if (null != ctrl)
                {
                    // Fixed title, used for both the point and the total point grants.
                    ctrl.title = "イベントpt報酬";
                    ctrl.SetData(getItemList, 0);
                    ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.ButtonType.CLOSE, () =>
                    {
                        // Starts the luck chain at index 0 when the grant included luck cards.
                        if (0 < getItemLuckList.Count)
                        {
                            LuckUpListDispCheck();
                        }
                        ctrl.HideModal();
                    }));
                }
            });
        }
    }
    #endregion
}
