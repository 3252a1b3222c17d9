/*
 * Loads master tables as JSON and reshapes them into typed lists or into dictionaries keyed by one
 * to three struct keys. GetJson first tries the downloaded file under the temp master path and
 * takes its action.result node. When that file is absent it falls back to a TextAsset under
 * Resources/DummyData, used whole without that narrowing, and it returns null if neither exists.
 * Each Load overload caches through the caller's ref field: it builds only while the field is
 * null, so later calls return the same object. Overloads taking pkNames split the JSON into rows
 * and columns first and pass the key column names along.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataPack
{
	private AppData GetJson(string tableName)
	{
        // サーバーからダウンロードしたデータを取得
        var json = UtilAppData.LoadJsonData(DEFINE_FILE.TEMP_PATH + "master/" + tableName + "/util/get_master");
		if (json != null) {
			// Only the downloaded data carries this wrapper, so only that branch unwraps it.
			json = json["action"]["result"];
		} else {
            // Resources内のマスターファイルを使います
			var textAsset = Resources.Load<TextAsset>("DummyData/" + tableName);
			if (textAsset == null) {
				return null;
			}
			json = MiniJsonData.Deserialize(textAsset.text);
		}
        return json;
	}
	public IList<TD> LoadDataList<TD>(string tableName, ref IList<TD> result) where TD : class
	{
		// A reshape that yields null leaves the field empty, so the next call reads the JSON
		// again.
		if (result == null) {
			result = UtilAppData.Simple.ReShapeList<TD>(GetJson(tableName));
		}
		return result;
	}
	public IDictionary<T1, IList<TD>> LoadDataList<TD, T1>(string tableName, ref IDictionary<T1, IList<TD>> result,
        string[] pkNames) where TD : class where T1 : struct
	{
		if (result == null) {
			// GetJson runs once here because GetRows and GetColumn both need the same parsed data.
			AppData json = GetJson(tableName);
			result = UtilAppData.Simple.ReShapeList<TD, T1>(
                UtilAppData.Simple.GetRows(json), UtilAppData.Simple.GetColumn(json), pkNames);
		}
		return result;
	}
    public IDictionary<T1, TD> LoadData<TD, T1>(string tableName, ref IDictionary<T1, TD> result) where TD : class where T1 : struct
    {
        if (result == null) {
            result = UtilAppData.Simple.ReShape<TD, T1>(GetJson(tableName));
        }
        return result;
    }
    public IDictionary<T1, TD> LoadData<TD, T1>(string tableName, ref IDictionary<T1, TD> result,
        string[] pkNames) where TD : class where T1 : struct
    {
        if (result == null) {
            var json = GetJson(tableName);
            result = UtilAppData.Simple.ReShape<TD, T1>(
                UtilAppData.Simple.GetRows(json), UtilAppData.Simple.GetColumn(json), pkNames);
        }
        return result;
    }
    public IDictionary<T1, IDictionary<T2, TD>> LoadData<TD, T1, T2>(string tableName, ref IDictionary<T1, IDictionary<T2, TD>> result) where TD : class where T1 : struct where T2 : struct
    {
        if (result == null) {
            result = UtilAppData.Simple.ReShape<TD, T1, T2>(GetJson(tableName));
        }
        return result;
    }
    public IDictionary<T1, IDictionary<T2, TD>> LoadData<TD, T1, T2>(string tableName, ref IDictionary<T1, IDictionary<T2, TD>> result,
        string[] pkNames) where TD : class where T1 : struct where T2 : struct
    {
        if (result == null) {
            var json = GetJson(tableName);
            result = UtilAppData.Simple.ReShape<TD, T1, T2>(
                UtilAppData.Simple.GetRows(json), UtilAppData.Simple.GetColumn(json), pkNames);
        }
        return result;
    }

    public IDictionary<T1, IDictionary<T2, IDictionary<T3, TD>>> LoadData<TD, T1, T2, T3>(string tableName, ref IDictionary<T1, IDictionary<T2, IDictionary<T3, TD>>> result,
        string[] pkNames) where TD : class where T1 : struct where T2 : struct where T3 : struct
    {
        if (result == null) {
            var json = GetJson(tableName);
            result = UtilAppData.Simple.ReShape<TD, T1, T2, T3>(
                UtilAppData.Simple.GetRows(json), UtilAppData.Simple.GetColumn(json), pkNames);
        }
        return result;
    }
}
