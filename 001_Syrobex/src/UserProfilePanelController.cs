/*
 * Shows a user's profile panel, and also drives a scripted tutorial on the same panel. On the
 * normal path, ViewActionPrep picks the profile (a passed Data argument or the cached own user)
 * and requests "user/profile". Its success callback builds userProfileData and calls ViewPreped,
 * and ViewActionInstantiate later reads that data to fill the avatar and card views, the info
 * views and the buttons. Edit, friend and degree buttons are shown only when the profile's
 * userState is OWN. The tutorial path wraps the same view actions, and PlayTutorialStep
 * re-dispatches on TutorialManager.tutorialStep each time a step's server request or coroutine
 * finishes. Modal and server callbacks talk to the waiting coroutine through the stepEnd and
 * canceled flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

/// <summary>
///  ユーザープロフィール画面
/// </summary>
public class UserProfilePanelController : PanelController ,ITutorial{

    #region ITutorial

    /// <summary>
    /// Set by the name-input callbacks: stepEnd after the server accepts the name, canceled when
    /// the modal closes, is given up or fails. ITutorialNameInputTalking polls both once per frame.
    /// </summary>
    private bool stepEnd = false;
    private bool canceled = false;

    /// <summary>
    /// Tutorial counterpart of ViewActionPrep. It ignores any Data argument and always loads the
    /// cached own user, by the logged-in user id.
    /// </summary>
    public void TutorialViewActionPrep(){

        AppDebug.Log("TutorialViewActionPrep","Develop");

        //	誕生日はとりあえず非表示
        gmoBirthday.SafeActive(false);

		// userParam must be set before the request, because TutorialSuccessedGetUserProfile builds
		// UserProfileData from it.
		this.userParam = Cache.user.param;
		var args = new Dictionary<object, object>();
		args.Add ("user_id", LoginManager.GetUserid());
		// ViewPreped is called only from the success callback, so the panel moves on only after
		// the profile response arrives.
		RequestApiAccess("user/profile", args, TutorialSuccessedGetUserProfile, null, null);
    }
    /// <summary>
    /// Updates the avatar cache without the OWN check used in SuccessedGetUserProfile, since this
    /// path always loads the logged-in user.
    /// </summary>
    private void TutorialSuccessedGetUserProfile (ServerAccess access, AppData appData) {
        var action = appData["action"];
        userProfileData	= new UserProfileData(userParam, action);
        //キャハヘ状況を更新しておく
        Cache.user.UpdateAvatarData(action["avatar"]);
        ViewPreped ();
    }

    public void TutorialViewActionInstantiate(){
        ViewActionInstantiate();
    }
    /// <summary>
    /// PlayTutorialStep runs after the normal will-appear work, so tutorial overlays start only
    /// once the views are prepared.
    /// </summary>
    public void TutorialViewActionWillApper(){
        ViewActionWillApper();
        PlayTutorialStep();
    }
    public void TutorialViewActionDidApper(){
        ViewActionDidApper();
    }
    public void TutorialViewActionWillDisappear(){
        ViewActionWillDisappear();
    }

    /// <summary>
    /// Each case ends by calling back into this method (coroutine end, RequestStepDone callback or
    /// RequestSuccessedTutorialAvatar), so steps chain one after another. Each re-entry reads
    /// whatever TutorialManager.tutorialStep holds at that moment. A step value not listed here
    /// does nothing and ends the chain.
    /// </summary>
    private void PlayTutorialStep () {

        AppDebug.Log("NowTutorialStep=" + TutorialManager.tutorialStep,"Develop");

        switch (TutorialManager.tutorialStep) {
            case TutorialManager.NAME_INPUT:
                // When the current scene is not an AppScene, the Init call is skipped and the
                // talking coroutine still starts.
                var scene = AppSceneManager.CurrentScene<AppScene>();

                if (scene != null) {
                    ContentsBehaviour<TutorialManager>.Instance.Init(scene.modalCamera, scene.modalCanvas);
                }

                StartCoroutine(ITutorialNameInputTalking());
                break;
            case TutorialManager.AVATOR_CHANGE:
                // PlayTutorialStep is passed as the completion callback, so the next step is
                // dispatched once this one is reported done.
                ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(TutorialManager.AVATOR_CHANGE, PlayTutorialStep);
                break;
            case TutorialManager.AVATOR_WEAR:
                InitAvatarItem();
                break;
            case TutorialManager.TUTORIAL_END:
                StartCoroutine(ITutorialMoveToGasha());
            break;
        }
    }
    
    /// <summary>
    /// Sequence: cover with a white shadow, wait 0.5 seconds, and play two navi messages in order.
    /// Then it puts a marker over the user-name box, waits until the marker's button is pressed,
    /// and waits again until the name is saved or the modal is cancelled.
    /// </summary>
    private IEnumerator ITutorialNameInputTalking() {

        // この間に影を被せる
        ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE, null);

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.FLAG.TUTORIAL, 1001), new Vector2(0.45f,0.42f)));

        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.FLAG.TUTORIAL, 1002), new Vector2(0.45f,0.42f)));

        // Reset just before the marker appears, so a flag left set by an earlier run cannot end
        // the second wait loop at once.
        stepEnd = false;
        canceled = false;

        // ボタンの位置と同期する
        var copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(gmoUserName, TutorialManager.MARKER_TYPE.UPPER_ARROW, new Vector2(-125f, 60f), true, null, TutorialManager.SHADOW_TYPE.WHITE);

        var buttonPushed = false;

        // ビヘイビアの取得
        var button = copy.transform.GetComponentInChildren<ButtonComponent>();
        button.SetBtnInit(() => {

            // buttonPushed is a local captured by this lambda, and setting it releases the first
            // wait loop.
            buttonPushed = true;

            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/TextInputModal"), true, (ModalController modal) => {

                var inputModal = modal as TextInputModalController;
                if (null != inputModal) {
                    // TutorialModalCanceled is passed as the close callback, so closing the modal
                    // without saving sets canceled and ends the wait.
                    inputModal.SetData(TutorialSetNameTextInput, 10, "ユーザー名編集", Cache.user.param.nickName,
                         "名前を入力してください", "※10文字以内。名前は後で変える事ができます。",TutorialModalCanceled);
                }
            });
        }, true);

        while (buttonPushed != true)
        {
            yield return null;  
        }
        
        // マーカーを消す
        ContentsBehaviour<TutorialManager>.Instance.HideAll();

        // Either flag ends the wait. When canceled is the cause, this file sends no
        // tutorial/step/done request before PlayTutorialStep dispatches again.
        while (stepEnd == false && canceled == false)
        {
            yield return null;  
        }
        yield return null;

        PlayTutorialStep();
    }

    /// <summary>
    /// チュートリアル：名前設定
    /// </summary>
    /// <param name="inputText">名前</param>
    private void TutorialSetNameTextInput(string inputText) {
 
        // One request both saves the name and reports the NAME_INPUT step as done. Give-up and
        // failure both lead to TutorialModalCanceled, so the waiting coroutine is released on
        // every outcome.
        var args = new Dictionary<object, object>();
        args.Add("name", inputText);
        args.Add("step_no", TutorialManager.NAME_INPUT);
        RequestApiAccess("tutorial/step/done", args, (access, _appData) => {

            // フォームに反映
            playerInfomationView.SetNameTextInput(inputText);

            // ナビゲーションメッセージを消す
            stepEnd = true;

            // Removes the cover once the name is saved, before the coroutine's next dispatch.
            ContentsBehaviour<TutorialManager>.Instance.HideCover(true);
        }, true, TutorialGivUpedEditName, TutorialFailedEditName);
    }

    /// <summary>
    /// チュートリアルの名前編集でGiveUp
    /// </summary>
    /// <param name="access"></param>
    private void TutorialGivUpedEditName (Access access) {
        //	編集モーダルを閉じる
        TutorialModalCanceled();
    }

    /// <summary>
    /// チュートリアルの名前の編集に失敗した時に呼ばれる
    /// </summary>
    /// <param name="access"></param>
    private void TutorialFailedEditName (ServerAccess access, AppData data) {
        //	エラーモーダルを出す
        Access.ErrorModalTypeCancel(
            access,
        //	モーダルを閉じる
        TutorialModalCanceled
        );
    }

    /// <summary>
    /// チュートリアル:モーダルが閉じた場合呼ばれる
    /// </summary>
    private void TutorialModalCanceled () {
        // This flag is the shared end signal for modal close, give-up and request failure.
        canceled = true;
    }

    /// <summary>
    /// チュートリアル:キャハヘアイテム初期装備
    /// </summary>
    private void InitAvatarItem () {
        // Collects the ids of the avatar items currently worn, taken from the cache. For example,
        // wearing items 12 and 40 sends avatar_items [12, 40]. If nothing is worn, the list is
        // empty.
        List<int> wearItems = new List<int>();
        foreach (var item in Cache.user.avatarData.wearingDataList) {
            wearItems.Add(item.itemId);
        }

        var args = new Dictionary<object, object>();
        args.Add("step_no", TutorialManager.AVATOR_WEAR);
        args.Add("avatar_items", wearItems);

        // Only a success callback is given here; PlayTutorialStep runs again from inside it.
        RequestApiAccess("tutorial/step/done", args, RequestSuccessedTutorialAvatar);
    }

    /// <summary>
    /// 通信成功時アバタデータ更新
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    private void RequestSuccessedTutorialAvatar (ServerAccess access, AppData data) {
        var action = data["action"];
        // The avatar cache is updated only when the response carries "avatar". The next step is
        // dispatched either way.
        if(action.ContainsKey("avatar")){
            Cache.user.UpdateAvatarData(action["avatar"]);
        }
        PlayTutorialStep();
    }

    /// <summary>
    /// Plays two messages, the first filled with the user's nickname. It then moves to the gacha
    /// screen by pressing the header's gacha tab when the scene is an AppScene, and otherwise by
    /// opening the page directly.
    /// </summary>
    private IEnumerator ITutorialMoveToGasha () {
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.FLAG.TUTORIAL, 1011, Cache.user.param.nickName), new Vector2(0.45f,0.45f)));

        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.FLAG.TUTORIAL, 1031), new Vector2(0.6f,0.5f)));

		// ガチャ進行

		var scene = AppSceneManager.CurrentScene<AppScene>();
		if (scene != null) {

			var index = AppDefine.TAB_BTN_INDEX.TAB_GACHA;
			// The tab enum is cast to the int index that ForceTargetButtonPush takes.
			scene.headerCtrl.ForceTargetButtonPush((int)index);
		}else {
			PageManager.Open (PageNames.GASHA_TOP);
		}
    }
    
    #endregion

    #region ViewAction

   /// <summary>
    /// 次パネルに渡すデータ
    /// </summary>
    public class Data {
        /// <summary>
        /// Argument another panel passes to show a given user. Without it, the panel shows the
        /// cached own user.
        /// </summary>
        public UserParamData userParam;
    }

    /// <summary>
    /// The user id sent to "user/profile" comes from whichever userParam was chosen. On success,
    /// SuccessedGetUserProfile builds userProfileData and calls ViewPreped.
    /// </summary>
    protected override void ViewActionPrep(){

        var argData = GetArgument<Data>();
        if(argData != null){
            //引数のデータを使う
            userParam	= argData.userParam;
        } else {
            //デフォルトのcacheを使う
            userParam	= Cache.user.param;
        }

        //情報取得
        var args = new Dictionary<object, object>();
        args.Add("user_id", userParam.userId);
        RequestApiAccess("user/profile", args, SuccessedGetUserProfile);
    }


    /// <summary>
    /// The avatar cache is overwritten only for OWN profiles, so viewing another user's profile
    /// leaves the viewer's own avatar data as it was.
    /// </summary>
    private void SuccessedGetUserProfile ( ServerAccess access, AppData appData ) {
        var action = appData["action"];
        userProfileData	= new UserProfileData(userParam, action);

        if ( userParam.userState == AppDefine.USER_PRAM_STATE.OWN ) {
            Cache.user.UpdateAvatarData(action["avatar"]);
        }

        ViewPreped ();
    }

    /// <summary>
    /// On first display, the avatar and card prefabs load asynchronously and are set up in their
    /// callbacks. On later displays, the existing views are re-initialised directly.
    /// </summary>
    protected override void ViewActionInstantiate () {

        if ( avatarView != null ) {
            // The reuse path does not call ViewWillApper; only the load callback does.
            avatarView.InitDataView( userProfileData.avator, AppDefine.AVATAR_DISP_PATTERN.DEFAULT );
        }else{
            PrefabBehaviour.Load<AvatarImageDataView>(AppPath.AVATAR_IMAGE_DATA_VIEW, trAvatarRoot,
                (_avatarView) => {
                avatarView = _avatarView;
                avatarView.InitDataView( userProfileData.avator, AppDefine.AVATAR_DISP_PATTERN.DEFAULT );
                avatarView.ViewWillApper(null);
            });
        }

        if ( cardView != null ) {

            // On this reuse path, the awake count is the viewer's own costumeNo when they own the
            // card and 0 otherwise. If the card id is not in the master cache, cardView keeps its
            // previous data.
            int awakeCount = 0;
            int cardId = userProfileData.param.favoriteCardId;
            if (Cache.mst.card.ContainsKey(cardId)){
                if (Cache.user.card.ContainsKey(cardId)) {
                    awakeCount = Cache.user.card[cardId].costumeNo;
                }
               
                cardView.InitBaseCardData (Cache.mst.card[cardId], awakeCount);
               
            }

        }else if ( trCardImgRoot != null ){
            PrefabBehaviour.Load<CardBaseDataView>(AppPath.CARAD_DETAIL_IMAGE_VIEW, trCardImgRoot,
                (_cardView) => {
                cardView = _cardView;
                cardView.ViewWillApper(null);

                if (userProfileData.param != null && Cache.mst.card.ContainsKey(userProfileData.param.favoriteCardId)) {
                    var card = Cache.mst.card[userProfileData.param.favoriteCardId];
                    int awakeCount = 0;
                    // The load path falls back to userParam.GetFavoriteAwakingCount() when the
                    // viewer does not own the card. The reuse path above falls back to 0 instead.
                    if (Cache.user.card.ContainsKey(userProfileData.param.favoriteCardId)) {
                        awakeCount = Cache.user.card[userProfileData.param.favoriteCardId].costumeNo;
                    }else {
                        //	持ってない場合は
                        awakeCount = userParam.GetFavoriteAwakingCount();
                    }
                    cardView.InitBaseCardData (card, awakeCount);
                }else {
                    // A favourite card id missing from the master cache leaves the new card view
                    // without card data.
                    AppDebug.Log ("そんなカードいねーよ！" + userProfileData.param.favoriteCardId, "Develop");
                }
            });
        }

        // uCard is only set when the viewer owns the favourite card. SetActiveFashonableMax keeps
        // the panel hidden while uCard is null. It is cleared here first, so a value from an
        // earlier display does not stay set.
        uCard = null;
        if ( Cache.user.card.ContainsKey(userProfileData.param.favoriteCardId) ) {
            uCard = Cache.user.card[userProfileData.param.favoriteCardId];
        }

        //	プレイヤー情報
        if ( playerInfomationView != null ) {
            // The two trailing arguments are passed as null.
            playerInfomationView.InitView( userProfileData.param, null, null );
        }

        //	ライブ情報
        if ( liveInfomationView != null ) {
            liveInfomationView.InitView( userProfileData );
        }


        //	カード
        btnCard.SetBtnInit( OnCardButton );
        //	アバター
        btnAvatar.SetBtnInit( OnAvatarButton );
        //	カード下ボタン
        btnCardBottom.SetBtnInit( OnBtnCardBottom );
        //    称号設定
        btnDegree.SetBtnInit(OnDegreeClick);

        //    称号ボタンの場合は表示・非表示の判定必要
        btnDegree.gameObject.SetActive(userParam.userState == AppDefine.USER_PRAM_STATE.OWN);


        btnEditUserName.SetBtnInit( OnEditUserNameButton );
        btnEditBirthday.SetBtnInit( OnEditBirthdayButton );
        btnEditComment.SetBtnInit( OnEditCommentButton );

        bool isOWN = userProfileData.param.userState == AppDefine.USER_PRAM_STATE.OWN;

        //自分の場合
        if (btnCardBottom != null) {
            // The edit and card-bottom buttons follow isOWN; each one is skipped if it is not
            // assigned.
            btnCardBottom.gameObject.SetActive( isOWN );
        }

        if (btnEditComment != null) {
            btnEditComment.gameObject.SetActive( isOWN );
        }

        if (btnEditUserName != null) {
            btnEditUserName.gameObject.SetActive( isOWN );
        }

        if (btnEditBirthday != null) {
            btnEditBirthday.gameObject.SetActive( isOWN );
        }

        //	フレンド
        FriendButtonDataSetter( userProfileData.param );

        //	アバター
        if ( !displayed ) {
            OnAvatarButton();
        }

        //称号
        degreeView.SetData(userParam);

        // The base call runs last, after every sub-view and button is set up.
        base.ViewActionInstantiate ();
    }
    
    
    protected override void ViewActionWillApper () {
        if ( avatarView != null ) {
            avatarView.SetOrderLayer();
        }

        //	オシャレMaxを横に出す
        if (gmoCardGroup.activeSelf) {
            // The fashionable-max view is brought back only while the card tab is showing,
            // matching what OnCardButton does.
            SetActiveFashonableMax(true);
        }

        base.ViewActionWillApper (); 
    }

    #endregion ViewAction


    #region フレンド情報ボタン系
    [SerializeField, DisplayName("フレンドボタン")]
    private ButtonComponent btnFriend;
    [SerializeField, DisplayName("フレンドボタンイメージ")]
    private Image imgFriendButton;
    [SerializeField, DisplayName("フレンドボタンテキスト")]
    private Text txtFriendButton;
    [SerializeField, DisplayName("カードボタン"), Header("ボタン")]
    private ButtonComponent btnCard;
    [SerializeField, DisplayName("アバターボタン")]
    private ButtonComponent btnAvatar;

    [SerializeField, DisplayName("SNS")]
    private GameObject gmoSNS;

    [SerializeField, DisplayName("カード下ボタン")]
    private ButtonComponent btnCardBottom;
    [SerializeField, DisplayName("称号設定ボタン")]
    private ButtonComponent btnDegree;
    [SerializeField, DisplayName("カード下ボタンテキスト")]
    private Text txtCardBottom;

    [SerializeField, DisplayName("カード画像のルート")]
    private Transform trCardImgRoot;

    [SerializeField, DisplayName("カードイメージグループ")]
    private GameObject gmoCardGroup;

    [SerializeField, DisplayName("アバターイメージグループ")]
    private GameObject gmoAvatarGroup;

    [SerializeField, DisplayName("プレイヤー情報")]
    private PlayerInformationView playerInfomationView;

    [SerializeField, DisplayName("ライブ情報")]
    private LiveInformationView liveInfomationView;

    [SerializeField, DisplayName("アバター情報")]
    private Text txtAvatar;

    [SerializeField, DisplayName("ユーザ名ボックス")]
    private GameObject gmoUserName;

    [SerializeField, DisplayName("ユーザ名編集ボタン")]
    private ButtonComponent btnEditUserName;

    [SerializeField, DisplayName("誕生日ボックス")]
    private GameObject gmoBirthday;

    [SerializeField, DisplayName("誕生日編集ボタン")]
    private ButtonComponent btnEditBirthday;

    [SerializeField, DisplayName("コメント編集ボタン")]
    private ButtonComponent btnEditComment;

    [SerializeField, DisplayName("申請中背景")]
    private Sprite sprFriendPendingBack;

    [SerializeField, DisplayName("フレンド承認系背景")]
    private Sprite sprFriendBack;

    [SerializeField, DisplayName("フレンド削除系背景")]
    private Sprite sprNotFriendBack;

    [SerializeField, DisplayName("アバター作成のルート")]
    private Transform trAvatarRoot;

    [SerializeField, DisplayName("フレンド一覧表示")]
    private GameObject gmoFriendList;

    [SerializeField, DisplayName("オシャレMAX")]
    private FashonableMaxView fashonableMax;

    [SerializeField, DisplayName("称号ビュー")]
    private DegreeView degreeView;

    /// <summary>
    /// Both are null until a profile response arrives. userProfileData is built in the success
    /// callbacks, and ViewActionInstantiate reads it.
    /// </summary>
    private UserProfileData		userProfileData;
    private UserParamData		userParam;

    /// <summary>
    /// Decides whether the card-bottom button opens favourite-card selection (true) or costume
    /// change (false). It is switched by OnCardButton and OnAvatarButton.
    /// </summary>
    private bool				isDisplayCardImage	= true;
    private AvatarImageDataView	avatarView;
    private CardBaseDataView	cardView;
    private FriendAccessRapper	friendAccessRapper	= new FriendAccessRapper();
    private UserCardData        uCard;

    /// <summary>
    /// フレンド情報
    /// </summary>
    /// <param name="userParam">フレンド情報.</param>
    private void FriendButtonDataSetter ( UserParamData userParam ) {

        // Does nothing when no friend button is assigned. Otherwise the SNS group is hidden first
        // and shown again only in the OWN case.
        if ( btnFriend == null ) { return; }

        gmoSNS.SafeActive(false);

        // Each state sets the button's handler, label and background. FRIEND_PENDING instead
        // disables the component, so no request can be sent. Only OWN touches the button's active
        // state and gmoFriendList.
        switch ( userParam.userState ) {
            case AppDefine.USER_PRAM_STATE.OWN:
                //	自分
                btnFriend.gameObject.SetActive( true );
                btnFriend.BtnInit( OnFriendListButton );
                txtFriendButton.gameObject.SetActive( false );
                gmoFriendList.SetActive( true );
                gmoSNS.SafeActive(true);
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                //	申請前		（フレンド申請可）
                btnFriend.BtnInit( OnFriendApplicationButton );
                txtFriendButton.SetLabel( AppTextData.GetText( AppTextData.FLAG.FRIEND, 1021 ) );
                imgFriendButton.sprite = sprFriendBack;
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND:
                //	フレンド		（フレンド削除可）
                btnFriend.BtnInit( OnFriendDeleteButton );
                txtFriendButton.SetLabel( AppTextData.GetText( AppTextData.FLAG.FRIEND, 1022 ) );
                imgFriendButton.sprite = sprNotFriendBack;
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                //	申請中		（フレンド申請不可）
                btnFriend.enabled = false;
                txtFriendButton.SetLabel( AppTextData.GetText( AppTextData.FLAG.FRIEND, 1025 ) );
                imgFriendButton.SetImage( sprFriendPendingBack );
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                //	申請受領中	（フレンド受領可）
                btnFriend.BtnInit( OnFriendApprovalButton );
                txtFriendButton.SetLabel( AppTextData.GetText( AppTextData.FLAG.FRIEND, 1026 ) );
                imgFriendButton.sprite = sprFriendBack;
                break;
        }
    }


    /// <summary>
    /// フレンド一覧ボタン
    /// </summary>
    private void OnFriendListButton () {

        PageManager.Open( PageNames.FRIEND_TOP, true );
    }
    /// <summary>
    /// フレンド申請ボタン
    /// </summary>
    private void OnFriendApplicationButton () {

        // The cast requires userParam to be a FriendParamData instance at run time; any other type
        // throws InvalidCastException. The same holds for the delete and approval handlers.
        friendAccessRapper.FriendRequestModalCallBack( (FriendParamData)userParam, BackFriendRequestAction );
    }
    /// <summary>
    /// フレンド削除ボタン
    /// </summary>
    private void OnFriendDeleteButton () {

        friendAccessRapper.FriendDeleteModalCallBack( (FriendParamData)userParam, BackFriendListAction );
    }
    /// <summary>
    /// フレンド承認ボタン
    /// </summary>
    public void OnFriendApprovalButton () {

        friendAccessRapper.FriendApprovalModalCallBack( (FriendParamData)userParam, BackFriendListAction );
    }


    /// <summary>
    /// After a delete or approval completes, returns to the previous panel opened on the friend
    /// list. BackFriendRequestAction opens the applying list instead.
    /// </summary>
    private void BackFriendListAction ( ServerAccess access, AppData data ) {

        var stateData		= new FriendTopPanelController.ListStateData();
        stateData.state		= AppDefine.FRIEND_LIST_STATE.FRIEND_LIST;
        PageManager.Open( beforePanelName, true, stateData );
    }

    private void BackFriendRequestAction ( ServerAccess access, AppData data ) {

        var stateData		= new FriendTopPanelController.ListStateData();
        stateData.state		= AppDefine.FRIEND_LIST_STATE.APPLYING_LIST;
        PageManager.Open( beforePanelName, true, stateData );
    }

    private void BackAction ( ServerAccess access, AppData data ) {

        PageManager.Open( beforePanelName );
    }

    /// <summary>
    /// A disabled button marks the tab currently shown. When an image is given, an inactive button
    /// is tinted grey (0.7) and an active one is reset to white.
    /// </summary>
    private void ButtonActiveChange ( ButtonComponent btn, Image img, bool isActive ) {

        if ( btn == null ) { return; }

        btn.enabled		= isActive;
        btn.State		= isActive;
        if ( img != null ) {
            if ( !isActive ) {
                img.color = new Color( 0.7f, 0.7f, 0.7f, 1.0f );
            } else {
                img.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
            }
        }
    }
    #endregion



    #region カード

    private void OnCardButton () {

        // Card tab: the bottom button becomes favourite selection, the card button is disabled as
        // the current tab, and fashionable-max is shown if uCard is set.
        isDisplayCardImage = true;
        txtCardBottom.SetLabel("お気に入り設定");
        gmoCardGroup.SafeActive( true );
        gmoAvatarGroup.SafeActive( false );
        //ボタンの色変え
        ButtonActiveChange( btnCard, null, false );
        ButtonActiveChange( btnAvatar, null, true );

        SetActiveFashonableMax(true);
    }

    private void OnAvatarButton () {
        // Avatar tab: the reverse of OnCardButton. The bottom button becomes costume change and
        // fashionable-max is hidden.
        isDisplayCardImage = false;
        txtCardBottom.SetLabel("きせかえ");
        gmoCardGroup.SetActive( false );
        gmoAvatarGroup.SetActive( true );
        //ボタンの色変え
        ButtonActiveChange( btnCard, null, true );
        ButtonActiveChange( btnAvatar, null, false );

        SetActiveFashonableMax(false);
    }



    private void OnBtnCardBottom () {

        if (isDisplayCardImage) {

            // In card mode, "user/edit/top" is fetched and the card badge state cached before the
            // favourite-card selection page opens. In avatar mode, the costume page opens with no
            // request.
            RequestApiAccess("user/edit/top", new Dictionary<object, object>(), (_access, _data) => {
                Cache.user.SetCardBadge(_data);

                //お気に入り一覧へ
                PageManager.Open(PageNames.FAVORITE_CARD_SELECT, true, AppDefine.CARD_PAGE_STATE.SEL_FAVORITE_CHARA);
            });


        } else {
            PageManager.Open (PageNames.AVATAR_COSCHANGE);
        }
    }

    private void OnDegreeClick() {
        PageManager.Open(PageNames.DEGREE);
    }
    #endregion

    #region 編集


    /// <summary>
    /// ユーザ名の編集ボタン
    /// </summary>
    private void OnEditUserNameButton () {

        // Name modal limited to 10 characters, with no cancel callback, unlike the tutorial
        // version.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/TextInputModal"), true, (ModalController modal) => {

            var inputModal = modal as TextInputModalController;
            if (null != inputModal) {
                inputModal.SetData(SetNameTextInput, 10, "ユーザー名編集", Cache.user.param.nickName,
                    "ユーザ名を入力してください", "※10文字以内", null);
            }
        });
    }


    private void SetNameTextInput (string inputText) {

        var args = new Dictionary<object, object>();
        args.Add("name", inputText);
        // On success, only the player info view is updated.
        RequestApiAccess("user/edit/name", args, (_access, _appData) => {
            //	表示を更新
            playerInfomationView.SetNameTextInput( inputText );
        });
    }


    /// <summary>
    /// ユーザ名の編集のエラー
    /// </summary>
    /// <param name="access">Access.</param>
    private void ResponceErrorUserEditName ( ServerAccess access, AppData data ) {
        ResponceErrorUserEdit(access, data);
    }

    /// <summary>
    /// 誕生日の編集ボタン
    /// </summary>
    private void OnEditBirthdayButton () {

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/DayMonthInputModal"), true, (ModalController modal) => {

            var inputModal = modal as DayMonthInputModalController;
            if (null != inputModal) {

                // The second argument, passed as null, is left unset here; title and message are
                // supplied afterwards through DisplaySetting.
                inputModal.SetData(SetBirthDayTextInput, null);

                var sendData = TreeData.Map;
                sendData["title"] = (AppData)"誕生日編集";
                sendData["message"] = (AppData)"他のユーザーからは誕生日は見えません";
                inputModal.DisplaySetting(sendData);
            }
        });
    }


    private void SetBirthDayTextInput (string inputTextM ,string inputTextD) {
        //	まず、月に数えられるか調べる
        int intMonth = 0;
        // TryParse leaves 0 on failure, so non-numeric input reaches CheckDateCorrect as month or
        // day 0.
        int.TryParse(inputTextM, out intMonth);
        //	次に日に変換
        int intDay = 0;
        int.TryParse(inputTextD, out intDay);

        //	その組み合わせから存在する数字か調べる
        bool isCorrect = AppUtilityCalculate.CheckDateCorrect(intMonth, intDay);

        //	存在しない日付ならモーダルを開く
        if (!isCorrect) {
            DisplayWrongDate();
        } else {
            //	存在する日付ならサーバ通信

            RequestApiAccess("user/edit/birthday", new Dictionary<object, object> { { "month", intMonth }, { "day", intDay } }, (_acc, _data) => {
                //	キャッシュを更新
                AppKvsManager.user.SetUserBirthMonth(intMonth);
                // Month and day are stored through AppKvsManager and shown in the view only after
                // the server accepts them.
                AppKvsManager.user.SetUserBirthDay(intDay);
                //	表示を更新
                playerInfomationView.SetPlayerBirthDay(intMonth, intDay);
            });
        }
    }

    private void DisplayWrongDate() {
        // Opens with an empty title and a single close button.
        ModalMonoManager.OpenMessageModal(string.Empty, "正しい日付を入力してください", BTN_TYPE.CLOSE, null, new BtnOption("閉じる"));
    }


    /// <summary>
    /// コメントの編集ボタン
    /// </summary>
    private void OnEditCommentButton () {

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/TextInputWideModal"), true, (ModalController modal) => {

            var inputModal = modal as TextInputModalController;
            if (null != inputModal) {
                // Wide modal with a 100-character limit, prefilled with the cached comment.
                inputModal.SetData(SetEditCoomentInput, 100, "コメント編集", Cache.user.param.comment,
                    "コメントを入力してください", "※100文字以内", null);
            }
        });
    }

    private void SetEditCoomentInput (string inputText) {

        var args = new Dictionary<object, object>();
        args.Add("comment", inputText);
        RequestApiAccess("user/edit/comment", args, (_access, _appData) => {
            //	表示を更新
            playerInfomationView.SetCommentTextInput( inputText );
        });
    }

    /// <summary>
    /// コメントの編集のエラー
    /// </summary>
    /// <param name="access">Access.</param>
    private void ResponceErrorUserEditComment ( ServerAccess access, AppData data ) {
        ResponceErrorUserEdit(access, data);
    }





    /// <summary>
    /// ユーザ編集のエラーが出た時
    /// </summary>
    /// <param name="access"></param>
    private void ResponceErrorUserEdit ( ServerAccess access, AppData data ) {
        // The message is looked up by the server's error code. With no text for that code, default
        // error handling runs. Otherwise a modal is shown whose close button cancels the access
        // with true.
        var errorMessage = AppTextData.GetText( AppTextData.FLAG.ERROR, access.serverResult.errorCode );
        //	エラーメッセージが取れない場合はデフォルトメッセージ
        if ( string.IsNullOrEmpty( errorMessage ) ) {
            access.DoneStatusErrorDefault();
            return;
        }
        //	エラーコードが取れる場合はメッセージ
        ModalMonoManager.OpenMessageModal( "エラー", errorMessage, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, () => {
            access.AccessCancel(true);
        }) );
    }


    /// <summary>
    /// オシャレMax非表示/表示
    /// </summary>
    /// <param name="isActive"></param>
    private void SetActiveFashonableMax(bool isActive) {
        // Does nothing when no view is assigned.
        if (fashonableMax == null) {
            return;
        }

        //  引数で指定されていても、表示できるカードが無ければ表示しない
        if (uCard == null || !isActive) {
            // A false argument or a null uCard hides the view. Otherwise this method only calls
            // Initialize(uCard) and sets no active state itself.
            fashonableMax.gameObject.SetActive(false);
            return;
        }

        fashonableMax.Initialize(uCard);
    }
    #endregion
}
