/*
 * Serves the sugoroku event master tables: per-event settings, lap data, map objects, lap rewards,
 * board cells and live missions. Plain tables load through GetMasterData. Lap data, cell lists and
 * mission dictionaries each keep a single-slot cache keyed by the last requested event, group or
 * live id. These caches are rebuilt by a full scan when the key changes and returned as the same
 * reused collection. Map object and reward lookups scan their tables on every call and return new
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスタデータパック.
/// </summary>
public partial class MasterDataPack
{
    /// <summary>
    /// すごろくデータ.
    /// </summary>
    public IDictionary<int, MstEventSugorokuData> dicSugorokuData
    {
        get { return GetMasterData(ref _dicSugorokuData, "m_event_sugoroku", "event_id"); }
    }

    /// <summary>
    /// すごろくデータ取得
    /// </summary>
    /// <returns>すごろくデータ.</returns>
    /// <param name="eventId">イベントID</param>
    public MstEventSugorokuData GetSugorokuData(int eventId)
    {
        return dicSugorokuData.ContainsKey(eventId) ? dicSugorokuData[eventId] : null;
    }

    /// <summary>
    /// すごろくラップデータ
    /// </summary>
    public IDictionary<int, MstEventSugorokuLapData> dicSugorokuLapData
    {
        get { return GetMasterData(ref _dicSugorokuLapData, "m_event_sugoroku_lap", "id"); }
    }

    /// <summary>
    /// すごろくラップデータ取得
    /// </summary>
    /// <returns>すごろくラップデータ.</returns>
    /// <param name="eventId">イベントID</param>
    /// <param name="lap">ラップ</param>
    public MstEventSugorokuLapData GetSugorokuLapData(int eventId, int lap)
    {
        // Rebuilds the per-event lap cache and its highest lap only when the event changes; the
        // reused dictionary drops the previous event's rows.
        if (sugorokuLapEventId != eventId)
        {
            sugorokuLapEventId = eventId;
            maxLapCount = 0;

            if (dicSugorokuLapDataCache == null)
            {
                dicSugorokuLapDataCache = new Dictionary<int, MstEventSugorokuLapData>();
            }
            else
            {
                dicSugorokuLapDataCache.Clear();
            }

            foreach (KeyValuePair<int, MstEventSugorokuLapData> pair in dicSugorokuLapData)
            {
                MstEventSugorokuLapData addData = pair.Value;

                if (eventId == addData.eventId)
                {
                    // A repeated lap for the same event throws on Add.
                    dicSugorokuLapDataCache.Add(addData.lap, addData);

                    if (maxLapCount < addData.lap)
                    {
                        maxLapCount = addData.lap;
                    }
                }
            }
        }

        // Laps beyond the last defined one reuse the last lap's data: with laps 1 to 3 defined,
        // lap 5 becomes 3. An event with no lap rows leaves maxLapCount at 0, so the lookup finds
        // nothing and returns null.
        lap = Mathf.Min(lap, maxLapCount);

        return dicSugorokuLapDataCache.ContainsKey(lap) ? dicSugorokuLapDataCache[lap] : null;
    }

    /// <summary>
    /// すごろくマップオブジェクトデータ
    /// </summary>
    public IDictionary<int, MstEventSugorokuMapObjectData> dicSugorokuMapObjectData
    {
        get { return GetMasterData(ref _dicSugorokuMapObjectData, "m_event_sugoroku_map_object", "id"); }
    }

    /// <summary>
    /// すごろくマップオブジェクトデータ取得
    /// </summary>
    /// <returns>すごろくマップオブジェクトデータ.</returns>
    /// <param name="groupId">グループID</param>
    public List<MstEventSugorokuMapObjectData> GetSugorokuMapObjectData(int groupId)
    {
        var mapObjectDataList = new List<MstEventSugorokuMapObjectData>();

        foreach (KeyValuePair<int, MstEventSugorokuMapObjectData> pair in dicSugorokuMapObjectData)
        {
            MstEventSugorokuMapObjectData addData = pair.Value;

            // Rows from other groups are skipped, and an unmatched group yields an empty list.
            if (groupId == addData.groupId)
            {
                mapObjectDataList.Add(addData);
            }
        }

        return mapObjectDataList;
    }

    /// <summary>
    /// すごろくラップ報酬データ
    /// </summary>
    public IDictionary<int, MstEventSugorokuLapRewardData> dicSugorokuLapRewardData
    {
        get { return GetMasterData(ref _dicSugorokuLapRewardData, "m_event_sugoroku_lap_reward", "id"); }
    }

    /// <summary>
    /// すごろくラップ報酬データリスト取得
    /// </summary>
    /// <returns>すごろくラップ報酬データ.</returns>
    /// <param name="eventId">イベントID</param>
    /// <param name="lap">ラップ</param>
    public List<MstEventSugorokuLapRewardData> GetSugorokuLapRewardList(int eventId, int lap = 0)
    {
        var addDataList = new List<MstEventSugorokuLapRewardData>();

        foreach (KeyValuePair<int, MstEventSugorokuLapRewardData> pair in dicSugorokuLapRewardData)
        {
            MstEventSugorokuLapRewardData addData = pair.Value;

            // Keeps rewards for laps strictly after the given lap. Lap 2 returns rewards for laps
            // 3 and above, and the default 0 returns every reward with a positive lap.
            if (eventId == addData.eventId && lap < addData.lap)
            {
                addDataList.Add(addData);
            }
        }

        return addDataList;
    }

    /// <summary>
    /// マスの出現情報
    /// </summary>
    public IDictionary<int, MstEventSugorokuCellData> dicSugorokuMassData
    {
        get { return GetMasterData(ref _dicSugorokuMassData, "m_event_sugoroku_cell", "id"); }
    }

    /// <summary>
    /// マスの出現情報リスト
    /// </summary>
    /// <returns>マスの出現情報リスト.</returns>
    /// <param name="eventId">イベントID</param>
    /// <param name="group">グループ</param>
    public List<MstEventSugorokuCellData> GetSugorokuMassList(int eventId, int group)
    {
        // The cache is keyed by both event and group. A change in either refills the shared list,
        // which is then sorted ascending by no.
        if (sugorokuMassEventId != eventId || sugorokuMassGroup != group)
        {
            sugorokuMassEventId = eventId;
            sugorokuMassGroup = group;

            if (sugorokuMassList == null)
            {
                sugorokuMassList = new List<MstEventSugorokuCellData>();
            }
            else
            {
                sugorokuMassList.Clear();
            }

            foreach (KeyValuePair<int, MstEventSugorokuCellData> pair in dicSugorokuMassData)
            {
                MstEventSugorokuCellData addData = pair.Value;

                if (eventId == addData.eventId && group == addData.group)
                {
                    sugorokuMassList.Add(addData);
                }
            }

            sugorokuMassList.Sort((a, b) => a.no - b.no);
        }

        return sugorokuMassList;
    }

    /// <summary>
    /// すごろく mission_type: LiveIdで特定できるMission
    /// </summary>
    public IDictionary<int, MstEventSugorokuLiveMissionData> GetSugorokuLiveMissionDictionary(int liveId)
    {
        // Rescans the whole live mission table whenever a different liveId is requested. Results
        // are keyed by missionType, and a repeated type keeps the first row.
        if (sugorokuMissionDataKey != liveId)
        {
            sugorokuMissionDataKey = liveId;

            if (_dicSugorokuMissionData == null)
            {
                _dicSugorokuMissionData = new Dictionary<int, MstEventSugorokuLiveMissionData>();
            }
            else
            {
                _dicSugorokuMissionData.Clear();
            }

            var appData = GetListAll("m_event_sugoroku_live_mission", true);

            // マスタから取得
            foreach (AppData value in appData.getArray)
            {
                var data = new MstEventSugorokuLiveMissionData(value);

                // liveId, missionTypeで結びつけてる
                if (liveId == data.liveId && !_dicSugorokuMissionData.ContainsKey(data.missionType))
                {
                    _dicSugorokuMissionData.Add(data.missionType, data);
                }
            }
        }

        return _dicSugorokuMissionData;
    }
}
