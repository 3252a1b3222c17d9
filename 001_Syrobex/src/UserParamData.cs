/*
 * Holds the signed-in user's profile, currency and action-point state, filled from server payloads
 * by UpdateData, UpdateMoneyData and narrower update methods that each refresh one group of
 * fields. Many read-only properties resolve stored item ids against the shared Cache.user and
 * Cache.mst tables on every access, so their results follow whatever those caches hold at that
 * moment. Action points are stored as the last server value plus a projected full-recovery time.
 * nowActionPt, actPtRepairDateTime and the seconds properties derive the live value from
 * AppDateTime.Now on each read. The appData property writes a subset of the fields back out under
 * the payload keys.
 */
using System;
using UnityEngine;

public class UserParamData : BaseUserData
{
    /// <summary>
    /// 保存データのキー
    /// </summary>
    public static class KEY {
        /// <summary>
        /// These constants equal the literal keys that UpdateData and appData use for the user id
        /// and the main unit id.
        /// </summary>
        public const string USER_ID = "user_id";
        public const string MAIN_UNIT_ID = "main_unit_id";
    }

    // view権限
    public bool isDisplayAvatar;
    // 現在のアクションポイント
    private int actionPt;
    // アクションポイント回復計算用：最終更新日
    private DateTime _actPtUpdatedTime;
    // アクションポイント回復計算用：回復予測日
    private DateTime _actPtRepairDateTime;
    // 課金額（月ベース）
    public int purchasingMoneyInMonth;
    // ユーザースチール時の情報（実際には使用していない）
    public AppDefine.USER_PRAM_STATE userState = AppDefine.USER_PRAM_STATE.OWN;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public UserParamData()
    {
        // The parameterless path leaves the object inactive; only UpdateData sets isActive to
        // true, so an instance built this way reports false until a payload is applied.
        isActive = false;
        actPtRepairInterval = 1;	// 0で初期化すると、ゲージが常にmaxになるので変更
        // lastLogin starts at the current app time so it has a usable value before any server date
        // arrives.
        lastLogin = AppDateTime.Now;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public UserParamData(AppData appData)
    {
        // Builds directly from a payload without the parameterless setup, so the recovery interval
        // comes from ap_recover_interval or the fallback of 90 set in UpdateData, and isActive
        // becomes true.
        UpdateData(appData);
    }

    /// <summary>
    /// データが活性状態かどうか
    /// </summary>
    public bool isActive { get; private set; }

    /// <summary>
    /// ユーザーIDを取得する
    /// </summary>
    public int userId { get; private set; }

    /// <summary>
    /// ランク（学校ランク）を取得する
    /// </summary>
    public int rank { get; private set; }

    /// <summary>
    /// 現在のexp値（学校ランク）を取得する
    /// </summary>
    public int exp { get; private set; } 

    /// <summary>
    /// ランク（アパートランク）を取得する
    /// </summary>
    public int apartmentRank { get; private set; }

    /// <summary>
    /// 現在のexp値（アパートランク）を取得する
    /// </summary>
    public int apartmentExp { get; private set; } 

    /// <summary>
    /// 現在のアパートグレードを取得する
    /// </summary>
    public int apartmentGrade { get; private set; }

    /// <summary>
    /// ニックネーム
    /// </summary>
    public string nickName { get; private set; }

    /// <summary>
    /// 選択しているお気に入りカード
    /// </summary>
    public int favoriteCardId { get; private set; }

    /// <summary>
    /// 選択している衣装
    /// </summary>
    public int costumeItemId { get; protected set; }

    /// <summary>
    /// ようこそメッセージ：maincard
    /// </summary>
    public int welcomeLeftCardItemId { get; private set; }
    public UserCardData welcomeLeftCard 
    {
        get{ 
            // Returns null instead of throwing when the user's card cache has no entry for the id;
            // welcomeRightCard below follows the same rule.
            if( Cache.user.card.ContainsKey(welcomeLeftCardItemId))
            {
                return Cache.user.card[welcomeLeftCardItemId];
            }
            return null; 
        }
    }

    /// <summary>
    /// ようこそメッセージ：subcard
    /// </summary>
    public int welcomeRightCardItemId { get; private set; }
    public UserCardData welcomeRightCard 
    {
        get{ 
            if( Cache.user.card.ContainsKey(welcomeRightCardItemId))
            {
                return Cache.user.card[welcomeRightCardItemId];
            }
            return null; 
        }
    }

    public int welcomeCharaId 
    {
        get 
        {
            // Picks the character of one welcome card. When both slots are set, each read flips a
            // coin, so two consecutive reads can return different characters; otherwise the left
            // slot is used if set, else the right. A card id missing from the master card table
            // yields 0.
            if(welcomeLeftCardItemId > 0 && welcomeRightCardItemId > 0) 
            {
                // Random.Range with int arguments excludes the upper bound, so n is 0 or 1 with
                // equal chance; 1 selects the left card and 0 the right.
                int n = UnityEngine.Random.Range(0,2);
                if(n==1)
                {
                    if( Cache.mst.card.ContainsKey(welcomeLeftCardItemId) )
                    {
                        MstCardData card = Cache.mst.card[welcomeLeftCardItemId];
                        return card.charactorId;
                    }
                }else
                {
                    if( Cache.mst.card.ContainsKey(welcomeRightCardItemId) )
                    {
                        MstCardData card = Cache.mst.card[welcomeRightCardItemId];
                        return card.charactorId;
                    }
                }
            }else if(welcomeLeftCardItemId > 0)
            {
                if( Cache.mst.card.ContainsKey(welcomeLeftCardItemId) )
                {
                    MstCardData card = Cache.mst.card[welcomeLeftCardItemId];
                    return card.charactorId;
                }
            }else
            {
                // Also reached when neither slot is set, in which case the lookup uses id 0 and
                // the result is 0 unless the master table holds a card with that id.
                if( Cache.mst.card.ContainsKey(welcomeRightCardItemId) )
                {
                    MstCardData card = Cache.mst.card[welcomeRightCardItemId];
                    return card.charactorId;
                }
            }
            return 0;
        }
    }

    public MstCharaData welcomeChara 
    {
        get
        {
            // The id is read once, so the coin flip inside welcomeCharaId happens a single time
            // per access; an id missing from the master character table gives null.
            int charaId = welcomeCharaId;
            if( Cache.mst.chara.ContainsKey(charaId))
            {
                return Cache.mst.chara[charaId];
            }
            return null;
        } 
        private set
        {
            welcomeChara = value;
        }
    }

    public MstCharaData welcomeLeftChara
    {
        get
        {
            // Unlike welcomeCharaId, this always uses the left slot with no randomness; a missing
            // card falls back to character id 0, and the lookup result for that id is passed
            // through.
            MstCardData card = Cache.mst.GetCardData(welcomeLeftCardItemId);
            int charaId = card != null ? card.charactorId : 0;
            return Cache.mst.GetCharaData(charaId);
        }
    }

    public MstCharaData welcomeRightChara
    {
        get
        {
            MstCardData card = Cache.mst.GetCardData(welcomeRightCardItemId);
            int charaId = card != null ? card.charactorId : 0;
            return Cache.mst.GetCharaData(charaId);
        }
    }

    /// <summary>
    /// ようこそメッセージ：背景画像
    /// </summary>
    public int backgroundItemId { get; private set; }

    /// <summary>
    /// アクションポイントの最大値
    /// </summary>
    public int actionPtMax { get; private set; }

    /// <summary>
    /// ユーザーコードを返す
    /// </summary>
    public string userCode
    {
        get { return "test1234567890"; }
    }

    public string comment { get; private set; }

    /// <summary>
    /// 最終ログイン日
    /// </summary>
    public DateTime lastLogin { get; set; }

    /// <summary>
    /// アクションポイントの回復間隔（秒）
    /// </summary>
    public int actPtRepairInterval { get; private set; }

    /// <summary>
    /// メダル数を返す（有償＋無償）
    /// </summary>
    public int stone { get; private set; }

    /// <summary>
    /// 前回取得時のメダル数を返す
    /// </summary>
    public int preStone { get; private set; }

    /// <summary>
    /// 無償メダルを返す
    /// </summary>
    public int freeStone { get; private set; }

    /// <summary>
    /// 有償メダルを返す
    /// </summary>
    public int chargedStone { get; private set; }

    /// <summary>
    /// アバター
    /// </summary>
    public UserAvatarData avatarData { get; protected set; }

    /// <summary>
    /// キャンペーン中のツイート
    /// </summary>
    public MstTwitterCampaignData twitterCampaignData { get; set; }

    /// <summary>
    /// バトルでLIVE時に使用するユニットのID
    /// </summary>
    public int mainUnitId { get; private set; }
    public UserUnitData mainUnit
    {
        get
        {
            if (Cache.user.unit.ContainsKey(mainUnitId))
            {
                return Cache.user.unit[mainUnitId];
            }
            return null;
        }
    }

    /// <summary>
    /// ツキノスナの現在保有数
    /// </summary>
    public int recyclePoint
    {
        get
        {
            // Reads the count from the consumable item inventory rather than from a stored field,
            // so it reflects the latest item cache; without the item it logs a development message
            // and reports 0.
            UserItemDataBase data = Cache.user.GetConsumableItem((int)AppDefine.CONSUME_ITEM.RECYCLE_POINT);
            if (data != null)
            {
                return data.itemCount;
            }
            AppDebug.Log("ツキノスナを持っていません。", AppDebug.LogType.Develop);
            return 0;
        }
    }

    /// <summary>
    /// 次のランクまでの必要経験値
    /// </summary>
    public int nextExp
    {
        get
        {
            // Looks up the user rank master entry keyed by the current rank, so it depends on that
            // master table being loaded.
            int nextExp = Cache.mst.userRank[rank].nextExpValue;
            return nextExp;
        }
    }

    /// <summary>
    /// ユーザーIDをセットする
    /// </summary>
    /// <param name="id"></param>
    public void SetUserId(int id)
    {
        userId = id;
    }

    /// <summary>
    /// お気に入りの進化回数を返す
    /// </summary>
    /// <returns></returns>
    public int GetFavoriteAwakingCount()
    {
        // Searches the favorite card's awakening costume entries for the one whose costumeId
        // matches the selected costume and returns its awakening count. With no entry list it
        // returns 0 silently; a list without a matching costume logs a message and returns 0.
        if (Cache.mst.GetAwakingCostumeData(favoriteCardId) != null)
        {
            foreach (MstCardAwakingCostumeData data in Cache.mst.GetAwakingCostumeData(favoriteCardId).Values)
            {
                //　選択してるコスチュームデータを返す
                if (data.costumeId == costumeItemId)
                {
                    return data.awakeningCount;
                }
            }
        }
        else
        {
            return 0;
        }
        AppDebug.Log("対象のコスチュームの覚醒回数が見つかりませんでした。", AppDebug.LogType.Develop);
        return 0;
    }

    /// <summary>
    /// お気に入りカード枠に設定されている称号フレーム
    /// </summary>
    public int degreeFrameItemId { get; private set; }

    public MstDegreeFrameData degreeFrameData { get; private set; }

    /// <summary>
    /// 称号：上部領域に設定した称号画像
    /// </summary>
    public int degree01ItemId { get; private set; }

    /// <summary>
    /// 称号：上部領域に設定した称号画像
    /// </summary>
    public MstDegreeData degree01Data { get; private set; }

    public bool hasDegree01
    {
        get { return degree01ItemId != 0; }
    }

    /// <summary>
    /// 称号：下部領域に設定した称号画像
    /// </summary>
    public int degree02ItemId { get; private set; }

    /// <summary>
    /// 称号：下部領域に設定した称号画像
    /// </summary>
    public MstDegreeData degree02Data { get; private set; }

    public bool hasDegree02
    {
        get { return degree02ItemId != 0; }
    }

    /// <summary>
    /// ツキノチケットショップのショップID
    /// </summary>
    public int meltaniaTicketShopId { get; private set; }
    /// <summary>
    /// ツキノチケットショップの購入回数
    /// </summary>
    public int meltaniaTicketBoughtCount { get; private set; }

    /// <summary>
    /// ツキノパークで使用するメインユニットのID
    /// </summary>
    public int meltanialandMainUnitId { get; private set; }

    /// <summary>
    /// 本日のデイリー特訓
    /// </summary>
    public int tsuikinoLandDailySpecificId { get; private set; }

    /// <summary>
    /// 昨日のデイリー特訓
    /// </summary>
    public int tsuikinoLandDailySpecificBeforeId { get; private set; }

    /// <summary>
    /// データ更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        // 活性させる
        isActive = true;

        // userId keeps its previous value when the payload omits it, while name and comment fall
        // back to empty strings and exp falls back to 0. rank has no presence check and is read as
        // given.
        userId = appData.ContainsKey("user_id") ? (int)appData["user_id"] : userId;
        nickName = appData.ContainsKey("name") ? (string)appData["name"] : string.Empty;
        comment = appData.ContainsKey("comment") ? (string)appData["comment"] : string.Empty;
        rank = (int)appData["rank"];
        exp = appData.ContainsKey("exp") ? (int)appData["exp"] : 0;
        // The dormitory values are assigned only inside the GetData callbacks, so they change only
        // when GetData invokes them and otherwise keep their earlier values.
        appData.GetData("dormitory_rank", (val) =>
        {
            apartmentRank = (int)val;
        }
        );
        appData.GetData("dormitory_exp", (val) =>
        {
            apartmentExp = (int)val;
        }
        );
        appData.GetData("dormitory_grade", (val) =>
        {
            apartmentGrade = (int)val;
        }
        );
        // Both action-point values must be in place before the recovery time is recomputed further
        // down, because that calculation uses their difference.
        actionPt = appData.ContainsKey("ap") ? (int)appData["ap"] : 0;
        actionPtMax = appData.ContainsKey("ap_max") ? (int)appData["ap_max"] : 0;
        favoriteCardId = appData.ContainsKey("favorite_card_item_id") ? (int)appData["favorite_card_item_id"] : 0;
        costumeItemId = appData.ContainsKey("costume_item_id") ? (int)appData["costume_item_id"] : 0;
        welcomeLeftCardItemId = appData.ContainsKey("welcome_card_item_id_1") ? (int)appData["welcome_card_item_id_1"] : 0;
        welcomeRightCardItemId = appData.ContainsKey("welcome_card_item_id_2") ? (int)appData["welcome_card_item_id_2"] : 0;
        backgroundItemId = appData.ContainsKey("background_item_id") ? (int)appData["background_item_id"] : 0;
        mainUnitId = appData.ContainsKey("main_unit_id") ? (int)appData["main_unit_id"] : 0;
        // The same entry is first cast to string to skip an empty date and then cast to DateTime;
        // when it is skipped, lastLogin keeps its previous value.
        if (appData.ContainsKey("last_login") && !string.IsNullOrEmpty((string)appData["last_login"]))
        {
            lastLogin = (DateTime)appData["last_login"];
        }

        // アバター情報更新
        appData.GetData("avatar_data", (val) =>
        {
            // An existing avatar object is updated in place rather than replaced, so references
            // held elsewhere stay current; a new one is created only the first time.
            if (avatarData != null)
            {
                avatarData.UpdateData(val);
            }
            else
            {
                avatarData = new UserAvatarData(val);
            }
        }
        );

        // アクションポイントの回復間隔
        if (appData.ContainsKey("ap_recover_interval"))
        {
            // The interval is set before the recovery time below because that calculation
            // multiplies by it; without the key the interval falls back to 90 seconds.
            actPtRepairInterval = (int)appData["ap_recover_interval"];
        }
        else
        {
            actPtRepairInterval = 90;
        }

        // アクションポイントの回復時間の再計算
        if (appData.ContainsKey("ap_update_time"))
        {
            _actPtUpdatedTime = (DateTime)appData["ap_update_time"];
            // Full recovery is projected as the server update time plus one interval per missing
            // point. Example: max 100, current 80 and interval 90 give 20 × 90 = 1800 seconds
            // after ap_update_time.
            _actPtRepairDateTime = _actPtUpdatedTime.AddSeconds(actPtRepairInterval * (actionPtMax - actionPt));
        }
        else
        {
            // Without an update time the projection is left at the default DateTime, which
            // actPtRepairDateTime treats as now, so nowActionPt reports actionPtMax, or actionPt
            // if that is higher.
            _actPtRepairDateTime = (new DateTime());
        }
        // At or above the cap there is nothing to recover, so both times are pinned to now,
        // overriding the projection computed just above.
        if (actionPt >= actionPtMax)
        {
            _actPtUpdatedTime = AppDateTime.Now;
            _actPtRepairDateTime = AppDateTime.Now;
        }

        // お気に入りカード枠
        if (appData.ContainsKey("favorite_card_frame_item_id"))
        {
            degreeFrameItemId = (int)appData["favorite_card_frame_item_id"];
            // The frame id and its master data change only when the key is present; otherwise both
            // keep their earlier values.
            degreeFrameData = Cache.mst.GetDegreeFrameData(degreeFrameItemId);
        }

        // 称号
        UpdataDegreeData(appData);
    }

    public void UpdateMoneyData(AppData appData)
    {
        // preStone must be captured before amount overwrites stone; without amount_before, the
        // previous stone total becomes the before value. Example: stone 50 and a payload with
        // amount 80 but no amount_before give preStone 50 and stone 80.
        if (appData.ContainsKey("amount_before"))
        {
            preStone = (int)appData["amount_before"];
        }
        else
        {
            preStone = stone;
        }
        appData.GetData("amount", (val) =>
        {
            stone = (int)val;
        }
        );
        appData.GetData("free", (val) =>
        {
            freeStone = (int)val;
        }
        );
        appData.GetData("charge", (val) =>
        {
            chargedStone = (int)val;
        }
        );
    }

    /// <summary>
    /// 称号に関するデータ更新
    /// </summary>
    /// <param name="appData"></param>
    public void UpdataDegreeData(AppData appData)
    {
        // 称号
        if (appData.ContainsKey("title_item_id_1"))
        {
            // Each title slot is updated independently and only when its key is present, so a
            // payload carrying just title_item_id_2 leaves slot 1 unchanged.
            degree01ItemId = (int)appData["title_item_id_1"];
            degree01Data = Cache.mst.GetDegreeData(degree01ItemId);
        }
        if (appData.ContainsKey("title_item_id_2"))
        {
            degree02ItemId = (int)appData["title_item_id_2"];
            degree02Data = Cache.mst.GetDegreeData(degree02ItemId);
        }
    }

    /// <summary>
    /// ツキノチケットショップ関連のデータを更新
    /// </summary>
    /// <param name="appData"></param>
    public void UpdataMeltaniaTicketShopData(AppData appData)
    {
        // Unlike the title update, absent keys here reset the shop id and the bought count to 0.
        meltaniaTicketShopId = appData.ContainsKey("shop_item_id") ? (int)appData["shop_item_id"] : 0;
        meltaniaTicketBoughtCount = appData.ContainsKey("bought_count") ? (int)appData["bought_count"] : 0;
    }

    /// <summary>
    /// ツキノパーク関連のユニット情報を更新
    /// </summary>
    /// <param name="appData"></param>
    public void UpdateMeltaniaLandUnitData(AppData appData)
    {
        // All three park values reset to 0 when their keys are missing.
        meltanialandMainUnitId = appData.ContainsKey("park_main_unit_id") ? (int)appData["park_main_unit_id"] : 0;

        tsuikinoLandDailySpecificId = appData.ContainsKey("daily_specific_id") ? (int)appData["daily_specific_id"] : 0;
        tsuikinoLandDailySpecificBeforeId = appData.ContainsKey("daily_specific_id_before") ? (int)appData["daily_specific_id_before"] : 0;
    }

    public void UpdateMeltaniaLandMainUnitData(AppData appData)
    {
        // Reads main_unit_id, the key UpdateData stores in mainUnitId, but writes the park unit
        // field, so which field changes depends only on which method receives the payload.
        meltanialandMainUnitId = appData.ContainsKey("main_unit_id") ? (int)appData["main_unit_id"] : 0;
    }

    /// <summary>
    /// 現在のアクションポイント
    /// </summary>
    public int nowActionPt
    {
        get
        {
            //回復秒数/回復間隔
            int count = Mathf.CeilToInt((float)actPtRepairSecondsAll / actPtRepairInterval);

            // Guards against a negative remaining time; when the remaining time is 0, count is 0
            // and the full maximum is reported.
            if (count <= 0)
            {
                count = 0;
            }
            //最大値の補正
            int max = actionPtMax - count;

            // Taking the larger value keeps a stored actionPt that is above the estimate,
            // including one over the cap, instead of lowering it.
            return actionPt >= max ? actionPt : max;
        }
    }

    /// <summary>
    /// アクションポイントの回復予測時間
    /// </summary>
    public DateTime actPtRepairDateTime
    {
        get
        {
            // The default DateTime marks that no projection exists (the missing ap_update_time
            // case) and is reported as now.
            if(_actPtRepairDateTime==default(DateTime))
            {
                return AppDateTime.Now;
            }

            // Past projections are clamped to now so callers see a remaining time of zero rather
            // than a negative one.
            if(AppDateTime.Now > _actPtRepairDateTime)
            {
                return AppDateTime.Now;
            }
            
            return _actPtRepairDateTime;
        }
        set
        {
            _actPtRepairDateTime = value;
        }
    }

   /// <summary>
   /// 回復までの秒数
   /// </summary>
   public int actPtRepairSecondsAll
    {
        get
        {
            // Whole seconds from now until full recovery; the cast truncates the fractional part.
            return (int)(actPtRepairDateTime - AppDateTime.Now).TotalSeconds;
        }
    }
    
    /// <summary>
    /// 経過秒数
    /// </summary>
    public int actPtRepairSecondsOne
    {
        get
        {
            // Seconds until the next single point arrives. Example: 1000 seconds remaining with a
            // 90-second interval gives 1000 % 90 = 10; after that the remaining time is 990 and
            // nowActionPt rises by one.
            return actPtRepairSecondsAll % actPtRepairInterval;
        }
    }

    /// <summary>
    /// アプリデータ
    /// </summary>
    public override AppData appData
    {
        get
        {
            // Serializes only this subset; stones, titles, grade, comment and avatar are not
            // written back. The update time is written as a string in the server date format
            // rather than as a DateTime.
            TreeData retValue = TreeData.Map;
            retValue["user_id"] = userId;
            retValue["rank"] = rank;
            retValue["exp"] = exp;
            retValue["dormitory_rank"] = apartmentRank;
            retValue["dormitory_exp"] = apartmentExp;
            retValue["nick_name"] = nickName;
            retValue["favorite_card_item_id"] = favoriteCardId;
            retValue["welcome_card_item_id_1"] = welcomeLeftCardItemId;
            retValue["welcome_card_item_id_2"] = welcomeRightCardItemId;
            retValue["background_item_id"] = backgroundItemId;
            retValue["main_unit_id"] = mainUnitId;
            retValue["ap"] = actionPt;
            retValue["ap_max"] = actionPtMax;
            retValue["ap_update_time"] = _actPtUpdatedTime.ToString(DEFINE_APP.FORMAT_SERVER_DATE_TIME);
            retValue["ap_recover_interval"] = actPtRepairInterval;
            return retValue;
        }
    }
}
