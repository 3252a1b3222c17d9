/*
 * Drives the title screen: it preloads and shows either scheduled title art or the default set,
 * and picks a character whose title-call voices play in sequence. A tap starts a chain in which
 * each step calls the next from its callback: terms agreement on the first run or upload of stored
 * voice logs, a purchase-log check, a home data request, resource downloads, then a login call
 * that opens the first page. isPushedNext blocks the menu handlers once the chain starts, and only
 * the cancel paths and the title modal clear it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syrobex;
using UnityEngine.UI;

//タイトル
public class TitleTopPanelController : PanelController
{

    // タイトル画面の構成要素
    [SerializeField][DisplayName("タイトル背景画像")] private GameImageView titleBg;
    [SerializeField][DisplayName("タイトルキャラ画像")] private GameImageView titleChara;
    [SerializeField][DisplayName("タイトルSD画像")] private GameImageView titleSD;
    [SerializeField][DisplayName("タイトルSDの発光画像")] private GameImageView titleSDWhite;
    [SerializeField][DisplayName("TapScreen")] private ButtonComponent btnTapNext;
    [SerializeField][DisplayName("ボタンお問い合わせ")] private ButtonComponent btnContact;
    [SerializeField][DisplayName("ボタン利用規約")] private ButtonComponent btnRegulation;    
    [SerializeField][DisplayName("ボタン引き継ぎコード")] private ButtonComponent btnPassCode;
    [SerializeField][DisplayName("ボタンデータ修復")] private ButtonComponent btnRepair;
    [SerializeField][DisplayName("ボタンお知らせ")] private ButtonComponent btnNotification;
    [SerializeField][DisplayName("ボタンムービー再生")] private ButtonComponent btnMovie;
    [SerializeField][DisplayName("ユーザーID")] private Text txtUserID;
    [SerializeField][DisplayName("アプリバージョン")] private Text appVersionText;
    [SerializeField][DisplayName("TAP SCREEN")] private GameObject gmoTapScreen;
    [SerializeField][DisplayName("ロゴ")] private GameImageView titleLogo;
    [SerializeField][DisplayName("ロゴ_white")] private GameImageView titleLogoW;
    [SerializeField][DisplayName("タイトルBottomテキスト")] private Text txtTitleBottom;
    

    [SerializeField] private Animator mAnimator;

    //使用するIdol
    private MstCharaData speakChara;
    private List<MstVoiceData> titleCallVoiceList = new List<MstVoiceData>();
    private MstVoiceData titleTapedVoice;
    private bool isPushedNext;
    private LoaderView loaderView;
    private MoviePlayer insMoviePlayer = null;
    private bool isMovieLoading = false;

    /// <summary>
    /// Character ids used as the speaker pool while the April Fool flag is set in SetSpeackChara.
    /// </summary>
    private List<int> titleCallManagersIdList = new List<int>(){ 101,102,103 };


    private int voiceIdx;
    /// <summary>
    /// Seconds waited after one title-call voice ends before PlayTitleVoice starts the next.
    /// </summary>
    private float voiceIntervalTime = 0.8f;
    void Awake(){
        //初期化
        btnContact.SetBtnInit(OnBtnContact);
        btnRegulation.SetBtnInit(OnBtnRegulation);
        btnPassCode.SetBtnInit(OnBtnPassCode);
        btnNotification.SetBtnInit(OnBtnNotification );
        btnMovie.SetBtnInit(OnBtnPlayMovie );
        btnRepair.SetBtnInit(OnBtnRepair);

        // Code 203 puts the screen into a restricted mode: the tap goes to OnPushTitle instead of
        // the normal flow, and every menu button except contact is hidden. Contact is hidden too
        // when IsAccepting is false.
        if ( Cache.maintenance.mtd.Code != 203 )
        {
            // メンテなし
            btnTapNext.SetBtnInit(OnPushNextState);
        }
        else
        {
            //申請メンテ
            //申請メンテ中
            btnTapNext.SetBtnInit(OnPushTitle);

            btnNotification.SafeActive(false);
            btnRegulation.SafeActive(false);
            btnPassCode.SafeActive(false);
            btnMovie.SafeActive(false);
            btnRepair.SafeActive(false);

            // The bottom label only gets its text and is only shown in this mode.
            txtTitleBottom.SetLabel(Cache.maintenance.GetText(1008));
            txtTitleBottom.gameObject.SafeActive(true);

            if (!Cache.maintenance.mtd.IsAccepting)
            {
                //お問い合わせボタン消す
                btnContact.SafeActive(false);
            }
        }
    }

    // Update is called once per frame
    protected override void Update ()
    {

    }

    /// <summary>
    /// Chooses speakChara and fills titleCallVoiceList with that character's TITLE_CALL voices. It
    /// runs from AddPreloadResource, so the list is ready before AnimPlayTitleCall uses it. If no
    /// character is picked, the list keeps its earlier contents, which are empty at start.
    /// </summary>
    void SetSpeackChara()
    {
        if (TutorialManager.isTutorial)
        {
            speakChara = Cache.mst.GetCharaData(1);
        }
        else
        {
            List<MstCharaData> activeCharas = new List<MstCharaData>();
            if(Cache.mst.isAprilFool){
                //四月馬鹿の月宮王さんの音声
                foreach( int charaId in titleCallManagersIdList ){
                	activeCharas.Add( Cache.mst.GetCharaData(charaId) );
                }
            }else{
                //本番月宮タウンが解放されているアイドルの中からランダムでキャラ選択
                activeCharas = Cache.mst.GetTsukiutaChara();
            }
            // One candidate is chosen at random, and speakChara is null-checked below before its
            // voices are looked up.
            speakChara = SystemUtility.GetRandomValueFromArray(activeCharas);
        }
        if(speakChara != null){
            titleCallVoiceList = Cache.mst.GetVoiceListByTypeAll(speakChara.charaId, (int)AppDefine.VOICE_TYPE.TITLE_CALL);
        }
    }

    protected override void ViewActionPrep()
    {
        txtUserID.SetLabel(string.Format("ID:{0}",LoginManager.instance.userCode));
        appVersionText.SetLabel("ver."+ Syrobex.ApplicationSetting.Version);
        base.ViewActionPrep();
    }
    /// <summary>
    /// Queues the title images for the current art set, one live SE cue sheet for each index below
    /// liveSeCount, and the chosen speaker's voices. The scheduled set queues only background and
    /// logos, while the default set also queues the chara and SD images.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        MstTitleTermData termData = Cache.mst.GetTitleTermDataInSchedule();
        if (termData != null )
        {
            downloader.AddImage(termData.GetResorcePath("bg.png"), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(termData.GetResorcePath("logo.png"), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(termData.GetResorcePath("logo_white.png"), false, false, Cache.CACHE_TYPE.PANEL);
        }
        else
        {
            downloader.AddImage(DEFINE_FILE.TITLE.GetFilePath("bg.png"), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(DEFINE_FILE.TITLE.GetFilePath("logo.png"), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(DEFINE_FILE.TITLE.GetFilePath("logo_white.png"), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(DEFINE_FILE.TITLE.GetFilePath("chara.png"), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(DEFINE_FILE.TITLE.GetFilePath("sd.png"), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(DEFINE_FILE.TITLE.GetFilePath("sd_white.png"), false, false, Cache.CACHE_TYPE.PANEL);
        }
        for(int i=0;i<Cache.mst.liveSeCount;i++){
            string path = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, DEFINE_FILE.MUSIC.GetLiveSeFileName(i));
            downloader.AddAcb( path );
        }

        // Picking the speaker during preload lets its voice resource be queued in this same
        // download.
        SetSpeackChara();
        if(speakChara != null){
            downloader.AddVoiceResource(speakChara.charaId, 11, true, AppCriAtom.BIND_TYPE.TEMP);
        }
    }

    protected override void ViewActionWillApper()
    {
        MstTitleTermData termData = Cache.mst.GetTitleTermDataInSchedule();
        if (termData != null )
        {
            titleBg.LoadImageName(termData.GetResorcePath("bg.png"));
            titleLogo.LoadImageName(termData.GetResorcePath("logo.png"));
            titleLogoW.LoadImageName(termData.GetResorcePath("logo_white.png"));

            // Scheduled art has no chara or SD images, matching what AddPreloadResource queued, so
            // these views are hidden.
            titleChara .SafeActive(false);
            titleSD.SafeActive(false);
            titleSDWhite.SafeActive(false);
        }
        else
        {
            titleBg.LoadImageName(DEFINE_FILE.TITLE.GetFilePath("bg.png"));
            titleChara.LoadImageName(DEFINE_FILE.TITLE.GetFilePath("chara.png"));
            titleSD.LoadImageName(DEFINE_FILE.TITLE.GetFilePath("sd.png"));
            titleSDWhite.LoadImageName(DEFINE_FILE.TITLE.GetFilePath("sd_white.png"));
        
            titleLogo.LoadImageName(DEFINE_FILE.TITLE.GetFilePath("logo.png"));
            titleLogoW.LoadImageName(DEFINE_FILE.TITLE.GetFilePath("logo_white.png"));
        }

        base.ViewActionWillApper();
    }

    protected override void PlayBGM()
    {
        AppAudioManager.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.PAGE);
        // PlayBgm runs either way, and the fade-in is added only once the database download has
        // finished.
        if(Cache.isDbDownloadEnd){
            AppAudioManager.Instance.FadeInBgm(0.5f, null);
        }
    }

    //BGM追加再生
    public void AnimPlayBGM()
    {
    }

    //ボイス再生
    public void AnimPlayTitleCall()
    {
        // Restarts from the first voice each time the animation event fires.
        voiceIdx = 0;
        PlayTitleVoice();
    }

    /// <summary>
    /// Plays titleCallVoiceList[voiceIdx]. From its end callback it advances the index and
    /// schedules itself again after voiceIntervalTime. With three voices it plays indices 0, 1 and
    /// 2, then stops when voiceIdx reaches 3; a null or empty list plays nothing.
    /// </summary>
    void PlayTitleVoice()
    {
        if(titleCallVoiceList != null && titleCallVoiceList.Count > voiceIdx)
        {
            // Stops any voice still playing so the next one does not overlap it.
            AppAudioManager.Instance.StopVoice();
            AppAudioManager.PlayVoice(speakChara, titleCallVoiceList[voiceIdx], () => {
                voiceIdx++;
                AppSceneManager.Instance.CallbackWaitForSeconds(PlayTitleVoice, voiceIntervalTime);
            });
        }
    }

    //お問い合わせを開く
    void OnBtnContact()
    {
        // Every menu handler returns early once isPushedNext is set, so no page or modal opens
        // over the flow a tap has started.
        if (isPushedNext )
        {
            return;
        }
        AppDebug.Log("OnBtnContact","Develop");
        PageManager.AddOpen("CONTACT");
    }

    /// 利用規約を開く
    void OnBtnRegulation()
    {
        if (isPushedNext )
        {
           return;
        }
        AppDebug.Log("OnBtnRegulation","Develop");
        // isWebViewReguration chooses between an in-app web view with only a close button and the
        // REGULATION page.
        if ( Cache.mst.isWebViewReguration )
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/WebViewModal"), true, (ModalController _modal) => {
                WebViewModalController webModal = _modal as WebViewModalController;
                if ( webModal != null )
                {
                    webModal.SetData( "利用規約", "https://legal.publisher.example/terms/nejp", BTN_TYPE.CLOSE, null,
                                        new BtnOption( "閉じる", (int)BtnOption.BTNTAG.NEGATIVE, null ) );
                }
            } );
        }
        else
        {
            Syrobex.PageManager.AddOpen("REGULATION");
        }
    }

    /// 引継ぎコードを開く
    void OnBtnPassCode()
    {
        if (isPushedNext )
        {
           return;
        }
        AppDebug.Log("OnBtnPassCode","Develop");
        Syrobex.PageManager.AddOpen("PASS_CODE");
    }

    void OnBtnRepair()
    {
        if(isPushedNext){
            return;
        }
        AppDebug.Log("OnBtnRepair");

        // Falls back to a built-in message when text 4001 is missing or empty.
        string message = AppTextData.GetText(AppTextData.FLAGMENT_ID.OtherPage, 4001);
        if (string.IsNullOrEmpty(message))
        {
            message = "端末内部のデータをリセットして\n\nデータを取得し直します。\n\nよろしいですか？";
        }

        ModalMonoManager.OpenMessageModal("データ修復", message, BTN_TYPE.BOTH,
            new BtnOption("はい", (int)BtnOption.BTNTAG.POSITIVE, () =>
            {
                //リセット
                MusicBreakData.instance.Reset();
                Cache.ResetAppCache();
                AppMgrs.app.ResetLocalFile();
                FileManager.Instance.ResetFileManager();
                LoginManager.Reset();
                AppKvsManager.instance.CloseDB();
                ResourceDataPack.Reset();
                // The scene reload comes last, after the caches, local files, file manager, login
                // state and resource pack are reset and the database is closed, so Main starts
                // from that cleared state.
                AppSceneManager.LoadLevel("Main");
            }),
            new BtnOption( "いいえ", (int)BtnOption.BTNTAG.NEGATIVE),
            TextAnchor.MiddleCenter
        );
    }

    void OnBtnNotification()
    {
        if(isPushedNext ){
            return;
        }
        
        DisplayOption option = new DisplayOption( "Prefabs/Modal/Home/NotificationTopModal");
        ModalMonoManager.Open(option);
    }
    
    /// <summary>
    /// The movie player prefab loads once on the first tap and is reused after that. A second tap
    /// before the load finishes is ignored.
    /// </summary>
    void OnBtnPlayMovie()
    {
        if(isMovieLoading)
        {
            return;
        }
        if(insMoviePlayer == null)
        {
            isMovieLoading = true;
            PrefabBehaviour.Load("Prefabs/Common/Parts/MoviePlayer", transform, (MoviePlayer _view) =>
            {
                isMovieLoading = false;
                insMoviePlayer = _view;
                PlayMovie();
            }, Cache.CACHE_TYPE.PANEL);
        }
        else
        {
            PlayMovie();
        }
    }

    void PlayMovie()
    {
        if(insMoviePlayer != null)
        {
            if(mAnimator != null){
                // The animator's isActive flag stays off while the movie plays and is turned back
                // on in EndMovie.
                mAnimator.SetBool("isActive",false);
            }
            insMoviePlayer.ViewWillApper();
            insMoviePlayer.PlayMovie(DEFINE_FILE.MOVIE.TITLE_MOVIE_FILE, EndMovie);

            string eventName = "PlayedMovie";
            IDictionary<string, object> param = new Dictionary<string, object>();
            // Sends an analytics event named PlayedMovie, with an empty parameter set, each time
            // playback starts.
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, param);
        }
    }

    void EndMovie()
    {
        if(insMoviePlayer != null)
        {
            if(mAnimator != null){
                mAnimator.SetBool("isActive",true);
            }
            insMoviePlayer.ViewWillDisappear();
        }
    }
    
    //タップで次の画面へ
    public void OnPushNextState()
    {
        if(isPushedNext){
            return;
        }
        // Set before anything else so a second tap during the async chain is ignored. It is only
        // cleared again if the terms modal is cancelled.
        isPushedNext = true;
        gmoTapScreen.SafeActive(false);
        // At tutorial step 0 the terms modal comes first, and agreeing goes straight to the
        // purchase check without the voice-log upload. Other steps upload the stored voice logs
        // first.
        if(TutorialManager.tutorialStep == 0){
            //初回OP
            OpenRegurationModal( ()=>{
                CheckPurchaseLog();
            });
        }else{
            SendCharaVoiceLog();
        }
    }

    void OnPushTitle()
    {
        if(isPushedNext){
            return;
        }
         // While IsAccepting is false the tap does nothing, and isPushedNext stays clear.
         if ( !Cache.maintenance.mtd.IsAccepting )
            return;
        isPushedNext = true;
        gmoTapScreen.SafeActive(false);
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/TitleModal"), true, (ModalController _modal) => {
            // The flag is cleared as soon as the modal opens, and the modal's action brings the
            // tap prompt back.
            isPushedNext = false;
            TitleModalController titleModal = _modal as TitleModalController;
            titleModal.SetAction(()=>{
                gmoTapScreen.SafeActive(true);
            });
        });
    }

    /// 利用規約を表示する
    void OpenRegurationModal( System.Action endAction)
    {
        // Both branches offer agree and cancel. Agree runs endAction, and cancel clears
        // isPushedNext and shows the tap prompt so the player can tap again. The web view branch
        // shows the terms page, while the other loads a text file through TextAccess and shows it
        // in a message modal.
        if ( Cache.mst.isWebViewReguration )
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/WebViewModal"), true, (ModalController _modal) => {
                WebViewModalController webModal = _modal as WebViewModalController;
                if ( webModal != null )
                {
                    webModal.SetData( "利用規約", "https://legal.publisher.example/terms/nejp", BTN_TYPE.BOTH,
                        new BtnOption( AppTextData.GetText(AppTextData.FLAGMENT_ID.Common,9002) , (int)BtnOption.BTNTAG.POSITIVE, () =>
                        {
                            //同意する
                            if(endAction != null){
                                endAction();
                            }
                        }),
                        new BtnOption( "キャンセル" , (int)BtnOption.BTNTAG.NEGATIVE,()=>{
                            isPushedNext = false;
                            gmoTapScreen.SafeActive(true);
                        }) );
                }
            } );
        }
        else
        {
            TextAccess textAccess = new TextAccess("terms/terms_of_service.txt", (string text) => 
            {
                ModalMonoManager.OpenMessageModal(AppTextData.GetText(AppTextData.FLAGMENT_ID.Common,9001),text,BTN_TYPE.BOTH,
                    new BtnOption( AppTextData.GetText(AppTextData.FLAGMENT_ID.Common,9002) , (int)BtnOption.BTNTAG.POSITIVE, () =>
                    {
                        //同意する
                        if(endAction != null){
                            endAction();
                        }
                    }),
                    new BtnOption( "キャンセル" , (int)BtnOption.BTNTAG.NEGATIVE,()=>{
                        isPushedNext = false;
                        gmoTapScreen.SafeActive(true);
                    }),
                    TextAnchor.UpperLeft );
            }, null);
            // The text modal opens only from the load callback, once AccessSet has fetched the
            // file.
            AccessMonoManager.Instance.AccessSet(textAccess, Access.LOADER_TYPE.Normal);
        }
    }

    /// <summary>
    /// Uploads locally stored voice-play records, then continues to CheckPurchaseLog. With no
    /// records it skips the request and goes straight on.
    /// </summary>
    void SendCharaVoiceLog()
    {
        List<CharaVoicePlayData> charaLogList = AppKvsManager.local.GetCharaVoicePlayData();
        if(charaLogList.Count==0){
            CheckPurchaseLog();
            return;
        }
        IDictionary<object, object> param = new Dictionary<object, object>();
        List<IDictionary<object, object>> logList = new List<IDictionary<object, object>>();
        // Each record becomes one entry with type 1, the character id as value1, the voice id as
        // value2 and its time as log_datetime, all gathered under values.
        foreach( CharaVoicePlayData charaLog in charaLogList ){
            IDictionary<object, object> log = new Dictionary<object, object>();
            log.Add("type", 1 );
            log.Add("value1", charaLog.charaID);
            log.Add("value2", charaLog.voiceID);
            log.Add("log_datetime", charaLog.dateTime);
            logList.Add(log);
        }

        param.Add("values", logList);
        RequestApiAccess(WebAPI.LOG_FRONT_REGISTRATION, param, ResponseSuccessLogFrontRegistration);
    }
    
    private void ResponseSuccessLogFrontRegistration(ServerAccess access = null, AppData data = null)
    {
        // Stored records are cleared only in this success callback, after which the flow moves on
        // to the purchase check.
        AppKvsManager.local.RemoveCharaVoicePlayData();
        CheckPurchaseLog();
    }
    
    /// <summary>
    /// Resets purchase info, and if the stored purchase log is clean, initializes it and goes
    /// straight to GetAllUserData. Otherwise it darkens the screen and asks the player to confirm a
    /// log check. After confirmation it initializes purchase info and, once that completes, runs
    /// CheckPurchaseConsume with the same fader.
    /// </summary>
    void CheckPurchaseLog(){
        PurchaseManager.instance.ResetInfo();
        if(AppKvsManager.user.isCleanPurchaseLog){
            AppDebug.Log("Purchase is Clean");
            PurchaseManager.instance.InitPurchaseInfo();
            GetAllUserData();
        }else{
            AppDebug.Log("Purchase is Not Clean");
            FadeBase fader = PageManager.Instance.CreateFade(1,0);
            AppDebug.Log("Create.Fader");
            // The fader is null-checked here and in CheckPurchaseConsume, so the flow carries on
            // without a fade if none was created.
            if(fader != null){
                fader.SetParamator(0.2f,Color.black);
                fader.FadeOut();
            }
            ModalMonoManager.OpenMessageModal(string.Empty,"課金が正常に終了しませんでした。\nログの確認を行います。",BTN_TYPE.DONE,
                new BtnOption("はい",(int)BtnOption.BTNTAG.POSITIVE, ()=>{
                    PurchaseManager.instance.InitPurchaseInfo(()=>{
                        StartCoroutine(CheckPurchaseConsume(fader));
                    });
                }),
                null,
                TextAnchor.MiddleCenter
            );
        }
    }

    /// <summary>
    /// Waits five seconds, lifts the fade, then checks item consumption and continues to
    /// GetAllUserData from its callback.
    /// </summary>
    IEnumerator CheckPurchaseConsume(FadeBase fader=null){
        yield return new WaitForSeconds(5);
        if(fader != null){
            fader.FadeIn();
        }
        PurchaseManager.instance.CheckItemConsume(()=>{
            GetAllUserData();
        },true);
    }

    void GetAllUserData(){
        // Fades the BGM over one second, passing a tenth of the stored bgmVolume setting (a
        // setting of 8 gives 0.8), then plays a random tap voice of the chosen speaker.
        AppAudioManager.Instance.FadeOutBgm(1f, Cache.kvsOption.bgmVolume*0.1f);
        AppAudioManager.PlayRandomVoiceByType(speakChara, AppDefine.VOICE_TYPE.TITLE_CALL_TAP);

        // Asks the home data API for costume, card, friendship, avatar and user data in a single
        // request.
        IDictionary<object, object> param = new Dictionary<object, object>{
            {"costume", true },
            {"card", true },
            {"friendship", true },
            {"avatar", true },
            {"user", true }
        };
        RequestApiAccess(WebAPI.HOME_DATA_GET, param, (ServerAccess _access, AppData _data) => 
        {
            // Avatar data is applied only when the response's action block contains it, and the
            // download step starts either way.
            if(_data["action"].ContainsKey("avatar_data")){
                Cache.user.UpdateAvatarData(_data["action"]["avatar_data"]);
            }
            StartCoroutine(CheckResourceDownload());
        });
    }

    /// <summary>
    /// When the previous panel was not SPLASH_TOP, system data downloads in two waves. Each wave is
    /// polled frame by frame until its completion callback clears isLoading. The second wave's
    /// callback loads the motion, resident, tutorial and studio settings and all texts from the new
    /// data. Then the tutorial or title and gasha resources are queued, and that download's
    /// callback opens the next page.
    /// </summary>
    IEnumerator CheckResourceDownload(){

        // Arriving from SPLASH_TOP skips both system data waves.
        bool isLoadSetting = PageManager.Instance.GetBeforePanelName != "SPLASH_TOP";
        AppDebug.Log("isLoadSetting:"+isLoadSetting+":"+PageManager.Instance.GetBeforePanelName);
        ResourceDownLoad downloader;
        if(isLoadSetting){
            bool isLoading = true;
            downloader = new ResourceDownLoad((AccessKeeper _keeper) =>
            {
                isLoading = false;
            });
            downloader.isCantCancel = true;
            downloader.downloadMessage = "システムデータのダウンロードを行います";

            //マスターデータダウンロード
            downloader.AddResourceMaster(true, false);

            // The second wave is built only after this one has completed, so its
            // AddResourceMaster(false, true) runs after this AddResourceMaster(true, false).
            AccessMonoManager.Instance.AccessKeeperSet(downloader, Access.LOADER_TYPE.DownloadProgress);
            while(isLoading){
                yield return null;
            }

            isLoading = true;
            downloader = new ResourceDownLoad((AccessKeeper _keeper) =>
            {
                isLoading = false;

                //モーション設定読み込み
                MotionSetting.LoadInstance();

                //住人設定読み込み
                ResidentSetting.LoadInstance();

                //チュートリアルシナリオ設定読み込み
                SubTutorialSetting.LoadInstance();

                //スタジオモーション設定読み込み
                StudioMotionSetting.LoadInstance();

                AppTextData.LoadAllText();
            });
            downloader.downloadMessage = "システムデータのダウンロードを行います";
            downloader.isCantCancel = true;
            downloader.AddResourceMaster(false, true);
            downloader.AddAllBgm();
            downloader.AddAllSe();
            // One DB JSON entry is queued for each master table name.
            foreach(string tableName in MasterDataPack.GetTableNames()){
                downloader.AddDbJson(tableName);
            }
           
            AccessMonoManager.Instance.AccessKeeperSet(downloader, Access.LOADER_TYPE.DownloadProgress);
            while(isLoading){
                yield return null;
            }
            MasterDataPack.Reset();
        }

        downloader = new ResourceDownLoad((AccessKeeper _kepper)=>
        {
            OpenPage();
        });
        downloader.immidiateLocalFile = false;

        if(TutorialManager.isTutorial){
            downloader.AddTutorialResource(TutorialManager.tutorialSelectGasha);
        }else{
            // AddTitleResource is yielded on, so the gasha resources are queued and the download
            // starts only after it completes.
            yield return downloader.AddTitleResource();

            //ガシャのリソースをダウンロードする
            downloader.AddGashaResource();
        }

        AccessComponent ac = AccessMonoManager.Instance.AccessKeeperSet(downloader, Access.LOADER_TYPE.Download);
        // BGM fades back in only when the returned access uses the Download loader type.
        if(null != ac && ac.loaderType == Access.LOADER_TYPE.Download){
            AppAudioManager.Instance.FadeInBgm(0.5f,null);
        }
    }

    /// <summary>
    /// Last step of the tap flow: the login call's success opens the first panel chosen by
    /// TutorialManager.
    /// </summary>
    void OpenPage(){

        RequestApiAccess(WebAPI.HOME_LOGIN, null, (ServerAccess _access, AppData _data) => 
        {
            PageManager.NewOpen(TutorialManager.GetFirstPanelName());
        });
    }
}
