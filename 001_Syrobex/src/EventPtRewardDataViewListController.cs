/*
 * Shows one event-point reward row. InitDataView stores the reward and its callback and resets the
 * three state objects. It then shows either the claim button, the not-achieved object, or a
 * claimed label, based on the isGetAfter flag and the user's current event points. Last, it hands
 * the item or story data to the base view. ViewUpdate works out the claimed state again from
 * Cache.user.eventData.clearPointRewardIds instead of a flag. The claim button passes ptRewardId
 * to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class EventPtRewardDataViewListController : RewardListBaseDataViewController
{
    [DisplayName("イベントPt")]
    [SerializeField]
    private Text txtEventPt;

    [SerializeField]
    [DisplayName("受取ボタン")]
    private ButtonComponent btnRewardGetButton;

    [DisplayName("受け取り済みor達成済み")]
    [SerializeField]
    private GameObject gmoRewardGetAfter;

    [SerializeField]
    [DisplayName("受け取り済みor達成済み")]
    private Text txtRewardGetAfter;

    [SerializeField]
    [DisplayName("未達成")]
    private GameObject gmoNotReleace;

    private int rewardId;

    private MstEventPtReward ptReward;
    private Action<int> RewardGetCallBack;

    public void InitDataView(MstEventPtReward ptReward, Action<int> RewardGetCallBack, bool isGetAfter)
    {
        rewardId = ptReward.ptRewardId;
        this.ptReward = ptReward;
        this.RewardGetCallBack = RewardGetCallBack;

        txtEventPt.SetLabel(ptReward.eventPt);

        var mstRewardList = Cache.mst.GetEventRewardDetail(ptReward.rewardDetailId);
        var type = ptReward.GetRewardDetailData().rewardType;

        // All three are hidden first, so at most one is turned on below; reward types other than
        // GET_ITEM and STORY_RELEASE end with none shown.
        btnRewardGetButton.gameObject.SafeActive(false);
        gmoRewardGetAfter.SafeActive(false);
        gmoNotReleace.SafeActive(false);

        if (isGetAfter == false)
        {
            // Points needed are compared with <=, so a 1000 pt reward is claimable at exactly 1000
            // pt and not achieved at 999.
            if (ptReward.eventPt <= Cache.user.eventData.eventPt)
            {
                switch (type)
                {
                    case AppDefine.REWARD_TYPE.GET_ITEM:
                    case AppDefine.REWARD_TYPE.STORY_RELEASE:
                        btnRewardGetButton.gameObject.SafeActive(true);
                        btnRewardGetButton.SetBtnInit(OnRewardGetButton);
                        break;
                }
            }
            else
            {
                gmoNotReleace.SafeActive(true);
            }
        }
        else
        {
            // Claimed rows get a different label by type: items read as received, stories as
            // released.
            switch (type)
            {
                case AppDefine.REWARD_TYPE.GET_ITEM:
                    gmoRewardGetAfter.SafeActive(true);
                    txtRewardGetAfter.SetLabel("受取済み");
                    break;
                case AppDefine.REWARD_TYPE.STORY_RELEASE:
                    gmoRewardGetAfter.SafeActive(true);
                    txtRewardGetAfter.SetLabel("解放済み");
                    break;
            }
        }

        // Items use the count of the first detail entry only; other reward types skip the base
        // InitDataView.
        switch (ptReward.GetRewardDetailData().rewardType)
        {
            case AppDefine.REWARD_TYPE.GET_ITEM:
                InitDataView(ptReward.GetRewardData<MstItemData>(), mstRewardList[0].num);
                break;
            case AppDefine.REWARD_TYPE.STORY_RELEASE:
                InitDataView(ptReward.eventId, ptReward.GetRewardData<MstMainStoryData>());
                break;
        }
     }

    void OnRewardGetButton()
    {
        RewardGetCallBack(ptReward.ptRewardId);
    }

    public override void ViewUpdate()
    {
        // The claimed object is hidden first and only turned on again in the claimed branch.
        gmoRewardGetAfter.SafeActive(false);
        btnRewardGetButton.gameObject.SafeActive(false);

        bool isGet = false;
        // The loop checks every id without stopping early; any single match marks the reward as
        // claimed.
        foreach (var getRewardId in Cache.user.eventData.clearPointRewardIds)
        {
            if (getRewardId == rewardId)
            {
                isGet = true;
            }
        }

        // When unclaimed, the button shows only if points are reached; this method does not touch
        // the not-achieved object.
        if (isGet == false)
        {
            if (ptReward.eventPt <= Cache.user.eventData.eventPt)
            {
                btnRewardGetButton.gameObject.SafeActive(true);
                btnRewardGetButton.SetBtnInit(OnRewardGetButton);
            }
            else
            {
                btnRewardGetButton.gameObject.SafeActive(false);
            }
        }
        else
        {
            gmoRewardGetAfter.SafeActive(true);
            btnRewardGetButton.gameObject.SafeActive(false);
        }

        // The base update runs after this row's own state is set.
        base.ViewUpdate();
    }
}
