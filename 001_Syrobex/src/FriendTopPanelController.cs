/*
 * Runs the friend panel. On preparation it requests "friend/top", splits the response into friend,
 * request and wait lists, and shows one of them in a scroll list, or the search area, according to
 * listState. Tab buttons and server callbacks change listState only through SetListState, which
 * also keeps the last non-search state in beforeListState so that closing a search can return to
 * it. Each row is a FriendListDataView whose callbacks are chosen per list state in
 * InitItemDataView and lead to FriendAccessRapper calls. Their success handlers set a target state
 * and feed the response back through ResponseSuccessFriendTop, which rebuilds all three lists.
 */
using System;
using System.Collections.Generic;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンド機能のパネル
/// </summary>
public class FriendTopPanelController : PanelController
{
    #region 変数

    [SerializeField, DisplayName("一覧ボタン"), SpaceAttribute]
    private ButtonComponent btnFriendList = null;

    [SerializeField, DisplayName("承認待ちボタン")]
    private ButtonComponent btnApprovalPending = null;

    [SerializeField, DisplayName("申請中ボタン")]
    private ButtonComponent btnApplying = null;

    [SerializeField, DisplayName("検索ボタン")]
    private ButtonComponent btnSearch = null;

    [SerializeField, DisplayName("切り替えボタン")]
    private ButtonComponent btnChange = null;

    [SerializeField, DisplayName("ソートボタン")]
    private ButtonComponent btnSort = null;

    [SerializeField, DisplayName("矢印イメージ")]
    private GameObject gmoArrow = null;

    [SerializeField, DisplayName("フレンドリスト")]
    private GameObject gmoFriendList = null;

    [SerializeField, DisplayName("スクロールリスト")]
    private DataViewListScrollComponent scroll = null;

    [SerializeField, DisplayName("リスト空時のオブジェクト")]
    private GameObject gmoEmptyList = null;

    [SerializeField, DisplayName("リスト空時の文言")]
    private Text emptyText = null;

    [SerializeField, DisplayName("フレンド検索")]
    private GameObject gmoFriendSerch = null;

    [SerializeField, DisplayName("フレンド検索リストビュー親")]
    private GameObject friendSearchParent = null;

    /// <summary>
    /// Parent for the request badge, which ViewActionPrep creates the first time the panel is
    /// prepared.
    /// </summary>
    [SerializeField, DisplayName("フレンド承認バッジ位置")]
    private Transform friendRequestBadgeTransform = null;

    /// <summary>
    /// フレンド数表示テキスト
    /// </summary>
    [SerializeField, DisplayName("フレンド数表示")]
    private Text txtFriendNum = null;

    /// <summary>
    /// フレンド申請数
    /// </summary>
    private int friendCount;

    /// <summary>
    /// ユーザーコード
    /// </summary>
    string userCode = string.Empty;

    /// <summary>
    /// フレンド承認バッジ
    /// </summary>
    BadgeView friendRequestBadge = null;

    /// <summary>
    /// 現在表示しているリストタイプ
    /// </summary>
    private AppDefine.FRIEND_LIST_STATE listState = AppDefine.FRIEND_LIST_STATE.FRIEND_LIST;

    /// <summary>
    /// 直前に表示されていたリストタイプ
    /// </summary>
    private AppDefine.FRIEND_LIST_STATE beforeListState = AppDefine.FRIEND_LIST_STATE.FRIEND_LIST;

    /// <summary>
    /// 検索で使うビュー
    /// </summary>
    FriendListDataView friendView = null;

    /// <summary>
    /// ソートの昇順降順　昇順　true　降順　false
    /// </summary>
    bool isSortAsc = true;

    /// <summary>
    /// フレンド系のレット用
    /// </summary>
    FriendAccessRapper friendAccessRapper = new FriendAccessRapper();

    /// <summary>
    /// フレンドリスト
    /// </summary>
    List<FriendParamData>   friendList  = new List<FriendParamData>();

    /// <summary>
    /// リクエストリスト
    /// </summary>
    List<FriendParamData>   requestList = new List<FriendParamData>();

    /// <summary>
    /// 承認待ちリスト
    /// </summary>
    List<FriendParamData>   waitList    = new List<FriendParamData>();
    #endregion

    #region アクション
    
    /// <summary>
    /// Argument passed when the page is opened; state NONE, or no argument at all, keeps the
    /// current listState.
    /// </summary>
    public class ListStateData
    {
        public AppDefine.FRIEND_LIST_STATE state = AppDefine.FRIEND_LIST_STATE.NONE;
    }

    /// <summary>
    /// GameObjectが起動したときにボタンのタッチイベントの登録をする
    /// </summary>
    void Awake()
    {
        // Bound in Awake, which Unity runs once per instance, so the handlers are registered once
        // however often the panel is shown.
        this.btnFriendList.SetBtnInit(this.OnCommuListButton);
        this.btnApprovalPending.SetBtnInit(this.OnApprovalButton);
        this.btnApplying.SetBtnInit(this.OnApplyingButton);
        this.btnSearch.SetBtnInit(this.OnSearchButton);
        this.btnChange.SetBtnInit(this.OnChangeButton);
        this.btnSort.SetBtnInit(this.OnSortButton);
        return;
    }

    /// <summary>
    /// Viewが表示される前に呼ばれる
    /// </summary>
    protected override void ViewActionPrep()
    {
        // The badge is created only once and then reused; the second check guards the assignment
        // in case creation yielded nothing.
        if( null == this.friendRequestBadge )
        {
            this.friendRequestBadge = BadgeView.Create(this.friendRequestBadgeTransform);
        }

        if( null != this.friendRequestBadge )
        {
            // Shows the cached request count now; it is set again after the friend/top reply
            // arrives.
            this.friendRequestBadge.Num = Cache.user.friendRequestCount;
        }

        ListStateData stateData = this.GetArgument<ListStateData>();
        if (stateData != null && stateData.state != AppDefine.FRIEND_LIST_STATE.NONE)
        {
            // Goes through SetListState, so a non-search argument also becomes the state that a
            // later search cancel returns to.
            SetListState(stateData.state);
        }

        // In search mode the server is not asked and the cached lists stay as they were; otherwise
        // ViewPreped waits until the end of ResponseSuccessFriendTop.
        if (listState == AppDefine.FRIEND_LIST_STATE.SEARCH)
        {
            ViewPreped();
        }
        else
        {
            RequestApiAccess("friend/top", null,
            new System.Action<ServerAccess, AppData>(this.ResponseSuccessFriendTop),
            null, null, Access.LOADER_TYPE.Normal);
            return;
        }
    }

    /// <summary>
    /// フレンドのリストの初期化
    /// </summary>
    /// <param name="isSort"></param>
    private void FriendSystemListInit(bool isSort = false)
    {
        // All tab buttons are cleared, then the one for the current state is marked; in SEARCH
        // none stays marked.
        this.btnFriendList.State = false;
        this.btnApprovalPending.State = false;
        this.btnApplying.State = false;

        // Hidden first so that only the SEARCH case shows the search area.
        this.gmoFriendSerch.SafeActive(false);
        switch (this.listState)
        {
            case AppDefine.FRIEND_LIST_STATE.FRIEND_LIST:
                this.gmoFriendList.SafeActive(true);
                // CreateList sorts the cached list in place and hands it to the scroll list.
                CreateList(friendList);

                this.btnFriendList.State = true;

                break;

            case AppDefine.FRIEND_LIST_STATE.APPROVAL_PENDING_LIST:
                this.gmoFriendList.SafeActive(true);
                // APPROVAL_PENDING_LIST shows requestList, whose rows carry FRIEND_APPLYING.
                // APPLYING_LIST below shows waitList, whose rows carry FRIEND_PENDING.
                // InitItemDataView pairs the callbacks with the buttons those states enable.
                CreateList(requestList);

                this.btnApprovalPending.State = true;

                break;

            case AppDefine.FRIEND_LIST_STATE.APPLYING_LIST:
                this.gmoFriendList.SafeActive(true);
                CreateList(waitList);

                this.btnApplying.State = true;

                break;

            case AppDefine.FRIEND_LIST_STATE.SEARCH:
                this.gmoFriendList.SafeActive(false);
                this.gmoFriendSerch.SafeActive(true);

                if (this.friendView != null)
                {
                    // Removes the previous search result row so a new search starts empty;
                    // ResponceSuccessedFriendSearch creates the next one.
                    Destroy(this.friendView.gameObject);
                }

                // No list is shown in search mode, so the empty-list placeholder is hidden too.
                this.gmoEmptyList.SafeActive(false);

                break;
        }

        return;
    }

    /// <summary>
    /// リスト条件1で共通して処理する内容
    /// </summary>
    /// <param name="friendData">フレンドパラメータ</param>
    private void OnSelectFriendRequest(FriendParamData friendData)
    {
        // On success, ResponseSuccessFriendRequestChange switches to APPLYING_LIST and rebuilds
        // from the response. friendCount, the friend plus wait total, is passed to the wrapper.
        friendAccessRapper.FriendRequestModalCallBack(friendData, ResponseSuccessFriendRequestChange,null, friendCount);
    }

    /// <summary>
    /// リスト条件2で共通して処理する内容
    /// </summary>
    /// <param name="friendData">フレンドパラメータ</param>
    private void OnSelectFriendApplyingDelete(FriendParamData friendData)
    {
        // This also ends in ResponseSuccessFriendRequestChange, so after success the panel shows
        // APPLYING_LIST.
        friendAccessRapper.ApplyingDeleteCallBack(friendData, ResponseSuccessFriendRequestChange, null);
    }

    /// <summary>
    /// リスト条件3で共有して処理する内容
    /// </summary>
    /// <param name="friendData">フレンドパラメータ</param>
    private void OnSelectFriendDelete(FriendParamData friendData)
    {
        // On success, ResponseSuccessFriendListChange switches the panel to FRIEND_LIST.
        friendAccessRapper.FriendDeleteModalCallBack(friendData, ResponseSuccessFriendListChange, null);
    }

    /// <summary>
    /// リスト条件4で共通して処理する内容
    /// </summary>
    /// <param name="friendData">フレンドパラメータ</param>
    private void OnSelectFriendApproval(FriendParamData friendData)
    {
        // Success also lands on FRIEND_LIST; friendCount is passed as it is for a request.
        friendAccessRapper.FriendApprovalModalCallBack(friendData, ResponseSuccessFriendListChange, null, friendCount);
    }

    /// <summary>
    /// リスト条件5で共通して処理する内容
    /// </summary>
    /// <param name="friendData">フレンドパラメータ</param>
    private void OnSelectFriendPendingDelete(FriendParamData friendData)
    {
        // On success, ResponseSuccessFriendPendingChange returns the panel to
        // APPROVAL_PENDING_LIST.
        friendAccessRapper.ApprovalPendingDeleteModalCallBack( friendData, ResponseSuccessFriendPendingChange, null);
    }
    #endregion

    public void OnCommuListButton()
    {
        // Tab switches rebuild from the cached lists without a server request.
        SetListState(AppDefine.FRIEND_LIST_STATE.FRIEND_LIST);
        this.FriendSystemListInit();
    }

    public void OnApprovalButton()
    {
        SetListState(AppDefine.FRIEND_LIST_STATE.APPROVAL_PENDING_LIST);
        this.FriendSystemListInit();
    }

    public void OnApplyingButton()
    {
        SetListState(AppDefine.FRIEND_LIST_STATE.APPLYING_LIST);
        this.FriendSystemListInit();
    }

    private void SetListState(AppDefine.FRIEND_LIST_STATE listState)
    {
        // The parameter hides the field, hence this.listState. SEARCH is never copied into
        // beforeListState, so that field always names a list.
        this.listState = listState;

        if (listState != AppDefine.FRIEND_LIST_STATE.SEARCH)
            beforeListState = listState;
    }

    /// <summary>
    /// サーチに飛ぶボタン
    /// </summary>
    public void OnSearchButton()
    {
        //モーダルを開く
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Friend/FriendSearchModal"), false,
            (ModalController modal) =>
            {
                // If the opened modal is not a FriendSerchModalController, nothing is set on it.
                FriendSerchModalController ctrl = modal as FriendSerchModalController;
                if (null != ctrl)
                {
                    // userCode comes from the last friend/top response and stays empty until one
                    // has arrived.
                    ctrl.SetData(this.gameObject, userCode, FriendSearchCallBack, SearchCancelAction);
                    ctrl.SetCancelButton(new BtnOption("閉じる", 1, () =>
                    {
                        // Closing the modal restores the list shown before the search, then hides
                        // the modal.
                        this.SearchCancelAction();
                        ctrl.HideModal();
                    }));
                }
            });
        // The state changes right after Open is called, whenever the modal callback runs. The
        // search branch of FriendSystemListInit then shows the search area and destroys any old
        // result row.
        SetListState(AppDefine.FRIEND_LIST_STATE.SEARCH);
        this.FriendSystemListInit();
    }

    private void SearchCancelAction()
    {
        // Because beforeListState is never SEARCH, this always leaves search mode and rebuilds
        // that list.
        SetListState(beforeListState);
        this.FriendSystemListInit();
    }

    /// <summary>
    /// フレンドのサーチボタン
    /// </summary>
    /// <param name="friendUserCode">フレンドのユーザーID</param>
    public void FriendSearchCallBack(string friendUserCode)
    {
        //入力したIDでリクエストを投げる
        var sendData = new Dictionary<object, object>()
        {
            //ユーザーID
            { "user_code", (object)friendUserCode }
        };
        // The reply goes to ResponceSuccessedFriendSearch, which builds the result row.
        this.RequestApiAccess("friend/search", sendData,
        new System.Action<ServerAccess, AppData>(this.ResponceSuccessedFriendSearch),
        null, null, Access.LOADER_TYPE.Normal);
    }

    public void FriendSearchViewButtonCallBack( FriendParamData friendData )
    {
        // Maps a row state to its action: FRIEND_NOT sends a request, FRIEND deletes,
        // FRIEND_PENDING approves, and FRIEND_APPLYING does nothing.
        switch( friendData.userState )
        {
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                this.OnSelectFriendRequest( friendData );
                break;

            case AppDefine.USER_PRAM_STATE.FRIEND:
                this.OnSelectFriendDelete( friendData );
                break;

        case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                this.OnSelectFriendApproval( friendData );
                break;

        case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                break;
        }
    }

    /// <summary>
    /// フレンド情報ボタン押下
    /// </summary>
    public void OtherPlayerInfoCallBack( FriendParamData userFriend )
    {
        UserProfilePanelController.Data data = new UserProfilePanelController.Data();
        data.userParam = userFriend;

        // The profile data is passed as the only page argument.
        PageManager.Open( "FRIEND_PLAYER_INFO", true, new object[] { data } );
    }

    /// <summary>
    /// コミュニケーションページへ
    /// </summary>
    public void OnChangeButton()
    {
        PageManager.Open( "COMMU_TOP", true );
    }

    /// <summary>
    /// ソートボタン押下
    /// </summary>
    public void OnSortButton()
    {
        // Flips the order. The arrow is rotated 180 degrees for ascending and 0 for descending.
        // FriendSystemListInit then re-sorts the current list; in search mode it takes the search
        // branch instead.
        isSortAsc = !isSortAsc;
        gmoArrow.transform.SetEulerAnglesZ( isSortAsc ? 180 : 0 );
        FriendSystemListInit( true );
    }

    /// <summary>
    /// 各フレンドリストを作る処理
    /// </summary>
    /// <param name="list">表示するリスト</param>
    private void CreateList( List<FriendParamData> list )
    {
        // The scroll position is reset before the new data is handed over.
        scroll.SetVertialcalScrollPosition(1.0f);
        // Sorts the cached list in place through ListSort, which reads isSortAsc at sort time.
        list.Sort( ListSort );
        scroll.InitData( list, "Prefabs/Friend/Parts/FriendListDataView", InitItemDataView);
        // The placeholder shows only for an empty list; its text is picked below.
        gmoEmptyList.SafeActive( 0 == list.Count );

        string text = string.Empty;
        // SEARCH has no case, so the label is set to an empty string.
        switch( listState )
        {
            case AppDefine.FRIEND_LIST_STATE.FRIEND_LIST:
                text = "まだフレンドがいません";
                break;
            case AppDefine.FRIEND_LIST_STATE.APPROVAL_PENDING_LIST:
                text = "フレンド申請がきていません";
                break;
            case AppDefine.FRIEND_LIST_STATE.APPLYING_LIST:
                text = "フレンド申請をしていません";
                break;
        }
        emptyText.SetLabel( text );
    }

    /// <summary>
    /// アイテム初期化処理
    /// </summary>
    /// <param name="prefabComponent">PrefabComponent</param>
    /// <param name="data">フレンド情報</param>
    private void InitItemDataView( PrefabBehaviour prefabComponent, object data )
    {
        // The prefab used here must carry FriendListDataView and every item must be a
        // FriendParamData; otherwise view or par is null.
        FriendListDataView view = prefabComponent as FriendListDataView;
        FriendParamData par = data as FriendParamData;
        switch( listState )
        {
            case AppDefine.FRIEND_LIST_STATE.FRIEND_LIST:
                // Friend rows use button 1 for delete. Pending-approval rows (state
                // FRIEND_APPLYING) get approval as button 1 and rejection as button 2, matching
                // the two buttons that state enables. Applying rows (state FRIEND_PENDING) enable
                // only the applying-destruction button, which calls button 1, so that slot gets
                // the applying delete.
                view.InitFriendListData( par, OtherPlayerInfoCallBack, OnSelectFriendDelete, null );
                break;

            case AppDefine.FRIEND_LIST_STATE.APPROVAL_PENDING_LIST:
                view.InitFriendListData( par, OtherPlayerInfoCallBack, OnSelectFriendApproval, OnSelectFriendPendingDelete );
                break;

            case AppDefine.FRIEND_LIST_STATE.APPLYING_LIST:
                view.InitFriendListData( par, OtherPlayerInfoCallBack, OnSelectFriendApplyingDelete, null);
                break;

            case AppDefine.FRIEND_LIST_STATE.SEARCH:
                break;
        }

        // Called after InitFriendListData so the row appears with its data already set.
        view.ViewWillApper();
    }

    private int ListSort( FriendParamData a, FriendParamData b  )
    {
        if(isSortAsc)
        {
            return AscSort( a, b );
        }
        else
        {
            return DescSort( a, b );
        }
    }

    /// <summary>
    /// Orders by lastLogin, comparing year, month, day, hour, minute, second and millisecond in
    /// turn. It returns the difference of the first part that differs, and the sign gives the
    /// order. Example: same year and month with days 3 and 7 returns -4, so a sorts first. Times
    /// equal to the millisecond return 0.
    /// </summary>
    private int AscSort( FriendParamData a, FriendParamData b )
    {
        System.DateTime aDate = a.lastLogin;
        System.DateTime bDate = b.lastLogin;
        if ( aDate.Year != bDate.Year )
        {
            return aDate.Year - bDate.Year;
        }
        else if( aDate.Month != bDate.Month )
        {
            return aDate.Month - bDate.Month;
        }
        else if( aDate.Day != bDate.Day )
        {
            return aDate.Day - bDate.Day;
        }
        else if( aDate.Hour != bDate.Hour ) 
        {
            return aDate.Hour - bDate.Hour;
        }
        else if( aDate.Minute != bDate.Minute )
        {
            return aDate.Minute - bDate.Minute;
        }
        else if( aDate.Second != bDate.Second )
        {
            return aDate.Second - bDate.Second;
        }

        return aDate.Millisecond - bDate.Millisecond;
    }

    private int DescSort(FriendParamData a, FriendParamData b)
    {
        // Negating the ascending result reverses the order; the differences are small, so the
        // negation cannot overflow.
        return this.AscSort(a, b) * -1;
    }

    #region アクセスコールバック
    /// <summary>
    /// 各フレンドリスト作成処理
    /// </summary>
    /// <param name="access">ServerAccess</param>
    /// <param name="data">サーバーから返ってきたデータ</param>
    private void ResponseSuccessFriendTop( ServerAccess access, AppData data )
    {
        // With null data nothing is parsed and the cached lists stay, but the count label, the
        // rebuild, the badge and ViewPreped still run.
        if (data != null)
        {
            AppData actionData = data["action"];

            //ユーザーコード
            if( actionData.ContainsKey( "user_code" ) )
            {
                // Kept so the search modal can be given the user's own code.
                this.userCode =(string)actionData["user_code"];
            }

            AppData friendListData = actionData["friend_list"];

            //フレンド申請数
            this.friendCount = 0;
            // friendCount adds the friend and wait counts but not the request count. For example,
            // 3 friends and 2 waiting give 5, shown as "5/100" below.
            this.friendCount += friendListData["friend" ].Count.Value;
            this.friendCount += friendListData["wait"   ].Count.Value;

            //フレンド情報
            this.friendList.Clear();
            // Each list is cleared before it is refilled, so repeated responses do not stack
            // entries. Every entry is tagged with the state of the list it came from.
            foreach (AppData d in friendListData["friend"].getArray)
            {
                this.friendList.Add( new FriendParamData( d, AppDefine.USER_PRAM_STATE.FRIEND ) );
            }

            //申請
            this.requestList.Clear();
            foreach (AppData d in friendListData["request"].getArray)
            {
                this.requestList.Add( new FriendParamData( d, AppDefine.USER_PRAM_STATE.FRIEND_APPLYING ) );
            }

            //承認待ち
            this.waitList.Clear();
            foreach(AppData d in friendListData["wait"].getArray)
            {
                this.waitList.Add( new FriendParamData( d, AppDefine.USER_PRAM_STATE.FRIEND_PENDING ) );
            }
        }

        // The limit shown is the fixed 100.
        txtFriendNum.SetLabel( friendCount + "/100" );
        // Rebuilds for the current listState, which the change handlers set before calling here.
        this.FriendSystemListInit();

        if( null != this.friendRequestBadge )
        {
            this.friendRequestBadge.Num = Cache.user.friendRequestCount;
        }
        // Marks the panel as prepared; the non-search path of ViewActionPrep finishes here.
        ViewPreped();
    }

    /// <summary>
    /// フレンド申請成功
    /// </summary>
    /// <param name="access">ServerAccess</param>
    /// <param name="data">サーバーから返ってきたデータ</param>
    private void ResponseSuccessFriendRequestChange( ServerAccess access, AppData data )
    {
        //申請中のモードに変更してるので押したらモードを変えるようにする
        this.SetListState(AppDefine.FRIEND_LIST_STATE.APPLYING_LIST);
        // Action responses are parsed with the same action and friend_list keys as friend/top.
        ResponseSuccessFriendTop( access, data );
    }

    /// <summary>
    /// フレンド系のパネルのビュー
    /// </summary>
    /// <param name="access">ServerAccess</param>
    /// <param name="data">サーバーから返ってきたデータ</param>
    private void ResponseSuccessFriendListChange( ServerAccess access, AppData data )
    {
        //フレンドリストに変更する
        this.SetListState(AppDefine.FRIEND_LIST_STATE.FRIEND_LIST);
        ResponseSuccessFriendTop( access, data );
    }

    /// <summary>
    /// フレンド承認待ち系のパネルのビュー
    /// </summary>
    /// <param name="access">ServerAccess</param>
    /// <param name="data">サーバーから返ってきたデータ</param>
    private void ResponseSuccessFriendPendingChange( ServerAccess access, AppData data )
    {
        //承認待ちリストに変更する
        this.SetListState(AppDefine.FRIEND_LIST_STATE.APPROVAL_PENDING_LIST);
        ResponseSuccessFriendTop( access, data );
    }

    /// <summary>
    /// フレンド検索のレスポンス
    /// </summary>
    /// <param name="access">ServerAccess</param>
    /// <param name="data">サーバーから返ってきたデータ</param>
    private void ResponceSuccessedFriendSearch( ServerAccess access, AppData data )
    {
        // data is indexed here without a null check. A reply without a user key opens the
        // not-found message instead of a row.
        AppData actionData = data["action"];

        //ユーザーが存在したとき
        if( actionData.ContainsKey( "user" ) )
        {
            AppData user = actionData["user"];

            //フレンドの情報を作成
            var pram = new FriendParamData();
            // The state comes from the reply rather than a fixed value, and it picks the callbacks
            // below.
            pram.UpdateData( user );

            //フレンドの状態ごとに処理の結果何をするかの内容決める
            switch( pram.userState )
            {
                //その他
                case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                    // Not yet a friend: button 1 sends a request through the enabled request
                    // button. Each case stores the loaded view in friendView so the search branch
                    // of FriendSystemListInit can destroy it later.
                    PrefabBehaviour.Load<FriendListDataView>( "Prefabs/Friend/Parts/FriendListDataView", friendSearchParent.transform, view =>
                    {
                        //サーチで表示させる
                        view.InitFriendListData( pram, OtherPlayerInfoCallBack, OnSelectFriendRequest, null );
                        view.ViewWillApper();

                        //自身をビューの中に格納して消すときに削除する
                        this.friendView = view;
                    } );
                    break;

                //相手のフレンド状態が自分
                case AppDefine.USER_PRAM_STATE.FRIEND:
                    // Already a friend: button 1 deletes, as in the friend list.
                    PrefabBehaviour.Load<FriendListDataView>( "Prefabs/Friend/Parts/FriendListDataView", friendSearchParent.transform, view =>
                    {
                        view.InitFriendListData( pram, OtherPlayerInfoCallBack, OnSelectFriendDelete, null );
                        view.ViewWillApper();

                        //自身をビューの中に格納して消すときに削除する
                        this.friendView = view;
                    } );
                    break;

                //相手から申請がきている
                case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                    // FRIEND_PENDING enables only the applying-destruction button, so button 1
                    // gets the applying delete, matching the APPLYING_LIST rows.
                    PrefabBehaviour.Load<FriendListDataView>( "Prefabs/Friend/Parts/FriendListDataView", friendSearchParent.transform, view =>
                    {
                        view.InitFriendListData( pram, OtherPlayerInfoCallBack, OnSelectFriendApplyingDelete, null);
                        view.ViewWillApper();

                        //自身をビューの中に格納して消すときに削除する
                        this.friendView = view;
                    } );
                    break;

                //相手に申請したあと
                case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                    // FRIEND_APPLYING enables approval and pending destruction, so both callbacks
                    // are set, matching the APPROVAL_PENDING_LIST rows.
                    PrefabBehaviour.Load<FriendListDataView>( "Prefabs/Friend/Parts/FriendListDataView", friendSearchParent.transform, view =>
                    {
                        view.InitFriendListData( pram, OtherPlayerInfoCallBack, OnSelectFriendApproval, OnSelectFriendPendingDelete);
                        view.ViewWillApper();

                        //自身をビューの中に格納して消すときに削除する
                        this.friendView = view;
                    } );
                    break;
            }
        }
        //プレイヤーの自分のユーザーIDのない時表示するパネル
        else
        {
            //モーダルを開く
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Friend", (int)AppTextData.FRIEND.NO_IDENTITY),
                BTN_TYPE.DONE, (new BtnOption("閉じる", 1, () =>
                {
                    // Closing the message returns to the list shown before the search.
                    this.SearchCancelAction();
                })), null, TextAnchor.MiddleCenter);
        }
    }
    #endregion
}
