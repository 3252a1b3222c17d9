/*
 * Collects the path strings for screen parts, modals, loaders, characters and tutorial objects,
 * grouped into nested classes by feature area. Each path is built at compile time by joining a
 * root folder constant, an optional per-area folder prefix and a final asset name, so changing a
 * root moves every path built on it. A few entries are composite format strings that callers fill
 * with string.Format to pick a numbered variant. The only runtime structure is the LOADER table,
 * which maps the listed LOADER_TYPE values to loader paths and is filled once when the type's
 * static initializers run.
 */
using System.Collections.Generic;
using static Access;

/// <summary>
/// Serves only as a container for constants and one static table, with no instance members, so
/// every value is reached through the type. For example, DEFINE_PREFAB.MODAL.COMMON.MESSAGE_MODAL
/// resolves to "Prefabs/Modal/Common/MessageModal". Nested class names such as COMMON, LIVE, HOME,
/// EVENT and SHOP appear under both PARTS and MODAL, so a reference must say PARTS or MODAL to
/// reach the intended path.
/// </summary>
public class DEFINE_PREFAB 
{
    /// <summary>
    /// Base folder for the loaders, modals, characters, tutorial objects and PROP_ITEM. Every
    /// dependent is a const, so the compiler folds this value into each of them. One edit here
    /// changes all of them together, with no work at run time.
    /// </summary>
    public const string ROOT = "Prefabs/";
    /// <summary>
    /// Base for the SHOP entries and for the EVENT entries under Event/Pages and Event/Raid. It
    /// currently holds the same text as ROOT and ROOT_PARTS, so those paths resolve the same
    /// whichever root they name. Giving it a different value would move only the entries built on
    /// it.
    /// </summary>
    public const string ROOT_PAGES = "Prefabs/";
    /// <summary>
    /// Base for almost all PARTS entries. Like ROOT_PAGES it now equals ROOT, so PARTS.TAP.TAP_VIEW
    /// resolves to "Prefabs/Tap/TapView". Editing it relocates the part paths without touching the
    /// loaders or modals, which go through ROOT.
    /// </summary>
    public const string ROOT_PARTS = "Prefabs/";
    /// <summary>
    /// Maps loader kinds to loader paths; for example, LOADER[LOADER_TYPE.Clear] is
    /// "Prefabs/Loader/ClearLoader". The collection initializer calls Add for each pair, so a key
    /// listed twice throws while the static fields initialize, and the DEFINE_PREFAB type then
    /// fails to load. Reading with the indexer for a LOADER_TYPE value that has no entry throws
    /// KeyNotFoundException, which TryGetValue avoids. readonly fixes only the reference, so the
    /// entries can still be changed through IDictionary, and Dictionary does not guarantee an
    /// enumeration order.
    /// </summary>
    public static readonly IDictionary<LOADER_TYPE, string> LOADER = new Dictionary<LOADER_TYPE, string>
    {
        { LOADER_TYPE.Clear, ROOT_LOADER + "ClearLoader" },
        { LOADER_TYPE.Normal, ROOT_LOADER + "NormalLoader" },
        { LOADER_TYPE.Download, ROOT_LOADER + "DownloadLoader" },
        { LOADER_TYPE.DownloadMusic, ROOT_LOADER + "DownloadLoaderMusic" },
        { LOADER_TYPE.DownloadProgress, ROOT_LOADER + "DownloadLoaderProgress" },
        { LOADER_TYPE.DownloadClearProgress, ROOT_LOADER + "DownloadLoaderClearProgress" },
        { LOADER_TYPE.Movie, ROOT_LOADER + "DownloadLoaderMovie" },
        { LOADER_TYPE.Transfar, ROOT_LOADER + "TransfarLoader" },
    };
    /// <summary>
    /// LOADER above uses this value even though it is declared later. That works because it is
    /// const and the compiler substitutes its value. If it became static readonly, LOADER's
    /// initializer would run first, read null, and string concatenation would quietly produce bare
    /// names such as "ClearLoader".
    /// </summary>
    public const string ROOT_LOADER = ROOT + "Loader/";
    /// <summary>
    /// Root of every MODAL entry, resolving to "Prefabs/Modal/". The MODAL nested classes each add
    /// one feature folder, so MODAL.GASHA paths start with "Prefabs/Modal/Gasha/".
    /// </summary>
    public const string ROOT_MODAL = ROOT + "Modal/";
    /// <summary>
    /// Root for the CHARA format strings, resolving to "Prefabs/Characters/". It comes from ROOT
    /// rather than ROOT_PARTS, even though the entries that use it sit under PARTS, so editing
    /// ROOT_PARTS does not move character assets.
    /// </summary>
    public const string ROOT_CHARA = ROOT + "Characters/";
    /// <summary>
    /// Root for the top-level TUTORIAL class, resolving to "Prefabs/Tutorial/". MODAL.TUTORIAL uses
    /// its own folder under ROOT_MODAL, "Prefabs/Modal/Tutorial/", so the two groups do not share a
    /// directory.
    /// </summary>
    public const string ROOT_TUTORIAL = ROOT + "Tutorial/";

    //パーツ
    public class PARTS
    {
        /// <summary>
        /// Holds format strings rather than finished paths. Callers must pass them through
        /// string.Format with two arguments; using one directly would put the literal braces into
        /// the path.
        /// </summary>
        public class CHARA
        {
            /// <summary>
            /// Argument 0 is inserted as given, and argument 1 is zero-padded to at least four
            /// digits by D4. For example, string.Format(CHARA_VIEW, 3, 7) gives
            /// "Prefabs/Characters/Actor/chara_3_0007"; 12345 stays "12345" and -7 becomes "-0007".
            /// D4 accepts only integral types, so a string or float as argument 1 throws
            /// FormatException.
            /// </summary>
            public const string CHARA_VIEW = ROOT_CHARA + "Actor/chara_{0}_{1:D4}";
            /// <summary>
            /// Same two-slot layout as CHARA_VIEW but in the SD folder with an sd_ prefix: the
            /// arguments 3 and 7 give "Prefabs/Characters/SD/sd_chara_3_0007".
            /// </summary>
            public const string SD_CHARA = ROOT_CHARA + "SD/sd_chara_{0}_{1:D4}";
        }
        
        /// <summary>
        /// Live part prefabs, all but one in "Prefabs/Live/Parts/".
        /// </summary>
        public class LIVE
        {
            /// <summary>
            /// Private to LIVE, so sibling classes cannot build on it. It resolves to
            /// "Prefabs/Live/Parts/".
            /// </summary>
            private const string ROOT_LIVE_PARTS = ROOT_PARTS + "Live/Parts/";
            public const string MUSIC_DATA_VIEW = ROOT_LIVE_PARTS + "MusicDataView";
            public const string CARD_EXP_GAUGE_VIEW = ROOT_LIVE_PARTS + "CardExpView";
            public const string MISSION_GROUP_VIEW = ROOT_LIVE_PARTS + "MissionGroupView";
            public const string MISSION_DATA_VIEW = ROOT_LIVE_PARTS + "MissionDataView";
            public const string RANKING_DATA_VIEW = ROOT_LIVE_PARTS + "LiveRankingDataView";
            /// <summary>
            /// Format string with one unpadded argument inserted as given. For example,
            /// string.Format(RESULT_RANK_PARTS_FORMAT, 2) gives "Prefabs/Live/Parts/ResultRank_2".
            /// The result has to match an asset name exactly.
            /// </summary>
            public const string RESULT_RANK_PARTS_FORMAT = ROOT_LIVE_PARTS + "ResultRank_{0}";
            public const string SPOT_REWARD_ITEM_VIEW = ROOT_LIVE_PARTS + "SpotRewardView";
            public const string GET_ITEM_DATA_VIEW = ROOT_LIVE_PARTS + "LiveGetItemDataView";
            public const string CALIBRATION_DATA = ROOT_LIVE_PARTS + "TutorialCaribrationData";
            /// <summary>
            /// Built from no root, so it carries no "Prefabs/" prefix. string.Format with 12 gives
            /// "OtoItems/SkillIcons/skillIcon_12", and moving ROOT or ROOT_PARTS does not move it.
            /// </summary>
            public const string FORMAT_SKILL_EFFECT_ICON = "OtoItems/SkillIcons/skillIcon_{0}";
        }
        
        public class TAP
        {
            /// <summary>
            /// Resolves to "Prefabs/Tap/TapView", with no Parts subfolder, unlike most other part
            /// groups.
            /// </summary>
            public const string TAP_VIEW = ROOT_PARTS + "Tap/TapView";
        }
        
        public class CARD
        {
            /// <summary>
            /// Private to CARD, resolving to "Prefabs/Card/", with no Parts level beneath it.
            /// </summary>
            private const string ROOT_CARD_PARTS = ROOT_PARTS + "Card/";
            public const string CARD_LIST_VIEW = ROOT_CARD_PARTS + "CardListView";
            public const string CARD_DETAIL_IMAGE_VIEW = ROOT_CARD_PARTS + "CardDetailImageView";
            public const string UNIT_DATA_VIEW = ROOT_CARD_PARTS + "UnitDataView";
            public const string CARD_COSTUME_CHANGE_BUTTON = ROOT_CARD_PARTS + "CardCostumeChangeButton";
        }
        
        /// <summary>
        /// Talent part prefabs in "Prefabs/Talent/Parts/". GROWTH_BOARD below uses a subfolder of
        /// the same directory, so renaming the Talent/Parts folder affects both classes.
        /// </summary>
        public class TALENT
        {
            /// <summary>
            /// Private to TALENT; resolves to "Prefabs/Talent/Parts/".
            /// </summary>
            private const string ROOT_TALENT_PARTS = ROOT_PARTS + "Talent/Parts/";
            public const string TALENT_ITEM_LIST_VIEW = ROOT_TALENT_PARTS + "ItemListDataView";
            public const string TALENT_COMPLETE_ITEM_LIST_VIEW = ROOT_TALENT_PARTS + "CompleteItemListDataView";
            public const string TALENT_COMPLETE_ITEM_LIST_SUB_VIEW = ROOT_TALENT_PARTS + "CompleteItemListSubDataView";
            public const string RELEASE_BOARD_ITEM_VIEW = ROOT_TALENT_PARTS + "ReleaseBoardItemView";
            public const string EVENT_FILTER_GROUP_DATA_VIEW = ROOT_TALENT_PARTS + "EventFilterGoupDataView";
            public const string EVENT_TOGGLE_DATA_VIEW = ROOT_TALENT_PARTS + "EventToggleDataView";
        }

        public class GROWTH_BOARD
        {
            /// <summary>
            /// Writes out "Talent/Parts/GrowthBoard/" in full instead of reusing TALENT's prefix,
            /// which is private to that sibling class and not visible here. It resolves to
            /// "Prefabs/Talent/Parts/GrowthBoard/".
            /// </summary>
            private const string ROOT_GB_PARTS = ROOT_PARTS + "Talent/Parts/GrowthBoard/";
            public const string BOARD_BACK_EFFECT = ROOT_GB_PARTS + "GrowthBoardBackEffect";
            /// <summary>
            /// BOARD_DATA_VIEW resolves to ".../GrowthBoard/GrowthBoard", so the asset shares its
            /// folder's name.
            /// </summary>
            public const string BOARD_DATA_VIEW = ROOT_GB_PARTS + "GrowthBoard";
            public const string PANEL_DATA_VIEW = ROOT_GB_PARTS + "GrowthBoardPanel";
            public const string PANEL_RELEASE_EFFECT_VIEW = ROOT_GB_PARTS + "GrowthBoardReleaseEffect";
            public const string CONDITION_VIEW = ROOT_GB_PARTS + "GrowthBoardConditionDataView";
            public const string NO_CONDITION = ROOT_GB_PARTS + "GrowthBoardReleaceNoCondition";
        }

        public class MAP
        {
            /// <summary>
            /// Private to MAP; resolves to "Prefabs/Map/Parts/".
            /// </summary>
            private const string ROOT_MAP_PARTS = ROOT_PARTS + "Map/Parts/";
            public const string AREA_DATA_VIEW = ROOT_MAP_PARTS + "AreaDataView";
            public const string SPOT_DATA_VIEW = ROOT_MAP_PARTS + "SpotDataView";
            /// <summary>
            /// A separate asset, SpotDataView_Live, in the same folder as SpotDataView, not a
            /// formatted variant of it.
            /// </summary>
            public const string SPOT_DATA_VIEW_LIVE = ROOT_MAP_PARTS + "SpotDataView_Live";
            public const string DROP_ITEM_DATA_VIEW = ROOT_MAP_PARTS + "DropItemView";
        }
        
        /// <summary>
        /// Uses two layouts. The numbered scenery, SD room and effect entries are built straight
        /// from ROOT_PARTS plus "Apartment/...", while the data views use the private
        /// "Apartment/Parts/" prefix.
        /// </summary>
        public class APARTMENT
        {
            /// <summary>
            /// Private to APARTMENT; resolves to "Prefabs/Apartment/Parts/", which only the
            /// data-view entries below use.
            /// </summary>
            private const string ROOT_APART_PARTS = ROOT_PARTS + "Apartment/Parts/";
            /// <summary>
            /// Format string with no padding, so string.Format(BACKGROUND, 1) gives
            /// "Prefabs/Apartment/Background/Background1", not the DEFAULT_BACKGROUND path ending
            /// in "Background001". To reach three-digit asset names, the argument must already
            /// carry its digits, such as "001" or 1.ToString("D3"). BUILDING and FOREGROUND follow
            /// the same rule.
            /// </summary>
            public const string BACKGROUND = ROOT_PARTS + "Apartment/Background/Background{0}";
            public const string BUILDING = ROOT_PARTS + "Apartment/Building/Building{0}";
            public const string FOREGROUND = ROOT_PARTS + "Apartment/Foreground/Foreground{0}";
            /// <summary>
            /// Complete paths matching number 001 of the three format strings above; they need no
            /// formatting.
            /// </summary>
            public const string DEFAULT_BACKGROUND = ROOT_PARTS + "Apartment/Background/Background001";
            public const string DEFAULT_BUILDING = ROOT_PARTS + "Apartment/Building/Building001";
            public const string DEFAULT_FOREGROUND = ROOT_PARTS + "Apartment/Foreground/Foreground001";

            /// <summary>
            /// D3 pads the integral argument to three digits, so string.Format(SD_ROOM, 5) gives
            /// "Prefabs/Apartment/SDRoom/SDRoom005", while 1234 stays "SDRoom1234". A non-integral
            /// argument throws FormatException. SD_SROOM follows the same rule with the SDSRoom
            /// prefix.
            /// </summary>
            public const string SD_ROOM = ROOT_PARTS + "Apartment/SDRoom/SDRoom{0:D3}";
            public const string SD_SROOM = ROOT_PARTS + "Apartment/SDRoom/SDSRoom{0:D3}";
            /// <summary>
            /// Effects sit in an Effect subfolder of SDRoom and are plain paths, not format
            /// strings.
            /// </summary>
            public const string SD_ROOM_EFFECT_REFORM = ROOT_PARTS + "Apartment/SDRoom/Effect/ReformEffect";
            public const string SD_ROOM_EFFECT_CHANGE_CLOTHES = ROOT_PARTS + "Apartment/SDRoom/Effect/ChangeClothesEffect";

            public const string EXTERIOR_ITEM_DATA_VIEW = ROOT_APART_PARTS + "ExteriorItemDataView";
            public const string INTERIOR_ITEM_DATA_VIEW = ROOT_APART_PARTS + "InteriorItemDataView";
            public const string CCN_ITEM_DATA_VIEW = ROOT_APART_PARTS + "CcnItemDataView";
            public const string CHARA_DATA_VIEW = ROOT_APART_PARTS + "CharaDataView";
            public const string ROOM_GLITTER = ROOT_APART_PARTS + "Glitter";
            public const string OUTING_CURSOR_VIEW = ROOT_APART_PARTS + "OutingCursorView";
            /// <summary>
            /// OUTING_VIEW and OUTING_CURSOR_VIEW resolve here under Apartment/Parts, apart from
            /// the PARTS.OUTING entries, which live in "Prefabs/Outing/Parts/".
            /// </summary>
            public const string OUTING_VIEW = ROOT_APART_PARTS + "OutingView";
            public const string NAMEPLATE_VIEW = ROOT_APART_PARTS + "NameplateView";
            public const string OUTING_APRIL = ROOT_APART_PARTS + "OutingApril";
            public const string COSTUME_LIST_VIEW = ROOT_APART_PARTS + "CostumeListView";
            public const string WISH_VIEW = ROOT_APART_PARTS + "WishView";
            public const string ROOM_MAP_DATA_VIEW = ROOT_APART_PARTS + "ApartmentRoomMapDataView";
            public const string SETTING_CHARA_DATA_VIEW = ROOT_APART_PARTS + "ApartmentSettingCharaIconView";
            public const string SETTING_GROUP_CHARA_LIST = ROOT_APART_PARTS + "ApartmentSettingGroupCharaList";
            public const string CLOSENESS_REWARD_VIEW = ROOT_APART_PARTS + "ClosenessRewardDataView";
        }
        
        /// <summary>
        /// Studio part prefabs. FURNITURE_STORAGE_VIEW and FURNITURE_SHOP_VIEW have counterparts in
        /// MODAL.STUDIO, which are separate assets in "Prefabs/Modal/Studio/".
        /// </summary>
        public class STUDIO
        {
            /// <summary>
            /// Private to STUDIO; resolves to "Prefabs/Studio/Parts/".
            /// </summary>
            private const string ROOT_STUDIO_PARTS = ROOT_PARTS + "Studio/Parts/";
            public const string STUDIO_CHARA = ROOT_STUDIO_PARTS + "StudioChara";
            public const string CHARA_ICON = ROOT_STUDIO_PARTS + "StudioCharaIconView";
            public const string CHARA_GROUP_LIST = ROOT_STUDIO_PARTS + "StudioGroupCharaList";
            public const string MOTION_ITEM_VIEW = ROOT_STUDIO_PARTS + "StudioMotionSelectView";
            public const string CHARA_SET_VIEW = ROOT_STUDIO_PARTS + "StudioCharaSetView";
            public const string FURNITURE_SET_VIEW = ROOT_STUDIO_PARTS + "StudioFurnitureSetView";
            public const string FURNITURE_STORAGE_VIEW = ROOT_STUDIO_PARTS + "FurnitureStorageView";
            public const string FURNITURE_SHOP_VIEW = ROOT_STUDIO_PARTS + "FurnitureShopView";
            public const string STUDIO_MOTION_LIST_VIEW = ROOT_STUDIO_PARTS + "StudioMotionListView";
            public const string STUDIO_MOTION_COSTUME_VIEW = ROOT_STUDIO_PARTS + "StudioMotionCostumeView";
            public const string STUDIO_FRIEND_LIST_VIEW = ROOT_STUDIO_PARTS + "StudioFriendListView";
        }
        
        /// <summary>
        /// Shared parts. Some constant names and asset names differ, such as WORK_LOGO_VIEW
        /// pointing to WorkLogoButton and CHARA_PROFILE_LOADER_VIEW to CharaProfileView, so find an
        /// asset by the string value, not the constant name.
        /// </summary>
        public class COMMON
        {
            /// <summary>
            /// Private to COMMON; resolves to "Prefabs/Common/Parts/".
            /// </summary>
            private const string ROOT_CMN_PARTS = ROOT_PARTS + "Common/Parts/";
            public const string BADGE = ROOT_CMN_PARTS + "Badge";
            public const string BANNER_DATA_VIEW = ROOT_CMN_PARTS + "BannerDataView";
            public const string MENU_BANNER_DATA_VIEW = ROOT_CMN_PARTS + "MenuBannerDataView";
            public const string EVENT_LIST_DATA_VIEW = ROOT_CMN_PARTS + "EventListDataView";
            public const string ITEM_DATA_VIEW = ROOT_CMN_PARTS + "ItemDataView";
            public const string FRIENDSHIP_VIEW = ROOT_CMN_PARTS + "FriendshipView";
            public const string INTIMACY_VIEW = ROOT_CMN_PARTS + "IntimacyView";
            public const string LONGPRESS_VIEW = ROOT_CMN_PARTS + "LongPressView";
            public const string RINGMNEU_VIEW = ROOT_CMN_PARTS + "RingMenuView";
            public const string GET_ITEM_DATA_VIEW = ROOT_CMN_PARTS + "GetItemDataView";
            public const string GET_ITEM_COUNT_DATA_VIEW = ROOT_CMN_PARTS + "GetItemCountDataView";
            public const string TALENT_LIST_DATA_VIEW = ROOT_CMN_PARTS + "TalentListDataView";
            public const string FRIENDSHIP_LIST_VIEW = ROOT_CMN_PARTS + "CharaFriendshipListView";
            public const string SECRET_LIST_VIEW = ROOT_CMN_PARTS + "CharaSecretListView";
            public const string VOICE_LIST_VIEW = ROOT_CMN_PARTS + "CharaVoiceListView";
            public const string WORK_LOGO_VIEW = ROOT_CMN_PARTS + "WorkLogoButton";
            public const string TEAM_LOGO_VIEW = ROOT_CMN_PARTS + "TeamLogoButton";
            public const string DRUMROLL_DATA_VIEW = ROOT_CMN_PARTS + "DrumRollDataView";
            public const string DRUM_ROLL_VIEW = ROOT_CMN_PARTS + "DrumRollView";
            public const string CHARA_PROFILE_LOADER_VIEW = ROOT_CMN_PARTS + "CharaProfileView";
            public const string EFFECT_CONFETTI_VIEW = ROOT_CMN_PARTS + "EffectConfettiView";
            public const string CHARA_TOGGLE_VIEW = ROOT_CMN_PARTS + "CharaToggleDataView";
            public const string CHARA_GROUP_PROFILE_DETAIL_VIEW = ROOT_CMN_PARTS + "CharaGroupProfileDetailView";
            public const string GROUP_DETAIL_BUTTON_VIEW = ROOT_CMN_PARTS + "GroupDetailButtonView";
            public const string CHARA_RANDOM_VOICE_VIEW = ROOT_CMN_PARTS + "CharaRandomVoiceView";
            public const string TIPS_VIEW = ROOT_CMN_PARTS + "TipsView";
            public const string GET_ITEM_LIST_DATA_VIEW = ROOT_CMN_PARTS + "GetItemListDataView";
            /// <summary>
            /// Resolves to ".../Common/Parts/MoviePlayer"; the asset name does not end in View.
            /// </summary>
            public const string PLAY_MOVIE_VIEW = ROOT_CMN_PARTS + "MoviePlayer";
            public const string AUTO_SETTING_EVENT_DATA_VIEW = ROOT_CMN_PARTS + "AutoSettingEventDataView";
        }

        /// <summary>
        /// The only nested class here named in mixed case. Its single path resolves to
        /// "Prefabs/Emoticon/EmoticonView".
        /// </summary>
        public class Emoticon
        {
            public const string EMOTIOCON_VIEW = ROOT_PARTS + "Emoticon/EmoticonView";
        }
        
        public class DRAMA
        {
            /// <summary>
            /// Public, unlike most part-group prefixes, so code outside DRAMA can build further
            /// paths on "Prefabs/Drama/Parts/". Changing it changes those results as well.
            /// </summary>
            public const string ROOT_DRAMA = ROOT_PARTS + "Drama/Parts/";
            public const string WORK_LIST_VIEW = ROOT_DRAMA + "DramaWorkView";
            public const string CHAPTER_LIST_VIEW = ROOT_DRAMA + "DramaChapterView";
            public const string EPISODE_LIST_VIEW = ROOT_DRAMA + "DramaEpisodeView";
            public const string BG_View = ROOT_DRAMA + "DramaBgView";
            public const string SIDE_STORY_CHARA_LIST_ITEM_VIEW = ROOT_DRAMA + "SideStoryCharaListItemDataView";
            public const string SIDE_STORY_STORY_LIST_ITEM_VIEW = ROOT_DRAMA + "SideStoryStoryListItemDataView";
            
            /// <summary>
            /// Resolves to "Prefabs/Drama/Parts/DramaReleaseMissionView".
            /// MODAL.DRAMA.DRAMA_MISSION_MODAL points to a separate asset in the modal folder.
            /// </summary>
            public const string DRAMA_RELEASE_MISSION_VIEW = ROOT_DRAMA + "DramaReleaseMissionView";
        }
        
        public class COMMU
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Commu/Parts/".
            /// </summary>
            public const string ROOT_COMMU = ROOT_PARTS + "Commu/Parts/";
            public const string SCROUNGE_LIST_VIEW = ROOT_COMMU + "ScroungeListDataView";
            public const string HISTORY_LIST_VIEW = ROOT_COMMU + "HistoryListDataView";
            public const string SCROUNGE_ITEM_VIEW = ROOT_COMMU + "ScroungeItemDataView";
            /// <summary>
            /// Resolves to ".../Commu/Parts/HandoutPeopleDataView"; the constant name and the asset
            /// name do not match.
            /// </summary>
            public const string SCROUNGE_SHARING_PEOPLE_TEXT = ROOT_COMMU + "HandoutPeopleDataView";
            public const string BIRTHDAY_SELECT_VIEW = ROOT_COMMU + "BirthdaySelectView";
        }
        
        public class FRIEND
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Friend/Parts/".
            /// </summary>
            public const string ROOT_FRIEND = ROOT_PARTS + "Friend/Parts/";
            public const string FRIEND_LIST_VIEW = ROOT_FRIEND + "FriendListDataView";
            public const string FRIEND_SMALL_VIEW = ROOT_FRIEND + "FriendSmallDataView";
        }
        
        /// <summary>
        /// Built on ROOT_PAGES and split between "Shop/Pages/" and "Shop/Parts/". The first four
        /// entries live in a different directory from the rest; for example, SHOP_PURCHASE_VIEW is
        /// "Prefabs/Shop/Pages/ShopItemView".
        /// </summary>
        public class SHOP
        {
            public const string SHOP_PURCHASE_VIEW = ROOT_PAGES + "Shop/Pages/ShopItemView";
            public const string SHOP_RECOVER_ITEM_VIEW = ROOT_PAGES + "Shop/Pages/ShopRecoverItemView";
            public const string SHOP_STONE_HISTORY_VIEW = ROOT_PAGES + "Shop/Pages/ShopStoneHistoryView";
            public const string TSUKITUNES_MUSIC_VIEW = ROOT_PAGES + "Shop/Pages/TsukiTunesMusicView";
            public const string BUY_ITEM_LIST_VIEW = ROOT_PAGES + "Shop/Parts/BuyItemListView";
            public const string SALE_ITEM_LIST_VIEW = ROOT_PAGES + "Shop/Parts/SaleItemListView";
            /// <summary>
            /// SaleItemListView2 is its own asset, not a formatted variant of SALE_ITEM_LIST_VIEW.
            /// </summary>
            public const string SALE_ITEM_LIST_VIEW2 = ROOT_PAGES + "Shop/Parts/SaleItemListView2";
            public const string JEWEL_SHOP_LIST_VIEW = ROOT_PAGES + "Shop/Parts/JewelShopListView";
            public const string JEWEL_SHOP_REWARD_LIST_VIEW = ROOT_PAGES + "Shop/Parts/JewelShopRewardListDataView";
            public const string JEWEL_SHOP_RESULT_LIST_VIEW = ROOT_PAGES + "Shop/Parts/JewelShopResultListDataView";
            public const string JEWEL_SHOP_VIEW_CONSUMPTION = ROOT_PAGES + "Shop/Parts/JewelShopConsumptionView";
            public const string JEWEL_SHOP_HISTORY_VIEW = ROOT_PAGES + "Shop/Parts/JewelShopHistoryDataView";
            public const string CONTINUE_POINT_LIST_VIEW = ROOT_PAGES + "Shop/Parts/ContinuePointItemListView";
        }
        
        /// <summary>
        /// Other part prefabs, with the help entries one level deeper. For example, ANSWER_VIEW is
        /// "Prefabs/Other/Parts/Help/AnswerView".
        /// </summary>
        public class OTHER
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Other/Parts/". CHARA_PROFILE writes the same
            /// folder out itself, so changing this prefix does not move the CHARA_PROFILE entries.
            /// </summary>
            public const string ROOT_OTHER = ROOT_PARTS + "Other/Parts/";
            public const string OTHER_STILL_LIST_VIEW = ROOT_OTHER + "StillListView";
            public const string OTHER_ITEM_VIEW = ROOT_OTHER + "ItemListView";
            public const string OTHER_CARD_FILTER_VIEW = ROOT_OTHER + "CardFilterView";
            public const string OTHER_AVATAR_IMAGE_DATA_VIEW = ROOT_OTHER + "AvatarImageDataView";
            public const string OTHER_AVATAR_PARTS_VIEW = ROOT_OTHER + "AvatarPartsDataView";
            public const string OTHER_AVATAR_PARTS_SET_VIEW = ROOT_OTHER + "AvatarPartsSetDataView";
            public const string FUNCTION_VIEW = ROOT_OTHER + "Help/FunctionListView";
            public const string FUNCTION_DETAIL_VIEW = ROOT_OTHER + "Help/FunctionDetailListView";
            public const string QUESTION_VIEW = ROOT_OTHER + "Help/QuestionListView";
            public const string ANSWER_VIEW = ROOT_OTHER + "Help/AnswerView";
            public const string ACHIEVEMENT_DATA_VIEW = ROOT_OTHER + "AchievementDataView";
            public const string ACHIEVEMENTS_CONSTANT_VIEW = ROOT_OTHER + "AchievementsConstantView";
            public const string ACHIEVEMENT_TAB_BUTTON = ROOT_OTHER + "AchievementTabButton";
            public const string PANEL_MISSION_ROOT = ROOT_OTHER + "PanelMission";
            public const string PANEL_MISSION_REWARD = ROOT_OTHER + "MissionReward";
            public const string MISSION_EXCHANGE_LIST_VIEW = ROOT_OTHER + "MissionExchangeCardListView";
            public const string SERIAL_CODE_DATA_VIEW = ROOT_OTHER + "SerialCodeDataView";
        }
        
        public class GASHA
        {
            /// <summary>
            /// Private to GASHA; resolves to "Prefabs/Gasha/Parts/".
            /// </summary>
            private const string ROOT_GASHA_PARTS = ROOT_PARTS + "Gasha/Parts/";
            public const string GASHA_TOP_GASHA_GROUP_DATA_VIEW = ROOT_GASHA_PARTS + "GashaTopGashaGroupDataView";
            public const string GASHA_TOP_GASHA_LIST_DATA_VIEW = ROOT_GASHA_PARTS + "GashaTopListDataView";
            public const string GASHA_RESULT_CARD_DATA_VIEW = ROOT_GASHA_PARTS + "GashaResultCardDataView";
            public const string GASHA_CHARA_EFFECT_DATA_VIEW = ROOT_GASHA_PARTS + "GashaCharaEffectDataView";
            public const string GASHA_EXCHANGE_ITEM_LIST_VIEW = ROOT_GASHA_PARTS + "GashaExchangeItemListView";
            public const string GASHA_EXCHANGE_LIST_VIEW = ROOT_GASHA_PARTS + "GashaExchangeCardListView";
        }
        
        /// <summary>
        /// Three entries use the private "Home/Parts/" prefix. LOGIN_BONUS_STAMP_VIEW goes straight
        /// from ROOT_PARTS to "Prefabs/LoginBonus/LoginStampView", outside the Home folder.
        /// </summary>
        public class HOME
        {
            /// <summary>
            /// Private to HOME; resolves to "Prefabs/Home/Parts/".
            /// </summary>
            private const string ROOT_HOME_PARTS = ROOT_PARTS + "Home/Parts/";
            public const string PRESENT_DATA_VIEW = ROOT_HOME_PARTS + "PresentDataView";
            public const string RECIVED_PRESENT_DATA_VIEW = ROOT_HOME_PARTS + "RecivedPresentDataView";
            public const string HOME_OPTION_BACKGROUND_DATA_VIEW = ROOT_HOME_PARTS + "HomeOptionBackgroundDataView";
            public const string LOGIN_BONUS_STAMP_VIEW = ROOT_PARTS + "LoginBonus/LoginStampView";
        }
        
        public class CHARA_PROFILE
        {
            /// <summary>
            /// Writes out "Other/Parts/CharaProfile/" rather than building on OTHER.ROOT_OTHER. It
            /// resolves to "Prefabs/Other/Parts/CharaProfile/".
            /// </summary>
            public const string ROOT_CHARA_PROFILE = ROOT_PARTS + "Other/Parts/CharaProfile/";
            /// <summary>
            /// D6 pads the integral argument to six digits: string.Format(GROUP_DATA_VIEW, 12)
            /// gives "Prefabs/Other/Parts/CharaProfile/GroupDataView_000012". Values longer than
            /// six digits print in full, and a non-integral argument throws FormatException.
            /// </summary>
            public const string GROUP_DATA_VIEW = ROOT_CHARA_PROFILE + "GroupDataView_{0:D6}";
            public const string GROUP_LOGO_BUTTON_DATA_VIEW = ROOT_CHARA_PROFILE + "GroupLogoButtonDataView";
        }
        
        /// <summary>
        /// Has no shared prefix; each entry writes out its own folder. Most use "Event/Parts/",
        /// SUGOROKU_MISSION_CLEAR_VIEW uses "Event/Sugoroku/", and the two growth and item result
        /// views use ROOT_PAGES plus "Event/Pages/". The lively and raid entries sit under
        /// "Event/Raid/", so check the full string before moving a folder.
        /// </summary>
        public class EVENT
        {
            public const string EVENT_PT_REWARD_LIST_DATA_VIEW = ROOT_PARTS + "Event/Parts/EventPtRewardListDataView";
            public const string EVENT_RANKING_REWARD_LIST_DATA_VIEW = ROOT_PARTS + "Event/Parts/EventRankingRewardListDataView";
            public const string EVENT_RANKING_LIST_DATA_VIEW = ROOT_PARTS + "Event/Parts/EventRankingListDataView";
            public const string EVENT_SPECIFIC_TOP_GROUP_LIST_DATA_VIEW = ROOT_PARTS + "Event/Parts/SpecificTopGroupDataView";
            public const string EVENT_SPECIFIC_GROUP_LIST_DATA_VIEW = ROOT_PARTS + "Event/Parts/SpecificGroupDataView";
            public const string EVENT_DRAMA_DATA_VIEW = ROOT_PARTS + "Event/Parts/EventDramaDataView";
            public const string EVENT_RANKING_REWARD_DATA_VIEW = ROOT_PARTS + "Event/Parts/RankRewardListDataView";
            public const string EVENT_TUTORIAL_DATA_VIEW = ROOT_PARTS + "Event/Parts/EventTutrialDataView";
            public const string EVENT_RESULT_ITEM_LIST_DATA_VIEW = ROOT_PARTS + "Event/Parts/EventResultItemListDataView";
            public const string EVENT_TOP_LIST_BUTTON = ROOT_PARTS + "Event/Parts/EventTopListButton";
            public const string EVENT_TOP_BUTTON = ROOT_PARTS + "Event/Parts/EventTopButton";
            public const string EVENT_CHANGE_BUTTON = ROOT_PARTS + "Event/Parts/EventChangeButton";
            public const string EVENT_TOP_APRIL_BUTTON = ROOT_PARTS + "Event/Parts/EventAprilTopButton";
            public const string EVENT_CARD_IMAGE_VIEW = ROOT_PARTS + "Event/Parts/CardImageDataView";
            public const string SUGOROKU_MISSION_CLEAR_VIEW = ROOT_PARTS + "Event/Sugoroku/SugorokuMissionClearView";
            public const string EVENT_GASHA_LIST_VIEW = ROOT_PARTS + "Event/Parts/EventGashaListDataView";
            public const string EVENT_LIVE_ITEM_RESULT_VIEW = ROOT_PAGES + "Event/Pages/EventLiveResultLiveItemView";
            public const string EVENT_GROWTH_RESULT_VIEW = ROOT_PAGES + "Event/Pages/EventLiveResultGrowthView";
            public const string EVENT_REWARD_NAVIUSA = ROOT_PARTS + "Event/Parts/RewardNaviusa";
            public const string EVENT_REWARD_NAVIUSA_APRIL = ROOT_PARTS + "Event/Parts/RewardNaviusa_April";
            public const string EVENT_LIVELY_GIMMICK_OBJECT = ROOT_PARTS + "Event/Raid/Parts/LivelyGimmickObject";
            /// <summary>
            /// Resolves to "Prefabs/Event/Raid/EventRaidLiveResultLiveItemView", directly in Raid,
            /// while EVENT_LIVELY_GIMMICK_OBJECT sits one level deeper in Raid/Parts.
            /// </summary>
            public const string EVENT_RAID_LIVE_ITEM_RESULT_VIEW = ROOT_PAGES + "Event/Raid/EventRaidLiveResultLiveItemView";
        }

        public class DEGREE
        {
            /// <summary>
            /// Both degree paths resolve under "Prefabs/Degree/Parts/", written out in each entry
            /// rather than through a prefix constant.
            /// </summary>
            public const string DEGREE_PREFAB_PATH = ROOT_PARTS + "Degree/Parts/DegreeSelectView";
            public const string DEGREE_FRAME_PREFAB_PATH = ROOT_PARTS + "Degree/Parts/DegreeFrameView";
        }

        public class OUTING
        {
            /// <summary>
            /// Resolves under "Prefabs/Outing/Parts/", separate from the Outing views in APARTMENT,
            /// which sit in "Prefabs/Apartment/Parts/".
            /// </summary>
            public const string CHARA_ICON_VIEW = ROOT_PARTS + "Outing/Parts/OutingCharaIconView";
            public const string GROUP_CHARA_LIST = ROOT_PARTS + "Outing/Parts/OutingGroupCharaList";
        }

        public class TL_RUNGAME
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/TL_Rungame/Parts/", so other code can build on
            /// it.
            /// </summary>
            public const string TL_RUNGAME_ROOT = ROOT_PARTS + "TL_Rungame/Parts/";
            public const string TL_MUSIC_INFO_VIEW = TL_RUNGAME_ROOT + "RungameMusicInfoView";
        }

        public class MELTANIALAND
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/MeltaniaLand/Parts/". Asset names in this folder
            /// vary in spelling and case, such as MeltanialandCardListDataView beside
            /// MeltaniaLandUnitDataView, so copy names exactly.
            /// </summary>
            public const string ROOT_MELTANIALAND_PARTS = ROOT_PARTS + "MeltaniaLand/Parts/";
            public const string UNIT_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltaniaLandUnitDataView";
            public const string UNIT_CARD_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltaniaLandUnitCardDataView";
            public const string CARD_LIST_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltanialandCardListDataView";
            public const string EXCHANGE_LIST_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltaniaLandExchangeListDataView";
            public const string SPECIFIC_GROUP_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltaniaLanfSpecificGroupDataView";
            public const string SPECIFIC_CHARA_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltaniaLandSpecificCharaDataView";
            public const string SPECIFIC_TOP_GROUP_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltaniaLandSpecificTopGroupDataView";
            public const string SPECIFIC_TOP_ICON_DATA_VIEW = ROOT_MELTANIALAND_PARTS + "MeltaniaLandSpecificTopIconDataView";
        }
        
        /// <summary>
        /// MIKE holds only the name "Mike". ROOT_PROP_PARTS, which resolves to
        /// "Prefabs/PropItems/", is private to this class, so code outside it gets MIKE with no
        /// folder.
        /// </summary>
        public class PROP_ITEM
        {
            private const string ROOT_PROP_PARTS = ROOT + "PropItems/";
            public const string MIKE = "Mike";
        }

        /// <summary>
        /// Room prefabs under "Prefabs/Room/". The grid, furniture, menu, avatar and plane entries
        /// sit directly in Room, and the shop and storage views are one level down.
        /// </summary>
        public class ROOM
        {
            /// <summary>
            /// Private to ROOM. The two prefixes below build on it, so renaming the Room folder
            /// here also moves the Shop and Storage entries.
            /// </summary>
            private const string ROOT_ROOM = ROOT_PARTS + "Room/";
            private const string ROOT_ROOM_SHOP = ROOT_ROOM + "Shop/";
            private const string ROOT_ROOM_STORAGE = ROOT_ROOM + "Storage/";
            public const string GRID_FLOOR = ROOT_ROOM + "RoomGridFloor";
            public const string GRID_WALL = ROOT_ROOM + "RoomGridWall";
            public const string FURNITURE_FLOOR = ROOT_ROOM + "RoomFurnitureFloor";
            public const string FURNITURE_WALL = ROOT_ROOM + "RoomFurnitureWall";
            public const string FURNITURE_GROUP = ROOT_ROOM + "RoomFurnitureGroup";
            public const string MENU = ROOT_ROOM + "RoomContentMenu";
            public const string MENU_BUTTON = ROOT_ROOM + "RoomContentMenuButton";
            public const string AVATAR = ROOT_ROOM + "RoomAvatar";
            /// <summary>
            /// PLANE_FLOOR, PLANE_LWALL and PLANE_RWALL are three separate assets; the two walls
            /// differ only by the L or R in the name.
            /// </summary>
            public const string PLANE_FLOOR = ROOT_ROOM + "RoomPlaneFloor";
            public const string PLANE_LWALL = ROOT_ROOM + "RoomPlaneLWall";
            public const string PLANE_RWALL = ROOT_ROOM + "RoomPlaneRWall";
            public const string ROOM_SHOP_SELECT_DATA_VIEW = ROOT_ROOM_SHOP + "RoomShopSelectDataView";
            public const string ROOM_SHOP_ITEM_DATA_VIEW = ROOT_ROOM_SHOP + "RoomShopItemDataView";
            /// <summary>
            /// Resolves to "Prefabs/Room/Storage/RoomStorageItemDataView"; the storage entries are
            /// the only users of the Storage/ prefix.
            /// </summary>
            public const string ROOM_STORAGE_ITEM_DATA_VIEW = ROOT_ROOM_STORAGE + "RoomStorageItemDataView";
            public const string ROOM_STORAGE_SALE_FURNITURE_DATA_VIEW = ROOT_ROOM_STORAGE + "RoomStorageSaleFurnitureDataView";
        }
    }

    //モーダル
    public class MODAL
    {
        /// <summary>
        /// Shared modals, plus GET_COSTUME_DATA_VIEW, which is a view kept in the same folder.
        /// </summary>
        public class COMMON
        {
            /// <summary>
            /// Private to MODAL.COMMON; resolves to "Prefabs/Modal/Common/".
            /// </summary>
            private const string ROOT_MODAL_COMMON = ROOT_MODAL + "Common/";
            public const string BUTTON_STANDARD = ROOT_MODAL_COMMON + "ButtonStandardModal";
            public const string DOWNLOAD_CHECK = ROOT_MODAL_COMMON + "DownloadCheckModal";
            public const string MESSAGE_MODAL = ROOT_MODAL_COMMON + "MessageModal";
            public const string ITEM_LIST = ROOT_MODAL_COMMON + "ItemListModal";
            public const string ITEM_INFO = ROOT_MODAL_COMMON + "ItemInfoModal";
            public const string ITEM_EXCHANGE_RESULT = ROOT_MODAL_COMMON + "ItemExchangeResultModal";
            public const string TEXT_INPUT = ROOT_MODAL_COMMON + "TextInputModal";
            public const string TEXT_INPUT_WIDE = ROOT_MODAL_COMMON + "TextInputWideModal";
            public const string NOTIFICATION = ROOT_MODAL_COMMON + "NotificationModal";
            public const string DAY_MONTH_INPUT = ROOT_MODAL_COMMON + "DayMonthInputModal";
            public const string GET_COSTUME_MODAL = ROOT_MODAL_COMMON + "GetCostumeModal";
            public const string GET_COSTUME_DATA_VIEW = ROOT_MODAL_COMMON + "GetCostumeDataView";
            public const string SORT_FILTER_MODAL = ROOT_MODAL_COMMON + "SortFilterModal";
            public const string MUSIC_SORT_FILTER_MODAL = ROOT_MODAL_COMMON + "MusicSortFilterModal";
            public const string MUSIC_SHOP_SORT_FILTER_MODAL = ROOT_MODAL_COMMON + "MusicShopSortFilterModal";
            public const string STONE_CONSUMPTION = ROOT_MODAL_COMMON + "StoneConsumptionModal";
            public const string STONE_CONSUMPTION_JEWELSHOP = ROOT_MODAL_COMMON + "StoneConsumptionModal_JewelShop";
            public const string STONE_MULTIPLE_COMMSUMPTION_MODAL = ROOT_MODAL_COMMON + "StoneMultipleConsumptionModal";
            public const string GET_ITEM = ROOT_MODAL_COMMON + "GetItemModal";
            public const string GET_ITEM_LIST = ROOT_MODAL_COMMON + "GetItemListModal";
            public const string EXCHANGE_LIMIT_ITEM_MODAL = ROOT_MODAL_COMMON + "ExchangeLimitItemModal";
            public const string STORE_REVIEW = ROOT_MODAL_COMMON + "StoreReviewModal";
            public const string GET_CARD_EFFECT = ROOT_MODAL_COMMON + "GetCardEffectModal";
            public const string WEB_VIEW_MODAL = ROOT_MODAL_COMMON + "WebViewModal";
            /// <summary>
            /// Resolves to ".../Common/ItemExchangeModal", so searching assets by the constant's
            /// name will not find it.
            /// </summary>
            public const string ITEM_SELECT_NUMBER_MODAL = ROOT_MODAL_COMMON + "ItemExchangeModal"; 
            public const string CLOSENESS_SIDE_STORY_RECIVE_MODAL = ROOT_MODAL_COMMON + "ClosenessSideStoryReciveModal";
            public const string TITLE_MODAL = ROOT_MODAL_COMMON + "TitleModal";
        }
        
        /// <summary>
        /// Debug modals. CRAD_MODAL and CRAD_IMAGE_VIEW resolve to DebugCardModal and
        /// DebugCardImageView.
        /// </summary>
        public class DEBUG
        {
            /// <summary>
            /// Private to MODAL.DEBUG; resolves to "Prefabs/Modal/Debug/".
            /// </summary>
            private const string ROOT_MODAL_DEBUG = ROOT_MODAL + "Debug/";
            public const string MENU_MODAL = ROOT_MODAL_DEBUG + "DebugMenuModal";
            public const string LOG_MODAL = ROOT_MODAL_DEBUG + "DebugLogModal";
            public const string BUTTON_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugButtonTestModal";
            public const string EXP_GAUGE_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugExpGaugeTestModal";
            public const string ITEM_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugItemIconTestModal";
            public const string SIDE_STORY_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugSideStoryTestModal";
            public const string ADV_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugAdventureTestModal";
            public const string ITEM_INCREASE_MODAL = ROOT_MODAL_DEBUG + "DebugItemIncreaseModal";
            public const string TUTORIAL_STEP_MODAL = ROOT_MODAL_DEBUG + "DebugTutorialStepModal";
            public const string CRAD_MODAL = ROOT_MODAL_DEBUG + "DebugCardModal";
            public const string CRAD_IMAGE_VIEW = ROOT_MODAL_DEBUG + "DebugCardImageView";
            public const string COSTUME_MODAL = ROOT_MODAL_DEBUG + "DebugCostumeModal";
            public const string COSTUME_IMAGE_VIEW = ROOT_MODAL_DEBUG + "DebugCostumeImageView";
            public const string SWITCH_SERVER_MODAL = ROOT_MODAL_DEBUG + "DebugSwitchServerModal";
            public const string LOGIN_BONUS_MODAL = ROOT_MODAL_DEBUG + "DebugLoginBonusModal";
            public const string SOUND_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugSoundTestModal";
            public const string ADV_VOICE_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugAdvVoiceTestModal";
            public const string APART_VOICE_TEST_MODAL = ROOT_MODAL_DEBUG + "DebugApartVoiceTestModal";
            public const string INTIMACY_ADD_MODAL = ROOT_MODAL_DEBUG + "DebugCharaIntimacyModal";
            public const string CHANGE_TIME_MODAL = ROOT_MODAL_DEBUG + "DebugChangeTimeModal";
            public const string FRIENDSHIP_ADD_MODAL = ROOT_MODAL_DEBUG + "DebugCharaFriendShipModal";
            public const string LIMITED_ACHIEVEMENT_BANNER_RESET = ROOT_MODAL_DEBUG + "DebugLimitedAchievementBanner";
        }
        
        /// <summary>
        /// The three login-bonus modals go through ROOT_MODAL straight to
        /// "Prefabs/Modal/LoginBonus/", not through the private Home prefix. The rest resolve under
        /// "Prefabs/Modal/Home/".
        /// </summary>
        public class HOME
        {
            private const string ROOT_MODAL_HOME = ROOT_MODAL + "Home/";
            public const string PRESENT_RECIVE_MODAL = ROOT_MODAL_HOME + "PresentReciveModal";
            public const string PRESENT_RECIVE_ALL_MODAL = ROOT_MODAL_HOME + "PresentReciveAllModal";
            public const string BIRTHDAY_MODAL = ROOT_MODAL_HOME + "BirthdayModal";
            public const string TICKET_GET_MODAL = ROOT_MODAL_HOME + "TicketGetModal";
            /// <summary>
            /// Shares the LoginBonus/ folder name with PARTS.HOME.LOGIN_BONUS_STAMP_VIEW, but under
            /// "Prefabs/Modal/" rather than "Prefabs/", so the two are in different directories.
            /// </summary>
            public const string LOGIN_BONUS_MODAL = ROOT_MODAL + "LoginBonus/LoginBonusModal";
            public const string BIRTHDAY_LOGIN_BONUS_MODAL = ROOT_MODAL + "LoginBonus/BirthayLoginBonusModal";
            public const string EVENT_LOGIN_BONUS_MODAL = ROOT_MODAL + "LoginBonus/EventLoginBonusModal";
            public const string LIMITED_ACHIEVEMENT_OPEN_MODAL = ROOT_MODAL_HOME + "LimitedAchievementOpenModal";
            public const string NOTIFICATION_TOP_MODAL = ROOT_MODAL_HOME + "NotificationTopModal";
            public const string EVENT_LIST_MODAL = ROOT_MODAL_HOME + "EventListModal";
        }
        
        public class LIVE
        {
            /// <summary>
            /// Private to MODAL.LIVE; resolves to "Prefabs/Modal/Live/".
            /// </summary>
            private const string ROOT_MODAL_LIVE = ROOT_MODAL + "Live/";
            public const string MISSION_MODAL = ROOT_MODAL_LIVE + "MissionModal";
            public const string MUSIC_LOADER = ROOT_MODAL_LIVE + "MusicLoader_old";
            public const string RANKING_MDOAL = ROOT_MODAL_LIVE + "RankingModal";
            public const string LIVE_RELEASE_MODAL = ROOT_MODAL_LIVE + "LiveReleaseModal";
            public const string SPOT_REWARD = ROOT_MODAL_LIVE + "SpotItemListModal";
            public const string SPOT_RELEASE = ROOT_MODAL_LIVE + "SpotReleaseModal";
            public const string SPOT_RELEASED_TEXT = ROOT_MODAL_LIVE + "SpotReleasedTextModal";
            public const string SPOT_REFRESH = ROOT_MODAL_LIVE + "SpotItemRefreshConsumeModal";
            /// <summary>
            /// CALIVRATION_MODAL and CALIVRATION_DESCRIPT_MODAL resolve to TuningModal and
            /// TuningDescriptionModal; match assets by string value.
            /// </summary>
            public const string CALIVRATION_MODAL = ROOT_MODAL_LIVE + "TuningModal";
            public const string LIVE_OPTION_MODAL = ROOT_MODAL_LIVE + "LiveOptionModal";
            public const string AP_BOOST_MODAL = ROOT_MODAL_LIVE + "LiveApBoostModal";
            public const string EVENT_ITEM_BOST_MODAL = ROOT_MODAL_LIVE + "LiveEventItemBoostModal";
            public const string AP_LUCK_MODAL = ROOT_MODAL_LIVE + "LiveApLuckModal";
            public const string CALIVRATION_DESCRIPT_MODAL = ROOT_MODAL_LIVE + "TuningDescriptionModal";
            public const string SP_DRAMA_RELEASE_MODAL = ROOT_MODAL_LIVE + "SpDramaReleaseModal";
        }
        
        public class TALENT
        {
            /// <summary>
            /// Private to MODAL.TALENT; resolves to "Prefabs/Modal/Talent/".
            /// </summary>
            private const string ROOT_MODAL_TALENT = ROOT_MODAL + "Talent/";
            public const string AUTO_SETTING = ROOT_MODAL_TALENT + "AutoSettingModal";
            public const string UNITNAME_CHANGE = ROOT_MODAL_TALENT + "UnitNameChangeModal";
            public const string CENTER_NOSET_ALERT = ROOT_MODAL_TALENT + "UnitCenterNoSetAlertModal";
            public const string GROWTH_BOARD_RELEASE_CHECL = ROOT_MODAL_TALENT + "GrowthBoardReleaseCheckModal";
            public const string FAVORITE_SELECT = ROOT_MODAL_TALENT + "FavoriteSelectModal";
            public const string COMPLETE_ITEM = ROOT_MODAL_TALENT + "CompleteItemListModal";
            public const string RELEASE_BOARD_LIST = ROOT_MODAL_TALENT + "ReleaseBoardListModal";
        }
        
        /// <summary>
        /// Two data views sit alongside the modals here, all under "Prefabs/Modal/Chara/".
        /// </summary>
        public class CHARA
        {
            private const string ROOT_MODAL_CHARA = ROOT_MODAL + "Chara/";
            public const string CHARA_PROFILE_RELEASE_CONDITION_MODAL = ROOT_MODAL_CHARA + "CharaProfileReleaseConditonModal";
            public const string CHARA_RANK_MODAL = ROOT_MODAL_CHARA + "CharaRankModal";
            public const string CHARA_RANK_BONUS_DATA_VIEW = ROOT_MODAL_CHARA + "CharaRankBonusDataView";
            public const string CHARA_RANK_REWARD_DATA_VIEW = ROOT_MODAL_CHARA + "CharaRankRewardDataView";
            public const string CHARA_REREASE_NEW_RARITY_MODAL = ROOT_MODAL_CHARA + "ReleaseNewRarityModal";
        }
        
        public class APARTMENT
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/Apartment/", which code outside this class
            /// can build on.
            /// </summary>
            public const string ROOT_MODAL_APARTMENT = ROOT_MODAL + "Apartment/";
            public const string GET_GLITTER_MODAL = ROOT_MODAL_APARTMENT + "GetGlitterModal";
            public const string OUTING_CONFIRM = ROOT_MODAL_APARTMENT + "OutingConfirmModal";
            public const string WISH = ROOT_MODAL_APARTMENT + "WishModal";
            public const string WISH_REWARD = ROOT_MODAL_APARTMENT + "WishRewardModal";
            public const string OUTING_MONITOR = ROOT_MODAL_APARTMENT + "OutingMonitorModal";
            public const string OUTING_RESULT_ITEM = ROOT_MODAL_APARTMENT + "OutingResultItemModal";
            public const string OUTING_RESULT_PARAM = ROOT_MODAL_APARTMENT + "OutingResultParamModal";
            public const string OUTING_TIME_SAVING = ROOT_MODAL_APARTMENT + "OutingTimeSavingModal";
            public const string OUTING_STONE_SAVING = ROOT_MODAL_APARTMENT + "OutingStoneTimeSavingModal";
            public const string ROOM_SIMPLE_MAP = ROOT_MODAL_APARTMENT + "RoomSimpleMapModal";
            public const string ROOM_ASSGIN_FILTER = ROOT_MODAL_APARTMENT + "RoomAssignFilterModal";
            public const string SIDE_STORY_RESULT_ITEM = ROOT_MODAL_APARTMENT + "SideStoryResultItemModal";
            public const string SIDE_STORY_RESULT_PARAM = ROOT_MODAL_APARTMENT + "SideStoryResultParamModal";
            public const string ITEM_DETAIL = ROOT_MODAL_APARTMENT + "ItemDetailModal";
            public const string ITEM_DETAIL_LARGE = ROOT_MODAL_APARTMENT + "ItemDetailLargeModal";
            public const string SIDE_STORY_LIST = ROOT_MODAL_APARTMENT + "SideStoryListModal";
            public const string SET_NAME_CHANGE = ROOT_MODAL_APARTMENT + "RoomMapChangeNameModal";
            public const string SELECT_INTERIOR = ROOT_MODAL_APARTMENT + "ApartmentInteriorSelectModal";
            public const string SELECT_CHARA = ROOT_MODAL_APARTMENT + "ApartmentCharaSelectModal";
            /// <summary>
            /// LEVEL_BUTTON_PARAM resolves to ApartmentLevelButtonParam, an asset in this modal
            /// folder whose name lacks the Modal suffix.
            /// </summary>
            public const string LEVEL_BUTTON_PARAM = ROOT_MODAL_APARTMENT + "ApartmentLevelButtonParam";
            public const string CLOSENESS_REWARD_LIST_MODAL = ROOT_MODAL_APARTMENT + "ClosenessRewardListModal";
        }
        
        public class COMMU
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/Commu/".
            /// </summary>
            public const string ROOT_MODAL_COMMU = ROOT_MODAL + "Commu/";
            public const string HAND_OUT_AFTER_MODAL = ROOT_MODAL_COMMU + "HandoutAfterModal";
            public const string SCROUNGE_ITEM_SELECT_MODAL = ROOT_MODAL_COMMU + "ScroungeItemListModal";
            public const string SCROUNGE_SITUATION_MODAL = ROOT_MODAL_COMMU + "ScroungeSituationModal";
            public const string SCROUNGE_ITEM_CHECK_MODAL = ROOT_MODAL_COMMU + "ScroungeItemCheckModal";
            public const string SCROUNGE_ITEM_GET_MODAL = ROOT_MODAL_COMMU + "ScroungeItemGetModal";
            public const string CONTRIBUTION_HELP_MODAL = ROOT_MODAL_COMMU + "ContributionGaugeHelpModal";
            public const string CONTRIBUTION_GET_ITEM_MODAL = ROOT_MODAL_COMMU + "ContributionGetItemModal";
            public const string HANDOUT_CHECK_MODAL = ROOT_MODAL_COMMU + "HandoutCheckModal";
            /// <summary>
            /// Resolves to ".../Commu/ChangeCategoryModal"; the constant name and the asset name do
            /// not match.
            /// </summary>
            public const string BIRTHDAY_STONE_SELECT_MODAL = ROOT_MODAL_COMMU + "ChangeCategoryModal";
        }
        
        public class FRIEND
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/Friend/".
            /// </summary>
            public const string ROOT_MODAL_FRIEND = ROOT_MODAL + "Friend/";
            public const string FRIEND_ACTION_MODAL = ROOT_MODAL_FRIEND + "FriendActionModal";
            public const string FRIEND_DESTRUCTION_AFTER_MODAL = ROOT_MODAL_FRIEND + "FriendDestructionAfterModal";
            public const string APPROVAL_PENDING_APPROVAL_MODAL = ROOT_MODAL_FRIEND + "ApprovalPendingApprovalModal";
            public const string FRIEND_SEARCH_MODAL = ROOT_MODAL_FRIEND + "FriendSearchModal";
        }
        
        public class DRAMA
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/Drama/".
            /// </summary>
            public const string ROOT_MODAL_DRAMA = ROOT_MODAL + "Drama/";
            public const string DRAMA_CONDITION_MODAL = ROOT_MODAL_DRAMA + "DramaConditionModal";
            public const string DRAMA_RESULT_MODAL = ROOT_MODAL_DRAMA + "DramaResultModal";
            public const string DRAMA_RELEASE_STORY_MODAL = ROOT_MODAL_DRAMA + "DramaReleaseStoryModal";
            public const string DRAMA_MUSIC_RELEASE_MODAL = ROOT_MODAL_DRAMA + "DramaMusicReleaseModal";
            public const string DRAMA_MISSION_MODAL = ROOT_MODAL_DRAMA + "DramaReleaseMissionModal";
            public const string DRAMA_EVENT_STORY_RELEASE_MODAL = ROOT_MODAL_DRAMA + "DramaEventStoryReleaseModal";
            public const string DRAMA_RELEASE_COMPLETE_MODAL = ROOT_MODAL_DRAMA + "DramaReleaseCompleteModal";
        }
        
        /// <summary>
        /// Has no folder constant; each entry writes ROOT_MODAL plus "Shop/..." in full, giving
        /// paths like "Prefabs/Modal/Shop/ShopPurchaseModal". Renaming the folder means editing
        /// each line.
        /// </summary>
        public class SHOP
        {
            public const string SHOP_PURCHASE_MODAL = ROOT_MODAL + "Shop/ShopPurchaseModal";
            public const string SHOP_PURCHASE_RESULT_MODAL = ROOT_MODAL + "Shop/PurchaseBonusResultModal";
            public const string SHOP_PURCHASE_BONUS_HELP_MODAL = ROOT_MODAL + "Shop/ShopPurchaseBonusHelpModal";
            public const string SHOP_BIRTHDAY_INPUT_MODAL = ROOT_MODAL + "Shop/ShopBirthdayInputModal";
            public const string SHOP_BIRTHDAY_CONFILM_MODAL = ROOT_MODAL + "Shop/ShopBirthDayConfilmModal";
            public const string SHOP_BIRTHDAY_ERRORED_MODAL = ROOT_MODAL + "Shop/ShopBirthDayErroredModal";
            public const string SHOP_PARENT_CONSENT_MODAL = ROOT_MODAL + "Shop/ShopBirthParentConsentModal";
            public const string SHOP_LIFE_RECOVER_MODAL = ROOT_MODAL + "Shop/ShopLifeRecoverModal";
            public const string SHOP_LIFE_SELECT_NUMBER_MODAL = ROOT_MODAL + "Shop/ShopLifeSelectNumberModal";
            public const string SHOP_LIFE_RECOVER_CONFILM_MODAL = ROOT_MODAL + "Shop/ShopLifeRecoverConfilmModal";
            public const string SHOP_LIFE_RECOVER_SELECT_ITEM_MODAL = ROOT_MODAL + "Shop/ShopLifeRecoverSelectItemModal";
            public const string SHOP_HAVING_STONE_MODAL = ROOT_MODAL + "Shop/ShopHavingStoneModal";
            public const string SHOP_STONE_HISTORY_MODAL = ROOT_MODAL + "Shop/ShopStoneHistoryModal";
            public const string SHOP_TERMS_MODAL = ROOT_MODAL + "Shop/ShopTermsModal";
            public const string JEWEL_SHOP_REWRAD_MODAL = ROOT_MODAL + "Shop/JewelShopRewardListModal";
            public const string JEWEL_SHOP_RESULT_MODAL = ROOT_MODAL + "Shop/JewelShopResultListModal";
            public const string JEWEL_SHOP_HISTORY_MODAL = ROOT_MODAL + "Shop/JewelShopHistoryModal";
            public const string JEWEL_SHOP_RELEASE_INFO_MODAL = ROOT_MODAL + "Shop/JewelShopReleaseInfoModal";
            public const string TSUKITUNES_BUY_MODAL = ROOT_MODAL + "Shop/TsukiTunesBuyModal";
            public const string TSUKITUNES_RESULT_MODAL = ROOT_MODAL + "Shop/TsukiTunesResultModal";
            public const string ITEM_SALE_LIST_MODAL = ROOT_MODAL + "Shop/SaleItemListModal";
            public const string ITEM_BUY_ITEM_MODAL = ROOT_MODAL + "Shop/BuyItemModal";
            public const string CONTINUE_POINT_ITEM_EXCHANGE_MODAL = ROOT_MODAL + "Shop/ContinuePointItemExchangeModal";
            public const string CONTINUE_POINT_EXCHANGE_CONFILM_MODAL = ROOT_MODAL + "Shop/ContinuePointExchangeConfilmModal";
        }
        
        /// <summary>
        /// Holds modals together with the data views they show, such as GASHA_HISTORY_MODAL and
        /// GASHA_HISTORY_DATA_VIEW, all in one folder.
        /// </summary>
        public class GASHA
        {
            /// <summary>
            /// Private to MODAL.GASHA; resolves to "Prefabs/Modal/Gasha/".
            /// </summary>
            private const string ROOT_MODAL_GASHA = ROOT_MODAL + "Gasha/";
            public const string GASHA_PROBABILITY_MODAL = ROOT_MODAL_GASHA + "GashaProbabilityModal";
            public const string GASHA_PROBABILITY_TARENT_DATA_VIEW = ROOT_MODAL_GASHA + "GashaProbabilityTarentDataView";
            public const string GASHA_TALENT_DETAIL_MODAL = ROOT_MODAL_GASHA + "GashaTalentDetailModal";
            public const string GASHA_TALENT_DETAIL_DATA_VIEW = ROOT_MODAL_GASHA + "GashaTalentDetailDataView";
            public const string GASHA_HISTORY_MODAL = ROOT_MODAL_GASHA + "GashaHistoryModal";
            public const string GASHA_HISTORY_DATA_VIEW = ROOT_MODAL_GASHA + "GashaHistoryDataView";
            public const string GASHA_EXCHANGE_HISTORY_MODAL = ROOT_MODAL_GASHA + "GashaExchangeHistoryModal";
            public const string GASHA_EXCHANGE_HISTORY_DATA_VIEW = ROOT_MODAL_GASHA + "GashaExchangeHistoryDataView";
            public const string GASHA_CHANGE_POINT = ROOT_MODAL_GASHA + "GashaChangePointModal";
            public const string GASHA_GET_POINT = ROOT_MODAL_GASHA + "GashaGetPointModal";
            public const string GASHA_EXCHANGE_CONFILM_MODAL = ROOT_MODAL_GASHA + "GashaExchangeConfilmModal";
            public const string GASHA_GET_BONUS_ITEM = ROOT_MODAL_GASHA + "GashaGetBonusModal";
            public const string GASHA_GET_SERIAL_CODE_MODAL = ROOT_MODAL_GASHA + "GashaGetSerialCodeModal";
            public const string GASHA_SCHEDULE_MODAL = ROOT_MODAL_GASHA + "GashaScheduleModal";
            public const string GASHA_STEP_PROBABILITY_MODAL = ROOT_MODAL_GASHA + "GashaStepProbabilityModal";
            public const string GASHA_STEP_DETAIL_MODAL = ROOT_MODAL_GASHA + "GashaStepDetailModal";
        }
        
        public class OTHER
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/Other/".
            /// </summary>
            public const string ROOT_MODAL_OTHER = ROOT_MODAL + "Other/";
            public const string PASSCODE_GENERATE_MODAL = ROOT_MODAL_OTHER + "PassCodeGenerateModal";
            public const string PASSCODE_INPUT_MODAL = ROOT_MODAL_OTHER + "PassCodeInputModal";
            public const string OTHER_AVATAR_PARTS_INFORMATION_MODAL = ROOT_MODAL_OTHER + "AvatarPartsInformationModal";
            public const string OTHER_AVATAR_ACCE_LIMIT_MODAL = ROOT_MODAL_OTHER + "AcceLimitModal";
            public const string ACHIEVEMENT_DETAIL_MODAL = ROOT_MODAL_OTHER + "AchievementDetailModal";
            public const string HELP_CONTENT_MODAL = ROOT_MODAL_OTHER + "HelpContentModal";
            public const string ACCE_FILTER_MODAL = ROOT_MODAL_OTHER + "AcceFilterModal";
            public const string TWITTER_CONFIRM_CAMPAIGN_MODAL = ROOT_MODAL_OTHER + "TwitterConfirmCampaignModal";
            public const string TWITTER_CONFIRM_STUDIO_MODAL = ROOT_MODAL_OTHER + "TwitterConfilmStudioModal";
            public const string TWITTER_CONFIRM_FORTUNE_MODAL = ROOT_MODAL_OTHER + "TwitterConfilmFortuneModal";
            public const string PANEL_MISSION_RECIVE_MODAL = ROOT_MODAL_OTHER + "PanelMissionReciveModal";
            public const string PANEL_MISSION_HINT_MODAL = ROOT_MODAL_OTHER + "PanelMissionHintModal";
            public const string PANEL_MISSION_EXCHANGE_CONFILM_MODAL = ROOT_MODAL_OTHER + "PanelMissionExchangeConfilmModal";
        }
        
        public class TUTORIAL
        {
            /// <summary>
            /// Private to MODAL.TUTORIAL; resolves to "Prefabs/Modal/Tutorial/". This is a
            /// different directory from the top-level TUTORIAL paths.
            /// </summary>
            private const string ROOT_MODAL_SUBTUTORIAL = ROOT_MODAL + "Tutorial/";
            public const string SUBTUTORIAL_MODAL = ROOT_MODAL_SUBTUTORIAL + "SubTutorialModal";
            public const string SUBTUTORIAL_IMAGE_VIEW = ROOT_MODAL_SUBTUTORIAL + "SubTutorialImageView";
            public const string TUTORIAL_COMPLETE_MODAL = ROOT_MODAL_SUBTUTORIAL + "TutorialCompleteModal";
        }
        
        public class STUDIO
        {
            /// <summary>
            /// Private to MODAL.STUDIO; resolves to "Prefabs/Modal/Studio/".
            /// </summary>
            private const string ROOT_MODAL_STUDIO = ROOT_MODAL + "Studio/";
            public const string STUDIO_CHARA_SELECT_MODAL = ROOT_MODAL_STUDIO + "StudioCharaSelectModal";
            public const string STUDIO_MOTION_MODAL = ROOT_MODAL_STUDIO + "StudioMotionSelectModal";
            public const string STUDIO_MOTION_LIST_MODAL = ROOT_MODAL_STUDIO + "StudioMotionListModal";
            public const string STUDIO_MOTION_DETAIL_MODAL_NORMAL = ROOT_MODAL_STUDIO + "StudioMotionDetailNormalModal";
            public const string STUDIO_MOTION_DETAIL_MODAL_COSTUME = ROOT_MODAL_STUDIO + "StudioMotionDetailCostumeModal";
            public const string STUDIO_FURNITURE_STORAGE_MODAL = ROOT_MODAL_STUDIO + "StudioFurnitureStorageModal";
            public const string STUDIO_FURNITURE_SHOP_MODAL = ROOT_MODAL_STUDIO + "StudioFurnitureShopModal";
            public const string STUDIO_FURNITURE_EXCHANGE_MODAL = ROOT_MODAL_STUDIO + "StudioFurnitureExchangeModal";
            public const string STUDIO_GET_INTERIOR_MODAL = ROOT_MODAL_STUDIO + "StudioGetInteriorModal";
            public const string STUDIO_ITEM_DETAIL_MODAL = ROOT_MODAL_STUDIO + "StudioItemDetailModal";
            public const string STUDIO_CHARA_SET_MODAL = ROOT_MODAL_STUDIO + "StudioCharaSetModal";
            public const string STUDIO_CHARA_SET_CONFILM_MODAL = ROOT_MODAL_STUDIO + "StudioCharaSetConfilmModal";
            public const string STUDIO_FURNITURE_SET_MODAL = ROOT_MODAL_STUDIO + "StudioFurnitureSetModal";
            public const string STUDIO_FURNITURE_SET_CONFILM_MODAL = ROOT_MODAL_STUDIO + "StudioFurnitureSetConfilmModal";
            public const string STUDIO_FRIEND_LIST_MODAL = ROOT_MODAL_STUDIO + "StudioFriendListModal";
            public const string STUDIO_GOOD_HISTORY_LIST_MODAL = ROOT_MODAL_STUDIO + "StudioGoodHistoryListModal";
            public const string STUDIO_INPUT_ID_MODAL = ROOT_MODAL_STUDIO + "StudioInputIDModal";
        }
        
        public class EVENT 
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/Event/".
            /// </summary>
            public const string ROOT_MODAL_EVENT = ROOT_MODAL + "Event/";
            public const string EVENT_TUTORIAL = ROOT_MODAL_EVENT + "EventTutorialModal";
            /// <summary>
            /// Resolves to ".../Event/EventSpecificModalController"; this asset name ends in
            /// Controller rather than Modal.
            /// </summary>
            public const string EVENT_SPECIFIC = ROOT_MODAL_EVENT + "EventSpecificModalController";
            public const string EVENT_ITEM_GET = ROOT_MODAL_EVENT + "EventItemGetModal";
            public const string EVENT_ITEM_RESULT_GET = ROOT_MODAL_EVENT + "EventItemResultGetModal";
            public const string EVENT_COLLECT_RESULT_GET = ROOT_MODAL_EVENT + "EventCollectResultGetModal";
            public const string EVENT_PT_GET_ARART = ROOT_MODAL_EVENT + "EventPtGetArartModal";
            public const string EVENT_REWARD_GET = ROOT_MODAL_EVENT + "EventRewardGetModal";
            public const string EVENT_RESULT_ITEM_LIST = ROOT_MODAL_EVENT + "EventResultItemListModal";
            public const string EVENT_SCENARIO_GET = ROOT_MODAL_EVENT + "EventGetScenarioModal";
            public const string EVENT_EXCHANGE = ROOT_MODAL_EVENT + "ExchangeModal";
            public const string EVENT_STAGE_MISSION = ROOT_MODAL_EVENT + "EventStageMissionModal";
            public const string EVENT_GASHA_LINEUP = ROOT_MODAL_EVENT + "EventGashaLineUpListModal";
            public const string EVENT_GROWTH_GET_CARD = ROOT_MODAL_EVENT + "EventGrowthGetCardModal";
        }

        public class DEGREE
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/Degree/".
            /// </summary>
            public const string ROOT_MODAL_DEGREE = ROOT_MODAL + "Degree/";
            public const string FILTER_MODAL = ROOT_MODAL_DEGREE + "DegreeFilterModal";
            public const string DEGREE_INFO_MODAL = ROOT_MODAL_DEGREE + "DegreeInfoModal";
        }

        public class MELTANIALAND
        {
            /// <summary>
            /// Public prefix resolving to "Prefabs/Modal/MeltaniaLand/"; of the entries below, only
            /// SPECIFIC_MODAL uses it.
            /// </summary>
            public const string ROOT_MODAL_MELTANIALAND = ROOT_MODAL + "MeltaniaLand/";
            public const string SPECIFIC_MODAL = ROOT_MODAL_MELTANIALAND + "MeltaniaLandSpecificListModal";
            /// <summary>
            /// Declared in MELTANIALAND, but it resolves under ROOT_MODAL + "Fortune/", not
            /// ROOT_MODAL_MELTANIALAND.
            /// </summary>
            public const string FORTUNE_RESULT_MODAL = ROOT_MODAL + "Fortune/FortuneResultModal";
            /// <summary>
            /// These three attraction modals have no "Prefabs/" prefix and resolve to
            /// "RunItem/Modal/...". Changing ROOT or ROOT_MODAL leaves them untouched.
            /// </summary>
            public const string ATRACTION_PAUSE_MENU_MODAL = "RunItem/Modal/RungameModalPause";
            public const string ATRACTION_OPTION_MODAL = "RunItem/Modal/RungameOptionModal";
            public const string ATRACTION_GIVE_UP_CONFIRM_MODAL = "RunItem/Modal/RungameGiveUpConfilmModal";
        }

        public class SAMPLE
        {
            /// <summary>
            /// Private to MODAL.SAMPLE; resolves to "Prefabs/Modal/Sample/". The numbered
            /// SampleDuplicateModal entries are separate assets, not formatted variants.
            /// </summary>
            private const string ROOT_MODAL_SAMPLE = ROOT_MODAL + "Sample/";
            public const string SAMPLE_MODAL_DUPLICATE = ROOT_MODAL_SAMPLE + "SampleDuplicateModal";
            public const string SAMPLE_MODAL_DUPLICATE2 = ROOT_MODAL_SAMPLE + "SampleDuplicateModal2";
            public const string SAMPLE_MODAL_DUPLICATE3 = ROOT_MODAL_SAMPLE + "SampleDuplicateModal3";
            public const string SAMPLE_MODAL_DUPLICATE4 = ROOT_MODAL_SAMPLE + "SampleDuplicateModal4";
            public const string SAMPLE_UGUI_MODAL = ROOT_MODAL_SAMPLE + "SampleUGUIModal";
        }
    }
    
    //チュートリアル
    public class TUTORIAL
    {
        /// <summary>
        /// Each tutorial path is ROOT_TUTORIAL plus a name, such as COVER resolving to
        /// "Prefabs/Tutorial/Cover". ROOT_TRAN points to an asset named rootTran, in lower camel
        /// case, so copy the name exactly.
        /// </summary>
        public const string ROOT_TRAN = ROOT_TUTORIAL + "rootTran";
        public const string COVER = ROOT_TUTORIAL + "Cover";
        public const string MARKER = ROOT_TUTORIAL + "Marker";
        public const string APARTMENT_ASSIGN_HELP = ROOT_TUTORIAL + "ApartmentAssignHelp";
    }
}
