/*
 * Wraps one sqlite-net connection for a database file whose name and folder come from overridable
 * properties; Query and ReadRows open it lazily, and it closes on demand. Every read goes through
 * ReadRows, which binds parameters as text and returns each row as column name to string.
 * GetListBySQL, GetDataBySQL and GetKVS reshape those rows into SQLiteData or JSON-backed AppData.
 * All connection work happens under one per-instance lock, and CloseDB also resets the KVS-table
 * flag, so the table is checked again after reopening.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;

/// <summary>
/// SQLite のデータベース一つを扱う基底クラス（接続は sqlite-net）.
/// ファイルは workDbDir の下、workDbName をハッシュした名前（DbAccess がダウンロードして書く場所と同じ）.
/// 結果は列名→値（文字列）の行を SQLiteData に包んで返す. KVS は表 l_kvs（key, tag, value）に JSON で持つ.
/// </summary>
public class AppSqlite
{
	private const string KVS_TABLE = "l_kvs";

	private SQLiteConnection connection;
	/// <summary>
	/// Records that the KVS table exists on the current connection, so PrepareKvs issues CREATE
	/// TABLE once per open rather than on every call.
	/// </summary>
	private bool isKvsReady;
	private readonly object lockObject = new object();

	/// <summary>データベースのファイル名（workDbDir からの相対, ハッシュ前）.</summary>
	public virtual string workDbName { get { return string.Empty; } }

	/// <summary>データベースを置くフォルダ.</summary>
	public virtual string workDbDir { get { return UnityEngine.Application.persistentDataPath + "/"; } }

	/// <summary>データベースの鍵. 無ければ null.</summary>
	public virtual string key { get { return null; } }

	/// <summary>データのバージョン. 持たないデータベースは -1.</summary>
	public virtual int version { get { return -1; } }

	/// <summary>ファイルの場所.</summary>
	public string dbPath { get { return Path.Combine(workDbDir, FileManager.HashFilename(workDbName, false)); } }

	/// <summary>データベースのファイルがあるか.</summary>
	public bool isHaveDb { get { return File.Exists(dbPath); } }

	/// <summary>
	/// 開く. isReOpen なら開いている接続を閉じてから開き直す（ファイルが差し替わった後）.
	/// </summary>
	public void OpenDB(bool isReOpen = false)
	{
		lock (lockObject)
		{
			if (isReOpen)
			{
				CloseDB();
			}
			if (connection != null)
			{
				return;
			}
			UtilFile.MakeDirectory(dbPath);
			// 鍵は sqlite-net に渡す（使う SQLite に暗号化が無ければ効かない）.
			connection = new SQLiteConnection(new SQLiteConnectionString(dbPath,
				SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true, key));
			AppDebug.Log("OpenDB:" + workDbName, "File");
		}
	}

	/// <summary>
	/// 閉じる. isCollect ならファイルを離すために GC も回す.
	/// </summary>
	public void CloseDB(bool isCollect = false)
	{
		lock (lockObject)
		{
			if (connection != null)
			{
				connection.Close();
				connection = null;
				AppDebug.Log("CloseDB:" + workDbName, "File");
			}
			isKvsReady = false;
		}
		if (isCollect)
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}

	/// <summary>
	/// 接続を閉じ、次の利用で開き直させる（ファイルの削除やダウンロードの前）.
	/// </summary>
	public virtual void ResetDB()
	{
		CloseDB(true);
	}

	/// <summary>
	/// 結果を返さない SQL を実行する. 変わった行の数（失敗は -1）.
	/// </summary>
	public int Query(string sql, params object[] args)
	{
		lock (lockObject)
		{
			try
			{
				OpenDB();
				// Calling OpenDB here takes lockObject a second time on the same thread, which C#
				// locks allow without deadlocking.
				return connection.Execute(sql, args);
			}
			catch (Exception e)
			{
				AppDebug.LogError("Query:" + sql + "\n" + e.Message, "File");
				// Errors are logged under the File tag and reported as -1, which PrepareKvs reads
				// as failure and which SetKVS's "> 0" check turns into false.
				return -1;
			}
		}
	}

	/// <summary>
	/// 表の全行. 先頭の列の値→行.
	/// </summary>
	public AppData GetListAll(string tableName)
	{
		// Double quotes inside the table name are doubled so it stays one quoted identifier; for
		// example a"b becomes "a""b".
		return GetListBySQL("SELECT * FROM \"" + tableName.Replace("\"", "\"\"") + "\"", null);
	}

	/// <summary>
	/// SQL の結果を keys の列の値で入れ子にした Map（keys が一つなら 値→行、二つなら 値→値→行）.
	/// keys が無ければ先頭の列. 同じキーの行は後のものが残る.
	/// </summary>
	public AppData GetListBySQL(string sql, string[] keys)
	{
		List<Dictionary<string, string>> rows = ReadRows(sql);
		if (keys != null && keys.Length >= 2)
		{
			var tree = new Dictionary<string, IDictionary<string, IDictionary<string, string>>>();
			foreach (var row in rows)
			{
				// Example: keys {"group","id"} with rows (group 1, id 5) and (group 1, id 6) give
				// {"1": {"5": row, "6": row}}; a NULL key column is filed under the empty string,
				// and keys beyond the second are ignored.
				string first = row[keys[0]] ?? string.Empty;
				if (!tree.ContainsKey(first))
				{
					tree[first] = new Dictionary<string, IDictionary<string, string>>();
				}
				tree[first][row[keys[1]] ?? string.Empty] = row;
			}
			return new SQLiteData(tree);
		}
		var map = new Dictionary<string, IDictionary<string, string>>();
		foreach (var row in rows)
		{
			string keyColumn = keys != null && keys.Length == 1 ? keys[0] : FirstColumn(row);
			map[row[keyColumn] ?? string.Empty] = row;
		}
		return new SQLiteData(map);
	}

	/// <summary>
	/// SQL の結果の最初の行. columns の列だけ（無ければ全列）. 行が無ければ空の Map.
	/// </summary>
	public AppData GetDataBySQL(string sql, string[] columns)
	{
		List<Dictionary<string, string>> rows = ReadRows(sql);
		var data = new Dictionary<string, string>();
		if (rows.Count > 0)
		{
			foreach (var pair in rows[0])
			{
				if (columns == null || columns.Length == 0 || Array.IndexOf(columns, pair.Key) >= 0)
				{
					data[pair.Key] = pair.Value;
				}
			}
		}
		return new SQLiteData(data);
	}

	/// <summary>
	/// KVS の値（key と tag の組み）. 無ければ空の Map.
	/// </summary>
	public AppData GetKVS(string kvsKey, string tag = "")
	{
		lock (lockObject)
		{
			// The lock covers only table creation; ReadRows takes it again on its own, so another
			// thread's call can run between the two.
			PrepareKvs();
		}
		List<Dictionary<string, string>> rows = ReadRows("SELECT value FROM " + KVS_TABLE + " WHERE key = ? AND tag = ?", kvsKey, tag ?? string.Empty);
		if (rows.Count == 0 || string.IsNullOrEmpty(rows[0]["value"]))
		{
			return TreeData.Map;
		}
		return MiniJsonData.Deserialize(rows[0]["value"]);
	}

	/// <summary>
	/// KVS に値を書く（同じ key と tag の値は置き換える）.
	/// </summary>
	public bool SetKVS(string kvsKey, AppData data, string tag = "")
	{
		// Serialized before the lock is taken, so converting a large tree does not hold up other
		// database callers.
		string json = MiniJSON.Json.Serialize(AppDataDump.GetObject(data));
		lock (lockObject)
		{
			PrepareKvs();
			// INSERT OR REPLACE relies on the (key, tag) primary key created in PrepareKvs to
			// overwrite an existing pair instead of adding a second row.
			return Query("INSERT OR REPLACE INTO " + KVS_TABLE + " (key, tag, value) VALUES (?, ?, ?)", kvsKey, tag ?? string.Empty, json) > 0;
		}
	}

	private void PrepareKvs()
	{
		if (!isKvsReady)
		{
			// If creation fails, Query returns -1 and isKvsReady stays false, so the next KVS call
			// tries again.
			isKvsReady = Query("CREATE TABLE IF NOT EXISTS " + KVS_TABLE + " (key TEXT NOT NULL, tag TEXT NOT NULL DEFAULT '', value TEXT, PRIMARY KEY (key, tag))") >= 0;
		}
	}

	/// <summary>
	/// 行を列名→値（文字列, NULL は null）で読む. 失敗は空.
	/// </summary>
	private List<Dictionary<string, string>> ReadRows(string sql, params object[] args)
	{
		var rows = new List<Dictionary<string, string>>();
		lock (lockObject)
		{
			try
			{
				OpenDB();
				var stmt = SQLite3.Prepare2(connection.Handle, sql);
				try
				{
					for (int i = 0; i < args.Length; i++)
					{
						// Every argument is bound as text through Convert.ToString at 1-based
						// placeholder positions; the IntPtr(-1) destructor is SQLITE_TRANSIENT, so
						// SQLite copies the string.
						SQLite3.BindText(stmt, i + 1, Convert.ToString(args[i]), -1, new IntPtr(-1));
					}
					while (SQLite3.Step(stmt) == SQLite3.Result.Row)
					{
						var row = new Dictionary<string, string>();
						int count = SQLite3.ColumnCount(stmt);
						for (int i = 0; i < count; i++)
						{
							// Columns are keyed by name, so when two result columns share a name
							// the later one overwrites the earlier; SQL NULL is kept as null
							// rather than as an empty string.
							row[SQLite3.ColumnName16(stmt, i)] = SQLite3.ColumnType(stmt, i) == SQLite3.ColType.Null ? null : SQLite3.ColumnString(stmt, i);
						}
						rows.Add(row);
					}
				}
				finally
				{
					// Finalize runs even when binding or stepping throws, so the statement is
					// freed before the catch logs, and any rows read so far are still returned.
					SQLite3.Finalize(stmt);
				}
			}
			catch (Exception e)
			{
				AppDebug.LogError("Read:" + sql + "\n" + e.Message, "File");
			}
		}
		return rows;
	}

	private static string FirstColumn(Dictionary<string, string> row)
	{
		foreach (var pair in row)
		{
			return pair.Key;
		}
		return string.Empty;
	}
}
