/*
 * Exposes typed settings from the m_define master table, keyed by name, and the m_text message
 * table, grouped by group name and then number. Each setting property checks for its key before
 * reading it, so a missing row gives a fixed default instead of an exception. Most properties
 * repeat that lookup on every read. WishCountMax instead keeps its value after the first read. The
 * text table is built lazily on first access, and GetText fills a stored message's placeholders
 * with the caller's arguments.
 */
using System.Collections.Generic;
using static AppDefine;

/// <summary>
/// マスタデータパック.
/// </summary>
public partial class MasterDataPack
{
    /// <summary>
    /// 定義データ
    /// </summary>
    public IDictionary<string, MstDefineData> defineData
    {
        // Passes the backing field by reference to GetMasterData, along with the table name and
        // key column, so the helper can set that field.
        get { return GetMasterData(ref _defineData, "m_define", "name"); }
    }

    /// <summary>
    /// 時間の区切り時間
    /// </summary>
    public int TimeRage
    {
        get
        {
            // Returns 0 when the time_range row is absent. The time-of-day properties below use
            // the same check-then-read pattern with 0 as the fallback.
            return defineData.ContainsKey("time_range") ? defineData["time_range"].Int : 0;
        }
    }

    /// <summary>
    /// 経過時間の判定時刻
    /// </summary>
    public int UpdateElapsedTime
    {
        get
        {
            return defineData.ContainsKey("update_elapsed_time") ? defineData["update_elapsed_time"].Int : 0;
        }
    }

    /// <summary>
    /// 朝の開始時間
    /// </summary>
    public int MorningMin
    {
        get
        {
            return defineData.ContainsKey("morning_min") ? defineData["morning_min"].Int : 0;
        }
    }

    /// <summary>
    /// 朝の終了時間
    /// </summary>
    public int MorningMax
    {
        get
        {
            return defineData.ContainsKey("morning_max") ? defineData["morning_max"].Int : 0;
        }
    }

    /// <summary>
    /// 夕方の開始時間
    /// </summary>
    public int EveningMin
    {
        get
        {
            return defineData.ContainsKey("evening_min") ? defineData["evening_min"].Int : 0;
        }
    }

    /// <summary>
    /// 夕方の終了時間
    /// </summary>
    public int EveningMax
    {
        get
        {
            return defineData.ContainsKey("evening_max") ? defineData["evening_max"].Int : 0;
        }
    }

    /// <summary>
    /// 夜の開始時間
    /// </summary>
    public int NightMin
    {
        get
        {
            return defineData.ContainsKey("night_min") ? defineData["night_min"].Int : 0;
        }
    }

    /// <summary>
    /// 夜の終了時間
    /// </summary>
    public int NightMax
    {
        get
        {
            return defineData.ContainsKey("night_max") ? defineData["night_max"].Int : 0;
        }
    }

    private int _WishCountMax = -1;

    /// <summary>
    /// 使用する願いの数、上限値。これを超える数チケットを所持していても、
    /// ガシャ入力画面（ガシャのみ）ではこの値以上の指定はできない。
    /// </summary>
    public int WishCountMax
    {
        get
        {
            // The field starts at -1 to mark "not yet read". After the first read, the stored
            // value (including a 0 fallback) is returned without touching defineData again. A
            // negative stored value never passes this test, so it is re-read on every call.
            if (_WishCountMax < 0)
            {
                _WishCountMax = defineData.ContainsKey("wish_count_max") ? defineData["wish_count_max"].Int : 0;
            }

            return _WishCountMax;
        }
    }

    /// <summary>
    /// キャラモデルタップによる親密度上昇のタップ数
    /// </summary>
    public int IntimacyUpTapCount
    {
        get
        {
            return defineData.ContainsKey("intimacy_up_tap_count") ? defineData["intimacy_up_tap_count"].Int : 0;
        }
    }

    /// <summary>
    /// ライブ演出のSE量.
    /// </summary>
    public int liveSeCount
    {
        get
        {
            // Unlike the other counters, this falls back to 4 when live_se_count is missing.
            return defineData.ContainsKey("live_se_count") ? defineData["live_se_count"].Int : 4;
        }
    }

    /// <summary>
    /// イベント獲得アイテムのランク別倍率を取得.
    /// </summary>
    /// <param name="eventType">Event type.</param>
    /// <param name="rank">Rank.</param>
    public string GetLiveEventItemGradeMultiple(EVENT_TYPE eventType, AppDefine.LIVE_RANK rank)
    {
        // Only the two event types below choose a define row; any other type keeps this initial
        // name.
        string defineName = string.Empty;

        if (eventType == EVENT_TYPE.LIVE_ITEM_EVENT)
        {
            defineName = "mul_macaron_by_grade";
        }
        else if (eventType == EVENT_TYPE.BOX_EVENT)
        {
            defineName = "mul_gacha_item_by_grade";
        }

        if (defineData.ContainsKey(defineName))
        {
            string str = defineData[defineName].value;
            // The row value is a comma-separated list of multipliers, one per rank step, returned
            // as text without parsing.
            string[] strs = str.Split(',');

            // Shifts the rank's numeric value down by 2 and clamps it into the list bounds. With
            // value "1,1.5,2", a rank whose numeric value is 3 gives index 1 and returns "1.5".
            // Value 1 clamps to index 0 ("1"), and value 9 clamps to index 2 ("2").
            int idx = (int) rank - 2;

            if (idx < 0)
            {
                idx = 0;
            }
            else if (idx >= strs.Length)
            {
                idx = strs.Length - 1;
            }

            return strs[idx];
        }
        else
        {
            // A missing row is logged, and the string "1" is returned instead of a list entry.
            AppDebug.LogError("ランク倍率が参照できませんでした。", "Develop");
            return "1";
        }
    }

    /// <summary>
    /// さいころすごろくのAP
    /// </summary>
    public int diceAp
    {
        get
        {
            // Falls back to 1 rather than 0 when dice_ap is missing.
            return defineData.ContainsKey("dice_ap") ? defineData["dice_ap"].Int : 1;
        }
    }


    /// <summary>
    /// 最大画像投稿数
    /// </summary>
    public int maxChatImage
    {
        get { return defineData.ContainsKey("chat_image_max") ? defineData["chat_image_max"].Int : 0; }
    }

    /// <summary>
    /// パワードリンク使用可能か
    /// </summary>
    public bool isBoostableAp
    {
        get
        {
            // A missing row reads as empty. Any value of zero or one character, such as "0", means
            // unavailable; anything two characters or longer enables the feature.
            var value = defineData.ContainsKey("times_ap") ? defineData["times_ap"].value : string.Empty;

            // 0の場合は利用不可
            if (string.IsNullOrEmpty(value) || value.Length == 1)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// スターブースト使用可能か
    /// </summary>
    public bool isBoostableMacaron
    {
        get
        {
            // Same rule as isBoostableAp, applied to the times_macaron row.
            var value = defineData.ContainsKey("times_macaron") ? defineData["times_macaron"].value : string.Empty;

            // 0の場合は利用不可
            if (string.IsNullOrEmpty(value) || value.Length == 1)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// ガシャ確率%表記の計算で使用する値
    /// </summary>
    public float GashaProbDevide
    {
        get
        {
            // Returns 1000 only when probability_change is exactly 1; a missing row or any other
            // value gives 100.
            if (defineData.ContainsKey("probability_change") && defineData["probability_change"].Int == 1)
            {
                return 1000f;
            }
            else
            {
                return 100f;
            }
        }
    }

    /// <summary>
    /// 特定商取引法確認画面が使用されているか
    /// </summary>
    public bool isWebViewReguration
    {
        get
        {
            // Any value of 1 or more enables the screen; a missing row or 0 disables it.
            if (
                defineData.ContainsKey("webview_reguration") &&
                defineData["webview_reguration"].Int >= 1
            )
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// カレンダー一覧での表示期間延長
    /// </summary>
    public double charamideDisplayAddDate
    {
        get
        {
            // The integer day count is returned as a double. A missing row or a value below 1
            // falls back to 3 days.
            if (
                defineData.ContainsKey("display_term_days") &&
                defineData["display_term_days"].Int >= 1
            )
            {
                return defineData["display_term_days"].Int;
            }

            return 3;
        }
    }

    /// <summary>
    /// ツキノデートで配布できるプレイチケット最大枚数
    /// </summary>
    public int parkPlayTicketDistributeMaxNum
    {
        get
        {
            return defineData.ContainsKey("park_play_ticket_distribute_max_num") ? defineData["park_play_ticket_distribute_max_num"].Int : 3;
        }
    }

    /// <summary>
    /// テキストデータ
    /// </summary>
    public IDictionary<string, IDictionary<int, MstTextData>> textData
    {
        get
        {
            // Built on first access, grouping rows by group_name and then by no. If m_text has no
            // rows, the field stays null, so the build is retried on the next access and callers
            // must handle null.
            if (_textData == null)
            {
                var appData = GetListAll("m_text", true);

                if (0 < appData.Count)
                {
                    _textData = new Dictionary<string, IDictionary<int, MstTextData>>();

                    foreach (AppData value in appData)
                    {
                        MstTextData typeData = new MstTextData(value);

                        if (!_textData.ContainsKey(typeData.group_name))
                        {
                            _textData.Add(typeData.group_name, new Dictionary<int, MstTextData>());
                        }

                        // A repeated group/number pair keeps the first row read and ignores later
                        // ones.
                        if (!_textData[typeData.group_name].ContainsKey(typeData.no))
                        {
                            _textData[typeData.group_name].Add(typeData.no, typeData);
                        }
                    }
                }
            }

            return _textData;
        }
    }

    /// <summary>
    /// テキスト取得
    /// </summary>
    /// <returns>テキスト.</returns>
    /// <param name="name">グループネーム</param>
    /// <param name="no">テキストNO</param>
    /// <param name="args">置き換えで使用する引数（名前や場所など）</param>
    public string GetText(string name, int no, params object[] args)
    {
        string message = string.Empty;
        // Returns an empty string when the text table could not be built.
        if (textData == null)
        {
            return message;
        }

        // An unknown group or number leaves message empty, and formatting an empty string yields
        // an empty result.
        if (textData.ContainsKey(name) && textData[name].ContainsKey(no))
        {
            message = textData[name][no].message;
        }

        try
        {
            // Replaces placeholders such as {0} with args in order. A message with more
            // placeholders than arguments, or a malformed brace, throws FormatException.
            message = string.Format(message, args);
        }

        catch (System.Exception e)
        {
            // On a format error the exception is logged and the unformatted message text is
            // returned, because the assignment above never completed.
            AppDebug.LogException(e, "Develop");
        }

        return message;
    }
}
