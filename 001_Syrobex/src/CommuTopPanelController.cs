/*
 * Drives the community top panel, where the player shares items with others, asks others for items
 * and browses the records of both. The first load goes through ViewActionPrep, which requests
 * "scrounge/top" and marks the panel prepared in ResponseSuccessScroungeTopPrep. Every other load
 * goes through a tab button: CreateList sets currentState, clears that tab's list and makes the
 * request that RequestAPI picks. Each response handler refills the shared lists and ends in
 * CommuListCreate, which shows only the group that matches currentState. The user picked in a list
 * row is kept in selectUserScrounge through the share confirmation, the request and the
 * after-share modal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syrobex;
using System.Linq;
using UnityEngine.UI;
using static AppDefine;

public class CommuTopPanelController : PanelController {

    [Space]
    [SerializeField]
    [DisplayName("おすそ分け")] private ButtonComponent	    btnCommuList;
    [SerializeField]
    [DisplayName("フレンドへおすそ分け")] private ButtonComponent	    btnCommuFriend;
    [SerializeField]
    [DisplayName("おねだり履歴ボタン")] private ButtonComponent	    btnScroungeHistory;
    [SerializeField]
    [DisplayName("おすそ分け履歴ボタン")] private ButtonComponent	    btnHandOutHistry;
    [SerializeField]
    [DisplayName("切り替えボタン")] private ButtonComponent btnChange;
    [SerializeField]
    [DisplayName("誕生石選択ボタン")] private ButtonComponent btnSelectBirthDayJewel;
    [SerializeField]
    [DisplayName("おねだりボタン")] private ButtonComponent btnScrounge;
    [SerializeField]
    [DisplayName("貢献度ボタン")] private ButtonComponent btnContribution;
    [SerializeField]
    [DisplayName("フレンド貢献度ボタン")] private ButtonComponent btnFriendContribution;
    [SerializeField]
    private GameObject gmoScroungeListGroup;
    [SerializeField]
    [DisplayName("おすそ分け")] private DataViewListScrollComponent scroungeListScroll;
    [SerializeField]
    private GameObject gmoScroungeFriendListGroup;
    [SerializeField]
    [DisplayName("フレンドへおすそ分け")] private DataViewListScrollComponent scroungeListFriendScroll;
    [SerializeField]
    private GameObject gmoScroungeHistoryGroup;
    [SerializeField]
    [DisplayName("おねだり履歴")] private DataViewListScrollComponent scroungeHistoryScroll;
    [SerializeField]
    private GameObject gmoHandoutHistoryGroup;
    [SerializeField]
    [DisplayName("おすそ分け履歴")] private DataViewListScrollComponent handoutHistoryScroll;
    [SerializeField]
    [DisplayName("おすそ分け情報表示管理")] private HandOutInformationDataView handOutInformation;
    [SerializeField]
    [DisplayName("フレンドおすそ分け情報表示管理")] private HandOutInformationDataView handOutFriendInformation;
    [SerializeField]
    [DisplayName("アバター親")] private Transform tranAvatarParent;

    [SerializeField]
    [DisplayName("おねだり吹き出し")] private Image imgScrounge;
    [SerializeField]
    [DisplayName("おねだり吹き出し素材")] private Sprite sprScrounge;
    /// <summary>
    /// Swapped in for sprScrounge when the server reports an active request.
    /// </summary>
    [SerializeField]
    [DisplayName("おねだり中吹き出し素材")] private Sprite sprScroungeNow;
    [SerializeField]
    [DisplayName("おすそ分け無い")] private GameObject gmoNoScroungeData;
    /// <summary>
    /// Its text is filled from NOT_DISPLAYABLE_MESSAGE with categoryId whenever gmoNoScroungeData
    /// ends up active.
    /// </summary>
    [SerializeField]
    [DisplayName("おすそ分け無い文言")] private Text txtNoScrounge;
    [SerializeField]
    [DisplayName("フレンドおすそ分け無い")] private GameObject gmoNoFriendScroungeData;
    [SerializeField]
    [DisplayName("表示おねだり履歴無い")] private GameObject gmoNoScroungeRecordData;
    [SerializeField]
    [DisplayName("表示おすそ分け履歴無い")] private GameObject gmoNoHandoutRecordData;
    [SerializeField]
    [DisplayName("選択中の誕生石")] private ItemDataView imgJewel;
    /// <summary>
    /// Active on every tab except COMMU_LIST, together with disabling btnSelectBirthDayJewel.
    /// </summary>
    [SerializeField]
    [DisplayName("誕生石選択のカバー")] private GameObject objScroungeButtonCover;
    /// <summary>
    /// Shown when AppKvsManager.user.jewelMonth is 0 and hidden after a category change succeeds.
    /// </summary>
    [SerializeField]
    [DisplayName("誕生石を選択してない時")] private GameObject objNotSelectJewel;
    [SerializeField]
    [DisplayName("誕生石選択イメージ")] private Image imgChangeCategory;
    /// <summary>
    /// Indexed 1 while no jewel month is chosen and 0 once one is saved, so the list needs at least
    /// two sprites.
    /// </summary>
    [SerializeField]
    [DisplayName("カテゴリー変更ボタンの画像")] List<Sprite> spriteButtonCategoryChange;

    /// <summary>
    /// The single placeholder is filled with categoryId, which this class also stores as the jewel
    /// month.
    /// </summary>
    private const string NOT_DISPLAYABLE_MESSAGE = "{0}月の誕生石のおねだりがありません";

    /// <summary>
    /// Selects which tab CommuListCreate shows and which request RequestAPI makes; it starts on the
    /// non-friend share list.
    /// </summary>
    private AppDefine.COMMU_LIST_STATE           currentState        = AppDefine.COMMU_LIST_STATE.COMMU_LIST;
    private FriendAccessRapper                   friendAccessRapper   = new FriendAccessRapper();
    /// <summary>
    /// Every entry from the last top response except the player's own; friendList and categoryList
    /// are derived from it.
    /// </summary>
    private List<UserScroungePlayerData>         scroungeList         = new List<UserScroungePlayerData>();
    private List<UserScroungePlayerData>         friendList           = new List<UserScroungePlayerData>();
    private List<UserScroungePlayerData>         categoryList         = new List<UserScroungePlayerData>();
    private List<UserHistoryData>                scroungeHistory      = new List<UserHistoryData>();
    private List<UserHistoryData>                handoutHistory       = new List<UserHistoryData>();
    /// <summary>
    /// Set when a list row's share action is chosen, then read by HandoutRequestCheck,
    /// HandoutRequest and GetItemCheck, which all assume it is non-null.
    /// </summary>
    private UserScroungePlayerData               selectUserScrounge   = null;
    private AppDefine.SCROUNGE_STATE             scroungeState        = AppDefine.SCROUNGE_STATE.NOT_SCROUNGE;

    /// <summary>
    /// Last amount sent by HandoutRequest, passed on to the after-share modal.
    /// </summary>
    private int sharingNum = 0;
    /// <summary>
    /// Item ids from the latest top response's "get_items"; a non-empty list makes the after-share
    /// modal chain into the reward modal.
    /// </summary>
    private List<int> getItemList = new List<int>();
    /// <summary>
    /// Stays null until the avatar prefab finishes loading, which keeps ResponseSuccessScroungeTop
    /// from loading a second avatar.
    /// </summary>
    private AvatarImageDataView avatarImageView      = null;
    /// <summary>
    /// Loaded from the scrounge information on each top response, or set by the category modal
    /// before the change request is made.
    /// </summary>
    private int categoryId = 0;

    //Panel側で設定がない為Awkeを利用して初期化
    void Awake( ){
        //ここで初期化
        btnCommuList.SetBtnInit( OnCommuListButton, true );
        // Every button is wired once here, so the handlers stay bound across reloads of the
        // panel's data.
        btnCommuFriend.SetBtnInit( OnCommuFriendListButton, true );
        btnScroungeHistory.SetBtnInit(OnScroungeHistoryButton, true);
        btnHandOutHistry.SetBtnInit(OnHandOutHistryButton, true);
        btnChange.SetBtnInit(OnChangeButton, true);
        btnScrounge.SetBtnInit(OnScroungeButton, true);
        btnContribution.SetBtnInit(OnContribution, true);
        btnFriendContribution.SetBtnInit(OnContribution, true);
        btnSelectBirthDayJewel.SetBtnInit(OnClickSelectBirthdayJewel, true);
    }
    /// <summary>
    /// 表示準備.
    /// </summary>
    protected override void ViewActionPrep( ){
        // The preparation flag is true, so the response goes to ResponseSuccessScroungeTopPrep,
        // which calls ViewPreped once the data is cached.
        RequestCommuFriendList(true);
    }

    /// <summary>
    /// Runs after preparation, when the top response has already filled the lists and user data.
    /// </summary>
    protected override void ViewActionInstantiate( ){
        // A jewel month of 0 means the player has not picked a category, so the cover is shown and
        // the icon falls back to the first "SS" growth item.
        if (AppKvsManager.user.jewelMonth == 0) {
            objNotSelectJewel.SetActive(true);
            MstGrowthItemData growthItem = Cache.mst.GetGrowthItemDatas("SS").First();
            MstItemData itemData = Cache.mst.GetItemData(growthItem.itemId);
            imgJewel.InitItemData(itemData, null, null);
            imgChangeCategory.sprite = spriteButtonCategoryChange[1];
        } else {
            // The prep response has already built the current tab; this builds it again now that
            // the view is instantiated.
            CommuListCreate();
            objNotSelectJewel.SetActive(false);
        }

        base.ViewActionInstantiate();
    }

    /// <summary>
    /// おすそ分け確認を開く
    /// </summary>
    /// <param name="userScroungeData">おすそ分けデータ.</param>
    private void HandoutCheckCallBack( UserScroungePlayerData userScroungeData ){
        // When IsProcess(true) reports true the click is dropped, so neither the selection nor the
        // modal changes.
        if( IsProcess(true) ){
            return;
        }

        selectUserScrounge = userScroungeData;
        HandoutCheckModal();
    }

    /// <summary>
    /// Rebuilds the visible tab from the cached list, without any server call.
    /// </summary>
    private void CommuListCreate(){
        // The category button's cover and enabled flag follow the tab before the groups are
        // rebuilt.
        SetActiveScroungeButtonCover();

        // Everything is hidden and deselected first, so after the switch exactly one group and one
        // tab button are active; a state with no case leaves all of them hidden.
        this.gmoScroungeListGroup.SafeActive( false );
        this.gmoScroungeFriendListGroup.SafeActive( false );
        this.gmoScroungeHistoryGroup.SafeActive( false );
        this.gmoHandoutHistoryGroup.SafeActive( false );

        this.btnCommuList.State       = false;
        this.btnCommuFriend.State     = false;
        this.btnScroungeHistory.State = false;
        this.btnHandOutHistry.State   = false;

        switch ( currentState ){
            case AppDefine.COMMU_LIST_STATE.COMMU_LIST:
                // The lambda reads categoryList when it runs, so it uses whatever list the latest
                // response assigned.
                SetActiveScroll(gmoScroungeListGroup, btnCommuList, () => 
                    {
                        CreateCommuList(categoryList);
                    }
                );
                break;
            case AppDefine.COMMU_LIST_STATE.COMMU_FRIEND_LIST:
                SetActiveScroll(gmoScroungeFriendListGroup, btnCommuFriend, () => 
                    {
                        CreateFriendCommuList(friendList);
                    }
                );
                break;
            case AppDefine.COMMU_LIST_STATE.SCROUNGE_HISTORY_LIST:
                SetActiveScroll(gmoScroungeHistoryGroup, btnScroungeHistory, () => 
                    {
                        CreateScroungeHystory(scroungeHistory);
                    }
                );
                break;
            case AppDefine.COMMU_LIST_STATE.HANDOUT_HISTORY_LIST:
                SetActiveScroll(gmoHandoutHistoryGroup, btnHandOutHistry, () => 
                    {
                        CreateHandoutHystory(handoutHistory);
                    }
                );
                break;
        }
    }

    /// <summary>
    /// 誕生石変更ボタンのカバーを表示するか決める
    /// </summary>
    private void SetActiveScroungeButtonCover()
    {
        // Only the COMMU_LIST tab lets the player change the jewel category; the other three tabs
        // cover the button and disable it.
        switch (currentState)
        {
            case AppDefine.COMMU_LIST_STATE.COMMU_LIST:
                objScroungeButtonCover.SetActive(false);
                btnSelectBirthDayJewel.enabled = true;
                break;
            case AppDefine.COMMU_LIST_STATE.SCROUNGE_HISTORY_LIST:
            case AppDefine.COMMU_LIST_STATE.HANDOUT_HISTORY_LIST:
            case AppDefine.COMMU_LIST_STATE.COMMU_FRIEND_LIST:
                objScroungeButtonCover.SetActive(true);
                btnSelectBirthDayJewel.enabled = false;
                break;
        }
    }

    /// <summary>
    /// Shows the group, marks its tab button selected, then fills the scroll through the callback,
    /// in that order.
    /// </summary>
    private void SetActiveScroll( GameObject group, ButtonComponent btn, Action createListCallback) {
        group.SafeActive(true);
        btn.State = true;
        createListCallback();
    }  

    /// <summary>
    /// フレンドボタン.
    /// ステータスでの動作分け
    /// </summary>
    /// <param name="friendData">User data.</param>
    private void FriendButtonCallBack( FriendParamData friendData ){
        // The action depends on the row's friend status: no relation sends a request, a friend is
        // deleted, an incoming application is approved, and a pending request does nothing.
        switch( friendData.userState ){
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                OnSelectFriendRequest( friendData );
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND:
                OnSelectFriendDelete( friendData );
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                OnSelectFriendApproval( friendData );
                break;
            default:
                AppDebug.LogError( "フレンドステータスに正式な値が入っていません", "Develop" );
                break;
        }
    }
    //フレンド申請
    private void OnSelectFriendRequest( FriendParamData friendData )
    {
        // Each friend action passes UpdataHistoryDataView as its completion, so the history tab
        // being viewed reloads afterwards.
        friendAccessRapper.FriendRequestModalCallBack( friendData, UpdataHistoryDataView );
    }
    //フレンド削除
    private void OnSelectFriendDelete( FriendParamData friendData )
    {
        friendAccessRapper.FriendDeleteModalCallBack( friendData, UpdataHistoryDataView );
    }
    //フレンド申請承認
    private void OnSelectFriendApproval( FriendParamData friendData )
    {
        friendAccessRapper.FriendApprovalModalCallBack( friendData, UpdataHistoryDataView );
    }

    //おねだり最大チェック
    private void HandoutCheckModal(){
        // The confirmation modal gets selectUserScrounge and calls HandoutRequestCheck with the
        // amount the player chose.
        ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/HandoutCheckModal" ), modal => {
            HandoutCheckModalController contoroller = modal as HandoutCheckModalController;

            if( null != contoroller ){
                contoroller.SetData( selectUserScrounge, HandoutRequestCheck );
            }
        });
    }

    /// <summary>
    /// Decides whether to warn before sending a share of sharingNum units, each worth
    /// selectUserScrounge.getContribution.
    /// </summary>
    private void HandoutRequestCheck(int sharingNum)
    {
        // contributionTodayStart is added to all three values, so the first comparison reduces to
        // daily + sharingNum × getContribution > contributionMaxDaily. For example, daily 80, cap
        // 100, 3 units of 10 gives 110 > 100, so the warning opens.
        int contributionMaxCheck = Cache.user.scroungeInformation.contributionTodayStart + Cache.user.scroungeInformation.contributionDaily + sharingNum * selectUserScrounge.getContribution;
        int contributionMaxDaily = Cache.user.scroungeInformation.contributionTodayStart + Cache.user.scroungeDefine.contributionMaxDaily;
        int contributionDailyMax = Cache.user.scroungeInformation.contributionTodayStart + Cache.user.scroungeInformation.contributionDaily;

        Action gopopModal = () => 
        {
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.FILENAME.FRIEND, 1008),
            BTN_TYPE.BOTH, new BtnOption("はい", 1, () => { HandoutRequest(sharingNum); }),
            new BtnOption("いいえ", 2, null));
        };

        // The warning also opens when contributionTotal is 0 and both the daily cap sum and the
        // current sum equal contributionMax. Otherwise the request is sent directly.
        if( contributionMaxCheck > contributionMaxDaily || (Cache.user.scroungeInformation.contributionTotal == 0 && contributionMaxDaily == Cache.user.scroungeDefine.contributionMax && contributionDailyMax == Cache.user.scroungeDefine.contributionMax ) ){
            gopopModal();
        }else{
            HandoutRequest(sharingNum);
        }
    }

    //おすそ分けを送信する.
    private void HandoutRequest(int handoutNum)
    {
        // The request names the selected user's item and the amount; the response goes to
        // GetItemCheck.
        var paramDic = new Dictionary<object, object>
        {
            { "user_id", selectUserScrounge.userId         },
            { "item_id", selectUserScrounge.itemId       },
            { "num",     handoutNum                        }
        };

        RequestApiAccess( "scrounge/sharing", paramDic, GetItemCheck );
        // Stored for GetItemCheck, which shows it in the after-share modal.
        sharingNum = handoutNum;
    }

    /// <summary>
    /// Given to the after-share modal as its follow-up when items were earned; only the first id in
    /// getItemList is shown.
    /// </summary>
    private void ContributionGetItemModalCallBack( ){
        if(getItemList.Count > 0){
            ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/ContributionGetItemModal" ), modal => {
                ContributionGetItemModalController contoroller = modal as ContributionGetItemModalController;

                if( null != contoroller ){
                    int itemId = getItemList[0];
                    contoroller.SetData(Cache.mst.GetItemData(itemId));
                }
            });
        }
    }

    /// <summary>
    /// T lets the same helper clear either the player lists or the history lists before RequestAPI
    /// refetches the data for the new state.
    /// </summary>
    private void CreateList<T>(List<T> list, AppDefine.COMMU_LIST_STATE state)
    {
        currentState = state;

        list.Clear();      

        RequestAPI();
    }

    // 通信
    private void RequestAPI()
    {       
        // Both share tabs reload through "scrounge/top", because one response feeds both
        // friendList and categoryList; the history tabs each have their own endpoint.
        switch ( currentState )
        {
            case AppDefine.COMMU_LIST_STATE.COMMU_FRIEND_LIST:
                    RequestCommuFriendList(false);
                break;
            
            case AppDefine.COMMU_LIST_STATE.COMMU_LIST:
                    RequestCommuFriendList(false);
                break;
            
            case AppDefine.COMMU_LIST_STATE.HANDOUT_HISTORY_LIST:
                    RequestScroungeRecordSharing();
                break;
            
            case AppDefine.COMMU_LIST_STATE.SCROUNGE_HISTORY_LIST:
                    RequestScroungeRecordReceive();
                break;
            
            default:
                break;
        }
    }

    //受取情報.
    private void RequestScroungeRecordReceive(){
        RequestApiAccess( "scrounge/record/receive", null, ResponseSuccessScroungeRecordReceive );
    }

    //送信情報.
    private void RequestScroungeRecordSharing(){
        RequestApiAccess( "scrounge/record/sharing", null, ResponseSuccessScroungeRecordSharing );
    }

    //おすそ分けトップ
    //準備用なら専用のレスポンス
    private void RequestCommuFriendList(bool isPrep) {
        // Only the preparation path needs ViewPreped, so it takes a separate handler that wraps
        // the normal one.
        if (isPrep) {
            RequestApiAccess("scrounge/top", null, ResponseSuccessScroungeTopPrep);
        }else{
            RequestApiAccess("scrounge/top", null, ResponseSuccessScroungeTop);
        }
    }
    //カテゴリー変更
    private void RequestScroungeCategoryChange(){
        // categoryId must already hold the new value; OnClickBirthdayJewelCategory sets it right
        // before calling this method.
        var paramDic = new Dictionary<object, object>
        {
            { "category_id"  ,   categoryId }
        };

        RequestApiAccess( "scrounge/category/change", paramDic, ResponseSuccessScroungeCategoryChange );
    }

    #region ===== ボタン =====（遷移処理）

    /// <summary>
    /// フレンド選択.
    /// </summary>
    /// <param name="userFriend">User data.</param>
    private void OtherPlayerInfoCallBack( FriendParamData userFriend )
    {
        // Opens the profile page with the selected user's data.
        Syrobex.PageManager.Open( "COMMU_PLAYER_INFO", true, new UserProfilePanelController.Data(){ userParam = userFriend } );
    }

    //フレンドボタン
    private void OnChangeButton( )
    {
        Syrobex.PageManager.Open( "FRIEND_TOP", true );
    }

    //おねだりボタン
    private void OnScroungeButton(){
        // With no active request the player picks an item to ask for; with one active, the
        // situation modal opens instead.
        switch( scroungeState ){
            case AppDefine.SCROUNGE_STATE.NOT_SCROUNGE:
                ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/ScroungeItemListModal" ), modal => {
                    ScroungeItemListModalController contoroller = modal as ScroungeItemListModalController;

                    if( null != contoroller ){
                        contoroller.SetData(SelectItemCallBack);
                    }
                });
                break;

            case AppDefine.SCROUNGE_STATE.SCROUNGE:
                ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/ScroungeSituationModal" ), modal => {
                });
                break;
        }
    }

    /// <summary>
    /// おすそ分け表示.
    /// </summary>
    private void OnCommuListButton( ){
        // Each tab button goes through CreateList, so switching tabs always refetches from the
        // server before CommuListCreate shows the result.
        CreateList<UserScroungePlayerData>(categoryList, AppDefine.COMMU_LIST_STATE.COMMU_LIST);
    }

    /// <summary>
    /// おすそ分けフレンド表示.
    /// </summary>
    private void OnCommuFriendListButton()
    {
        CreateList<UserScroungePlayerData>(friendList, AppDefine.COMMU_LIST_STATE.COMMU_FRIEND_LIST);
    }

    /// <summary>
    /// おねだり履歴表示.
    /// </summary>
    private void OnScroungeHistoryButton()
    {
        CreateList<UserHistoryData>(scroungeHistory, AppDefine.COMMU_LIST_STATE.SCROUNGE_HISTORY_LIST);
    }

    /// <summary>
    /// おすそ分け履歴表示.
    /// </summary>
    private void OnHandOutHistryButton()
    {
        CreateList<UserHistoryData>(handoutHistory, AppDefine.COMMU_LIST_STATE.HANDOUT_HISTORY_LIST);
    }

    //貢献度ボタン
    private void OnContribution(){
        // The help modal needs no setup, so its callback is empty.
        ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/ContributionGaugeHelpModal" ), modal => {
        });
    }

    /// <summary>
    /// 誕生石の変更ボタンが押された時
    /// </summary>
    private void OnClickSelectBirthdayJewel()
    {
        // The modal receives the current categoryId as its starting selection and calls back with
        // the chosen growth item.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Commu/ChangeCategoryModal"), ctrl =>
        {
            ChangeCategoryModalController contoroller = ctrl as ChangeCategoryModalController;
            contoroller.SetData(categoryId, OnClickBirthdayJewelCategory);
        });
    }

    /// <summary>
    /// 誕生石のカテゴリーモーダルでカテゴリーを決定した時
    /// </summary>
    /// <param name="itemData"></param>
    private void OnClickBirthdayJewelCategory(MstGrowthItemData itemData)
    {
        //ここで誕生石の画像を変更
        var itemDataTarget = Cache.mst.GetItemData(itemData.itemId);
        // The icon updates only when the item master has the item; the state and request below go
        // ahead either way.
        if (itemDataTarget != null)
        {
            imgJewel.InitItemData(itemDataTarget, null, null);
        }
        
        // The response rebuilds the view through CommuListCreate, so the share tab is selected
        // before the request is made.
        currentState = AppDefine.COMMU_LIST_STATE.COMMU_LIST;
        categoryId = itemData.categoryId;
        RequestScroungeCategoryChange();
    }
    #endregion ===== ボタン =====

    #region ===== モーダル処理 =====

    /// <summary>
    /// おねだりリストの中から選択
    /// </summary>
    /// <param name="mGrowthItem">成長アイテムのマスターデータ</param>
    private void SelectItemCallBack( MstGrowthItemData mGrowthItem ){
        // The OK button sends the request and then hides the modal; cancel only hides it.
        ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/ScroungeItemCheckModal" ), modal => {
            ScroungeItemCheckModalController contoroller = modal as ScroungeItemCheckModalController;

            if( null != contoroller ){
                contoroller.SetData(mGrowthItem);

                contoroller.SetDecideButton( new BtnOption( "OK", 1, () => {
                        ScroungeSendCallBack( mGrowthItem );
                        contoroller.HideModal();
                    })
                );

                contoroller.SetCancelButton( new BtnOption( "キャンセル", 2, () => {
                        contoroller.HideModal();
                    })
                );
            }
        });
    }

    /// <summary>
    /// アイテムのおねだりの送信
    /// </summary>
    /// <param name="mGrowthItem">成長アイテムのマスターデータ</param>
    private void ScroungeSendCallBack( MstGrowthItemData mGrowthItem )
    {
        // Only the item id is sent; ResponseSuccessScroungeSend handles the reply.
        var paramDic = new Dictionary<object, object>
        {
            { "item_id", mGrowthItem.itemId }
                
        };

        RequestApiAccess( "scrounge/send", paramDic, ResponseSuccessScroungeSend );
    }

    #endregion

    #region ===== データ取得とデータ反映 =====

    /// <summary>
    /// 表示するデータを更新
    /// </summary>
    private void UpdataHistoryDataView( ServerAccess access, AppData data ){
        // Only a history tab reloads after a friend action; on the share tabs the response is
        // ignored.
        if( AppDefine.COMMU_LIST_STATE.SCROUNGE_HISTORY_LIST == currentState ){
            RequestApiAccess( "scrounge/record/receive", null, ResponseSuccessScroungeRecordReceive );
        }else if( AppDefine.COMMU_LIST_STATE.HANDOUT_HISTORY_LIST == currentState ){
            RequestApiAccess( "scrounge/record/sharing", null, ResponseSuccessScroungeRecordSharing );
        }
    }

    /// <summary>
    /// おすそ分けを作成する
    /// </summary>
    private void CreateCommuList( List<UserScroungePlayerData> list ){
        // ScroungeListSetting is the per-row setup that InitData is given, and the same prefab is
        // used for both player lists.
        scroungeListScroll.InitData( list, "Prefabs/Commu/Parts/ScroungeListDataView", ScroungeListSetting );
    }

    /// <summary>
    /// おすそ分けを作成する
    /// </summary>
    private void CreateFriendCommuList( List<UserScroungePlayerData> list ){
        scroungeListFriendScroll.InitData( list, "Prefabs/Commu/Parts/ScroungeListDataView", ScroungeListSetting );
    }

    /// <summary>
    /// Casts the row prefab and its data, then wires the profile and share callbacks, so a share
    /// from any row goes through HandoutCheckCallBack.
    /// </summary>
    private void ScroungeListSetting( PrefabBehaviour prefabComponent, object data ){
        UserScroungePlayerData userData       = data as UserScroungePlayerData;
        ScroungeListDataView   listDataView   = prefabComponent as ScroungeListDataView;

        listDataView.InitCommuListData( userData, OtherPlayerInfoCallBack, HandoutCheckCallBack ); 
        listDataView.ViewWillApper(null);
    }

    /// <summary>
    /// おねだり履歴を作成する
    /// </summary>
    private void CreateScroungeHystory( List<UserHistoryData> list ){
        // Both history tabs use HistoryListDataView rows set up by HistoryListSetting.
        scroungeHistoryScroll.InitData( list, "Prefabs/Commu/Parts/HistoryListDataView", HistoryListSetting );
    }

    /// <summary>
    /// おすそ分け履歴を作成する
    /// </summary>
    private void CreateHandoutHystory( List<UserHistoryData> list ){
        handoutHistoryScroll.InitData( list, "Prefabs/Commu/Parts/HistoryListDataView", HistoryListSetting );
    }

    /// <summary>
    /// History rows get the friend-action callback in place of the share callback, so their button
    /// goes through FriendButtonCallBack.
    /// </summary>
    private void HistoryListSetting( PrefabBehaviour prefabComponent, object data ) {
        UserHistoryData      userData       = data as UserHistoryData;
        HistoryListDataView  listDataView   = prefabComponent as HistoryListDataView;

        listDataView.InitHistoryListData( userData, OtherPlayerInfoCallBack, FriendButtonCallBack ); 
        listDataView.ViewWillApper(null);
    }
    #endregion

    #region ===== レスポンス =====

    //おすそ分けトップ(準備用)
    private void ResponseSuccessScroungeTopPrep(ServerAccess access, AppData data)
    {
        // The shared handler runs first, because it caches the scrounge information this method
        // reads.
        ResponseSuccessScroungeTop(access, data);
        //選択している誕生石のカテゴリーを調べて利用する
        var scroungeInfo = Cache.user.scroungeInformation;
        var growthItemList = Cache.mst.GetGrowthItemDatas("SS");
        // Matches the cached category against the "SS" growth items; with no match the jewel icon
        // is left unchanged.
        var growthItem = growthItemList.FirstOrDefault(growth => growth.categoryId == scroungeInfo.categoryId);
        if (growthItem != null)
        {
            MstItemData itemData = Cache.mst.GetItemData(growthItem.itemId);
            imgJewel.InitItemData(itemData, null, null);
        }
        // Marks preparation as done only after the data and icon are set.
        ViewPreped();
    }
    
    //おすそ分けトップ
    private void ResponseSuccessScroungeTop( ServerAccess access, AppData data )
    {
        // The response's "action" node holds every field read below; the scrounge info is cached
        // first because categoryId and the request state come from it.
        AppData actionData = data["action"];
        Cache.user.UpdateScoungeInfo( actionData["scrounge_info"] );
        Cache.user.UpdateAvatarData( actionData["avatar_data"] );

        //アバター表示.
        if( null != tranAvatarParent && null == avatarImageView ){
            PrefabBehaviour.Load<AvatarImageDataView>( "Prefabs/Other/Parts/AvatarImageDataView", tranAvatarParent, avatarView => {
                    avatarView.InitDataView( Cache.user.avatarData, AppDefine.AVATAR_DISP_PATTERN.NOT_BG );
                    avatarImageView = avatarView;
                    avatarView.ViewWillApper(null);
                },
                Cache.CACHE_TYPE.PANEL
            );
        }

        // The define block holds the contribution caps that HandoutRequestCheck reads.
        Cache.user.UpdateScoungeDefine( actionData["define"] );

        this.categoryId = Cache.user.scroungeInformation.categoryId;

        // All three lists are rebuilt from scratch, so entries from an earlier response never
        // carry over.
        scroungeList.Clear();
        friendList.Clear();
        categoryList.Clear();

        foreach( AppData userScrounge in actionData["target_array"].getArray ){
            //　自分を除外
            if (LoginManager.instance.userId != (string)userScrounge["user_id"]){
                scroungeList.Add( new UserScroungePlayerData(userScrounge) );
            }
        }

        // Friends and non-friends are split into two separate lists, each sorted by userId, so the
        // two tabs never show the same user.
        friendList   = scroungeList.Where(d => d.userState == AppDefine.USER_PRAM_STATE.FRIEND).OrderBy(d => d.userId).ToList();
        categoryList = scroungeList.Where(d => d.userState != AppDefine.USER_PRAM_STATE.FRIEND).OrderBy(d => d.userId).ToList();

        // The empty message for the share tab appears only when a jewel month is set. With month 0
        // the not-selected cover is used instead.
        gmoNoScroungeData.SafeActive(categoryList.Count == 0 && AppKvsManager.user.jewelMonth != 0);
        if (gmoNoScroungeData.activeSelf){
            txtNoScrounge.text = string.Format( NOT_DISPLAYABLE_MESSAGE, categoryId );
        }
        gmoNoFriendScroungeData.SafeActive(friendList.Count == 0);

        if( Cache.user.scroungeInformation.isScrounge ){
            scroungeState    = AppDefine.SCROUNGE_STATE.SCROUNGE;
            imgScrounge.sprite = sprScroungeNow;
        }else{
            scroungeState    = AppDefine.SCROUNGE_STATE.NOT_SCROUNGE;
            imgScrounge.sprite = sprScrounge;
        }

        // An ended request resets the state to NOT_SCROUNGE but leaves the sprite chosen above;
        // "is_receive" then picks between a nothing-received message and the received-items modal.
        if( actionData.ContainsKey("is_scrouonge_end") && (bool)actionData["is_scrouonge_end"] ){
            scroungeState    = AppDefine.SCROUNGE_STATE.NOT_SCROUNGE;

            if( !(bool)actionData["is_receive"] ){
                ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.FILENAME.FRIEND, 1014),
                BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, () => { }) );
            }else{
                ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/ScroungeItemGetModal" ), modal => {
                    ScroungeItemGetModalController contoroller = modal as ScroungeItemGetModalController;
                
                    if( null != contoroller ){
                        contoroller.SetData( actionData["sharing_users"], actionData["get_items"] );
                    }
                });
            }
        }

        // Cleared before filling, so GetItemCheck sees only this response's items.
        getItemList.Clear();
        if(actionData.ContainsKey("get_items") ){
            AppData getItems = actionData["get_items"];

            // Expects "get_items" to hold an "item" array whose entries each carry an integer
            // "item_id".
            foreach( AppData items in getItems["item"].getArray ){
                int itemIdData = (int)items["item_id"];
                getItemList.Add(itemIdData);
            }
        }

        //情報を入れる
        handOutFriendInformation.InitDataView(Cache.user.scroungeInformation);
        handOutInformation.InitDataView(Cache.user.scroungeInformation);

        //0の時はリストを削除
        if (AppKvsManager.user.jewelMonth == 0)
        {
            // With no jewel month the category list is emptied after the empty-message check
            // above, so the share tab has no rows.
            categoryList.Clear();
        }

        // Rebuilds whichever tab is current, so a refresh keeps the tab the player was on.
        CommuListCreate();//選択状態のリストを作成
    }

    //おねだり履歴
    private void ResponseSuccessScroungeRecordReceive( ServerAccess access, AppData data ){
        // The list is cleared before parsing, so a response without "receive_records" leaves the
        // tab empty.
        scroungeHistory.Clear();
        AppData actionData = data["action"];

        if( actionData.ContainsKey("receive_records") ){
            foreach( AppData record in actionData["receive_records"].getArray ){
                // Only records with "acquired" true are shown; the others are skipped.
                if( record.ContainsKey("acquired") && (bool)record["acquired"] ){
                    scroungeHistory.Add( new UserHistoryData(record) );
                }
            }
        }

        gmoNoScroungeRecordData.SafeActive( scroungeHistory.Count == 0 );

        CommuListCreate();//選択状態のリストを作成
    }

    //おすそ分け履歴
    private void ResponseSuccessScroungeRecordSharing( ServerAccess access, AppData data ){
        // Unlike the receive history, every sharing record is kept, with no filter.
        handoutHistory.Clear();
        AppData actionData = data["action"];

        if( actionData.ContainsKey("sharing_records") ){
            foreach( AppData record in actionData["sharing_records"].getArray ){
                handoutHistory.Add( new UserHistoryData(record) );
            }
        }

        gmoNoHandoutRecordData.SafeActive( handoutHistory.Count == 0 );

        CommuListCreate();//選択状態のリストを作成
    }

    //おねだり送信
    private void ResponseSuccessScroungeSend( ServerAccess access, AppData data ){
        // Closing the message reopens the community top page.
        ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.FILENAME.FRIEND, 1012),
        BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, () => { Syrobex.PageManager.Open( "COMMU_TOP", true ); }) );
    }

    //おすそ分けしてから取得
    private void GetItemCheck( ServerAccess access, AppData data ){
        // The sharing response is parsed the same way as the top response, which refreshes the
        // lists and getItemList before the checks below.
        ResponseSuccessScroungeTop( access, data );

        // Both branches open the after-share modal; only when items were earned does it get
        // ContributionGetItemModalCallBack as its follow-up.
        if(getItemList.Count > 0){
            ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/HandoutAfterModal" ), modal => {
                HandoutAfterModalController modalController = modal as HandoutAfterModalController;
                if( null != modalController ){
                    modalController.SetData(selectUserScrounge, sharingNum, ContributionGetItemModalCallBack);
                }
            });
        }else{
            ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/HandoutAfterModal" ), modal => {
                    HandoutAfterModalController modalController = modal as HandoutAfterModalController;
                    if( null != modalController ){
                        modalController.SetData(selectUserScrounge, sharingNum, null);
                    }
                }
            );
        }

        // This runs again after the top handler has already built the current tab.
        CommuListCreate();//選択状態のリストを作成
    }

    /// <summary>
    /// カテゴリー変更後の表示
    /// </summary>
    private void ResponseSuccessScroungeCategoryChange( ServerAccess access, AppData data ){
        // Only the non-friend list is refreshed here; friendList keeps its data from the last top
        // response.
        categoryList.Clear();
        AppData actionData = data["action"];

        if( actionData.ContainsKey("scrounge_info") ){
            Cache.user.UpdateScoungeInfo( actionData["scrounge_info"] );
        }

        if( actionData.ContainsKey("target_array") ){
            foreach( AppData userScrounge in actionData["target_array"].getArray ){
                //　自分とフレンドを除外
                if (LoginManager.instance.userId != (string)userScrounge["user_id"]){
                    UserScroungePlayerData scroungeData = new UserScroungePlayerData(userScrounge);
                    if (scroungeData.userState != AppDefine.USER_PRAM_STATE.FRIEND){
                        categoryList.Add(scroungeData);
                    }
                }
            }
        }

        // Unlike the top response, this check does not look at jewelMonth, because the month is
        // being set here.
        gmoNoScroungeData.SafeActive( categoryList.Count == 0 );
        if (gmoNoScroungeData.activeSelf){
            txtNoScrounge.text = string.Format( NOT_DISPLAYABLE_MESSAGE, categoryId );
        }

        // currentState was set to COMMU_LIST before the request, so this shows the share tab.
        CommuListCreate();

        //選択した月として保存
        AppKvsManager.user.jewelMonth = this.categoryId;

        //表示がされていない場合は元に戻す
        if (objNotSelectJewel.activeSelf == true)
        {
            objNotSelectJewel.SetActive(false);
            imgChangeCategory.sprite = spriteButtonCategoryChange[0];
        }
    }
    #endregion
}
