/*
 * Streaming-asset paths for FileManager: PRE_FILE_PATHS are extracted and checked at startup,
 * while CopyStreamingFile uses the empty FILE_PATHS.
 */
using UnityEngine;

public static class StreamingAssetsSetting
{
	/// <summary>
	/// アプリケーションで動作するのに必須となるプリセットファイルパス.
	/// </summary>
	public static string[] PRE_FILE_PATHS = {
		"cri/acb/se/se_000.acb",
		"cri/acb/se/se_001.acb",
		"db/local.db",
		"db/system.db",
		"db/user.db",
		"image/loading/loading_0001.png",
	};

    /// <summary>
    /// 何があるか不明なファイル.
    /// </summary>
    public static string[] FILE_PATHS =
    {
	};
}
