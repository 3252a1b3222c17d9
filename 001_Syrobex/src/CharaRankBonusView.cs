/*
 * Shows a character's face, name and current rank stats, then lists how each rank changes those
 * stats compared with the rank before it. InitView looks up the user's rank, fills the header from
 * that rank's data and calls CreatListView. CreatListView sorts all rank entries and builds a
 * CharaRankBonusData for each rank whose three attributes differ from the previous rank. Rows are
 * created from LISTVIEW_PREFAB_PATH and filled in InitItemDataView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ランクボーナスView.
/// キャラページドロップダウン内でランクごとにどのくらいステータスが増えるかのView.
/// </summary>
public class CharaRankBonusView : PrefabBehaviour
{
    /// <summary>キャラ画像・アイコン.</summary>
    [SerializeField] [DisplayNameAttribute("キャラface")]GameImageView faceIcon;
   
    /// <summary>キャラの名前.</summary>
    [SerializeField] [DisplayNameAttribute("キャラ名")] Text txtCharaName;

    /// <summary>今のキャラランク.</summary>
    [SerializeField] [DisplayNameAttribute("現在ランク")] Text txtCurrentRank;

    /// <summary>キャラのlovePt.</summary>
    [SerializeField] [DisplayNameAttribute("love")]Text txtLovePt;

    /// <summary>キャラのpowerPt.</summary>
    [SerializeField] [DisplayNameAttribute("power")]Text txtPowerPt;

    /// <summary>キャラのcoolPt.</summary>
    [SerializeField] [DisplayNameAttribute("cool")]Text txtCoolPt;

    /// <summary>ボーナスリスト.</summary>
    [SerializeField] [DisplayNameAttribute("ボーナスリスト")] DataViewListScrollComponent itemDataViewList;

    const string LISTVIEW_PREFAB_PATH = "Prefabs/Modal/Chara/CharaRankBonusDataView";

    MstCharaData charaData;
    
    public void InitView(MstCharaData data) {

        if (data == null)
        {
            return;
        }

        charaData = data;

        UserCharaData user = Cache.user.GetUserChara(charaData.charaId);

        // Users with no record for this character are treated as rank 1.
        MstCharaRankData rankData = Cache.mst.GetCharaRankData(charaData.charaId, user == null ? 1 : user.charaRank);

        faceIcon.LoadImageName(charaData.GetFaceIconPath(false));
        txtCharaName.SetLabel(charaData.charaName);

        // Face and name are still shown when the rank has no data, but the stats and the bonus
        // list are skipped.
        if (rankData == null) {
            return;
        }

        txtCurrentRank.SetLabel(rankData.charaRank);
        // All three stats use the same Talent text entry, filled with the red, yellow and blue
        // values in turn.
        txtLovePt.SetLabel(AppTextData.GetText("Talent", 1903, rankData.attrRed));
        txtPowerPt.SetLabel(AppTextData.GetText("Talent", 1903, rankData.attrYellow));
        txtCoolPt.SetLabel(AppTextData.GetText("Talent", 1903, rankData.attrBlue));

        CreatListView();
    }

    void CreatListView()
    {
        if (charaData == null)
        {
            return;
        }
        IDictionary<int, MstCharaRankData> rankData = Cache.mst.GetCharaRankData(charaData.charaId);

        var list = new List<CharaRankBonusData>();

        List<MstCharaRankData> mstList = UtilSystem.CastCollectionToList(rankData.Values);
        // Sorting ranks in ascending order makes each entry's predecessor the next lower rank.
        mstList.Sort((a, b) => a.charaRank - b.charaRank);

        //リストを作成していく
        for (int i = 1; i < mstList.Count; i++)
        {
            // Ranks that change no attribute are skipped, and the loop starts at index 1, so the
            // lowest rank never gets a row. Example: ranks 1, 2 and 3 with red 10, 10 and 15, and
            // the other attributes equal, give one row for rank 3 with red +5 and yellow and blue
            // 0.
            if (mstList[i].attrRed == mstList[i - 1].attrRed
                && mstList[i].attrYellow == mstList[i - 1].attrYellow
                && mstList[i].attrBlue == mstList[i - 1].attrBlue
                ) {
                continue;
            }

            CharaRankBonusData data = new CharaRankBonusData(
                    mstList[i].charaId,
                    mstList[i].charaRank,
                    mstList[i].attrRed - mstList[i - 1].attrRed, 
                    mstList[i].attrYellow - mstList[i - 1].attrYellow,
                    mstList[i].attrBlue - mstList[i - 1].attrBlue);

            list.Add(data);
        }

        // If no rank changes anything, the list view is not initialised.
        if (list.Count > 0)
        {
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
    /// リスト内の項目毎に初期化
    /// </summary>
    private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        // The prefab must carry a CharaRankBonusDataView.
        CharaRankBonusDataView bonusDataView = prefabComponent as CharaRankBonusDataView;
        bonusDataView.SetData(data as CharaRankBonusData);
        bonusDataView.ViewWillApper();
    }
}
