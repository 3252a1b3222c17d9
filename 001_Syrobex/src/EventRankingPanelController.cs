/*
 * Event ranking panel that fetches one page of the ranking, shows the player's own rank and
 * points, fills a scrolling list of rows, and handles paging and jumping to the player's position.
 * ViewActionPrep wires the buttons and starts the first request. ResponseSuccessEventRanking is
 * the shared callback for both the page list request and the around-me request. It refreshes the
 * user's event data, rebuilds rankingList and finally calls PageActiveCheck to set the paging
 * buttons and reset the scroll. pageNo, isMyRankSearch, userEvent and rankingList are the state
 * shared between the button handlers and that callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class EventRankingPanelController : PanelController
{
	[DisplayName("現在の順位")]			[SerializeField] Text txtMyRank = null;
	[DisplayName("表示ランクなし")]			[SerializeField] GameObject gmoDispRank = null;
	[DisplayName("現在のPt")]			[SerializeField] Text txtMyPt = null;
	[DisplayName("自分の順位ボタン")]			[SerializeField] ButtonComponent btnMyRank = null;
	[DisplayName("次の順位へボタン")]			[SerializeField] ButtonComponent btnNextRank = null;
	[DisplayName("前の順位へボタン")]			[SerializeField] ButtonComponent btnPrevRank = null;
    [DisplayName("ランキング一覧管理")]		[SerializeField] DataViewListScrollComponent dataView = null;
    [DisplayName("表示できるランキング一覧がない")]	[SerializeField] GameObject gmoNoDataRankingList = null;
    [DisplayName("ランキングデータ一覧親")]    [SerializeField] GameObject gmoRankingListParent = null;
    
    /// <summary>
    /// Stays null when no list parent is assigned; MoveToTargetRank then does nothing.
    /// </summary>
    Transform trnRankingListParent = null;

    /// <summary>１ページに表示する限界数</summary>
    const float PAGE_NEXT = 20f;
	
    /// <summary>マスタイベントデータ</summary>
    MstEventData mstEvent = null;
    /// <summary>ユーザーイベントデータ</summary>
    UserEventData userEvent = null;
    /// <summary>現在のランキングページ数</summary>
    int pageNo = 1;
    /// <summary>自身の順位から検索を開始するフラッグ</summary>
    bool isMyRankSearch = false;
    /// <summary>現在のランキングデータ</summary>
    List<EventRanking> rankingList = new List<EventRanking>();

    /// <summary>
    /// Captured once in Awake, so every jump is offset from the original position instead of adding
    /// up across jumps.
    /// </summary>
    Vector2 initRankingParentPos = new Vector2();

    /// <summary>
    /// Defaults for normal events; the response callback lowers both for raid events.
    /// </summary>
    int myEventPtFontSize = 14;
    int listEventPtFontSize = 22;

    public void Awake()
    {
        if (gmoRankingListParent != null)
        {
            trnRankingListParent = gmoRankingListParent.transform;
            initRankingParentPos = trnRankingListParent.localPosition;
        }
    }

    // --------------------------------------
    // ステート
    // --------------------------------------
    protected override void ViewActionPrep(){
		// The buttons are wired before the first request, so they are live while it is pending.
		btnMyRank.BtnInit( OnMyRankButton );
		btnNextRank.BtnInit( OnNextRankButton );
		btnPrevRank.BtnInit( OnPrevRankButton );

		EventRankingApiAccess ();
		base.ViewActionPrep ();
	}
    

    /// <summary>イベントランキングのAPIアクセスを開始する</summary>
    void EventRankingApiAccess()
    {
        // An argument passed to the panel takes priority over the active event.
        mstEvent = GetArgument<MstEventData>();
		//nullチェック
		if( mstEvent == null ){
			// Without an event argument the ranking is of the event in session.
			mstEvent = Cache.mst.GetActiveEvent();
		}
        
        // pageNo is 1-based and is also the value PageActiveCheck tests to block the previous
        // button.
        var postParams = new Dictionary<object, object>
        {
            { "event_id", mstEvent.eventId },
            { "page", pageNo },
        };
        RequestApiAccess("event/ranking/list", postParams, ResponseSuccessEventRanking);

    }

    /// <summary>ランキングの取得が完了したときのコールバック関数</summary>
    void ResponseSuccessEventRanking(ServerAccess access = null, AppData data = null)
    {

        // The raid changes are applied to fields and components and are not undone, so later
        // responses keep the smaller sizes.
        if (mstEvent.eventType == AppDefine.EVENT_TYPE.RAID_EVENT)
        {
            //レイドイベントはPt表示に少し細工が必要
            myEventPtFontSize = 10;
            listEventPtFontSize = 17;
            var rect = txtMyPt.rectTransform;
            var size = rect.sizeDelta;
            size.x = 500f;
            rect.sizeDelta = size;
            txtMyPt.fontSize = myEventPtFontSize;

            BitmapFontScaling bitmapFontScaling = txtMyPt.SafeGetComponent<BitmapFontScaling>();
            if (bitmapFontScaling != null)
            {
                // Called by hand to make the scaler react to the new width and font size.
                bitmapFontScaling.OnValidate();
            }
        }

        var action = data["action"];
        // The cache is updated from the response first, so the following read returns this
        // response's rank and points.
        Cache.user.UpdateUserEventData(action);
        userEvent = Cache.user.GetUserEventData(mstEvent.eventId);

        int rank = userEvent.rank;
        gmoDispRank.SafeActive(false);
        txtMyRank.SafeActive(false);
        // A rank of 0 means the player is unranked, so a placeholder is shown instead of a number.
        if (rank == 0)
        {
            gmoDispRank.SafeActive(true);
        }
        else
        {
            txtMyRank.SafeActive(true);
            txtMyRank.SetLabel(AppTextData.GetText(AppTextData.Flag.COMMON, 1006, rank));
        }
        txtMyPt.SetLabel(AppTextData.GetText(AppTextData.Flag.COMMON, 1006, userEvent.eventPt));

        // Cleared before refilling; a response without ranking_list leaves it empty, which shows
        // the no-data object.
        rankingList.Clear();
        if (action.ContainsKey("ranking_list"))
        {
            var rangingDatas = action["ranking_list"];
            foreach (AppData rd in rangingDatas.getArray)
            {
                rankingList.Add(new EventRanking(rd));
            }
        }

		if( rankingList.Count == 0){
            gmoRankingListParent.SafeActive(false);
            gmoNoDataRankingList.SafeActive(true);
			
		}else{
            gmoRankingListParent.SafeActive(true);
            gmoNoDataRankingList.SafeActive(false);
            // Each row instance is filled through RankingListDataSetting with its EventRanking.
            dataView.InitData<EventRanking>(rankingList, "Prefabs/Event/Parts/EventRankingListDataView", RankingListDataSetting);

            //自身のランキングを表示するように検索するか
            if (isMyRankSearch && dataView.gameObject.activeInHierarchy)
            {
                // コルーチン経由で遅延（フレーム頭のリスト初期化前に参照されないように）
                CallbackWaitForSeconds(MoveToMyRank, 0.01f);
                // The jump is scheduled both after a short delay and after two frames; both runs
                // compute the same position, and the flag is cleared so later page loads do not
                // jump.
                CallbackWaitForFrame(MoveToMyRank, 2);
                isMyRankSearch = false;
            }
		}
        // Runs for empty and non-empty results alike, so the buttons always reflect the latest
        // response.
        PageActiveCheck();
    }

    //自分が対象となるランクを表示するようにスクロール位置を移動する
    private void MoveToMyRank()
    {
        if (userEvent == null) return;
        MoveToTargetRank(userEvent.rank);
    }

    //指定のランクを対象となるランクを表示するようにスクロール位置を移動する
    private void MoveToTargetRank(int targetRank)
    {
        if (trnRankingListParent == null) return;

        var size = dataView.getViewSize;
        for (var i = 0; i < rankingList.Count; i++)
        {
            if (targetRank == rankingList[i].rank)
            {
                // Centers the matching row. With a row height of 100 and index 3, the row center
                // is at 350; a viewport height of 400 subtracts 200, so the parent moves 150 from
                // its initial y.
                var move = (size.y * i + size.y / 2);
                move -= trnRankingListParent.parent.GetComponent<RectTransform>().rect.height / 2;
                trnRankingListParent.localPosition = new Vector2(
                    initRankingParentPos.x, initRankingParentPos.y + move);
                // Only the first row with the target rank is used.
                break;
            }
        }
    }

    /// <summary>ランキング一覧表示を行う</summary>
    void RankingListDataSetting(PrefabBehaviour prefabComponent, object data)
    {
        var rankData = data as EventRanking;
        var dataView = prefabComponent as EventRankingDataView;

        // A row is marked as the player's when its rank equals the player's rank.
        dataView.InitDataView(rankData, userEvent.rank == rankData.rank, listEventPtFontSize);
        dataView.ViewWillApper();
    }

    /// <summary>自身の順位ボタンを押したとき</summary>
    void OnMyRankButton()
    {
        if (0 < userEvent.rank)
        {
            // Derives the page that contains the player's rank so later paging continues from
            // there; rank 45 gives ceil(45 / 20) = 3.
            pageNo = (int)Mathf.Ceil((float)userEvent.rank / PAGE_NEXT);
            isMyRankSearch = true;

            var postParams = new Dictionary<object, object>
            {
                { "event_id", mstEvent.eventId },
            };
            // The around request sends no page number; pageNo is only used for paging afterwards.
            RequestApiAccess("event/ranking/around", postParams, ResponseSuccessEventRanking);
        }
        else
        {
            // Shown when the player has no rank, so there is nothing to jump to.
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.Flag.EVENT, 1005));
        }
    }

    /// <summary>次のページに送る</summary>
    void OnNextRankButton()
    {
        // No bound check is made here; PageActiveCheck disables the next button when a page comes
        // back short.
        ++pageNo;
        isMyRankSearch = false;
        EventRankingApiAccess();
    }

    /// <summary>前のページに戻す</summary>
    void OnPrevRankButton()
    {
        // The previous button is disabled on page 1, which keeps pageNo from dropping below 1
        // through this path.
        --pageNo;
        isMyRankSearch = false;
        EventRankingApiAccess();
    }

    //-----------------------------------------------------------
    //ページングボタンの有効無効処理
    void PageActiveCheck()
    {
        // Both buttons are reset first; prev is limited on page 1, and next whenever the list is
        // short.
        btnPrevRank.enabled = true;
        btnNextRank.enabled = true;
        btnPrevRank.GetComponent<Image>().color = AppDefine.BUTTON_DEFAULT_COLOR;
        btnNextRank.GetComponent<Image>().color = AppDefine.BUTTON_DEFAULT_COLOR;

        if (pageNo == 1) 
        {
            //戻る規制
            btnPrevRank.enabled = false;
            btnPrevRank.GetComponent<Image>().color = AppDefine.BUTTON_GRAY_COLOR;
        }
        // Fewer rows than the page size of 20 is taken to mean the last page.
        if(rankingList.Count < 20)
        {
            //ランキングが少数の場合は次へを無効にする
            btnNextRank.enabled = false;
            btnNextRank.GetComponent<Image>().color = AppDefine.BUTTON_GRAY_COLOR;
        }

        // Only y is reset to 0, which scrolls to the top; x and z keep their current values.
        var initPos = dataView.scrollRect.content.anchoredPosition3D;

        // Frame-delayed callbacks need an active object, so an inactive panel resets the position
        // right away.
        if (gameObject.activeInHierarchy)
        {
            // コルーチン経由で遅延（フレーム頭のリスト初期化前に参照されないように）
            CallbackWaitForFrame(() =>{
                dataView.scrollRect.content.anchoredPosition3D = new Vector3(initPos.x, 0, initPos.z);
            }, 1);
        }
        else
        {
            dataView.scrollRect.content.anchoredPosition3D = new Vector3(initPos.x, 0, initPos.z);
        }
    }
}
