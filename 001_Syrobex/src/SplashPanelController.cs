/*
 * Runs the splash screen's startup sequence: a tap on the screen starts login, and a successful
 * login leads through a tutorial-step request and the download of the master tables before the
 * title page opens. Each step is chained by callbacks. Login success leads to the tutorial-step
 * request, then the resource-master download, then the table names, then the bulk download, then
 * DownLoadResource. The download's start callback runs PlayMovie, which launches the Load
 * coroutine alongside it. Load and DownLoadResource meet through isFinishLoad: Load waits for that
 * flag before NextStep opens the title page. Any login or download failure shows a modal that
 * reboots the app.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Syrobex;

public class SplashPanelController : PanelController
{
    [SerializeField] GameObject gmoSplash;

    [SerializeField] GameObject gmoTapScreen;
    [SerializeField] ButtonComponent screenButton;

    [SerializeField, DisplayName("動画強制再生")] private bool playMovie = true;
    // スプラッシュ用に特化しているので<movieplayer>を汎用化する際には仕様を見直した方がいいかもしれません。
    private MoviePlayer insMoviePlayer;

    /// <summary>
    /// Set only at the end of DownLoadResource; Load polls it every frame, so the title page cannot
    /// open before the streaming files are copied and the bundles are preloaded.
    /// </summary>
    private bool isFinishLoad = false;
    /// <summary>
    /// Assigned only in MovieFitScreen; Load checks it for null, so it stays unused unless
    /// MovieFitScreen has run.
    /// </summary>
    private UGUIScreenScaler screenScaler;

    #region const
    private const int MAX_NEED_STORAGE_SIZE = 800;
    private const int MIN_NEED_STORAGE_SIZE = 10;
    #endregion

    /// <summary>
    /// The preload download for this panel reports the Movie loader type.
    /// </summary>
    public override Access.LOADER_TYPE preLoadDownloadType { get { return Access.LOADER_TYPE.Movie; } }

    /*==========================================================*/
    /*  MonoBehaviour																						*/
    /*==========================================================*/
    #region MonoBehaviour
    // Use this for initialization
    private void Awake()
    {
        // Binds the tap handler in Awake, so a tap can start login as soon as the panel exists.
        screenButton.SetBtnInit(OnPushNextState);
    }

    /// <summary>
    /// Overrides Update with an empty body and does not call the base, so no per-frame work runs
    /// for this panel.
    /// </summary>
    protected override void Update()
    {
    }

    protected override void OnDestroy()
    {
        // Releases the LoginManager action before the base teardown runs.
        LoginManager.instance.ReleaseAction();

        base.OnDestroy();
    }

    #endregion

    /*==========================================================*/
    /*  Func                                                    */
    /*==========================================================*/
    #region Func
    private void LoginStart()
    {
        // LoginSuccess and LoginError are passed as the outcomes of this login.
        LoginManager.instance.LoginStart(Access.LOADER_TYPE.DownloadClearProgress, LoginSuccess, LoginError, false);
    }

    private void LoginSuccess()
    {
        // Code 203 skips every download and goes straight to a title or reboot decision; any other
        // code continues into the tutorial-step request.
        if (Cache.maintenance.mtd.Code != 203)
        {
            RequestApiAccess(
                "tutorial/step/get",
                null,
                RequestSuccessTutorialStep,
                null,
                null,
                Access.LOADER_TYPE.DownloadProgress
            );
        }
        else
        {
            // With code 203, a new user has no data to show, so the user can only close the
            // message, which reboots the app.
            if (LoginManager.IsNewUser)
            {
                ModalMonoManager.OpenMessageModal(
                    string.Empty,
                    "ユーザーデータがありません",
                    BTN_TYPE.CLOSE,
                    null,
                    new BtnOption("閉じる", 1, () =>
                    {
                        AppManager.Reboot(string.Empty, null);
                    }));
            }
            else
            {
                Syrobex.PageManager.NewOpen("TITLE");
            }
        }
    }


    /// <summary>
    /// A server status of 500 takes priority over the ban flag. Otherwise a ban reboots the app,
    /// and any other failure still goes on to the title page.
    /// </summary>
    private void LoginError(bool isBan)
    {
        string errorMesage = string.Empty;
        // Only codes 101102 and 101401 get a text; any other code with status 500 shows the modal
        // with an empty message, which still reboots on close.
        if (Cache.maintenance.mtd.Status == 500)
        {
            if (Cache.maintenance.mtd.Code == 101102)
            {
                errorMesage = Cache.maintenance.GetText(1009);
            }
            if (Cache.maintenance.mtd.Code == 101401)
            {
                errorMesage = Cache.maintenance.GetText(1010);
            }

            ModalMonoManager.OpenMessageModal(
                    string.Empty,
                    errorMesage,
                    BTN_TYPE.CLOSE,
                    null,
                    new BtnOption("閉じる", 1, () =>
                    {
                        AppManager.Reboot(string.Empty, null);
                    }));
            return;
        }

        if (isBan)
        {
            AppManager.Reboot(string.Empty, null);
        }
        else
        {
            // お知らせからゲームトップに飛んだ時ログインしていないと恐怖のタイトル画面範囲外への収容がされてしまうので
            // 一端ログイン
            var startName = AppManager.rebootStartPageName;
            // The reboot page name and parameter are read into locals before ResetRebootData is
            // called. The stored page, if any, is opened first, and then the title page is opened
            // as a new page.
            var param = AppManager.rebootParmator;
            AppManager.ResetRebootData();
            if (!string.IsNullOrEmpty(startName))
            {
                Syrobex.PageManager.Open(startName, false, param);
            }

            Syrobex.PageManager.NewOpen("TITLE");
        }
    }

    /// <summary>
    /// The server response is not read here; the response only triggers the resource-master
    /// download, whose completion callback moves on to fetching the table names.
    /// </summary>
    private void RequestSuccessTutorialStep(ServerAccess access, AppData appData)
    {
        ResourceDownLoad download = new ResourceDownLoad(
            (AccessKeeper _keeper) =>
            {
                GetMasterTableNames();
            }
        );
        download.downloadMessage = "システムデータのダウンロードを行います";
        // The user cannot cancel this download, so the chain cannot stop between login and the
        // master tables.
        download.isCantCancel = true;
        download.AddResourceMaster(true, true);
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(download, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
    }

    // テーブル名を取得
    private void GetMasterTableNames()
    {
        // A tutorial user gets a fixed list of table names with no server call. Anyone else gets
        // the list from the getTables API, and both paths end in DownloadRequireFile.
        if (TutorialManager.isTutorial)
        {
            List<string> nameList = new List<string>
            {
                "m_define",
                "m_text",
                "m_tips",
                "m_title_term",
                "m_item",
                "m_item_effect",
                "m_achievement_beginner",
                "m_achievement_limited",
                "m_adv_chara_position",
                "m_avatar_item",
                "m_communication_item",
                "m_card",
                "m_card_awakening_costume",
                "ms_costume",
                "m_chara",
                "m_chara_friendship_default",
                "m_chara_group",
                "m_chara_group_member",
                "m_talent_sort_filter",
                "m_dormitory_rank",
                "m_event",
                "m_growth_board_panel_condition",
                "m_growth_board_panel_reward",
                "m_growth_panel_cost",
                "m_live",
                "m_live_bonus_group",
                "m_live_music",
                "m_live_resource",
                "m_live_spot",
                "m_live_spot_reward_box",
                "m_map_area",
                "m_map_spot",
                "m_map_spot_bonus_term",
                "m_purchase_product",
                "m_shop_item",
                "m_side_story",
                "m_side_story_adv",
                "m_side_story_adv_group",
                "m_side_story_partner_group",
                "m_side_story_dormitory",
                "m_user_rank",
                "ms_voice",
                "m_voice_friendship",
                "m_voice_mutter",
                "m_voice_schedule",
                "m_wish",
                "ms_achievement",
                "m_event",
                "m_event_sugoroku_lap",
                "m_event_sugoroku_map_object",
                "m_gacha",
                "m_gacha_pickup_card",
                "m_gacha_schedule",
                "m_login_bonus_stamp",
                "m_login_bonus_item"
            };
            DownloadRequireFile(nameList);
            return;
        }
        else
        {
            RequestApiAccess(
                "system/master/getTables",
                null,
                RequestSuccessMasterGetTables,
                null,
                null,
                Access.LOADER_TYPE.DownloadClearProgress
            );
        }
    }

    // テーブル名を取得成功
    // ダウンロードリソースリストにダウンロードファイルの追加
    private void RequestSuccessMasterGetTables(ServerAccess access, AppData appData)
    {
        List<string> tableNames = new List<string>();
        // Each element of the response's "action" array is cast to a string table name, in the
        // order the server returned them.
        foreach (AppData item in appData["action"].getArray)
        {
            tableNames.Add((string)item);
        }
        DownloadRequireFile(tableNames);
    }

    /// <summary>
    /// Registers every table name with MasterDataPack and queues it as a DB JSON download, along
    /// with two loading images, the text, setting, BGM and SE files. The finish callback continues
    /// in DownLoadResource.
    /// </summary>
    private void DownloadRequireFile(List<string> tableNames)
    {
        ResourceDownLoad resource = new ResourceDownLoad(FinishDownloadMasterTables);
        // When the download starts, PlayMovie runs, which starts the Load coroutine while the
        // download continues.
        resource.SetDLStartCallback(PlayMovie);
        // On any download error, the close button resets the stored master version and the local
        // "master" path before rebooting, so the next start downloads the masters again.
        resource.SetErrorCallback(
            (Access _access) =>
            {
                string title = AppTextData.GetText("Common", 10100);
                if (string.IsNullOrEmpty(title))
                {
                    title = "システムエラー";
                }
                string message = "システムエラーが発生しました。再起動します。";
                ModalMonoManager.OpenMessageModal(
                   title,
                   message,
                   BTN_TYPE.CLOSE,
                   null,
                   new BtnOption("閉じる", 1, () =>
                   {
                       // マスタ保管をリセット
                       ResourceDataPack.instance.ResetMasterVersion();
                       AppMgrs.app.ResetLocalTargetPath("master");
                       AppManager.Reboot(string.Empty, null);
                   }));
            }
        );

        foreach (string name in tableNames)
        {
            MasterDataPack.AddTableName(name);
            resource.AddDbJson(name);
        }
        // The loading image name format is filled with 1 and then 2, giving two images cached at
        // PANEL level.
        resource.AddImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.LOADING], 1), true, true, Cache.CACHE_TYPE.PANEL);
        resource.AddImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.LOADING], 2), true, true, Cache.CACHE_TYPE.PANEL);
        resource.AddTextFiles();
        resource.AddSettingFiles();
        resource.AddAllBgm();
        resource.AddAllSe();

        // The download runs under the Movie loader type, with auto retry turned on. Load turns
        // retry off for the Movie loader once the movie has finished.
        var accessComporent = ContentsBehaviour<AccessMonoManager>.Instance.
                    AccessKeeperSet(
                        resource,
                        Access.LOADER_TYPE.Movie,
                        Access.LOADER_TYPE.DownloadProgress);
        if (null != accessComporent)
        {
            accessComporent.isAutoRetry = true;
        }
    }

    // acbdファイルを全て展開する
    private IEnumerator TransfarStreamingAssets()
    {
        // With no configured paths there is nothing to copy, and DeleteMd5Value is not called
        // either.
        if (StreamingAssetsSetting.FILE_PATHS.Length == 0)
        {
            yield break;
        }

        if (!FileManager.Instance.isChecedStreamingFile)
        {
            // Copying happens only if the files were not checked yet and at least one configured
            // path is missing on disk. Otherwise the code skips to DeleteMd5Value.
            if (Array.Exists(StreamingAssetsSetting.FILE_PATHS, p => !File.Exists(p)))
            {
                ModalMonoManager.Open(DEFINE_PREFAB.LOADER[Access.LOADER_TYPE.Transfar],
                    false, (modal) =>
                    {
                        var loader = modal as TransfarLoaderView;
                        // The copy coroutine starts only after the Transfar loader modal has
                        // opened, and it reports progress through that loader view.
                        StartCoroutine(FileManager.Instance.CopyStreamingFile(ContentsBehaviour<AppManager>.Instance, loader));
                    });
                // Waits for the copy to set the checked flag, then removes unused directories. It
                // returns early on this path, so DeleteMd5Value does not run.
                yield return new WaitUntil(() => FileManager.Instance.isChecedStreamingFile);
                FileManager.Instance.RemoveUnuseDirectory();
                yield break;
            }
        }
        ResourceDataPack.instance.DeleteMd5Value();
    }

    private void FinishDownloadMasterTables(AccessKeeper keeper)
    {
        // Runs as a coroutine because the streaming copy and the preload inside DownLoadResource
        // take several frames.
        StartCoroutine(DownLoadResource());
    }
    /*==========================================================*/
    /*  Callback                                                */
    /*==========================================================*/
    #region Callback

    public void OnPushNextState()
    {
        // Disables the button and hides the tap prompt first, so repeated taps cannot start login
        // more than once.
        screenButton.Disable();
        gmoTapScreen.SafeActive(false);

        // 初回読み込み時にログインを挿入する
        LoginManager.CheckLogin(() =>
        {
            LoginStart();
        });
    }

    public IEnumerator DownLoadResource()
    {
        // The order matters: the streaming asset copy must finish before the bundle preload
        // starts, and isFinishLoad is set only after both are done.
        yield return StartCoroutine(TransfarStreamingAssets());
        // 必要なバンドルの確認（起動時に必要な物をprecachepackに追加する）
        yield return StartCoroutine(ResourcePreLoad(false));

        // ダウンロード完了
        isFinishLoad = true;
    }

    private void PlayMovie()
    {
        // The movie plays only during the tutorial. The MoviePlayer prefab is loaded once under
        // this panel's transform and is reused on later calls.
        if (TutorialManager.isTutorial)
        {
            if (insMoviePlayer == null)
            {
                PrefabBehaviour.Load<MoviePlayer>(
                    "Prefabs/Common/Parts/MoviePlayer",
                    transform,
                    _view =>
                    {
                        insMoviePlayer = _view;
                        // Puts the player on this panel's layer so it renders with the panel.
                        insMoviePlayer.gameObject.SetLayer(gameObject.layer);
                        PlayMovieCore();
                    }
                    );
            }
            else
            {
                PlayMovieCore();
            }
        }
        // Load starts whether or not a movie is played; outside the tutorial, insMoviePlayer stays
        // null and Load does not wait.
        StartCoroutine(Load());
    }

    void PlayMovieCore()
    {
        if (insMoviePlayer != null)
        {
            insMoviePlayer.ViewWillApper();
            // EndMovie is the completion callback; it calls ViewWillDisappear on the player.
            insMoviePlayer.PlayMovie(DEFINE_FILE.MOVIE.TITLE_MOVIE_FILE, EndMovie, true, MoviePlayer.CanvasType.MAIN_CANVAS);
        }
    }

    private void EndMovie()
    {
        if (insMoviePlayer != null)
        {
            insMoviePlayer.ViewWillDisappear();
        }
    }

    private IEnumerator Load()
    {
        // Hides the splash image and re-enables the screen scaler, which MovieFitScreen had turned
        // off, before waiting for the movie.
        gmoSplash.SafeActive(false);
        if (null != screenScaler)
        {
            screenScaler.Init();
            screenScaler.enabled = true;
        }
        if (insMoviePlayer != null)
        {
            // Polls once per frame until the movie stops playing.
            while (insMoviePlayer.isPlaying)
            {
                yield return null;
            }
        }

        var movieaccess = ContentsBehaviour<AccessMonoManager>.Instance.GetAccessComponent(Access.LOADER_TYPE.Movie);
        if (null != movieaccess)
        {
            movieaccess.isAutoRetry = false;
        }

        ChatFade fader = null;
        // The fade and the loader switch happen only if the download is still running. If it
        // finished during the movie, Load goes straight on to NextStep.
        if (!isFinishLoad)
        {
            fader = ContentsBehaviour<Syrobex.PageManager>.Instance.CreateFade(4, 0, null) as ChatFade;
            if (fader != null)
            {
                fader.SetMaxImageCount(TutorialManager.isTutorial ? 1 : 5);  // チュートリアル中は「ロード中」のみ表示、それ以外の時は「5種類の表示」
                fader.FadeOut();
            }
            // Moves the ongoing access from the Movie loader to the DownloadClearProgress loader
            // for the rest of the wait.
            ContentsBehaviour<AccessMonoManager>.Instance.ChangeLoader(Access.LOADER_TYPE.Movie, Access.LOADER_TYPE.DownloadClearProgress);
        }

        while (!isFinishLoad)
        {
            yield return null;
        }

        // The fade is closed only if one was created, after isFinishLoad is set.
        if (fader != null)
        {
            fader.FadeIn();
        }

        NextStep();
    }

    private void NextStep()
    {
        // Resets MasterDataPack before loading the settings, texts and push permission, then opens
        // the title page.
        MasterDataPack.Reset();

        SyrobexScriptableObject<MotionSetting>.LoadInstance();
        SyrobexScriptableObject<ResidentSetting>.LoadInstance();
        SyrobexScriptableObject<SubTutorialSetting>.LoadInstance();
        SyrobexScriptableObject<StudioMotionSetting>.LoadInstance();

        AppTextData.LoadAllText();
        // The push permission comes from the stored push option.
        ContentsBehaviour<GrowthBeatManager>.Instance.SetPermission(Cache.kvsOption.isPushOn);

        Syrobex.PageManager.Open("TITLE");
    }

    // 動画を画面にあわせる
    private void MovieFitScreen()
    {
        AppScene scene = AppSceneManager.CurrentScene<AppScene>();
        if (null != scene.mainCanvas)
        {
            screenScaler = scene.mainCanvas.GetComponent<UGUIScreenScaler>();
            if (null != screenScaler)
            {
                // Works from a base size of 1138x640, an aspect ratio of about 1.778. On a wider
                // screen the width is stretched; for example, 2436x1125 gives about 2.165, so the
                // width becomes 1138 × 2.165 / 1.778, about 1386. Narrower or equal screens keep
                // 1138.
                Vector2 originSize = new Vector2(1138.0f, 640.0f);
                float scaleY = (float)Screen.width / (float)Screen.height;
                float movieScaleY = originSize.x / originSize.y;
                if (scaleY > movieScaleY)
                {
                    originSize.x *= (scaleY / movieScaleY);
                }
                // A match value of 0 means the canvas scales by width alone. The scaler is then
                // disabled until Load calls Init and enables it again.
                screenScaler.Setting(CanvasScaler.ScaleMode.ScaleWithScreenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 0.0f, originSize);
                screenScaler.enabled = false;
            }
        }
    }
    #endregion
    #endregion
}
