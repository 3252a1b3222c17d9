/*
 * Shows the growth-mission part of an event live result. SetData binds each mission view to the
 * played stage's mission data, sets the animator's "missionComped" flag and spawns SD characters
 * picked by the local display setting. AnimCheckMissionStart starts a coroutine that stamps each
 * newly cleared mission and plays the completion effect when all missions are cleared and at least
 * one was cleared in this play. The coroutine then opens one reward modal per merged item and,
 * after a completion, one modal per unlocked event story, waiting for each to close. It ends by
 * setting isFinished, after which OnTapScreen leaves for the event top or the music select page.
 */
using Syrobex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventLiveResultGrowthView : PrefabBehaviour
{
    [SerializeField, DisplayName("アニメーター")]
    private Animator animator;
    [SerializeField, DisplayName("ミッション")]
    private EventStageMissionListDataView[] missionViewArray;

    [SerializeField, DisplayName("SDキャラ配置ルート")]
    private Transform trnSdParent;

    [SerializeField, DisplayName("SDキャラの表示間隔")]
    private float charaSpace = 120;

    [SerializeField, DisplayName("イベントリザルト用SDアニメーター")]
    private RuntimeAnimatorController SDAnimator;

    [SerializeField, DisplayName("花吹雪particle")]
    private ParticleSystem[] confettiParticles;

    /// <summary>
    /// Seconds to hold after each mission's clear stamp; the wait loop stops early once isSkiped is
    /// set.
    /// </summary>
    [SerializeField, DisplayName("クリアスタンプ待ち時間")]
    private float waitClearStamp = 0.5f;
    /// <summary>
    /// Seconds to hold after the "missionCompEffect" trigger, with the same early stop on isSkiped.
    /// </summary>
    [SerializeField, DisplayName("コンプリートスタンプ待ち時間")]
    private float waitCompStamp = 1.0f;
    /// <summary>
    /// Number of particles each confetti system emits in one BurstConfetti call.
    /// </summary>
    [SerializeField, DisplayName("花吹雪burstCount")]
    private int confettiBurstCnt = 50;

    private UserEventGrowthMissionData[] missionDataArray = null;
    private List<GetItemListApiData> missionRewardList = null;
    private List<int> getMainStoryIdList = null;
    private MstEventData mstEventData;
    /// <summary>
    /// SDs made by the last CreateChara call; each is destroyed before a new set is spawned.
    /// </summary>
    private List<SDCharaView> sdCharaList = new List<SDCharaView>();
    /// <summary>
    /// Number of slots the SD row is centred over. CreateCharaList overwrites it with its path
    /// count before spawning.
    /// </summary>
    private int sdCharaPosCount = 2;
    private bool isEnableSkip;
    private bool isSkiped;
    private bool isFinished;
    /// <summary>
    /// Set by CheckNewClearMission before isFinished, so OnTapScreen always reads this run's value
    /// when it picks a page.
    /// </summary>
    private bool isAllCompPlay = true;

    /// <summary>
    /// Its values match the integer stored in the local KVS setting, which CreateChara casts
    /// straight to this enum.
    /// </summary>
    private enum SDCharaType
    {
        /// <summary>
        /// 初期値
        /// </summary>
        Event = 0,

        /// <summary>
        /// HOME選択
        /// </summary>
        Home = 1,
    }

    protected override void ViewActionInstantiate()
    {
        base.ViewActionInstantiate();
    }

    protected override void ViewActionWillApper()
    {
        // The flags are reset on every appearance, so a finished earlier run cannot let a tap
        // leave before this run's coroutine is done.
        animator.SetTrigger("startTrigger");
        foreach (var view in missionViewArray)
        {
            view.ViewUpdate();
        }
        isSkiped = false;
        isFinished = false;
        isEnableSkip = false;
        base.ViewActionWillApper();
    }

    public void SetData(UserUnitData unitData, LiveResultApiData resultApiData)
    {
        mstEventData = Cache.mst.GetEventData(resultApiData.eventId);
        missionRewardList = resultApiData.eventMissionRewardList;
        getMainStoryIdList = resultApiData.getMainStoryIds;
        var growthData = Cache.user.GetEventGrowthData(resultApiData.eventId);
        if (growthData != null)
        {
            missionDataArray = growthData.GetMissionArray(resultApiData.playedGrowthStageNo);
            if (missionDataArray != null)
            {
                // Stays true only when every mission is cleared now and was already cleared before
                // this play, meaning there is nothing new to stamp.
                var isMissionAllComp = true;
                var count = 0;
                foreach (var view in missionViewArray)
                {
                    // Views and missions are paired by index, so the mission array needs at least
                    // as many entries as there are views.
                    var missionData = missionDataArray[count];
                    view.SetData(missionData);
                    if (!missionData.isCleared || !missionData.isClearedBefore)
                        isMissionAllComp = false;
                    count++;
                }
                animator.SetBool("missionComped", isMissionAllComp);
            }
        }
        // SD characters are created even when there is no growth data for the event.
        CreateChara(resultApiData.eventId);
    }

    /// <summary>
    /// SD生成(イベント育成ミッションカードのSD)
    /// アニメーション対応なしver
    /// </summary>
    /// <param name="eventId"></param>
    private void CreateSD(int eventId)
    {
        // Uses the costume of the player's own copy of the growth card if they have one, else the
        // card's master prefab path. The one-argument overload keeps pos at -1, so no position is
        // set.
        var growthData = Cache.mst.GetEventGrowthData(eventId);
        if (growthData != null)
        {
            var resource = string.Empty;
            var userCardData = Cache.user.GetUserCard(growthData.cardItemId);
            if (userCardData != null)
            {
                resource = userCardData.sdCostumeResource;
            }
            else
            {
                //持っていない場合はマスタ
                var mstCardData = Cache.mst.GetCardData(growthData.cardItemId);
                resource = mstCardData.sdCharaPrefabPath;
            }
            CreateSD(resource);
        }
    }

    /// <summary>
    /// SD生成(キャラ指定v200_05_03001)
    /// アニメーション対応あり
    /// (Charaスチル手前側表示を考慮：SDキャラがスチル前側に配置されたが、奥にくるように変更)
    /// </summary>
    /// <param name="pathList"></param>
    private void CreateCharaList(List<string> pathList)
    {
        var listCount = pathList.Count;
        // Set before any SD is created so that CreateSD centres the row on this count. Positions
        // are reversed: with two paths, idx 0 gets pos 1 and idx 1 gets pos 0.
        sdCharaPosCount = listCount;
        for (var idx = 0;idx<listCount;idx++)
        {
            CreateSD(pathList[idx],idx,listCount-1-idx);
        }
    }

    /// <summary>
    /// SD生成
    /// アニメーション対応あり
    /// 描画設定から呼び出された場合="0","animator"を適用
    /// </summary>
    /// <param name="path"></param>
    private void CreateSD(string path,int order = 0,int pos = -1)
    {
        // Centres the row on x = 0. With charaSpace 120 and two slots, pos 0 gives 60 and pos 1
        // gives -60. The value is worked out before the load, so the callback uses the slot count
        // at call time.
        var posX = charaSpace * 0.5f * (sdCharaPosCount - 1) - charaSpace * pos;
        PrefabBehaviour.Load<SDCharaView>(path, trnSdParent, (_view) =>
        {
            if (null != _view)
            {
                _view.InitSDChara(order);
                _view.ViewWillApper();
                if (null != SDAnimator)
                {
                    _view.ChangeAnimator(SDAnimator);
                }
                _view.TurnRight(false);

                _view.SetWalking(true);
                
                // A negative pos, as passed by the single-SD overload, leaves the loaded SD where
                // Load placed it.
                if(0 <= pos)
                    _view.cacheTransform.localPosition = new Vector3(posX,0f,0f);
                
                // Only SDs that loaded are kept, so later loops over sdCharaList see only live
                // views.
                sdCharaList.Add(_view);
            }
        }, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// SD生成
    /// KVSのイベント育成カードSD表示設定に応じて表示を切り替え
    /// </summary>
    /// <param name="eventId"></param>
    private void CreateChara(int eventId)
    {
        var type = (SDCharaType)Cache.kvsLocal.EventGrowthTopSd;
        // Old SDs are destroyed and the list cleared before unloading unused assets, so their
        // resources can be freed.
        foreach (var view in sdCharaList)
            Destroy(view.gameObject);
        sdCharaList.Clear();
        ContentsBehaviour<AppManager>.Instance.MemoryUnloadUnusedAssets(true);

        // Event mode shows only the growth card's SD. Any other value shows the left and right
        // welcome cards.
        if (type == SDCharaType.Event)
            CreateSD(eventId);
        else
        {
            var pathList = new List<string>();
            
            
            //EventGrowth対象カードのチェック
            var isEGCard = false;
            var data = Cache.mst.GetEventGrowthData(eventId);
            var userCardData = Cache.user.param.welcomeLeftCard;
            if (userCardData != null)
            {
                isEGCard = isEGCard || userCardData.cardId == data.cardItemId;
                
                pathList.Add(userCardData.sdCostumeResource);
            }

            userCardData = Cache.user.param.welcomeRightCard;
            if (userCardData != null)
            {                
                isEGCard = isEGCard || userCardData.cardId == data.cardItemId;
                
                pathList.Add(userCardData.sdCostumeResource);
            }

            // A lone welcome card that is not the growth card gets the growth card added beside
            // it. For example, left card only and not the growth card gives two SDs. Both cards
            // set gives those two. No cards gives an empty row.
            if (pathList.Count == 1 && !isEGCard)
            {
                var egCardData = Cache.user.GetUserCard(data.cardItemId);
                // Prefers the owned card's costume resource and falls back to the master prefab
                // path.
                pathList.Add(egCardData != null ? egCardData.sdCostumeResource : data.mstCardData.sdCharaPrefabPath);
            }

            CreateCharaList(pathList);
        }
    }

    private void AnimCheckMissionStart()
    {
        // Skipping is only enabled from this point on, once the mission check starts.
        isEnableSkip = true;
        StartCoroutine(CheckNewClearMission());
    }

    private void AnimSDMoveEnd()
    {
        // Ends the walk and switches to the turn pose; null entries are passed over.
        foreach (var sd in sdCharaList)
        {
            if (null != sd)
            {
                sd.SetWalking(false);
                sd.SetTurnPose(true);
            }
        }
    }

    private void AnimPlaySe(int seId)
    {
        // A seId of zero or less plays nothing.
        if (seId > 0)
            AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// Runs the post-live sequence in order: clear stamps, completion effect, reward modals, story
    /// modals, then finish. Each later stage waits until the one before it is done.
    /// </summary>
    private IEnumerator CheckNewClearMission()
    {
        var isAllComp = true;
        var missionCleared = false;
        if (missionDataArray != null)
        {
            var count = 0;
            foreach (var view in missionViewArray)
            {
                var missionData = missionDataArray[count];
                //ミッション未クリアで、同じゲームではクリア済みの場合
                if (missionData.isCleared && !missionData.isClearedBefore)
                {
                    missionCleared = true;
                    view.DispClearEffect();
                    var waitTime = waitClearStamp;
                    // Counts the wait down frame by frame with Time.deltaTime, so setting isSkiped
                    // cuts it short on the next frame.
                    while (waitTime > 0 && (!isSkiped))
                    {
                        waitTime -= Time.deltaTime;
                        yield return null;
                    }
                }
                if (!missionData.isCleared)
                    isAllComp = false;
                count++;
            }
            
        }

        // Requires both a full clear and a clear made in this play. Replaying a stage that was
        // already fully complete therefore plays no effect and goes back to music select.
        isAllCompPlay = isAllComp && missionCleared;
        if (isAllCompPlay)
        {
            yield return new WaitForSeconds(0.5f);
            animator.SetTrigger("missionCompEffect");
            var waitTime = waitCompStamp;
            while (waitTime > 0 && (!isSkiped))
            {
                waitTime -= Time.deltaTime;
                yield return null;
            }
        }

        //ボーナスミッションでの報酬獲得モーダル
        if (missionRewardList != null)
        {
            //同じアイテムが複数ある場合はまとめる
            List<GetItemData> margedRewardItemList = new List<GetItemData>();
            // Rewards with the same itemId and itemType are summed into one entry. For example, 3
            // and then 2 of the same item become a single entry of 5, so one modal shows it.
            foreach (var rewardList in missionRewardList)
            {
                foreach (var reward in rewardList.items)
                {
                    //まとめ処理
                    var isMerged = false;
                    for (var idx = 0; idx < margedRewardItemList.Count; ++idx)
                    {
                        var margedItem = margedRewardItemList[idx];
                        if (margedItem.itemId == reward.itemId && margedItem.itemType == reward.itemType)
                        {
                            // A new GetItemData is stored in place of the old one with the summed
                            // count, keeping the first entry's targetId.
                            var newItem = new GetItemData((int)margedItem.itemType, margedItem.itemId, margedItem.getCount + reward.getCount, margedItem.targetId);
                            margedRewardItemList[idx] = newItem;
                            isMerged = true;
                        }
                    }
                    if (!isMerged)
                        margedRewardItemList.Add(reward);
                }
            }

            foreach (var getItem in margedRewardItemList)
            {
                // Each modal gets its own flag, so the loop below opens the rewards one at a time.
                // The flag is set at once if the controller is not the expected type, so the loop
                // cannot stall.
                var modalClose = false;
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventRewardGetModal"), true,
                    (ModalController modal) =>
                    {
                        var ctrl = modal as EventRewardGetModalController;
                        if (null != ctrl)
                        {
                            ctrl.title = "MISSION報酬を獲得しました！";
                            ctrl.SetData(getItem, true);
                            ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.BTNTAG.POSITIVE, () =>
                            {
                                ctrl.HideModal();
                                modalClose = true;
                            }));
                        }
                        else
                        {
                            modalClose = true;
                        }
                    });

                while (!modalClose)
                {
                    yield return null;
                }
            }

            //最終ミッションで、ストーリー解放
            if ((isAllComp && missionCleared))
            {
                yield return new WaitForSeconds(0.5f);
                var storylist = new List<MstMainStoryData>();
                if (getMainStoryIdList != null)
                {
                    // Keeps only ids that are both a main story and a story of this event, and
                    // drops the rest without a modal.
                    foreach (var id in getMainStoryIdList)
                    {
                        var story = Cache.mst.GetMainStoryData(id);
                        if (story != null)
                        {
                            var evtStory = Cache.mst.GetEventStory(mstEventData.eventId, story.mainStoryId);
                            if (evtStory != null)
                            {
                                storylist.Add(story);
                            }
                        }
                    }
                }
                
                //獲得した報酬内にストーリーがあれば開放
                foreach (var story in storylist)
                {
                    var modalClose = false;
                    ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventGetScenarioModal"), true,
                        (ModalController modal) =>
                        {
                            var ctrl = modal as EventGetScenarioModalController;
                            if (null != ctrl)
                            {
                                ctrl.title = "ストーリーを解放しました！";
                                ctrl.SetData(mstEventData.eventId, story);
                                ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.BTNTAG.POSITIVE, () =>
                                {
                                    ctrl.HideModal();
                                    modalClose = true;
                                }));
                            }
                            else
                            {
                                modalClose = true;
                            }
                        });

                    while (!modalClose)
                    {
                        yield return null;
                    }
                }
            }
        }
        // Set only after every modal has closed, so a tap cannot change pages while a modal is
        // still open.
        isFinished = true;
        animator.SetTrigger("lastTrigger");
    }

    /// <summary>
    /// 花吹雪
    /// </summary>
    private void BurstConfetti()
    {
        // Null slots in the array are skipped. Each system is switched on before Emit so the
        // particles show.
        foreach (var confetti in confettiParticles)
        {
            if (confetti != null)
            {
                confetti.gameObject.SetActive(true);
                confetti.Emit(confettiBurstCnt);
            }
        }
    }

    /// <summary>
    /// Does nothing until the coroutine sets isFinished.
    /// </summary>
    public void OnTapScreen()
    {
        if (isFinished)
        {
            if(isAllCompPlay)
                PageManager.NewOpen("EVENT_TOP", true, mstEventData);
            else
                PageManager.NewOpen("LIVE_MUSIC_SELECT", true, mstEventData, true);  
        }
        else if(isEnableSkip)
        {
        }
    }
}
