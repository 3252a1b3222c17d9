/*
 * A ranking reward row. InitDataView shows either a single rank or a rank range, rebuilds one
 * child reward view per reward detail, and then sets isUpdate. On the next Update, the heights of
 * this object's direct children are summed into its own LayoutElement, and heightPlus is added on
 * top for the parent's LayoutElement. That resize runs once per InitDataView call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventRankingRewardListDataView : PrefabBehaviour
{
    [SerializeField, DisplayName("通常ラベル")] GameObject gmoNormalLabel = null;
    [SerializeField]                      GameObject objRankMutiple = null; //! ランキングの複数表示
    [SerializeField, DisplayName("ランキング前")] Text txtRankTop = null;          //! ランキング表示前
    [SerializeField, DisplayName("ランキング後ろ")] Text txtRankButtom = null;       //! ランキング表示後ろ
    [SerializeField]                      GameObject objRankSingle = null;  //! ランキングの単一表示
    [SerializeField, DisplayName("ランキング単一")] Text txtRankSingle = null;       //! ランキング単一表示
    [SerializeField, DisplayName("ランク報酬親")] Transform tranRewardParent = null; //! ランク報酬
    [SerializeField, DisplayName("レイアウトエレメント")] LayoutElement layoutElement = null;             // サイズ計算する親
    [SerializeField, DisplayName("縦サイズ余剰幅")] float heightPlus = 0f;

    /// <summary>
    /// A one-shot flag. InitDataView sets it and Update clears it after one pass.
    /// </summary>
    bool isUpdate;                          // 変更

    public void Update()
    {
        if (isUpdate)
        {
            if (null != layoutElement)
            {
                var height = 0.0f;

                // children 分回す
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    // Every direct child must be a RectTransform, because the cast gives null
                    // otherwise and the next line reads it.
                    var tmpObj = this.transform.GetChild(i) as RectTransform;
                    height += tmpObj.sizeDelta.y;
                }

                // 表示部分の高さを変更する
                layoutElement.minHeight = height;

                // なぜか、Textが被るので、親のれいあうとを調整したら防げたので、それっぽい値を加算し、親に指定
                var contentLayout = this.transform.parent.gameObject.GetComponent<LayoutElement>();
                // Example: children of height 40 and 60 with heightPlus 10 give this element a
                // minHeight of 100 and the parent's LayoutElement a minHeight of 110.
                height += heightPlus;
                contentLayout.minHeight = height;

            }
            // The flag is cleared even when layoutElement is null, so the resize is skipped for
            // that init rather than retried.
            isUpdate = false;
        }
    }

    public void InitDataView(MstEventRankingReward mstRankingReward)
    {
        var beforeRank = Cache.mst.GetRankingRewardBeforeRank(mstRankingReward.eventId, mstRankingReward.rankingRewardId);
        // Example: if GetRankingRewardBeforeRank returns 4 and rankFrom is 4, the row shows "4".
        // If rankFrom is 10, it shows "4〜" and "10".
        if (beforeRank == mstRankingReward.rankFrom)
        {
            // 単一作成
            objRankMutiple.SafeActive(false);
            objRankSingle.SafeActive(true);
            this.txtRankSingle.SetLabel(mstRankingReward.rankFrom);
        }
        else
        {
            // 複数作成
            objRankMutiple.SafeActive(true);
            objRankSingle.SafeActive(false);
            this.txtRankTop.SetLabel(Cache.mst.GetRankingRewardBeforeRank(mstRankingReward.eventId, mstRankingReward.rankingRewardId) + "〜");
            this.txtRankButtom.SetLabel(mstRankingReward.rankFrom);
        }

        // 子オブジェクトがいれば、削除
        tranRewardParent.DestroyChildObject();
        // When the detail list is null, no child views are added, but the row still resizes and
        // appears.
        List<MstEventRewardDetail> rewardBase = mstRankingReward.GetRewardDetailList();

        if (null != rewardBase)
        {
            foreach (MstEventRewardDetail data in rewardBase)
            {
                // Each detail gets its own new instance, loaded from Resources.
                GameObject cloneObj = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Event/Parts/RankRewardListDataView", typeof(GameObject))));    // オブジェクト取得
                RewardListBaseDataView cloneMissionDataView = cloneObj.GetComponent<RewardListBaseDataView>();

                if (null != cloneMissionDataView)
                {
                    cloneMissionDataView.gameObject.transform.SetParent(tranRewardParent);
                    // SetParent keeps the world transform by default, which can change localScale
                    // under a scaled parent, so the scale is set back to one.
                    cloneMissionDataView.transform.localScale = new Vector3(1, 1, 1);       // スケールをリセット
                    cloneMissionDataView.InitDataView(data.GetItemData(), data.num, true);
                    cloneMissionDataView.ViewWillApper();
                }
            }
        }
        // Set after the children are added, so that the next Update measures the new layout.
        isUpdate = true;
        this.ViewWillApper();
    }
}
