/*
 * Serves the event exchange master tables: categories keyed by category_no, exchange entries
 * filtered per event, costs and materials. The category, cost and material tables load through
 * GetMasterData into backing fields. The list methods scan them linearly and return a fresh list
 * on each call. GetExchangeDictionary instead keeps one cached dictionary for the most recently
 * requested event, rebuilding it from m_event_exchange when a different event id arrives.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// マスタデータパック.
/// </summary>
public partial class MasterDataPack
{
    /// <summary>
    /// 交換所カテゴリデータ.
    /// </summary>
    public IDictionary<int, MstExchangeCategoryData> dicExchangeCategoryData
    {
        get { return GetMasterData(ref _dicExchangeCategoryData, "m_event_exchange_category", "category_no"); }
    }

    /// <summary>
    /// 交換所カテゴリデータ取得
    /// </summary>
    /// <returns>交換所カテゴリデータ</returns>
    /// <param name="id">カテゴリID</param>
    public MstExchangeCategoryData GetExchangeCategory(int id)
    {
        // Returns null for an unknown category id instead of throwing.
        return dicExchangeCategoryData.ContainsKey(id) ? dicExchangeCategoryData[id] : null;
    }

    /// <summary>
    /// 交換所カテゴリデータリスト取得
    /// </summary>
    /// <returns>交換所カテゴリデータリスト</returns>
    public List<MstExchangeCategoryData> GetExchangeCategoryList()
    {
        var list = new List<MstExchangeCategoryData>();

        // Reads the shared Cache.mst instance rather than this object's own table.
        foreach (var data in Cache.mst.dicExchangeCategoryData)
        {
            list.Add(data.Value);
        }

        // Sorts ascending by no; for example, nos 3, 1, 2 come out as 1, 2, 3.
        list.Sort((a, b) => a.no - b.no);

        return list;
    }

    /// <summary>
    /// 交換所データ取得（ディクショナリー）
    /// </summary>
    /// <returns>交換所マスタデータ</returns>
    /// <param name="eventId">イベントID</param>
    public IDictionary<int, MstExchangeData> GetExchangeDictionary(int eventId)
    {
        // Only a change of event id triggers a rebuild. The same dictionary instance is cleared
        // and refilled, so a dictionary returned earlier for another event changes its contents
        // too.
        if (exchangeDataKey != eventId)
        {
            exchangeDataKey = eventId;

            if (_dicExchangeData == null)
            {
                _dicExchangeData = new Dictionary<int, MstExchangeData>();
            }
            else
            {
                _dicExchangeData.Clear();
            }

            var appData = GetListAll(
                "m_event_exchange",
                true
            );

            // マスタから取得
            foreach (AppData value in appData.getArray)
            {
                var data = new MstExchangeData(value);

                // Rows for other events are skipped, and a repeated exchangeId keeps the first
                // row.
                if (eventId == data.eventId && !_dicExchangeData.ContainsKey(data.exchangeId))
                {
                    _dicExchangeData.Add(data.exchangeId, data);
                }
            }
        }

        return _dicExchangeData;
    }

    /// <summary>
    /// 交換所コストデータ.
    /// </summary>
    public IDictionary<int, MstExchangeCostData> dicExchangeCostData
    {
        get { return GetMasterData(ref _dicExchangeCostData, "m_event_exchange_cost", "id"); }
    }

    /// <summary>
    /// 交換所コストデータリスト取得.
    /// </summary>
    /// <returns>交換所コストデータ.</returns>
    /// <param name="costId">コストID</param>
    public List<MstExchangeCostData> GetExchangeCostList(int costId)
    {
        var addDataList = new List<MstExchangeCostData>();

        foreach (KeyValuePair<int, MstExchangeCostData> pair in dicExchangeCostData)
        {
            // An unmatched costId yields an empty list, not null.
            if (costId == pair.Value.costId)
            {
                addDataList.Add(pair.Value);
            }
        }

        return addDataList;
    }

    /// <summary>
    /// 交換所素材データ.
    /// </summary>
    public IDictionary<int, MstExchangeMaterialData> dicExchangeMaterialData
    {
        get { return GetMasterData(ref _dicExchangeMaterialData, "m_event_exchange_material", "id"); }
    }

    /// <summary>
    /// 交換所素材データリスト取得
    /// </summary>
    /// <returns>交換所素材データ.</returns>
    /// <param name="eventId">イベントID</param>
    public List<MstExchangeMaterialData> GetExchangeMaterialList(int eventId)
    {
        var addDataList = new List<MstExchangeMaterialData>();

        foreach (KeyValuePair<int, MstExchangeMaterialData> pair in dicExchangeMaterialData)
        {
            // An event with no material rows yields an empty list, not null.
            if (eventId == pair.Value.eventId)
            {
                addDataList.Add(pair.Value);
            }
        }

        return addDataList;
    }
}
