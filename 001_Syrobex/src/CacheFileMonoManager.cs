/*
 * A coroutine that walks each resource type in DEFINE_FILE.RESOURCE_TEMP_COUNT and deletes all but
 * the newest files in that type's temp folder and its subfolders.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 差分ファイルキャッシュのマネージャ
/// 読み込み時に書き出した一時ファイル([種類のディレクトリ]/temp/)を
/// DEFINE_FILE.RESOURCE_TEMP_COUNT の数まで新しい順に残し、古いものを削除する。
/// </summary>
public class CacheFileMonoManager : MonoBehaviour
{
	/// <summary>
	/// 削除処理。アプリ起動時やコンテンツの先頭で AppManager.DeleteCacheFile から呼ばれる
	/// </summary>
	public IEnumerator DeleteStartIE()
	{
		foreach (KeyValuePair<DEFINE_FILE.RESOURCE_TYPE, int> pair in DEFINE_FILE.RESOURCE_TEMP_COUNT)
		{
			string dir = DEFINE_FILE.TEMP_PATH + DEFINE_FILE.RESOURCE_DIRS[pair.Key] + "temp/";
			if (!Directory.Exists(dir))
			{
				continue;
			}
			// Sorted newest first by last write time, then Skip passes over the count to keep; for
			// example, count 3 with 5 files deletes the two oldest.
			var oldFiles = new DirectoryInfo(dir).GetFiles("*", SearchOption.AllDirectories)
				.OrderByDescending(f => f.LastWriteTimeUtc)
				.Skip(pair.Value);
			foreach (FileInfo file in oldFiles)
			{
				AppDebug.Log("Delete temp file:" + file.FullName, "Develop");
				file.Delete();
			}
			// 種類ごとに1フレーム空ける
			yield return null;
		}
	}
}
