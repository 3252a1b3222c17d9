/*
 * Runs a board-game-style event page. It holds the map, dice, piece, jacket, mission and progress
 * views, and passes the live and music-info buttons to a panel found lazily through the page
 * manager. CreateEventMap loads the map prefab asynchronously and fits it to the main canvas;
 * LoadMap and the jacket callback then work through that map. Normal and carnival difficulties are
 * remembered separately, and the animator bool "isCarnival" decides which one AnimSwitchedLiveMode
 * pushes to the live group display. Showing or hiding music info sets a busy flag that
 * animation-event callbacks clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SugorokuPageController : LivePageController
{
    [SerializeField, DisplayName("マップ")]
    SugorokuMapView _map;

    [SerializeField, DisplayName("サイコロ")]
    DiceViewController _dice;

    [SerializeField, DisplayName("駒")]
    SugorokuPieceView _piece;

    [SerializeField, DisplayName("ジャケット画像")]
    GameImageView jacketImage;

    [SerializeField, DisplayName("表示切り替え対象")]
    List<GameObject> dispChangeList;

    [SerializeField]
    LiveGroupDisplayController liveGroupDisplayer;

    [SerializeField, DisplayName("Live")]
    GameObject gmoLive;

    [SerializeField, DisplayName("Liveボタン")]
    ButtonComponent liveButton;

    [SerializeField, DisplayName("楽曲情報ボタン")]
    ButtonComponent musicInfoButton;

    [SerializeField, DisplayName("ミッション")]
    GameObject gmoMission;

    [SerializeField, DisplayName("ミッション文言")]
    Text missionText;

    [SerializeField, DisplayName("カーニバル切り替えボタン")]
    ButtonComponent switchCarnivalButton;

    [SerializeField, DisplayName("進行情報ルート")]
    GameObject gmoUserEventInfo;

    [SerializeField, DisplayName("x週目")]
    Text lapCountText;

    [SerializeField, DisplayName("ゴールまであと")]
    Text remainCountText;

    [SerializeField, DisplayName("イベントポイントアイコン")]
    GameImageView eventPointIconImage;

    [SerializeField, DisplayName("イベントポイントラベル")]
    Text eventPointText;

    [SerializeField]
    Canvas canvasJacket;

    [SerializeField]
    Canvas canvasMusicInfo;

    /// <summary>
    /// True from ShowMusicInfo or HideMusicInfo until the matching animation-finished callback
    /// runs; callers poll it through CheckMusicInfoState.
    /// </summary>
    bool isMusicInfoProcess = false;

    SugorokuPanelController _panel;

    /// <summary>
    /// Both placeholders receive the event id, so event 12 gives "Event/12/Map12".
    /// </summary>
    const string MAP_PREFAB_PATH = "Event/{0}/Map{1}";

    /// <summary>
    /// Last chosen difficulty for each mode, restored when the mode toggles; they start at EXPERT
    /// and C_EXPERT.
    /// </summary>
    AppDefine.LIVE_DIFFICULTY normalDifficulty = AppDefine.LIVE_DIFFICULTY.EXPERT;
    AppDefine.LIVE_DIFFICULTY carnivalDifficulty = AppDefine.LIVE_DIFFICULTY.C_EXPERT;

    /// <summary>
    /// Caller callback stored by InitLiveGroupDisplayController and run by OnDifficultySelect after
    /// the per-mode difficulty is updated.
    /// </summary>
    Action<UserLiveData> changeDiffAction;

    #region property
    public SugorokuMapView map
    {
        get { return _map; }
    }

    public DiceViewController dice
    {
        get { return _dice; }
    }

    public SugorokuPieceView piece
    {
        get { return _piece; }
    }

    SugorokuPanelController panel
    {
        get
        {
            // If the page manager returns null, nothing is cached and the lookup repeats on the
            // next access.
            if (null == _panel)
            {
                _panel = Syrobex.PageManager.GetCurrentPanel<SugorokuPanelController>();
            }
            return _panel;
        }
    }
    #endregion

    #region CLASS_METHODS
    /// <summary>
    /// Drops the view references, and if ViewErrorApper flagged an error, forces the home top page
    /// open as the page goes away.
    /// </summary>
    protected override void OnDestroy()
    {
        _map = null;
        _dice = null;
        _piece = null;

        if (isError)
        {
            Syrobex.PageManager.ForceOpen("HOME_TOP", true);
        }
    }
    #endregion // CLASS_METHODS

    #region VIEW_LIFE_CYCLE
    /// <summary>
    /// Sets up the piece and the three buttons and starts the asynchronous dice load before the
    /// base preparation runs.
    /// </summary>
    protected override void ViewActionPrep()
    {
        _piece.Init();

        // ボタン初期化
        liveButton.SetBtnInit(OnButtonLive);
        musicInfoButton.SetBtnInit(OnMusicInfoButton);
        switchCarnivalButton.SetBtnInit(OnSwitchCarnivalMode);

        CreateDice();

        base.ViewActionPrep();
    }

    public void CreateEventMap(MstEventData data, Action endAction = null)
    {
        // The map is created only once; with null data or an existing map, endAction runs at once
        // and synchronously.
        if (null != data && null == _map)
        {
            string mapPath = string.Format(MAP_PREFAB_PATH, data.eventId, data.eventId);
            string bundle = data.assetBundleFileName;

            // The bundle is registered under the same path, with the EVENT cache type, before the
            // load call that uses that path.
            AppUtility.RegistAssetBunlde(mapPath, bundle, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT);

            PrefabBehaviour.Load<SugorokuMapView>(mapPath, cacheTransform, (obj) =>
            {
                _map = obj;

                var scene = AppSceneManager.CurrentScene<AppScene>();
                // Centers anchors and pivot at 0.5 and sizes the map to the main canvas; if any of
                // these objects is missing, the prefab's own layout is kept.
                if (obj.rectTransform != null && scene != null && scene.mainCanvas != null)
                {
                    var rect = scene.mainCanvas.transform as RectTransform;
                    var refPos = Vector2.one * 0.5f;
                    obj.rectTransform.anchorMax = refPos;
                    obj.rectTransform.anchorMin = refPos;
                    obj.rectTransform.pivot = refPos;
                    obj.rectTransform.sizeDelta = rect.sizeDelta;
                }

                // endAction runs only after _map is assigned and told to appear, so a callback can
                // rely on the map.
                _map.ViewWillApper();

                AppDebug.Log("End.CreateEventMap", "Develop");

                if (null != endAction)
                {
                    endAction();
                }

            }, cacheType: Cache.CACHE_TYPE.PANEL);
        }
        else
        {
            if (null != endAction)
            {
                endAction();
            }
        }
    }

    /// <summary>
    /// Turns back on the music-info raycast that OnButtonLive switched off, shows the live and spot
    /// info, and faces the piece right.
    /// </summary>
    public void InitSetting()
    {
        if (null != musicInfoButton)
        {
            musicInfoButton.SetRaycastTarget(true);
        }

        DispChangeLiveInfo(true);
        DispChangeSpotInfo(true);

        if (null != _piece)
        {
            _piece.TurnRight();
        }
    }

    /// <summary>
    /// Liveオブジェクトの表示状態切り替え
    /// </summary>
    /// <param name="isActive">true:表示 false:非表示</param>
    public void ActiveLiveObject(bool isActive)
    {
        gmoLive.SafeActive(isActive);
    }

    public void InitLiveGroupDisplayController(MstLiveMusicData musicData, List<UserLiveData> useLiveList, Action<UserLiveData> selectAction = null, AppDefine.LIVE_DIFFICULTY firstDifficulty = AppDefine.LIVE_DIFFICULTY.EASY)
    {
        changeDiffAction = selectAction;

        bool normalLive = false;
        bool carnivalLive = false;
        // An empty list leaves both flags false, which hides the mode toggle and leaves
        // firstDifficulty unchanged.
        foreach (var l in useLiveList)
        {
            if (l.mstLive.isCarnivalMode)
            {
                carnivalLive = true;
            }
            else
            {
                normalLive = true;
            }
        }

        // The toggle shows only when both normal and carnival charts exist.
        switchCarnivalButton.SafeActive(normalLive && carnivalLive);

        AppDebug.Log("InitLiveGroupDisplay:" + firstDifficulty, "Develop");
        // When only normal charts exist, a special difficulty falls back to EXPERT; when only
        // special charts exist, a normal one falls back to C_HARD. This relies on every special
        // difficulty ranking at or above C_HARD, the lowest of them in the enum.
        if (normalLive && !carnivalLive)
        {
            if (firstDifficulty >= AppDefine.LIVE_DIFFICULTY.C_HARD)
            {
                firstDifficulty = AppDefine.LIVE_DIFFICULTY.EXPERT;
            }
        }
        else if(!normalLive && carnivalLive)
        {
            if (firstDifficulty < AppDefine.LIVE_DIFFICULTY.C_HARD)
            {
                firstDifficulty = AppDefine.LIVE_DIFFICULTY.C_HARD;
            }
        }
        AppDebug.Log("InitLiveGroupDisplay->:" + firstDifficulty, "Develop");

        // Example: only carnival charts with the default EASY gives C_HARD above, which is stored
        // in carnivalDifficulty and switches the animator to carnival.
        if (firstDifficulty == AppDefine.LIVE_DIFFICULTY.C_EXPERT || firstDifficulty == AppDefine.LIVE_DIFFICULTY.C_HARD)
        {
            carnivalDifficulty = firstDifficulty;
            SwitchCarnivalMode(true);
        }
        else
        {
            normalDifficulty = firstDifficulty;
            SwitchCarnivalMode(false);
        }

        // The display calls OnDifficultySelect rather than selectAction directly, so the per-mode
        // memory is updated before the caller hears of the choice.
        liveGroupDisplayer.InitLiveGroupDataView(musicData, useLiveList, OnDifficultySelect, firstDifficulty);
    }

    void OnDifficultySelect(UserLiveData ulive)
    {
        var data = ulive.mstLive;
        if (data.isCarnivalMode)
        {
            carnivalDifficulty = data.difficulty;
        }
        else
        {
            normalDifficulty = data.difficulty;
        }

        if (null != changeDiffAction)
        {
            changeDiffAction(ulive);
        }
    }

    #region LIVEMODEBUTTON
    void OnSwitchCarnivalMode()
    {
        // The animator parameter is the only record of which mode is showing, so toggling reads it
        // back rather than keeping a field.
        var isCarnival = livePageAnimator.GetBool("isCarnival");
        SwitchCarnivalMode(!isCarnival);
    }
    void SwitchCarnivalMode(bool isCarnival)
    {
        // Only sets the parameter; the display's difficulty changes later, when
        // AnimSwitchedLiveMode is called.
        livePageAnimator.SetBool("isCarnival", isCarnival);
    }

    public void AnimSwitchedLiveMode()
    {
        var isCarnival = livePageAnimator.GetBool("isCarnival");
        // Example: with normal EXPERT and carnival C_HARD remembered, switching to carnival sets
        // the display to C_HARD.
        liveGroupDisplayer.SetDifficulty(isCarnival ? carnivalDifficulty : normalDifficulty);
    }
    #endregion //LIVEMODEBUTTON

    void OnButtonLive()
    {
        // Makes the music-info button ignore raycasts once a live is started; InitSetting turns it
        // back on.
        if (null != musicInfoButton)
        {
            musicInfoButton.SetRaycastTarget(false);
        }

        panel.OnButtonLive();
    }

    void OnMusicInfoButton()
    {
        panel.OnMusicInfoButton();
    }
    public bool CheckMusicInfoState()
    {
        return isMusicInfoProcess;
    }

    public void ShowMusicInfo()
    {
        // The clear cover goes on, and both canvases override sorting so the jacket and music info
        // draw above it during the animation.
        panel.ActiveClearCover(true);

        isMusicInfoProcess = true;
        canvasJacket.overrideSorting = true;
        canvasMusicInfo.overrideSorting = true;
        livePageAnimator.SetTrigger("MusicInfoShowTrigger");
    }
    /// <summary>
    /// 楽曲情報の表示アニメーションの再生が終了した時にプログラム用コールバック
    /// Animationのイベントから呼んでもらうように仕込んでいる
    /// </summary>
    void AnimationShowMusicInfoFinished()
    {
        isMusicInfoProcess = false;
    }

    public void HideMusicInfo()
    {
        // The cover and sorting overrides stay in place until AnimationHideMusicInfoFinished runs
        // at the end of the hide animation.
        isMusicInfoProcess = true;
        livePageAnimator.SetTrigger("MusicInfoHideTrigger");
    }

    /// <summary>
    /// 楽曲情報の非表示アニメーションの再生が終了した時にプログラム用コールバック
    /// Animationのイベントから呼んでもらうように仕込んでいる
    /// </summary>
    void AnimationHideMusicInfoFinished()
    {
        panel.ActiveClearCover(false);

        isMusicInfoProcess = false;
        canvasJacket.overrideSorting = false;
        canvasMusicInfo.overrideSorting = false;
    }

    protected override void ViewActionWillDisappear()
    {
        // _dice stays null until its asynchronous load completes, so it may not exist yet here.
        if (null != _dice)
        {
            _dice.ViewWillDestroy(null);
        }

        if (null != playBgm)
        {
            playBgm.StopMusic();
        }

        base.ViewActionWillDisappear();
    }
    #endregion //VIEW_LIFE_CYCLE

    #region ERROR_METHODS
    public override void ViewErrorApper()
    {
        // Only records the error; OnDestroy acts on it by forcing the home page open.
        isError = true;
    }

    /// <summary>
    /// マップで使用するGameObjectのアクティブの切り替えを行う
    /// </summary>
    public void SetActive(bool isActive)
    {
        // Each object in dispChangeList is set to the same state.
        foreach (var item in dispChangeList)
        {
            item.SafeActive(isActive);
        }
    }
    #endregion // ERROR_METHODS

    void CreateDice()
    {
        string prefPath = "Prefabs/Event/Sugoroku/DiceView";

        // Loaded with no parent, and _dice is assigned only in the callback, so code that runs
        // earlier sees null.
        PrefabBehaviour.Load<DiceViewController>(prefPath, null, (DiceViewController view)=>
        {
            _dice = view;
            _dice.ViewWillApper();
        }, cacheType: Cache.CACHE_TYPE.PANEL);
    }

    public void LoadMap(UserSugorokuData data, Action callback)
    {
        if (null == data)
        {
            return;
        }

        // Goes through the map property, so CreateEventMap must have finished; the lap, square,
        // piece and callback are passed on to the map.
        map.SetData(data.eventId, data.lap, data.mass, _piece, callback);
    }

    public void LoadJacketImage(MstLiveMusicData musicData)
    {
        if (null == jacketImage)
        {
            return;
        }

        // The callback is set before loading starts, and it writes the sprite into _map, so the
        // map must exist by the time the image arrives.
        jacketImage.useTexture2DCash = true;
        jacketImage.completeCallback = () =>
        {
            _map.SetMusicJacket(jacketImage.GetSprite());
        };

        jacketImage.LoadImageName(musicData.jacketImageResource);
    }

    public void UpdateMission(int liveId, int missionType, bool isMission)
    {
        // The mission root follows isMission; the text changes only when the live's mission
        // dictionary has missionType, otherwise it keeps its earlier value.
        gmoMission.SafeActive(isMission);

        if (isMission)
        {
            var missionData = Cache.mst.GetSugorokuLiveMissionDictionary(liveId);
            if (missionData.ContainsKey(missionType))
            {
                missionText.SetLabel(missionData[missionType].description);
            }
        }
    }

    public void DisplayUserEvent(bool isActive)
    {
        gmoUserEventInfo.SafeActive(isActive);
    }

    public void UpdateUserEvent(UserSugorokuData userSugorokuData)
    {
        if (null != userSugorokuData)
        {
            // The event master row is found from the user's event id, then the board data from
            // that row's id; its item image becomes the point icon.
            var userEvent = Cache.mst.GetEventData(userSugorokuData.eventId);
            var sugorokuData = Cache.mst.GetSugorokuData(userEvent.eventId);

            eventPointIconImage.SafeActive(true);
            eventPointIconImage.LoadImageName(sugorokuData.item.imageName);
            eventPointText.SetLabel(userSugorokuData.point);
            lapCountText.SetLabel(userSugorokuData.lap);
        }
        else
        {
            // With no user progress the icon is hidden, points show 0 and the lap shows 1.
            eventPointIconImage.SafeActive(false);
            eventPointText.SetLabel(0);
            lapCountText.SetLabel(1);
        }

        // The remaining count comes from the map's remnant, or 0 if no map is loaded.
        remainCountText.SetLabel(map != null ? map.remnant : 0);
    }
}
