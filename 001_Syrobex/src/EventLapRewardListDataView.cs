/*
 * Shows one lap-reward row: the lap label, a claim button and an already-claimed marker, whose
 * state depends on how far the user's current lap has reached the reward's value. The reward can
 * have several detail entries. In that case Update cycles the displayed item through a small state
 * machine: it holds each item for switchDispTime, fades the CanvasGroup out, calls SwitchItem to
 * load the next entry, then fades back in. InitDataView must run before the other methods, because
 * it sets the reward, the callback and the detail list they all read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class EventLapRewardListDataView : RewardListBaseDataView
{
    /// <summary>
    /// States of the item carousel, in the order DISP, then FADE_OUT, then FADE_IN, then back to
    /// DISP.
    /// </summary>
    private enum SWITCH_STATUS : int{
        DISP,
        FADE_IN,
        FADE_OUT,
    }

    [Header("周回")]
    [SerializeField]
    [DisplayName("周回数")]
    private Text lapText;

    [SerializeField]
    [DisplayName("受取ボタン")]
    private ButtonComponent button;

    [SerializeField]
    [DisplayName("達成済")]
    private GameObject gmoGetAfter;

    /// <summary>
    /// Seconds each item stays fully visible before the fade-out starts.
    /// </summary>
    [SerializeField]
    [DisplayName("一つのアイテムの表示時間")]
    private float switchDispTime = 1f;

    /// <summary>
    /// Seconds taken by each fade. A value of zero or less makes both fades finish in a single
    /// frame.
    /// </summary>
    [SerializeField]
    [DisplayName("表示切り替えにかかる時間")]
    private float switchFadeTime = 0.25f;
    
    [SerializeField]
    [DisplayName("アイテム切替用CanvasGroup")]
    private CanvasGroup switchCanvas;

    private MstEventRewardData reward;
    
    private Action<MstEventRewardData> doAction;
    /// <summary>
    /// Detail entries for the reward. The carousel runs only when this list has more than one
    /// entry.
    /// </summary>
    private List<MstEventRewardDetail> rewardDetailList;
    
    SWITCH_STATUS switchStatus;
    
    /// <summary>
    /// Index into rewardDetailList of the item currently shown. It starts at 0 because InitDataView
    /// shows entry 0 first.
    /// </summary>
    int dispItemIdx = 0;

    /// <summary>
    /// Countdown during DISP and FADE_OUT, and count-up during FADE_IN, measured in seconds.
    /// </summary>
    float nowTime = 1f;

    // UnityEngine===============================   
    void Awake ()
    {
        // The button's handler is wired once here. InitDataView only changes which callback
        // OnButton forwards to.
        button.SetBtnInit(this.OnButton);
    }

    // Public==============================

    public void InitDataView(MstEventRewardData reward, Action<MstEventRewardData> callback = null)
    {
        this.reward = reward;
        doAction = callback;

        // The label shows value minus one, so a reward with value 3 reads 2周目.
        lapText.SetLabel(string.Format("{0}周目",reward.value - 1));

        ViewUpdate();
        
        // The first item shown uses the target from GetRewardDetailData, with the count taken from
        // entry 0 of the detail list.
        var rewardDetail = reward.GetRewardDetailData();
        if(null != rewardDetail)
        {
            rewardDetailList = Cache.mst.GetEventRewardDetail(reward.rewardDetailId);
            
            //単体のアイテム情報を元にInit
            InitDataView(Cache.mst.GetItemData(rewardDetail.targetId), rewardDetailList[0].num, true);
        }
        
        // Every call restarts the carousel at fully visible. The hold timer is reset only when a
        // CanvasGroup exists; otherwise nowTime keeps its previous value.
        switchStatus = SWITCH_STATUS.DISP;
        
        if(null != switchCanvas)
        {
            switchCanvas.alpha = 1f;
            nowTime = switchDispTime;
        }
    }

    public override void ViewUpdate()
    {
        // If there is no reward or no cached sugoroku data, the method returns and the button and
        // marker keep whatever state they had.
        if(null == reward)
        {
            return;
        }

        var sugoroku = Cache.user.GetSugorokuData(reward.eventId);
        if(null == sugoroku)
        {
            return;
        }

        // The reward counts as reached once the user's lap is at least its value. For example,
        // value 5 with lap 5 disables the button and shows the achieved marker, while lap 4 keeps
        // the button enabled.
        var accept = reward.value <= sugoroku.lap;
        if(accept)
        {
            button.Disable();
            gmoGetAfter.SafeActive(true);
        }
        else
        {
            button.Enable();
            // Enabled but with State false. That is the visual state this component uses for a
            // claimable reward.
            button.State = false;
            gmoGetAfter.SafeActive(false);
        }
    }

    // Private==============================

    private void OnButton()
    {
        // Without a callback, a tap does nothing.
        if(null != doAction)
        {
            doAction(reward);
        }
    }
    
    void Update()
    {
        if(null != rewardDetailList && 1 < rewardDetailList.Count)
        {
            // While the base class's itemButton reports isHolding, all timers pause, so the item
            // cannot change during a long press.
            if(null != itemButton && itemButton.isHolding)
            {
                //長押し中はスルー
                return;
            }
            
            switch(switchStatus)
            {
                case SWITCH_STATUS.DISP:
                    //アイテム表示時間の計測
                    nowTime -= Time.deltaTime;
                    if(0f >= nowTime)
                    {
                        //次のアイテムへ切替
                        switchStatus = SWITCH_STATUS.FADE_OUT;
                        nowTime = switchFadeTime;
                    }
                    break;
                
                case SWITCH_STATUS.FADE_OUT:
                    //切替フェードアウト
                    nowTime -= Time.deltaTime;

                    // Alpha falls from 1 to 0 as nowTime runs out. For example, with a fade time
                    // of 0.25 and 0.1s elapsed, nowTime is 0.15 and alpha is 0.6. A non-positive
                    // fade time forces -1 so the switch happens at once.
                    float value = 0 < switchFadeTime ? nowTime / switchFadeTime : -1f;
                    if(0f >= value)
                    {
                        value = 0f;

                        //アイテム切替実施
                        SwitchItem();
                        
                        //フェードイン開始
                        switchStatus = SWITCH_STATUS.FADE_IN;
                        // The fade-in counts up from zero, which is why nowTime is reset to 0 here
                        // rather than to the fade time.
                        nowTime = 0f;
                    }
                    if(null != switchCanvas)
                    {
                        switchCanvas.alpha = value;
                    }
                    break;

                case SWITCH_STATUS.FADE_IN:
                    //切替フェードイン
                    nowTime += Time.deltaTime;
                    
                    // Alpha rises from 0 to 1 as nowTime grows. It is clamped at 1, and reaching 1
                    // restarts the hold timer.
                    float value2 = 0 < switchFadeTime ? nowTime / switchFadeTime : 1f;

                    if(1f <= value2)
                    {
                        value2 = 1f;

                        //アイテム表示時間計測開始
                        switchStatus = SWITCH_STATUS.DISP;
                        nowTime = switchDispTime;
                    }
                    
                    if(null != switchCanvas)
                    {
                        switchCanvas.alpha = value2;
                    }
                    break;
            }
        }
    }
    
    private void SwitchItem()
    {
        if( null == rewardDetailList || 0 == rewardDetailList.Count)
        {
            return;
        }

        // The index advances and wraps around. With three entries it goes 0, 1, 2, 0.
        ++dispItemIdx;
        
        if(dispItemIdx >= rewardDetailList.Count)
        {
            dispItemIdx = 0;
        }

        // The base InitDataView is called again with the next entry's item and count, replacing
        // the displayed item in place.
        var rewardDetail = rewardDetailList[dispItemIdx];
        
        //データ入れ替え
        InitDataView(Cache.mst.GetItemData(rewardDetail.targetId), rewardDetail.num, true);
    }
}
