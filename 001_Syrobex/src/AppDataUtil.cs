/// <summary>
/// AppData のユーティリティ
/// </summary>
public static class AppDataUtil
{
	/// <summary>
	/// マスターのパラメーター列(JSON 文字列)を AppData にする。空なら空の Map
	/// </summary>
	public static AppData GetAppDataParameter(string parameter)
	{
		if (string.IsNullOrEmpty(parameter))
		{
			return TreeData.Map;
		}
		AppData data = MiniJsonData.Deserialize(parameter);
		if (data == null || !data.isMap)
		{
			AppDebug.LogWarning("GetAppDataParameter: not a JSON object: " + parameter, "AppData");
			return TreeData.Map;
		}
		return data;
	}
}
