/*
 * Runs a rhythm run-game demo scene. It waits for the file system, login and a resource master
 * download, then loads the chosen live's BGM cue sheet and, once that finishes, its score JSON.
 * Only after both does it build the event list, BGM player, obstacle manager and character. Each
 * frame, Update reads the BGM clock from the audio player, feeds it to the obstacle manager, and
 * maps touches on the left and right screen halves to squat and jump. Three seconds after the
 * obstacles report finishing, it reloads the RunGame_Test scene. Successes and failures arrive
 * through the public Successed and Failed methods, which update counters and play sound effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ランゲームデモクラス
/// </summary>
public class RunGameSample : MonoBehaviour
{
    /// <summary>
    /// Static handle to the live instance. Awake assigns it and OnDestroy clears it, so it is null
    /// while no such object exists.
    /// </summary>
    public static RunGameSample instance { get; private set; }
    /// <summary>
    /// Master live id to play. InitSetting replaces it with RunGameTestTitle.playId when that is
    /// above zero, so 101 applies only when the scene starts without a selection.
    /// </summary>
    [SerializeField] private int liveId = 101;
    [SerializeField] private OtoStageConf defaultConf = null;
    [SerializeField] private RunGameSDChara sdChara = null;
    protected OtoAudioPlayer audioPlayer;
    /// <summary>
    /// BGM clock value from the last Update. It stays 0 until StartGame creates the audio player,
    /// and pre holds the previous frame's value.
    /// </summary>
    [SerializeField] private int now = 0;
    private int pre = 0;
    [SerializeField] private ObstacleManagerBase obstacleManager = null;
    [SerializeField] private ButtonComponent btnLeft;
    [SerializeField] private ButtonComponent btnRight;
    //譜面ファイル
    MstLiveData targetLive;
    OtoEventData.EventSequence expandedMusicalScore;
    OtoGameSe _gameSe;
    /// <summary>
    /// willFinish latches once the obstacles finish, and finishCheckTime records the real time of
    /// that moment for the 3 second delay in Update.
    /// </summary>
    bool willFinish = false;
    float finishCheckTime = 0f;
    [SerializeField] private float volume = 1f;

    [SerializeField]private Text txtSuccessCnt;
    [SerializeField]private Text txtFailedCnt;

    private int successCnt = 0;
    private int failedCnt = 0;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Runs as a coroutine so it can wait across frames. If files are ready and the user is logged
    /// in, it goes straight to InitSetting. Otherwise it waits for FileManager, starts a login if
    /// needed and waits for it, then downloads the resource master and waits for its callback
    /// before continuing.
    /// </summary>
    IEnumerator Start()
    {
        if (!FileManager.Instance.isReady || !LoginManager.isLogined)
        {
            while (!FileManager.Instance.isReady)
            {
                yield return null;
            }
            AppDebug.Log("Start2");

            if (!LoginManager.isLogined)
            {
                LoginManager.instance.LoginStart(Access.LOADER_TYPE.DownloadClearProgress, () => { }, _failed => { }, true);
            }
            AppDebug.Log("Start3");

            while (!LoginManager.isLogined)
                yield return null;

            bool isDLEnd = false;
            ResourceDownLoad dl = new ResourceDownLoad(_keeper =>
            {
                isDLEnd = true;
            });
            dl.AddResourceMaster();
            ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
            while (!isDLEnd)
                yield return null;
            // Waits one more frame after the download callback before InitSetting runs.
            yield return null;
        }
        InitSetting();
    }

    void InitSetting()
    {
        if (RunGameTestTitle.playId > 0)
        {
            liveId = RunGameTestTitle.playId;
        }

        // Looks up the master data for the selected id. The next line reads targetLive.music, so
        // the id must exist in the master data.
        targetLive = Cache.mst.GetLiveData(liveId);
        AppDebug.Log("PlayMusic=" + targetLive.music.musicName);

        GetCriFile(targetLive);
    }

    /// <summary>
    /// First of two chained downloads. The live BGM ACB path is built from the music's audio file
    /// name, and its completion callback starts GetJsonFile, so the score is fetched only after the
    /// audio.
    /// </summary>
    void GetCriFile(MstLiveData live)
    {
        MstLiveMusicData music = live.music;
        string acbFilePath = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, music.audioFileName);
        var access = new CriAcbAccess(acbFilePath, (_acc, _byte) =>
            {
                GetJsonFile(live);
            }
        );
        AppMgrs.access.AccessSet(access, Access.LOADER_TYPE.DownloadMusic);
    }

    void GetJsonFile(MstLiveData live)
    {
        string jsonFilePath = live.jsonFileName;
        // On completion the downloaded sequence is stored before StartGame runs, because StartGame
        // reads expandedMusicalScore.
        var access = new JsonAccess(jsonFilePath, (_access, _sequence) =>
            {
                //楽曲楽譜データの正式取得
                expandedMusicalScore = _sequence;
                StartGame();
            });
        AppMgrs.access.AccessSet(access, Access.LOADER_TYPE.DownloadMusic);
    }

    /// <summary>
    /// 処理開始
    /// </summary>
    void StartGame()
    {
        // Works on an instantiated copy of the serialized default configuration, with the loaded
        // score and this scene's volume applied.
        OtoStageConf conf = MusicInterfaceUtil.InstantiateStageConf(defaultConf);
        conf.ExpandedMusicalScore = expandedMusicalScore;
        conf.BgmVolume = volume;

        int preTimerCount = 10;
        int frequency = 48000;

        OtoEventList eventList = new OtoEventList(frequency, preTimerCount);
        _gameSe = new OtoGameSeCRI(conf);

        // Reads both the score sequence and the configuration's timing score into the same event
        // list. That list then supplies the initial tempo and drives the obstacle manager.
        eventList.ReadEventSequence(expandedMusicalScore, conf);
        eventList.ReadCommonEvent(conf.ExpandedTimingScore);

        audioPlayer = new OtoAudioPlayer();
        audioPlayer.InitMusicPlayer(targetLive.music.audioFileName, eventList.InitialTempo, 48000, null);
        audioPlayer.StartBgm(0d, 0f);

        // Volume goes into the stored option and the player here. Update applies it again when the
        // clock first moves past zero.
        Cache.kvsOption.musicVolume = volume;
        audioPlayer.volume = volume;

        obstacleManager.InitializeObjectManager(eventList, 6, 48000, 50, 20);
        sdChara.InitSDChara();
    }

    private void Update()
    {
        // Uses real time since startup, so the 3 second wait after finishing is unaffected by time
        // scale.
        if (willFinish && Time.realtimeSinceStartup >= finishCheckTime + 3f)
        {
            SceneManager.LoadScene("RunGame_Test");
        }

        if (null != audioPlayer)
        {
            pre = now;

            // バックグラウンドから復帰時に再生位置がズレる場合があるのでその矯正
            audioPlayer.UpdateCheckAdjustClock();

            now = audioPlayer.UpdateBgmClock();

            // True only on the frame the clock goes from zero or below to positive, for example
            // pre 0 and now 12, so the volume is set once when playback starts.
            if (pre <= 0 && now > 0)
            {
                audioPlayer.volume = volume;
            }
        }

        if (null != obstacleManager)
        {
            // The obstacle manager is driven by the BGM clock, not by frame time.
            obstacleManager.UpdateObject(now);

            if(!willFinish && obstacleManager.isFinished)
            {
                finishCheckTime = Time.realtimeSinceStartup;
                willFinish = true;
            }
        }

        sdChara.UpdateSDChara();

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);

            // Screen.width / 2 is integer division. On a 1080 pixel wide screen, x from 540 up
            // counts as right (jump) and below 540 as left (squat). Only the Began and Ended
            // phases act; Moved, Stationary and Canceled touches are ignored.
            bool right = t.position.x >= Screen.width / 2;

            if (t.phase == TouchPhase.Began)
            {
                if (right)
                    OnButtonRight();
                else
                    OnButtonLeft();
            }
            else if (t.phase == TouchPhase.Ended)
            {
                if (right)
                    OnReleaseRight();
                else
                    OnReleaseLeft();
            }
        }

    }

    /// <summary>
    /// Each press plays the GREAT sound when the game SE exists, then passes the press to the
    /// character. The sound is skipped until StartGame has created it.
    /// </summary>
    void OnButtonLeft()
    {
        if (null != _gameSe)
            _gameSe.PlaySe(OtoGameSe.SE_TYPE.GREAT, 1f);
        sdChara.OnButtonSquat();
    }

    void OnReleaseLeft()
    {
        sdChara.OnReleaseSquat();
    }

    void OnButtonRight()
    {
        if (null != _gameSe)
            _gameSe.PlaySe(OtoGameSe.SE_TYPE.GREAT, 1f);
        sdChara.OnButtonJump();
    }

    void OnReleaseRight()
    {
        sdChara.OnReleaseJump();
    }

    /// <summary>
    /// 成功通知
    /// </summary>
    public void Successed()
    {
        successCnt++;
        txtSuccessCnt.SetLabel(successCnt);
        // Success plays MARKER_POMP at half volume after the counter and label are updated.
        _gameSe.PlaySe(OtoGameSe.SE_TYPE.MARKER_POMP, 0.5f);
    }

    /// <summary>
    /// 失敗通知
    /// </summary>
    public void Failed()
    {
        failedCnt++;
        txtFailedCnt.SetLabel(failedCnt);
        // Failure goes through PlaySe, which plays at full volume.
        PlaySe(OtoGameSe.SE_TYPE.MISS);
    }

    /// <summary>
    /// SE再生
    /// </summary>
    public void PlaySe(OtoGameSe.SE_TYPE seType)
    {
        _gameSe.PlaySe(seType, 1f);
    }

    /// <summary>
    /// Tracks whether the audio player was paused through Pause. It only flips when the player
    /// allows pausing.
    /// </summary>
    bool isPause = false;

    /// <summary>
    /// バックグラウンド対応
    /// </summary>
    public void Pause()
    {
        // Toggles between Pause and Resume. If the player is missing or reports that pausing is
        // not possible, nothing changes, including isPause.
        if(null != audioPlayer && audioPlayer.IsEnablePause())
        {
            if(isPause)
            {
                audioPlayer.Resume();
            }
            else
            {
                audioPlayer.Pause();
            }
            isPause =! isPause;
        }
    }

    public IEnumerator OnApplicationPause(bool paused)
    {
        // Acts only on the move into pause, and only if not already paused. Returning with paused
        // false does not resume here, so resuming needs another Pause call.
        if (paused)
        {
            // アプリ一時停止処理
            if(!isPause)
            {
                Pause();
            }
        }

        yield return null;
    }
}
