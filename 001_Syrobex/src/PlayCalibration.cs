/*
 * Starts the timing calibration play: it downloads the tuning sound bank and score, builds a stage
 * configuration from the default one, and launches the tuning game scene. Control passes through
 * callbacks in order. ExecCalibration queues the download, SuccessedGetCRIClip fetches the score
 * JSON, SuccessedGetTuningJson builds the configuration and starts the loading coroutine, and
 * ExecGame launches the game. The scene and panel names stored by ExecCalibration are read only in
 * ExecGame, so they must be set before the chain starts.
 */
using UnityEngine;
public class PlayCalibration : ContentsBehaviour
{
    public OtoStageConf stageConfDefault;
    private OtoStageConf.STAGE_TYPE nextStageType;
    private string nextSceneName;
    private string startPanelName;
    private string backPanelName;
    private AudioClip tuningClip;

    /// <summary>
    /// 調律開始
    /// </summary>
    /// <param name="nextSceneName">遷移先シーン名</param>
    /// <param name="startPanelName">調律スタート時のパネル名</param>
    /// <param name="backPanelName">調律終了時のパネル名</param>
    public void ExecCalibration(string nextSceneName, string startPanelName, string backPanelName, OtoStageConf.STAGE_TYPE nextStageType)
    {
        this.nextSceneName = nextSceneName;
        //ゲーム後のパネル指定
        this.nextStageType = nextStageType;
        this.startPanelName = startPanelName;
        this.backPanelName = backPanelName;

        // SuccessedGetCRIClip runs once the queued sound bank and score JSON have finished
        // loading.
        ResourceDownLoad resourceDownLoad = new ResourceDownLoad(SuccessedGetCRIClip);
        resourceDownLoad.AddAcb(string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, "plt_music_tuning"), AppCriAtom.BIND_TYPE.TEMP);
        resourceDownLoad.AddMusicJson("plt_music_json_tuning.json");
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(resourceDownLoad, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
    }

    /// <summary>
    /// 音楽CRILoad完了
    /// </summary>
    /// <param name="keeper">このキーの音楽</param>
    private void SuccessedGetCRIClip(AccessKeeper keeper)
    {
        //曲JSON取得
        JsonAccess access = new JsonAccess("plt_music_json_tuning.json",
                                            new System.Action<JsonAccess, OtoEventData.EventSequence>(SuccessedGetTuningJson),
                                            Access.ErrorModalTypeRetryCancel);

        // Reads the score JSON, passing the retry/cancel error modal type for failures.
        ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access);
    }

    private void SuccessedGetTuningJson(JsonAccess access, OtoEventData.EventSequence jsonDat)
    {
        OtoStageConf stageConf = InitStageConf();
        // The sheet name must match the sound bank queued in ExecCalibration.
        stageConf.criBgmSheetName = "plt_music_tuning";
        stageConf.ExpandedMusicalScore = jsonDat;
        // Shows the loading scene while the coroutine prepares the stage and then calls ExecGame
        // with it.
        AppSceneManager.LoadLevel("LoadingMusic", string.Empty, false);
        AppMgrs.scene.StartCoroutine(MusicInterfaceUtil.iSeUpdateExecGame(stageConf, ExecGame));
    }

    private OtoStageConf InitStageConf()
    {
        // Builds a new configuration from stageConfDefault, which must be assigned; the tuning
        // timeline is derived from the default's load timeline.
        OtoStageConf stageConf = ScriptableObject.CreateInstance<OtoStageConf>();
        AppDebug.Log(stageConfDefault.MusicalScore.Json, "Develop");
        stageConf.FillInDefaultValues(stageConfDefault);
        stageConf.TimeLineSub = OtoStageConf.MakeTuningTimeLine(stageConfDefault.LoadTimeLine);

        stageConf.maxItemCount = 0;              // ドロップアイテム無し

        stageConf.StageAttribute = new OtoAttribute(AppDefine.PARAM_ATTRIBUTE.RED);

        return stageConf;
    }

    private void ExecGame(OtoStageConf playConf)
    {
        AppDebug.Log("ExecGame", "Develop");
        //ローディングシーンを経由せずOtoGameをロードするため
        //メモリ解放に必要な置換を行う
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // The launcher is reset before the scene names are set, so these values apply to this
        // launch.
        OtoGameLauncher.ResetOtoGameLauncher();
        OtoGameLauncher.Instance.OtoGameSceneName = "OtoGame_Tuning";
        OtoGameLauncher.Instance.ConclusionSceneName = nextSceneName;

        //拡大図
        foreach (var t in playConf.TimeLineSub)
        {
            AppDebug.Log("ExpandedShape" + t.ExpandedShape, "Develop");
            // Builds curves from the raw shape for any timeline entry whose expanded shape has
            // none yet.
            if (t.ExpandedShape.curves == null)
            {
                AppDebug.Log("Make_Curve" + t.Shape, "Develop");
                t.ExpandedShape = OtoJsonContainer.ExtractTimelineShape(t.Shape);
                AppDebug.Log("ExpandedShape:Curve" + t.ExpandedShape.curves, "Develop");
            }
        }

        MusicInterface.Instance.stageType = playConf.StageType;
        //調律データ参照
        MusicInterface.Instance.SetTuningInfo(startPanelName, backPanelName, nextStageType);
        OtoGameLauncher.ERROR err = OtoGameLauncher.Instance.LaunchOtoGame(playConf);
        // A launch error is only logged; nothing retries or falls back.
        if (err != OtoGameLauncher.ERROR.NONE)
        {
            AppDebug.Log("err:" + err, "Develop");
        }
    }
}
