/*
 * Shows the event-point result of a live: gained points count up each frame into the total, and a
 * "points to next reward" figure counts down. SetData splits the points into base and bonus, picks
 * the next reward, orders the unit's cards and loads their SD views. Once every SD load has called
 * back, Update runs InitAnimation on the next frame. StartCountUp then turns on counting and taps.
 * UpdateScore pauses for a modal each time a reward earned in this result is reached, adds the
 * bonus once the base is shown, and ends by chaining story-release dialogs before isFinished
 * allows leaving. A tap before then runs Skip, which jumps to the final values and shows every
 * earned reward at once.
 */
using Syrobex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventLiveResultLiveItemView : PrefabBehaviour
{
    [SerializeField, DisplayName("アニメーター")]
    private Animator animator;

    [SerializeField, DisplayName("獲得報酬一覧ボタン")]
    private ButtonComponent btnRewardList;
    [SerializeField, DisplayName("獲得イベントpt")]
    private Text txtEventGetPt;
    [SerializeField, DisplayName("累計イベントpt")]
    private Text txtEventCumPt;
    [SerializeField, DisplayName("次の報酬までpt")]
    private Text txtEventNextPt;

    [SerializeField, DisplayName("特効pt")]
    private Text txtEventBonusPt;

    [SerializeField, DisplayName("次の報酬")]
    private RewardListBaseDataView nextRewardView;
    [SerializeField, DisplayName("次の報酬グループ")]
    private GameObject gmoNextReward;
    [SerializeField, DisplayName("報酬終了グループ")]
    private GameObject gmoEndReward;

    [SerializeField, DisplayName("SDキャラビュー親リスト")]
    private List<Transform> tranSDCharaParentList;

    [SerializeField, DisplayName("スポットライトリスト")]
    private List<GameObject> spotlightList;
    [SerializeField, DisplayName("アバターRoot")]
    private Transform trAvatarRoot;
    [SerializeField, DisplayName("紙吹雪")]
    private GameObject gmoConfetti;

    [SerializeField, DisplayName("イベントリザルト用SDアニメーター")]
    private RuntimeAnimatorController SDAnimator;

    /// <summary>
    /// Points added per frame. SetData recomputes it so the base count-up takes about
    /// ScoreCountUpTime frames.
    /// </summary>
    private int ScoreCountUpValue = 10;
    /// <summary>
    /// Number of frames the base count-up is spread over.
    /// </summary>
    private int ScoreCountUpTime = 100;
    private List<UserUnitPositionData> charaList;
    private MstEventPtReward nextGetReward;
    private List<SDCharaView> SDList;

    /// <summary>
    /// Index of the SD that jumped last, so SDJump never picks the same one twice in a row.
    /// </summary>
    private int animateIndex;

    private int getScore;
    private int totalScore;
    private int bonusScore;

    /// <summary>
    /// Values on screen during the count-up. They move toward getScore and totalScore by
    /// ScoreCountUpValue each frame.
    /// </summary>
    private int dispGetScore;
    private int dispTotalScore;
    private int dispNextScore;

    private bool isEnableTapButton;
    private bool isFinished;
    private bool isSkip;
    /// <summary>
    /// True while the count-up runs. It is cleared while a reward modal is open, on finish and on
    /// skip.
    /// </summary>
    private bool isCalcScore;
    private bool isBonus;
    /// <summary>
    /// Set from the load callbacks and consumed in Update, so InitAnimation runs once on the next
    /// frame.
    /// </summary>
    private bool playAnimation;

    private UserEventData userEventData;
    private MstLiveData playedLiveData;

    private List<MstMainStoryData> storyList = new List<MstMainStoryData>();

    private int eventId
    {
        get { return userEventData.eventId; }
    }

    private EventPageController _page = null;

    /// <summary>
    /// The current event page is looked up on first use and cached after that.
    /// </summary>
    private EventPageController page
    {
        get
        {
            if (null == _page)
            {
                _page = PageManager.GetCurrentPage<EventPageController>();
            }
            return _page;
        }
    }


    private void Awake()
    {
        // Binds the reward-list button once, before any data is set.
        btnRewardList.SetBtnInit(OnBtnRewardList);
    }

    protected void Update()
    {
        if (playAnimation)
        {
            InitAnimation();
            playAnimation = false;
        }
        UpdateScore();
    }

    protected override void ViewActionInstantiate()
    {
        base.ViewActionInstantiate();
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    public void SetData(MstLiveData liveData, UserUnitData unitData, LiveResultApiData resultApiData)
    {
        playAnimation = false;
        userEventData = resultApiData.userEventData;
        playedLiveData = liveData;

        var current = 0;
        // Base points from this live, with the bonus kept apart. For example, before 1000, after
        // 1650 and bonus 150 give 500, so totalScore starts as 1500.
        var total = userEventData.eventPt - userEventData.eventPtBefore - userEventData.eventPtBonus;
        var tBefore = userEventData.eventPtBefore;
        var eventPt = total + tBefore;

        //獲得スコア
        getScore = total;

        //報酬獲得ptまでの累計ptスコア
        totalScore = eventPt;
        bonusScore = userEventData.eventPtBonus;
        // A bonus label is only filled in when there is a positive bonus; the bonus is added to
        // the targets later, in UpdateScore or Skip.
        isBonus = 0 < bonusScore ? true : false;
        if (isBonus)
        {
            txtEventBonusPt.SetLabel(string.Format("(+{0})", bonusScore));
        }
        dispGetScore = current;
        // The display starts from the points held before this live, and the next-reward target is
        // measured from there.
        dispTotalScore = tBefore;

        var needPoint = 0;
        var reward = Cache.mst.GetTopNextPtReward(eventId, tBefore, out needPoint);
        dispNextScore = SetRewardItem(reward);
        SetScoreText(dispGetScore, dispTotalScore, dispNextScore);

        // Rounded up so the step is never too small: 500 base points over 100 frames gives 5 per
        // frame, and 501 gives 6. Zero points give a step of 0, and the count-up then ends on its
        // first frame.
        ScoreCountUpValue = (int)Mathf.Ceil((float)getScore / (float)ScoreCountUpTime);

        //SDの配置はセンター→左→右
        charaList = new List<UserUnitPositionData>();
        var centerList = new List<UserUnitPositionData>();
        foreach (var position in unitData.positionData.Values)
        {
            if (position.userCard == null) continue;
            // The two centre positions are moved to the end, so SD slots are filled by the other
            // positions first and the centre ones last. Positions without a card are left out.
            if (position.positionNo == AppDefine.UNIT_CENTER_LEFT || position.positionNo == AppDefine.UNIT_CENTER_RIGHT)
            {
                centerList.Add(position);
            }
            else
            {
                charaList.Add(position);
            }
        }
        charaList.AddRange(centerList);

        var reward_story = userEventData.getMainStoryIds;
        // Every id that resolves to a main story is queued, and CheckReleaseStory shows them one
        // at a time after the count-up.
        foreach (var storyid in reward_story)
        {
            var story = Cache.mst.GetMainStoryData(storyid);
            if (story != null)
            {
                storyList.Add(story);
            }
        }
        //ストーリーは順不同でいいので、orderは特に指定しない
        
        isEnableTapButton = false;
        CreateSDWithAvatar();
    }

    /// <summary>
    /// Runs every frame while isCalcScore is set. Each step moves all three displayed values,
    /// clamps overshoot back onto the target or the reward threshold, and decides whether to pause,
    /// go on or finish.
    /// </summary>
    private void UpdateScore()
    {
        if (!isCalcScore)
            return;

        dispGetScore += ScoreCountUpValue;
        dispTotalScore += ScoreCountUpValue;
        dispNextScore -= ScoreCountUpValue;

        // The base target has been reached. If a bonus is still pending, it is added to the
        // targets and the count goes on toward the new total; otherwise the display snaps to the
        // target.
        if (getScore <= dispGetScore)
        {
            var initBonus = true;
            if (isBonus)
            {
                //ボーナスptの演出
                isBonus = false;
                getScore += bonusScore;
                totalScore += bonusScore;
                animator.SetTrigger("bonusTrigger");
                // Counting goes on when the bonus raises the target above what is shown; otherwise
                // the snap below applies.
                if (getScore > dispGetScore) initBonus = false;
            }
            if (initBonus)
            {
                var overScore = dispGetScore;
                dispGetScore = getScore;
                dispTotalScore = totalScore;
                // overScore is at least getScore here, so this adds back the overshoot. For
                // example, a target of 500 with 504 shown raises dispNextScore by 4.
                dispNextScore -= getScore - overScore;
            }
        }
        
        // nextGetReward is only set for a reward earned in this result, so only those pause the
        // count for a modal.
        if (nextGetReward != null)
        {
            if (dispNextScore <= 0)
            {
                // dispNextScore is zero or negative here, so the overshoot is taken off. With 3
                // points too many, the shown values land exactly on the threshold before the modal
                // opens.
                dispGetScore += dispNextScore;
                dispTotalScore += dispNextScore;
                dispNextScore = 0;
                OpenGetRewardDialog(nextGetReward);
            }
        }
        else if (getScore <= dispGetScore)
        {
            isCalcScore = false;
            
            var overScore = dispGetScore;
            dispGetScore = getScore;
            dispTotalScore = totalScore;
            if (isBonus)
            {
                getScore += bonusScore;
                totalScore += bonusScore;
                isBonus = false;
                animator.SetTrigger("bonusTrigger");
            }
            else
            {
                SDPoseStop();
                animator.SetTrigger("lastTrigger");
                animator.SetTrigger("showListButtonTrigger");
                //release story
                CheckReleaseStory();
            }
            dispNextScore -= getScore - overScore;
        }

        // Keeps the next-reward figure at zero once the last target has been passed.
        if (dispNextScore <= 0) 
            dispNextScore = 0;

        SetScoreText(dispGetScore, dispTotalScore, dispNextScore);
    }

    private void OpenGetRewardDialog(MstEventPtReward reward)
    {
        if (reward == null)
            return;
        // Counting pauses until the modal's close button sets isCalcScore again. The next reward
        // is chosen below right away, so counting resumes against the new threshold.
        isCalcScore = false;
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventRewardGetModal"), true, (ModalController modal) =>
        {
            var ctrl = modal as EventRewardGetModalController;
            if (null != ctrl)
            {
                ctrl.SetData(reward);
                ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.BTNTAG.NEGATIVE, () =>
                {
                    isCalcScore = true;
                    ctrl.HideModal();
                }));
            }
        });

        var needPoint = 0;
        var tReward = Cache.mst.GetTopNextPtReward(eventId, dispTotalScore, out needPoint);
        dispNextScore = SetRewardItem(tReward);
    }

    /// <summary>
    /// Shows the first queued story and removes it from the queue. Its close button calls this
    /// method again, so the stories are shown one after another and isFinished is only set once the
    /// queue is empty.
    /// </summary>
    private void CheckReleaseStory()
    {
        if (0 < storyList.Count)
        {
            var story = storyList[0];
            OpenStoryReleaseDialog(story);
            storyList.Remove(story);
        }
        else
        {
            isFinished = true;
        }
    }

    private void OpenStoryReleaseDialog(MstMainStoryData story)
    {
        if (story != null)
        {
            ModalMonoManager.OpenMessageModal(
                "",
                AppTextData.GetText("Event", 1010, story.orderNo),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", BtnOption.BTNTAG.POSITIVE, () =>
                {
                    CheckReleaseStory();
                })
             );
        }
    }


    private void SetScoreText(int getScore = 0, int totalScore = 0, int nextScore = 0)
    {
        // "#,0" adds group separators and shows zero as "0", so 12345 appears as "12,345" in the
        // invariant culture.
        var nextText = string.Format("{0:#,0}", nextScore);

        txtEventGetPt.SetLabel(string.Format("{0:#,0}", getScore));
        txtEventCumPt.SetLabel(string.Format("{0:#,0}", totalScore));
        txtEventNextPt.SetLabel(nextText);
    }

    /// <summary>
    /// Shows the given reward, or the end group when there is none, and returns the points still
    /// needed from dispTotalScore. It returns 0 when there is no reward.
    /// </summary>
    private int SetRewardItem(MstEventPtReward reward)
    {
        var needPt = 0;
        if (reward != null)
        {
            gmoNextReward.SafeActive(true);
            gmoEndReward.SafeActive(false);

            // Marks the reward as one to pause at only when this result earned it.
            if (userEventData.clearPointRewardIds.Contains(reward.id))
            {
                nextGetReward = reward;
            }
            else
            {
                nextGetReward = null;
            }

            var rewardDetail = reward.GetRewardDetailData();

            // Only item and story-release rewards fill in the view; other reward types leave it as
            // it was.
            switch (rewardDetail.rewardType)
            {
                case AppDefine.REWARD_TYPE.GET_ITEM: //アイテム
                    {
                        var item = Cache.mst.GetItemData(rewardDetail.targetId);
                        nextRewardView.InitDataView(item, reward.GetRewardDetailData().num);    
                    }
                    break;
                case AppDefine.REWARD_TYPE.STORY_RELEASE: // ストーリー解放
                    {
                        var story = Cache.mst.GetMainStoryData(rewardDetail.targetId);
                        nextRewardView.InitDataView(userEventData.eventId, story);    
                    }
                    break;
            }

            // For example, a threshold of 1200 with 1000 shown gives 200.
            needPt = reward.eventPt - dispTotalScore;
        }
        else
        {
            nextGetReward = null;
            gmoNextReward.SafeActive(false);
            gmoEndReward.SafeActive(true);
        }

        return needPt;
    }

    private void CreateSDWithAvatar()
    {
        var sdParentIndex = 0;
        // All spotlights start hidden, and only the slots that get a card are turned back on
        // below.
        SDList = new List<SDCharaView>();
        foreach (var sdp in spotlightList)
        {
            sdp.SafeActive(false);
        }
        foreach (var userUnitPositionData in charaList)
        {
            var path = userUnitPositionData.userCard.sdCostumeResource;
            var dresscode = (playedLiveData != null)? playedLiveData.sdSpecialResource : string.Empty;
            // A live with a special SD resource swaps each card's costume for the special prefab
            // of that card's character.
            if (!string.IsNullOrEmpty(dresscode) && userUnitPositionData.userCard.mstCard != null)
            {
                var mstChara = userUnitPositionData.userCard.mstCard.charaData;
                mstChara.AddSpecialCostumeAssetData(dresscode);
                path = mstChara.GetSpecialSdPrefabPath(dresscode);
            }            
            var slotIndex = sdParentIndex;
            PrefabBehaviour.Load<SDCharaView>(path, tranSDCharaParentList[sdParentIndex], _view =>
            {
                if (null != _view)
                {
                    // slotIndex is copied per iteration, so a callback run after the loop
                    // has moved on still reads its own slot.
                    _view.InitSDChara(slotIndex);
                    _view.ChangeAnimator(SDAnimator);
                    _view.ViewWillApper();
                }
                // Every callback adds an entry, including a null view, so the count below always
                // reaches charaList.Count. The list is filled in the order the callbacks run.
                SDList.Add(_view);
                if (SDList.Count == charaList.Count)
                {
                    // The animation is started from Update rather than from inside the load
                    // callback.
                    playAnimation = true;
                }
            }, Cache.CACHE_TYPE.PANEL);

            // Slots and spotlights share the same index, so both lists need at least as many
            // entries as there are cards.
            spotlightList[sdParentIndex].SafeActive(true);

            sdParentIndex++;
        }

        PrefabBehaviour.Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", trAvatarRoot, _avatarView =>
        {
            _avatarView.InitDataView(Cache.user.avatarData, AppDefine.AVATAR_DISP_PATTERN.NOT_BG);
            _avatarView.ViewWillApper();
        }, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// Gives each SD its drawing setting by list index, counting null entries as well, then starts
    /// the run and the view's own animator.
    /// </summary>
    private void InitAnimation()
    {
        var index = 0;
        if (SDList != null)
        {
            foreach (var sd in SDList)
            {
                if (null != sd)
                {
                    sd.DrawSetting(index);
                    sd.TurnRight();
                }
                index++;    
            }

            SDRun();
            animator.SetTrigger("startTrigger");    
        }
    }

    public void OnTapScreen()
    {
        // Taps are ignored until StartCountUp has run.
        if (!isEnableTapButton)
            return;

        if (isFinished)
        {
            // The cached event page is made active again before moving on.
            if (null != page)
                page.SetActive(true);

            // A missing or ended event shows a message that leads home. An active event live goes
            // back to music select, and anything else opens the event's top page.
            if (userEventData?.mstEvent == null || !userEventData.mstEvent.inSession )
            {
                ModalMonoManager.OpenMessageModal(
                    "",
                    AppTextData.GetText("Event", 1006),
                    BTN_TYPE.CLOSE,
                    null,
                    new BtnOption("閉じる",
                        BtnOption.BTNTAG.POSITIVE, () => { PageManager.NewOpen("HOME_TOP"); })
                );
            }
            else if (userEventData.mstEvent.isEventLiveActive)
            {
                PageManager.NewOpen("LIVE_MUSIC_SELECT", true, userEventData.mstEvent, true);    
            }
            else
            {
                PageManager.NewOpen(userEventData.mstEvent.GetTopPageName(), true, userEventData.mstEvent);    
            }
        }
        else if (!isSkip)
        {
            // The first tap before the finish skips, and further taps do nothing until isFinished
            // is set.
            Skip();
        }
    }

    /// <summary>
    /// Jumps to the end state: it stops counting, resets the SDs' drawing and facing, stops their
    /// run and pose, and applies any pending bonus. It then lists every earned reward in one modal,
    /// whose close starts the story dialogs.
    /// </summary>
    private void Skip()
    {
        isSkip = true;
        isCalcScore = false;

        var idx = 0;
        foreach (var sd in SDList)
        {
            if (null != sd)
            {
                sd.DrawSetting(idx);
                sd.TurnRight();
            }
            idx++;
        }

        SDStop();
        SDPoseStop();

        if (isBonus)
        {
            //ボーナスptの演出
            getScore += bonusScore;
            totalScore += bonusScore;
            isBonus = false;
            animator.SetTrigger("bonusTrigger");
        }
        
        var list = new List<MstEventPtReward>();
        foreach (var id in userEventData.clearPointRewardIds)
        {
            list.Add(Cache.mst.GetEventPtReward(eventId, id));
        }
        RewardListModal(list, () =>
        {
            CheckReleaseStory();
        });

        var needPoint = 0;
        // The next reward and the points still needed are computed from the final total, not from
        // the partly counted display.
        var reward = Cache.mst.GetTopNextPtReward(eventId, totalScore, out needPoint);
        if (reward != null)
        {
            SetRewardItem(reward);
            var diff  = reward.eventPt - totalScore;
            SetScoreText(getScore, totalScore, diff);
        }
        else
        {
            SetScoreText(getScore, totalScore);
        }
        
        animator.SetTrigger("skip");
        animator.SetTrigger("showListButtonTrigger");
    }

    private void OnBtnRewardList()
    {
        // Lists every point reward earned in this result, with no follow-up action on close.
        var list = new List<MstEventPtReward>();
        foreach (var id in userEventData.clearPointRewardIds)
        {
            list.Add(Cache.mst.GetEventPtReward(eventId, id));
        }
        RewardListModal(list);
    }

    private void RewardListModal(List<MstEventPtReward> rewards, System.Action closeAction = null)
    {
        // A non-empty list shows the item list modal. An empty one shows a plain message whose
        // close button runs closeAction, so the story chain after a skip still starts.
        if (0 < rewards.Count)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, (ModalController modal) =>
            {
                var ctrl = modal as GetItemListModalController;
                if (null != ctrl)
                {
                    ctrl.title = "獲得報酬一覧";
                    ctrl.SetData(rewards);
                    ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.BTNTAG.POSITIVE, () =>
                    {
                        if (closeAction != null)
                        {
                            closeAction();
                        }
                        ctrl.HideModal();
                    }
                        ));
                }
            });
        }
        else
        {
            var btnOption = new BtnOption(
                "閉じる", BtnOption.BTNTAG.POSITIVE,
                closeAction);

            ModalMonoManager.OpenMessageModal(
                "獲得報酬一覧",
                "今回獲得した報酬はありません。",
                BTN_TYPE.CLOSE,
                null,
                btnOption
            );
        }
    }

    /// <summary>
    /// Sets the run flag on each SD's animator and puts any pet into the moving state; null entries
    /// are skipped.
    /// </summary>
    private void SDRun()
    {
        foreach (var sd in SDList)
        {
            if (null != sd)
            {
                sd.animator.SetBool("charaEventLiveResultRun", true);
                sd.SetPetState(Syrobex.MotionSetting.PET_STATE.MOVING);
            }
        }
    }
    private void SDStop()
    {
        foreach (var sd in SDList)
        {
            if (null != sd)
            {
                sd.animator.SetBool("charaEventLiveResultRun", false);
                sd.SetPetState(Syrobex.MotionSetting.PET_STATE.NORMAL);
            }
        }
    }
    /// <summary>
    /// The pose flag pairs with the ACTIVE pet state; SDPoseStop clears the flag and returns the
    /// pet to NORMAL.
    /// </summary>
    private void SDPose()
    {
        foreach (var sd in SDList)
        {
            if (null != sd)
            {
                sd.animator.SetBool("charaEventLiveResultPose", true);
                sd.SetPetState(Syrobex.MotionSetting.PET_STATE.ACTIVE);
            }
        }
    }
    private void SDPoseStop()
    {
        foreach (var sd in SDList)
        {
            if (null != sd)
            {
                sd.animator.SetBool("charaEventLiveResultPose", false);
                sd.SetPetState(Syrobex.MotionSetting.PET_STATE.NORMAL);
            }
        }
    }
    private void SDJump()
    {
        if (SDList == null) return;

        // Picks a random SD other than the last one to jump. With three SDs and the last at 1, a
        // draw of 1 becomes 2. A draw equal to the last index is redrawn from the lower indices
        // only.
        var rnd = UnityEngine.Random.Range(0, SDList.Count);
        if (rnd == animateIndex)
        {
            if (rnd == SDList.Count - 1)
            {
                rnd = UnityEngine.Random.Range(0, SDList.Count - 1);
            }
            else
            {
                rnd++;
            }
        }

        // Range(0, 6) returns 0 to 5, so the avatar jumps on about one call in six.
        var jump = UnityEngine.Random.Range(0, 6);
        if (jump == 0 )
        {
            animator.SetTrigger("avatarJump");            
        }

        animateIndex = rnd;
        var charaSD = SDList[animateIndex];
        if (null != charaSD)
        {
            charaSD.animator.SetTrigger("charaEventLiveResultJump");
            charaSD.SetPetState(Syrobex.MotionSetting.PET_STATE.ACTIVE);
        }
    }

    private void PlayConfetti()
    {
        gmoConfetti.SafeActive(true);
    }

    /// <summary>
    /// Starts the count-up with the SDs posing and turns on taps, so a skip is only possible from
    /// here.
    /// </summary>
    private void StartCountUp()
    {
        isCalcScore = true;
        SDPose();
        isEnableTapButton = true;
    }

    private void RestartCountUp()
    {
    }
}
