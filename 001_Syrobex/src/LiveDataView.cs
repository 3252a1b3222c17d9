/*
 * Fills a live-selection panel in one of three ways: from a live's master data, from a user's live
 * record, or with placeholder content for a random pick or a live not yet unlocked. It passes taps
 * on to a stored callback. Each setup path first picks one object group through
 * DisplayOnlyObjects, which remembers the group it last showed so that only that group has to be
 * hidden next time. It then fills the music view, difficulty button, attribute gauges and star
 * counters, and ends in InitCost. InitCost reads cached user and master data to show either held
 * and needed event items, or the AP cost and live ticket.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ライブの詳細・選曲情報表示用View
/// </summary>
public class LiveDataView : PrefabBehaviour
{
    /// <summary>
    /// Only Objectの表示状態
    /// </summary>
    enum DISP_TYPE
    { 
        /// <summary>
        /// As the remembered state, NONE makes DisplayOnlyObjects hide all three groups.
        /// lastDisplayedType starts at this first enum value, so the first call clears every group.
        /// </summary>
        NONE,
        NORMAL,
        RANDOM,
        UNRELEASED,
    }

    /// <summary>
    /// 受け取ったマスターデータ
    /// </summary>
    public MstLiveData mstLiveData { get; private set; }

    /// <summary>
    /// 受け取ったユーザーデータ
    /// </summary>
    public UserLiveData userLiveData { get; private set; }

    /// <summary>
    /// 選ばれた時に呼ばれるコールバック
    /// </summary>
    System.Action<LiveDataView> selectAction = null;


    /// <summary>
    /// ライブイベント用AP消費数・難易度ボタンの挙動を変えるためにAnimator
    /// </summary>
    [SerializeField]
    Animator mAnimator;


    /// <summary>
    /// MusicDataView
    /// </summary>
    /// <remarks>
    ///     ライブ情報を管理しているMstLiveから音楽情報を管理しているMstMusicを紐づけて表示するためのもの。
    /// </remarks>
    [SerializeField]
    private MusicDataView musicDataView;

    /// <summary>
    /// LiveDifficultyButton
    /// </summary>
    [SerializeField]
    private LiveDifficultyButton difficulty;


    /// <summary>
    /// 消費AP表示用ListView
    /// </summary>
    [SerializeField]
    private ListCountView needHpContrer;

    /// <summary>
    /// イベント所持アイテム
    /// </summary>
    [SerializeField]
    [DisplayName("イベント所持アイテム")]
    GameObject gmoEventNowItem;

    /// <summary>
    /// イベント消費アイテム
    /// </summary>
    [SerializeField]
    [DisplayName("イベント消費アイテム")]
    GameObject gmoEventNeedItem;


    /// <summary>
    /// 所持Autoチケット
    /// </summary>
    [SerializeField]
    [DisplayName("Autoチケット")]
    GameObject gmoAutoTicket;

    /// <summary>
    /// ライブ補助券
    /// </summary>
    [SerializeField]
    [DisplayName("ライブ補助券")]
    GameObject gmoLiveTicket;

    /// <summary>
    /// ドロップアイテム
    /// </summary>
    [SerializeField]
    [DisplayName("イベントドロップアイテム")]
    EventGrowthDropItemView eventDropItemView;


    /// <summary>
    /// 所持イベントアイテム数
    /// </summary>
    [SerializeField]
    [DisplayName("イベントアイテム所持数")]
    Text txtEventItemNum;

    /// <summary>
    /// 所持イベントアイテムアイコン
    /// </summary>
    [SerializeField]
    [DisplayName("所持数イベントアイテムアイコン")]
    GameImageView imgEventItemNum;

    /// <summary>
    /// 消費イベントアイテム数
    /// </summary>
    [SerializeField]
    [DisplayName("イベントアイテム消費数")]
    Text txtEventItemNeed;

    /// <summary>
    /// 消費イベントアイテムアイコン
    /// </summary>
    [SerializeField]
    [DisplayName("消費数イベントアイテムアイコン")]
    GameImageView imgEventItemNeed;

    /// <summary>
    /// 所持数（Auto）
    /// </summary>
    [SerializeField]
    [DisplayName("所持Autoチケット数")]
    Text txtAutoTicketNum;

    /// <summary>
    /// 所持アイテムアイコン（Auto）
    /// </summary>
    [SerializeField]
    [DisplayName("所持Autoチケットアイコン")]
    GameImageView imgAutoTicketIcon;


    /// <summary>
    /// 所持数（Live Ticket）
    /// </summary>
    [SerializeField]
    [DisplayName("所持ライブ補助券数")]
    Text txtLiveTicketNum;

    /// <summary>
    /// 所持アイテムアイコン（Live Ticket）
    /// </summary>
    [SerializeField]
    [DisplayName("所持ライブ補助券アイコン")]
    GameImageView imgLiveTicketIcon;


    /// <summary>
    /// 未リリース項目
    /// </summary>
    [SerializeField]
    private Text txtReleaseCondition;


    /// <summary>
    /// StageLvListView
    /// </summary>
    [SerializeField]
    private ListCountView stageLvCounter;

    /// <summary>
    /// CarnivalStageLvListView
    /// </summary>
    [SerializeField]
    private ListCountView carnivalStageLvCounter;


    /// <summary>
    /// 楽曲のLOVE
    /// </summary>
    [SerializeField]
    private Image loveRateGauge;

    /// <summary>
    /// 楽曲POWER
    /// </summary>
    [SerializeField]
    private Image powerRateGauge;

    /// <summary>
    /// 楽曲のCOOL
    /// </summary>
    [SerializeField]
    private Image coolRateGauge;

    /// <summary>
    /// 通常時のみ表示するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] onlyNormalObjects;

    /// <summary>
    /// ランダム時のみ表示するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] onlyRandomObjects;

    /// <summary>
    /// 未リリース時のみ表示するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] onlyUnReleasedObjects;

    /// <summary>
    /// 最後に表示した状態
    /// </summary>
    private DISP_TYPE lastDisplayedType;

    /// <summary>
    /// OnlyのGameObjectを表示状態初期化
    /// </summary>
    /// <param name="dispType">どのモードが呼ばれたか</param>
    private void DisplayOnlyObjects(DISP_TYPE dispType = DISP_TYPE.NORMAL)
    {
        // Hides only the group the previous call turned on. NONE, the starting state, hides all
        // three because nothing has been shown yet.
        switch(lastDisplayedType)
        {
            case DISP_TYPE.NORMAL:
                foreach (GameObject obj in onlyNormalObjects)
                {
                    obj.SafeActive(false);
                }
                break;
            case DISP_TYPE.RANDOM:
                foreach (GameObject obj in onlyRandomObjects)
                {
                    obj.SafeActive(false);
                }
                break;
            case DISP_TYPE.UNRELEASED:
                foreach (GameObject obj in onlyUnReleasedObjects)
                {
                    obj.SafeActive(false);
                }
                break;
            case DISP_TYPE.NONE:
                foreach (GameObject obj in onlyNormalObjects)
                {
                    obj.SafeActive(false);
                }
                foreach (GameObject obj in onlyRandomObjects)
                {
                    obj.SafeActive(false);
                }
                foreach (GameObject obj in onlyUnReleasedObjects)
                {
                    obj.SafeActive(false);
                }
                break;
            default:
                break;
        }
        // Passing NONE leaves all three groups hidden, since no case here turns anything on.
        switch(dispType)
        {
            case DISP_TYPE.NORMAL:
                foreach (GameObject obj in onlyNormalObjects)
                {
                    obj.SafeActive(true);
                }
                break;
            case DISP_TYPE.RANDOM:
                foreach (GameObject obj in onlyRandomObjects)
                {
                    obj.SafeActive(true);
                }
                break;
            case DISP_TYPE.UNRELEASED:
                foreach (GameObject obj in onlyUnReleasedObjects)
                {
                    obj.SafeActive(true);
                }
                break;
            default:
                break;
        }

        // Hiding runs before showing, so passing the same type twice still leaves that group
        // visible. The value is stored so the next call knows which group to hide.
        lastDisplayedType = dispType;
    }


    /// <summary>
    /// The four cost-related groups start hidden, and InitCost turns on only those that apply.
    /// InitCost only ever turns the auto ticket group on, so this is the state left when the user
    /// holds no auto ticket.
    /// </summary>
    private void Awake()
    {
        gmoAutoTicket.SafeActive(false);
        gmoEventNowItem.SafeActive(false);
        gmoEventNeedItem.SafeActive(false);
        gmoLiveTicket.SafeActive(false);
    }

    /// <summary>
    /// MstLiveData(RANDOM以外)が決まっている場合のLiveDataViewの初期化処理
    /// </summary>
    /// <param name="mstLiveData">MstLiveData</param>
    /// <param name="selectAction">選択した際のコールバック</param>
    public void InitLiveDataView(MstLiveData mstLiveData, System.Action<LiveDataView> selectAction = null)
    {
        // userLiveData is cleared because this overload has no user record, and it is then handed
        // to InitUserData as null.
        this.mstLiveData = mstLiveData;
        this.userLiveData = null;
        this.selectAction = selectAction;
        // No event data is passed, so InitCost takes the non-event branch and shows the live's AP
        // cost.
        InitMasterData(this.mstLiveData);
        InitUserData(this.userLiveData);
    }

    /// <summary>
    /// UserLiveDataが決まっている場合のLiveDataViewの初期化処理
    /// </summary>
    /// <param name="userLiveData">UserLiveData</param>
    /// <param name="mstEventData">イベント情報</param>
    /// <param name="selectAction">選択した際のコールバック</param>
    public void InitLiveDataView(UserLiveData userLiveData, MstEventData mstEventData = null, System.Action<LiveDataView> selectAction = null)
    {
        // The master data comes from the user record itself, so userLiveData must not be null
        // here.
        this.mstLiveData = userLiveData.mstLive;
        this.userLiveData = userLiveData;
        this.selectAction = selectAction;
        InitMasterData(mstLiveData, mstEventData);
        InitUserData(this.userLiveData);
    }

    /// <summary>
    /// MstLiveData(RANDOM以外)が決まっている場合のMasterRelated系処理
    /// </summary>
    /// <param name="mstLiveData"></param>
    /// <param name="mstEventData"></param>
    private void InitMasterData(MstLiveData mstLiveData, MstEventData mstEventData = null)
    {
        // Switches to the normal group first. InitUnReleasedData depends on switching to the
        // unreleased group after this returns.
        DisplayOnlyObjects(DISP_TYPE.NORMAL);

        if (musicDataView != null)
        {
            musicDataView.Init(mstLiveData.music);
        }

        if (difficulty != null)
        {
            difficulty.InitDifficultyButton(mstLiveData);
        }

        SetMusicScoreRate(mstLiveData);

        // Both counters get the same star count; isCarnivalMode below decides which one is
        // visible.
        stageLvCounter.SetInitListView(mstLiveData.starCount);
        carnivalStageLvCounter.SetInitListView(mstLiveData.starCount);

        if (carnivalStageLvCounter != null)
        {
            stageLvCounter.SafeActive(!mstLiveData.isCarnivalMode);
            carnivalStageLvCounter.SafeActive(mstLiveData.isCarnivalMode);
        }

        if (mAnimator != null)
        {
            // The animator's isCarnival flag changes how the AP cost and difficulty button are
            // shown for carnival lives.
            mAnimator.SetBool("isCarnival", mstLiveData.isCarnivalMode);
        }

        // The live's own consumeAp is the AP cost shown whenever the event-item branch of InitCost
        // is not taken.
        InitCost(mstEventData, mstLiveData.consumeAp);
    }

    /// <summary>
    /// ランダム時用
    /// </summary>
    /// <param name="difficulty"></param>
    /// <param name="mstEventData"></param>
    /// <param name="isCarnival"></param>
    public void InitRandomData(AppDefine.LIVE_DIFFICULTY difficulty, MstEventData mstEventData = null, bool isCarnival = false)
    {
        DisplayOnlyObjects(DISP_TYPE.RANDOM);

        // ユーザーデータ・マスターデータ初期化処理
        this.userLiveData = null;
        // Clearing mstLiveData makes InitCost look up the event item cost by difficulty instead of
        // by live.
        this.mstLiveData = null;

        // ランダム用ジャケットと難易度の初期化
        if (musicDataView != null)
        {
            // The music view is filled with what GetRandomMusicData returns for 0, not with a real
            // live's music.
            musicDataView.Init(MstLiveMusicData.GetRandomMusicData(0));
        }
        if (this.difficulty != null)
        {
            // Stores the difficulty on the button. InitCost later reads it back from the button
            // when an event consumes items.
            this.difficulty.InitDifficultyButton(difficulty, false);
        }

        // ゲージデータ初期化
        SetMusicScoreRate(null);

        // Lv初期化
        stageLvCounter.SetInitListViewOff();
        // Both star counters are switched off, since a random pick has no fixed star count.
        carnivalStageLvCounter.SetInitListViewOff();

        if (mAnimator != null)
        {
            mAnimator.SetBool("isCarnival", isCarnival);
        }

        // A random pick is shown as costing 1 AP.
        InitCost(mstEventData, 1);
    }

    /// <summary>
    /// 未リリース時用
    /// </summary>
    /// <param name="music"></param>
    /// <param name="live"></param>
    /// <param name="mstEventData"></param>
    public void InitUnReleasedData(MstLiveMusicData music, MstLiveData live, MstEventData mstEventData = null)
    {
        // With a known live, the normal setup runs and then the star counters are turned off.
        // Without one, the random setup is used with NONE difficulty.
        if (live != null)
        {
            InitMasterData(live, mstEventData);
            stageLvCounter.SetInitListViewOff();
            carnivalStageLvCounter.SetInitListViewOff();
        }
        else
        {
            // NONE is stored on the difficulty button, so an item-consuming event would look up
            // its cost for NONE.
            InitRandomData(AppDefine.LIVE_DIFFICULTY.NONE, mstEventData);
        }

        // 開放条件表示
        if (live != null && live.isCarnivalMode)
        {
            // Carnival lives show the music's carnival unlock condition. music must not be null on
            // either path.
            txtReleaseCondition.SetLabel(music.carnivalReleaseCondition);
        }
        else
        {
            txtReleaseCondition.SetLabel(music.releaseCondition);
        }
        
        // Runs last so that the unreleased group replaces whichever group InitMasterData or
        // InitRandomData turned on.
        DisplayOnlyObjects(DISP_TYPE.UNRELEASED);
    }

    /// <summary>
    /// 体力イベントアイテム・autoチケット・ライブチケット周辺初期化
    /// </summary>
    /// <param name="mstEventData"></param>
    /// <param name="cost"></param>
    private void InitCost(MstEventData mstEventData, int cost)
    {
        // Autoチケット関連
        var autoTicket = Cache.user.GetConsumableItem(AppDefine.AUTO_PLAY_TICKET);
        // Shown whenever the user has an auto ticket item record, in both the event and non-event
        // cases.
        if (autoTicket != null)
        {
            gmoAutoTicket.SafeActive(true);
            if (txtAutoTicketNum != null)
            {
                txtAutoTicketNum.SetLabel(autoTicket.itemCount);
            }

            if (imgAutoTicketIcon != null)
            {
                imgAutoTicketIcon.LoadImageName(Cache.mst.GetItemData(AppDefine.AUTO_PLAY_TICKET).imageName);
            }
        }

        // Events that consume items replace the AP cost and live ticket with the held and needed
        // event item counts.
        if (mstEventData != null && mstEventData.isLiveConsumeEventItem)
        {
            // イベントアイテム消費ライブの処理
            if( null != needHpContrer )
            {
                needHpContrer.Disable();
            }

            // イベント所持アイテム表示
            gmoEventNowItem.SafeActive(true);
            gmoEventNeedItem.SafeActive(true);
            gmoLiveTicket.SafeActive(false);


            int eventId = mstEventData.eventId;

            // Both the held and needed icons use the same image, whose path is built from the
            // event id.
            string itemImagePath = string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, eventId);

            if( null != imgEventItemNum )
            {
                imgEventItemNum.LoadImageName(itemImagePath);
            }

            if (null != imgEventItemNeed)
            {
                imgEventItemNeed.LoadImageName(itemImagePath);
            }

            if( null != txtEventItemNum )
            {
                // The held count comes from the user's data for this event.
                txtEventItemNum.SetLabel( AppTextData.GetText( "Talent", 1903, Cache.user.GetUserEventData( eventId ).tokenItemNum ) );
            }

            // 消費量変動
            if ( null != txtEventItemNeed )
            {
                int needEventNum = 0;
                if(mstLiveData != null)
                {
                    // With a known live, the per-live table is used and multiplied by the locally
                    // stored boost. For example, a boost of 2 and a per-live cost of 3 shows 6.
                    needEventNum = Cache.kvsLocal.LiveEventItemBoost * Cache.mst.GetEventLiveData( eventId, mstLiveData.liveId ).tokenItemNum;
                }
                else
                {
                    // Random views, and unreleased views without a live, fall back to a cost by
                    // difficulty, read from the difficulty button set in InitRandomData.
                    needEventNum = Cache.kvsLocal.LiveEventItemBoost * Cache.mst.GetNeedEventItemNumByDifficulty(eventId, difficulty.difficulty);
                }

                txtEventItemNeed.SetLabel( AppTextData.GetText( "Talent", 1903, needEventNum ) );
            }
        }
        else
        {
            // 育成イベント時のドロップアイテム表示
            if(mstEventData != null && mstEventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
            {
                // Only growth events show the drop item view, and UpdateDropItem refreshes it only
                // while it is active.
                if (eventDropItemView != null)
                {
                    eventDropItemView.SafeActive(true);
                }
            }
            else
            {
                eventDropItemView.SafeActive(false);
            }

            // 消費AP表示
            if ( null != needHpContrer )
            {
                needHpContrer.Enable();
                // cost is the live's consumeAp, or 1 for a random pick.
                needHpContrer.SetInitListView(cost);
            }

            // ライブチケットを所持しているかどうか
            MstItemScheduleData scheduleData = Cache.mst.GetCurrentItemScheduleData(80001);
            UserScheduleItemData userScheduleItem = Cache.user.currentLiveTicket;
            // The live ticket group appears when the user holds an unexpired ticket, or when the
            // current schedule entry is marked for display even though none is held.
            if ((userScheduleItem != null && !userScheduleItem.isPast && userScheduleItem.hasItem) || ( scheduleData != null && scheduleData.isDisplay ) )
            {
                gmoLiveTicket.SafeActive(true);

                if(userScheduleItem != null)
                {
                    if (txtLiveTicketNum != null)
                    {
                        txtLiveTicketNum.SetLabel(userScheduleItem.itemCount);
                    }

                    if (imgLiveTicketIcon != null)
                    {
                        imgLiveTicketIcon.LoadImageName(userScheduleItem.itemData.imageName);
                    }
                }
                else
                {
                    // Reached only when the schedule entry is displayable but the user has no
                    // ticket record, so it shows 0 with the schedule item's icon.
                    if (txtLiveTicketNum != null)
                    {
                        txtLiveTicketNum.SetLabel(0);
                    }

                    if (imgLiveTicketIcon != null)
                    {
                        imgLiveTicketIcon.LoadImageName(scheduleData.itemData.imageName);
                    }
                }
            }
            else
            {
                gmoLiveTicket.SafeActive(false);
            }

            // イベント所持アイテム消去
            gmoEventNowItem.SafeActive(false);
            // Hidden here so that a view reused after an item-consuming event stops showing the
            // event item groups.
            gmoEventNeedItem.SafeActive(false);
        }

    }

    /// <summary>
    /// 消費体力倍率を反映
    /// </summary>
    /// <param name="apNum"></param>
    public void SetLiveApBoost( int apNum )
    {
        // Replaces the AP count set by InitCost with apNum exactly as given; nothing is multiplied
        // here.
        needHpContrer.SetInitListView(apNum);
    }

    /// <summary>
    /// 消費イベントアイテム数を反映
    /// </summary>
    /// <param name="num"></param>
    public void SetEventItemNeed( int num )
    {
        // Replaces the boosted count InitCost computed with num as given, without the text format
        // InitCost used.
        txtEventItemNeed.SetLabel( num );
    }

    /// <summary>
    /// ユーザーデータ初期化処理
    /// </summary>
    /// <param name="useLiveData"></param>
    private void InitUserData(UserLiveData useLiveData)
    {

    }

    /// <summary>
    /// ゲージ初期化
    /// </summary>
    /// <param name="mstLiveData"></param>
    private void SetMusicScoreRate(MstLiveData mstLiveData)
    {
        // Each gauge is filled from the live's score rate for one attribute. A null live, as in
        // the random case, sets all three to 0. Unity clamps fillAmount to the range 0 to 1.
        if (loveRateGauge != null)
        {
            loveRateGauge.fillAmount = mstLiveData != null ? mstLiveData.attrScoreRateData[AppDefine.PARAM_ATTRIBUTE.RED] : 0;
        }

        if (powerRateGauge != null)
        {
            powerRateGauge.fillAmount = mstLiveData != null ? mstLiveData.attrScoreRateData[AppDefine.PARAM_ATTRIBUTE.YELLOW] : 0;
        }

        if (coolRateGauge != null)
        {
            coolRateGauge.fillAmount = mstLiveData != null ? mstLiveData.attrScoreRateData[AppDefine.PARAM_ATTRIBUTE.BLUE] : 0;
        }
    }


    /// <summary>
    /// ステージLv表示初期化
    /// </summary>
    /// <param name="starCnt"></param>
    /// <param name="isCarnival"></param>
    private void InitStageLvCounter(int starCnt, bool isCarnival = false)
    {
        // Same steps as in InitMasterData, but with the carnival flag passed in.
        stageLvCounter.SetInitListView(starCnt);
        carnivalStageLvCounter.SetInitListView(starCnt);
        
        if (carnivalStageLvCounter != null)
        {
            stageLvCounter.SafeActive(!isCarnival);
            carnivalStageLvCounter.SafeActive(isCarnival);
        }
    }


    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    public void OnPushButton()
    {
        if (selectAction != null)
        {
            // The view passes itself, so the callback can read mstLiveData and userLiveData from
            // it.
            selectAction(this);
        }
    }

    /// <summary>
    /// ランキングページに飛ぶ
    /// </summary>
    public void OnPushRanking()
    {
    }

    /// <summary>
    /// ミッション詳細に飛ぶ
    /// </summary>
    public void OnPushMission()
    {
    }

    /// <summary>
    /// ライブクリアから獲得できるアイテムリスト（カーニバル・ランダム以外）
    /// </summary>
    public void OnPushGetItem()
    {
    }

    /// <summary>
    /// イベント報酬アイテム表示切り替え(ドロップのみ対象)
    /// </summary>
    /// <param name="selectUserLiveData"></param>
    /// <param name="mstSpotData"></param>
    public void UpdateDropItem(UserLiveData selectUserLiveData, MstMapSpotData mstSpotData)
    {
        // Only an active drop view is updated. Missing live or spot data is sent as id 0.
        if ((null != eventDropItemView) && eventDropItemView.isActive)
        {
            eventDropItemView.SetData(selectUserLiveData != null ? selectUserLiveData.liveId : 0, mstSpotData != null ? mstSpotData.spotId : 0);
        }
    }
}
