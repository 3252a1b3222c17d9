/*
 * Loads JSON files and reshapes table data into typed row objects. LoadJsonData reads an encrypted
 * file under the temp path through FileManager and UtilSecurity, or a plain file from disk, and
 * then parses the bytes as UTF-8 JSON. Simple turns either a columns/data table or an array of row
 * maps into a list of row maps. It then builds each row object through a constructor that takes
 * AppData, and files the objects under one, two or three key levels. The keys come from pkNames or
 * from the column order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// マスターの JSON を読み、行データのクラスに詰め替えるユーティリティ
/// </summary>
public static class UtilAppData
{
	/// <summary>
	/// ダウンロード済みの JSON を読む。一時フォルダのファイルはハッシュ名で保存され暗号化されているので、
	/// FileManager で読んで復号する。無ければ null
	/// </summary>
	public static AppData LoadJsonData(string path)
	{
		byte[] bytes;
		string tempPath = DEFINE_FILE.TEMP_PATH;
		// Paths under the temp folder are read relative to it, and the decryptor is built from the
		// file name alone.
		if (path.StartsWith(tempPath))
		{
			string fileName = path.Substring(tempPath.Length);
			bytes = FileManager.LocalFileRead(tempPath, fileName, false);
			// A missing temp file returns null before any decryption is attempted.
			if (bytes == null)
			{
				return null;
			}
			bytes = UtilSecurity.DecryptionBytes(bytes, UtilSecurity.MakeDecryptorTransform(Path.GetFileName(fileName)));
		}
		else
		{
			// A missing plain file returns null rather than throwing.
			if (!File.Exists(path))
			{
				return null;
			}
			bytes = File.ReadAllBytes(path);
		}
		return MiniJsonData.Deserialize(Encoding.UTF8.GetString(bytes));
	}

	/// <summary>
	/// テーブルの詰め替え
	/// テーブルは {"columns":[列名...],"data":[[値...],...]} か、行の Map の配列。
	/// 行クラス TD は AppData を一つ取るコンストラクタで作る。
	/// キーは pkNames の列(指定が無ければ先頭の列)の値。
	/// </summary>
	public static class Simple
	{
		public static string[] GetColumn(AppData json)
		{
			var columns = new List<string>();
			if (json != null && json.isMap && json.ContainsKey("columns"))
			{
				foreach (object column in json["columns"])
				{
					// Each column entry is cast from AppData to string.
					columns.Add((string)(column as AppData));
				}
			}
			return columns.ToArray();
		}

		/// <summary>
		/// 行の一覧(各行は列名の Map)
		/// </summary>
		public static List<AppData> GetRows(AppData json)
		{
			var rows = new List<AppData>();
			if (json == null)
			{
				return rows;
			}
			if (json.isMap && json.ContainsKey("data"))
			{
				string[] columns = GetColumn(json);
				foreach (object line in json["data"])
				{
					AppData cells = line as AppData;
					// Cells are copied by position, so column i gets cells[i]. For example,
					// columns ["id","name"] with data [[1,"a"]] give one map {id:1, name:"a"}.
					TreeData row = TreeData.Map;
					for (int i = 0; i < columns.Length; i++)
					{
						row[columns[i]] = cells[i];
					}
					rows.Add(row);
				}
			}
			else if (json.isArray)
			{
				foreach (object line in json)
				{
					// Elements are added as they are; an element that is not an AppData becomes
					// null.
					rows.Add(line as AppData);
				}
			}
			return rows;
		}

		public static IList<TD> ReShapeList<TD>(AppData json) where TD : class
		{
			var result = new List<TD>();
			foreach (AppData row in GetRows(json))
			{
				result.Add(Create<TD>(row));
			}
			return result;
		}

		public static IDictionary<T1, IList<TD>> ReShapeList<TD, T1>(List<AppData> rows, string[] columns, string[] pkNames)
			where TD : class where T1 : struct
		{
			var result = new Dictionary<T1, IList<TD>>();
			foreach (AppData row in rows)
			{
				// Rows that share a first key are grouped into one list, in row order.
				T1 key = Key<T1>(row, columns, pkNames, 0);
				IList<TD> list;
				if (!result.TryGetValue(key, out list))
				{
					list = new List<TD>();
					result.Add(key, list);
				}
				list.Add(Create<TD>(row));
			}
			return result;
		}

		public static IDictionary<T1, TD> ReShape<TD, T1>(AppData json) where TD : class where T1 : struct
		{
			return ReShape<TD, T1>(GetRows(json), GetColumn(json), null);
		}

		public static IDictionary<T1, TD> ReShape<TD, T1>(List<AppData> rows, string[] columns, string[] pkNames)
			where TD : class where T1 : struct
		{
			var result = new Dictionary<T1, TD>();
			foreach (AppData row in rows)
			{
				// Assigning through the indexer means a later row with the same key replaces the
				// earlier one.
				result[Key<T1>(row, columns, pkNames, 0)] = Create<TD>(row);
			}
			return result;
		}

		public static IDictionary<T1, IDictionary<T2, TD>> ReShape<TD, T1, T2>(AppData json)
			where TD : class where T1 : struct where T2 : struct
		{
			return ReShape<TD, T1, T2>(GetRows(json), GetColumn(json), null);
		}

		public static IDictionary<T1, IDictionary<T2, TD>> ReShape<TD, T1, T2>(List<AppData> rows, string[] columns, string[] pkNames)
			where TD : class where T1 : struct where T2 : struct
		{
			var result = new Dictionary<T1, IDictionary<T2, TD>>();
			foreach (AppData row in rows)
			{
				// Child creates the inner dictionary the first time each outer key appears.
				Child(result, Key<T1>(row, columns, pkNames, 0))[Key<T2>(row, columns, pkNames, 1)] = Create<TD>(row);
			}
			return result;
		}

		public static IDictionary<T1, IDictionary<T2, IDictionary<T3, TD>>> ReShape<TD, T1, T2, T3>(List<AppData> rows, string[] columns, string[] pkNames)
			where TD : class where T1 : struct where T2 : struct where T3 : struct
		{
			var result = new Dictionary<T1, IDictionary<T2, IDictionary<T3, TD>>>();
			foreach (AppData row in rows)
			{
				var second = Child(result, Key<T1>(row, columns, pkNames, 0));
				Child(second, Key<T2>(row, columns, pkNames, 1))[Key<T3>(row, columns, pkNames, 2)] = Create<TD>(row);
			}
			return result;
		}

		private static IDictionary<TK, TV> Child<TP, TK, TV>(IDictionary<TP, IDictionary<TK, TV>> parent, TP key)
		{
			IDictionary<TK, TV> child;
			if (!parent.TryGetValue(key, out child))
			{
				child = new Dictionary<TK, TV>();
				parent.Add(key, child);
			}
			return child;
		}

		private static TD Create<TD>(AppData row) where TD : class
		{
			// TD needs a public constructor taking one AppData; otherwise Activator throws.
			return (TD)Activator.CreateInstance(typeof(TD), row);
		}

		/// <summary>
		/// index 番目のキー列の値。pkNames が無ければ列の並び順で決める
		/// </summary>
		private static T Key<T>(AppData row, string[] columns, string[] pkNames, int index) where T : struct
		{
			string name = null;
			// The key column is pkNames[index] if given, otherwise columns[index], otherwise the
			// index-th key of the row map.
			if (pkNames != null && index < pkNames.Length)
			{
				name = pkNames[index];
			}
			else if (columns != null && index < columns.Length)
			{
				name = columns[index];
			}
			else if (row.isMap)
			{
				int i = 0;
				foreach (KeyValuePair<object, object> pair in row)
				{
					if (i++ == index)
					{
						name = (string)pair.Key;
						break;
					}
				}
			}
			// The cell is cast to string and then parsed. Enum keys must therefore be enum names
			// or numeric text, and numeric keys are parsed with the invariant culture, so "12"
			// becomes 12.
			string text = (string)row[name];
			if (typeof(T).IsEnum)
			{
				return (T)Enum.Parse(typeof(T), text);
			}
			return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
