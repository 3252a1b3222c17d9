/*
 * Keeps the state of an interrupted play session in a key-value tree, which is loaded from and
 * saved to the user store under a key that each subclass supplies, so that a game or its result
 * can be resumed. Typed properties read and write fields of that tree through the protected Get
 * and Set helpers. Those helpers return 0, an empty string or null for keys that have not been
 * written yet. Besides Reset, only the breakState and resultSendParam setters and
 * SaveResultApiData call Save; the other setters change the tree in memory only, so a later Save
 * is needed to persist them.
 */
using System.Collections.Generic;

public abstract class BreakDataBase
{
    protected TreeData treeData;

    protected abstract string saveKey { get; }

    public BreakDataBase()
    {
        // saveKey is read here, inside the base constructor, before any subclass constructor body
        // has run, so its value must not depend on fields that the subclass constructor sets.
        treeData = AppKvsManager.user.GetBreakData(saveKey);
        // When the store has nothing under this key, the object starts from TreeData.Map rather
        // than keeping null.
        if (treeData == null)
        {
            treeData = TreeData.Map;
        }
    }

    public bool hasBreakData
    {
        get
        {
            return treeData != null;
        }
    }

    public void Save()
    {
        AppKvsManager.user.SaveBreakData(saveKey, treeData);
    }

    public void Reset()
    {
        // Reset writes the replacement tree at once, so the stored break data is overwritten as
        // well as the copy in memory.
        treeData = TreeData.Map;
        Save();
    }

    public enum BREAK_STATE
    {
        NONE,
        /// <summary>開始 API が済み、ゲーム中</summary>
        START_API_END,
        /// <summary>ゲームが終わり、結果を送る前</summary>
        GAME_END,
        RESULT_API_START,
        RESULT_API_END,
    }

    public BREAK_STATE breakState
    {
        // The state is stored as its enum ordinal, so a missing key reads as 0, which is NONE;
        // reordering the members would change how saved states are read back.
        get { return (BREAK_STATE)GetInt("break_state"); }
        // Setting the state saves the whole tree, which also persists values set earlier through
        // the setters that do not save.
        set { SetValue("break_state", (int)value); Save(); }
    }

    public int userUnitId
    {
        get { return GetInt("user_unit_id"); }
        set { SetValue("user_unit_id", value); }
    }

    public bool isAutoPlay
    {
        get { return GetInt("is_auto_play") != 0; }
        // The flag is stored as 1 or 0, and any nonzero value reads back as true.
        set { SetValue("is_auto_play", value ? 1 : 0); }
    }

    public string saveToken
    {
        get { return GetString("save_token"); }
        // A null token is stored as an empty string, which is also what the getter returns for a
        // missing key, so null and unset read back the same.
        set { SetValue("save_token", value ?? string.Empty); }
    }

    /// <summary>保存したリザルト API の応答</summary>
    public AppData resultAppData
    {
        get { return GetAppData("result_app_data"); }
    }

    /// <summary>遊んだライブ。ID を保存し、マスターから引き直す</summary>
    public MstLiveData playedLive
    {
        get { return Cache.mst.GetLiveData(GetInt("live_id")); }
        // Only the live ID is kept, and null stores 0; the getter looks the live up in the master
        // cache again on every read.
        set { SetValue("live_id", value != null ? value.liveId : 0); }
    }

    /// <summary>送ったリザルト API のパラメータ。JSON で保存する</summary>
    public IDictionary<object, object> resultSendParam
    {
        get
        {
            string json = GetString("result_send_param");
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            IDictionary<object, object> param = new Dictionary<object, object>();
            // The stored text must deserialize to a JSON object, or this cast throws; its string
            // keys are copied into an object-keyed dictionary so the getter returns the same type
            // the setter takes.
            foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)MiniJSON.Json.Deserialize(json))
            {
                param.Add(pair.Key, pair.Value);
            }
            return param;
        }
        set { SetValue("result_send_param", MiniJSON.Json.Serialize(value)); Save(); }
    }

    /// <summary>リザルト前のユーザーの値</summary>
    public UserParamData preUserParam
    {
        get
        {
            AppData data = GetAppData("pre_user_param");
            return data != null ? new UserParamData(data) : null;
        }
        set { SetAppData("pre_user_param", value.appData); }
    }

    /// <summary>リザルト前のユニットのカード</summary>
    public List<UserCardData> preCardList
    {
        get
        {
            AppData data = GetAppData("pre_card_list");
            if (data == null)
            {
                return null;
            }
            List<UserCardData> list = new List<UserCardData>();
            // Each element of the stored array is wrapped back into a UserCardData, keeping the
            // array order.
            foreach (AppData card in data)
            {
                list.Add(new UserCardData(card));
            }
            return list;
        }
        set
        {
            // The setter builds a fresh array from each card's appData, so the stored list
            // replaces the previous one entirely.
            TreeData data = TreeData.Array;
            foreach (UserCardData card in value)
            {
                data.AddArray(card.appData);
            }
            SetAppData("pre_card_list", data);
        }
    }

    /// <summary>ゲームの途中で終わっている</summary>
    public bool isMoveToGame
    {
        // Only START_API_END means a game was left mid-play; the three later states send the
        // player to the result instead.
        get { return breakState == BREAK_STATE.START_API_END; }
    }

    /// <summary>ゲームは終わり、結果画面に行く前に終わっている</summary>
    public bool isMoveToResult
    {
        get
        {
            BREAK_STATE state = breakState;
            return state == BREAK_STATE.GAME_END || state == BREAK_STATE.RESULT_API_START || state == BREAK_STATE.RESULT_API_END;
        }
    }

    /// <summary>
    /// リザルト API の応答を保存する
    /// </summary>
    public void SaveResultApiData(AppData appData)
    {
        SetAppData("result_app_data", appData);
        Save();
    }

    protected int GetInt(string key)
    {
        // A missing key gives 0; a present value goes through TreeData's explicit conversion.
        return treeData.ContainsKey(key) ? (int)treeData[key] : 0;
    }

    protected float GetFloat(string key)
    {
        return treeData.ContainsKey(key) ? (float)treeData[key] : 0;
    }

    protected long GetLong(string key)
    {
        return treeData.ContainsKey(key) ? (long)treeData[key] : 0;
    }

    protected string GetString(string key)
    {
        return treeData.ContainsKey(key) ? (string)treeData[key] : string.Empty;
    }

    protected AppData GetAppData(string key)
    {
        return treeData.ContainsKey(key) ? treeData[key] : null;
    }

    protected void SetValue(string key, object value)
    {
        // Every scalar is stored as its ToString text converted to TreeData, so value must not be
        // null.
        treeData[key] = (TreeData)value.ToString();
    }

    protected void SetAppData(string key, AppData appData)
    {
        treeData[key] = appData;
    }
}
