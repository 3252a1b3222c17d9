/*
 * Event-related master tables, plus a few growth-board, charamide and degree tables, are loaded
 * into in-memory dictionaries and queried by id. Each table is read from GetListAll or
 * GetMasterData the first time its property is read, and grouped by event id (or by event type or
 * reward-detail id). Later reads reuse the cached dictionaries. Public getters mostly return null
 * on a miss, though a few return an empty list, so callers must check per method. Several reads
 * route through Cache.mst, so those results depend on whichever instance that cache holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class MasterDataPack {
    /// <summary>
    /// Looks up the board's completeRewardGroupId in Cache.mst.growthBoard, then scans that group's
    /// complete-reward rows, returning true as soon as one has reward type AWAKING_COUT and false
    /// when none do or the group is empty.
    /// </summary>
    public bool CheckRewardArousal(int boardId)
    {
        foreach (MstGrowthBoardCompleteRewardData d in Cache.mst.GetGrowthBoardCompleteReward(Cache.mst.growthBoard[boardId].completeRewardGroupId)) {
            if (d.rewardType == AppDefine.REWARD_TYPE.AWAKING_COUT) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the awakeningCount of the first awakening entry for the card whose costumeId
    /// matches. A result of 0 can mean either a real count of 0 or no match.
    /// </summary>
    public int GetCostumeIdAwakingCount(int cardId, int costumeId)
    {
        var cardAwakeList = GetAwakingCostumeData(cardId);
        // A null awakening table returns 0 without logging; only a non-null table with no matching
        // costume reaches the log below.
        if ( null != cardAwakeList ) {
            foreach ( var awake in cardAwakeList.Values ) {
                if ( awake.costumeId == costumeId ) {
                    return awake.awakeningCount;
                }
            }
        }
        else
        {
            return 0;
        }

        AppDebug.Log("対象のコスチュームの覚醒回数が見つかりませんでした。","Develop");
        return 0;
    }

    /// <summary>
    /// Loads the m_charamide table through GetMasterData, keyed by charamide_id, with _charamide
    /// passed by ref as its backing field. The other single-key tables in this file (degree, event,
    /// macaron, box, specific name) follow the same pattern with their own table and key column.
    /// </summary>
    public IDictionary<int, MstCharamideData> charamide
    {
        get
        {
            return GetMasterData<MstCharamideData>( ref _charamide, "m_charamide", "charamide_id" );
        }
    }

    /// <summary>
    /// Returns true if at least one charamide row has isDisplay set, and false for an empty table.
    /// </summary>
    public bool GetIsDisplaySerialCode() {
        foreach (KeyValuePair<int, MstCharamideData> d in charamide) {
            if (d.Value.isDisplay) {
                return true;
            }
        }
        return false;
    }

    public MstCharamideData GetCharamideData( int charamideId )
    {
        return (charamide.ContainsKey(charamideId)) ? charamide[ charamideId ] : null;
    }

    // 育成ボードとパネル情報
    public void SetGrowthApiMasterData(AppData data)
    {
        // Each element of the API payload describes one table. Elements lacking any of table_name,
        // columns or data are skipped before conversion. This method writes into Cache.mst rather
        // than into this instance's own fields.
        foreach(AppData d in data)
        {
            if (!d.ContainsKey("table_name")) continue;
            if (!d.ContainsKey("columns")) continue;
            if (!d.ContainsKey("data")) continue;
            // CreateKeyValueAppDataFromApi turns the columns/data form into key-value rows, which
            // are then read through getArray.
            AppData kvData = CreateKeyValueAppDataFromApi(d);
            string tableName = (string)d["table_name"];
            AppData dataList = kvData.getArray;
            int length = dataList.Count.Value;
            // Only m_growth_board and m_growth_board_panel are handled; rows of any other table
            // name are converted and then ignored.
            if (tableName == "m_growth_board")
            {
                for (int i = 0; i < length; i++)
                {
                    MstGrowthBoardData mstData = new MstGrowthBoardData(dataList[i]);
                    // Boards are stored by boardId, while panels are appended through
                    // AddMstGrowthBoardPanelData below.
                    Cache.mst.SetgrowthBoardData(mstData.boardId, mstData);
                }
            }
            else if (tableName == "m_growth_board_panel")
            {
                for (int i = 0; i < length; i++)
                {
                    MstGrowthBoardPanelData mstData = new MstGrowthBoardPanelData(dataList[i]);
                    Cache.mst.AddMstGrowthBoardPanelData(mstData);
                }
            }
        }
    }

    public IDictionary<int, MstDegreeData> degreeData {
        get {
            return GetMasterData<MstDegreeData>( ref _degreeData, "m_user_title", "item_id" );
        }
    }

    public IDictionary<int, MstDegreeFrameData> degreeFrameData {
        get {
            return GetMasterData<MstDegreeFrameData>( ref _degreeFrameData, "m_decoration_frame", "item_id" );
        }
    }

    public MstDegreeData GetDegreeData( int id ) {
        return (degreeData.ContainsKey( id ) ) ? degreeData[ id ] : null;
    }

    public MstDegreeFrameData GetDegreeFrameData( int id ) {
        return (degreeFrameData.ContainsKey( id ) ) ? degreeFrameData[ id ] : null;
    }

    public IDictionary<int, MstEventData> eventData {
        get {
            return GetMasterData<MstEventData>( ref _eventData, "m_event", "event_id" );
        }
    }

    /// <summary>
    /// Picks one in-session event, with EVENT_TYPE.NONE meaning any type. An event whose
    /// isEventLiveActive is set beats one without it, and between two live-active events the later
    /// startFrom wins. Between two non-live-active events, the first one met in dictionary order is
    /// kept. Example: A (not live, start 5), then B (live, start 3), then C (live, start 4) gives B
    /// after the second step and C after the third.
    /// </summary>
    public MstEventData GetActiveEvent( AppDefine.EVENT_TYPE type = AppDefine.EVENT_TYPE.NONE ) {
        MstEventData retData = null;
        foreach ( var data in eventData.Values ) {
            if ( AppDefine.EVENT_TYPE.NONE == type || type == data.eventType ) {
                if ( data.inSession ) {
                    if ( null == retData ) {
                        retData = data;
                    } else if ( retData.isEventLiveActive == false && data.isEventLiveActive ) {
                        retData = data;
                    } else if ( retData.isEventLiveActive && data.isEventLiveActive && data.startFrom > retData.startFrom ) {
                        retData = data;
                    }
                }
            }
        }
        return retData;
    }

    public List<MstEventDescription> GetEventDescription(int eventId)
    {
        // The whole m_event_description table is grouped by eventId on the first call only. Rows
        // keep table order within each event.
        if (null == _eventDescriptionData)
        {
            _eventDescriptionData = new Dictionary<int, List<MstEventDescription>>();

            var appData = GetListAll("m_event_description", true);
            foreach (AppData d in appData)
            {
                MstEventDescription mstData = new MstEventDescription(d);
                if (!_eventDescriptionData.ContainsKey(mstData.eventId))
                {
                    _eventDescriptionData.Add(mstData.eventId, new List<MstEventDescription>());
                }
                _eventDescriptionData[mstData.eventId].Add(mstData);
            }
        }


        // Returns null, not an empty list, when the event has no description rows.
        if (_eventDescriptionData.ContainsKey(eventId))
            return _eventDescriptionData[eventId];
        return null;
    }

    private IDictionary<int, MstEventMacaron> eventMacaronData {
        get {
            return GetMasterData<MstEventMacaron>( ref _eventMacaronData, "m_event_macaron", "event_id" );
        }
    }

    public MstEventMacaron GetEventMacaron( int eventId ) {
        return (eventMacaronData.ContainsKey( eventId ) ) ? eventMacaronData[ eventId ] : null;
    }

    /// <summary>
    /// Builds a two-level map, eventId to mapSpotId to spot row, once. Dictionary.Add throws if one
    /// event lists the same mapSpotId twice.
    /// </summary>
    private void InitEventMacaronSpotList()
    {
        if (null == _eventMacaronSpotData)
        {
            _eventMacaronSpotData = new Dictionary<int, IDictionary<int, MstEventMacaronSpot>>();

            var appData = GetListAll("m_event_macaron_spot", true);
            foreach (AppData d in appData)
            {
                MstEventMacaronSpot mstData = new MstEventMacaronSpot(d);
                if (!_eventMacaronSpotData.ContainsKey(mstData.eventId))
                {
                    _eventMacaronSpotData.Add(mstData.eventId, new Dictionary<int, MstEventMacaronSpot>());
                }

                _eventMacaronSpotData[mstData.eventId].Add(mstData.mapSpotId, mstData);
            }
        }
    }

    public IDictionary<int, MstEventMacaronSpot> GetEventMacaronSpotData(int eventId)
    {
        MstEventMacaron mstEventMacaron = Cache.mst.GetEventMacaron(eventId);
        // The spot table is only read for events whose macaron row exists and has
        // isDropMacaronSpot. Every other event gets null without touching the table.
        if (mstEventMacaron != null && mstEventMacaron.isDropMacaronSpot)
        {
            InitEventMacaronSpotList();

            if (_eventMacaronSpotData.ContainsKey(eventId))
                return _eventMacaronSpotData[eventId];
        }
        return null;
    }

    private IDictionary<int, MstEventBoxData> eventBoxData {
        get {
            return GetMasterData<MstEventBoxData>( ref _eventBoxData, "m_event_box", "event_id" );
        }
    }

    public MstEventBoxData GetEventBox(int eventId)
    {
        return (eventBoxData.ContainsKey( eventId ) ) ? eventBoxData[ eventId ] : null;
    }

    /// <summary>
    /// Builds eventId to liveId to live row. Unlike the other caches here, it is rebuilt whenever
    /// the cached dictionary is empty, so an empty m_event_live table is re-read on every access. A
    /// repeated liveId within one event makes Dictionary.Add throw.
    /// </summary>
    public IDictionary<int, IDictionary<int, MstEventLive>> eventLiveData {
        get {
            if ( null == _eventLiveData || 0 == _eventLiveData.Count ) {
                _eventLiveData = new Dictionary<int , IDictionary<int, MstEventLive>>();

                var appData = GetListAll("m_event_live", true);
                foreach (AppData d in appData)
                {
                    MstEventLive mstData = new MstEventLive(d);
                    if (!_eventLiveData.ContainsKey(mstData.eventId))
                    {
                        _eventLiveData.Add(mstData.eventId, new Dictionary<int, MstEventLive>());
                    }
                    _eventLiveData[mstData.eventId].Add( mstData.liveId, mstData );
                }
            }
            return _eventLiveData;
        }
    }

    /// <summary>
    /// Copies the event's live rows into a new list, which is empty when the event has none, so
    /// callers can change it without touching the cache.
    /// </summary>
    public List<MstEventLive> GetEventLiveList( int eventId )
    {
        List<MstEventLive> retList = new List<MstEventLive>();

        if ( eventLiveData.ContainsKey( eventId ) ) {
            foreach ( var data in eventLiveData[ eventId ].Values ) {
                retList.Add( data );
            }
        }

        return retList;
    }

    /// <summary>
    /// Groups m_event_spot rows by eventId in table order, built once on first access.
    /// </summary>
    private IDictionary<int, List<MstEventSpot>> eventSpotData {
        get {
            if ( null == _eventSpotData ) {
                _eventSpotData = new Dictionary<int , List<MstEventSpot>>();

                var appData = GetListAll("m_event_spot", true);
                foreach (AppData d in appData)
                {
                    MstEventSpot mstData = new MstEventSpot(d);
                    if (!_eventSpotData.ContainsKey(mstData.eventId))
                    {
                        _eventSpotData.Add(mstData.eventId, new List<MstEventSpot>());
                    }
                    _eventSpotData[mstData.eventId].Add( mstData );
                }
            }

            return _eventSpotData;
        }
    }

    /// <summary>
    /// Builds eventId to cardId to a list of rows. One card can have several rows in an event,
    /// which GetEventSpecificCard tells apart by cardExtraRarity.
    /// </summary>
    private IDictionary<int, IDictionary<int, List<MstEventSpecificCard>>> eventSpecialCardData {
        get {
            if(null == _eventSpecialCardData) {
                _eventSpecialCardData = new Dictionary< int, IDictionary<int, List<MstEventSpecificCard>>>();

                var appData = GetListAll("m_event_specific_card", true);
                foreach (AppData d in appData)
                {
                    var mstData = new MstEventSpecificCard(d);
                    if (!_eventSpecialCardData.ContainsKey(mstData.eventId))
                    {
                        _eventSpecialCardData.Add(mstData.eventId, new Dictionary<int, List<MstEventSpecificCard>>());
                    }
                    var dic = _eventSpecialCardData[mstData.eventId];

                    // The inner list is created on the first row for a card and appended to for
                    // later rows.
                    if (!dic.ContainsKey(mstData.cardId)) {
                        dic.Add(mstData.cardId, new List<MstEventSpecificCard>());
                    }
                    dic[mstData.cardId].Add(mstData);
                }
            }

            return _eventSpecialCardData;
        }
    }

    public IDictionary<int, List<MstEventSpecificCard>> GetEventSpecificCardData( int eventId ) {
        return ( eventSpecialCardData.ContainsKey( eventId ) ) ? eventSpecialCardData[ eventId ] : null;
    }

    /// <summary>
    /// Gathers, across every card of the group's event, the rows whose cardGroupId matches the
    /// group. Returns null when the event is unknown or nothing matches, never an empty list.
    /// </summary>
    public List<MstEventSpecificCard> GetEventSpecificCardList( MstEventSpecificCardGroup mstEventSpecificCardGroup ) {
        int eventId = mstEventSpecificCardGroup.eventId;

        if ( eventSpecialCardData.ContainsKey( eventId ) ) {
            List<MstEventSpecificCard> retList = new List<MstEventSpecificCard>();

            foreach ( var data in eventSpecialCardData[ eventId ].Values ) {
                foreach ( var val in data ) {
                    if ( val.cardGroupId == mstEventSpecificCardGroup.cardGroupId ) {
                        retList.Add( val );
                    }
                }
            }

            // Sorts ascending by orderNo, so orders 3, 1, 2 come back as 1, 2, 3.
            if( 0 < retList.Count ) {
                retList.Sort( ( MstEventSpecificCard a, MstEventSpecificCard b ) => {
                        return ( a.orderNo - b.orderNo );
                });

                return retList;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first row for the card in the event whose cardExtraRarity equals extraRarity,
    /// which defaults to 0.
    /// </summary>
    public MstEventSpecificCard GetEventSpecificCard( int eventId, int cardId, int extraRarity = 0 ) {
        if ( eventSpecialCardData.ContainsKey( eventId ) ) {
            if ( eventSpecialCardData[ eventId ].ContainsKey( cardId ) ) {
                if ( 1 <= eventSpecialCardData[ eventId ][ cardId ].Count ) {
                    foreach ( var data in eventSpecialCardData[ eventId ][ cardId ] ) {
                        if ( data.cardExtraRarity == extraRarity ) {
                            return data;
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Collects, per event in eventList, the card's row with the given extraRarity into a map keyed
    /// by eventId. Dictionary.Add throws if the same eventId yields a second match, either from a
    /// repeated event in eventList or from two rows sharing that rarity. Returns null instead of an
    /// empty map.
    /// </summary>
    public IDictionary<int, MstEventSpecificCard> GetEventSpecificCardData( List<MstEventData> eventList, int cardId, int extraRarity = 0 ) {
        IDictionary<int, MstEventSpecificCard> retDic = new Dictionary<int, MstEventSpecificCard>();
        foreach ( var eventData in eventList ) {
            if ( eventSpecialCardData.ContainsKey( eventData.eventId ) ) {
                if ( eventSpecialCardData[ eventData.eventId ].ContainsKey( cardId ) ) {
                    if ( 1 <= eventSpecialCardData[ eventData.eventId ][ cardId ].Count ) {
                        foreach ( var data in eventSpecialCardData[ eventData.eventId ][ cardId ] ) {
                            if ( data.cardExtraRarity == extraRarity ) {
                                retDic.Add( eventData.eventId, data );
                            }
                        }
                    }
                }
            }
        }

        return ( 1 <= retDic.Count ) ? retDic : null;
    }

    /// <summary>
    /// Re-keys the grouped list form below into eventId to cardGroupId, built once. When
    /// cardGroupId repeats within an event, the first row in the list wins and later ones are
    /// dropped.
    /// </summary>
    public IDictionary<int, IDictionary<int, MstEventSpecificCardGroup>> eventSpecialCardGroupDataDic {
        get {
            if ( null == _eventSpecialCardGroupDataDic ) {
                _eventSpecialCardGroupDataDic = new Dictionary<int , IDictionary<int, MstEventSpecificCardGroup>>();

                foreach ( var d in eventSpecialCardGroupData ) {
                    if ( _eventSpecialCardGroupDataDic.ContainsKey( d.Key ) == false ) {
                        _eventSpecialCardGroupDataDic.Add( d.Key, new Dictionary<int, MstEventSpecificCardGroup>() );
                    }

                    foreach ( var data in d.Value ) {
                        if ( _eventSpecialCardGroupDataDic[ d.Key ].ContainsKey( data.cardGroupId ) == false ) {
                            _eventSpecialCardGroupDataDic[ d.Key ].Add( data.cardGroupId, data );
                        }
                    }
                }
            }

            return _eventSpecialCardGroupDataDic;
        }
    }

    /// <summary>
    /// Groups m_event_specific_card_group rows by eventId. GetEventSpecificCardGroupList sorts
    /// these cached lists in place.
    /// </summary>
    private IDictionary<int, List<MstEventSpecificCardGroup>> eventSpecialCardGroupData {
        get {
            if ( null == _eventSpecialCardGroupData ) {
                _eventSpecialCardGroupData = new Dictionary<int , List<MstEventSpecificCardGroup>>();

                var appData = GetListAll("m_event_specific_card_group", true);
                foreach (AppData d in appData)
                {
                    var mstData = new MstEventSpecificCardGroup(d);
                    if (!_eventSpecialCardGroupData.ContainsKey(mstData.eventId))
                    {
                        _eventSpecialCardGroupData.Add(mstData.eventId, new List<MstEventSpecificCardGroup>());
                    }
                    _eventSpecialCardGroupData[mstData.eventId].Add( mstData );
                }
            }

            return _eventSpecialCardGroupData;
        }
    }

    public List<MstEventSpecificCardGroup> GetEventSpecificCardGroupList( int eventId ) {
        if ( eventSpecialCardGroupData.ContainsKey( eventId ) ) {
            // The sort changes the cached list itself on every call, and that same list object is
            // returned, so callers share it with the cache.
            eventSpecialCardGroupData[ eventId ].Sort( ( MstEventSpecificCardGroup a, MstEventSpecificCardGroup b ) => {
                    return ( a.orderNo - b.orderNo );
                });

            return eventSpecialCardGroupData[ eventId ];
        }

        return null;
    }

    /// <summary>
    /// Both a missing event and a missing group within it return null.
    /// </summary>
    public MstEventSpecificCardGroup GetEventSpecificCardGroup( int eventId, int cardGroupId ) {
        if ( eventSpecialCardGroupDataDic.ContainsKey( eventId ) ) {
            if ( eventSpecialCardGroupDataDic[ eventId ].ContainsKey( cardGroupId ) ) {
                return eventSpecialCardGroupDataDic[ eventId ][ cardGroupId ];
            }

            return null;
        }
        return null;
    }

    private IDictionary<int, MstEventSpecificName> eventSpecificName {
        get {
            return GetMasterData<MstEventSpecificName>( ref _eventSpecificName, "m_event_specific_name", "event_id" );
        }
    }

    public MstEventSpecificName GetEventSpecificName( int eventId ) {
        return (eventSpecificName.ContainsKey( eventId ) ) ? eventSpecificName[ eventId ] : null;
    }

    /// <summary>
    /// Builds event type (as int) to luck threshold to boost row. A repeated luck value within one
    /// event type makes Dictionary.Add throw.
    /// </summary>
    private IDictionary<int, Dictionary<int, MstEventSpecificEffectBoost>> eventSpecificEffectBoostData {
        get {
            if( null == _eventSpecificEffectBoostData ) {
                _eventSpecificEffectBoostData = new Dictionary<int, Dictionary<int, MstEventSpecificEffectBoost>>();

                AppData appData = GetListAll("m_event_specific_effect_boost", true);

                foreach ( AppData data in appData.getArray ) {
                    var boostData = new MstEventSpecificEffectBoost( data );

                    if ( _eventSpecificEffectBoostData.ContainsKey( (int)boostData.eventType ) == false ) {
                        _eventSpecificEffectBoostData.Add( (int)boostData.eventType, new Dictionary<int, MstEventSpecificEffectBoost>() );
                    }

                    _eventSpecificEffectBoostData[ (int)boostData.eventType ].Add( boostData.luck, boostData );
                }
            }

            return _eventSpecificEffectBoostData;
        }
    }

    public IDictionary<int, MstEventSpecificEffectBoost> GetEventSpecificEffectBoostDic( int eventType ) {
        if ( eventSpecificEffectBoostData.ContainsKey( eventType ) ) {
            var dic = eventSpecificEffectBoostData[ eventType ];

            return dic;
        }

        return null;
    }

    /// <summary>
    /// Picks the row with the largest luck threshold not above the given luck. With thresholds 10,
    /// 20 and 30, a luck of 25 gives the 20 row, while a luck of 5 gives null.
    /// </summary>
    public MstEventSpecificEffectBoost GetEventSpecificEffectBoost( int eventType, int luck ) {
        MstEventSpecificEffectBoost returnValue = null;

        if ( eventSpecificEffectBoostData.ContainsKey( eventType ) ) {
            var dic = GetEventSpecificEffectBoostDic( eventType );

            int num = 0;
            foreach ( var d in dic ) {
                // Thresholds above the current luck can't apply, so they are skipped.
                if ( luck < d.Key ) {
                    continue;
                }

                if ( num < d.Key ) {
                    num = d.Key;
                }
            }
            // num starts at 0, so only a positive threshold can be chosen; when none qualifies,
            // the result is null.
            returnValue = (num != 0) ? dic[ num ] : null;
        }

        return returnValue;
    }

    /// <summary>
    /// Groups m_event_ranking_reward rows by eventId, skipping any row the list already Contains
    /// under the type's equality.
    /// </summary>
    private IDictionary<int, List<MstEventRankingReward>> eventRankingRewardData {
        get {
            if ( null == _eventRankingRewardData ) {
                _eventRankingRewardData = new Dictionary<int, List<MstEventRankingReward>>();

                AppData appData = GetListAll("m_event_ranking_reward", true);

                foreach ( AppData data in appData.getArray ) {
                    var mstData = new MstEventRankingReward( data );

                    if ( false == _eventRankingRewardData.ContainsKey( mstData.eventId ) ) {
                        _eventRankingRewardData.Add( mstData.eventId, new List<MstEventRankingReward>() );
                    }

                    if ( false == _eventRankingRewardData[ mstData.eventId ].Contains( mstData ) ) {
                        _eventRankingRewardData[ mstData.eventId ].Add( mstData );
                    }
                }

                // Each event's tiers are sorted ascending by rankFrom, which
                // GetRankingRewardBeforeRank and GetNowRankingReward treat as the last rank a tier
                // covers.
                foreach ( var rewardList in _eventRankingRewardData.Values ) {
                    rewardList.Sort( ( MstEventRankingReward a, MstEventRankingReward b ) => {
                            return ( a.rankFrom - b.rankFrom );
                        } );
                }
            }

            return _eventRankingRewardData;
        }
    }

    /// <summary>
    /// Never returns null. Events without tiers get the shared emptyList instance, created once and
    /// handed to every such caller.
    /// </summary>
    public List<MstEventRankingReward> GetEventRankingRewardList( int eventId ) {
        if ( eventRankingRewardData.ContainsKey( eventId ) ) {
            return eventRankingRewardData[ eventId ];
        }

        if ( null == emptyList ) {
            emptyList = new List<MstEventRankingReward>();
        }
        return emptyList;
    }

    /// <summary>
    /// The list from GetEventRankingRewardList is never null here, so this amounts to a count
    /// check.
    /// </summary>
    public bool IsSetEventRankingReward( int eventId ) {
        var mstList = GetEventRankingRewardList( eventId );

        return ( null != mstList && 0 < mstList.Count );
    }

    public MstEventRankingReward GetEventRankingReward( int eventId, int rankingRewardId ) {
        var rankingRewardList = GetEventRankingRewardList( eventId );

        foreach ( var data in rankingRewardList ) {
            if ( data.rankingRewardId == rankingRewardId ) {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true when rank is positive and no greater than some tier's rankFrom. With tiers
    /// ending at 1, 10 and 100, rank 100 gives true and rank 101 gives false.
    /// </summary>
    public bool EventRankingRewardRankInChack( int eventId, int rank ) {
        if ( 0 < rank ) {
            var rankingRewardList = GetEventRankingRewardList( eventId );

            foreach ( var data in rankingRewardList ) {
                if ( rank <= data.rankFrom ) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Groups m_event_point_reward rows by eventId, skipping rows already Contained, then sorts
    /// each list ascending by eventPt.
    /// </summary>
    private IDictionary<int, List<MstEventPtReward>> eventPtRewardData {
        get {
            if ( null == _eventPtRewardData ) {
                _eventPtRewardData = new Dictionary<int, List<MstEventPtReward>>();

                AppData appData = GetListAll("m_event_point_reward", true);

                foreach ( AppData data in appData.getArray ) {
                    var mstData = new MstEventPtReward( data );

                    if ( false == _eventPtRewardData.ContainsKey( mstData.eventId ) ) {
                        _eventPtRewardData.Add( mstData.eventId, new List<MstEventPtReward>() );
                    }

                    if ( false == _eventPtRewardData[ mstData.eventId ].Contains( mstData ) ) {
                        _eventPtRewardData[ mstData.eventId ].Add( mstData );
                    }
                }

                foreach ( var rewardList in _eventPtRewardData.Values ) {
                    rewardList.Sort( ( MstEventPtReward a, MstEventPtReward b ) => {
                            return ( a.eventPt - b.eventPt );
                        } );
                }
            }

            return _eventPtRewardData;
        }
    }

    /// <summary>
    /// Returns a new empty list on a miss, unlike GetEventRankingRewardList, which reuses one
    /// shared instance.
    /// </summary>
    public List<MstEventPtReward> GetEventPtRewardList( int eventId ) {
        if ( eventPtRewardData.ContainsKey( eventId ) ) {
            return eventPtRewardData[ eventId ];
        }

        return new List<MstEventPtReward>();
    }

    /// <summary>
    /// Linear scan by reward id within the event's list, returning null when absent.
    /// </summary>
    public MstEventPtReward GetEventPtReward( int eventId, int rewardId ) {
        List<MstEventPtReward> rewardList = GetEventPtRewardList( eventId );

        foreach ( var reward in rewardList ) {
            if ( reward.id == rewardId ) {
                return reward;
            }
        }

        return null;
    }

    /// <summary>
    /// Groups m_event_total_point_reward rows by eventId. Unlike the other reward tables, no
    /// Contains check is done, so every row is kept.
    /// </summary>
    private IDictionary<int, List<MstEventTotalPtReward>> eventTotalPtRewardData {
        get {
            if ( null == _eventTotalPtRewardData ) {
                _eventTotalPtRewardData = new Dictionary<int, List<MstEventTotalPtReward>>();

                AppData appData = GetListAll("m_event_total_point_reward", true);

                foreach ( AppData data in appData.getArray ) {
                    var mstData = new MstEventTotalPtReward( data );

                    if ( _eventTotalPtRewardData.ContainsKey( mstData.eventId ) == false ) {
                        _eventTotalPtRewardData.Add( mstData.eventId, new List<MstEventTotalPtReward>() );
                    }
                    var dic = _eventTotalPtRewardData[ mstData.eventId ];

                    dic.Add( mstData );
                }

                foreach ( var rewardList in _eventTotalPtRewardData.Values ) {
                    rewardList.Sort( ( MstEventTotalPtReward a, MstEventTotalPtReward b ) => {
                            // Only the sign of the totalPoint difference is returned, so the
                            // comparer gives -1, 0 or 1 and the lists end up ascending by
                            // totalPoint.
                            var value = ( a.totalPoint - b.totalPoint );
                            if ( 0 < value ) {
                                return 1;
                            } else if ( 0 == value ) {
                                return 0;
                            } else {
                                return -1;
                            }
                        } );
                }
            }

            return _eventTotalPtRewardData;
        }
    }

    /// <summary>
    /// Returns the cached list itself, or null when the event has no rows.
    /// </summary>
    public List<MstEventTotalPtReward> GetTotalPtRewardList( int eventId ) {
        if ( eventTotalPtRewardData.ContainsKey( eventId ) ) {
            return eventTotalPtRewardData[ eventId ];
        }

        return null;
    }

    /// <summary>
    /// Walks the list in ascending totalPoint order and returns the first reward not yet reached on
    /// either axis. That is a row whose totalPoint is above nowTotalPoint or whose personalPoint is
    /// above eventPt. Its position goes out through index. With totals 100, 200 and 300,
    /// nowTotalPoint 150 and personal thresholds met, the 200 row comes back with index 1. When
    /// every reward is reached, the result is null and index stays 0.
    /// </summary>
    public MstEventTotalPtReward GetNextTotalPtRewardData( int eventId, long nowTotalPoint, int eventPt, out int index ) {
        index = 0;

        if ( eventTotalPtRewardData.ContainsKey( eventId ) == false ) {
            return null;
        }

        List<MstEventTotalPtReward> totalPtRewardList = eventTotalPtRewardData[ eventId ];
        int totalPtRewardCnt = totalPtRewardList.Count;

        for ( int i = 0; i < totalPtRewardCnt; i++ ) {
            if ( ( totalPtRewardList[ i ].totalPoint > nowTotalPoint ) || ( totalPtRewardList[ i ].personalPoint > eventPt ) ) {
                index = i;
                return totalPtRewardList[ i ];
            }
        }

        return null;
    }

    public MstEventTotalPtReward GetTotalPtRewardDataFromRewardId( int eventId, int rewardId ) {
        if ( eventTotalPtRewardData.ContainsKey( eventId ) == false )
        {
            return null;
        }

        List<MstEventTotalPtReward> totalPtRewardList = eventTotalPtRewardData[ eventId ];
        int totalPtRewardCnt = totalPtRewardList.Count;

        for ( int i = 0; i < totalPtRewardCnt; i++ )
        {
            if ( totalPtRewardList[ i ].id == rewardId )
            {
                return totalPtRewardList[ i ];
            }
        }

        return null;
    }

    /// <summary>
    /// Reads by position in the sorted list, the same positions that GetNextTotalPtRewardData
    /// reports. Any index at or past the count returns null.
    /// </summary>
    public MstEventTotalPtReward GetTotalPtRewardDataFromIndex( int eventId, int index ) {
        if ( eventTotalPtRewardData.ContainsKey( eventId ) == false ) {
            return null;
        }

        List<MstEventTotalPtReward> totalPtRewardList = eventTotalPtRewardData[ eventId ];
        int totalPtRewardCnt = totalPtRewardList.Count;

        if ( totalPtRewardCnt <= index ) {
            return null;
        }
        return totalPtRewardList[ index ];
    }

    /// <summary>
    /// Groups m_event_story rows by eventId, skipping rows already Contained, then sorts each list
    /// ascending by eventPt.
    /// </summary>
    private IDictionary<int, List<MstEventStory>> eventStoryData {
        get {
            if ( null == _eventStoryData ) {
                _eventStoryData = new Dictionary<int, List<MstEventStory>>();

                AppData appData = GetListAll("m_event_story", true);

                foreach ( AppData data in appData.getArray ) {
                    var mstData = new MstEventStory( data );

                    if ( false == _eventStoryData.ContainsKey( mstData.eventId ) ) {
                        _eventStoryData.Add( mstData.eventId, new List<MstEventStory>() );
                    }

                    if ( false == _eventStoryData[ mstData.eventId ].Contains( mstData ) ) {
                        _eventStoryData[ mstData.eventId ].Add( mstData );
                    }
                }

                foreach ( var rewardList in _eventStoryData.Values ) {
                    rewardList.Sort( ( MstEventStory a, MstEventStory b ) => {
                            return ( a.eventPt - b.eventPt );
                        } );
                }
            }

            return _eventStoryData;
        }
    }

    public List<MstEventStory> GetEventStoryList( int eventId )
    {
        if( eventStoryData.ContainsKey( eventId ) ) {
            return eventStoryData[ eventId ];
        }

        return null;
    }

    /// <summary>
    /// Matches on mainStoryId and returns the first match in eventPt order.
    /// </summary>
    public MstEventStory GetEventStory( int eventId, int storyId ) {
        if( eventStoryData.ContainsKey( eventId ) ) {
            foreach ( var data in eventStoryData[ eventId ] ) {
                if ( data.mainStoryId == storyId ) {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The dictionary is only created when the first row is read. With an empty table it stays
    /// null, this getter returns null, and the next access reads the table again.
    /// </summary>
    private IDictionary<int, List<MstEventRewardDetail>> eventRewardDetailData {
        get {
            if ( null == _eventRewardDetailData ) {

                AppData appData = GetListAll("m_event_reward_detail", true);

                foreach ( AppData data in appData.getArray ) {
                    if ( null == _eventRewardDetailData ) {
                        _eventRewardDetailData = new Dictionary<int, List<MstEventRewardDetail>>();
                    }

                    var mstData = new MstEventRewardDetail( data );

                    // Rows are grouped by rewardDetailId, not by event id.
                    int detailId = mstData.rewardDetailId;
                    if ( false == _eventRewardDetailData.ContainsKey( detailId ) ) {
                        _eventRewardDetailData.Add( detailId, new List<MstEventRewardDetail>() );
                    }

                    var dataList = _eventRewardDetailData[ detailId ];

                    // TargetIDが同じものはまとめる（紙吹雪でも報酬の個数を表示するので）
                    bool isAdd = true;
                    // Within one detail id, a row whose targetId is already listed is folded into
                    // that entry. For example, rows for target 5 with num 3 and then num 2 leave
                    // one entry with num 5.
                    for ( int i = 0; i < dataList.Count; i++ ) {
                        if ( mstData.targetId == dataList[ i ].targetId ) {
                            isAdd = false;
                            // This adds to the num of the row object already held in the list, and
                            // that earlier row's orderNo is the one used when sorting.
                            dataList[ i ].num += mstData.num;
                            break;
                        }
                    }

                    if ( isAdd  == true ) {
                        dataList.Add( mstData );
                    }
                }

                // Each detail's merged list is then sorted ascending by orderNo.
                if ( null != _eventRewardDetailData ) {
                    foreach ( var rewardList in _eventRewardDetailData.Values ) {
                        rewardList.Sort( ( MstEventRewardDetail a, MstEventRewardDetail b ) => {
                                return ( a.orderNo - b.orderNo );
                            } );
                    }
                }
            }

            return _eventRewardDetailData;
        }
    }

    /// <summary>
    /// Returns null for an unknown detail id as well as for one with no rows.
    /// </summary>
    public List<MstEventRewardDetail> GetEventRewardDetail( int detailId )
    {
        if ( eventRewardDetailData.ContainsKey( detailId ) && 0 < eventRewardDetailData[ detailId ].Count ) {
            return eventRewardDetailData[ detailId ];
        }

        return null;
    }

    // イベントタイプから該当イベントのアイテム取得
    public MstItemData GetEventItemData(MstEventData eventData)
    {
        // itemId stays 0 when the event's macaron or box row is missing, and that 0 is still
        // passed to GetItemData.
        int itemId = 0;
        if (eventData == null)
        {
            return null;
        }

        // Live item events use the macaron row's tokenItemId, and box events use the box row's
        // gashaItemId. Every other event type logs an error and returns null.
        if (eventData.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT)
        {
            MstEventMacaron macaron = GetEventMacaron(eventData.eventId);
            if (macaron != null)
            {
                itemId = macaron.tokenItemId;
            }

            return Cache.mst.GetItemData(itemId);
        }
        else if( eventData.eventType == AppDefine.EVENT_TYPE.BOX_EVENT)
        {
            MstEventBoxData eventBox = GetEventBox(eventData.eventId);
            if ( eventBox != null ) {
                itemId = eventBox.gashaItemId;
            }

            return Cache.mst.GetItemData(itemId );
        }
        else
        {
            AppDebug.LogError("イベントアイテムの取得ができませんでした", "Develop");
            return null;
        }
    }

    /// <summary>
    /// Returns the first rank covered by tier rankingRewardId, taken as one past the rankFrom of
    /// tier rankingRewardId minus 1. With tiers 1, 2 and 3 ending at ranks 1, 10 and 100, tier 3
    /// starts at 11.
    /// </summary>
    public int GetRankingRewardBeforeRank( int eventId, int rankingRewardId ) {
        List<MstEventRankingReward> chkList = GetEventRankingRewardList( eventId );

        if ( null != chkList && 0 < chkList.Count ) {
            foreach ( var mst in chkList ) {
                // Relies on tier ids within an event being consecutive, since only id minus 1 is
                // looked for.
                if ( ( rankingRewardId - 1 ) == mst.rankingRewardId ) {
                    return ( mst.rankFrom + 1 );
                }
            }

            // A non-empty list without a previous tier, as for the first tier, starts at rank 1.
            // An event with no tiers gives 0.
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Non-positive ranks never match, so they return null before any lookup.
    /// </summary>
    public MstEventRankingReward GetNowRankingReward( int eventId, int rank ) {
        if ( 0 >= rank ) {
            return null;
        }

        var rankingRewardList = GetEventRankingRewardList( eventId );

        foreach ( var rankReward in rankingRewardList ) {
            // Each tier's start rank comes from GetRankingRewardBeforeRank, which scans the tier
            // list again for every tier.
            int beforeRank = GetRankingRewardBeforeRank( rankReward.eventId, rankReward.rankingRewardId );

            // A tier matches when rank lies between its start and its rankFrom, both inclusive.
            // With the tiers above, rank 50 falls in 11 to 100 and gets tier 3.
            if ( rank >= beforeRank && rank <= rankReward.rankFrom ) {
                return rankReward;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null for an event id missing from m_event.
    /// </summary>
    public MstEventData GetEventData( int eventId ) {
        return ( eventData.ContainsKey( eventId ) ) ? eventData[ eventId ] : null;
    }
}
