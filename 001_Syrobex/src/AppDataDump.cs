/*
 * Turns an AppData tree into plain dictionaries, lists and values so MiniJSON can serialize it.
 * DumpData asks AppDebug.IsLog before converting, so a filtered tag costs no conversion. GetObject
 * recurses through maps and arrays; leaf text is parsed back as long, then double, then bool, and
 * otherwise kept as a string.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// AppData の中身をログへ書き出す、また JSON 化できる素のオブジェクトへ戻す
/// </summary>
public static class AppDataDump
{
	/// <summary>
	/// AppData を JSON にしてログに出す。ログが無効なタグなら何もしない(大きいので変換もしない)
	/// </summary>
	public static void DumpData(AppData data, string title = null, string logTag = "AppData")
	{
		if (string.IsNullOrEmpty(logTag))
		{
			logTag = "AppData";
		}
		if (!AppDebug.IsLog(logTag, AppDebug.LogLevel.Log))
		{
			return;
		}
		string json = data == null ? "null" : MiniJSON.Json.Serialize(GetObject(data));
		AppDebug.Log("[AppDataDump]" + (title ?? string.Empty) + "\n" + json, logTag);
	}

	/// <summary>
	/// AppData を Dictionary&lt;string, object&gt; / List&lt;object&gt; / 値 の木に戻す。
	/// TreeData の値は与えられたままの型で返す。ほかの値は文字列から読み戻すので、整数・小数・真偽値に見えるものはその型になる。
	/// </summary>
	public static object GetObject(AppData data)
	{
		if (data == null || data.isNull)
		{
			return null;
		}
		if (data.isMap)
		{
			var map = new Dictionary<string, object>();
			foreach (KeyValuePair<object, object> pair in data)
			{
				// Keys become strings because a JSON object needs string keys; a child that is not
				// an AppData turns into null through the as cast.
				map[pair.Key.ToString()] = GetObject(pair.Value as AppData);
			}
			return map;
		}
		if (data.isArray)
		{
			var list = new List<object>();
			foreach (object item in data)
			{
				list.Add(GetObject(item as AppData));
			}
			return list;
		}
		if (data is TreeData)
		{
			return ((TreeData)data).holdingObject;
		}
		string text = (string)data;
		long l;
		// The order matters: "12" becomes long 12, "1.5" fails the integer parse and becomes
		// double 1.5, and "true" reaches bool.TryParse; trying double first would turn every
		// integer into a double.
		if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
		{
			return l;
		}
		double d;
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			return d;
		}
		bool b;
		if (bool.TryParse(text, out b))
		{
			return b;
		}
		return text;
	}
}
