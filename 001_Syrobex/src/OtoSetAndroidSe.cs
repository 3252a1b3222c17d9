using System.Collections;
using System.IO;

using UnityEngine;

/** Android専用 上書きをしないシートを実行をさせるように作ったす。
 * ゲームのBMSは対応していない。
 */
public class OtoSetAndroidSe : OtoBehavior {
	/// <summary>
	/// Stored so that loadItemAndSave can call it after its copy loop.
	/// </summary>
	private System.Action _callback;

	/** コールバックがあれば実行して，このオブジェクトを破棄します。
	 * @param {System.Action} コールバック処理
	 */
	public void SaveAndroidSe(System.Action callback = null)
	{
		_callback = callback;

		if (callback != null) {
			_callback();
			GameObject.Destroy(this.gameObject);
		}

	}

	/** StreamingAssetsのファイルをTemporaryCachePathにコピーします。
	 * TemporaryCachePathにコピーが済んでいるファイルは上書きしません。
	 * @param {string[]} 処理対象のパスの配列。
	 */
	private IEnumerator loadItemAndSave (string[] pathList) {
		for (int i = 0 ; i < pathList.Length ; i++) {
			string filePath = Application.streamingAssetsPath + "/" + pathList[i];

			string savePath = Application.temporaryCachePath + "/" + pathList[i];

			AppDebug.Log("CheckPath:" + savePath, "Develop");

			// An existing cached copy is kept as it is, so each file is fetched only once.
			if (!File.Exists(savePath)) {
				WWW www = new WWW(filePath);
				yield return www;

			    if ((www.error == null) || (www.error.Length == 0)) {
					CheckPath(savePath);

					File.WriteAllBytes(savePath, www.bytes);
					AppDebug.Log("FileSaved:" + savePath, "Develop");
				} else {
					AppDebug.Log("LoadMissed:" + www.error, "Develop");
					AppDebug.Log("LoadMissedPath:" + filePath, "Develop");
					string filePathBase = "file://";
					filePath = filePathBase + Application.streamingAssetsPath + "/" + pathList[i];
					WWW www2 = new WWW(filePath);
					yield return www2;
					if ((www2.error == null) || (www2.error.Length == 0)) {
						CheckPath(savePath);
						AppDebug.Log("FileSave2", "Develop");
						File.WriteAllBytes(savePath, www2.bytes);
						AppDebug.Log("FileSaved2:" + savePath, "Develop");
					} else {
						AppDebug.Log("LoadMissed2:" + www2.error, "Develop");
						AppDebug.Log("LoadMissedPath2:" + filePath, "Develop");
					}
				}
			} else {
				AppDebug.Log("AlreadyFile" + savePath, "Develop");
			}
		}
		yield return new WaitForEndOfFrame();
		if (_callback != null) {
			_callback();
		}
		GameObject.Destroy(this.gameObject);
	}

	/** コピー前のパスチェック(とりあえずここで作ってしまう)
	 * @param {string} ファイルへのパス
	 */
	private void CheckPath (string file_name)
	{
		string _path = string.Empty;

		try{
			AppDebug.Log(file_name.Substring (0, file_name.LastIndexOf('/')) ,"Develop");
			// Cuts at the last '/', so "a/b/c.txt" gives "a/b". With no '/', LastIndexOf returns
			// -1 and Substring throws, which leaves the path empty and creates no directory.
			_path = file_name.Substring (0, file_name.LastIndexOf ('/'));
		}catch{
			_path = string.Empty;
		}
		if (_path.Length == file_name.Length) {
		    _path = string.Empty;
		}
		AppDebug.Log ("MakeDirectory:" + _path, "Develop");

		if (_path != string.Empty) {
			System.IO.Directory.CreateDirectory (_path);
		}
	}
}
