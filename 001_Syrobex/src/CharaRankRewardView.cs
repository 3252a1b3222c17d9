/*
 * Lists a character's ranks that carry a rank-up reward, one CharaRankRewardDataView row each.
 * InitView collects the rank entries whose rankUpReward is not null and builds the list only when
 * at least one exists. Rows follow the dictionary's enumeration order, with no sorting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ランク報酬View.
/// キャラプロフィールのドロップダウンで設定する.特定ランクでの報酬リスト.
/// </summary>
public class CharaRankRewardView : PrefabBehaviour
{
    /// <summary>リストView.</summary>
    [SerializeField] [DisplayNameAttribute("リワードリスト")] DataViewListScrollComponent itemDataViewList;

    const string LISTVIEW_PREFAB_PATH = "Prefabs/Modal/Chara/CharaRankRewardDataView";

    private MstCharaData charaData;

    public void InitView(MstCharaData data)
    {
        if (data == null)
        {
            return;
        }

        charaData = data;
        List<MstCharaRankData> list = new List<MstCharaRankData>();

        IDictionary<int, MstCharaRankData> mstList = Cache.mst.GetCharaRankData(charaData.charaId);
        foreach (KeyValuePair<int, MstCharaRankData> one in mstList) {
            if (one.Value.rankUpReward != null) {
                list.Add(one.Value);
            }
        }

        // Nothing is built when no rank has a reward.
        if (list.Count > 0) {
            MakeItemViewList(list);
        }
    }

    /// <summary>
    /// リストに表示する項目を生成します。
    /// </summary>
    private void MakeItemViewList<T>(List<T> list) where T : class
    {
        //リストビューの数を調整
        if (itemDataViewList != null)
        {
            itemDataViewList.InitData<T>(list, LISTVIEW_PREFAB_PATH, InitItemDataView);
        }
    }

    /// <summary>
    /// リスト内の項目毎に初期化します。
    /// </summary>
    private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        // The prefab at LISTVIEW_PREFAB_PATH must carry a CharaRankRewardDataView.
        CharaRankRewardDataView dataView = prefabComponent as CharaRankRewardDataView;
        dataView.SetData(data as MstCharaRankData);
        dataView.ViewWillApper();
    }
}
