/*
 * Represents one card formation: its id, its name and the card placed at each position, read from
 * a server payload by UpdateData. Positions are kept as position data and resolved to the user's
 * cards through Cache.user on every read, so the color totals, the two center slots and the
 * friendship voice data follow the current card cache. The center slots also decide which
 * character speaks at the start and end of a live, with GetLeaderRandom choosing between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserUnitData : BaseUserData
{
    /// <summary>
    /// 保存データのキー
    /// </summary>
    public static class KEY {
        /// <summary>
        /// Equals the key that UpdateData and appData use for the unit id.
        /// </summary>
        public const string UNIT_ID = "unit_id";
    }

    /// <summary>
    /// 編成済みのカードの座標番号とデータ
    /// </summary>
    public IDictionary<int, UserUnitPositionData> positionData;

    /// <summary>
    /// センタースキルの情報
    /// </summary>
    public Dictionary<int, MstSkillData> centerSkillData;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public UserUnitData()
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public UserUnitData(AppData appData)
    {
        UpdateData(appData);
    }

    /// <summary>
    /// キス度チェックのために持たせておくデータ
    /// </summary>
    public MstVoiceFriendshipData friendshipData
    {
        get
        {
            // Reads the characters of both center slots, so both centers need a card for this
            // lookup.
            return Cache.user.GetPartnerVoiceData(leftCenterUnitData.mstCard.charaData.charaId, rightCenterUnitData.mstCard.charaData.charaId);
        }
    }

    /// <summary>
    /// ユニットID
    /// </summary>
    public int unitId { get; private set; }

    /// <summary>
    /// ユニット名
    /// </summary>
    public string unitName { get; private set; }

    public int redParam
    {
        get
        {
            // Sums the red parameter over the cards that unitCardData resolves, and that
            // dictionary is rebuilt on each access. Example: two placed cards with red 120 and 80
            // give 200; the blue and yellow totals below work the same way.
            int sum = 0;
            foreach(var card in unitCardData.Values  )
            {
                if( card == null)
                {
                    // カードが入ってない箇所は飛ばす
                    continue;  // foreachだからok
                }
                sum += card.redParam;
            }

            return sum;
        }
    }

    public int blueParam
    {
        get
        {
            int sum = 0;
            foreach(var card in unitCardData.Values  )
            {
                if( card == null)
                {
                    // カードが入ってない箇所は飛ばす
                    continue;  // foreachだからok
                }
                sum += card.blueParam;
            }
            return sum;
        }
    }
    public int yellowParam
    {
        get
                {
                    int sum = 0;
                    foreach(var card in unitCardData.Values  )
                    {
                        if( card == null)
                        {
                            // カードが入ってない箇所は飛ばす
                            continue;  // foreachだからok
                        }
                        sum += card.yellowParam;
                    }
                    return sum;
                }
    }

    /// <summary>
    /// メインのユニットかどうか
    /// </summary>
    public bool isMain
    {
        get
        {
            // A unit counts as main if it is either the live main unit or the park main unit.
            if (Cache.user.param.mainUnitId == unitId || Cache.user.param.meltanialandMainUnitId == unitId)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 座標とUserCardDataのリスト
    /// </summary>
    public IDictionary<int, UserCardData> unitCardData
    {
        get
        {
            if (positionData == null)
            {
                return null;
            }
            // A new dictionary keyed by position number is built on every read; positions whose
            // card id does not resolve to a user card are left out, and a null positionData gives
            // null.
            Dictionary<int, UserCardData> returnCardData = new Dictionary<int, UserCardData>();
            foreach (KeyValuePair<int, UserUnitPositionData> position in positionData)
            {
                UserCardData userCard = Cache.user.GetUserCard(position.Value.cardId);
                if (userCard != null)
                {
                    returnCardData.Add(position.Value.positionNo, userCard);
                }
            }
            return returnCardData;
        }
    }

    /// <summary>
    /// 左センターカードのポジションデータ
    /// </summary>
    public UserUnitPositionData leftCenterUnitData
    {
        get
        {
            if (positionData == null)
            {
                return null;
            }
            else
            {
                // A center slot whose card id is 0 is treated as empty and yields null.
                if (positionData[AppDefine.UNIT_CENTER_LEFT].cardId != 0)
                {
                    return positionData[AppDefine.UNIT_CENTER_LEFT];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 右センターカードのポジションデータ
    /// </summary>
    public UserUnitPositionData rightCenterUnitData
    {
        get
        {
            if (positionData == null)
            {
                return null;
            }
            else
            {
                if (positionData[AppDefine.UNIT_CENTER_RIGHT].cardId != 0)
                {
                    return positionData[AppDefine.UNIT_CENTER_RIGHT];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// センターが両方とも設定されてるかどうか
    /// </summary>
    public bool isCenterSeted
    {
        get
        {
            return (leftCenterUnitData != null && rightCenterUnitData != null);
        }
    }

    /// <summary>
    /// ランダムにリーダーを返す(両センターの片方を返す
    /// </summary>
    /// <returns>左右センターのランダム同時</returns>
    private UserUnitPositionData GetLeaderRandom()
    {
        // Range(0, 100) yields 0 to 99, so 50 values select the left center and 50 select the
        // right.
        bool swapFlg = (UnityEngine.Random.Range(0, 100) >= 50) ? true : false;

        if (swapFlg)
        {
            return leftCenterUnitData;
        }

        return rightCenterUnitData;
    }

    /// <summary>
    /// ライブ開始時のボイスを再生する
    /// </summary>
    public void PlayLiveStartVoice()
    {
        // チュートリアルを考慮してフルーツ四次を話者とする
        MstCardData talkCard = GetLeaderRandom().userCard.mstCard;
        // In the tutorial the right center's card replaces the random pick, which has already been
        // made above.
        if (TutorialManager.isTutorial)
        {
            talkCard = rightCenterUnitData.mstCard;
        }
        if (talkCard != null)
        {
            // Chooses one voice of the live-start type for the speaker's character and costume,
            // downloads it, and plays it from the completion callback; if no voice is found,
            // nothing plays.
            MstVoiceData voice = SystemUtility.GetRandomValueFromArray(Cache.mst.GetVoiceListByType(talkCard.charactorId, (int)AppDefine.VOICE_TYPE.LIVE_START, talkCard.costumeId));

            if (voice != null)
            {
                VoiceUtility.DownloadVoiceData(talkCard.charactorId, voice, delegate ()
                {
                    AppAudioManager.PlayVoice(talkCard.charaData, voice);
                },
                true
                );
            }
        }
    }

    /// <summary>
    /// ライブ終了時のボイスを返す
    /// </summary>
    /// <param name="liveRank"></param>
    public void PlayLiveResultVoice(AppDefine.LIVE_RANK liveRank)
    {
        // ライブランクに応じてランダムでボイスを再生する
        int voiceType = 0;
        // S, SS and SSS share one voice type; ranks that are not listed leave voiceType at 0.
        switch (liveRank)
        {
            case AppDefine.LIVE_RANK.S:
            case AppDefine.LIVE_RANK.SS:
            case AppDefine.LIVE_RANK.SSS:
                voiceType = (int)AppDefine.VOICE_TYPE.LIVE_RESULT_S;
                break;

            case AppDefine.LIVE_RANK.A:
                voiceType = (int)AppDefine.VOICE_TYPE.LIVE_RESULT_A;
                break;

            case AppDefine.LIVE_RANK.B:
                voiceType = (int)AppDefine.VOICE_TYPE.LIVE_RESULT_B;
                break;

            case AppDefine.LIVE_RANK.C:
                voiceType = (int)AppDefine.VOICE_TYPE.LIVE_RESULT_C;
                break;
        }

        // チュートリアルを考慮してフルーツ四次を話者とする
        MstCharaData talkChara = GetLeaderRandom().userCard.mstCard.charaData;
        if (TutorialManager.isTutorial)
        {
            talkChara = rightCenterUnitData.mstCard.charaData;
        }

        if (talkChara != null)
        {
            // One voice from the type list is passed to the download; the callback then asks
            // AppAudioManager for a random voice of the same type for this character.
            MstVoiceData voice = SystemUtility.GetRandomValueFromArray(Cache.mst.GetVoiceListByTypeAll(talkChara.charaId, voiceType));
            VoiceUtility.DownloadVoiceData(talkChara.charaId, voice, delegate ()
                {
                    AppAudioManager.PlayRandomVoiceByType(talkChara, voiceType);
                },
                true
            );
        }
    }

    /// <summary>
    /// データ更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        unitId = (int)appData["unit_id"];
        unitName = (string)appData["unit_name"];

        if (string.IsNullOrEmpty(unitName))
        {
            // Default name numbering; park units are numbered from their offset above
            // UNIT_ID_MELTANIALAND_BASE.
            int name = (unitId < AppDefine.UNIT_ID_MELTANIALAND_BASE) ? unitId : (unitId - AppDefine.UNIT_ID_MELTANIALAND_BASE);
            // Example: an empty name on unit 3 becomes ユニット3, and a park unit at the base id plus
            // 2 becomes ユニット2.
            unitName = string.Format("ユニット{0}", name);
        }

        // positionData is rebuilt from scratch on each update, so removed positions disappear. A
        // missing position array leaves it empty, and Dictionary.Add throws on a repeated position
        // number.
        positionData = new Dictionary<int, UserUnitPositionData>();
        if (appData.ContainsKey("position"))
        {
            foreach (var elem in appData["position"].getArray)
            {
                UserUnitPositionData unit = new UserUnitPositionData(this.unitId, (elem as AppData));
                positionData.Add(unit.positionNo, unit);
            }
        }
    }

    /// <summary>
    /// アプリデータを返す
    /// </summary>
    public override AppData appData
    {
        get
        {
            // Only the id and the name are written; card positions are not serialized.
            TreeData retValue = TreeData.Map;
            retValue["unit_id"] = unitId;
            retValue["unit_name"] = unitName;
            return retValue;
        }
    }
}
