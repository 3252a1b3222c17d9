using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Syrobex;
using System;
using System.Security;


/// <summary>
/// メインシーンにアタッチされているシーンマネージャ
/// </summary>
public class MainScene : AppScene {

    string startPageName = "SPLASH_TOP";
    object[] startPageParams = null;
    bool isGotAdvIds = false;

    // AssetUnloader用シリアライズ(インスペクターから使用しないアセットをアンロードするため)
    [SerializeField]
    AssetUnloader assetUnloader;

    /// <summary>
    /// プリロードなどダウンロードの種類
    /// </summary>
    public override Access.LOADER_TYPE preLoadDownloadType {
        get {
            return Access.LOADER_TYPE.DownloadClearProgress;
        }
    }

    protected override void Awake()
    {
        Debug.logger.logEnabled = false;
		AppDebug.Log("Awake", "Develop");

        if (assetUnloader != null)
        {
            // 使用しないアセットをアンロード
            assetUnloader.UnloadAssets();
        }

        base.Awake();
        SettingFPS(FPS_TYPE.HIGH);
        PageManager pm = base.gameObject.GetComponent<PageManager>();
        if (null == pm) {
            pm = base.gameObject.AddComponent<PageManager>();
        }
        if (null != pm) {
            pm.Init(this.vlMain.camera, this.vlMain.canvas);
        }

        if (!string.IsNullOrEmpty(AppSceneManager.FirstPageName)) {
            this.startPageName = AppSceneManager.FirstPageName;
        }

        this.startPageParams = AppSceneManager.FirstPageParams;
        this.isGotAdvIds = false;
        AdvertisementManager.Init(delegate() {
            this.isGotAdvIds = true;
        });
    }

    IEnumerator Start() {
        while (!SyrobexSystem.IsInitialized) { yield return 0; }
        ContentsBehaviour<ModalMonoManager>.Instance.Init(this.vlModal.camera, this.vlModal.canvas, this.vlModal.canvasTransform);

        if (!FileManager.Instance.isReady)
        {
            AppDebug.Log("InitIE", "Develop");
            yield return StartCoroutine(FileManager.Instance.InitIE(SyrobexSystem.Instance));
        }

        //音関連のセッティング
        ContentsBehaviour<AppManager>.Instance.InitAudio();
        
        //シーン外で行われる通信をシーンに表示
        ContentsBehaviour<AccessMonoManager>.Instance.Init(this.vlModal.canvasTransform);

        InitTutorial();
        
        while (!isGotAdvIds) { yield return 0; }

        if (TutorialManager.isTutorial)
        {
            TutorialManager tm = TutorialManager.CreateInstance(SyrobexSystem.Instance.transform);
            if(tm != null)
                tm.Init(this.modalCamera, this.modalCanvas);
        }


        if (string.IsNullOrEmpty(AppManager.rebootStartPageName))
            PageManager.Open(startPageName, false, startPageParams);
        else
        {
             string pageName =  AppManager.rebootStartPageName;
             object data = AppManager.rebootParmator;
             AppManager.ResetRebootData();
             PageManager.Open(pageName, false, data);
        }

#if !LOADTEST
        CriAtomExLatencyEstimator.InitializeModule();

        while (CriAtomExLatencyEstimator.GetCurrentInfo().status == CriAtomExLatencyEstimator.Status.Processing)
        {
            yield return null;
        }

        if (CriAtomExLatencyEstimator.GetCurrentInfo().status == CriAtomExLatencyEstimator.Status.Done)
        {
            MusicOptionData.criLatency = (float)CriAtomExLatencyEstimator.GetCurrentInfo().estimated_latency / 1000.0f;
            AppDebug.Log("getCriLatency:" + MusicOptionData.criLatency + "(" + CriAtomExLatencyEstimator.GetCurrentInfo().estimated_latency + ")", "Develop");
        }
        CriAtomExLatencyEstimator.FinalizeModule();
#endif
    }

    /// <summary>
    /// Login開始
    /// </summary>
    void LoginStart()
    {
        LoginManager.instance.LoginStart(this.preLoadDownloadType
            , delegate () {
                this.RequestApiAccess(
                                @"tutorial/step/get",
                                null,
                                SuccessedGetTutorialStep,
                                Access.GiveupReboot,
                                null,
                                Access.LOADER_TYPE.DownloadProgress // かならずダウンロードアクセスとする
                                );
            }
        ,   delegate (bool _isBan) {
            if (_isBan)
            {
                AppManager.Reboot(string.Empty, null);
                return;
            }

            string targetPageName = AppManager.rebootStartPageName;
            object targetData = AppManager.rebootParmator;
            AppManager.ResetRebootData();
            if (!string.IsNullOrEmpty(targetPageName))
                PageManager.Open(targetPageName,false,targetData);
        }
        ,   false);
    }

    void SuccessedGetTutorialStep(ServerAccess access, AppData appData) 
    {
        ResourceDownLoad dlLoader = new ResourceDownLoad(delegate (AccessKeeper _keeper) {
            //常に最新のマスターをダウンロードさせる為に一断古いからのMD5を削除する
            ResourceDataPack.instance.DeleteMd5Value(); //キャッシュがしっかりするまで入れておく
            
            RequestApiAccess(
                "system/master/getTables",
                new Dictionary<object, object>(),
                SuccessedGetMasterData,
                Access.GiveupReboot,
                null,
                this.preLoadDownloadType
                );
        }
        );
        dlLoader.downloadMessage = "システムデータのダウンロードを行います";
        dlLoader.isCantCancel = true;
        dlLoader.AddResourceMaster(true, true);//再更新を踏みたくない
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dlLoader, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
    }

    /// <summary>
    /// マスターデータ
    /// </summary>
    /// <param name="access"></param>
    /// <param name="appData"></param>
    void SuccessedGetMasterData(ServerAccess access, AppData appData) {
        ResourceDownLoad masterDownloader = new ResourceDownLoad(EndDownload);

        foreach (AppData appData_ in appData["action"].getArray) {
            string targetFile = (string)appData_;
			MasterDataPack.AddTableName(targetFile);
            masterDownloader.AddDbJson(targetFile);
        }

        AppMgrs.access.AccessKeeperSet(masterDownloader, this.preLoadDownloadType, Access.LOADER_TYPE.DownloadProgress);
    }

    /// <summary>
    /// ダウンロード終了
    /// </summary>
    void EndDownload(AccessKeeper keeper) {
        StartCoroutine(IEStartAction());
    }

    IEnumerator IEStartAction() {
        yield return StartCoroutine(ResourcePreLoad(false));
        this.StartSceneAction();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad preDownloader) {
        preDownloader.AddTextFiles();
        preDownloader.AddSettingFiles();
    }

    /// <summary>
    /// シーン開始アクション
    /// </summary>
    protected void StartSceneAction() {
        SyrobexScriptableObject<MotionSetting>.LoadInstance();
        SyrobexScriptableObject<ResidentSetting>.LoadInstance();
        SyrobexScriptableObject<SubTutorialSetting>.LoadInstance();
        SyrobexScriptableObject<StudioMotionSetting>.LoadInstance();
        Cache.RemovePreLoadAssetBundle(Cache.ASSETBUNDLE_CACHE_TYPE.OTHER);

        //音に関する設定は同期
        ContentsBehaviour<GrowthBeatManager>.Instance.SetPermission(Cache.kvsOption.isPushOn);

        PageManager.Open(startPageName, false, startPageParams);
    }

    private void RequestGetAllData(bool card, bool friendship, bool avatar, bool user, System.Action<ServerAccess, AppData> callback = null) {
        if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess)
        { return; }

        var body = new Dictionary<object, object>
            {
                {"card", card},
                {"friendship", friendship},
                {"avatar", avatar},
                {"user", user}
            };

        this.RequestApiAccess("home/data/get", body, callback);
    }

    #region Override Method

    protected override void OnApplicationPause(bool pause)
    {
        base.OnApplicationPause(pause);

        if (pause) {
            //只のポーズ
        }
        //ポーズ開け
        else
        {
			if (LoginManager.isLogined && !PurchaseManager.isPurchasing && ! ModalMonoManager.IsExist ) {
				var mente = PageManager.GetCurrentPanel<MaintenancePanelController>();
				if( mente != null ) {}
				else
					RequestGetAllData( false, false, false, false ); // バックグラウンドから復帰した時に情報を更新
			}
        }
    }

    #endregion
}
