/*
 * Stores per-user client state: list sort and filter choices, seen-panel and read-news and
 * read-story flags, wishes, live hand-off data, banner and shop check times, mini-game suspend
 * data and purchase records. The store is supplied by AppKvsBase over UserSqlite.instance. Most
 * members are thin get/set pairs around the base helpers, keyed by a KEY constant. Lists and
 * dictionaries are converted to and from TreeData arrays and maps, with map keys written as
 * strings. GetDefaultData seeds most keys, and the reset methods remove or blank groups of keys.
 * Purchase state is split between ObscuredPrefs entries per product and a mirror map under
 * KEY.PURCHASE_RECORD, which isCleanPurchaseLog checks and EndPurchaseLog prunes.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using Syrobex;

public sealed class AppKvsUser : AppKvsBase
{
    // ------------------------ 定数
    private const string PURCHASE_KEY = "PURCHASE_KEY_";
    /// <summary>
    /// These four prefixes are joined with a product id to form ObscuredPrefs keys; for example,
    /// SALES_ID_KEY + "p1" gives "SALES_ID_KEY_p1". They live outside the store addressed by KEY,
    /// and none of the reset methods in this class touch them.
    /// </summary>
    private const string SALES_ID_KEY = "SALES_ID_KEY_";
    private const string SUCCESSED_TRANSACTION_KEY = "SUCCESSED_TRANSACTION_KEY";
    private const string PURCHASE_STATUS = "PURCHASE_STATUS_";

    /// <summary>
    /// Caches behind onlyComboMissionUnclear and onlyScoreMissionUnclear. A null or empty cache
    /// makes the next read reload from the store, and ResetLiveMusicFilter sets both caches to
    /// null.
    /// </summary>
    private Dictionary<AppDefine.LIVE_DIFFICULTY, bool> _onlyComboMissionUnclear;
    private Dictionary<AppDefine.LIVE_DIFFICULTY, bool> _onlyScoreMissionUnclear;
    /// <summary>
    /// One instance is reused by every GetLookedPanelVersion call, so each call overwrites the
    /// object that an earlier caller received.
    /// </summary>
    private AppDefine.VersionInfo _versionInfo = new AppDefine.VersionInfo();

    /// <summary>
    /// Key strings for the store; each value equals its constant name. Changing a value leaves data
    /// saved under the old string unreachable through these members.
    /// </summary>
    public static class KEY
    {
        public const string LOOKED_SUB_TUTORIAL = "LOOKED_SUB_TUTORIAL";
        public const string LOOKED_PANEL_VERSION = "LOOKED_PANEL_VERSION";
        public const string PURCHASE_RECORD = "PURCHASE_RECORD";

        public const string TALENT_LIST_SORT_TYPE = "TALENT_LIST_SORT_TYPE";
        public const string FAVORITE_SELECT_LIST_SORT_TYPE = "FAVORITE_SELECT_LIST_SORT_TYPE";
        public const string GALLERY_SELECT_LIST_SORT_TYPE = "GALLERY_SELECT_LIST_SORT_TYPE";
        public const string CHARA_SELECT_LIST_SORT_TYPE = "CHARA_SELECT_LIST_SORT_TYPE";
        public const string MUSIC_SHOP_LIST_SORT_TYPE = "MUSIC_SHOP_LIST_SORT_TYPE";
        public const string MUSIC_LIST_SORT_TYPE = "MUSIC_LIST_SORT_TYPE";
        public const string PANEL_MISSION_LIST_SORT_TYPE = "PANEL_MISSION_LIST_SORT_TYPE";

        public const string TALENT_LIST_SORT_ORDER = "TALENT_LIST_SORT_ORDER";
        public const string FAVORITE_SELECT_LIST_SORT_ORDER = "FAVORITE_SELECT_LIST_SORT_ORDER";
        public const string GALLERY_SELECT_LIST_SORT_ORDER = "GALLERY_SELECT_LIST_SORT_ORDER";
        public const string CHARA_SELECT_LIST_SORT_ORDER = "CHARA_SELECT_LIST_SORT_ORDER";
        public const string MUSIC_SHOP_LIST_SORT_ORDER = "MUSIC_SHOP_LIST_SORT_ORDER";
        public const string MUSIC_LIST_SORT_ORDER = "MUSIC_LIST_SORT_ORDER";
        public const string PANEL_MISSION_SELECT_LIST_SORT_ORDER = "PANEL_MISSION_SELECT_LIST_SORT_ORDER";

        public const string TALENT_LIST_FILTER_ATTRI_RARE_BIT = "TALENT_LIST_FILTER_ATTRI_RARE_BIT";
        public const string FAVORITE_SELECT_LIST_FILTER_ATTRI_RARE_BIT = "FAVORITE_SELECT_LIST_FILTER_ATTRI_RARE_BIT";
        public const string GALLERY_SELECT_LIST_FILTER_ATTRI_RARE_BIT = "GALLERY_SELECT_LIST_FILTER_ATTRI_RARE_BIT";
        public const string PANEL_MISSION_SELECT_LIST_FILTER_ATTRI_RARE_BIT = "PANEL_MISSION_SELECT_LIST_FILTER_ATTRI_RARE_BIT";

        public const string TALENT_LIST_FILTER_GROUP_LIST = "TALENT_LIST_FILTER_GROUP_LIST";
        public const string FAVORITE_SELECT_LIST_FILTER_GROUP_LIST = "FAVORITE_SELECT_LIST_FILTER_GROUP_LIST";
        public const string GALLERY_SELECT_LIST_FILTER_GROUP_LIST = "GALLERY_SELECT_LIST_FILTER_GROUP_LIST";
        public const string CHARA_SELECT_LIST_FILTER_GROUP_LIST = "CHARA_SELECT_LIST_FILTER_GROUP_LIST";
        public const string MUSIC_SHOP_LIST_FILTER_GROUP_LIST = "MUSIC_SHOP_LIST_FILTER_GROUP_LIST";
        public const string MUSIC_LIST_FILTER_GROUP_LIST = "MUSIC_LIST_FILTER_GROUP_LIST";
        public const string SIDE_STORY_LIST_FILTER_GROUP_LIST = "SIDE_STORY_LIST_FILTER_GROUP_LIST";
        public const string PANEL_MISSION_LIST_FILTER_GROUP_LIST = "PANEL_MISSION_LIST_FILTER_GROUP_LIST";

        public const string TALENT_LIST_FILTER_CHARA_LIST = "TALENT_LIST_FILTER_CHARA_LIST";
        public const string FAVORITE_SELECT_LIST_FILTER_CHARA_LIST = "FAVORITE_SELECT_LIST_FILTER_CHARA_LIST";
        public const string GALLERY_SELECT_LIST_FILTER_CHARA_LIST = "GALLERY_SELECT_LIST_FILTER_CHARA_LIST";
        public const string CHARA_SELECT_LIST_FILTER_CHARA_LIST = "CHARA_SELECT_LIST_FILTER_CHARA_LIST";
        public const string PANEL_MISSION_LIST_FILTER_CHARA_LIST = "PANEL_MISSION_LIST_FILTER_CHARA_LIST";

        public const string TALENT_LIST_FILTER_EVENT_SPEC_DIC = "TALENT_LIST_FILTER_EVENT_SPEC_DIC";
        public const string FAVORITE_SELECT_LIST_FILTER_EVENT_SPEC_DIC = "FAVORITE_SELECT_LIST_FILTER_EVENT_SPEC_DIC";
        public const string GALLERY_SELECT_LIST_FILTER_EVENT_SPEC_DIC = "GALLERY_SELECT_LIST_FILTER_EVENT_SPEC_DIC";
        public const string PANEL_MISSION_SELECT_LIST_FILTER_EVENT_SPEC_DIC = "PANEL_MISSION_SELECT_LIST_FILTER_EVENT_SPEC_DIC";

        public const string TALENT_LIST_FILTER_MELTANIALAND_ATTRACTION = "TALENT_LIST_FILTER_MELTANIALAND_ATTRACTION";
        public const string GALLERY_ALL_CARD_DISP = "GALLERY_ALL_CARD_DISP";

        public const string AVATAR_ACCE_FILTER_BIT = "AVATAR_ACCE_FILTER_BIT";

        public const string UNIT_PROFILE_NEW_QUELL = "UNIT_PROFILE_NEW_QUELL";

        public const string UNIT_AUTO_GROUP = "UNIT_AUTO_GROUP";
        public const string UNIT_AUTO_ATTRI = "UNIT_AUTO_ATTRI";
        public const string UNIT_AUTO_EVENT = "UNIT_AUTO_EVENT";
        public const string UNIT_AUTO_ATTRACTION = "UNIT_AUTO_ATTRACTION";


        public const string MUSIC_SHOP_LIST_FILTER_GROUP_COMPOS_BIT = "MUSIC_SHOP_LIST_FILTER_GROUP_COMPOS_BIT";
        public const string MUSIC_LIST_FILTER_GROUP_COMPOS_BIT = "MUSIC_LIST_FILTER_GROUP_COMPOS_BIT";
        public const string MUSIC_LIST_FILTER_ONLY_SCORE_UNCLEAR = "MUSIC_LIST_FILTER_ONLY_SCORE_UNCLEAR";
        public const string MUSIC_LIST_FILTER_ONLY_COMBO_UNCLEAR = "MUSIC_LIST_FILTER_ONLY_COMBO_UNCLEAR";
        public const string MUSIC_LIST_FILTER_DISP_UNOPENED = "MUSIC_LIST_FILTER_DISP_UNOPENED";


        public const string FORMATION_LIST_SORT_TYPE = "FORMATION_LIST_SORT_TYPE";

        public const string GM_TEMPORARY_SAVE_DATA = "GM_TEMPORARY_SAVE_DATA";

        public const string LAST_LOGINNED_DAY = "LAST_LOGINNED_DAY";
        public const string SET_USER_BIRTH_DAY = "SET_USER_BIRTH_DAY";
        public const string USER_BIRTH_MONTH = "USER_BIRTH_MONTH";
        public const string USER_BIRTH_DAY = "USER_BIRTH_DAY";

        public const string READED_NEWS = "READED_NEWS";
        public const string READED_DRAMAS = "READED_DRAMAS";

        public const string WISH = "WISH";

        public const string WELCOME_LEFT_CHARA_FRONT = "WELCOME_LEFT_CHARA_FRONT";

        public const string LIVE_PREPARE_REQUEST = "LIVE_PREPARE_REQUEST";
        public const string LIVE_PREPARE_DATA = "LIVE_PREPARE_DATA";
        public const string LIVE_RESULT_DATA = "LIVE_RESULT_DATA";

        public const string STORE_REVIEW_STATUS = "STORE_REVIEW_STATUS";
        public const string STORE_REVIEW_VERSION = "STORE_REVIEW_VERSION";

        public const string APRTMENT_SAVE_LIST = "APRTMENT_SAVE_LIST";

        public const string SUGOROKU_LAST_SELECT_LIVE_DIFFICULTY = "SUGOROKU_LAST_SELECT_LIVE_DIFFICULTY";

        public const string LAST_DISPLAYED_LIMITED_ACHIEVEMENT_DATE = "LAST_DISPLAYED_LIMITED_ACHIEVEMENT_DATE";
        public const string CHECKE_LIMITED_ACHIEVEMENT_BANNTER_ID = "CHECKE_LIMITED_ACHIEVEMENT_BANNTER_ID";

        public const string LAST_DISPLAYED_STUDIO_SHOP = "LAST_DISPLAYED_STUDIO_SHOP";
        public const string LAST_STUDIO_GOODED_COUNT = "LAST_STUDIO_GOODED_COUNT";

        public const string LAST_CHECKED_JEWEL_SHOP = "LAST_CHECKED_JEWEL_SHOP";
        public const string CHECKED_JEWEL_SHOP_IDS = "CHECKED_JEWEL_SHOP_IDS";

        public const string MAINTENANCE_CHARA_ID = "MAINTENANCE_CHARA_ID";
        public const string MAINTENANCE_RESOURCE_VERSION = "MAINTENANCE_RESOURCE_VERSION";
        public const string MAINTENANCE_MASTER_VERSION = "MAINTENANCE_MASTER_VERSION";

        public const string SCROUNGE_SHARING_CATEGORY_ID = "SCROUNGE_SHARING_CATEGORY_ID";

        public const string DEGREE_FILTER_CHARA_ID = "DEGREE_FILTER_CHARA_ID";
        public const string DEGREE_FILTER_GROUP_ID = "DEGREE_FILTER_GROUP_ID";
        public const string DEGREE_FILTER_GET = "DEGREE_FILTER_GET";
        public const string DEGREE_FILTER_NOT_GET = "DEGREE_FILTER_NOT_GET";
        public const string DEGREE_FILTER_ALL = "DEGREE_FILTER_ALL";
        public const string DEGREE_FILTER_EVENT = "DEGREE_FILTER_EVENT";
        public const string DEGREE_FILTER_OTHER = "DEGREE_FILTER_OTHER";

        public const string IS_NOT_CHECK_MINI_DL = "IS_NOT_CHECK_MINI_DL";

        public const string DRAMA_DOWNLOAD_SHOW = "DRAMA_DOWNLOAD_SHOW";
        public const string DRAMA_DOWNLOAD_FINISH = "DRAMA_DOWNLOAD_FINISH";

        public const string VIEW_PANEL_MISSION = "VIEW_PANEL_MISSION";

        public const string RUNGAME_MUSIC_SELECT_DIFFICULTY = "RUNGAME_MUSIC_SELECT_DIFFICULTY";
        public const string RUNGAME_LASTTIME_SELECT_INDEX = "RUNGAME_LASTTIME_SELECT_INDEX";
    }
    // ------------------------ コンストラクタ群

    public AppKvsUser()
        : base(UserSqlite.instance, "user", string.Empty, false)
    {
    }

    // ------------------------ デフォルト値

    protected override TreeData GetDefaultData()
    {
        // Extends the base defaults with this class's keys. Several list and map defaults are
        // created once and assigned to many keys. The panel-mission filter and sort keys get no
        // entry here; two of their getters, PanelMissionSelectListSortType and
        // PanelMissionSelectListFilterAttriRareBit, supply their own fallbacks instead.
        TreeData data = base.GetDefaultData();

        // 表示済みチュートリアル情報
        data[KEY.LOOKED_SUB_TUTORIAL] = TreeData.Map;
        data[KEY.LOOKED_PANEL_VERSION] = TreeData.Map;
        data[KEY.PURCHASE_RECORD] = TreeData.Map;
        data[KEY.GM_TEMPORARY_SAVE_DATA] = TreeData.Map;

        // ニュースを読んだか
        data[KEY.READED_NEWS] = TreeData.Map;

        // 読んだストーリー
        data[KEY.READED_DRAMAS] = TreeData.Map;

        // ------------------------ 絞り込みソート情報

        data[KEY.TALENT_LIST_SORT_TYPE] = (int)AppDefine.SORT_TYPE.ID;
        data[KEY.FAVORITE_SELECT_LIST_SORT_TYPE] = (int)AppDefine.SORT_TYPE.ID;
        // Defaults differ by list. Talent and favorite lists use ID ascending, the gallery uses
        // NEW descending, chara select uses NUM descending, the music shop uses NUM ascending, and
        // the music list uses ORDER_ID ascending.
        data[KEY.GALLERY_SELECT_LIST_SORT_TYPE] = (int)AppDefine.SORT_TYPE.NEW;
        data[KEY.CHARA_SELECT_LIST_SORT_TYPE] = (int)AppDefine.SORT_TYPE.NUM;
        data[KEY.MUSIC_SHOP_LIST_SORT_TYPE] = (int)AppDefine.SORT_TYPE.NUM;
        data[KEY.MUSIC_LIST_SORT_TYPE] = (int)AppDefine.MUSIC_SORT.ORDER_ID;

        data[KEY.TALENT_LIST_SORT_ORDER] = (int)AppDefine.SORT_ORDER.ASC;
        data[KEY.FAVORITE_SELECT_LIST_SORT_ORDER] = (int)AppDefine.SORT_ORDER.ASC;
        data[KEY.GALLERY_SELECT_LIST_SORT_ORDER] = (int)AppDefine.SORT_ORDER.DESC;
        data[KEY.CHARA_SELECT_LIST_SORT_ORDER] = (int)AppDefine.SORT_ORDER.DESC;
        data[KEY.MUSIC_SHOP_LIST_SORT_ORDER] = (int)AppDefine.SORT_ORDER.ASC;
        data[KEY.MUSIC_LIST_SORT_ORDER] = (int)AppDefine.SORT_ORDER.ASC;

        // All three attribute/rarity filters start at AppDefine.AttriRareAllFilterBit.
        // PanelMissionSelectListFilterAttriRareBit falls back to the same value when its stored
        // bit is 0.
        data[KEY.TALENT_LIST_FILTER_ATTRI_RARE_BIT] = AppDefine.AttriRareAllFilterBit;
        data[KEY.FAVORITE_SELECT_LIST_FILTER_ATTRI_RARE_BIT] = AppDefine.AttriRareAllFilterBit;
        data[KEY.GALLERY_SELECT_LIST_FILTER_ATTRI_RARE_BIT] = AppDefine.AttriRareAllFilterBit;

        // One groupList instance is assigned to all seven group-filter keys, and charaList and
        // eventSpec below are shared the same way across their keys.
        TreeData groupList = TreeData.Array;
        data[KEY.TALENT_LIST_FILTER_GROUP_LIST] = groupList;
        data[KEY.FAVORITE_SELECT_LIST_FILTER_GROUP_LIST] = groupList;
        data[KEY.GALLERY_SELECT_LIST_FILTER_GROUP_LIST] = groupList;
        data[KEY.CHARA_SELECT_LIST_FILTER_GROUP_LIST] = groupList;
        data[KEY.MUSIC_SHOP_LIST_FILTER_GROUP_LIST] = groupList;
        data[KEY.MUSIC_LIST_FILTER_GROUP_LIST] = groupList;
        data[KEY.SIDE_STORY_LIST_FILTER_GROUP_LIST] = groupList;

        TreeData charaList = TreeData.Array;
        data[KEY.TALENT_LIST_FILTER_CHARA_LIST] = charaList;
        data[KEY.FAVORITE_SELECT_LIST_FILTER_CHARA_LIST] = charaList;
        data[KEY.GALLERY_SELECT_LIST_FILTER_CHARA_LIST] = charaList;
        data[KEY.CHARA_SELECT_LIST_FILTER_CHARA_LIST] = charaList;

        // TalentEventSpecFilter reads this map, and it parses every key with int.Parse. Anything
        // written here later must therefore use numeric string keys.
        TreeData eventSpec = TreeData.Map;
        data[KEY.TALENT_LIST_FILTER_EVENT_SPEC_DIC] = eventSpec;
        data[KEY.FAVORITE_SELECT_LIST_FILTER_EVENT_SPEC_DIC] = eventSpec;
        data[KEY.GALLERY_SELECT_LIST_FILTER_EVENT_SPEC_DIC] = eventSpec;

        data[KEY.TALENT_LIST_FILTER_MELTANIALAND_ATTRACTION] = 0;

        data[KEY.UNIT_PROFILE_NEW_QUELL] = (int)AppDefine.ENABLED_FLAG.ON;

        data[KEY.GALLERY_ALL_CARD_DISP] = (int)AppDefine.ENABLED_FLAG.ON;

        // アバターアイテム一覧絞込情報
        data[KEY.AVATAR_ACCE_FILTER_BIT] = AppDefine.ACCE_BIT_ALL;

        data[KEY.MUSIC_SHOP_LIST_FILTER_GROUP_COMPOS_BIT] = AppDefine.GroupCompositionFilterBit; // デフォルトビット値

        data[KEY.MUSIC_LIST_FILTER_GROUP_COMPOS_BIT] = AppDefine.GroupCompositionFilterBit; // デフォルトビット値

        // One empty map seeds both mission-unclear keys; GetOnlyMissionUnclear reads an empty map
        // as an empty dictionary, and the cached getters then reload on every read.
        TreeData missionClear = TreeData.Map;
        data[KEY.MUSIC_LIST_FILTER_ONLY_COMBO_UNCLEAR] = missionClear;
        data[KEY.MUSIC_LIST_FILTER_ONLY_SCORE_UNCLEAR] = missionClear;
        data[KEY.MUSIC_LIST_FILTER_DISP_UNOPENED] = (int)AppDefine.ENABLED_FLAG.ON;

        data[KEY.UNIT_AUTO_GROUP] = 0;
        data[KEY.UNIT_AUTO_ATTRI] = 7;
        data[KEY.UNIT_AUTO_EVENT] = 0;
        data[KEY.UNIT_AUTO_ATTRACTION] = 0;

        // ウィッシュ
        data[KEY.WISH] = TreeData.Map;

        data[KEY.WELCOME_LEFT_CHARA_FRONT] = (int)AppDefine.ENABLED_FLAG.ON;

        // ライブ
        data[KEY.LIVE_PREPARE_REQUEST] = TreeData.Map;
        data[KEY.LIVE_PREPARE_DATA] = TreeData.Map;
        data[KEY.LIVE_RESULT_DATA] = TreeData.Map;

        data[KEY.STORE_REVIEW_STATUS] = 0;
        data[KEY.STORE_REVIEW_VERSION] = 0;

        // 双六
        data[KEY.SUGOROKU_LAST_SELECT_LIVE_DIFFICULTY] = 0;

        // メンテナンス
        data[KEY.MAINTENANCE_CHARA_ID] = 0;
        data[KEY.MAINTENANCE_RESOURCE_VERSION] = 0;
        data[KEY.MAINTENANCE_MASTER_VERSION] = 0;

        data[KEY.SCROUNGE_SHARING_CATEGORY_ID] = 0;

        // バナー
        data[KEY.LAST_DISPLAYED_LIMITED_ACHIEVEMENT_DATE] = string.Empty;
        // Date keys default to an empty string, which the DateTime getters below turn into
        // DateTime.MinValue instead of parsing it.
        data[KEY.CHECKE_LIMITED_ACHIEVEMENT_BANNTER_ID] = TreeData.Map;

        // 期間限定ショップ
        data[KEY.LAST_DISPLAYED_STUDIO_SHOP] = string.Empty;
        data[KEY.LAST_STUDIO_GOODED_COUNT] = 0;

        // ジュエルショップ
        data[KEY.LAST_CHECKED_JEWEL_SHOP] = string.Empty;
        // The checked jewel-shop ids start as an empty array, so CheckUnCheckedJewelShopItem
        // treats every valid item pack as unchecked until ids are stored.
        data[KEY.CHECKED_JEWEL_SHOP_IDS] = TreeData.Array;

        data[KEY.IS_NOT_CHECK_MINI_DL] = (int)AppDefine.ENABLED_FLAG.ON;
        
        // ルミナスパネルミッション
        data[KEY.VIEW_PANEL_MISSION] = 0;

        {
            // The log and dump calls do not change data. They run before the RUNGAME keys are
            // added below, so those two entries are absent from the dump of data.
            AppDebug.Log("GetDefaultData", AppDefine.LOG.DEVELOP);
            AppDataDump.DumpData(kvsData, null, AppDefine.LOG.DEVELOP);

            AppDataDump.DumpData(data, null, AppDefine.LOG.DEVELOP);
        }

        // ルンゲーム
        {
            // This key starts as a map, while SetRungameMusicDifficulty and
            // ResetRungameMusicDifficulty store arrays; both readers go through getArray.
            data[KEY.RUNGAME_MUSIC_SELECT_DIFFICULTY] = TreeData.Map;
            data[KEY.RUNGAME_LASTTIME_SELECT_INDEX] = 0;
        }

        return data;
    }

    // ------------------------ KVSリセット

    public void ResetUserInfo()
    {
        // Clears the wish list first, then the card filters, then the music filters.
        // ResetCardSortFilter and ResetLiveMusicFilter each call SaveKvs, and both remove
        // MUSIC_LIST_SORT_TYPE and MUSIC_LIST_SORT_ORDER.
        ResetCharaRequest();             // ウィッシュ
        ResetCardSortFilter();
        ResetLiveMusicFilter();
    }

    // ------------------------ 同じパネルの初期ヘルプ

    public bool IsLookedPanel(string panelName)
    {
        // A panel counts as seen when its name is a key of the LOOKED_SUB_TUTORIAL map, whatever
        // the stored value. If the stored value is not a map, every panel reads as not seen.
        AppData appData = GetAppData(KEY.LOOKED_SUB_TUTORIAL);
        AppDebug.Log("===========IsLookedPanel==========");
        AppDataDump.DumpData(appData);
        if (!appData.isMap) return false;
        return appData.ContainsKey(panelName);
    }

    public void SetPanelLooked(string panelName)
    {
        // Marks the panel seen and then records the running app version for it through
        // SetPanelLookedVersion, so both maps change in the same call.
        AppData appData = GetAppData(KEY.LOOKED_SUB_TUTORIAL);
        appData[panelName] = true;
        SetValue(KEY.LOOKED_SUB_TUTORIAL, appData);
        SetPanelLookedVersion(panelName);
    }

    public AppDefine.VersionInfo GetLookedPanelVersion(string panelName)
    {
        // A panel with no recorded version reads as 1.0.0. Otherwise the three parts are cast from
        // the stored map, which must then hold MAJOR, MINOR and PATCH entries. The result is the
        // shared _versionInfo object, not a new one.
        AppData appData = GetAppData(KEY.LOOKED_PANEL_VERSION);

        int major = 1;
        int minor = 0;
        int patch = 0;

        if (appData.ContainsKey(panelName))
        {
            major = (int)appData[panelName][AppDefine.VersionInfo.KEY.MAJOR];
            minor = (int)appData[panelName][AppDefine.VersionInfo.KEY.MINOR];
            patch = (int)appData[panelName][AppDefine.VersionInfo.KEY.PATCH];
        }

        _versionInfo.UpdateVersion(major, minor, patch);
        return _versionInfo;
    }

    public void SetPanelLookedVersion(string panelName)
    {
        AppDefine.VersionInfo version = GetLookedPanelVersion(panelName);


        int appMajor = ApplicationSetting.Instance.majorVersion;
        int appMinor = ApplicationSetting.Instance.minorVersion;
        int appPatch = ApplicationSetting.Instance.patchVersion;

        // Writes only when the app version differs from the stored or fallback one. Example:
        // stored 1.0.0 and app 1.2.0 saves {MAJOR:1, MINOR:2, PATCH:0} under the panel name. For
        // an unrecorded panel on app 1.0.0, the fallback matches and nothing is written.
        if ((appMajor != version.majior) || (appMinor != version.minor) || (appPatch != version.patch))
        {
            AppData appData = GetAppData(KEY.LOOKED_PANEL_VERSION);

            TreeData cast = TreeData.Map;
            cast[AppDefine.VersionInfo.KEY.MAJOR] = appMajor;
            cast[AppDefine.VersionInfo.KEY.MINOR] = appMinor;
            cast[AppDefine.VersionInfo.KEY.PATCH] = appPatch;

            appData[panelName] = cast;

            SetValue(KEY.LOOKED_PANEL_VERSION, appData);
        }
    }

    public void ResetPanelLooked()
    {
        // Forgets both the seen flags and their versions. IsLookedPanel then returns false, and
        // GetLookedPanelVersion returns 1.0.0, for every panel.
        SetValue(KEY.LOOKED_SUB_TUTORIAL, TreeData.Map);
        SetValue(KEY.LOOKED_PANEL_VERSION, TreeData.Map);
    }

    public void ResetPanelLookedVersion()
    {
        // Clears only the versions. Seen flags stay, so panels still count as seen while their
        // versions read as 1.0.0 until SetPanelLooked runs again.
        SetValue(KEY.LOOKED_PANEL_VERSION, TreeData.Map);
    }

    // ------------------------

    public void SaveBreakData(string key, TreeData treeData)
    {
        // Converts the tree to plain objects, serializes them with MiniJSON, and transforms the
        // JSON with UtilSecurity.EncryptionString and the configured encryptor transform. The
        // result is stored as a string under the caller's key. GetBreakData reverses these steps,
        // so a key written here is meant to be read there.
        string str = Json.Serialize(AppDataDump.GetObject(treeData));
        str = UtilSecurity.EncryptionString(str, APP_CONFIG.SECURITY.ENCRYPTOR_TRANSFORM);
        AppDebug.Log("Save:" + str);
        SetString(key, str);
    }

    public TreeData GetBreakData(string key)
    {
        // A missing or empty string returns a new empty map. Any exception during decryption or
        // JSON parsing also returns an empty map after logging, so a caller sees corrupt data and
        // no data the same way.
        string str = GetString(key);

        if (string.IsNullOrEmpty(str))
        {
            return TreeData.Map;
        }

        try
        {
            str = UtilSecurity.DecryptionString(str, APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM);
            AppData appData = MiniJsonData.Deserialize(str);
            return new TreeData(appData);
        }
        catch
        {
            AppDebug.LogError("Error.Convert.Json");
            return TreeData.Map;
        }
    }

    // ------------------------ 購入関連

    public PurchaseManager.PurchaseLogData GetPurchaseLogData(string productId)
    {
        // Reads the sales id, purchase id, status and last successful transaction id saved for one
        // product and packs them into a PurchaseLogData. What comes back for a product with
        // nothing saved is up to ObscuredPrefs' own defaults.
        int salesId = ObscuredPrefs.GetInt(SALES_ID_KEY + productId);
        string purchaseId = ObscuredPrefs.GetString(PURCHASE_KEY + productId);
        int status = ObscuredPrefs.GetInt(PURCHASE_STATUS + productId);

        string successedTransactionId = ObscuredPrefs.GetString(SUCCESSED_TRANSACTION_KEY + productId);

        PurchaseManager.PurchaseLogData data = new PurchaseManager.PurchaseLogData(
            productId,
            purchaseId,
            salesId,
            successedTransactionId,
            status
        );
        return data;
    }

    public void SavePurchaseLogData(string productId, int salesId, string purchaseId, int status, string lastSubmittedTransactionId = "")
    {
        // purchaseId and lastSubmittedTransactionId are written only when non-empty, so an empty
        // argument keeps the earlier saved value. salesId and status are always overwritten, and
        // ObscuredPrefs.Save runs before the mirror record is updated.
        if (!string.IsNullOrEmpty(purchaseId))
        {
            ObscuredPrefs.SetString(PURCHASE_KEY + productId, purchaseId);
        }
        ObscuredPrefs.SetInt(SALES_ID_KEY + productId, salesId);
        ObscuredPrefs.SetInt(PURCHASE_STATUS + productId, status);
        if (!string.IsNullOrEmpty(lastSubmittedTransactionId))
        {
            ObscuredPrefs.SetString(SUCCESSED_TRANSACTION_KEY + productId, lastSubmittedTransactionId);
        }
        ObscuredPrefs.Save();

        // The mirror record is keyed by product id. Unlike the ObscuredPrefs write, it takes
        // purchaseId as given, even when empty. It also resets is_checked to false, which makes
        // isCleanPurchaseLog treat a START or KEEP_TRANSACTION entry as unresolved again.
        TreeData current = TreeData.Map;
        current["transaction_id"] = purchaseId;
        current["sales_id"] = salesId;
        current["status"] = status;
        current["is_checked"] = false;
        purchaseLog[productId] = current;

        SetTreeData(KEY.PURCHASE_RECORD, purchaseLog);
    }

    public string GetProductIdByPurchaseId(string purchaseId)
    {
        // Reverse lookup over the mirror records. Returns the key of the first entry whose
        // transaction_id equals purchaseId, or an empty string when the log is empty or nothing
        // matches. Entries without transaction_id are skipped.
        TreeData purchaseLog = this.purchaseLog;
        if (purchaseLog.Count == 0)
        {
            return string.Empty;
        }

        foreach (KeyValuePair<object, object> item in purchaseLog)
        {
            TreeData cur = (TreeData)item.Value;
            if (cur.ContainsKey("transaction_id") && (string)cur["transaction_id"] == purchaseId)
            {
                return (string)item.Key;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Fetched through GetAppData on every access rather than held in a field.
    /// </summary>
    private TreeData purchaseLog
    {
        get { return GetAppData(KEY.PURCHASE_RECORD); }
    }

    public bool isCleanPurchaseLog
    {
        get
        {
            // Although it is a getter, it writes: every entry ends up with is_checked true and the
            // record is saved. An empty log returns true with no write.
            TreeData purchaseLog = this.purchaseLog;
            if (purchaseLog.Count <= 0)
            {
                return true;
            }
            AppDebug.Log("Check.CleanPurchaseLog");

            bool isClean = true;
            // Keys are collected in this loop and flagged in a second one, so the map is not
            // modified while it is being enumerated.
            List<string> removeList = new List<string>();

            foreach (KeyValuePair<object, object> item in purchaseLog)
            {
                TreeData cur = (TreeData)item.Value;
                removeList.Add((string)item.Key);

                AppDataDump.DumpData(cur);

                bool cleanSuccess = false;

                // Each entry is judged as follows. Status END, or a raw status of 0, is clean.
                // START or KEEP_TRANSACTION is clean only if an earlier call already set
                // is_checked. Any other status is not clean. An entry without status falls back to
                // its isEnd flag, and one with neither counts as clean.
                if (cur.ContainsKey("status"))
                {
                    int stateNum = (int)cur["status"];

                    PurchaseManager.PurchaseLogData.STATUS status = (PurchaseManager.PurchaseLogData.STATUS)stateNum;

                    if (status == PurchaseManager.PurchaseLogData.STATUS.END || stateNum == 0)
                    {
                        cleanSuccess = true;
                    }
                    else if (status == PurchaseManager.PurchaseLogData.STATUS.START || status == PurchaseManager.PurchaseLogData.STATUS.KEEP_TRANSACTION)
                    {
                        if (cur.ContainsKey("is_checked") && (bool)cur["is_checked"])
                        {
                            cleanSuccess = true;
                        }
                    }
                }
                else if (cur.ContainsKey("isEnd"))
                {
                    cleanSuccess = (bool)cur["isEnd"];
                }
                else
                {
                    cleanSuccess = true;
                }

                // Example: one START entry with is_checked false makes this call return false. The
                // second loop then flags that entry, so the same log, left unchanged, returns true
                // on the next call.
                isClean = isClean && cleanSuccess;
            }

            foreach (string rmEelement in removeList)
            {
                // Each this.purchaseLog access goes through GetAppData again, and ContainsKey
                // guards each collected key before it is flagged.
                if (this.purchaseLog.ContainsKey(rmEelement))
                {
                    AppData temp = this.purchaseLog[rmEelement];
                    temp["is_checked"] = true;

                    this.purchaseLog[rmEelement] = temp;
                }
            }
            SetTreeData(KEY.PURCHASE_RECORD, this.purchaseLog);
            return isClean;
        }
    }

    public void EndPurchaseLog(AppProductInfo product)
    {
        // A null product is logged and ignored. Otherwise the ObscuredPrefs status becomes END and
        // the mirror entry is removed. The other ObscuredPrefs fields for the product stay, so
        // GetPurchaseLogData still returns them, with status END.
        if (product == null)
        {
            AppDebug.Log("product is null");
            return;
        }
        ObscuredPrefs.SetInt(PURCHASE_STATUS + product.productId, (int)PurchaseManager.PurchaseLogData.STATUS.END);

        string productIdKey = product.productId;
        TreeData purchaseLog = this.purchaseLog;
        // The record is saved only when it is a map holding the product, so a missing entry causes
        // no store write.
        if (purchaseLog != null)
        {
            if (purchaseLog.isMap)
            {
                if (purchaseLog.ContainsKey(productIdKey))
                {
                    AppDebug.Log("endPurchase:" + productIdKey);
                    purchaseLog.RemoveKey(productIdKey);
                    SetTreeData(KEY.PURCHASE_RECORD, purchaseLog);
                }
            }
        }
    }

    public string GetLastSubmittedTransactionId(string productId) {
        // Reads only the last successful transaction id. SavePurchaseLogData never overwrites this
        // with an empty string, so it keeps the latest non-empty id passed there.
        return ObscuredPrefs.GetString(SUCCESSED_TRANSACTION_KEY + productId);
    }



    // ------------------------ 絞り込み

    public void ResetCardSortFilter()
    {
        // Removes the card-list filter and sort keys, plus the music-shop and music-list sort
        // keys, then persists with SaveKvs. Keys not named here keep their values, including the
        // panel-mission filters, MUSIC_SHOP_LIST_FILTER_GROUP_LIST and the degree filters.
        RemoveKey(KEY.TALENT_LIST_FILTER_CHARA_LIST);
        RemoveKey(KEY.FAVORITE_SELECT_LIST_FILTER_CHARA_LIST);
        RemoveKey(KEY.GALLERY_SELECT_LIST_FILTER_CHARA_LIST);
        RemoveKey(KEY.CHARA_SELECT_LIST_FILTER_CHARA_LIST);

        RemoveKey(KEY.TALENT_LIST_FILTER_GROUP_LIST);
        RemoveKey(KEY.FAVORITE_SELECT_LIST_FILTER_GROUP_LIST);
        RemoveKey(KEY.GALLERY_SELECT_LIST_FILTER_GROUP_LIST);
        RemoveKey(KEY.CHARA_SELECT_LIST_FILTER_GROUP_LIST);
        RemoveKey(KEY.SIDE_STORY_LIST_FILTER_GROUP_LIST);

        RemoveKey(KEY.TALENT_LIST_FILTER_ATTRI_RARE_BIT);
        RemoveKey(KEY.FAVORITE_SELECT_LIST_FILTER_ATTRI_RARE_BIT);
        RemoveKey(KEY.GALLERY_SELECT_LIST_FILTER_ATTRI_RARE_BIT);

        RemoveKey(KEY.TALENT_LIST_FILTER_EVENT_SPEC_DIC);
        RemoveKey(KEY.FAVORITE_SELECT_LIST_FILTER_EVENT_SPEC_DIC);
        RemoveKey(KEY.GALLERY_SELECT_LIST_FILTER_EVENT_SPEC_DIC);

        RemoveKey(KEY.TALENT_LIST_SORT_TYPE);
        RemoveKey(KEY.FAVORITE_SELECT_LIST_SORT_TYPE);
        RemoveKey(KEY.GALLERY_SELECT_LIST_SORT_TYPE);
        RemoveKey(KEY.CHARA_SELECT_LIST_SORT_TYPE);
        RemoveKey(KEY.MUSIC_SHOP_LIST_SORT_TYPE);
        RemoveKey(KEY.MUSIC_LIST_SORT_TYPE);

        RemoveKey(KEY.TALENT_LIST_SORT_ORDER);
        RemoveKey(KEY.FAVORITE_SELECT_LIST_SORT_ORDER);
        RemoveKey(KEY.GALLERY_SELECT_LIST_SORT_ORDER);
        RemoveKey(KEY.CHARA_SELECT_LIST_SORT_ORDER);
        RemoveKey(KEY.MUSIC_SHOP_LIST_SORT_ORDER);
        RemoveKey(KEY.MUSIC_LIST_SORT_ORDER);

        SaveKvs();
    }

    public void ResetLiveMusicFilter()
    {
        // Removes the music-list keys and sets both mission-unclear caches to null. Without that,
        // onlyComboMissionUnclear and onlyScoreMissionUnclear would keep returning the old cached
        // choices after the keys are gone.
        RemoveKey(KEY.MUSIC_LIST_SORT_TYPE);
        RemoveKey(KEY.MUSIC_LIST_SORT_ORDER);
        RemoveKey(KEY.MUSIC_LIST_FILTER_GROUP_LIST);
        RemoveKey(KEY.MUSIC_LIST_FILTER_GROUP_COMPOS_BIT);
        RemoveKey(KEY.MUSIC_LIST_FILTER_ONLY_COMBO_UNCLEAR);
        RemoveKey(KEY.MUSIC_LIST_FILTER_ONLY_SCORE_UNCLEAR);
        RemoveKey(KEY.MUSIC_LIST_FILTER_DISP_UNOPENED);

        _onlyScoreMissionUnclear = null;
        _onlyComboMissionUnclear = null;
        SaveKvs();
    }


    // ------------------------ タレント絞り込み
    // キャラ
    public List<int> TalentCharaFilter
    {
        get
        {
            // A new List<int> is built from the stored array on each read, so editing the returned
            // list changes nothing until it is assigned back through the setter. Each array
            // element is cast to int.
            TreeData charaList = GetAppData(KEY.TALENT_LIST_FILTER_CHARA_LIST);
            List<int> filter = new List<int>();
            if (charaList != null)
            {
                foreach (TreeData chara in charaList.getArray)
                {
                    filter.Add((int)chara);
                }
            }

            return filter;
        }

        set
        {
            // Replaces the stored array with value's ids, in order and with any duplicates. value
            // must not be null, since foreach over null throws.
            TreeData charaList = TreeData.Array;
            foreach (int id in value)
            {
                charaList.AddArray(id);
            }

            SetTreeData(KEY.TALENT_LIST_FILTER_CHARA_LIST, charaList);
        }
    }
    // 編成お気に入りキャラ
    public List<int> FavoriteCharaFilter
    {
        get
        {
            // Same read and write pattern as TalentCharaFilter, on the favorite-select chara list.
            TreeData charaList = GetAppData(KEY.FAVORITE_SELECT_LIST_FILTER_CHARA_LIST);
            List<int> filter = new List<int>();
            if (charaList != null)
            {
                foreach (TreeData chara in charaList.getArray)
                {
                    filter.Add((int)chara);
                }
            }

            return filter;
        }

        set
        {
            TreeData charaList = TreeData.Array;
            foreach (int id in value)
            {
                charaList.AddArray(id);
            }

            SetTreeData(KEY.FAVORITE_SELECT_LIST_FILTER_CHARA_LIST, charaList);
        }
    }
    // 図鑑キャラ
    public List<int> GalleryCharaFilter
    {
        get
        {
            // Same pattern as TalentCharaFilter, on the gallery chara list.
            TreeData charaList = GetAppData(KEY.GALLERY_SELECT_LIST_FILTER_CHARA_LIST);
            List<int> filter = new List<int>();
            if (charaList != null)
            {
                foreach (TreeData chara in charaList.getArray)
                {
                    filter.Add((int)chara);
                }
            }

            return filter;
        }

        set
        {
            TreeData charaList = TreeData.Array;
            foreach (int id in value)
            {
                charaList.AddArray(id);
            }

            SetTreeData(KEY.GALLERY_SELECT_LIST_FILTER_CHARA_LIST, charaList);
        }
    }
    // 公演絞り込みキャラ
    public List<int> CharaCharaFilter
    {
        get
        {
            // Same pattern as TalentCharaFilter, on the chara-select chara list.
            TreeData charaList = GetAppData(KEY.CHARA_SELECT_LIST_FILTER_CHARA_LIST);
            List<int> filter = new List<int>();
            if (charaList != null)
            {
                foreach (TreeData chara in charaList.getArray)
                {
                    filter.Add((int)chara);
                }
            }

            return filter;
        }

        set
        {
            TreeData charaList = TreeData.Array;
            foreach (int id in value)
            {
                charaList.AddArray(id);
            }

            SetTreeData(KEY.CHARA_SELECT_LIST_FILTER_CHARA_LIST, charaList);
        }
    }

    // 限界突破素材キャラ
    public List<int> MissionTradeCharaFilter
    {
        get
        {
            // Same pattern on PANEL_MISSION_LIST_FILTER_CHARA_LIST. That key is neither seeded by
            // GetDefaultData nor removed by ResetCardSortFilter.
            TreeData charaList = GetAppData(KEY.PANEL_MISSION_LIST_FILTER_CHARA_LIST);
            List<int> filter = new List<int>();
            if (charaList != null)
            {
                foreach (TreeData chara in charaList.getArray)
                {
                    filter.Add((int)chara);
                }
            }

            return filter;
        }

        set
        {
            TreeData charaList = TreeData.Array;
            foreach (int id in value)
            {
                charaList.AddArray(id);
            }

            SetTreeData(KEY.PANEL_MISSION_LIST_FILTER_CHARA_LIST, charaList);
        }
    }



    // グループ
    public List<int> TalentGroupFilter
    {
        get
        {
            // Group filters follow the chara-filter pattern: a fresh list on each read, and the
            // whole array replaced on each write.
            TreeData groupList = GetAppData(KEY.TALENT_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (groupList != null)
            {
                foreach (TreeData group in groupList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.TALENT_LIST_FILTER_GROUP_LIST, groupList);
        }
    }

    // 編成お気に入りグループ
    public List<int> FavoriteGroupFilter
    {
        get
        {
            // Same group-filter pattern, on the favorite-select group list.
            TreeData groupList = GetAppData(KEY.FAVORITE_SELECT_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (groupList != null)
            {
                foreach (TreeData group in groupList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.FAVORITE_SELECT_LIST_FILTER_GROUP_LIST, groupList);
        }
    }

    // 図鑑グループ
    public List<int> GalleryGroupFilter
    {
        get
        {
            // Same group-filter pattern, on the gallery group list.
            TreeData groupList = GetAppData(KEY.GALLERY_SELECT_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (groupList != null)
            {
                foreach (TreeData group in groupList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.GALLERY_SELECT_LIST_FILTER_GROUP_LIST, groupList);
        }
    }

    // 公演グループ
    public List<int> CharaGroupFilter
    {
        get
        {
            // Same group-filter pattern, on the chara-select group list.
            TreeData groupList = GetAppData(KEY.CHARA_SELECT_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (groupList != null)
            {
                foreach (TreeData group in groupList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.CHARA_SELECT_LIST_FILTER_GROUP_LIST, groupList);
        }
    }

    // サイドストーリーグループフィルター
    public List<int> SideStoyrGroupFilter
    {
        get
        {
            // Same group-filter pattern, on SIDE_STORY_LIST_FILTER_GROUP_LIST, which
            // ResetCardSortFilter removes.
            TreeData sideStoryList = GetAppData(KEY.SIDE_STORY_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (sideStoryList != null)
            {
                foreach (TreeData group in sideStoryList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.SIDE_STORY_LIST_FILTER_GROUP_LIST, groupList);
        }
    }

    // 限界突破グループ
    public List<int> MissionTradeGroupFilter
    {
        get
        {
            // Same group-filter pattern, on PANEL_MISSION_LIST_FILTER_GROUP_LIST, which has no
            // default and is not removed by any reset here.
            TreeData groupList = GetAppData(KEY.PANEL_MISSION_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (groupList != null)
            {
                foreach (TreeData group in groupList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.PANEL_MISSION_LIST_FILTER_GROUP_LIST, groupList);
        }
    }



    // 限定（TREEデータの仕様により、辞書型ではstring,listで記録＆取得）
    public IDictionary<int, List<int>> TalentEventSpecFilter
    {
        get
        {
            // Stored as a map from an int key, written as a string, to an array of spec ids. Each
            // key is parsed back with int.Parse, which throws on a non-numeric key. Example:
            // stored {"3":[10,11]} reads as {3:[10,11]}.
            TreeData eventSpec = GetAppData(KEY.TALENT_LIST_FILTER_EVENT_SPEC_DIC);
            IDictionary<int, List<int>> filter = new Dictionary<int, List<int>>();
            if (eventSpec != null)
            {
                foreach (KeyValuePair<object, object> pair in eventSpec)
                {
                    TreeData value = (TreeData)pair.Value;
                    string keyStr = (string)pair.Key;
                    List<int> listValue = new List<int>();
                    foreach (TreeData spec in value)
                    {
                        listValue.Add((int)spec);
                    }
                    filter.Add(int.Parse(keyStr), listValue);
                }
            }

            return filter;
        }

        set
        {
            // Rebuilds the whole map from value, with each int key turned into its ToString form.
            // An empty dictionary therefore stores an empty map.
            TreeData eventSpec = TreeData.Map;

            foreach (KeyValuePair<int, List<int>> pair in value)
            {
                TreeData specList = TreeData.Array;
                string key = pair.Key.ToString();
                foreach (int specId in pair.Value)
                {
                    specList.AddArray(specId);
                }

                eventSpec[key] = specList;
            }
            SetTreeData(KEY.TALENT_LIST_FILTER_EVENT_SPEC_DIC, eventSpec);
        }
    }

    /// <summary>ツキノランドアトラクション</summary>
    public bool TalentAttractionFilter
    {
        // GetDefaultData stores int 0 under this key; reads go through GetBool with false as the
        // fallback.
        get { return GetBool(KEY.TALENT_LIST_FILTER_MELTANIALAND_ATTRACTION, false); }
        set { SetBool(KEY.TALENT_LIST_FILTER_MELTANIALAND_ATTRACTION, value); }
    }

    // ------------------------ ソート 
    // タレント
    public int TalentSelectListSortType
    {
        get
        {
            // SORT_TYPE.NONE is passed as the fallback, and a NONE result is reported as NUM, so
            // callers never see NONE here.
            int type = GetInt(KEY.TALENT_LIST_SORT_TYPE, (int)AppDefine.SORT_TYPE.NONE);
            return type != (int)AppDefine.SORT_TYPE.NONE ? type : (int)AppDefine.SORT_TYPE.NUM;
        }
        set { SetInt(KEY.TALENT_LIST_SORT_TYPE, value); }
    }
    // 編成キャラ
    public int FavoriteSelectListSortType
    {
        // A plain int pass-through with no NONE remapping, unlike TalentSelectListSortType.
        get { return GetInt(KEY.FAVORITE_SELECT_LIST_SORT_TYPE); }
        set { SetInt(KEY.FAVORITE_SELECT_LIST_SORT_TYPE, value); }
    }
    // 公演キャラ
    public int CharaSelectListSortType
    {
        get { return GetInt(KEY.CHARA_SELECT_LIST_SORT_TYPE); }
        set { SetInt(KEY.CHARA_SELECT_LIST_SORT_TYPE, value); }
    }
    // 図鑑
    public int GallerySelectListSortType
    {
        get { return GetInt(KEY.GALLERY_SELECT_LIST_SORT_TYPE); }
        set { SetInt(KEY.GALLERY_SELECT_LIST_SORT_TYPE, value); }
    }
    // 限界突破
    public int PanelMissionSelectListSortType
    {
        get
        {
            // Same NONE remapping as TalentSelectListSortType, with RARE_ORDER as the substitute.
            // This key has no entry in GetDefaultData.
            int type = GetInt(KEY.PANEL_MISSION_LIST_SORT_TYPE, (int)AppDefine.SORT_TYPE.NONE);
            return type != (int)AppDefine.SORT_TYPE.NONE ? type : (int)AppDefine.SORT_TYPE.RARE_ORDER;
        }
        set { SetInt(KEY.PANEL_MISSION_LIST_SORT_TYPE, value); }
    }


    // 
    public bool TalentSelectListSortOrder
    {
        // Sort orders are exposed as bools, although GetDefaultData seeds these keys with
        // SORT_ORDER ints. The conversion happens in GetBool, with false as the fallback.
        get { return GetBool(KEY.TALENT_LIST_SORT_ORDER, false); }
        set { SetBool(KEY.TALENT_LIST_SORT_ORDER, value); }
    }

    //
    public bool FavoriteSelectListSortOrder
    {
        get { return GetBool(KEY.FAVORITE_SELECT_LIST_SORT_ORDER, false); }
        set { SetBool(KEY.FAVORITE_SELECT_LIST_SORT_ORDER, value); }
    }

    //
    public bool CharaSelectListSortOrder
    {
        get { return GetBool(KEY.CHARA_SELECT_LIST_SORT_ORDER, false); }
        set { SetBool(KEY.CHARA_SELECT_LIST_SORT_ORDER, value); }
    }
    //
    public bool GallerySelectListSortOrder
    {
        get { return GetBool(KEY.GALLERY_SELECT_LIST_SORT_ORDER, false); }
        set { SetBool(KEY.GALLERY_SELECT_LIST_SORT_ORDER, value); }
    }

    //
    public bool PanelMissionSelectListSortOrder
    {
        // The literal is the same string as KEY.PANEL_MISSION_SELECT_LIST_SORT_ORDER, so both name
        // one entry. A change to either must be matched in the other.
        get { return GetBool("PANEL_MISSION_SELECT_LIST_SORT_ORDER", false); }
        set { SetBool("PANEL_MISSION_SELECT_LIST_SORT_ORDER", value); }
    }


    // ------------------------ 属性、レア絞り込み

    public int TalentSelectListFilterAttriRareBit
    {
        // Attribute/rarity bitmasks are stored and returned unchanged, with no fallback remapping.
        get { return GetInt(KEY.TALENT_LIST_FILTER_ATTRI_RARE_BIT); }
        set { SetInt(KEY.TALENT_LIST_FILTER_ATTRI_RARE_BIT, value); }
    }

    public int FavoriteSelectListFilterAttriRareBit
    {
        get { return GetInt(KEY.FAVORITE_SELECT_LIST_FILTER_ATTRI_RARE_BIT); }
        set { SetInt(KEY.FAVORITE_SELECT_LIST_FILTER_ATTRI_RARE_BIT, value); }
    }

    public int GallerySelectListFilterAttriRareBit
    {
        get { return GetInt(KEY.GALLERY_SELECT_LIST_FILTER_ATTRI_RARE_BIT); }
        set { SetInt(KEY.GALLERY_SELECT_LIST_FILTER_ATTRI_RARE_BIT, value); }
    }

    public int PanelMissionSelectListFilterAttriRareBit
    {
        get
        {
            // Zero counts as unset: a stored 0 reads back as AttriRareAllFilterBit, so a mask of 0
            // cannot be read back through this property.
            int bit = GetInt(KEY.PANEL_MISSION_SELECT_LIST_FILTER_ATTRI_RARE_BIT, 0);
            return bit != default(int) ? bit : AppDefine.AttriRareAllFilterBit;
        }
        set { SetInt(KEY.PANEL_MISSION_SELECT_LIST_FILTER_ATTRI_RARE_BIT, value); }
    }


    // ------------------------ 図鑑カード編成 すべてのカードを表示するか

    public bool GalleryAllCardDisp
    {
        // Seeded with ENABLED_FLAG.ON in GetDefaultData, and read through GetBool with false as
        // the fallback.
        get { return GetBool(KEY.GALLERY_ALL_CARD_DISP, false); }
        set { SetBool(KEY.GALLERY_ALL_CARD_DISP, value); }
    }

    // ------------------------ ユニットプロフィールのクエル表示フラグ

    public bool UnitProfQuellNew
    {
        // Seeded with ENABLED_FLAG.ON in GetDefaultData, like GalleryAllCardDisp.
        get { return GetBool(KEY.UNIT_PROFILE_NEW_QUELL, false); }
        set { SetBool(KEY.UNIT_PROFILE_NEW_QUELL, value); }
    }

    // ------------------------ ムビパク、公演一覧絞り込み・並び替え
    // グループ
    public List<int> MusicShopGroupFilter
    {
        get
        {
            // Same group-filter pattern, on the music-shop list. ResetCardSortFilter removes this
            // list's sort keys but not this group key.
            TreeData groupList = GetAppData(KEY.MUSIC_SHOP_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (groupList != null)
            {
                foreach (TreeData group in groupList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.MUSIC_SHOP_LIST_FILTER_GROUP_LIST, groupList);
        }
    }

    public int MusicShopListSortType
    {
        get { return GetInt(KEY.MUSIC_SHOP_LIST_SORT_TYPE); }
        set { SetInt(KEY.MUSIC_SHOP_LIST_SORT_TYPE, value); }
    }

    public bool MusicShopListSortOrder
    {
        get { return GetBool(KEY.MUSIC_SHOP_LIST_SORT_ORDER, false); }
        set { SetBool(KEY.MUSIC_SHOP_LIST_SORT_ORDER, value); }
    }

    public int MusicShopListFilterBit
    {
        // Group-composition bitmask, seeded with AppDefine.GroupCompositionFilterBit and removed
        // by neither reset method.
        get { return GetInt(KEY.MUSIC_SHOP_LIST_FILTER_GROUP_COMPOS_BIT); }
        set { SetInt(KEY.MUSIC_SHOP_LIST_FILTER_GROUP_COMPOS_BIT, value); }
    }

    public List<int> MusicGroupFilter
    {
        get
        {
            // Same group-filter pattern, on the music list; ResetLiveMusicFilter removes it
            // together with the music-list bit and sort keys.
            TreeData groupList = GetAppData(KEY.MUSIC_LIST_FILTER_GROUP_LIST);
            List<int> filter = new List<int>();
            if (groupList != null)
            {
                foreach (TreeData group in groupList.getArray)
                {
                    filter.Add((int)group);
                }
            }

            return filter;
        }

        set
        {
            TreeData groupList = TreeData.Array;
            foreach (int id in value)
            {
                groupList.AddArray(id);
            }

            SetTreeData(KEY.MUSIC_LIST_FILTER_GROUP_LIST, groupList);
        }
    }

    public int MusicListSortType
    {
        get { return GetInt(KEY.MUSIC_LIST_SORT_TYPE); }
        set { SetInt(KEY.MUSIC_LIST_SORT_TYPE, value); }
    }

    public bool MusicListSortOrder
    {
        get { return GetBool(KEY.MUSIC_LIST_SORT_ORDER, false); }
        set { SetBool(KEY.MUSIC_LIST_SORT_ORDER, value); }
    }

    public int MusicListFilterBit
    {
        // Seeded with AppDefine.GroupCompositionFilterBit; ResetLiveMusicFilter removes it.
        get { return GetInt(KEY.MUSIC_LIST_FILTER_GROUP_COMPOS_BIT); }
        set { SetInt(KEY.MUSIC_LIST_FILTER_GROUP_COMPOS_BIT, value); }
    }

    // 辞書型で取得
    private Dictionary<AppDefine.LIVE_DIFFICULTY, bool> GetOnlyMissionUnclear(string datakey)
    {
        // Converts a stored map of difficulty-number strings to bools into a LIVE_DIFFICULTY
        // dictionary. Non-numeric keys are skipped, and if two keys parse to the same number, the
        // first one enumerated wins. Example: {"2":true} gives {(LIVE_DIFFICULTY)2: true}.
        TreeData value = GetAppData(datakey);
        AppDataDump.DumpData(value, "GET_" + datakey);
        Dictionary<AppDefine.LIVE_DIFFICULTY, bool> dic = new Dictionary<AppDefine.LIVE_DIFFICULTY, bool>();
        if (value != null)
        {
            foreach (KeyValuePair<object, object> diff in value)
            {
                string difficultKey = (string)diff.Key;
                int levelValue; 
                if(int.TryParse(difficultKey,out levelValue))
                {
                    AppDefine.LIVE_DIFFICULTY difficult= (AppDefine.LIVE_DIFFICULTY)levelValue;
                    // The value is cast from TreeData to AppData to bool.
                    bool isUntruthfulMission = (bool)(AppData)(diff.Value as TreeData);
                    AppDebug.Log("get." + difficult + ":" + isUntruthfulMission);
                    if (!dic.ContainsKey(difficult))
                    {
                        dic.Add(difficult, isUntruthfulMission);
                    }
                }
            }
        }

        return dic;
    }

    // 辞書型で保存する
    private void SetOnlyMissionUnclear(string datakey, Dictionary<AppDefine.LIVE_DIFFICULTY, bool> value)
    {
        // Null or empty input stores an empty map. Otherwise each difficulty is written under its
        // int value as a string, the form GetOnlyMissionUnclear parses back.
        if (value == null || value.Count == 0)
        {
            SetTreeData(datakey, TreeData.Map);
        }
        else
        {
            TreeData ouutputTreeData = TreeData.Map;
            foreach (KeyValuePair<AppDefine.LIVE_DIFFICULTY, bool> data in value)
            {
                string difficultKey = ((int)data.Key).ToString();
                TreeData truthful = (TreeData)(data.Value);
                ouutputTreeData[difficultKey] = truthful;
            }
            AppDataDump.DumpData(ouutputTreeData, "SAVE_" + datakey);
            SetTreeData(datakey, ouutputTreeData);
        }
    }

    public Dictionary<AppDefine.LIVE_DIFFICULTY, bool> onlyComboMissionUnclear
    {
        get
        {
            // The cache is reloaded whenever it is null or empty. An empty dictionary therefore
            // never stays cached, and every read of an empty filter goes back to the store.
            if (_onlyComboMissionUnclear == null || _onlyComboMissionUnclear.Count == 0)
            {
                _onlyComboMissionUnclear = GetOnlyMissionUnclear(KEY.MUSIC_LIST_FILTER_ONLY_COMBO_UNCLEAR);
            }

            return _onlyComboMissionUnclear;
        }

        set
        {
            // The caller's dictionary becomes the cache itself. Later edits to it show through
            // this getter but reach the store only on the next assignment.
            _onlyComboMissionUnclear = value;
            SetOnlyMissionUnclear(KEY.MUSIC_LIST_FILTER_ONLY_COMBO_UNCLEAR, _onlyComboMissionUnclear);
        }
    }

    public Dictionary<AppDefine.LIVE_DIFFICULTY, bool> onlyScoreMissionUnclear
    {
        get
        {
            if (_onlyScoreMissionUnclear == null || _onlyScoreMissionUnclear.Count == 0)
            {
                // Same cache rule as onlyComboMissionUnclear: reload when null or empty.
                _onlyScoreMissionUnclear = GetOnlyMissionUnclear(KEY.MUSIC_LIST_FILTER_ONLY_SCORE_UNCLEAR);
            }

            return _onlyScoreMissionUnclear;
        }

        set
        {
            _onlyScoreMissionUnclear = value;
            SetOnlyMissionUnclear(KEY.MUSIC_LIST_FILTER_ONLY_SCORE_UNCLEAR, _onlyScoreMissionUnclear);
        }
    }

    public bool dispUnOpend
    {
        // Seeded with ENABLED_FLAG.ON in GetDefaultData, and read with false as the fallback;
        // ResetLiveMusicFilter removes it.
        get { return GetBool(KEY.MUSIC_LIST_FILTER_DISP_UNOPENED, false); }
        set { SetBool(KEY.MUSIC_LIST_FILTER_DISP_UNOPENED, value); }
    }

    // ------------------------ アバター絞り込み

    public int AvatarSelectListFilterBit
    {
        // Seeded with AppDefine.ACCE_BIT_ALL in GetDefaultData.
        get { return GetInt(KEY.AVATAR_ACCE_FILTER_BIT); }
        set { SetInt(KEY.AVATAR_ACCE_FILTER_BIT, value); }
    }

    // ------------------------ ユニットオートグループ配下

    public int UnitAutoGroupId
    {
        // Plain int pass-throughs for the unit auto settings; their starting values come from
        // GetDefaultData.
        get { return GetInt(KEY.UNIT_AUTO_GROUP); }
        set { SetInt(KEY.UNIT_AUTO_GROUP, value); }
    }

    public int UnitAutoAttri
    {
        get { return GetInt(KEY.UNIT_AUTO_ATTRI); }
        set { SetInt(KEY.UNIT_AUTO_ATTRI, value); }
    }

    public int UnitAutoEventId
    {
        get { return GetInt(KEY.UNIT_AUTO_EVENT); }
        set { SetInt(KEY.UNIT_AUTO_EVENT, value); }
    }

    public int UnitAutoAttractionId
    {
        get { return GetInt(KEY.UNIT_AUTO_ATTRACTION); }
        set { SetInt(KEY.UNIT_AUTO_ATTRACTION, value); }
    }

    // ------------------------ ミニゲーム：中断
    // 
    public void SetMiniGameTemporarySaveData(int panelId, AppData saveData)
    {
        // Stores saveData inside the GM_TEMPORARY_SAVE_DATA map, under the panel id as a string,
        // through the three-argument SetValue.
        string key = panelId.ToString();
        SetValue(KEY.GM_TEMPORARY_SAVE_DATA, saveData, key);
    }

    public void ClearTemporarySaveData(int panelId)
    {
        // An existing entry is replaced with an empty map rather than removed, so the panel key
        // stays. IsMiniGameTemporarySaveData(int) then reports false because the entry's count is
        // 0. An absent panel causes no write.
        AppData tsaveData = GetAppData(KEY.GM_TEMPORARY_SAVE_DATA);
        if (tsaveData.ContainsKey(panelId.ToString()))
        {
            tsaveData[panelId.ToString()] = TreeData.Map;
            SetValue(KEY.GM_TEMPORARY_SAVE_DATA, tsaveData);
        }
    }
    //　中断データあるかどうか全体チェック
    public bool IsMiniGameTemporarySaveData()
    {
        AppData tsaveData = GetAppData(KEY.GM_TEMPORARY_SAVE_DATA);
        // Compares the whole map with a new empty map through Equals, so the result follows
        // TreeData's own equality.
        return !(tsaveData.Equals(TreeData.Map));
    }

    public bool IsMiniGameTemporarySaveData(int panelId)
    {
        // Looks up the panel id as a string; true only for a non-null entry with at least one
        // element.
        AppData tsaveData = GetAppData(KEY.GM_TEMPORARY_SAVE_DATA)[panelId.ToString()];
        return (tsaveData != null && tsaveData.Count > 0);
    }

    //　中断データ返す
    public AppData GetMiniGameTemporarySaveData(int panelId)
    {
        AppData tsaveData = GetAppData(KEY.GM_TEMPORARY_SAVE_DATA);
        // Looks up the entry with the int panelId and returns it, or null when ContainsKey finds
        // nothing.
        if (tsaveData.ContainsKey(panelId))
        {
            return (tsaveData[panelId]);
        }
        return null;
    }

    // ------------------------ ニュース

    private TreeData readNewsList
    {
        // A map of news id strings to true, fetched through GetAppData on every access.
        get { return GetAppData(KEY.READED_NEWS); }
    }

    public void RemoveUnActiveNews(Dictionary<int, NotificationData> notifications)
    {
        // Keeps read flags only for ids that are keys of notifications, rebuilding the map with
        // true for each. Example: read {"1","5"} with notification ids {5,7} leaves {"5":true}; 7
        // is not added because it was never read.
        HashSet<string> validId = new HashSet<string>();
        foreach (KeyValuePair<int, NotificationData> data in notifications)
        {
            validId.Add(data.Key.ToString());
        }

        TreeData temp = TreeData.Map;
        foreach (KeyValuePair<object, object> data in readNewsList)
        {
            string key = (string)data.Key;
            if (validId.Contains(key))
            {
                temp[key] = true;
            }
        }

        SetTreeData(KEY.READED_NEWS, temp);
    }

    public void ReadNews(int newsId, bool saveNews = true)
    {
        // Adds the id as read when absent. With saveNews false, the SetTreeData write is skipped;
        // SaveNewsInfo performs that same write, so several ids can be marked and then saved once.
        string key = newsId.ToString();
        if (!readNewsList.ContainsKey(key))
        {
            readNewsList[key] = true;
        }

        if (saveNews)
        {
            SetTreeData(KEY.READED_NEWS, readNewsList);
        }
    }

    public void SaveNewsInfo()
    {
        SetTreeData(KEY.READED_NEWS, readNewsList);
    }

    public bool CheckNewsReaded(int newsId)
    {
        // An unknown id reads as unread; a known id returns its stored bool.
        string key = newsId.ToString();
        if (readNewsList.ContainsKey(key))
        {
            return (bool)readNewsList[key];
        }

        return false;
    }
    // ------------------------ ストーリー

    private TreeData readDramaList
    {
        get { return GetAppData(KEY.READED_DRAMAS); }
    }

    public bool CheckDrameReaded(int dramaId)
    {
        // Same lookup as CheckNewsReaded, against READED_DRAMAS: an unknown id is false.
        string key = dramaId.ToString();
        if (readDramaList.ContainsKey(key))
        {
            return (bool)readDramaList[key];
        }

        return false;
    }

    public void ReadDrama(int dramaId, bool save = true)
    {
        // Same pattern as ReadNews, against READED_DRAMAS, with the write skipped when save is
        // false.
        string key = dramaId.ToString();
        if (!readDramaList.ContainsKey(key))
        {
            AppDebug.Log("readDramaList :" + key);
            readDramaList[key] = true;
        }

        if (save)
        {
            SetTreeData(KEY.READED_DRAMAS, readDramaList);
        }
    }

    public void RemoveReadDramaList()
    {
        // Removes the whole READED_DRAMAS entry at once rather than writing an empty map.
        RemoveKey(KEY.READED_DRAMAS);
    }

    // ------------------------ ユーザー誕生日

    public bool isTodayCheckedBirthDay
    {
        get
        {
            // True only when lastCheckedBirthDate falls in the same year and on the same
            // day-of-year as AppDateTime.Now; the time of day is ignored. With nothing stored the
            // date is DateTime.MinValue, in year 1, so the result is false.
            DateTime date = this.lastCheckedBirthDate;

            if (AppDateTime.Now.Year != date.Year) return false;
            return (AppDateTime.Now.DayOfYear == date.DayOfYear);
        }
    }

    public bool isSetUserBirthDay
    {
        // SetUserBirthDay sets this to true; nothing in this class sets it back.
        get { return GetBool(KEY.SET_USER_BIRTH_DAY); }
    }

    public void SetUserBirthMonth(int month)
    {
        SetInt(KEY.USER_BIRTH_MONTH, month);
    }

    public int GetUserBirthMonth()
    {
        // Month and day (below) both read as 1 when unset.
        return GetInt(KEY.USER_BIRTH_MONTH, 1);
    }

    public void SetUserBirthDay(int day)
    {
        // Writes the day and the set flag, each with a third argument of false. It then assigns
        // DateTime.MinValue to lastCheckedBirthDate, whose yyyyMMdd form parses back to MinValue,
        // so isTodayCheckedBirthDay reads false afterwards.
        SetInt(KEY.USER_BIRTH_DAY, day, false);
        SetBool(KEY.SET_USER_BIRTH_DAY, true, false);

        lastCheckedBirthDate = DateTime.MinValue;
    }

    public int GetUserBirthDay()
    {
        return GetInt(KEY.USER_BIRTH_DAY, 1);
    }

    // ------------------------ キャラクター誕生日

    public DateTime lastCheckedBirthDate
    {
        get
        {
            // Stored under LAST_LOGINNED_DAY as an eight-digit yyyyMMdd string, so the time of day
            // is dropped on write. An empty string reads as DateTime.MinValue.
            string dayStr = GetString(KEY.LAST_LOGINNED_DAY, string.Empty);
            if (string.IsNullOrEmpty(dayStr))
            {
                return DateTime.MinValue;
            }
            // ParseExact with a null provider uses the current culture, and it throws
            // FormatException on a string not in yyyyMMdd form.
            return DateTime.ParseExact(dayStr, "yyyyMMdd", null);
        }

        set
        {
            SetString(KEY.LAST_LOGINNED_DAY, value.ToString("yyyyMMdd"));
        }
    }

    // ------------------------- キャラリクエスト

    public AppData GetCharaRequest(int charaId)
    {
        // Linear search of the WISH array for the first entry whose CHARA_ID equals charaId.
        // Returns that stored entry, or null when nothing matches or the value is null.
        TreeData request = GetAppData(KEY.WISH);
        if (request != null)
        {
            foreach (TreeData item in request.getArray)
            {
                if ((int)item[AppData.KEY.CHARA_ID] == charaId)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public void SetCharaRequest(int charaId, int itemId, bool flag = false)
    {
        // Rebuilds the WISH array. The matching entry gets the new flag and item id, other entries
        // are copied as they are, and an unmatched charaId is appended as a new entry.
        TreeData array = TreeData.Array;
        TreeData newData = TreeData.Map;
        newData[AppData.KEY.CHARA_ID] = charaId;
        newData[AppData.KEY.ITEM_ID] = itemId;
        newData[AppData.KEY.FLAG] = flag;

        TreeData orgData = GetAppData(KEY.WISH);
        if (orgData == null)
        {
            // 新規の時はそのまま追加
            array.AddArray(newData);
        }
        else
        {
            // 更新する
            bool isExits = false;
            foreach (TreeData item in orgData.getArray)
            {
                if ((int)item[AppData.KEY.CHARA_ID] == charaId)
                {
                    item[AppData.KEY.FLAG] = flag;
                    isExits = true;
                    // Example: an existing {chara 3, item 9, flag true} with a call (3, 0, false)
                    // is left out of the new array, removing the wish, while (3, 0, true) keeps it
                    // with item 0. A (5, 0, false) call for an unlisted chara still appends an
                    // entry, because isExits stays false.
                    if ((itemId == 0) && (!flag))
                    {
                        // アイテムIDが0の時OFFにしようとしと時は捨てる（リセット）
                        continue;
                    }

                    item[AppData.KEY.ITEM_ID] = itemId;
                    array.AddArray(item);
                }
                else
                {
                    array.AddArray(item);
                }
            }

            // 元データが存在しなかったら追加する
            if (!isExits)
            {
                array.AddArray(newData);
            }
        }

        SetTreeData(KEY.WISH, array);
    }

    public void ResetCharaRequest()
    {
        // Stores an empty array, the same shape SetCharaRequest writes.
        SetTreeData(KEY.WISH, TreeData.Array);
    }

    public bool WelcomeLeftCharaFront
    {
        // Seeded with ENABLED_FLAG.ON in GetDefaultData, and read with false as the fallback.
        get { return GetBool(KEY.WELCOME_LEFT_CHARA_FRONT, false); }

        set
        {
            SetBool(KEY.WELCOME_LEFT_CHARA_FRONT, value);
        }
    }

    public AppData livePrepareRequest
    {
        // Pass-through accessors for the live preparation request, preparation data and result
        // maps; this layer does no validation.
        get { return GetAppData(KEY.LIVE_PREPARE_REQUEST); }
        set { SetValue(KEY.LIVE_PREPARE_REQUEST, value); }
    }

    public AppData livePrepareData
    {
        get { return GetAppData(KEY.LIVE_PREPARE_DATA); }
        set { SetValue(KEY.LIVE_PREPARE_DATA, value); }
    }

    public AppData liveResultData
    {
        get { return GetAppData(KEY.LIVE_RESULT_DATA); }
        set { SetValue(KEY.LIVE_RESULT_DATA, value); }
    }


    /// <summary>
    /// レビュー促進中に表示する、初めてレビューしてもらうダイアログを表示したかどうか
    /// </summary>
    public int storeReviewStatus
    {
        // int.MinValue is the fallback passed to GetInt, while GetDefaultData seeds this key and
        // storeReviewVersion with 0.
        get { return GetInt(KEY.STORE_REVIEW_STATUS, int.MinValue); }
        set { SetInt(KEY.STORE_REVIEW_STATUS, value); }
    }

    /// <summary>
    /// レビュー促進中のレビュー実行時のアプリバージョンのみ
    /// </summary>
    public int storeReviewVersion
    {
        get { return GetInt(KEY.STORE_REVIEW_VERSION, int.MinValue); }
        set { SetInt(KEY.STORE_REVIEW_VERSION, value); }
    }

    public void SetApartmentArrangement(int no, List<UserApartmentRoomData> list)
    {
        // APRTMENT_SAVE_LIST maps a slot number, written as a string, to an array of room data. A
        // slot not yet present gets an array built from list in order.
        TreeData data = GetAppData(KEY.APRTMENT_SAVE_LIST);
        if (data == null)
        {
            data = TreeData.Map;
        }
        bool isExits = false;
        foreach (KeyValuePair<object, object> item in data)
        {
            // Every key is parsed with int.Parse, so a non-numeric key throws.
            int registerNo = int.Parse((string)item.Key);
            if (no == registerNo)
            {
                isExits = true;
                TreeData cur = (TreeData)item.Value;
                // For an existing slot, saved element i is replaced by list[i].appData at each
                // index of the saved array. list needs at least cur.Count entries, and the saved
                // array keeps its length.
                for (int i = 0; i < cur.Count; i++)
                {
                    cur[i] = list[i].appData;
                }
            }
        }

        if (!isExits)
        {
            TreeData newArrangementList = TreeData.Array;
            foreach (UserApartmentRoomData roomData in list)
            {
                newArrangementList.AddArray(roomData.appData);
            }
            data[no.ToString()] = newArrangementList;
        }


        SetTreeData(KEY.APRTMENT_SAVE_LIST, data);
    }

    public List<UserApartmentRoomData> GetApartmentArrangement(int no)
    {
        // Wraps each saved element of the matching slot in a new UserApartmentRoomData; an unknown
        // slot or missing data gives an empty list.
        List<UserApartmentRoomData> ret = new List<UserApartmentRoomData>();
        TreeData appData = GetAppData(KEY.APRTMENT_SAVE_LIST);
        if (appData != null)
        {
            foreach (KeyValuePair<object, object> item in appData)
            {
                int registerNo = int.Parse((string)item.Key);
                if (no == registerNo)
                {
                    TreeData cur = (TreeData)item.Value;
                    foreach (AppData d in cur.getArray)
                    {
                        ret.Add(new UserApartmentRoomData(d));
                    }
                }
            }
        }
        return ret;
    }

    // 双六
    public int sugorokuLastSelectLiveDifficulty
    {
        // Plain int pass-through, seeded with 0 in GetDefaultData.
        get { return GetInt(KEY.SUGOROKU_LAST_SELECT_LIVE_DIFFICULTY); }
        set { SetInt(KEY.SUGOROKU_LAST_SELECT_LIVE_DIFFICULTY, value); }
    }

    // ------------------------ 期間限定アチーブメントバナー
    public DateTime lastCheckedLimitedAchievement
    {
        get
        {
            // Saved with DateTime.ToString() and read with DateTime.Parse, both using the current
            // culture; an empty string reads as DateTime.MinValue.
            string lastCheckedLA = GetString(KEY.LAST_DISPLAYED_LIMITED_ACHIEVEMENT_DATE, string.Empty);
            if (string.IsNullOrEmpty(lastCheckedLA))
            {
                return DateTime.MinValue;
            }

            return DateTime.Parse(lastCheckedLA);
        }

        set
        {
            SetString(KEY.LAST_DISPLAYED_LIMITED_ACHIEVEMENT_DATE, value.ToString());
        }
    }

    private TreeData checkBannerList
    {
        // A map of banner id strings to end-time strings, fetched through GetAppData on every
        // access.
        get { return GetAppData(KEY.CHECKE_LIMITED_ACHIEVEMENT_BANNTER_ID); }
    }

    public bool CheckRegisteredBannerData(MstAchievementLimitedGroupData limAch)
    {
        // True when the banner id is recorded and its saved end time is not before limAch.start
        // once the gap is truncated to whole minutes. Example: an end 30 seconds before start
        // gives -0.5 minutes, truncated to 0, so the result is true; 90 seconds before gives -1
        // and false.
        string bannerIdKey = limAch.bannerId.ToString();
        if (checkBannerList.ContainsKey(bannerIdKey))
        {
            TreeData endTimeData = (TreeData)checkBannerList[bannerIdKey];
            // holdingObject is cast to string, so the stored end time must be a string that
            // DateTime.Parse accepts.
            TimeSpan diffTimeSpan = DateTime.Parse((string)endTimeData.holdingObject) - limAch.start;
            int diffTime = (int)diffTimeSpan.TotalMinutes;
            if (diffTime >= 0)
            {
                return true;
            }
            return false;
        }
        return false;
    }
    public void SetLimitedAchievementBannerData(int bannerId, DateTime endTime)
    {
        // Keeps the later end time per banner: an existing record is replaced only when endTime is
        // later, and an unknown banner is always recorded. Example: with a saved end one hour
        // earlier than endTime, the record is replaced; with one hour later, it stays.
        string bannerIdKey = bannerId.ToString();
        TreeData bannerData = checkBannerList;
        if (bannerData.ContainsKey(bannerIdKey))
        {
            TreeData endTimeData = (TreeData)bannerData[bannerIdKey];
            DateTime record = DateTime.Parse((string)endTimeData.holdingObject);
            if (record < endTime)
            {
                checkBannerList[bannerIdKey] = endTime.ToString();
            }
        }
        else
        {
            checkBannerList[bannerIdKey] = endTime.ToString();
        }
        SetTreeData(KEY.CHECKE_LIMITED_ACHIEVEMENT_BANNTER_ID, checkBannerList);
        AppDataDump.DumpData(checkBannerList);

    }

    public void DeleteAchievementLimitedBannerData()
    {
        //削除する
        TreeData temp = TreeData.Map;
        // Rebuilds the map, keeping only banners whose end time is at least one whole minute after
        // AppDateTime.Now. Example: 90 seconds left truncates to 1 and is kept; 59 seconds left
        // truncates to 0 and is dropped, as is any past end time.
        foreach (KeyValuePair<object, object> pair in checkBannerList)
        {
            string key = (string)pair.Key;
            TreeData value = (TreeData)pair.Value;
            TimeSpan diffTimeSpan = DateTime.Parse((string)value.holdingObject) - AppDateTime.Now;
            int diffTime = (int)diffTimeSpan.TotalMinutes;
            if (diffTime >= 1)
            {
                temp[key] = value.holdingObject.ToString();
            }
        }
        SetTreeData(KEY.CHECKE_LIMITED_ACHIEVEMENT_BANNTER_ID, temp);
    }

    public void RemoveAchievementLimitedBannerData()
    {
        //削除する
        SetTreeData(KEY.CHECKE_LIMITED_ACHIEVEMENT_BANNTER_ID, TreeData.Map);
    }



    // ------------------------ スタジオ関連
    public DateTime lastCheckedStudioShop
    {
        get
        {
            // Same string round trip as lastCheckedLimitedAchievement: ToString on write,
            // DateTime.Parse on read, MinValue when empty.
            string lastChecked = GetString(KEY.LAST_DISPLAYED_STUDIO_SHOP, string.Empty);
            if (string.IsNullOrEmpty(lastChecked))
            {
                return DateTime.MinValue;
            }

            return DateTime.Parse(lastChecked);
        }

        set
        {
            SetString(KEY.LAST_DISPLAYED_STUDIO_SHOP, value.ToString());
        }
    }

    public int lastCheckedGoodedCount
    {
        // Plain int pass-through, seeded with 0 in GetDefaultData.
        get { return GetInt(KEY.LAST_STUDIO_GOODED_COUNT); }
        set { SetInt(KEY.LAST_STUDIO_GOODED_COUNT, value); }
    }

    // ------------------------ ジュエルショップ関連

    public DateTime lastCheckedJewelShop
    {
        get
        {
            // Same string round trip as lastCheckedLimitedAchievement, for the jewel shop.
            string lastChecked = GetString(KEY.LAST_CHECKED_JEWEL_SHOP, string.Empty);
            if (string.IsNullOrEmpty(lastChecked))
            {
                return DateTime.MinValue;
            }

            return DateTime.Parse(lastChecked);
        }

        set
        {
            SetString(KEY.LAST_CHECKED_JEWEL_SHOP, value.ToString());
        }
    }

    public List<int> checkedJewelShopIdList
    {
        get
        {
            // Same list pattern as the chara filters: a fresh copy on each read, and the whole
            // array replaced on each write.
            TreeData idList = GetAppData(KEY.CHECKED_JEWEL_SHOP_IDS);
            List<int> filter = new List<int>();
            if (idList != null)
            {
                foreach (TreeData id in idList.getArray)
                {
                    filter.Add((int)id);
                }
            }

            return filter;
        }

        set
        {
            TreeData idList = TreeData.Array;
            foreach (int id in value)
            {
                idList.AddArray(id);
            }

            SetTreeData(KEY.CHECKED_JEWEL_SHOP_IDS, idList);
        }
    }

    public void RemoveUnUseJewelShopId()
    {
        // Keeps only ids that Cache.mst still returns and whose master entry isValid, then writes
        // the pruned list back in its original order.
        List<int> currentIds = new List<int>();
        foreach (int shopItemId in this.checkedJewelShopIdList)
        {
            MstShopJewelData mstShopJewel = Cache.mst.GetShopJewelData(shopItemId);
            if (mstShopJewel != null)
            {
                if (mstShopJewel.isValid)
                {
                    currentIds.Add(shopItemId);
                }
            }
        }

        this.checkedJewelShopIdList = currentIds;
    }


    public bool CheckUnCheckedJewelShopItem()
    {
        // Prunes first, then reports true when any valid ITEMPACK item in the master data is not
        // in the checked list. It marks nothing as checked; adding ids goes through the
        // checkedJewelShopIdList setter.
        RemoveUnUseJewelShopId();

        bool isContainNewItem = false;
        List<int> checkedIds = this.checkedJewelShopIdList;
        List<MstShopJewelData> allItems = Cache.mst.GetShopTypeData(AppDefine.SHOP_TYPE.ITEMPACK);
        foreach (MstShopJewelData mstShopJewel in allItems)
        {
            if (mstShopJewel.isValid)
            {
                if (!checkedIds.Contains(mstShopJewel.shopItemId))
                {
                    isContainNewItem = true;
                }
            }
        }
        return isContainNewItem;
    }

    // ------------------------ ユーザーに直接知らせている情報

    public int maintenanceCharaId
    {
        get { return GetInt(KEY.MAINTENANCE_CHARA_ID); }

        set
        {
            // Writes only when the value changes, so assigning the current value causes no store
            // write; the two version properties below do the same.
            if (maintenanceCharaId != value)
            {
                SetInt(KEY.MAINTENANCE_CHARA_ID, value);
            }
        }
    }

    public int maintenanceResourceVersion
    {
        get { return GetInt(KEY.MAINTENANCE_RESOURCE_VERSION); }

        set
        {
            if (maintenanceResourceVersion != value)
            {
                SetInt(KEY.MAINTENANCE_RESOURCE_VERSION, value);
            }
        }
    }

    public int maintenanceMasterVersion
    {
        get { return GetInt(KEY.MAINTENANCE_MASTER_VERSION); }

        set
        {
            if (maintenanceMasterVersion != value)
            {
                SetInt(KEY.MAINTENANCE_MASTER_VERSION, value);
            }
        }
    }

    public int jewelMonth
    {
        // Stored under SCROUNGE_SHARING_CATEGORY_ID, with 0 as the fallback, and seeded with 0 in
        // GetDefaultData.
        get { return GetInt(KEY.SCROUNGE_SHARING_CATEGORY_ID, 0); }
        set { SetInt(KEY.SCROUNGE_SHARING_CATEGORY_ID, value); }
    }

    // ------------------------ 図鑑絞り込み

    public List<int> degreeFilterCharaIds
    {
        get
        {
            // Same list pattern as the chara filters. Neither degree id list is seeded in
            // GetDefaultData or removed by the reset methods here.
            TreeData idList = GetAppData(KEY.DEGREE_FILTER_CHARA_ID);
            List<int> filter = new List<int>();
            if (idList != null)
            {
                foreach (TreeData id in idList.getArray)
                {
                    filter.Add((int)id);
                }
            }
            return filter;
        }

        set
        {
            TreeData idList = TreeData.Array;
            foreach (int id in value)
            {
                idList.AddArray(id);
            }

            SetTreeData(KEY.DEGREE_FILTER_CHARA_ID, idList);
        }
    }

    public List<int> degreeFilterGroupIds
    {
        get
        {
            TreeData idList = GetAppData(KEY.DEGREE_FILTER_GROUP_ID);
            List<int> filter = new List<int>();
            if (idList != null)
            {
                foreach (TreeData id in idList.getArray)
                {
                    filter.Add((int)id);
                }
            }
            return filter;
        }

        set
        {
            TreeData idList = TreeData.Array;
            foreach (int id in value)
            {
                idList.AddArray(id);
            }

            SetTreeData(KEY.DEGREE_FILTER_GROUP_ID, idList);
        }
    }

    public bool isDegreeFilterGet
    {
        get { return GetBool(KEY.DEGREE_FILTER_GET); }
        set { SetBool(KEY.DEGREE_FILTER_GET, value); }
    }

    public bool isDegreeFilterNotGet
    {
        get { return GetBool(KEY.DEGREE_FILTER_NOT_GET); }
        set { SetBool(KEY.DEGREE_FILTER_NOT_GET, value); }
    }

    public bool isDegreeFilterAll
    {
        // All is the one degree flag read with a true fallback; the others use the one-argument
        // GetBool.
        get { return GetBool(KEY.DEGREE_FILTER_ALL, true); }
        set { SetBool(KEY.DEGREE_FILTER_ALL, value); }
    }

    public bool isDegreeFilterEvent
    {
        get { return GetBool(KEY.DEGREE_FILTER_EVENT); }
        set { SetBool(KEY.DEGREE_FILTER_EVENT, value); }
    }

    public bool isDegreeFilterOther
    {
        get { return GetBool(KEY.DEGREE_FILTER_OTHER); }
        set { SetBool(KEY.DEGREE_FILTER_OTHER, value); }
    }

    // ------------------------

    public bool isNotCheckMiniSizeDL
    {
        // Seeded with ENABLED_FLAG.ON in GetDefaultData.
        get { return GetBool(KEY.IS_NOT_CHECK_MINI_DL); }
        set { SetBool(KEY.IS_NOT_CHECK_MINI_DL, value); }
    }

    public bool isDramaDownloadShow
    {
        // The drama download flags have no entry in GetDefaultData and are read through the
        // one-argument GetBool.
        get { return GetBool(KEY.DRAMA_DOWNLOAD_SHOW); }
        set { SetBool(KEY.DRAMA_DOWNLOAD_SHOW, value); }
    }

    public bool isDramaDownloaded
    {
        get { return GetBool(KEY.DRAMA_DOWNLOAD_FINISH); }
        set { SetBool(KEY.DRAMA_DOWNLOAD_FINISH, value); }

    }

    // ------------------------ ルミナスパネル
    public bool isViewBeginnerPanelMission
    {
        // Seeded with 0 in GetDefaultData.
        get { return GetBool(KEY.VIEW_PANEL_MISSION); }
        set { SetBool(KEY.VIEW_PANEL_MISSION, value); }
    }


    // ------------------------ ルンゲーム
    public void SetRungameMusicDifficulty(int musicId, int difficulty)
    {
        // Update or insert by music_id. The array is rebuilt, matching entries get the new
        // difficulty, and a new {music_id, difficulty} entry is appended when none match. Example:
        // [{4, 2}] with (4, 3) becomes [{4, 3}]; with (6, 1) it becomes [{4, 2}, {6, 1}].
        TreeData array = TreeData.Array;
        TreeData newData = TreeData.Map;
        newData["music_id"] = musicId;
        newData["difficulty"] = difficulty;

        TreeData orgData = GetAppData(KEY.RUNGAME_MUSIC_SELECT_DIFFICULTY);

        if (orgData == null)
        {
            // 新規の時はそのまま追加
            array.AddArray(newData);
        }
        else
        {
            // 更新する
            bool isExits = false;
            foreach (TreeData item in orgData.getArray)
            {
                if ((int)item["music_id"] == musicId)
                {
                    item["difficulty"] = difficulty;
                    array.AddArray(item);
                    isExits = true;
                }
                else
                {
                    array.AddArray(item);
                }
            }

            // 元データが存在しなかったら追加する
            if (!isExits)
            {
                array.AddArray(newData);
            }
        }

        SetTreeData(KEY.RUNGAME_MUSIC_SELECT_DIFFICULTY, array);
    }

    public Dictionary<int, int> GetRungameMusicDifficulty()
    {
        // Maps music_id to difficulty. Dictionary.Add throws if two entries share a music_id;
        // SetRungameMusicDifficulty updates matching entries instead of appending duplicates.
        TreeData olds = GetAppData(KEY.RUNGAME_MUSIC_SELECT_DIFFICULTY);
        Dictionary<int, int> data = new Dictionary<int, int>();

        if(olds != null)
        {
            foreach(TreeData trees in olds.getArray)
            {
                data.Add((int)trees["music_id"], (int)trees["difficulty"]);
            }
        }

        return data;
    }

    public void ResetRungameMusicDifficulty()
    {
        // Stores an empty array, so GetRungameMusicDifficulty then returns an empty dictionary.
        SetTreeData(KEY.RUNGAME_MUSIC_SELECT_DIFFICULTY, TreeData.Array);
    }

    public int rungameSelectedIndex
    {
        // Reads with 0 as the fallback; ResetRungameSelectedIndex writes that same 0, matching
        // GetDefaultData.
        get { return GetInt(KEY.RUNGAME_LASTTIME_SELECT_INDEX, 0); }
        set { SetInt(KEY.RUNGAME_LASTTIME_SELECT_INDEX, value); }
    }

    public void ResetRungameSelectedIndex()
    {
        SetInt(KEY.RUNGAME_LASTTIME_SELECT_INDEX, 0);
    }
}
