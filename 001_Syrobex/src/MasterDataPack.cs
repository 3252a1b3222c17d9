/*
 * Holds the game's master data tables as dictionaries, each exposed through a property that passes
 * its backing field by ref to GetMasterData along with a table name and a key column name. Paired
 * Get methods look an id up and return null rather than throwing when it is absent. Two
 * achievement methods scan the limited achievement groups for the one with the latest start, and
 * the notification variant also records banner state in AppKvsManager.user. The remaining fields
 * are backing stores for other tables, many of them nested or list-valued indexes, and only a few
 * are created at construction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class MasterDataPack
{
    /// <summary>
    /// Private, so only code inside MasterDataPack can create an instance; callers outside the
    /// class must reach one through whatever the class itself exposes, such as the static _instance
    /// field.
    /// </summary>
    private MasterDataPack(){}

    /// <summary>
    /// Starts null. The property below passes it by ref, which lets GetMasterData assign the loaded
    /// table straight into this field.
    /// </summary>
    IDictionary<int, MstAdvCharaPositionData> _advCharaPosition;
    public IDictionary<int, MstAdvCharaPositionData> advCharaPosition
    {
        get
        {
            // Every table property in this part follows this shape: the backing field by ref, then
            // the table name, then the column name used as the key.
            return GetMasterData<MstAdvCharaPositionData>( ref _advCharaPosition, "m_adv_chara_position", "position_type" );
        }
    }
    public MstAdvCharaPositionData GetAdvCharaPosition( int positionType )
    {
        // Reads advCharaPosition twice, once for ContainsKey and once for the indexer, so
        // GetMasterData runs twice per lookup. A missing key gives null, e.g.
        // GetAdvCharaPosition(5) on a table with no key 5 returns null instead of throwing
        // KeyNotFoundException, so callers must null-check.
        return advCharaPosition.ContainsKey (positionType) ? advCharaPosition [positionType] : null;
    }

    IDictionary<int, MstAdvSceneData> _advSceneData;
    public IDictionary<int, MstAdvSceneData> advScene
    {
        get
        {
            // The property is named advScene while its backing field is _advSceneData; both refer
            // to the same table.
            return GetMasterData<MstAdvSceneData>( ref _advSceneData, "m_adv_scene", "scene_id" );
        }
    }
    public MstAdvSceneData GetAdvSceneData( int sceneId )
    {
        // Same null-on-miss pattern as GetAdvCharaPosition.
        return advScene.ContainsKey( sceneId ) ? advScene[sceneId] : null;
    }

    /// <summary>
    /// First of eight achievement tables declared here, each with its own null backing field and
    /// property of the same shape.
    /// </summary>
    IDictionary<int, MstAchievementData> _achievementData;
    public IDictionary<int, MstAchievementData> achievementData
    {
        get
        {
            return GetMasterData<MstAchievementData>( ref _achievementData, "ms_achievement", "achievement_id" );
        }
    }
    IDictionary<int, MstAchievementLimitedData> _achievementLimitedData;
    public IDictionary<int, MstAchievementLimitedData> achievementLimitedData
    {
        get
        {
            return GetMasterData<MstAchievementLimitedData>( ref _achievementLimitedData, "m_achievement_limited", "achievement_limited_id" );
        }
    }
    IDictionary<int, MstAchievementBeginnerData> _achievementBeginnerData;
    public IDictionary<int, MstAchievementBeginnerData> achievementBeginnerData
    {
        get
        {
            return GetMasterData<MstAchievementBeginnerData>( ref _achievementBeginnerData, "m_achievement_beginner", "achievement_beginner_id" );
        }
    }
    IDictionary<int, MstAchievementGroupData> _achievementGroupData;
    public IDictionary<int, MstAchievementGroupData> achievementGroupData
    {
        get
        {
            return GetMasterData<MstAchievementGroupData>( ref _achievementGroupData, "ms_achievement_group", "achievement_group_id" );
        }
    }
    IDictionary<int, MstAchievementLimitedGroupData> _achievementLimitedGroupData;
    public IDictionary<int, MstAchievementLimitedGroupData> achievementLimitedGroupData
    {
        get
        {
            return GetMasterData<MstAchievementLimitedGroupData>( ref _achievementLimitedGroupData, "m_achievement_limited_group", "achievement_limited_group_id" );
        }
    }
    IDictionary<int, MstAchievementRewardData> _achievementRewardData;
    public IDictionary<int, MstAchievementRewardData> achievementRewardData
    {
        get
        {
            return GetMasterData<MstAchievementRewardData>( ref _achievementRewardData, "m_achievement_reward", "achievement_reward_id" );
        }
    }
    IDictionary<int, MstAchievementLimitedBannerData> _achievementLimitedBannerData;
    public IDictionary<int, MstAchievementLimitedBannerData> achievementLimitedBannerData
    {
        get
        {
            return GetMasterData<MstAchievementLimitedBannerData>( ref _achievementLimitedBannerData, "m_achievement_limited_banner", "achievement_limited_banner_id" );
        }
    }
    IDictionary<int, MstAchievementBirthdayData> _achievementBirthdayData;
    public IDictionary<int, MstAchievementBirthdayData> achievementBirthdayData
    {
        get
        {
            return GetMasterData<MstAchievementBirthdayData>( ref _achievementBirthdayData, "m_achievement_birthday", "achievement_birthday_id" );
        }
    }
    /// <summary>
    /// Lookups for seven of the achievement tables; birthday data has no Get method in this part
    /// and is reached only through achievementBirthdayData.
    /// </summary>
    public MstAchievementData GetAchievementData( int id )
    {
        return achievementData.ContainsKey( id ) ? achievementData[id] : null;
    }
    public MstAchievementLimitedData GetAchievementLimitedData( int id )
    {
        return achievementLimitedData.ContainsKey( id ) ? achievementLimitedData[id] : null;
    }
    public MstAchievementBeginnerData GetAchievementBeginnerData( int id )
    {
        return achievementBeginnerData.ContainsKey( id ) ? achievementBeginnerData[id] : null;
    }
    public MstAchievementGroupData GetAchievementGroupData( int groupId )
    {
        return achievementGroupData.ContainsKey( groupId ) ? achievementGroupData [groupId] : null;
    }
    public MstAchievementLimitedGroupData GetAchievementLimitedGroupData( int groupId )
    {
        return achievementLimitedGroupData.ContainsKey( groupId ) ? achievementLimitedGroupData [groupId] : null;
    }
    public MstAchievementLimitedBannerData GetAchievementLimitedBannerData( int bannerId )
    {
        return achievementLimitedBannerData.ContainsKey( bannerId ) ? achievementLimitedBannerData[bannerId] : null;
    }
    public MstAchievementRewardData GetAchievementRewardData( int rewardId )
    {
        return achievementRewardData.ContainsKey( rewardId ) ? achievementRewardData[rewardId] : null;
    }
    /// <summary>
    /// Finds the limited achievement group to announce since prevLogin. Among groups that pass
    /// IsNotificationLimitedAchievement and whose banner is not yet registered, it keeps the one
    /// with the latest start; already registered banners have their end refreshed instead. The
    /// winner is then registered too, and DeleteAchievementLimitedBannerData runs on every call,
    /// even when nothing qualifies. Returns null when no unregistered group qualifies.
    /// </summary>
    public MstAchievementLimitedGroupData GetNewAchievementLimitedData( DateTime prevLogin )
    {
        MstAchievementLimitedGroupData info = null;
        // Enumeration order of the dictionary decides ties: with a strict less-than below, two
        // groups with equal start keep whichever was seen first.
        foreach ( var value in achievementLimitedGroupData.Values )
        {
            if ( value.IsNotificationLimitedAchievement( prevLogin ) )
            {
                // Registered banners are not candidates, so a group announced on an earlier call
                // is skipped the next time as long as its banner data is still stored.
                if ( !AppKvsManager.user.CheckRegisteredBannerData( value ) )
                {
                    if ( info != null )
                    {
                        // Example: unregistered candidates with start 10, then 20, then 15 leave
                        // info at 20, because 10 < 20 replaces it and 20 < 15 does not.
                        if ( info.start < value.start )
                        {
                            info = value;
                        }
                    }
                    else
                    {
                        info = value;
                    }
                }
                else
                {
                    // Rewrites the stored end for a banner that is already registered, so its
                    // stored end follows the current master data value.
                    AppKvsManager.user.SetLimitedAchievementBannerData( value.bannerId, value.end );
                }
            }
        }
        // Registering the chosen group here means a second call with the same data finds it
        // registered and no longer returns it.
        if ( info != null )
        {
            AppKvsManager.user.SetLimitedAchievementBannerData( info.bannerId, info.end );
        }
        // Runs after all registrations above; it is called even when info is null.
        AppKvsManager.user.DeleteAchievementLimitedBannerData();
        return info;
    }
    /// <summary>
    /// Returns the active limited achievement group with the latest start, or null when none is
    /// active. Unlike GetNewAchievementLimitedData it reads and writes no AppKvsManager state, so
    /// calling it repeatedly gives the same result for the same data.
    /// </summary>
    public MstAchievementLimitedGroupData GetActiveAchievementLimitedData( DateTime login )
    {
        MstAchievementLimitedGroupData info = null;
        foreach ( var value in achievementLimitedGroupData.Values )
        {
            // Whether a group counts as active is decided entirely by IsAcitveLimitedAchievement;
            // the selection below uses the same latest-start rule, ties going to the first group
            // enumerated.
            if ( value.IsAcitveLimitedAchievement() )
            {
                if ( info != null )
                {
                    if ( info.start < value.start )
                    {
                        info = value;
                    }
                }
                else
                {
                    info = value;
                }
            }
        }
        return info;
    }

    IDictionary<int, AvatarItemData> _avatarItemData;
    public IDictionary<int, AvatarItemData> avatarItemData
    {
        get
        {
            return GetMasterData<AvatarItemData>( ref _avatarItemData, "m_avatar_item", "item_id" );
        }
    }
    /// <summary>
    /// Same null-on-miss lookup over avatarItemData; the method name is spelled GetAvatrItemData
    /// and callers must use it as is.
    /// </summary>
    public AvatarItemData GetAvatrItemData( int itemId )
    {
        return avatarItemData.ContainsKey (itemId) ? avatarItemData [itemId] : null;
    }

    IDictionary<int, MstCharaData> _charaData;
    public IDictionary<int, MstCharaData> chara
    {
        get
        {
            return GetMasterData<MstCharaData>( ref _charaData, "m_chara", "chara_id" );
        }
    }
    /// <summary>
    /// Same pattern as the other Get methods: null when charaId is not a key.
    /// </summary>
    public MstCharaData GetCharaData( int charaId )
    {
        return chara.ContainsKey( charaId ) ? chara[charaId] : null;
    }

    IDictionary<int, MstCharaGroupData> _charaGroupData;
    public IDictionary<int, MstCharaGroupData> charaGroup
    {
        get
        {
            return GetMasterData<MstCharaGroupData>( ref _charaGroupData, "m_chara_group", "group_id" );
        }
    }
    /// <summary>
    /// Looks up charaGroup by groupId with the same ContainsKey-then-index pattern, null on a miss.
    /// </summary>
    public MstCharaGroupData GetCharaGroup( int groupId )
    {
        return charaGroup.ContainsKey( groupId ) ? charaGroup[groupId] : null;
    }
    /// <summary>
    /// From here on the fields have no property or lookup in this part; each starts null unless it
    /// has an initializer.
    /// </summary>
    IDictionary<int, IDictionary<int, MstCharaRankData>> _charaRankData;
    IDictionary<int, List<MstCharaClosenessRewardData>> _charaClosenessRewardData;
    IDictionary<int, MstCharaRankUpRewardData> _charaRankUpRewardData;
    IDictionary<int, MstCardData> _cardData;

    IDictionary<int, MstCostumeData> _costumeData;
    /// <summary>
    /// Public and writable, unlike its neighbours, so any caller can replace or change this nested
    /// costume table directly.
    /// </summary>
    public IDictionary<int, IDictionary<int, MstCostumeData>> advCostume;
    IDictionary<int, IDictionary<int, MstCardExtraRarityCostumeData>> _cardExtraRarityCostumeData;
    private IDictionary<int, IDictionary<int, MstCardAwakingCostumeData>> _cardCostumeData;
    IDictionary<int, IDictionary<int, MstSkillData>> _skillData;

    /// <summary>
    /// Declared as the concrete Dictionary type rather than IDictionary; the same holds for the
    /// growth item indexes and several others below.
    /// </summary>
    Dictionary<int, List<MstCharaGroupMemberData>> _charaGroupMemberData;

    IDictionary<int, MstCharaTeamData> _charaTeamData;
    IDictionary<int, IDictionary<int, UserCharaFriendship>> _defaultFriendship;

    IDictionary<int, MstCharaProfileData> _charaProfile;
    IDictionary<int, MstCharaProfileTitleData> _charaProfileTitle;
    IDictionary<int, MstCharaProfileHistoryData> _charaProfileHistoryData;
    IDictionary<int, MstCharaFanClubData> _charaFanclub;

    IDictionary<int, MstTalentSortFilterData> _talentSortFilter;

    IDictionary<int, MstGrowthItemData> _grwothItem;

    /// <summary>
    /// Two more indexes of MstGrowthItemData beside _grwothItem, one keyed by string and one by
    /// int, each mapping a key to a list of rows.
    /// </summary>
    Dictionary<string, List<MstGrowthItemData>> _growthItemDictionary;
    Dictionary<int, List<MstGrowthItemData>> _growthItemCharaIdDictionary;

    IDictionary<int, MstCharamideData> _charamide;
    IDictionary<int, MstDegreeData> _degreeData;

    IDictionary<int, MstDegreeFrameData> _degreeFrameData;

    IDictionary<int, MstEventData> _eventData;

    IDictionary<int, List<MstEventDescription>> _eventDescriptionData;

    IDictionary<int, MstEventMacaron> _eventMacaronData;

    IDictionary<int, IDictionary<int, MstEventMacaronSpot>> _eventMacaronSpotData;

    IDictionary<int, MstEventBoxData> _eventBoxData;

    IDictionary<int, IDictionary<int, MstEventLive>> _eventLiveData;

    IDictionary<int, List<MstEventSpot>> _eventSpotData;

    IDictionary<int, IDictionary<int, List<MstEventSpecificCard>>> _eventSpecialCardData;

    IDictionary<int, IDictionary<int, MstEventSpecificCardGroup>> _eventSpecialCardGroupDataDic;

    IDictionary<int, List<MstEventSpecificCardGroup>> _eventSpecialCardGroupData;

    IDictionary<int, MstEventSpecificName> _eventSpecificName;
    IDictionary<int, Dictionary<int, MstEventSpecificEffectBoost>> _eventSpecificEffectBoostData;

    IDictionary<int, List<MstEventRankingReward>> _eventRankingRewardData;

    /// <summary>
    /// Declared right after the ranking reward table as a List of the same row type; it starts null
    /// because it has no initializer.
    /// </summary>
    List<MstEventRankingReward> emptyList;

    IDictionary<int, List<MstEventPtReward>> _eventPtRewardData;

    IDictionary<int, List<MstEventTotalPtReward>> _eventTotalPtRewardData;

    IDictionary<int, List<MstEventStory>> _eventStoryData;

    IDictionary<int, List<MstEventRewardDetail>> _eventRewardDetailData;
    IDictionary<int, MstEventGrowthData> _dicEventGrowthData;
    IDictionary<int, List<MstEventGrowthStageData>> dicEventGrowthStageData;
    IDictionary<int, MstEventGrowthItemData> _dicEventGrowthItemData;
    IDictionary<int, IDictionary<int, MstEventGrowthMissionData>> _dicEventGrowthMissionData;
    IDictionary<int, MstEventGrowthMissionRewardData> _dicEventGrowthMissionRewardData;
    IDictionary<int, List<MstEventTopCharaData>> _dicEventTopCharaData;
    List<MstFanClubData> _fanclubList;

    IDictionary<int, MstScrounge> _mstScroungeData;
    IDictionary<int, MstGashaData> _gashaData;
    IDictionary<int, MstGashaScheduleData> _gashaScheduleData;
    IDictionary<int, MstGashaPaymentData> _gashaPaymentData;
    IDictionary<int, IDictionary<int, MstGashaBoxData>> _gashaBox;
    IDictionary<int, MstGashaBoxLineUpData> _gashaBoxLineUp;
    IDictionary<int, MstGashaBoxResetData> _gashaBoxReset;
    //ガシャポイント
    IDictionary<int, MstGashaPointData> _gashaPoint;

    //ポイント交換
    IDictionary<int, MstGashaExchangeData> _gashaExchange;
    //ポイント交換アイテム
    IDictionary<int, IDictionary<int, MstGashaExchangeItemData>> _gashaExchangeItem;


    IDictionary<int, IDictionary<int, MstGashaRollData>> _gashaRoll;
    IDictionary<int, IDictionary<int, MstGashaPaymentGroupData>> _gashaPaymentGroup;
    IDictionary<int, IDictionary<int, MstGashaBonusData>> _gashaBonusData;
    IDictionary<int, MstGashaStepUp> _gashaStepUp;
    IDictionary<int, IDictionary<int, MstGashaStepUpStep>> _gashaStepUpStep;
    IDictionary<int, IDictionary<int, List<MstGashaStepUpStepAppeal>>> _gashaStepUpStepAppeal;

    IDictionary<int, MstHelpCategoryData> _helpCategoryData;
    IDictionary<int, MstHelpContentData> _helpContentData;
    IDictionary<int, MstHelpTitleData> _helpTitleData;

    IDictionary<int, MstTipsData> _tipsData;

    IDictionary<int, List<MstTipsData>> _tipsDataByType;

    IDictionary<int, MstItemData> _itemDat;

    /// <summary>
    /// Keyed by the AppDefine.ITEM_TYPE enum rather than an int id, each key holding a list of
    /// items.
    /// </summary>
    IDictionary<AppDefine.ITEM_TYPE, List<MstItemData>> _itemTypeList;

    IDictionary<int, List<MstItemEffectData>> _itemEffectDat;

    IDictionary<int, MstCommunicationItemData> _itemCommuninationDat;

    /// <summary>
    /// Public field, so its dictionary can be read or replaced from outside the class.
    /// </summary>
    public IDictionary<int, List<MstItemScheduleData>> _itemSchedule;

    IDictionary<int, MstLiveMusicData> _musicData;

    IDictionary<int, MstLiveData> _liveData;

    IDictionary<int, List<MstLiveData>> _liveDataByMusicId;

    IDictionary<int, MstLiveResourceData> _liveResource;

    IDictionary<int, MstLiveSpotData> _spotLiveData;

    IDictionary<int, List<MstLiveSpotRewardData>> spotRewardData;

    IDictionary<int, List<MstLiveSpotRewardData>> spotRewardBoxData;

    IDictionary<int, MstLiveBonusGroupData> _bonusGroupData;

    /// <summary>
    /// One of the few fields created at construction, so it is an empty dictionary, not null,
    /// before anything fills it; missionRewardData below is the same.
    /// </summary>
    IDictionary<int, List<MstLiveMissionData>> missionData = new Dictionary<int, List<MstLiveMissionData>>();

    IDictionary<int, List<MstLiveMissionRewardData>> missionRewardData = new Dictionary<int, List<MstLiveMissionRewardData>>();

    IDictionary<int, List<MstSpotTermData>> _mapSpotTerm;

    IDictionary<int, List<MstSpotTermDetailData>> _mapSpotTermDetail;
    IDictionary<int, List<MstMapSpotBonusTermData>> _mapSpotBonusTermData;

    IDictionary<int, List<MstMapSpotBonusTermDetailData>> _mapSpotBonusTermDetailData;

    IDictionary<int, MstLoginBonusData> _loginBonus;
    IDictionary<int, List<MstLoginBonusStampData>> _loginBonsuStamp;
    IDictionary<int, List<MstLoginBonusItemData>> _loginBonsuItem;
    IDictionary<int, MstLoginBonusCharaData> _loginBonusChara;

    IDictionary<int, MstUserRankData> _userRankData;
    IDictionary<int, MstTwitterCampaignData> _twitterCampaignData;

    AppData _mstConfig;
    IDictionary<int, MstBackgroundItemData> _backgroundItemData;
    /// <summary>
    /// Keyed by string rather than int, as are _defineData and _textData further down.
    /// </summary>
    IDictionary<string, MstPurchaseProduct> _purchaseProduct;
    IDictionary<int, MstCcnItemData> _ccnItemData;
    IDictionary<int, MstApartmentLevelData> _apartmentLevelData;
    IDictionary<int, MstApartmentLevelRewardData> _apartmentLevelRewardData;

    /// <summary>
    /// Created empty at construction and keyed by the AppDefine.CARD_GROWTH_TYPE enum, with an
    /// int-keyed table inside each entry.
    /// </summary>
    IDictionary<AppDefine.CARD_GROWTH_TYPE, IDictionary<int, MstCardExpData>> _cardExpData = new Dictionary<AppDefine.CARD_GROWTH_TYPE, IDictionary<int, MstCardExpData>>();
    /// <summary>
    /// _growthBoard and _growthBoardPanelList are created empty at construction, while
    /// _growthBoardList on the line after starts null.
    /// </summary>
    IDictionary<int, MstGrowthBoardData> _growthBoard = new Dictionary<int, MstGrowthBoardData>();
    List<MstGrowthBoardPanelData> _growthBoardPanelList = new List<MstGrowthBoardPanelData>();
    List<MstGrowthBoardData> _growthBoardList;
    IDictionary<int, List<MstGrowthBoardCostData>> _growthCost;
    IDictionary<int, List<MstGrowthBoardReleaseCostData>> _growthReleaseCost;
    IDictionary<int, List<MstGrowthBoardPanelConditionData>> _growthCondition;
    IDictionary<int, List<MstGrowthBoardPanelEffectData>> _growthEffects;
    IDictionary<int, MstGrowthBoardCompleteRewardData> _growthBoardCompleteReward;
    IDictionary<int, MstWishData> _wishData;
    IDictionary<int, MstApartmentExteriorData> _ApartmentExteriorData;
    IDictionary<int, MstTitleTermData> _titleTermData;

    IDictionary<int, MstMainStoryWorkData> _MainStoryWorkData;

    IDictionary<int, MstMainStoryChapterData> _MainStoryChapterData;

    IDictionary<int, MstMainStoryData> _MainStoryData;

    IDictionary<int, List<MstMainStoryRewardData>> _MainStoryRewardData;
    IDictionary<int, List<MstMainStoryStillData>> _stillData;

    IDictionary<int, MstMapAreaData> _areaData;

    IDictionary<int, MstMapSpotData> _spotData;

    IDictionary<int, MstMapSpotReleaseKeyData> _spotReleaseKeyItem;

    IDictionary<int, MstMapSpotOutingData> _spotOutingData;

    IDictionary<int, IDictionary<int, MstMapSpotOutingTimeData>> _spotOutingTimeData;
    IDictionary<int, List<MstMapSpotOutingRewardData>> _outingReward;
    IDictionary<int, List<MstOutingSpotRewardData>> _outingSpotReward;
    IDictionary<int, List<MstDrawingItemData>> _drawingItem;

    IDictionary<int, List<MstDrawingGrowthItemData>> _drawingGrowthItem;

    IDictionary<int, MstPanelMissionData> _panelMissionData;
    IDictionary<int, MstPanelMissionGroupData> _panelMissionGroupData;
    IDictionary<int, MstPanelMissionRewardData> _panelMissionRewardData;
    IDictionary<int, List<MstPanelMissionCompleteRewardData>> _panelMissionCompleteRewardData;

    IDictionary<int, MstShopData> _shop;

    IDictionary<int, MstShopSalesScheduleData> _shopSchedule;

    IDictionary<int, List<MStShopSalesBonusData>> _shopBonus;

    IDictionary<int, MstShopMusicData> _shopMusic;

    IDictionary<int, MstShopRecycleData> _shopRecycle;

    IDictionary<int, MstShopJewelData> _shopJewel;

    IDictionary<int, List<MstShopJewelRewardData>> _shopJewelReward;
    IDictionary<int, MstSideStoryData> _dataSideStory;
    IDictionary<int, MstSideStoryScheduleData> _dataSideStorySchedule;
    IDictionary<int, MstSideStoryDormitoryData> _dataSideStoryDormitory;
    List<MstSideStoryPartnerGroupData> _dataSideStoryPartnerGroup;
    IDictionary<int, MstSideStoryADVGroupData> _dataSideStoryADVGroup;
    List<MstSideStoryADVData> _dataSideStoryADV;
    List<MstSideStoryRewardData> _dataSideStoryReward;
    List<MstOutingSideStoryData> _dataOutingSideStory;

    IDictionary<int, MstSideStoryClosenessData> _sideStoryCloseness;

    IDictionary<int, List<MstMainStoryReleaseMissionData>> _storyRelaseMission;

    /// <summary>
    /// Two indexes over the same MstMotionData type, one named for item ids and one for motion ids;
    /// _motionOrder beside them maps int to int.
    /// </summary>
    IDictionary<int, MstMotionData> _motionByItemId;
    IDictionary<int, MstMotionData> _motionByMotionId;
    Dictionary<int, int> _motionOrder;
    List<MstStudioMotionData> _studioMotions;
    IDictionary<int, List<MstStudioMotionData>> _studioMotionByMotionId;

    IDictionary<int, MstStudioFurnitureData> _furniture;

    IDictionary<int, MstEventSugorokuData> _dicSugorokuData;

    IDictionary<int, MstEventSugorokuLapData> _dicSugorokuLapData;
    /// <summary>
    /// Public, unlike _dicSugorokuLapData, so outside code can read or replace this cache directly.
    /// </summary>
    public IDictionary<int, MstEventSugorokuLapData> dicSugorokuLapDataCache;
    /// <summary>
    /// An int field with no initializer, so it is 0 until assigned; maxLapCount, the sugoroku mass
    /// fields and the key fields below start at 0 the same way.
    /// </summary>
    int sugorokuLapEventId;

    int maxLapCount;

    IDictionary<int, MstEventSugorokuMapObjectData> _dicSugorokuMapObjectData;

    IDictionary<int, MstEventSugorokuLapRewardData> _dicSugorokuLapRewardData;

    IDictionary<int, MstEventSugorokuCellData> _dicSugorokuMassData;

    /// <summary>
    /// A list of the same cell type that _dicSugorokuMassData holds by key, declared together with
    /// sugorokuMassEventId and sugorokuMassGroup.
    /// </summary>
    List<MstEventSugorokuCellData> sugorokuMassList;
    int sugorokuMassEventId;
    int sugorokuMassGroup;

    IDictionary<int, MstEventSugorokuLiveMissionData> _dicSugorokuMissionData;

    int sugorokuMissionDataKey;

    IDictionary<int, MstExchangeCategoryData> _dicExchangeCategoryData;

    IDictionary<int, MstExchangeData> _dicExchangeData;
    /// <summary>
    /// Starts at 0 like the other plain int fields here.
    /// </summary>
    int exchangeDataKey;

    IDictionary<int, MstExchangeCostData> _dicExchangeCostData;

    IDictionary<int, MstExchangeMaterialData> _dicExchangeMaterialData;

    IDictionary<string, MstDefineData> _defineData;

    /// <summary>
    /// Two levels of keys: a string outer key, then an int key into MstTextData rows.
    /// </summary>
    IDictionary<string, IDictionary<int, MstTextData>> _textData;

    IDictionary<int, MstParkAttractionData> _parkAttractionData;

    IDictionary<int,MstParkSpecificData> _parkSpecificData;

    IDictionary<int,IDictionary<int, MstParkSpecificEffectGroupData>> _parkSpecificEffectGroupData;

    IDictionary<int, List<MstParkSpecificCharaGroupData>> _parkSpecificCharaGroupData;

    /// <summary>
    /// Three levels deep: two int keys, then a list of card group rows.
    /// </summary>
    IDictionary<int, IDictionary<int, List<MstParkSpecificCardGroupData>>> _parkSpecificCardGroupData;

    IDictionary<int, IDictionary<int, MstParkSpecificEffectBoostData>> _parkSpecificEffectBoostData;

    /// <summary>
    /// The inner dictionary is keyed by the MstParkSideStoryData.STORY_TYPE enum, each key holding
    /// a list of side stories.
    /// </summary>
    IDictionary<int, IDictionary<MstParkSideStoryData.STORY_TYPE, List<MstParkSideStoryData>>> _parkSideStoryData;

    /// <summary>
    /// A single object rather than a table, unlike the other voice fields around it.
    /// </summary>
    MstVoiceResourceData _voiceResourceData;

    IDictionary<int, MstVoiceData> _dicVoice;

    /// <summary>
    /// Nested like _parkSpecificCardGroupData: two int keys leading to a list of MstVoiceData.
    /// </summary>
    IDictionary<int, IDictionary<int, List<MstVoiceData>>> _voiceByType;

    IDictionary<int, MstVoiceScheduleData> _scheduleVocieData;
    IDictionary<int, List<MstVoiceMutterData>> _mutterVocieData;
    IDictionary<int, MstVoiceCostumeData> _costumeVocieData;
    IDictionary<int, MstVoiceFriendshipData> _friendshipVoiceData;

    /// <summary>
    /// Starts as DEFINE_FILE.RESOURCE_TYPE.DB_JSON for every new instance until something assigns
    /// another value.
    /// </summary>
    private DEFINE_FILE.RESOURCE_TYPE dbResourceType = DEFINE_FILE.RESOURCE_TYPE.DB_JSON;

    /// <summary>
    /// Static, so one reference is shared by all code in the class regardless of which instance is
    /// running; it starts null until assigned.
    /// </summary>
    static MasterDataPack _instance;
}
