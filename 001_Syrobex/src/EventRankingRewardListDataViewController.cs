/*
 * Row for one ranking reward tier. InitDataView sets the state labels and wires the claim button.
 * It shows the rank range and rebuilds one reward view per detail entry from a Resources prefab.
 * It then sets isUpdate so the next Update sets the row heights. Update adds up the heights of the
 * row's own children into its LayoutElement, and adds heightPlus to that for the parent's
 * LayoutElement. The claim button logs the active event's result and close times, then runs the
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EventRankingRewardListDataViewController : PrefabBehaviour
{
    [DisplayName("通常ラベル")]
    [SerializeField]
    private GameObject gmoNormalLabel;

    [DisplayName("獲得ラベル")]
    [SerializeField]
    private GameObject gmoGetLabel;

    [DisplayName("受け取りボタン")]
    [SerializeField]
    private ButtonComponent btnRewardGet;

    [SerializeField]
    [DisplayName("受け取り済みボタン")]
    private GameObject gmoRewardAlreadyGet;

    [DisplayName("ランキング前")]
    [SerializeField]
    private Text txtRankTop;

    [SerializeField]
    [DisplayName("ランキング後ろ")]
    private Text txtRankButtom;

    [SerializeField]
    [DisplayName("ランク報酬親")]
    private Transform tranRewardParent;

    [SerializeField]
    [DisplayName("レイアウトエレメント")]
    private LayoutElement layoutElement;

    [SerializeField]
    [DisplayName("縦サイズ余剰幅")]
    private float heightPlus;

    Action RankingRewardGet;

    bool isListInit;
    bool isUpdate;

    public void Update()
    {
        // Height is measured once per InitDataView; the flag is cleared after the pass.
        if(isUpdate == true)
        {
            if(null != layoutElement)
            {
                float height = 0;
                // Each child must be a RectTransform; two children of 80 and 120 give a minHeight
                // of 200 and a parent minHeight of 200 + heightPlus.
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    var rectT = (RectTransform)this.transform.GetChild(i);
                    height += rectT.sizeDelta.y;
                }
 
                layoutElement.minHeight = height;
                var objLayoutElemnt = this.transform.parent.gameObject.GetComponent<LayoutElement>();
                height += heightPlus;
                objLayoutElemnt.minHeight = height;
            }

            isUpdate = false;
        }
    }


    public void InitDataView(MstEventRankingReward mstRankingReward, Action RankingRewardGet)
    {
        this.RankingRewardGet = RankingRewardGet;
        SetNormalLabel(mstRankingReward);
        btnRewardGet.SetBtnInit(OnRewardGetButton);
        // The top text is the rank returned for the previous tier followed by a wave dash; the
        // bottom text is this tier's rankFrom.
        txtRankTop.SetLabel(Cache.mst.GetRankingRewardBeforeRank(mstRankingReward.eventId, mstRankingReward.rankingRewardId) + "〜");
        txtRankButtom.SetLabel(mstRankingReward.rankFrom);
        // Old reward views are destroyed first so calling again does not add duplicates.
        tranRewardParent.DestroyChildObject();

        foreach (var rankingRewardDetail in mstRankingReward.GetRewardDetailList())
        {
            GameObject gmo = Instantiate(Resources.Load("Prefabs/Event/Parts/RankRewardListDataView", typeof(GameObject))) as GameObject;
            var rewardList = gmo.GetComponent<RewardListBaseDataViewController>();
            // Only instances that carry a RewardListBaseDataViewController are parented and set
            // up.
            if (null != rewardList)
            {
                // After reparenting, the scale is reset to 1 so the view keeps its prefab size
                // under tranRewardParent.
                rewardList.gameObject.transform.parent = tranRewardParent;
                rewardList.transform.localScale = new Vector3(1, 1, 1);
                rewardList.InitDataView(rankingRewardDetail.GetItemData(), rankingRewardDetail.num);
                rewardList.ViewWillApper();
            }
        }

        // Height is not measured here; it is deferred to the next Update, after the new children
        // exist.
        isUpdate = true;
        base.ViewWillApper();
    }

    void SetNormalLabel(MstEventRankingReward mstRankingReward)
    {
        // Three states: not earnable shows only the normal label; earnable and not received shows
        // the get label and button; earnable and received shows the get label and the received
        // marker.
        gmoNormalLabel.SafeActive(!mstRankingReward.isGetPossible);
        gmoGetLabel.SafeActive(mstRankingReward.isGetPossible);
        btnRewardGet.SafeActive(mstRankingReward.isGetPossible && !mstRankingReward.receivedReward);
        gmoRewardAlreadyGet.SafeActive(mstRankingReward.isGetPossible && mstRankingReward.receivedReward);
    }

    void OnRewardGetButton()
    {
        // Both logs index Cache.mst.eventData with GetActiveEventId before the callback runs.
        AppDebug.Log("result"+ Cache.mst.eventData[Cache.mst.GetActiveEventId()].resultFrom, "Develop");
        AppDebug.Log("close" + Cache.mst.eventData[Cache.mst.GetActiveEventId()].closeFrom, "Develop");
        RankingRewardGet();
    }
        
}
