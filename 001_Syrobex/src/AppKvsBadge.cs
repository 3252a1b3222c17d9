/*
 * Two per-user SQLite key-value stores built on AppKvsBase. AppKvsBadge decides whether a badge
 * shows by comparing a date the server supplies for each key with the date the user last cleared
 * that badge, which SetBadgeOff records as the current AppDateTime. AppKvsBreak keeps minigame
 * save data as l_kvs rows under the key "break", one row per panel, tagged with the panel id. It
 * writes through sqlite.SetKVS, checks and deletes with its own SQL, and reads a panel back by
 * loading a separate AppKvsBase with that tag.
 */
using System;

/// <summary>
/// バッジ
/// </summary>
public class AppKvsBadge : AppKvsBase
{
	/// <summary>
	/// Server badge dates looked up by KEY value; while it is null, IsBadge returns false for every
	/// key.
	/// </summary>
	private AppData serverBadgedate = null;

	public AppKvsBadge()
		: base(UserSqlite.instance, "badge", string.Empty, false)
	{

	}

	public static class KEY
	{
		public const string HOME = "HOME";
	}

	public bool isBadgeHome
	{
		get { return  IsBadge(KEY.HOME); }
	}

	public void UpdateServerBadgeDate(AppData appData)
	{
	}

	/// <summary>
	/// A badge shows when the server has a date for the key and the user either never cleared it or
	/// cleared it before that date; a server date later than the stored clear date gives true.
	/// </summary>
	private bool IsBadge(string key)
	{
		if (serverBadgedate == null)
		{
			return false;
		}
		if (!serverBadgedate.ContainsKey(key))
		{
			return false;
		}
		if (!kvsData.ContainsKey(key))
		{
			return true;
		}
		return (DateTime)serverBadgedate[key] > GetDate(key);
	}

	public bool SetBadgeOff(string key)
	{
		return SetDateNow(key);
	}

	private DateTime GetDate(string key)
	{
		if (!kvsData.ContainsKey(key))
		{
			// DateTime.MinValue stands for never cleared, so any server date compares as newer.
			return DateTime.MinValue;
		}
		return (DateTime)kvsData[key];
	}
	private bool SetDateNow(string key)
	{
		return SetString(key, AppDateTime.GetDateTime().ToString(), true);
	}
}

/// <summary>
/// フリックブレイク
/// </summary>
public sealed class AppKvsBreak : AppKvsBase
{
	public AppKvsBreak.GM_BREAK_STATUS breakDataStatus = AppKvsBreak.GM_BREAK_STATUS.NONE;

	public enum GM_BREAK_STATUS
	{
		NONE,			// なし
		BEFORE_GAME,	// ゲーム未開始
		ON_PLAYING,		// プレイ中
		ON_PAUSE,		// ポーズ中
		BEFORE_SEND		// クリア後・送信前
	}

	private string sqliteKeyName = "break";

	public AppKvsBreak()
		: base(UserSqlite.instance, "break", string.Empty, false)
	{

	}

	/// <summary>
	/// キー1に紐づく、指定した記録用キーのデータをリセット
	/// </summary>
	public void ClearTemporarySaveData(int panelId)
	{
		// Deletes only this panel's row; rows for other panels under the same key stay.
		string sql = string.Format("DELETE FROM l_kvs WHERE key = '{0}' AND tag = '{1}'", this.sqliteKeyName, panelId).ToString();
		sqlite.Query(sql);
	}

	/// <summary>
	/// 保存データが存在するかどうか返す（パネルIDなし)
	/// </summary>
	public bool IsMiniGameTemporarySaveData()
	{
		string sql = string.Format("SELECT * FROM l_kvs WHERE key = '{0}'", this.sqliteKeyName);
		AppData iAppData = sqlite.GetListBySQL(sql, new string[] { "key", "tag" });

		// 1件以上あれば保存データ有
		return !iAppData.ContainsKey(this.sqliteKeyName) == false && iAppData[this.sqliteKeyName].Count > 0;
	}

	/// <summary>
	/// 保存データが存在するかどうか返す
	/// </summary>
	/// <param name="panelId"></param>
	public bool IsMiniGameTemporarySaveData(int panelId)
	{
		string sql = string.Format("SELECT * FROM l_kvs WHERE key = '{0}' AND tag = '{1}'", this.sqliteKeyName, panelId).ToString();
		AppData iAppData = sqlite.GetDataBySQL(sql, new string[] { "key", "tag" });

		return iAppData.Count > 0;
	}

	/// <summary>
	/// 指定したパネルIDの割り当てて記録用データを作る
	/// </summary>
	/// <param name="panelId"></param>
	public void SetMiniGameTemporarySaveData(int panelId, AppData saveData)
	{
		sqlite.SetKVS(sqliteKeyName, saveData, panelId.ToString());
	}

	/// <summary>
	/// 指定したパネルIDの記録用データを返す
	/// </summary>
	/// <param name="panelId"></param>
	/// <returns></returns>
	public AppData GetMiniGameTemporarySaveData(int panelId)
	{
		// Each call builds a fresh AppKvsBase with the panel id as tag, so the data is read from
		// the database, not from this instance's kvsData.
		AppKvsBase baseData = new AppKvsBase(sqlite, this.sqliteKeyName, panelId.ToString(), false);
		return baseData.kvsData;
	}
}
