/*
 * Exposes the temporary cache path, and provides a routine that deletes cached files except the
 * debug folder, clears the startup and database download flags on Cache, and then reboots the app
 * through AppManager.Reboot.
 */
using UnityEngine;



public class DEFINE_SYROBEX
{
	//一時ファイルのパス
	public static string FILE_TEMP_PATH { get { return Application.temporaryCachePath; } }
}
/// <summary>
/// アプリケーションに関するユーティリティ
/// </summary>
public class  UtilApp
{
	#region キャッシュデータの削除
	/// <summary>
	/// キャッシュデータの削除
	/// </summary>
	public static void CacheDelete()
	{
		//全てのキャッシュ情報が削除されるので、/debugディレクトリ以下のファイルだけは削除しない。
		//そのままファイルを削除すると、ダウンロード・アップロードが継続ができないので
		UtilFile.DirDelete(DEFINE_FILE.TEMP_PATH, new string [] { DEFINE_FILE.TEMP_PATH + "debug" });
		Cache.isStartUpFlg = false;
		Cache.isDbDownloadEnd	= false;
		//InitSceneへ復帰する。
		AppManager.Reboot(string.Empty, null);
	}
	#endregion
}
