/*
 * Boots the app for the run game test and lets the user pick a difficulty. Awake unloads assets
 * and sets up page handling. The Start coroutine waits for system and file initialization,
 * prepares audio, modals and the tutorial, starts the login check, measures CRI output latency,
 * and only then wires the four buttons. Login success chains a tutorial step request, a resource
 * master download, a master table request and a download of database JSON and sound ACB files,
 * ending in a preload and the loading of setting assets. Picking a button stores a live id in the
 * static playId and loads the RunGame scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syrobex;
using UnityEngine.SceneManagement;

public class RunGameTestTitle : AppScene {

    [SerializeField] private ButtonComponent btnEasy;
    [SerializeField] private ButtonComponent btnNormal;
    [SerializeField] private ButtonComponent btnHard;
    [SerializeField] private ButtonComponent btnExpert;

    /// <summary>
    /// Static so it survives the scene change. Play sets it and the next scene reads it, where 0
    /// means no selection.
    /// </summary>
    public static int playId = 0;

    [SerializeField] private AssetUnloader assetUnloader = null;
    public override Access.LOADER_TYPE preLoadDownloadType
    {
        get
        {
            return Access.LOADER_TYPE.DownloadClearProgress;
        }
    }

    protected override void Awake()
    {
        AppDebug.Log("Awake");

        // Assets are unloaded before base.Awake runs.
        if(assetUnloader != null)
        {
            assetUnloader.UnloadAssets();
        }
        base.Awake();

        SettingFPS(60);

        // Reuses an existing PageManager or adds one, so the component is present before Init
        // receives the main camera and canvas.
        Syrobex.PageManager pageManager = gameObject.GetComponent<Syrobex.PageManager>();
        if(null == pageManager)
        {
            pageManager = gameObject.AddComponent<Syrobex.PageManager>();
        }

        if(null != pageManager)
        {
            pageManager.Init(this.vlMain.camera, this.vlMain.canvas);
        }
    }

    IEnumerator Start()
    {
        while(!SyrobexSystem.IsInitialized)
        {
            yield return 0;
        }

        ContentsBehaviour<ModalMonoManager>.Instance.Init(this.vlModal.camera, this.vlModal.canvas, this.vlModal.canvasTransform);

        // Waits for FileManager initialization here only when it is not already ready.
        if (false == FileManager.Instance.isReady)
        {
            AppDebug.Log("InitIE");
            yield return StartCoroutine(FileManager.Instance.InitIE(Syrobex.SyrobexSystem.Instance));
        }

        AppDebug.Log("SoundInit");
        ContentsBehaviour<AppManager>.Instance.InitAudio();
        ContentsBehaviour<AccessMonoManager>.Instance.Init(this.vlModal.canvasTransform);
        InitTutorial();

        if (TutorialManager.isTutorial)
        {
            TutorialManager tutorialMgr = TutorialManager.CreateInstance(Syrobex.SyrobexSystem.Instance.transform);
            if (null != tutorialMgr)
            {
                tutorialMgr.Init(modalCamera, modalCanvas);
            }
        }

        // Hands LoginStart over as a callback; the latency measurement below continues after
        // CheckLogin returns.
        LoginManager.CheckLogin(LoginStart);

        // pingテスト
        CriAtomExLatencyEstimator.InitializeModule();
        // Polls each frame while the estimator is still processing.
        while(CriAtomExLatencyEstimator.GetCurrentInfo().status == CriAtomExLatencyEstimator.Status.Processing)
        {
            yield return null;
        }

        // Only a Done result is used. estimated_latency is divided by 1000, so 45 becomes 0.045 in
        // criLatency, and the module is then finalized. Any other status leaves criLatency as it
        // was.
        if (CriAtomExLatencyEstimator.GetCurrentInfo().status == CriAtomExLatencyEstimator.Status.Done)
        {
            MusicOptionData.criLatency = (float)CriAtomExLatencyEstimator.GetCurrentInfo().estimated_latency / 1000f;
            AppDebug.Log("getCriLatency:" + MusicOptionData.criLatency + "(" + CriAtomExLatencyEstimator.GetCurrentInfo().estimated_latency + ")");
            CriAtomExLatencyEstimator.FinalizeModule();
        }

        // Buttons are wired only after the latency step, each mapping to a fixed live id from 101
        // to 104.
        btnEasy.SetBtnInit(() => { Play(101); }, true);
        btnNormal.SetBtnInit(() => { Play(102); }, true);
        btnHard.SetBtnInit(() => { Play(103); }, true);
        btnExpert.SetBtnInit(() => { Play(104); }, true);
    }

	/// <summary>
    /// ログイン処理開始
    /// </summary>
    private void LoginStart()
    {
        // On success, requests the tutorial step, which starts the download chain. On failure,
        // reboots when banned; otherwise opens the page stored for reboot, if there is one.
        LoginManager.instance.LoginStart(
            preLoadDownloadType,
            delegate()
            {
                RequestApiAccess("tutorial/step/get", null, SuccessedGetTutorialStep, Access.GiveupReboot, null, Access.LOADER_TYPE.DownloadProgress);
            },
            _isBan =>
            {
                if (_isBan)
                {
                    AppManager.Reboot();
                    return;
                }
                // The page name is read before ResetRebootData clears the reboot data.
                string pageName = AppManager.rebootStartPageName;
                AppManager.ResetRebootData();
                if (string.IsNullOrEmpty(pageName) == false) PageManager.Open(pageName, false, pageName);
            }
            , isErrorThrough: false
        );
    }

	/// <summary>
    /// ゲーム開始用情報取得完了
    /// </summary>
    void SuccessedGetTutorialStep(ServerAccess access, AppData appData)
    {
        // After the resource master download, deletes the stored MD5 value and requests the master
        // table list. This download cannot be cancelled.
        ResourceDownLoad tutorialDL = new ResourceDownLoad(_keeper =>
        {
            ResourceDataPack.instance.DeleteMd5Value();
            RequestApiAccess("system/master/getTables", new Dictionary<object, object>(), SuccessedGetMasterData, Access.GiveupReboot, null, preLoadDownloadType);
        });
        tutorialDL.downloadMessage = "システムデータのダウンロードを行います";
        tutorialDL.isCantCancel = true;
        tutorialDL.AddResourceMaster();
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(tutorialDL, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
    }

	/// <summary>
    /// マスターDB取得
    /// </summary>
    void SuccessedGetMasterData(ServerAccess access, AppData appData)
    {
        ResourceDownLoad dl = new ResourceDownLoad(EndDownload);

        // Registers each table name from the action array with MasterDataPack and queues it as a
        // database JSON download, all in the one downloader whose completion calls EndDownload.
        foreach (AppData data in appData["action"].getArray)
        {
            string tableName = (string)data;
            MasterDataPack.AddTableName(tableName);
            dl.AddDbJson(tableName);
        }

        List<string> list;
        List<int> values;
        // Collects every integer constant of DEFINE_SE. Each maps to a sheet id whose ACB is
        // queued with three-digit padding, so sheet 7 becomes se/se_007.acb.
        SystemUtility.GetVariableList<int>(typeof(DEFINE_SE), out list, out values);

        foreach (int seid in values)
        {
            int sheetId = DEFINE_FILE.GetSeSheetId(seid);
            dl.AddAcb(string.Format("se/se_{0:D3}.acb", sheetId), AppCriAtom.BIND_TYPE.TEMP);
        }

        //テスト用
        {
            // Also adds the LiveMusic SE sheet, with bind type NONE rather than the TEMP used for
            // the SE sheets.
            string path = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, "LiveMusic");
            dl.AddAcb(path, AppCriAtom.BIND_TYPE.NONE);
        }

        AppMgrs.access.AccessKeeperSet(dl, this.preLoadDownloadType, Access.LOADER_TYPE.DownloadProgress);
    }

    /// <summary>
    /// リソースのダウンロードが終了したとき
    /// </summary>
    /// <param name="keeper"></param>
    void EndDownload(AccessKeeper keeper)
    {
        StartCoroutine(IEStartAction());
    }

    /// <summary>
    /// The preload runs to completion before StartSceneAction loads the setting assets.
    /// </summary>
    IEnumerator IEStartAction()
    {
        yield return StartCoroutine(this.ResourcePreLoad(false));
        StartSceneAction();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
    {
        // The preload set for this scene is the text and setting files.
        preDownloader.AddTextFiles();
        preDownloader.AddSettingFiles();
    }

    protected void StartSceneAction()
    {
        Syrobex.SyrobexScriptableObject<Syrobex.MotionSetting>.LoadInstance();
        Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>.LoadInstance();
        Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.LoadInstance();
        Syrobex.SyrobexScriptableObject<Syrobex.StudioMotionSetting>.LoadInstance();

        // リソースの解放
        // 使用しない事がチェックされて しまうので個別に消しておく パック/シーンを格納するインスタンスは使う場合があるので残しておく
        Cache.RemovePreLoadAssetBundle(Cache.ASSETBUNDLE_CACHE_TYPE.OTHER);

        ContentsBehaviour<GrowthBeatManager>.Instance.SetPermission(Cache.kvsOption.isPushOn);
    }

    void Play(int id)
    {
        // Sets playId before the load so that RunGameSample.InitSetting can read it.
        playId = id;
        SceneManager.LoadScene("RunGame");
    }
}
