/*
 * A list row for an event point reward. Each Init method stores the reward, the user's event state
 * and a claim callback, and writes the required points to the label. It then turns on at most one
 * of three parts: the claim button, the received or unlocked marker, or the not-reached panel.
 * Last, it passes the item or story data to the base class overloads, which fill in the reward
 * display. ViewUpdate rebuilds the button and marker from the user's list of received reward ids.
 * Pressing the button passes the reward id to the callback the caller supplied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventPtRewardDataView : RewardListBaseDataView
{
    [SerializeField, DisplayName("イベントPt")] Text txtEventPt = null;                     //! 報酬のPt
    [SerializeField, DisplayName("受取ボタン")] ButtonComponent btnRewardGetButton = null;      //! 報酬受け取りボタン
    [SerializeField, DisplayName("受け取り済みor達成済み")] GameObject gmoRewardGetAfter = null;         //! 報酬受け取り後
    [SerializeField, DisplayName("受け取り済みor達成済み")] Text txtRewardGetAfter = null;         //! 報酬受け取り後
    [SerializeField, DisplayName("未達成")] GameObject gmoNotReleace = null;         //! 受け取れない場合

    private int          rewardId;                       //! 報酬ID
    private UserEventData     userEvent;                      //! ユーザーの情報
    private MstEventRewardData reward;                         //! イベント報酬データ
    private Action<int>  RewardGetCallBack;              //! 報酬の受け取りコールバック

    public void InitDataView(MstEventRewardData reward, UserEventData userEvent, Action<int> RewardGetCallBack, bool isGetAfter)
    {
        this.rewardId = reward.id;
        this.reward = reward;
        this.RewardGetCallBack = RewardGetCallBack;
        this.userEvent = userEvent;

        this.txtEventPt.SetLabel(reward.value);
        // マスターに紐付いた実データを取得
        List<MstEventRewardDetail> rewardDetail = Cache.mst.GetEventRewardDetail(reward.rewardDetailId);

        // 最初はすべて隠しておく
        var tmpType = reward.GetRewardDetailData()?.rewardType ?? AppDefine.REWARD_TYPE.NONE;
        // When the reward has no detail data, tmpType is NONE, so neither switch below matches.
        // The button and the marker then stay hidden, and only the point check can still show the
        // not-reached panel.
        btnRewardGetButton.SafeActive(false);
        gmoRewardGetAfter.SafeActive(false);
        gmoNotReleace.SafeActive(false);

        // 済みじゃないとき(受け取り可能 or 受取前！)
        if (!isGetAfter)
        {
            // A null userEvent counts as not reached. Example: with reward.value 500 the button
            // appears at eventPt 500 but not at 499. A reached reward whose type is neither item
            // nor story leaves all three parts hidden.
            if (userEvent != null && reward.value <= this.userEvent.eventPt)
            {
                // 必要Ptに達しているので報酬を受け取ることができる
                switch (tmpType)
                {
                    case AppDefine.REWARD_TYPE.GET_ITEM:    // アイテム報酬
                    case AppDefine.REWARD_TYPE.STORY_RELEASE: // ストーリー報酬
                        btnRewardGetButton.SafeActive(true);
                        this.btnRewardGetButton.SetBtnInit(this.OnRewardGetButton);
                        break;
                }
            }
            else
            {
                // The not-reached panel is the only part shown here, whatever the reward type is.
                gmoNotReleace.SafeActive(true);
            }
        }
        // isGetAfter == true だから受け取り済みとなる
        else
        {
            // An item reward is labelled 受取済み and a story reward 解放済み. Any other type shows no
            // marker at all.
            switch (tmpType)
            {
                case AppDefine.REWARD_TYPE.GET_ITEM:
                    gmoRewardGetAfter.SafeActive(true);
                    this.txtRewardGetAfter.SetLabel("受取済み");
                    break;

                case AppDefine.REWARD_TYPE.STORY_RELEASE:
                    gmoRewardGetAfter.SafeActive(true);
                    this.txtRewardGetAfter.SetLabel("解放済み");
                    break;
            }
        }

        // An item reward reads rewardDetail[0].num, so the detail list that Cache returns for
        // rewardDetailId must hold at least one entry. A story reward looks up its story by the
        // detail's targetId.
        if (null != reward.GetRewardDetailData())
        {
            switch (reward.GetRewardDetailData().rewardType)
            {
                case AppDefine.REWARD_TYPE.GET_ITEM:
                    this.InitDataView(reward.GetRewardDetailData().GetItemData(), rewardDetail[0].num, true);
                    break;

                case AppDefine.REWARD_TYPE.STORY_RELEASE:
                    this.InitDataView(reward.eventId, Cache.mst.GetMainStoryData(reward.GetRewardDetailData().targetId));
                    break;
            }
        }
    }

    /// <summary>
    /// Works the same way as InitDataView, except that a claim needs two thresholds: the event-wide
    /// totalEventPt must reach totalPoint, and the user's own eventPt must reach personalPoint.
    /// </summary>
    public void InitTotalEventPtDataView(MstEventTotalPtReward reward, UserEventData userEvent, Action<int> RewardGetCallBack, bool isGetAfter)
    {
        this.rewardId = reward.id;
        this.reward = reward;
        this.RewardGetCallBack = RewardGetCallBack;
        this.userEvent = userEvent;

        // Converts totalPoint to a string before labelling it, unlike InitDataView, which passes
        // reward.value straight to SetLabel.
        this.txtEventPt.SetLabel(reward.totalPoint.ToString());
        // マスターに紐付いた実データを取得
        List<MstEventRewardDetail> rewardDetail = Cache.mst.GetEventRewardDetail(reward.rewardDetailId);

        // 最初はすべて隠しておく
        var tmpType = reward.GetRewardDetailData()?.rewardType ?? AppDefine.REWARD_TYPE.NONE;
        btnRewardGetButton.SafeActive(false);
        gmoRewardGetAfter.SafeActive(false);
        gmoNotReleace.SafeActive(false);

        // 済みじゃないとき(受け取り可能 or 受取前！)
        if (!isGetAfter)
        {
            // Example: with totalPoint 10000 and personalPoint 300, a user at totalEventPt 12000
            // but eventPt 200 still gets the not-reached panel.
            if (userEvent != null && reward.totalPoint <= this.userEvent.totalEventPt && reward.personalPoint <= this.userEvent.eventPt)
            {
                // 必要Ptに達しているので報酬を受け取ることができる
                switch (tmpType)
                {
                    case AppDefine.REWARD_TYPE.GET_ITEM:    // アイテム報酬
                    case AppDefine.REWARD_TYPE.STORY_RELEASE: // ストーリー報酬
                        btnRewardGetButton.SafeActive(true);
                        this.btnRewardGetButton.SetBtnInit(this.OnRewardGetButton);
                        break;
                }
            }
            else
            {
                gmoNotReleace.SafeActive(true);
            }
        }
        // isGetAfter == true だから受け取り済みとなる
        else
        {
            switch (tmpType)
            {
                case AppDefine.REWARD_TYPE.GET_ITEM:
                    gmoRewardGetAfter.SafeActive(true);
                    this.txtRewardGetAfter.SetLabel("受取済み");
                    break;

                case AppDefine.REWARD_TYPE.STORY_RELEASE:
                    gmoRewardGetAfter.SafeActive(true);
                    this.txtRewardGetAfter.SetLabel("解放済み");
                    break;
            }
        }

        if (null != reward.GetRewardDetailData())
        {
            switch (reward.GetRewardDetailData().rewardType)
            {
                case AppDefine.REWARD_TYPE.GET_ITEM:
                    this.InitDataView(reward.GetRewardDetailData().GetItemData(), rewardDetail[0].num, true);
                    break;

                case AppDefine.REWARD_TYPE.STORY_RELEASE:
                    this.InitDataView(reward.eventId, Cache.mst.GetMainStoryData(reward.GetRewardDetailData().targetId));
                    break;
            }
        }
    }

    public override void ViewUpdate()
    {
        // Hidden before the check, so the received or unlocked marker is shown again only
        // when the reward has been claimed.
        gmoRewardGetAfter.SafeActive(false);
        btnRewardGetButton.SafeActive(false);

        // A reward counts as claimed only when its id is in recievedPointRewardIds. A null
        // userEvent counts as unclaimed, and the next check then keeps the button hidden.
        bool isGet = userEvent != null? this.userEvent.recievedPointRewardIds.Contains(this.rewardId) : false;
        // まだ受け取っていない
        if (!isGet)
        {
            // ポイントが報酬の必要値に達している場合
            if (userEvent != null && reward.value <= this.userEvent.eventPt)
            {
                // Compares eventPt only with reward.value. The not-reached panel set during Init
                // is left as it was.
                btnRewardGetButton.SafeActive(true);
                this.btnRewardGetButton.SetBtnInit(this.OnRewardGetButton);
            }
            else
            {
                btnRewardGetButton.SafeActive(false);
            }
        }
        else
        {
            // すでにお受け取り済みです
            gmoRewardGetAfter.SafeActive(true);
            btnRewardGetButton.SafeActive(false);
        }
        // Calls the base update after this row's own parts have been set.
        base.ViewUpdate();
    }

    /// <summary>
    /// Sends reward.id, which Init also stored in rewardId, so the caller can open its confirmation
    /// for the right reward.
    /// </summary>
    private void OnRewardGetButton()
    {
        // 受け取り確認画面に飛ぶ
        this.RewardGetCallBack(this.reward.id);
    }
}
