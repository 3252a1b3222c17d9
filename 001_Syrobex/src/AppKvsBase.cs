/*
 * Wraps one KVS entry of an AppSqlite database, chosen by key name and tag, as an in-memory
 * TreeData. Getters look a key up in the loaded data, then in the defaults a subclass supplies
 * through GetDefaultData, then fall back to the caller's default. Setters change the in-memory
 * tree and, unless isAutoSave is false, write the whole tree back through SetKVS.
 */
using UnityEngine;
using System;

public class AppKvsBase {
	public TreeData kvsData { get; protected set; }
	/// <summary>
	/// Fallback values consulted only when kvsData lacks the key; they are never written to the
	/// database by themselves.
	/// </summary>
	protected TreeData defaultData;

	private string keyName = string.Empty;
	private string kvsTagName = string.Empty;
	protected AppSqlite sqlite;

	/// <summary>
	/// Init runs inside the constructor, so a subclass's GetDefaultData override runs before the
	/// subclass constructor body and must not depend on it.
	/// </summary>
	public AppKvsBase(AppSqlite sqlite, string keyName, string kvsTagName = "", bool _isEncrypt=false) {
		this.sqlite = sqlite;
		this.keyName = keyName;
		this.kvsTagName = kvsTagName;

		Init();
	}

	protected void Init() {
		AppData appData = sqlite.GetKVS(keyName, kvsTagName);
		kvsData = new TreeData(appData);
		defaultData = GetDefaultData();
	}

	//NOTE こちらでデフォルト値を設定する場合はオーバーライドで対応してください。
	protected virtual TreeData GetDefaultData() {
		TreeData data = new TreeData();
		data = TreeData.Map;
		return data;
	}

	//NOTE DBからちゃんと取ってくるかどうか
	protected TreeData GetAppData(string key) {
		// Lookup order is stored value, then default value, then null, which the typed getters
		// turn into their def argument.
		if (kvsData == null) {
			Init();
		}
		if (kvsData.ContainsKey(key) == false) {
			if (defaultData != null && defaultData.ContainsKey(key) == true) {
				return defaultData[key] as TreeData;
			}
			else {
				return null;
			}
		}
		return kvsData[key] as TreeData;
	}

	public int GetInt(string key, int def = int.MinValue) {
		AppData rt = GetAppData(key);
		return rt == null ? def : (int)rt;
	}

	public bool GetBool(string key, bool def = false) {
		// int.MinValue marks a missing key, so only a stored 1 reads as true: missing gives def, 1
		// gives true, 0 or 2 gives false.
		int num = GetInt(key, int.MinValue);
		if (num.Equals(int.MinValue)) {
			return def;
		}
		return num.Equals(1);
	}

	public float GetFloat(string key, float def = float.MinValue) {
		AppData rt = GetAppData(key);
		return rt == null ? def : (float)rt;
	}

	public string GetString(string key, string def = null) {
		AppData rt = GetAppData(key);
		return rt == null ? def : (string)rt;
	}

	public TreeData GetTreeData(string key, TreeData def = null) {
		TreeData rt = GetAppData(key);
		return rt == null ? def : rt;
	}

	public bool SaveKvs() {
		// Always writes with an empty tag; kvsTagName is used only when loading in Init.
		return sqlite.SetKVS(keyName, kvsData, string.Empty);
	}

	protected bool SetValue(string key, AppData data, string tag, bool isAutoSave = true) {
		kvsData[key] = data;
		if (isAutoSave == true) {
			return sqlite.SetKVS(keyName, kvsData, tag);
		}
		return true;
	}
	protected bool SetValue(string key, object val, bool isAutoSave = true) {
		// Wrapped in a TreeData so the call resolves to the TreeData overload, which saves through
		// SaveKvs.
		TreeData data = new TreeData(val);
		return SetValue(key, data, isAutoSave);
	}

	protected bool SetValue(string key, TreeData data, bool isAutoSave = true) {
		kvsData[key] = data;
		if (isAutoSave == true) {
			return SaveKvs();
		}
		return true;
	}

	public bool SetInt(string key, int val, bool isAutoSave = true) {
		return SetValue(key,val, isAutoSave);
	}

	public bool SetFloat(string key, float val, bool isAutoSave = true) {
		return SetValue(key, val, isAutoSave);
	}

	public bool SetBool(string key, bool val, bool isAutoSave = true) {
		return SetValue(key, val ? (int)1:(int)0, isAutoSave);
	}

	public bool SetString(string key, string val, bool isAutoSave = true) {
		return SetValue(key, val, isAutoSave);
	}

	public bool SetTreeData(string key, TreeData val, bool isAutoSave = true) {
		return SetValue(key, val, isAutoSave);
	}

	///Keyを含む全データ削除
	public bool RemoveKey(string key) {
		// Changes only the in-memory tree; the removal reaches the database on the next save of
		// kvsData.
		return kvsData.RemoveKey(key);
	}

	virtual public void Reset() {

	}

	public void CloseDB(){
		sqlite.CloseDB(true);
	}
}
