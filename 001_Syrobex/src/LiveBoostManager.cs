/*
 * Decides whether the AP boost and event-item boost selection modals should be shown, opens those
 * modals and the AP recovery modal, and gates live starts on the player's AP. Each "do not show
 * again" flag is kept in local key-value storage with a snapshot of the event ids that were active
 * when the player last chose. The Update methods clear a flag when the given event is not in that
 * snapshot, so a newly started event shows the modal again. The selection modals save the chosen
 * boost, the flag and a fresh snapshot, then run the caller's action.
 */
using UnityEngine;

using System.Collections.Generic;

public class LiveBoostManager
{
    public static bool LiveApBoostNotRedisp(MstEventData eventData)
    {
        // Without an event there is nothing to boost, so the modal counts as not to be
        // redisplayed.
        if (eventData == null)
        { return true; }

        // Refreshes the flag first, so a suppression chosen during earlier events is dropped for
        // an event not seen then.
        UpdateLiveApBoostEventId(eventData);

        return (AppKvsManager.local.LiveApBoostNotRedisp);
    }

    public static bool LiveEventItemBoostNotRedisp(MstEventData eventData)
    {
        if (eventData == null)
        { return true; }

        UpdateEventItemBoostEventId(eventData);

        return (AppKvsManager.local.LiveEventItemBoostNotRedisp);
    }

    private static void UpdateLiveApBoostEventId(MstEventData eventData)
    {
        if (eventData == null)
        {
            return;
        }

        List<int> lastCheckedApBoostActiveEventIds = AppKvsManager.local.lastCheckedApBoostActiveEventIds;
        // Example: with a snapshot of {101, 102}, event 103 clears the flag and the snapshot is
        // replaced by the ids active now; event 101 leaves both unchanged.
        if (!lastCheckedApBoostActiveEventIds.Contains(eventData.eventId))
        {
            AppKvsManager.local.LiveApBoostNotRedisp = false;
            AppKvsManager.local.lastCheckedApBoostActiveEventIds = GetActiveEventIds();
        }
    }
    private static void UpdateEventItemBoostEventId(MstEventData eventData)
    {
        if (eventData == null)
        {
            return;
        }

        List<int> lastCheckedApBoostActiveEventIds = AppKvsManager.local.lastCheckedEventItemBoostActiveEventIds;
        if (!lastCheckedApBoostActiveEventIds.Contains(eventData.eventId))
        {
            AppKvsManager.local.LiveEventItemBoostNotRedisp = false;
            AppKvsManager.local.lastCheckedEventItemBoostActiveEventIds = GetActiveEventIds();
        }
    }

    public static void OpenApRecoverModal()
    {
        // APが足りません
        string message = AppTextData.GetText("Live", 1013);

        // Falls back to a built-in message when the text table has no entry.
        if (string.IsNullOrEmpty(message))
        {
            message = "APが足りません。\n回復しますか？";
        }

        ModalMonoManager.OpenMessageModal(string.Empty, message, BTN_TYPE.BOTH
            , new BtnOption("はい", 1, () =>
        {
            LifeRecoverManager.instance.ShowLifeRecoverMenu();
        }));
    }

    public static void OpenApLuckModal(int boost, MstEventData eventData, System.Action okAction)
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/LiveApLuckModal")
            , true, (mdl) =>
            {
                var modal = mdl as LiveApLuckModalController;
                if (modal != null)
                {
                    // The first action opens the boost selection modal, which then runs okAction;
                    // the second opens the AP recovery menu.
                    modal.SetData(boost, () =>
                    {
                        OpenApBoostSelectModal(okAction, eventData);
                    }, () =>
                    {
                        LifeRecoverManager.instance.ShowLifeRecoverMenu();
                    }, okAction
                    );
                }
                
            });
    }

    public static void CheckLiveApShortage(System.Action okAction, int cost, int boost = 1, MstEventData eventData = null)
    {
        // チュートリアル中の場合はチェックしない
        if (TutorialManager.isTutorial)
        {
            if (okAction != null)
            {
                okAction();
            }
            return;
        }
        // Live tickets count as AP here, e.g. 5 AP plus 2 tickets gives 7 against the cost.
        int actionPt = Cache.user.param.nowActionPt + Cache.user.currentLiveTicketCount;
        // The check always uses a multiplier of 1, and the recovery modal opens only when AP falls
        // short and no event is given. When an event uses AP boost and the boost is not 1,
        // okAction waits on the event-active check; every other case runs okAction directly.
        if (!CheckShortage(cost, actionPt, 1) && eventData == null)
        {
            OpenApRecoverModal();
        }
        else if (eventData != null && boost != 1 && eventData.isUseApBoost)
        {
            AppUtility.CheckEventLiveActive(eventData, () =>
            {
                if (okAction != null)
                {
                    okAction();
                }
            });
        }
        else
        {
            if (okAction != null)
            {
                okAction();
            }
        }
    }

    public static void OpenApBoostSelectModal(System.Action decideAction, MstEventData eventData)
    {
        if (TutorialManager.isTutorial)
        {
            if (decideAction != null)
            {
                decideAction();
            }
            return;
        }

        // Events that do not use AP boost skip the modal and go straight to the action.
        if (eventData == null || !eventData.isUseApBoost)
        {
            if (decideAction != null)
            {
                decideAction();
            }
            return;
        }

        // Refreshed before opening so the stored flag matches the current set of events.
        UpdateLiveApBoostEventId(eventData);

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/LiveApBoostModal")
         , true, (mdl) =>
            {
                string itemName = "アイテム";
                // Raid events take the item name from the text table; other events use their event
                // item's name, and "アイテム" remains when none is found.
                if (eventData.eventType == AppDefine.EVENT_TYPE.RAID_EVENT)
                {
                    itemName = AppTextData.GetText("Event", 1300);
                }
                else
                {
                    MstItemData itemData = Cache.mst.GetEventItemData(eventData);
                    if (itemData != null)
                    {
                        itemName = itemData.itemName;
                    }
                }

                var modal = mdl as LiveApBoostModalController;
                if (modal != null)
                {
                    // The modal starts from the last saved boost value.
                    modal.SetData(Cache.kvsLocal.LiveApBoost, (selectPt, notRedisplay) =>
                    {
                        //直接選んだ数を保存する
                        Cache.kvsLocal.LiveApBoost = selectPt;
                        //次回モーダル開かない・使用可能になれば復活
                        Cache.kvsLocal.LiveApBoostNotRedisp = notRedisplay;
                        // Snapshotting the active ids here lets the Update methods detect the next
                        // new event.
                        AppKvsManager.local.lastCheckedApBoostActiveEventIds = GetActiveEventIds();

                        if (decideAction != null)
                        {
                            decideAction();
                        }
                    }, itemName);
                }
            });
    }

    public static bool CheckShortage(int cost, int now, int boost)
    {
        // Returns true when the available points cover the cost times the multiplier; e.g. cost
        // 10, boost 3 and 25 points needs 30, so it returns false.
        return now >= (cost * boost);
    }

    public static void OpenEventItemBoostSelectModal(int normalRequired, UserEventData userEventData, System.Action decideAction)
    {
        // Without user event data the flag refresh is skipped, but the modal still opens.
        if (userEventData != null)
        {
            UpdateEventItemBoostEventId(userEventData.mstEvent);
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/LiveEventItemBoostModal")
            , true, (modal) =>
            {
                LiveEventItemBoostModalController ctrl = modal as LiveEventItemBoostModalController;
                if (null != ctrl)
                {
                    // The modal starts from the last saved item boost and the normal required
                    // amount.
                    ctrl.SetEventItemData(Cache.kvsLocal.LiveEventItemBoost, normalRequired, userEventData, (selectPt, notRedisplay) =>
                    {
                        //直接選んだ数を保存する
                        Cache.kvsLocal.LiveEventItemBoost = selectPt;
                        //次回モーダル開かない・使用可能になれば復活
                        Cache.kvsLocal.LiveEventItemBoostNotRedisp = notRedisplay;
                        AppKvsManager.local.lastCheckedEventItemBoostActiveEventIds = GetActiveEventIds();

                        if (decideAction != null)
                        {
                            decideAction();
                        }
                    });
                }
            });
    }

    private static List<int> GetActiveEventIds()
    {
        List<int> ids = new List<int>();
        // Ids come from the active list fetched with EVENT_TYPE.NONE; a null list yields an empty
        // snapshot.
        List<MstEventData> activeEvent = Cache.mst.GetActiveEventList(AppDefine.EVENT_TYPE.NONE);
        if (activeEvent != null)
        {
            foreach (MstEventData data in activeEvent)
            {
                ids.Add(data.eventId);
            }
        }
        return ids;
    }
}
