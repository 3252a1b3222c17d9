/*
 * Lists the events currently in session as loaded buttons in a modal, together with an optional
 * limited-mission banner and a land banner. Awake builds and sorts the event list once, and
 * SetData then creates one button per event with its reward flag, so SetData must follow Awake. A
 * pressed button stores its event in mstEventdata and hides the modal, and the hide callback opens
 * the matching page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syrobex;

public class EventListModalController : ModalController {
    //開催中イベント
    [SerializeField, DisplayName("開催中イベント親オブジェクト")]
    private Transform		    InSessionEventList;
    
    //期間限定ミッション(開催中)
    [SerializeField, DisplayName("期間限定ミッション")]
    private EventListDataView	inSessionLimitMisson;

    //ツキノランド
    [SerializeField, DisplayName("ツキノランド")]
    private EventListDataView meltaniaLandDataView;
    
    private List<MstEventData> eventList				= new List<MstEventData>();
    private MstEventData mstEventdata = null;

    protected void Awake() {
        //イベントリスト作製
        IList<MstEventData> activeEventList = Cache.mst.GetActiveEventList();
        // Only inSession events are kept, and the sort then orders them by state and then orderNo.
        // For equal state, orderNo 1 sorts before orderNo 3 because 1 - 3 is negative.
        foreach (MstEventData mstEvent in activeEventList) {
            if (mstEvent.inSession) {
                eventList.Add(mstEvent);
            }
        }
        
        // ソート(開催中 → 始まる前 → 終わっているの順)
        eventList.Sort((a, b) =>
            a.state != b.state ? a.state - b.state :
            a.orderNo - b.orderNo
        );

        // ツキノランドの追加
        if (Cache.mst.CanOpenMeltaniaLand()) {
            // When the land can't be opened, its banner is hidden instead of initialised, so it
            // never receives a click.
            meltaniaLandDataView.Init(DEFINE_FILE.ACHIEVEMENT.MELTANIALAND_BANNER_NAME, OnMeltaniaLandDataView);
        }else{
            meltaniaLandDataView.gameObject.SafeActive(false);
        }

        base.Awake();
    }

    //初期化
    public void SetData(Dictionary<int, EventInfoData> eventRewardInfo, MstAchievementLimitedGroupData limitedGroupdata) {

        bool active = false;

        if(limitedGroupdata != null) {
            //期間限定ミッションボタン準備
            active = true;
            inSessionLimitMisson.Init(limitedGroupdata.achievementBannerData.resource, OnLimitMisson);
        }
        // Shown only when limitedGroupdata is non-null; a null argument hides the banner.
        inSessionLimitMisson.gameObject.SafeActive(active);

        //イベントボタン準備
        foreach (var data in eventList) {
            bool isReward = false;
            this.mstEventdata = null;
            // Events missing from eventRewardInfo, or a null dictionary, default to no reward.
            if (eventRewardInfo != null) {
                if (eventRewardInfo.ContainsKey(data.eventId)) {
                    isReward = eventRewardInfo[data.eventId].isReward;
                }
            }
            // data and isReward are per-iteration variables, so each loaded view gets its own
            // event's values.
            PrefabBehaviour.Load<EventListDataView>("Prefabs/Common/Parts/EventListDataView", InSessionEventList, delegate (EventListDataView view) {
                view.Init(data, isReward, OnEventButton);
                view.ViewWillApper();
            });
        }
    }
    
    //イベントボタンが押された時
    private void OnEventButton(MstEventData mstEvent) {
        // Kept in a field because the page is opened only from EventButtonCallback, after the
        // modal's hide has finished.
        this.mstEventdata = mstEvent;
        base.HideModal(EventButtonCallback);
    }

    //イベントボタンが押された時
    private void EventButtonCallback() {
        // inSession is read again when the hide completes; an event that is not in session gets
        // the message modal instead of its page.
        if (mstEventdata.inSession) {
            //対象イベント情報
            var targetEvent = mstEventdata;
            ProcessIncrement();
            //開催中は対象イベント画面へ
            PageManager.Open(targetEvent.GetTopPageName(), true, targetEvent);
        }
        else {
            //開催中でない場合はメッセージを表示
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Event", 1006), BTN_TYPE.CLOSE);
        }
    }

    //期間限定ミッションボタンが押された時
    private void OnLimitMisson() {
        base.HideModal(LimitMissonCallBack);
    }

    //期間限定ミッションボタン押下後(HideAction後)
    private void LimitMissonCallBack() {
        //期間限定アチーブメントへ
        PageManager.Open("ACHIEVEMENTS", true, 2);
    }
    
    //ツキノランドボタンが押された時
    private void OnMeltaniaLandDataView() {
        base.HideModal(()=>{
            PageManager.Open("LAND_TOP", true);
        });
    }
}
