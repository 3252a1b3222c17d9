/*
 * Paged list of received or sent like history. The first InitHistoryList requests page 1 from the
 * like/history API. Each response creates one StudioFriendListView row per entry, stacked at a
 * fixed item height, and updates the content height and the visibility checker. When the list is
 * scrolled to the bottom and getNextHistory allows it, Update requests the next page. Later init
 * calls reuse the rows without any request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StudioGoodHistoryList : PrefabBehaviour {

    // Editor側.
    [SerializeField, DisplayName("スクロールバー")]             ScrollRect targetScroll;    // スクロールバー.
    [SerializeField, DisplayName("リスト配置親")]             Transform  trnListParent;       // データ生成場所.
    [SerializeField, DisplayName("展開チェッカー")]             ListDisplayChecker dispChecker;

    [SerializeField, DisplayName("空っぽのとき")]               GameObject gmoEmpty;
    /// <summary>
    /// Page size and total row cap used to decide whether another page is fetched.
    /// </summary>
    const int        ONE_PAGE_HISTORY_CNT = 20;
    const int        MAX_HISTORY_CNT = 100;

    [SerializeField] int        itemHeight =        120;            // アイテムの高さ.
    
    ApiAccessRapper              rapper = new ApiAccessRapper();    // 通信用ラッパー.
    List<StudioFriendListView>   createdList = new List<StudioFriendListView>();

    int                          maxHistoryCnt; // いいね履歴の最大数.
    int                          nowPage;       // 現在のページ.
    bool                         getNextHistory; // 次の履歴を取得するか.
    bool                         isInited;       // 初期化したかのフラグ.
    bool                         isReceive;      // もらった履歴かあげた履歴か.

    Action<FriendParamData> decideAction;
    Action<FriendParamData> friendRequestAction;

    #region ---------- Init Process

    /// <summary>
    /// フレンドリストを初期化します.
    /// </summary>
    public void InitHistoryList( bool _isReceive, Action<FriendParamData> _decideAction, Action<FriendParamData> _friendRequest, Action endInit = null ) {
        isReceive = _isReceive;
        decideAction = _decideAction; 
        friendRequestAction = _friendRequest;
        // Only the first call requests data; later calls only refresh the empty object and the
        // stored callbacks, and rows already built keep the callbacks they were created with.
        if (!isInited) {
            isInited = true;
            dispChecker.ResetTargetList();
            nowPage = 1;                        // 1ページ目から初期化です.
            RequestLikeHistoryApi(endInit);
        } else {
            gmoEmpty.SafeActive(createdList.Count == 0);
            if (endInit != null) {
                endInit();
            }
        }
    }

    /// <summary>
    /// 保持フレンドデータのステータスの更新
    /// </summary>
    /// <param name="friendData"></param>
    public void UpdateFriendData(FriendParamData friendData) {
        // Re-inits every row of that user with the new callbacks and a like count of 0, as at
        // creation.
        foreach (StudioFriendListView createdView in createdList) {
            if (createdView.GetUserId() == friendData.userId) {
                createdView.InitFriendList(friendData, 0, decideAction, friendRequestAction);
            }
        }
    }

    #endregion

    #region ---------- Friend List Process

    /// <summary>
    /// いいね履歴を要求する.
    /// </summary>
    void RequestLikeHistoryApi( Action callback = null ) {
        // The API type follows isReceive, which is fixed by the first init since later inits do
        // not refetch.
        string type = isReceive ? "receive" : "send";
        IDictionary<object, object> param = new Dictionary<object, object> { 
            { "page", nowPage },
            { "type", type}
        };

        rapper.RequestApiAccess("like/history", param, (ServerAccess _access, AppData _data) => {
            if (callback != null) {
                // The caller's callback runs before the rows of this response are built.
                callback();
            }
            SuccessedLikeHistory(_access, _data);
        });
    }

    /// <summary>
    /// いいね履歴取得成功時の処理
    /// </summary>
    /// <param name="access"></param>
    /// <param name="appData"></param>
    void SuccessedLikeHistory(ServerAccess access, AppData appData) {
        AppData historyList = appData["action"]["history_list"];

        foreach (AppData friendList in historyList) {
            FriendParamData fData = new FriendParamData(friendList, AppDefine.USER_PRAM_STATE.FRIEND_NOT);
            CreateStudioFriendListView(fData);
            // maxHistoryCnt keeps the largest total_no seen; it starts at 0, so if no entry
            // carries it, no further page is requested.
            if (friendList.ContainsKey("total_no")) {               // 全数を通知してくれる.
                int total = (int)friendList["total_no"];
                if (maxHistoryCnt < total) {
                    maxHistoryCnt = total;
                }
            }
        }

        // The row-creation callback also resizes the content as each row is added, so the height
        // matches the row count whenever rows finish loading.
        if (targetScroll != null && targetScroll.content != null) {
            Vector2 v = targetScroll.content.sizeDelta;
            v.y = createdList.Count * itemHeight;
            targetScroll.content.sizeDelta = v;
        }
        if (dispChecker != null && createdList.Count >= 1) {
            dispChecker.CheckActiveObjects();
        }
        gmoEmpty.SafeActive(createdList.Count == 0);
        // With total 45, page 2 gives 45 > 40 and fewer than 100 rows, so page 3 may load; on page
        // 3, 45 > 60 fails and paging stops.
        getNextHistory = maxHistoryCnt > (nowPage * ONE_PAGE_HISTORY_CNT) && createdList.Count < MAX_HISTORY_CNT;
    }

    /// <param name="data">認証データ.</param>
    void CreateStudioFriendListView(FriendParamData data) {
        PrefabBehaviour.Load<StudioFriendListView>("Prefabs/Studio/Parts/StudioFriendListView", trnListParent, (StudioFriendListView listView) => {
            listView.InitFriendList(data, 0, decideAction, friendRequestAction);
            listView.ViewWillApper();
            // Row i is centred at -(i*itemHeight) - itemHeight/2, so with height 120 row 0 sits at
            // -60 and row 1 at -180.
            listView.transform.localPosition = new Vector3(0.0f, -(createdList.Count * itemHeight) - itemHeight / 2, 0.0f);
            createdList.Add(listView);          // リストに入れておく.
            if (targetScroll != null && targetScroll.content != null) {
                Vector2 v = targetScroll.content.sizeDelta;
                v.y = createdList.Count * itemHeight;
                targetScroll.content.sizeDelta = v;
            }
            gmoEmpty.SafeActive(false);

            // 画面内外判定のための情報追加.
            if (dispChecker != null) {
                dispChecker.AddTarget(listView.transform);
            }
        });
    }

    void Update() {             // スクロール位置が一番下行ったら追加でリストを取る.
        if (getNextHistory && targetScroll != null) {
            // A normalized position of 0 is the bottom. The flag is cleared first so that only one
            // request is sent until the response sets it again.
            if (targetScroll.verticalNormalizedPosition <= 0.0f) {
                getNextHistory = false;
                nowPage++;
                RequestLikeHistoryApi();
            }
        }
    }

    #endregion
}
