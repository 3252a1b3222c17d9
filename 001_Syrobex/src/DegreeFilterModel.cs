/*
 * Builds the title list for the change panel from the master titles and the player's owned titles,
 * according to a filter condition. The constructor stores the server response and applies the
 * starting filter at once, so filteredDegreeDatas is set as soon as the object exists. Each
 * UpdateData call also writes the condition to the user key-value store before recomputing the
 * list.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 称号リストフィルタリングモデルクラス
/// </summary>
public class DegreeFilterModel
{
    private DegreeApiData response;
    private List<int> degreeIds = new List<int>();

    // <summary>
    // コンストラクタ
    // フィルタ初期化時に呼ばれる
    // </summary>
    public DegreeFilterModel(AppDefine.SortFilter.Degree filter, DegreeApiData response)
    {
        // The response must be stored before UpdateData runs, because UpdateData reads its owned
        // titles.
        this.response = response;
        UpdateData(filter);
    }

    public List<MstDegreeData> filteredDegreeDatas { get; private set; }

    /// <summary>
    /// フィルタをかけるところ
    /// </summary>
    public void UpdateData(AppDefine.SortFilter.Degree filter)
    {
        //フィルターのデータをそのままKVSに上書きしてます
        SetKvsValue(filter);

        // Starts from every master title; the steps below either replace or narrow this sequence.
        var _data = Cache.mst.degreeData.Values as IEnumerable<MstDegreeData>;

        // 取得したもの
        if (filter.isGet)
        {
            // Replaces the sequence with the titles owned according to the response.
            _data = response.userDegrees.Values.Select(d => d.degreeData);
        }

        // 取得していないもの
        if (filter.isNotGet)
        {
            // Masters whose itemId is not owned. This assignment comes after the owned step, so it
            // wins when both flags are set. For example, masters {1,2,3} with owned {2} gives
            // {1,3}.
            _data = Cache.mst.degreeData.Values.Where(d => !response.userDegrees.Values.Any(r => r.itemId == d.itemId));
        }

        //イベント
        if (filter.isEvent)
        {
            // Keeps entries whose categoryId is not 0.
            _data = _data.Where(d => d.categoryId != 0);
        }

        //その他
        if (filter.isOther)
        {
            // Keeps entries whose categoryId is not 999.
            _data = _data.Where(d => d.categoryId != 999);
        }

        // キャラフィルタ
        if (filter.charaIds.Count > 0)
        {
            // Removes entries whose categoryId appears in charaIds.
            _data = _data.Where(d => !filter.charaIds.Contains(d.categoryId));
        }

        // Sorted by orderNo and turned into a list once, so later reads do not rerun the query.
        filteredDegreeDatas = _data.OrderBy(d => d.orderNo).ToList();
    }

    private void SetKvsValue(AppDefine.SortFilter.Degree filter)
    {
        //キャラID
        AppKvsManager.user.degreeFilterCharaIds = filter.charaIds;
        //キャラグループ
        AppKvsManager.user.degreeFilterGroupIds = filter.groupIds;
        //すべて
        AppKvsManager.user.isDegreeFilterAll = filter.isAll;
        //所持ベース　所持
        AppKvsManager.user.isDegreeFilterGet = filter.isGet;
        //所持ベース　未所持
        AppKvsManager.user.isDegreeFilterNotGet = filter.isNotGet;
        //種類ベース　イベント
        AppKvsManager.user.isDegreeFilterEvent = filter.isEvent;
        //種類ベース　その他
        AppKvsManager.user.isDegreeFilterOther = filter.isOther;
    }
}
