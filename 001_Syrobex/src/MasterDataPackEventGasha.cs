/*
 * Looks up event, event-growth, fan club, scrounge and gacha master data for the MasterDataPack
 * partial class. Event queries all begin from eventData and narrow it by state, type, inSession or
 * id. Later helpers chain on them: GetStartEventId feeds the spot and token-item lookups, and the
 * reward helpers compare a UserEventData's points with reward thresholds before removing ids
 * already received. Most tables are loaded on first property access into underscore fields, either
 * through GetMasterData or by grouping GetListAll rows into nested dictionaries, and later calls
 * reuse them. Getters that read those fields directly depend on the matching property having run
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class MasterDataPack
{
    /// <summary>
    /// イベントデータリストを取得
    /// </summary>
    /// <returns></returns>
    public List<MstEventData> GetActiveEventList(AppDefine.EVENT_TYPE type = AppDefine.EVENT_TYPE.NONE)
    {
        // A new list is built on each call, so callers may change the result without affecting
        // eventData.
        List<MstEventData> ret = new List<MstEventData>();

        foreach(MstEventData data in eventData.Values)
        {
            // With type NONE, the default, every event type passes this test; any other value
            // keeps only events of exactly that type.
            if(AppDefine.EVENT_TYPE.NONE == type || type == data.eventType)
            {
                // Active here means any state other than NOT_ACTIVE or CLOSE, so states before or
                // after START are included.
                if(data.state != AppDefine.EVENT_STATUS.NOT_ACTIVE && data.state != AppDefine.EVENT_STATUS.CLOSE)
                {
                    ret.Add(data);
                }
            }
        }

        return ret;
    }
    /// <summary>
    /// 開催中イベントリスト取得
    /// </summary>
    public List<MstEventData> GetStartEventList(AppDefine.EVENT_TYPE type = AppDefine.EVENT_TYPE.NONE)
    {
        // Narrower than GetActiveEventList: only START counts, so an event in any other non-closed
        // state is left out. The result follows the enumeration order of eventData.Values.
        List<MstEventData> ret = new List<MstEventData>();

        foreach(MstEventData data in eventData.Values)
        {
            if(type == AppDefine.EVENT_TYPE.NONE || type == data.eventType)
            {
                if(data.state == AppDefine.EVENT_STATUS.START)
                {
                    ret.Add(data);
                }
            }
        }

        return ret;
    }
    /// <summary>
    /// 開催中のイベント取得
    /// </summary>
    /// <returns></returns>
    public MstEventData GetStartEvent()
    {
        // Takes the first START event of any type. When several are running at once, which one is
        // returned depends on eventData's enumeration order. Null when none is in START.
        List<MstEventData> eventList = GetStartEventList();

        foreach(MstEventData data in eventList)
        {
            if(data.state == AppDefine.EVENT_STATUS.START)
            {
                return data;
            }
        }
        return null;
    }


    /// <summary>
    /// 開催中のイベント取得
    /// </summary>
    /// <returns></returns>
    public MstEventData GetStartEventType(AppDefine.EVENT_TYPE type = AppDefine.EVENT_TYPE.NONE)
    {
        // Here type is compared directly with data.eventType, so NONE is not treated as any type,
        // as it is in the list methods. The search runs over all active events and returns the
        // first START one of that type, or null.
        List<MstEventData> eventList = GetActiveEventList();

        foreach(MstEventData data in eventList)
        {
            if(data.state == AppDefine.EVENT_STATUS.START && data.eventType == type)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// 開催中のイベントID取得
    /// </summary>
    /// <returns></returns>
    public int GetStartEventId()
    {
        // Returns 0 when no event is in START. GetEventSpot and GetStartEventItem pass that 0 on
        // as an event id, so whatever is keyed on 0 decides what they get.
        MstEventData data = GetStartEvent();
        if(data != null)
        {
            return data.eventId;
        }
        return 0;
    }

    /// <summary>
    /// 開催中のイベントデータ取得
    /// </summary>
    /// <returns></returns>
    public MstEventData GetActiveEventData(int eventId)
    {
        // Filters the active list on inSession rather than on state. A START event with inSession
        // false is not returned, while an event in another non-closed state with inSession true
        // is.
        List<MstEventData> eventList = GetActiveEventList();

        foreach(MstEventData data in eventList)
        {
            if(data.inSession && data.eventId == eventId)
            {
                return data;
            }
        }

        return null;
    }


    /// <summary>
    /// 開催中のイベントデータ取得
    /// </summary>
    /// <returns></returns>
    public MstEventData GetStartEventData(int eventId)
    {
        // Returns the event with this id only if its state is START. Otherwise, including for an
        // unknown id, the result is null.
        List<MstEventData> eventList = GetStartEventList();

        foreach(MstEventData data in eventList)
        {
            if(data.eventId == eventId)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// 指定スポットのイベントスポット情報取得
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="spotId"></param>
    /// <returns></returns>
    public MstEventSpot GetEventSpot( int eventId, int spotId )
    {
        // eventSpotData maps an event id to a collection of spots. The search is linear, skips
        // null entries and returns the first spot whose mapSpotId matches.
        if( eventSpotData.ContainsKey( eventId ) )
        {
            foreach(MstEventSpot data in eventSpotData[ eventId ] )
            {
                if( data != null && data.mapSpotId == spotId )
                {
                    return data;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// イベントスポット情報取得
    /// </summary>
    /// <returns></returns>
    public MstEventSpot GetEventSpot()
    {
        // The current START event's id (0 if none) selects the spot list, and GetEventSpotOne
        // takes its first entry.
        int eventId = GetStartEventId();

        return GetEventSpotOne( eventId );
    }

    public MstEventSpot GetEventSpotOne( int eventId )
    {
        // The Count check guards the [0] index, so an event with an empty spot list gives null,
        // the same as an unknown event id.
        if( eventSpotData.ContainsKey( eventId ) && eventSpotData[ eventId ].Count > 0 )
        {
            return eventSpotData[ eventId ][ 0 ];
        }
        return null;
    }


    /// <summary>
    /// 今開催中のイベントで必要なトークンデータ取得
    /// </summary>
    /// <returns></returns>
    public MstItemData GetStartEventItem()
    {
        // Chains three lookups: the running event's id, its macaron record, then the token item
        // from Cache.mst.item keyed by tokenItemId. Returns null when GetEventMacaron yields no
        // record.
        MstEventMacaron data = GetEventMacaron( GetStartEventId() );
        if(data != null)
        {
            return Cache.mst.item[ data.tokenItemId ];
        }
        return null;
    }

    /// <summary>
    /// 次に獲得できる報酬データを取得
    /// </summary>
    /// <param name="eventPt"></param>
    /// <returns></returns>
    public MstEventPtReward GetTopNextPtReward(int eventId,int eventPt,out int count)
    {
        List<MstEventPtReward> list = Cache.mst.GetEventPtRewardList(eventId);

        MstEventPtReward ret = null;
        // An out parameter must be set on every path, so count is assigned before the loop, which
        // also covers an empty list.
        count = 0;
        int size = list.Count;
        // The loop counts thresholds already reached and stops at the first one above eventPt. The
        // result is the next reward, and count is how many precede it, only when the list is in
        // ascending eventPt order. Example: with thresholds 100, 200, 300 and eventPt 250, count
        // is 2 and the 300 entry is returned. eventPt 300 or more gives count 3 and null, and an
        // empty list gives 0 and null.
        for (int i = 0; i < size; i++)
        {
            int val = list[i].eventPt;
            // A threshold equal to eventPt counts as reached, the same as the <= test in
            // GetAcquisitionPossible.
            if (eventPt >= val)
            {
                count++;
            }
            else
            {
                ret = list[i];
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// 獲得可能な報酬リストを返す
    /// </summary>
    /// <returns></returns>
    public List<MstEventPtReward> GetAcquisitionPossible(UserEventData userEvent)
    {
        List<MstEventPtReward> ret = new List<MstEventPtReward>();

        // Every reward whose eventPt threshold is at or below the user's current points is
        // included, whether or not it has already been received. GetNotGetReward removes the
        // received ones.
        foreach (MstEventPtReward data in GetEventPtRewardList(userEvent.eventId))
        {
            if (data.eventPt <= userEvent.eventPt)
            {
                ret.Add(data);
            }
        }

        return ret;
    }

    /// <summary>
    /// 未獲得のリターンリストを返す
    /// </summary>
    /// <param name="userEvent"></param>
    /// <returns></returns>
    public List<MstEventPtReward> GetNotGetReward( UserEventData userEvent)
    {
        List<MstEventPtReward> ret = new List<MstEventPtReward>();

        // Starts from the reachable rewards returned by Cache.mst.GetAcquisitionPossible and drops
        // any whose id appears in recievedPointRewardIds. The inner scan is linear, so the cost
        // grows with rewards times received ids.
        foreach( MstEventPtReward data in Cache.mst.GetAcquisitionPossible( userEvent ) )
        {
            bool isGet = false;

            // 獲得済みのをチェック
            foreach(int getRewardId in userEvent.recievedPointRewardIds )
            {
                if( data.id == getRewardId )
                {
                    isGet = true;
                    break;
                }
            }
            if( !isGet )
            {
                ret.Add(data);
            }
        }

        return ret;
    }

    /// <summary>
    /// 獲得可能な累計報酬リストを返す
    /// </summary>
    /// <param name="userEvent"></param>
    /// <returns></returns>
    public List<MstEventTotalPtReward> GetTotalPtAcquisitionPossible(UserEventData userEvent)
    {
        List<MstEventTotalPtReward> ret = new List<MstEventTotalPtReward>();

        foreach (MstEventTotalPtReward data in GetTotalPtRewardList(userEvent.eventId))
        {
            // Both conditions must hold: the shared totalEventPt must reach totalPoint, and the
            // user's own eventPt must reach personalPoint. Example: with totalPoint 1000 and
            // personalPoint 50, a user at totalEventPt 1200 and eventPt 40 does not get the reward
            // until their own points reach 50.
            if (data.totalPoint <= userEvent.totalEventPt && data.personalPoint <= userEvent.eventPt)
            {
                ret.Add(data);
            }
        }

        return ret;
    }

    /// <summary>
    /// 未獲得の累計リターンリストを返す
    /// </summary>
    /// <param name="userEvent"></param>
    /// <returns></returns>
    public List<MstEventTotalPtReward> GetNotGetTotalReward(UserEventData userEvent)
    {
        List<MstEventTotalPtReward> ret = new List<MstEventTotalPtReward>();

        // Same subtraction as GetNotGetReward, but checked against recievedTotalPointRewradIds,
        // the received list for cumulative rewards.
        foreach (MstEventTotalPtReward data in Cache.mst.GetTotalPtAcquisitionPossible(userEvent))
        {
            bool isGet = false;

            // 獲得済みのをチェック
            foreach (int getRewardId in userEvent.recievedTotalPointRewradIds)
            {
                if (data.id == getRewardId)
                {
                    isGet = true;
                    break;
                }
            }
            if (!isGet)
            {
                ret.Add(data);
            }
        }

        return ret;
    }

    /// <summary>
    /// 指定するイベントタイプのイベントに遊びにこれるかどうかを返す
    /// </summary>
    /// <param name="type"></param>
    public bool GetEventTypeStartCheck(AppDefine.EVENT_TYPE type = AppDefine.EVENT_TYPE.NONE)
    {
        // Searches the active list, but both branches still require START. The result is true when
        // some START event exists (NONE) or when some START event of the given type exists.
        List<MstEventData> eventList = GetActiveEventList();

        if (type == AppDefine.EVENT_TYPE.NONE)
        {
            foreach (MstEventData data in eventList)
            {
                if (data.state == AppDefine.EVENT_STATUS.START)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            // 指定タイプのイベント開催かどうか
            foreach (MstEventData data in eventList)
            {
                if (data.eventType == type)
                {
                    if (data.state == AppDefine.EVENT_STATUS.START)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public bool CheckInSessionEventType(AppDefine.EVENT_TYPE type)
    {
        // Passing type into GetActiveEventList makes NONE match every type here. The test is on
        // inSession, not on state, so the answer can differ from GetEventTypeStartCheck for the
        // same type.
        List<MstEventData> eventList = GetActiveEventList(type);
        foreach (MstEventData data in eventList)
        {
            if (data.inSession)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// イベントにおけるライブデータを取得
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="liveId"></param>
    /// <returns></returns>
    public MstEventLive GetEventLiveData(int eventId, int liveId)
    {
        // eventLiveData is nested by event id, then live id. Both keys are checked first, so an
        // unknown pair returns null instead of indexing a missing key.
        if (eventLiveData.ContainsKey(eventId) && eventLiveData[eventId].ContainsKey(liveId))
        {
            return eventLiveData[eventId][liveId];
        }
        return null;
    }

    /// <summary>
    /// レベルに応じたマカロン消費量を返す
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="difficulty"></param>
    /// <returns></returns>
    public int GetNeedEventItemNumByDifficulty(int eventId, AppDefine.LIVE_DIFFICULTY difficulty)
    {
        // Walks the event's lives and returns the tokenItemNum of the first one whose MstLiveData
        // difficulty matches; lives with no live data are skipped. When several lives share a
        // difficulty, the winner depends on the inner collection's enumeration order. Returns 0
        // when the event is unknown or no difficulty matches.
        if (eventLiveData.ContainsKey(eventId))
        {
            foreach (MstEventLive data in eventLiveData[eventId].Values)
            {
                MstLiveData liveData = GetLiveData(data.liveId);
                if(liveData != null)
                {
                    if( liveData.difficulty == difficulty )
                    {
                        return data.tokenItemNum;
                    }
                }
            }
        }

        return 0;
    }

    // イベント成長------
    public  IDictionary<int, MstEventGrowthData>    dicEventGrowthData          { get { return GetMasterData( ref _dicEventGrowthData        , "m_event_growth"              , "event_id"            ); } }

    public MstEventGrowthData GetEventGrowthData( int eventId )
    {
        // Loaded through GetMasterData keyed by event_id, so there is at most one growth record
        // per event. An unknown id gives null.
        return dicEventGrowthData.ContainsKey(eventId) ? dicEventGrowthData[eventId] : null;
    }

    public List<MstEventGrowthStageData> GetEventGrowthStageList(int eventId)
    {
        // The stage table is built on the first call and kept in dicEventGrowthStageData. Later
        // calls, for any event id, reuse it without reading m_event_growth_stage again.
        if( dicEventGrowthStageData == null )
        {
            dicEventGrowthStageData = new Dictionary<int, List<MstEventGrowthStageData>>();
            AppData response = GetListAll( "m_event_growth_stage", true );

            foreach( AppData record in response.getArray )
            {
                // Rows are grouped by event_id in the order the table returns them. No sort is
                // applied, so stage order within an event is the source order.
                int nEventId                            = (int)record[ "event_id" ];
                List< MstEventGrowthStageData > info    = null;

                if( !dicEventGrowthStageData.ContainsKey(nEventId) )
                {
                    dicEventGrowthStageData.Add( nEventId, new List<MstEventGrowthStageData>() );
                }
                info = dicEventGrowthStageData[ nEventId ];
                info.Add( new MstEventGrowthStageData( record ) );
            }
        }

        // An unknown event id gives null, not an empty list.
        return dicEventGrowthStageData.ContainsKey(eventId) ? dicEventGrowthStageData[eventId] : null;
    }
    
    /// <summary>
    /// Gets the event growth item list.
    /// </summary>
    public IDictionary<int, MstEventGrowthItemData> dicEventGrowthItemData  { get { return GetMasterData( ref _dicEventGrowthItemData , "m_event_growth_item"       , "id" ); } }

    public MstEventGrowthItemData GetEventGrowthItemData(int id)
    {
        return dicEventGrowthItemData.ContainsKey(id) ? dicEventGrowthItemData[id] : null;
    }

    public List<MstEventGrowthItemData> GetEventGrowthItemList(int eventId)
    {
        // Scans every growth item on each call and keeps those for this event, sorted ascending by
        // orderNo. An event with no items gives an empty list.
        List<MstEventGrowthItemData> lst = new List<MstEventGrowthItemData>();
        foreach (KeyValuePair<int, MstEventGrowthItemData> val in dicEventGrowthItemData)
        {
            if (eventId == val.Value.eventId)
            {
                lst.Add(val.Value);
            }
        }

        lst.Sort(delegate(MstEventGrowthItemData a, MstEventGrowthItemData b)
            {
            return a.orderNo - b.orderNo;
            }
        );
        return lst;
    }

    /// <summary>
    /// Gets the event growth mission list.
    /// </summary>
    public IDictionary< int, IDictionary<int, MstEventGrowthMissionData > > dicEventGrowthMissionData
    {
        get
        {
            // Built once on first access: rows are grouped by event_id, then keyed by missionId
            // within each event.
            if( _dicEventGrowthMissionData == null )
            {
                _dicEventGrowthMissionData = new Dictionary<int, IDictionary<int, MstEventGrowthMissionData> >();

                AppData response = GetListAll( "m_event_growth_mission", true );

                foreach( AppData record in response.getArray )
                {
                    int nEventId                                = (int)record[ "event_id" ];
                    IDictionary< int, MstEventGrowthMissionData > info    = null;

                    if( !_dicEventGrowthMissionData.ContainsKey(nEventId) )
                    {
                        _dicEventGrowthMissionData.Add( nEventId, new Dictionary<int, MstEventGrowthMissionData>() );
                    }
                    info = _dicEventGrowthMissionData[nEventId];

                    MstEventGrowthMissionData growthMissionData = new MstEventGrowthMissionData( record );
                    // When two rows share an event and a missionId, the later row replaces the
                    // earlier, so the table's last row wins.
                    if( info.ContainsKey(growthMissionData.missionId) )
                    {
                        info[growthMissionData.missionId] = growthMissionData;
                    }
                    else
                    {
                        info.Add(growthMissionData.missionId, growthMissionData);
                    }
                }
            }

            return _dicEventGrowthMissionData;
        }
    }

    public MstEventGrowthMissionData GetEventGrowthMissionData(int eventId, int missionId)
    {
        if( dicEventGrowthMissionData.ContainsKey(eventId) )
        {
            // Both levels are checked, so an unknown event or mission gives null.
            return dicEventGrowthMissionData[eventId].ContainsKey(missionId) ? dicEventGrowthMissionData[eventId][missionId] : null;
        }
        return null;
    }

    public MstEventGrowthMissionData GetEventGrowthMissionList(int eventId, int stageNo)
    {
        if( dicEventGrowthMissionData.ContainsKey(eventId) )
        {
            // Returns the first mission with a matching stageNo, not a list. If several missions
            // share a stage, which one comes back depends on the inner dictionary's enumeration
            // order. Null when nothing matches.
            foreach( KeyValuePair< int, MstEventGrowthMissionData > val in dicEventGrowthMissionData[eventId] )
            {
                if( stageNo == val.Value.stageNo )
                {
                    return val.Value;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the event growth mission reward.
    /// </summary>
    /// <value>The dic event growth mission reward data.</value>
    public  IDictionary<int, MstEventGrowthMissionRewardData>   dicEventGrowthMissionRewardData { get { return GetMasterData( ref _dicEventGrowthMissionRewardData, "m_event_growth_mission_reward", "id" ); } }

    public MstEventGrowthMissionRewardData MstEventGrowthMissionRewardData(int id)
    {
        return dicEventGrowthMissionRewardData.ContainsKey(id) ? dicEventGrowthMissionRewardData[id] : null;
    }

    public List<MstEventGrowthMissionRewardData> GetMstEventGrowthMissionRewardList(int rewardId)
    {
        // rewardId groups several rows. The whole table is scanned on each call, and matches come
        // back unsorted in the dictionary's enumeration order.
        List<MstEventGrowthMissionRewardData> lst = new List<MstEventGrowthMissionRewardData>();
        foreach (KeyValuePair<int, MstEventGrowthMissionRewardData> data in dicEventGrowthMissionRewardData)
        {
            if (rewardId == data.Value.rewardId)
            {
                lst.Add(data.Value);
            }
        }
        return lst;
    }


    /// <summary>
    /// イベントのメインキャラデータリストです
    /// </summary>
    /// <value>The dic event top chara data.</value>
    public  IDictionary<int, List<MstEventTopCharaData>>            dicEventTopCharaData        
    { 
        get
        {
            // Built once on first access: rows are grouped by event_id, then each event's list is
            // sorted ascending by orderNo.
            if( _dicEventTopCharaData == null )
            {
                _dicEventTopCharaData = new Dictionary< int, List<MstEventTopCharaData>>();

                AppData response = GetListAll( "m_event_top_chara", true );

                foreach( AppData record in response.getArray )
                {
                    int nEventId                                = (int)record[ "event_id" ];
                    IList< MstEventTopCharaData >   info        = null;

                    if( !_dicEventTopCharaData.ContainsKey( nEventId ) )
                    {
                        _dicEventTopCharaData.Add( nEventId, new List< MstEventTopCharaData >() );
                    }
                    info = _dicEventTopCharaData[ nEventId ];
                    info.Add( new MstEventTopCharaData( record ) );
                }

                // イベント毎にソート
                foreach( KeyValuePair< int, List<MstEventTopCharaData> > data in _dicEventTopCharaData )
                {
                    List< MstEventTopCharaData > info = data.Value;
                    info.Sort
                    (
                        delegate( MstEventTopCharaData a, MstEventTopCharaData b )
                        {
                            return a.orderNo - b.orderNo;
                        }
                    );
                }

            }

            return _dicEventTopCharaData; 
        }
    }

    public List<MstEventTopCharaData> GetEventTopCharaList(int eventId)
    {
        // Returns the cached list itself, not a copy, so changes made by a caller stay in the
        // cache.
        return dicEventTopCharaData.ContainsKey(eventId) ? dicEventTopCharaData[eventId] : null;
    }

    /// <summary>
    /// ファンクラブ加入可能リスト取得
    /// </summary>
    public  List<MstFanClubData>    GetFanclubList()
    {
        // Built once from charaGroup and kept in _fanclubList. Later calls return the same list
        // even if charaGroup has changed since.
        if( _fanclubList == null )
        {
            _fanclubList = new List<MstFanClubData>();

            foreach( MstCharaGroupData cgd in charaGroup.Values )
            {
                // Keeps groups with profileFlg 1 and a teamId other than 4, passing groupId as
                // both constructor arguments.
                if( cgd.profileFlg == 1 && cgd.teamId != 4 )
                {
                    _fanclubList.Add( new MstFanClubData( cgd.groupId, cgd.groupId ) );
                }
            }
        }
        return _fanclubList;
    }

    /// <summary>
    /// スカウトデータ取得
    /// </summary>
    public  IDictionary<int, MstScrounge>                            mstScroungeData
    {
        // This table is keyed by contribution_max_count rather than by an id column.
        get { return GetMasterData( ref _mstScroungeData        , "m_scrounge"              , "contribution_max_count" ); } 
    }

    /// <summary>
    /// スカウトデータカウント取得
    /// </summary>
    public int GetCountScroungeData()
    {
        // The entry count, or 0 if the getter returns null.
        return mstScroungeData != null ? mstScroungeData.Count : 0;
    }

    /// <summary>
    /// スカウトデータ取得
    /// </summary>
    public MstScrounge GetScroungeData(int index)
    {
        // index is a contribution_max_count key, not a list position. Missing keys give null.
        return mstScroungeData.ContainsKey(index) ? mstScroungeData[index] : null;
    }

    /// <summary>
    /// ガシャ情報データ取得
    /// </summary>
    public  IDictionary<int, MstGashaData>                           gasha                       
    { 
        get { return GetMasterData( ref _gashaData              , "m_gacha"               , "gacha_id" ); } 
    }

    /// <summary>
    /// ガシャ情報指定データ取得
    /// </summary>
    public MstGashaData GetGashaData(int gachaId)
    {
        // An unknown gacha id gives null.
        return gasha.ContainsKey(gachaId) ? gasha[gachaId] : null;
    }

    /// <summary>
    /// ガシャ情報データ取得
    /// </summary>
    public  IDictionary<int, MstGashaScheduleData>                   gashaSchedule                       
    { 
        get 
        {
            // Built once from m_gacha_schedule and keyed by gashaId. When two rows share a gashaId
            // the later overwrites the earlier, so one schedule per gacha is kept.
            if( _gashaScheduleData == null )
            {
                _gashaScheduleData = new Dictionary<int, MstGashaScheduleData>();

                AppData response = GetListAll( "m_gacha_schedule", false );

                foreach( AppData record in response.getArray )
                {
                    MstGashaScheduleData gashaSchedule = new MstGashaScheduleData( record );

                    if( _gashaScheduleData.ContainsKey( gashaSchedule.gashaId ) )
                    {
                        _gashaScheduleData[ gashaSchedule.gashaId ] = gashaSchedule;
                    }
                    else
                    {
                        _gashaScheduleData.Add( gashaSchedule.gashaId, gashaSchedule );
                    }
                }
            }
            return _gashaScheduleData; 
        }
    }
    /// <summary>
    /// ガシャ情報指定データ取得
    /// </summary>
    public MstGashaScheduleData GetGashaSchedule(int gashaId)
    {
        // An unknown gacha id gives null.
        if (gashaSchedule.ContainsKey(gashaId))
        {
            return gashaSchedule[gashaId];
        }
        return null;
    }


    /// <summary>
    /// ガシャ課金情報データ取得
    /// </summary>
    public  IDictionary<int, MstGashaPaymentData>                      gashaPayment                       
    { 
        // Keyed by payment_id through GetMasterData.
        get { return GetMasterData( ref _gashaPaymentData                , "m_gacha_payment"                 , "payment_id" ); } 
    }


    /// <summary>
    /// ガシャのピックアップデータ取得
    /// </summary>
    public List<int> GetPickupCardIdData( List<int> targetGashaIds )
    {
        List<int> cardIdList = new List<int>();
        // Unlike the cached tables, this reads m_gacha_pickup_card through GetListAll on every
        // call and keeps nothing in a field.
        AppData response = GetListAll("m_gacha_pickup_card", false);

        foreach (AppData record in response.getArray)
        {
            int gashaId = (int)record["gacha_id"];
            int cardId = (int)record["card_item_id"];

            // Card ids are collected in first-seen order with duplicates removed, so a card picked
            // up by two target gachas appears once. Both Contains calls are linear scans of their
            // lists.
            if (targetGashaIds.Contains(gashaId) && !cardIdList.Contains(cardId))
            {
                cardIdList.Add(cardId);
            }
        }
        return cardIdList;
    }
    
    /// <summary>
    /// ガシャ情報指定データ取得
    /// </summary>
    public MstGashaPaymentData GetGashaPayment(int paymentId)
    {
        // An unknown payment id gives null.
        return gashaPayment.ContainsKey(paymentId) ? gashaPayment[paymentId] : null;
    }



    /// <summary>
    /// ガシャボックスデータ
    /// </summary>
    public  IDictionary<int, IDictionary<int, MstGashaBoxData >>                      gashaBox
    { 
        get 
        {
            // Built once: rows are grouped by gashaId, then keyed by boxNo. A repeated gashaId and
            // boxNo pair keeps the last row.
            if( _gashaBox == null )
            {
                _gashaBox = new Dictionary<int, IDictionary <int, MstGashaBoxData >>();

                AppData response = GetListAll( "m_gacha_box", false );

                foreach( AppData record in response.getArray )
                {
                    MstGashaBoxData                             boxData     = new MstGashaBoxData( record );

                    IDictionary <int, MstGashaBoxData >         info        = null;
                    if( !_gashaBox.ContainsKey( boxData.gashaId ) )
                    {
                        _gashaBox.Add( boxData.gashaId, new Dictionary <int, MstGashaBoxData >() );
                    }
                    info = _gashaBox[ boxData.gashaId ];
                    if( info.ContainsKey( boxData.boxNo ) )
                    {
                        info[ boxData.boxNo ] = boxData;
                    }
                    else
                    {
                        info.Add( boxData.boxNo, boxData );
                    }
                }
            }
            return _gashaBox; 
        }
    }
    public MstGashaBoxData GetGashaBoxData( int gashaId, int boxNo )
    {
        if( gashaBox.ContainsKey( gashaId ) )
        {
            // Both levels are checked, so an unknown gacha or box number gives null.
            return gashaBox[gashaId].ContainsKey(boxNo) ? gashaBox[gashaId][boxNo] : null;
        }
        return null;
    }

    public List<MstGashaBoxData> GetGashaBoxList( int gashaId )
    {
        // Returns a new list copied from the box dictionary's values, so callers can change it
        // without touching the cache. Order follows the dictionary's enumeration, not boxNo. Null
        // for an unknown gacha, unlike GetGashaRollDataList, which returns an empty list.
        return gashaBox.ContainsKey( gashaId ) ? new List<MstGashaBoxData>( gashaBox[ gashaId ].Values ) : null;
    }


    /// <summary>
    /// ガシャボックスラインナップデータ
    /// </summary>
    public  IDictionary<int, MstGashaBoxLineUpData>                  gashaBoxLineUp                       
    { 
        get { return GetMasterData( ref _gashaBoxLineUp                       , "m_gacha_box_lineup"                      , "id" ); } 
    }

    public List<MstGashaBoxLineUpData> GetGashaBoxLineUpData( int lineupId )
    {
        // A full scan filtered by lineupId, sorted ascending by lineupNo. Gives an empty list when
        // nothing matches.
        List<MstGashaBoxLineUpData> ret = new List<MstGashaBoxLineUpData>();
        foreach( KeyValuePair<int, MstGashaBoxLineUpData> data in gashaBoxLineUp )
        {
            if( data.Value.lineupId == lineupId )
            {
                ret.Add( data.Value );
            }
        }

        ret.Sort(
            delegate(MstGashaBoxLineUpData a,MstGashaBoxLineUpData b)
            {
                return a.lineupNo - b.lineupNo;
            }
        );
        return ret;
    }

    /// <summary>
    /// ガシャボックスリセットデータ
    /// </summary>
    public  IDictionary<int, MstGashaBoxResetData>                  gashaBoxReset                       
    { 
        get { return GetMasterData( ref _gashaBoxReset, "m_gacha_box_reset", "id" ); } 
    }

    public List<MstGashaBoxResetData> GetGashaBoxResetList( int resetId )
    {
        // Same pattern as GetGashaBoxLineUpData, filtered by resetId and sorted ascending by
        // linupNo.
        List<MstGashaBoxResetData> ret = new List<MstGashaBoxResetData>();
        foreach( KeyValuePair<int, MstGashaBoxResetData> data in gashaBoxReset )
        {
            if( data.Value.resetId == resetId )
            {
                ret.Add( data.Value );
            }
        }
        ret.Sort(
            delegate(MstGashaBoxResetData a,MstGashaBoxResetData b)
            {
                return a.linupNo - b.linupNo;
            }
        );
        return ret;
    }
    
    public HashSet<int> GetGashaBoxResetHash( int resetId )
    {
        // Gives the distinct linupNo values of one reset group as a set for quick membership
        // tests. Rows repeating a linupNo collapse to one entry.
        HashSet<int> hash = new HashSet<int>();
        foreach( KeyValuePair<int, MstGashaBoxResetData> data in gashaBoxReset )
        {
            if( data.Value.resetId == resetId )
            {
                if( !hash.Contains( data.Value.linupNo ) )
                {
                    hash.Add( data.Value.linupNo );
                }
            }
        }
        return hash;
    }

    //=============================================
    // ガシャポイント系
    //=============================================
    /// <summary>
    /// ガシャポイントデータ
    /// </summary>
    public  IDictionary<int, MstGashaPointData>                  gashaPoint                       
    { 
        get { return GetMasterData( ref _gashaPoint, "m_gacha_point", "gacha_point_id" ); } 
    }

    public MstGashaPointData GetGashaPointData( int pointId )
    {
        // An unknown point id gives null.
        return gashaPoint.ContainsKey( pointId ) ? gashaPoint[  pointId ] : null;
    }

    /// <summary>
    /// ガシャ交換テーブル
    /// </summary>
    public  IDictionary<int, MstGashaExchangeData>                  gashaExchange                       
    { 
        get { return GetMasterData( ref _gashaExchange, "m_gacha_exchange", "gacha_exchange_id" ); } 
    }

    public MstGashaExchangeData GetGashaExchangeData( int pointId )
    {
        // Searches by gashaPointId, not by the table's gacha_exchange_id key. The scan is linear
        // and returns the first match in enumeration order, or null.
        foreach( KeyValuePair<int, MstGashaExchangeData> data in gashaExchange )
        {
            if( pointId == data.Value.gashaPointId )
            {
                return data.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// ガシャ交換アイテムテーブル
    /// </summary>
    public  IDictionary<int, IDictionary<int, MstGashaExchangeItemData>>                  gashaExchangeItem                       
    { 
        get
        {
            // Built once: rows are grouped by exchangeListId, then keyed by listNo. A repeated
            // pair keeps the last row.
            if( _gashaExchangeItem == null )
            {
                _gashaExchangeItem = new Dictionary<int, IDictionary<int, MstGashaExchangeItemData>>();

                AppData response = GetListAll( "m_gacha_exchange_item", false );

                foreach( AppData record in response.getArray )
                {
                    MstGashaExchangeItemData                    data        = new MstGashaExchangeItemData(record);

                    IDictionary <int, MstGashaExchangeItemData> info        = null;
                    if( !_gashaExchangeItem.ContainsKey( data.exchangeListId ) )
                    {
                        _gashaExchangeItem.Add( data.exchangeListId, new Dictionary <int, MstGashaExchangeItemData >() );
                    }
                    info = _gashaExchangeItem[ data.exchangeListId ];
                    if( info.ContainsKey( data.listNo ) )
                    {
                        info[ data.listNo ] = data;
                    }
                    else
                    {
                        info.Add( data.listNo, data );
                    }
                }
            }
            return _gashaExchangeItem; 
        }
    }


    public List<MstGashaExchangeItemData> GetGashaExchangeItemList( int listId, bool isAll = false )
    {
        // An unknown listId gives null, while a known list with no exchangeable items gives an
        // empty list.
        if( gashaExchangeItem.ContainsKey( listId ) )
        {
            List<MstGashaExchangeItemData> ret      = new List<MstGashaExchangeItemData>();
            // Copying the values matters because when isAll is true, ret becomes allList itself.
            // The sort below then reorders this copy instead of the cache.
            List<MstGashaExchangeItemData> allList  = new List<MstGashaExchangeItemData>( gashaExchangeItem[ listId ].Values );
            if( isAll )
            {
                ret = allList;
            }
            else
            {
                // Without isAll, only items flagged isExchange are kept.
                foreach( MstGashaExchangeItemData data in allList )
                {
                    if( data.isExchange )
                    {
                        ret.Add( data );
                    }
                }
            }

            // Sorted ascending by orderNo in both cases.
            ret.Sort
            (
                delegate( MstGashaExchangeItemData a, MstGashaExchangeItemData b )
                {
                    return a.orderNo - b.orderNo;
                }
            );
            return ret;
        }
        return null;
    }


    /// <summary>
    /// ガシャロールデータ
    /// </summary>
    public  IDictionary<int, IDictionary<int, MstGashaRollData>>                  gashaRoll                       
    { 
        get
        {
            if( _gashaRoll == null )
            {
                _gashaRoll = new Dictionary<int, IDictionary<int, MstGashaRollData>>();

                AppData response = GetListAll( "m_gacha_roll", false );

                foreach( AppData record in response.getArray )
                {
                    MstGashaRollData                            data        = new MstGashaRollData(record);

                    // Built once: rows are grouped by gashaRollId, then keyed by rollCount. Unlike
                    // the box and exchange tables, a repeated pair keeps the first row and later
                    // ones are ignored.
                    if( !_gashaRoll.ContainsKey( data.gashaRollId ) )
                    {
                        _gashaRoll.Add( data.gashaRollId, new Dictionary <int, MstGashaRollData >() );
                    }
                    
                    IDictionary <int, MstGashaRollData > info = _gashaRoll[ data.gashaRollId ];
                    if( !info.ContainsKey( data.rollCount ) )
                    {
                        info.Add( data.rollCount, data );
                    }
                }
            }
            return _gashaRoll; 
        }
    }

    public List<MstGashaRollData> GetGashaRollDataList( int gashaRollId )
    {
        List<MstGashaRollData> list = new List<MstGashaRollData>();

        // The ContainsKey call goes through the gashaRoll property, which fills _gashaRoll on
        // first use. That is what lets the next line read the field directly; reading the field
        // first could find it still null.
        if( gashaRoll.ContainsKey( gashaRollId ) )
        {
            foreach( MstGashaRollData rollData in _gashaRoll[ gashaRollId ].Values )
            {
                list.Add( rollData );
            }
        }

        // An unknown roll id gives an empty list, not null.
        return list;
    }

    /// <summary>
    /// ガシャ課金情報グループデータ
    /// </summary>
    public  IDictionary<int, IDictionary<int, MstGashaPaymentGroupData>>                  gashaPaymentGroup                       
    { 
        get
        {
            if( _gashaPaymentGroup == null )
            {
                _gashaPaymentGroup = new Dictionary<int, IDictionary<int, MstGashaPaymentGroupData>>();

                AppData response = GetListAll( "m_gacha_payment_group", false );

                foreach( AppData record in response.getArray )
                {
                    MstGashaPaymentGroupData                            data        = new MstGashaPaymentGroupData(record);

                    // Rows are grouped by paymentGroupId, then keyed by paymentId. A repeated pair
                    // keeps the first row.
                    if( !_gashaPaymentGroup.ContainsKey( data.paymentGroupId ) )
                    {
                        _gashaPaymentGroup.Add( data.paymentGroupId, new Dictionary <int, MstGashaPaymentGroupData >() );
                    }
                    
                    IDictionary <int, MstGashaPaymentGroupData > info = _gashaPaymentGroup[ data.paymentGroupId ];
                    if( !info.ContainsKey( data.paymentId ) )
                    {
                        info.Add( data.paymentId, data );
                    }
                }
            }
            return _gashaPaymentGroup; 
        }
    }

    public List<MstGashaPaymentGroupData> GetGashaPaymentGroupData( int paymentGroupId )
    {
        List<MstGashaPaymentGroupData> list = new List<MstGashaPaymentGroupData>();

        // Same order as GetGashaRollDataList: the property call loads _gashaPaymentGroup before
        // the field is read.
        if( gashaPaymentGroup.ContainsKey( paymentGroupId ) )
        {
            foreach( MstGashaPaymentGroupData paymentData in _gashaPaymentGroup[ paymentGroupId ].Values )
            {
                list.Add( paymentData );
            }
        }

        return list;
    }

    /// <summary>
    /// ボーナスカードデータリスト
    /// </summary>
    public  IDictionary<int, IDictionary<int, MstGashaBonusData>>                  gashaBonusData                       
    { 
        get
        {
            if( _gashaBonusData == null )
            {
                _gashaBonusData = new Dictionary<int, IDictionary<int, MstGashaBonusData>>();

                AppData response = GetListAll( "m_gacha_bonus", false );

                foreach( AppData record in response.getArray )
                {
                    MstGashaBonusData                            data        = new MstGashaBonusData(record);

                    // Rows are grouped by gashaBonusId, then keyed by itemId. A repeated pair
                    // keeps the first row.
                    if( !_gashaBonusData.ContainsKey( data.gashaBonusId ) )
                    {
                        _gashaBonusData.Add( data.gashaBonusId, new Dictionary <int, MstGashaBonusData >() );
                    }
                    
                    IDictionary <int, MstGashaBonusData > info = _gashaBonusData[ data.gashaBonusId ];
                    if( !info.ContainsKey( data.itemId ) )
                    {
                        info.Add( data.itemId, data );
                    }
                }
            }
            return _gashaBonusData; 
        }
    }

    public List<MstGashaBonusData> GetGashaBonusData( int gashaBonusId )
    {
        List<MstGashaBonusData> list = new List<MstGashaBonusData>();

        // The property call loads _gashaBonusData before the field is read. An unknown id gives an
        // empty list.
        if( gashaBonusData.ContainsKey( gashaBonusId ) )
        {
            foreach( MstGashaBonusData Data in _gashaBonusData[ gashaBonusId ].Values )
            {
                list.Add( Data );
            }
        }

        return list;
    }

    /// <summary>
    /// ガシャステップアップデータリスト
    /// </summary>
    public  IDictionary<int, MstGashaStepUp>                           gashaStepUp                       
    {
        // Keyed by gacha_id through GetMasterData, so there is at most one step-up record per
        // gacha.
        get { return GetMasterData( ref _gashaStepUp                        , "m_gacha_stepup"                     , "gacha_id" ); }
    }
}
