/*
 * Shows a modal with per-difficulty leaderboards for one song. SetData must run first: it indexes
 * the player's scores by live id and collects the song's difficulties. Opening the view then
 * requests the ranking page for the selected chart. Difficulty and page buttons all go through
 * SwitchRankingInfo, which highlights the current button, swaps carnival and normal item groups,
 * and requests a start/end row range. SuccessedRankingApi builds the player's own row and the top
 * list, stores them per difficulty and rebuilds the scroll list. On its first call it also lets
 * the base class show the modal. Tapping a ranker fetches that user's profile, and cancel closes
 * that profile before the modal itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LiveRankingModalController : ModalController {
    // 楽曲情報
    private MstLiveData displayingLiveData;

    // たまにnullになるのでキャッシュ
    private LiveUserRankingApiData targetRankerData;

    // 表示しているランキングの難易度
    private AppDefine.LIVE_DIFFICULTY displayingDifficulty;

    // 選曲画面から移された楽曲情報
    [SerializeField]
    private LiveDataView 	liveDataView;
    [SerializeField]
    private LiveRankingDataView myRankView;
    private Transform myRankViewParent = null;
    [SerializeField]
    private DataViewListScrollComponent topRankDataListComponent;

    // 難易度一覧
    [SerializeField]
    private GameObject[] gmoCarnivalItems;
    [SerializeField]
    private GameObject[] gmoNormalItems;
    [SerializeField]
    private ButtonComponent btnEasy;
    [SerializeField]
    private ButtonComponent btnNormal;
    [SerializeField]
    private ButtonComponent btnHard;
    [SerializeField]
    private ButtonComponent btnExpert;
    [SerializeField]
    private ButtonComponent btnCHard;
    [SerializeField]
    private ButtonComponent btnCExpert;

    // プロフィール表示
    [SerializeField]
    private LiveRankingUserProfDataView rankingProfileView;
    // 表示件数
    [SerializeField]
    private int displayNum = 20;
    // ページ数
    private int maxPageNum = 5;
    /// <summary>
    /// One-based page index, set by each SwitchRankingInfo call.
    /// </summary>
    private int currentPageNum = 1;

    // Page切替
    [SerializeField,DisplayName("前へボタン")]
    private ButtonComponent btnPrev;
    [SerializeField,DisplayName("次へボタン")]
    private ButtonComponent btnNext;
    /// <summary>
    /// Row count of the most recently received page, which CheckPageBtn compares against
    /// displayNum.
    /// </summary>
    private int listCount = 0;

    // NO DATA
    [SerializeField]
    private GameObject gmoNoData;

    // プロフィール表示中なら
    private bool isDisplayRanker = false;

	/// <summary>
	/// Live id of the chart last requested; the response handler uses it to find the player's own
	/// best score and the difficulty to store under.
	/// </summary>
	private int displayingLiveId = 0;

    // 遷移後、処理がまだ動いている所へクリックした時
    private bool isInitialized = false;

    // ランキング状況
    private struct RankingData {
        public LiveUserRankingApiData myRanking;
        public List<LiveUserRankingApiData> topRanking;
    }
    /// <summary>
    /// Latest ranking response per difficulty; a new response for the same difficulty replaces the
    /// stored one.
    /// </summary>
    private Dictionary<AppDefine.LIVE_DIFFICULTY, RankingData> getRankingInfo = new Dictionary<AppDefine.LIVE_DIFFICULTY, RankingData>();
    public MstLiveData targetLive;
    /// <summary>
    /// Player records keyed by live id, built in SetData and read when each ranking response
    /// arrives.
    /// </summary>
    public Dictionary<int, UserLiveData> userLiveDict;

    //リストに登録されてる表示したバナー
    private List<LiveRankingDataView> rankingList = new List<LiveRankingDataView>();

    //プレイ可能な楽曲
    public Dictionary<AppDefine.LIVE_DIFFICULTY, MstLiveData> stageGroupList;

    //--------------------------------------------

    protected override void Awake ()
    {
        // The base setup runs before the buttons are bound.
        base.Awake ();

        // ボタン
        btnEasy.SetBtnInit(OnPushEasy);
        btnNormal.SetBtnInit(OnPushNormal);
        btnHard.SetBtnInit(OnPushHard);
        btnExpert.SetBtnInit(OnPushExpert);
        btnCHard.SetBtnInit(OnPushCurnivalHard);
        btnCExpert.SetBtnInit(OnPushCurnivalExpert);

        //PageBtn
        btnPrev.SetBtnInit(OnPrevPageBtn);
        btnNext.SetBtnInit(OnNextPageBtn);

    }

    /// <summary>
    /// Clears all six difficulty buttons so that only the one set afterwards in SwitchRankingInfo
    /// appears selected.
    /// </summary>
    private void ResetButtons()
    {
        btnEasy.State = false;
        btnNormal.State = false;
        btnHard.State = false;
        btnExpert.State = false;
        btnCHard.State = false;
        btnCExpert.State = false;
    }

    /// <summary>
    /// チェック
    /// </summary>
    private void CheckPageBtn()
    {
        AppDebug.Log("CheckPageBtn","Develop");
        // Both buttons are shown first and then hidden by the checks below, so each call starts
        // from the same state; page 1 hides Prev.
        btnPrev.gameObject.SafeActive(true);
        btnNext.gameObject.SafeActive(true);
        if (currentPageNum <= 1)
        {
            btnPrev.gameObject.SafeActive(false);
        }
        // Next is hidden on the last allowed page, or when the page came back short. The check is
        // against displayNum, so with displayNum 20 a page of 19 rows hides Next.
        if (currentPageNum >= maxPageNum || listCount < displayNum)
        {
            btnNext.gameObject.SafeActive(false);
        }
    }

    /// <summary>
    /// 難易度が変わったらランキングを切り替え
    /// </summary>
    private void OnPushEasy() {
        SwitchRankingInfo(AppDefine.LIVE_DIFFICULTY.EASY);
    }
    private void OnPushNormal() {
        SwitchRankingInfo(AppDefine.LIVE_DIFFICULTY.NORMAL);
    }
    private void OnPushHard() {
        SwitchRankingInfo(AppDefine.LIVE_DIFFICULTY.HARD);
    }
    private void OnPushExpert() {
        SwitchRankingInfo(AppDefine.LIVE_DIFFICULTY.EXPERT);
    }
    private void OnPushCurnivalHard() {
        SwitchRankingInfo(AppDefine.LIVE_DIFFICULTY.C_HARD);
    }
    private void OnPushCurnivalExpert() {
        SwitchRankingInfo(AppDefine.LIVE_DIFFICULTY.C_EXPERT);
    }

    private void OnPrevPageBtn()
    {
        // Keeps the page within 1..maxPageNum. CheckPageBtn here runs before the response, using
        // listCount from the previous page; SuccessedRankingApi checks again once the new page is
        // in.
        if (currentPageNum > 1)
        {
            SwitchRankingInfo(displayingDifficulty,currentPageNum - 1);
            CheckPageBtn();
        }
    }

    private void OnNextPageBtn()
    {
        if (currentPageNum < maxPageNum)
        {
            SwitchRankingInfo(displayingDifficulty,currentPageNum + 1);
            CheckPageBtn();
        }
    }


    /// <summary>
    /// 1曲ずつプレイしてたユーザのハイスコアを求める
    /// </summary>
    public void SetData(MstLiveData selectliveData, List<UserLiveData> userLiveList)
    {
        // 該当楽曲
        targetLive = selectliveData;

        // {JSONのlive_idをkeyとして、最高スコアを保持}
        userLiveDict = new Dictionary<int, UserLiveData>();
        // Dictionary.Add throws on a repeated key, so each liveId may appear only once in
        // userLiveList.
        foreach(var userLiveData in userLiveList) {
            userLiveDict.Add(userLiveData.liveId, userLiveData);
        }

        // この楽曲の難易度一覧
        var liveDatas = Cache.mst.liveDataByMusicId[targetLive.musicId];
        stageGroupList = new Dictionary<AppDefine.LIVE_DIFFICULTY, MstLiveData>();
        foreach (var liveData in liveDatas)
        {
            // Only the first chart found for each difficulty is kept; later charts with the same
            // difficulty are ignored.
            if (!stageGroupList.ContainsKey(liveData.difficulty))
            {
                AppDebug.Log("addRanking:" + liveData.liveId + ":" + liveData.difficulty, "Develop");
                stageGroupList.Add(liveData.difficulty, liveData);
            }
        }
    }

    /// <summary>
    /// Base is not called here; SuccessedRankingApi calls it after the first response, so the modal
    /// appears only once ranking data exists.
    /// </summary>
    protected override void ViewActionWillApper() {
        this.isDisplayRanker = false;

        SwitchRankingInfo(targetLive); // 選択中の難易度を表示
    }

    /// <summary>
    /// ランキング情報を切り替え
    /// </summary>
    private void SwitchRankingInfo(AppDefine.LIVE_DIFFICULTY difficuty, int pageNum = 1) {
        // Taps are ignored while another API access is in progress.
        if (AccessMonoManager.Instance.isProcess) {
            return;
        }

        var liveGroup = stageGroupList;
        // Difficulties this song lacks are not in stageGroupList, so their buttons do nothing.
        if (liveGroup.ContainsKey(difficuty)) {
            SwitchRankingInfo(liveGroup[difficuty],pageNum);
        }
    }

    private void SwitchRankingInfo(MstLiveData mstLive, int pageNum = 1) {

        // ページ番号
        currentPageNum = pageNum;
        AppDebug.Log("currentPageNum !!!" + currentPageNum, "Develop");

        // 難易度
        displayingLiveData = mstLive;

        // Carnival items show only for carnival charts, and normal items only for the rest.
        foreach (var go in gmoCarnivalItems) {
            go.SafeActive(mstLive.isCarnivalMode);
        }
        foreach (var go in gmoNormalItems) {
            go.SafeActive(!mstLive.isCarnivalMode);
        }

        ResetButtons();
        switch (mstLive.difficulty) {
        case AppDefine.LIVE_DIFFICULTY.EASY:
            btnEasy.State = true;
            break;
        case AppDefine.LIVE_DIFFICULTY.NORMAL:
            btnNormal.State = true;
            break;
        case AppDefine.LIVE_DIFFICULTY.HARD:
            btnHard.State = true;
            break;
        case AppDefine.LIVE_DIFFICULTY.EXPERT:
            btnExpert.State = true;
            break;
        case AppDefine.LIVE_DIFFICULTY.C_HARD:
            btnCHard.State = true;
            break;
        case AppDefine.LIVE_DIFFICULTY.C_EXPERT:
            btnCExpert.State = true;
            break;
        }

        // Stored before the request so the response handler works on the chart requested last.
        displayingLiveId = mstLive.liveId;
        displayingDifficulty = mstLive.difficulty;

        if ( liveDataView != null) {
			liveDataView.InitLiveDataView(mstLive);		
		}
			
        // Rows are a one-based inclusive range; for example, page 3 with displayNum 20 gives start
        // 41 and end 60.
        var param = new Dictionary<object, object>{
            {"live_id", mstLive.liveId},
            {"start", ((currentPageNum - 1) * displayNum) + 1},
            {"end", (currentPageNum * displayNum)},
        };

        var apiAccessRapper = new ApiAccessRapper();
        apiAccessRapper.RequestApiAccess("live/ranking/list", param, SuccessedRankingApi);
    }

    /// <summary>
    ///  ランキング情報
    /// </summary>
    private void SuccessedRankingApi(ServerAccess access, AppData data) {

        AppDebug.Log("SuccessedRankingApi", "Develop");
        var actionData = data["action"];

        // The player's score defaults to 0 when they have no record for this chart.
        int score = 0;
        if (userLiveDict.ContainsKey(displayingLiveId)) {
            score = userLiveDict[displayingLiveId].maxScore;
        }

        var myRanking = new LiveUserRankingApiData(score, actionData["user"]);
        var topRanking = new List<LiveUserRankingApiData>();

        foreach (AppData userApiData in actionData["ranking_list"]) {
            var ranker = new LiveUserRankingApiData(userApiData);
            topRanking.Add(ranker);
        }
        // Updated before CheckPageBtn so that the Next button reflects this page's size.
        listCount = topRanking.Count;
        CheckPageBtn();

        var rankingData = new RankingData();
        rankingData.myRanking = myRanking;
        rankingData.topRanking = topRanking;

        // 難易度ごとにデータを保持
        var mstLiveData = Cache.mst.live[displayingLiveId];
        // Adds the entry on the first response for a difficulty and overwrites it on later ones.
        if (!getRankingInfo.ContainsKey(mstLiveData.difficulty)) {
            getRankingInfo.Add(mstLiveData.difficulty, rankingData);
        }else {
            getRankingInfo[mstLiveData.difficulty] = rankingData;
        }

        InitRankingInfo(rankingData);

        // Only the first response reveals the modal; later ones just refresh the list.
        if (!isInitialized) {
            // API処理後に画面出現
            base.ViewActionWillApper();
            isInitialized = true;
        }
    }

    private void InitRankingInfo(RankingData rankingData) {

        if(myRankView != null) {
            // 自分のランキング
            myRankView.InitRankingInfo(rankingData.myRanking);
            myRankView.ViewWillApper();

            // The own-rank row's parent is cached so it can be protected while the list is cleared
            // below.
            myRankViewParent = myRankView.transform.parent;
        }

        // Listクリア
        if (topRankDataListComponent.scrollRect.content != null) {
            // The own-rank row's parent is moved out of the scroll content before DestroyChildren
            // and re-attached afterwards, so clearing the list keeps the player's row.
            if(null != myRankViewParent) {
                myRankViewParent.SetParent(this.transform);
            }
            topRankDataListComponent.scrollRect.content.DestroyChildren();
            if ( null != myRankViewParent) {
                myRankViewParent.SetParent(topRankDataListComponent.scrollRect.content);
            }
            Resources.UnloadUnusedAssets();
        }


        // 上位ランカー
        if (rankingData.topRanking.Count > 0)
        {
            gmoNoData.SafeActive(false);

            // scrollPositionを一番上にする処理
            if (null != topRankDataListComponent.scrollRect && null != topRankDataListComponent.scrollRect.content)
            {
                // Resets the content's y position to 0 so the new page starts scrolled to the top.
                var pos = topRankDataListComponent.scrollRect.content.localPosition;
                pos.y = 0;
                topRankDataListComponent.scrollRect.content.localPosition = pos;

                topRankDataListComponent.ResetData();

                // Old rows are destroyed before InitData, which calls InitRankView for each
                // ranking entry using the named prefab.
                DestoryListView();
                topRankDataListComponent.InitData(rankingData.topRanking, "Prefabs/Live/Parts/LiveRankingDataView", InitRankView);
            }
        } else {
            // An empty page shows the NO DATA panel; the old rows have already been cleared above
            // when the content exists.
            gmoNoData.SafeActive(true);
        }
    }

    /// <summary>
    /// 表示用
    /// </summary>
    private void InitRankView(PrefabBehaviour obj, object data) {
        (obj as LiveRankingDataView).InitRankingInfo((data as LiveUserRankingApiData), OnPushedRanker);
        obj.ViewWillApper();

        // Each created row is tracked so that DestoryListView can destroy it on the next refresh.
        rankingList.Add(obj as LiveRankingDataView);
    }

    private void DestoryListView()
    {
        for (int i = 0; i < rankingList.Count; i++)
        {
            // Unity reports destroyed objects as null, so rows already gone are skipped.
            if (rankingList[i] != null)
            {
                Destroy(rankingList[i].gameObject);
                rankingList[i] = null;
            }
        }
        rankingList.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// ランカーが押されたらプロフィール表示
    /// </summary>
    private void OnPushedRanker(LiveUserRankingApiData rankerData) {
        // Taps are ignored during API access or when there is no profile view to fill.
        if (AccessMonoManager.Instance.isProcess) {
            return;
        }
        if( rankingProfileView == null) {
            return;
        }

        // Kept for the profile response, which passes it to the profile view together with the
        // fetched profile data.
        targetRankerData = rankerData;

        AppDebug.Log("OnPushedRanker:" + rankerData.userId, "Develop");

        var param = new Dictionary<object, object>{
            {"live_id", displayingLiveData.liveId},
            {"user_id", rankerData.userId}
        };

        var apiAccessRapper = new ApiAccessRapper();
        apiAccessRapper.RequestApiAccess("live/ranking/showUserData",
                                         param,
                                         SuccessedRankerProfile);
    }

    /// <summary>
    /// ランカーのプロフィール情報
    /// </summary>
    private void SuccessedRankerProfile(ServerAccess access, AppData appData) {
        if( rankingProfileView == null) {
            return;
        }

        // Setting this flag makes the next cancel close the profile instead of the modal.
        this.isDisplayRanker = true;
        rankingProfileView.ResetImage();
        var profData = new LiveUserRankingProfData(appData["action"]);
        rankingProfileView.InitRankingUserProfile(targetRankerData, profData, ClosedRankerProfile);
    }

    /// <summary>
    /// ランカープロフィール閉じたら
    /// </summary>
    private void ClosedRankerProfile() {
        this.isDisplayRanker = false;
    }

    /// <summary>
    /// キャンセルボタンの設定
    /// </summary>
    public override void SetCancelButton(BtnOption option)
    {
        if (option != null)
        {
            // Routes the cancel button to the override below, which handles an open profile first.
            option.action = OnCancelButton;
        }
        base.SetCancelButton(option);
    }

    /// <summary>
    /// キャンセルが押された時
    /// </summary>
    public override void OnCancelButton()
    {
        if (AccessMonoManager.Instance.isProcess) {
            return;
        }
        // Cancel closes an open ranker profile if there is one, and otherwise hides the modal; it
        // is ignored during API access.
        if (isDisplayRanker && rankingProfileView != null) {
            rankingProfileView.OnPushedCose();
        }
        else
        {
            HideModal(null);
        }
    }
}
