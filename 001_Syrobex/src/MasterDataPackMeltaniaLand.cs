/*
 * Serves the park attraction master tables and combines them to work out a card's special bonus at
 * an attraction. Grouped tables are built once, on first access, into nested dictionaries from
 * GetListAll rows; simple tables go through GetMasterData. GetParkTotalSpecificNum drives the main
 * path. It takes the specials active for a day from GetParkActiveSpecificData and matches the card
 * by character or by card group. It then sums score percentages for the attraction and adds a
 * luck-based boost from GetParkSpecificEffectBoost. Side stories are looked up by attraction,
 * story type and an unordered character pair.
 */
using System.Collections.Generic;
using static AppDefine;

/// <summary>
/// マスタデータパック.
/// </summary>
public partial class MasterDataPack
{
    /// <summary>
    /// ツキノパークの施設情報
    /// </summary>
    public IDictionary<int, MstParkAttractionData> parkAttractionData
    {
        get { return GetMasterData(ref _parkAttractionData, "m_park_atraction", "park_atraction_id"); }
    }

    /// <summary>
    /// ツキノランドが開示できる状態か判定する
    /// </summary>
    /// <returns></returns>
    public bool CanOpenMeltaniaLand()
    {
        //施設データを取得(CDが入っているか)
        if (parkAttractionData != null && parkAttractionData.Count > 0)
        {
            //開示状態を判定していい施設がある場合にTrue
            foreach (var item in parkAttractionData)
            {
                // Returns true as soon as any attraction's releaseFrom is in the past; an empty or
                // null table gives false.
                if (AppDateTime.IsPast(item.Value.releaseFrom) == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// ツキノデート施設毎のスペシャルデータ
    /// </summary>
    public IDictionary<int, MstParkSpecificData> parkSpecificData
    {
        get { return GetMasterData(ref _parkSpecificData, "m_park_specific", "park_specific_id"); }
    }

    /// <summary>
    /// ツキノデート日付別スペシャルデータ取得
    /// </summary>
    /// <returns>ツキノデート日付別スペシャルデータリスト</returns>
    /// <param name="dailySpecificId">ツキノデート日付別スペシャルID</param>
    public List<MstParkSpecificData> GetParkActiveSpecificData(int dailySpecificId)
    {
        List<MstParkSpecificData> dailyData = new List<MstParkSpecificData>();
        // Card-type specials are included whenever isTerm is set, regardless of the day. Every
        // other type is included only when its key equals dailySpecificId. Result order follows
        // dictionary enumeration.
        foreach (var item in parkSpecificData)
        {
            if (item.Value.type == MstParkSpecificData.PARK_SPECIFIC_TYPE.CARD)
            {
                if (item.Value.isTerm == true)
                {
                    dailyData.Add(item.Value);
                }
            }
            else
            {
                if (item.Key == dailySpecificId)
                {
                    dailyData.Add(item.Value);
                }
            }
        }

        return dailyData;
    }

    /// <summary>
    /// 施設のツキノデート日付別スペシャル効果グループデータ
    /// </summary>
    public IDictionary<int, IDictionary<int, MstParkSpecificEffectGroupData>> parkSpecificEffectGroupData
    {
        get
        {
            // Built once, grouping rows by effectGroupId and then keying them by parkAttractionId.
            if (_parkSpecificEffectGroupData == null)
            {
                _parkSpecificEffectGroupData = new Dictionary<int, IDictionary<int, MstParkSpecificEffectGroupData>>();

                var appData = GetListAll("m_park_specific_effect_group", true);

                // マスタから取得
                foreach (AppData value in appData.getArray)
                {
                    MstParkSpecificEffectGroupData data =
                        new MstParkSpecificEffectGroupData(value);

                    if (!_parkSpecificEffectGroupData.ContainsKey(data.effectGroupId))
                    {
                        _parkSpecificEffectGroupData.Add(data.effectGroupId, new Dictionary<int, MstParkSpecificEffectGroupData>());
                    }
                    // Dictionary.Add throws ArgumentException if two rows share both effectGroupId
                    // and parkAttractionId.
                    _parkSpecificEffectGroupData[data.effectGroupId].Add(data.parkAttractionId, data);
                }
            }

            return _parkSpecificEffectGroupData;
        }
    }

    /// <summary>
    /// 施設のツキノデート日付別スペシャル判定グループデータ
    /// </summary>
    public IDictionary<int, List<MstParkSpecificCharaGroupData>> parkSpecificCharaGroupData
    {
        get
        {
            if (_parkSpecificCharaGroupData == null)
            {
                _parkSpecificCharaGroupData = new Dictionary<int, List<MstParkSpecificCharaGroupData>>();

                var appData = GetListAll("m_park_specific_chara_group", true);

                // マスタから取得
                foreach (AppData value in appData.getArray)
                {
                    MstParkSpecificCharaGroupData data =
                        new MstParkSpecificCharaGroupData(value);

                    if (!_parkSpecificCharaGroupData.ContainsKey(data.charaGroupId))
                    {
                        _parkSpecificCharaGroupData.Add(data.charaGroupId, new List<MstParkSpecificCharaGroupData>());
                    }
                    // Lists keep every row, so duplicate rows within a character group are all
                    // retained.
                    _parkSpecificCharaGroupData[data.charaGroupId].Add(data);
                }
            }

            return _parkSpecificCharaGroupData;
        }
    }

    /// <summary>
    /// 施設のツキノデート日付別スペシャル判定グループデータ
    /// </summary>
    public IDictionary<int, IDictionary<int, List<MstParkSpecificCardGroupData>>> parkSpecificCardGroupData
    {
        get
        {
            if (_parkSpecificCardGroupData == null)
            {
                // Nested by cardGroupId, then cardItemId. Each list holds every row for that card,
                // and those rows can differ in cardExtraRarity.
                _parkSpecificCardGroupData = new Dictionary<int, IDictionary<int, List<MstParkSpecificCardGroupData>>>();

                var appData = GetListAll("m_park_specific_card_group", true);

                // マスタから取得
                foreach (AppData value in appData.getArray)
                {
                    MstParkSpecificCardGroupData data =
                        new MstParkSpecificCardGroupData(value);

                    if (!_parkSpecificCardGroupData.ContainsKey(data.cardGroupId))
                    {
                        _parkSpecificCardGroupData.Add(data.cardGroupId, new Dictionary<int, List<MstParkSpecificCardGroupData>>());
                    }

                    if (!_parkSpecificCardGroupData[data.cardGroupId].ContainsKey(data.cardItemId))
                    {
                        _parkSpecificCardGroupData[data.cardGroupId].Add(data.cardItemId, new List<MstParkSpecificCardGroupData>());
                    }

                    _parkSpecificCardGroupData[data.cardGroupId][data.cardItemId].Add(data);
                }
            }

            return _parkSpecificCardGroupData;
        }
    }

    /// <summary>
    /// スペシャル中にこのカードがスペシャルの判定に入るか
    /// </summary>
    /// <param name="specificData">スペシャルデータ</param>
    /// <param name="cardItemId">カードID</param>
    /// <param name="extraRarity">アビリティカードの時の星付け</param>
    /// <returns>スペシャルの判定に入る時、スペシャルデータを返す</returns>
    public MstParkSpecificData CheckParkSpecificCardGroupData(MstParkSpecificData specificData, int cardItemId, int extraRarity = 0)
    {
        // Indexing by targetGroupId throws KeyNotFoundException when that group has no rows, so
        // the group must exist in m_park_specific_card_group. A card with rows of rarity 0 and 2,
        // checked with the default extraRarity 0, returns specificData; checked with 1, it returns
        // null.
        if (parkSpecificCardGroupData[specificData.targetGroupId].ContainsKey(cardItemId) == true)
        {
            foreach (var cardGroupData in parkSpecificCardGroupData[specificData.targetGroupId][cardItemId])
            {
                // Every row for the card is checked; a mismatched rarity moves on to the next row.
                if (cardGroupData.cardExtraRarity == extraRarity)
                {
                    return specificData;
                }
                else
                {
                    continue;
                }
            }

            return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 施設毎の運レベル別Bonus効果データ
    /// </summary>
    public IDictionary<int, IDictionary<int, MstParkSpecificEffectBoostData>> parkSpecificEffectBoostData
    {
        get
        {
            if (_parkSpecificEffectBoostData == null)
            {
                _parkSpecificEffectBoostData = new Dictionary<int, IDictionary<int, MstParkSpecificEffectBoostData>>();

                var appData = GetListAll("m_park_specific_effect_boost", true);

                // マスタから取得
                foreach (AppData value in appData.getArray)
                {
                    MstParkSpecificEffectBoostData data =
                        new MstParkSpecificEffectBoostData(value);

                    if (!_parkSpecificEffectBoostData.ContainsKey(data.attractionType))
                    {
                        _parkSpecificEffectBoostData.Add(data.attractionType, new Dictionary<int, MstParkSpecificEffectBoostData>());
                    }
                    // Keyed by attractionType, then by luck threshold; a repeated threshold within
                    // one type throws on Add.
                    _parkSpecificEffectBoostData[data.attractionType].Add(data.luck, data);
                }
            }

            return _parkSpecificEffectBoostData;
        }
    }

    /// <summary>
    /// 施設毎の運レベルBonus効果データ取得
    /// </summary>
    /// <param name="attractionId">施設ID</param>
    /// <param name="luck">カードの運</param>
    /// <returns>カードの運で参照出来る値のBonus効果データ</returns>
    public MstParkSpecificEffectBoostData GetParkSpecificEffectBoost(int attractionId, int luck)
    {
        MstParkSpecificEffectBoostData resultBoostData = null;
        // parkAttractionData[attractionId] throws when the attraction is unknown. An attraction
        // type with no boost rows yields null.
        var attractionData = GetParkSpecificEffectBoostDic(parkAttractionData[attractionId].attractionType);

        if (attractionData != null)
        {
            //指定した運で、ボーナスの値範囲の一番近い値を取る
            int target = 0;
            foreach (var item in attractionData)
            {
                // Keeps the largest threshold not above luck. With thresholds 10, 30 and 50, luck
                // 35 returns the row for 30. Luck 5 leaves target at 0 and returns null. Because 0
                // also means "none found", a row keyed 0 or below is never returned.
                if (luck >= item.Key)
                {
                    if (target < item.Key)
                    {
                        target = item.Key;
                    }
                }
            }
            resultBoostData = target != 0 ? attractionData[target] : null;
        }

        return resultBoostData;
    }

    /// <summary>
    /// 施設毎の運レベルBonus効果データ辞書を取得
    /// </summary>
    /// <param name="attractionType">施設タイプ</param>
    /// <returns>運レベルBonus効果データ辞書</returns>
    public IDictionary<int, MstParkSpecificEffectBoostData> GetParkSpecificEffectBoostDic(int attractionType)
    {
        if (parkSpecificEffectBoostData.ContainsKey(attractionType))
        {
            var data = parkSpecificEffectBoostData[attractionType];
            return data;
        }

        return null;
    }

    /// <summary>
    /// 施設ツキノデート日付別スペシャル総数取得
    /// </summary>
    /// <param name="userCardData">ユーザカードデータ</param>
    /// <param name="dailySpecificId">ツキノデート日付別スペシャルID</param>
    /// <returns>施設ツキノデート日付別スペシャルデータ</returns>
    /// <param name="attractionId">施設ID</param>
    public MeltaniaLandUnitCardSpecificData GetParkTotalSpecificNum(UserCardData userCardData, int dailySpecificId, int attractionId)
    {
        List<MstParkSpecificData> specificDataList = new List<MstParkSpecificData>();
        MeltaniaLandUnitCardSpecificData specificData = new MeltaniaLandUnitCardSpecificData();
        MstParkSpecificData checkSpecificData = null;

        //スペシャル情報が回っているか確認
        var parkActiveSpecificData = GetParkActiveSpecificData(dailySpecificId);

        foreach (var item in parkActiveSpecificData)
        {
            //特定日なら、キャラIDの方で確認
            if (item.charaGroupData != null)
            {
                // Reset for each special so that a match from a previous special does not carry
                // over.
                checkSpecificData = null;
                foreach (var data in item.charaGroupData)
                {
                    // Matches when any row in the character group has the card's character id.
                    if (data.charaId == userCardData.mstCard.charactorId)
                    {
                        checkSpecificData = item;
                        break;
                    }
                }
            }
            //カードIDで判定
            else
            {
                // Goes through the shared Cache.mst instance and compares the card id together
                // with its extraRarity.
                checkSpecificData = Cache.mst.CheckParkSpecificCardGroupData(item, userCardData.cardId, userCardData.extraRarity);
            }

            //スペシャルデータがあれば入れる
            if (checkSpecificData != null)
            {
                specificDataList.Add(checkSpecificData);
            }
        }

        if (specificDataList == null || specificDataList.Count <= 0)
        {
            // Returns null, not an empty result, when no active special applies to the card.
            return null;
        }

        //返す値へ入れる
        int scorePercent = 0;
        foreach (var item in specificDataList)
        {
            // Indexing by effectGroupId assumes the group exists. Only groups with a row for this
            // attraction add to the total; two matched specials worth 10 and 15 here give
            // scorePercent 25.
            if (Cache.mst.parkSpecificEffectGroupData[item.effectGroupId].ContainsKey(attractionId) == true)
            {
                scorePercent += Cache.mst.parkSpecificEffectGroupData[item.effectGroupId][attractionId].scorePercent;
            }
        }

        MstParkSpecificEffectBoostData boostPercent = GetParkSpecificEffectBoost(attractionId, userCardData.luckParam);
        // No boost row for the card's luck counts as 0. The first matched special supplies the
        // name passed to SetData.
        int boostValue = boostPercent != null ? boostPercent.addScorePercent : 0;

        //確率データを返す
        specificData.SetData(attractionId, specificDataList[0].name, scorePercent, boostValue);

        return specificData;
    }

    /// <summary>
    /// ツキノデート日付別サイドストーリーデータ
    /// </summary>
    public IDictionary<int, IDictionary<MstParkSideStoryData.STORY_TYPE, List<MstParkSideStoryData>>> parkSideStoryData
    {
        get
        {
            if (_parkSideStoryData == null)
            {
                _parkSideStoryData = new Dictionary<int, IDictionary<MstParkSideStoryData.STORY_TYPE, List<MstParkSideStoryData>>>();

                var appData = GetListAll("m_park_side_story", true);

                // マスタから取得
                foreach (AppData value in appData.getArray)
                {
                    MstParkSideStoryData data =
                        new MstParkSideStoryData(value);

                    // Grouped by attraction, then by story type; each list keeps rows in master
                    // order.
                    if (!_parkSideStoryData.ContainsKey(data.parkAtractionId))
                    {
                        _parkSideStoryData.Add(data.parkAtractionId, new Dictionary<MstParkSideStoryData.STORY_TYPE, List<MstParkSideStoryData>>());
                    }
                    var parkStory = _parkSideStoryData[data.parkAtractionId];
                    if (!parkStory.ContainsKey(data.storyType))
                    {
                        parkStory.Add(data.storyType, new List<MstParkSideStoryData>());
                    }

                    List<MstParkSideStoryData> sideStoryList = parkStory[data.storyType];
                    sideStoryList.Add(data);
                }
            }

            return _parkSideStoryData;
        }
    }
    /// <summary>
    /// ツキノデート日付別サイドストーリーデータ取得
    /// </summary>
    /// <returns>ツキノデート日付別サイドストーリーデータ</returns>
    public MstParkSideStoryData GetParkSideStoryData(int atractionId, MstParkSideStoryData.STORY_TYPE storyType, int charaId1, int charaId2)
    {

        if (!parkSideStoryData.ContainsKey(atractionId))
        {
            // A missing attraction or story type returns null rather than throwing.
            return null;
        }

        var parkStory = parkSideStoryData[atractionId];
        if (!parkStory.ContainsKey(storyType))
        {
            return null;
        }

        List<MstParkSideStoryData> parkSideStory = parkStory[storyType];

        foreach (var item in parkSideStory)
        {
            // The character pair is unordered: asking for (3, 7) also matches a row stored as (7,
            // 3). The first matching row in master order wins.
            if ((item.charaId_1 == charaId1 && item.charaId_2 == charaId2) || (item.charaId_1 == charaId2 && item.charaId_2 == charaId1))
            {
                return item;
            }
        }

        return null;
    }
}
