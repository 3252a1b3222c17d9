/*
 * Keeps the app's local file cache under DEFINE_FILE.TEMP_PATH. Each file is stored under a salted
 * MD5 path built by HashFilename, and its revision is tracked in Cache.kvsLocal. InitIE runs
 * first: it extracts the preset files listed in StreamingAssetsSetting from asset bundles and
 * checks their MD5 against ResourceDataPack, then calls APP_CONFIG.Init and sets isReady. Later
 * coroutines reconcile the stored revisions with the server list, either lowering mismatched
 * entries to revision 0 or deleting names the server no longer lists. LocalFileRead,
 * LocalFileWrite and LocalFileDelete are the shared IO entry points and keep the revision store in
 * step with the disk.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class FileManager
{
	/// <summary>
	/// シングルトン
	/// </summary>
	private static FileManager instance;

	// -------------------------------------------------------
	/// <summary>
	/// データベースアクセス
	/// </summary>
	private ResourceAccess dbAccess;
	
	/// <summary>
	/// プロパティ：エラー
	/// </summary>
	public bool isError { get; protected set; }

	/// <summary>
	/// プロパティ：初期化フラグ
	/// </summary>
	public bool isReady { get; protected set; }
	
	/// <summary>
	/// Each flag is set when its copy or check coroutine finishes, and ResetFileManager clears
	/// them. LocalFileWrite records revisions only after isChecedPresetFile is true.
	/// </summary>
	public bool isChecedPresetFile { get; protected set; }
	public bool isChecedStreamingFile { get; protected set; }
	public bool isCheckedLocalFile { get; protected set; }
	
	private FileManager()
	{
		isReady = false;
		isChecedPresetFile = false;
		isChecedStreamingFile = false;
		isCheckedLocalFile = false;
	}

	/// <summary>
	/// Creates the single instance lazily, on first access.
	/// </summary>
	public static FileManager Instance
	{
		get 
		{
			if (instance == null)
			{
				instance = new FileManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Must be started as a coroutine on a live MonoBehaviour. A null behaviour ends it at once and
	/// leaves isReady unchanged.
	/// </summary>
	public IEnumerator InitIE(MonoBehaviour behaviour)
	{
		if (null == behaviour){ yield break; }
		isReady = false;
		// Waits for the whole preset extraction and MD5 pass before APP_CONFIG.Init runs and
		// isReady becomes true.
		yield return behaviour.StartCoroutine(CopyPresetStreamingFile(behaviour));
		
		APP_CONFIG.Init();

		isReady = true;
	}

	public void ResetFileManager()
	{
		// Replaces the singleton with a fresh object, so every flag returns to false. References
		// already held to the old object keep their own state.
		instance = null;
		instance = new FileManager();
	}

	public IEnumerator CopyPresetStreamingFile(MonoBehaviour behaviour)
	{
		// データバージョンコピー：固定ファイル
		yield return behaviour.StartCoroutine(CopyPresetFile(StreamingAssetsSetting.PRE_FILE_PATHS));
		isChecedPresetFile = true;
	}

	public IEnumerator CopyStreamingFile(MonoBehaviour behaviour, TransfarLoaderView view)
	{
		// With FILE_PATHS empty, both loops in CopyPresetFile run zero times, but
		// SaveRevisionValue is still called and the flag is still set.
		yield return behaviour.StartCoroutine(CopyPresetFile(StreamingAssetsSetting.FILE_PATHS, true, view));
        isChecedStreamingFile = true;
	}

	/// <summary>
	/// Builds the same cache path that CopyPresetFile uses as targetPath.
	/// </summary>
	private string GetPastePath(string filePath)
	{
		string srcPath = Path.Combine (DEFINE_FILE.STREAMING_ASSET_PATH, filePath);
		string lacalDir = DEFINE_FILE.TEMP_PATH;
		string localFileName = HashFilename(filePath, false);
		string targetPath = lacalDir + localFileName;
		return targetPath;
	}
	
	// Asset
	private IEnumerator CopyPresetFile(string[] filePathList, bool isDelete=false, TransfarLoaderView view=null)
	{
		SystemLogManager.instance.WriteLog("Start CopyPreset");
		SystemLogManager.instance.WriteLog("Start Copy");

		// First pass: a path is extracted only when its hashed cache file is missing. The bundle's
		// first TextAsset holds the raw bytes, and Unload(true) releases the bundle once the bytes
		// are copied out.
		foreach(string filePath in filePathList)
		{
			SystemLogManager.instance.WriteLog("Start Copy:"+filePath);

			string srcPath = Path.Combine (DEFINE_FILE.STREAMING_ASSET_PATH, filePath);
			string lacalDir = DEFINE_FILE.TEMP_PATH;
			string localFileName = HashFilename(filePath, false, true);
			// The directory is joined by plain concatenation, so TEMP_PATH must end with a
			// separator. For "db/local.db" the target is TEMP_PATH + MD5("db"+suffix) + "/" +
			// MD5("local.db"+suffix), so files in one folder share one hashed subfolder.
			string targetPath = lacalDir + localFileName;
			if(!File.Exists(targetPath))
			{
				AssetBundle bundle = AssetBundle.LoadFromFile(srcPath);
				byte[] bytes = bundle.LoadAllAssets<TextAsset>()[0].bytes;
				bundle.Unload(true);
				if(bytes!=null)
				{
					Directory.CreateDirectory (Path.GetDirectoryName(targetPath));
					File.WriteAllBytes(targetPath, bytes);
				}
			}
		}
		// Second pass: every path is read back from the cache, including files that were already
		// present, and its MD5 is compared with the server list. A path unknown to
		// ResourceDataPack skips the check.
		foreach(string filePath in filePathList)
		{
			byte[] bytes = LocalFileRead(DEFINE_FILE.TEMP_PATH, filePath, false);
			if(bytes!=null)
			{
				string md5 = Util.GetMD5Value(bytes);
				ResourceFileData fileData = ResourceDataPack.instance.GetResourceFileOne(filePath);
				if(fileData != null)
				{
					if(!md5.Equals(fileData.md5Value)){
						SystemLogManager.instance.WriteLog("Failed.md5 Check:"+fileData.fileName +"("+ fileData.md5Value+","+ md5+")");
						Debug.LogError("Failed.md5 Check:"+fileData.fileName +"("+ fileData.md5Value+","+ md5+")");
        				// A mismatch ends the whole coroutine, so later paths get no revision and
        				// SaveRevisionValue is not reached.
        				yield break;
					}
				}
				
			}

			SystemLogManager.instance.WriteLog("SaveRevision:"+filePath);
			
			// If the local store is not ready, the coroutine also ends here without saving.
			if(!Cache.kvsLocal.isReady){ yield break; }
			// Revision 0 is stored for each preset, so CheckLocalVersion reports a match for it
			// only against a server version of 0.
			Cache.kvsLocal.SetRevision(filePath, 0, false);	// 要注意
		}
		Cache.kvsLocal.SaveRevisionValue();
		SystemLogManager.instance.WriteLog("End CopyPreset");
		yield break;
	}
	
	private void DeleteFiles(List<string> paths)
	{
		// Deletion is queued on AppMgrs.thread with an empty completion callback, so the caller
		// gets no signal when it ends.
		AppMgrs.thread.RequestWork(() => {
			foreach(string path in paths){
				if(File.Exists (path)){
					File.Delete(path);
				}
			}
		}, (job) => {
		}, true);
	}
	
	/// <summary>
	/// Reconciles every stored revision with the server list. A cached file whose MD5 matches takes
	/// the server version, a mismatch drops to 0, and a name the server no longer lists also drops
	/// to 0. A listed name whose file cannot be read keeps its old revision. Results are gathered
	/// first and written after the loop. Any view is then hidden once it reports displayed.
	/// </summary>
	public IEnumerator CheckLocalVersionByRevisionData(TransfarLoaderView view=null)
	{
        AppDebug.Log("Start.CheckLoacalDelete", "Develop");
		
		TreeData revisionData = Cache.kvsLocal.GetAllRevisionData();
		Dictionary<string, int> saveVersionData = new Dictionary<string, int>();
		int cnt = 0;
		int finishCnt = 0;
		if(view != null)
		{
			// The view gets the total up front and is advanced by one per entry.
			view.SetData(revisionData.Count.Value, finishCnt);
		}
		foreach(KeyValuePair<object,object> kv in revisionData)
		{
			string fileName = (string)kv.Key;
			ResourceFileData fileData = ResourceDataPack.instance.GetResourceFileOne(fileName);
			if(fileData != null)
			{
				byte[] bytes = LocalFileRead(DEFINE_FILE.TEMP_PATH, fileName, false);
				if(bytes != null)
				{
					string md5 = Util.GetMD5Value(bytes);
					if(md5.Equals(fileData.md5Value))
					{
						AppData localVersion = (AppData)kv.Value;
						AppDebug.Log("Md5 Match! updateRevions:" + fileName + ":" + (string)localVersion + "->" + fileData.version, "Develop");
						if(!saveVersionData.ContainsKey(fileName))
						{
							saveVersionData.Add(fileName, fileData.version);
						}
						else
						{
							saveVersionData[fileName] = fileData.version;
						}
					}
					else
					{
						AppData localVersion = (AppData)kv.Value;
						AppDebug.Log("downRevions:" + fileName + ":" + (string)localVersion + "->" + 0, "Develop");
						if(!saveVersionData.ContainsKey(fileName))
						{
							saveVersionData.Add(fileName, 0);
						}
						else
						{
							saveVersionData[fileName] = 0;
						}
					}
				}
				// Only entries whose file was read and checked are counted. When cnt reaches 21
				// the coroutine yields one frame and resets cnt to 0.
				cnt++;
				if(cnt > 20)
				{
					yield return null;
					cnt = 0;
				}
			}
			else
			{
				AppData localVersion = (AppData)kv.Value;
				AppDebug.Log(fileName + (string)localVersion + "->" + 0, "Develop");
				saveVersionData.Add(fileName, 0);
			}
			finishCnt++;
			if(view != null)
			{
				view.ViewUpdate(finishCnt);
			}
		}

		// Revisions are written only after the loop has finished reading revisionData.
		foreach(KeyValuePair<string, int> kv in saveVersionData)
		{
			Cache.kvsLocal.SetRevision(kv.Key, kv.Value, false);
		}
		Cache.kvsLocal.SaveRevisionValue();

		if(view != null)
		{
			// Waits frame by frame until view.displayed is true, then hides the view with no
			// callback.
			while(!view.displayed)
			{
				yield return null;
			}
			view.HideModal(null);
		}
	}
	
	public IEnumerator CheckLoacalDelete()
	{
		/*
		 * Revision File を削除する理由：
		 * CopyPreset と DownLoad Fileの二重チェックので
		 * 可能性として古いデータが残留することがありうる。
		 * それを防止する為にiminited anim file を旧データが残留しない仕組みが出来るまで
		 * 削除していく。
		 */
        AppDebug.Log("Start.CheckLoacalDelete", "Develop");
		
		// 旧ファイルの削除
		// Revisionサーバーで発覚しなかったファイルが物理的に存在していても
		// revision.jsonの記述が無い事が起因して、 IsNeedResource()にまでいく。
		// revison.jsonにはあるがサーバーのファイルにデータがないのは削除されてるから削除する必要がある
		TreeData revisionData = Cache.kvsLocal.GetAllRevisionData();
		// All names are gathered before any deletion, because LocalFileDelete also removes each
		// name's revision entry from Cache.kvsLocal.
		List<string> removeFileList = new List<string>();
		foreach(KeyValuePair<object,object> kv in revisionData)
		{
			string fileName = (string)kv.Key;
			ResourceFileData fileData = ResourceDataPack.instance.GetResourceFileOne(fileName);
			if(fileData == null)
			{
				// 旧情報なのでこちらはお掃除して上げる
				removeFileList.Add(fileName);
			}
		}

		// とりあえず、一フレーム30件処理することにした
		int oneFrameCount = 30;
		int nowCount = 0;
		foreach(string fileName in removeFileList)
		{
			AppDebug.Log("Delete File:" + fileName, "Develop");
			LocalFileDelete(DEFINE_FILE.TEMP_PATH, fileName);
			nowCount++;
			// At 30 per frame, 65 deletions yield after the 30th and the 60th, then finish the
			// last 5.
			if( nowCount >= oneFrameCount )
			{
				nowCount = 0;
				yield return null;
			}
		}
		// Set only after every deletion batch has run.
		isCheckedLocalFile = true;

		System.GC.Collect();
	}
	
	// 不要なディレクトリ削除
	public void RemoveUnuseDirectory()
	{
		// For each character in the master data, deletes the cache folder named by hashing
		// VOICE_BUNDLE_ROOT combined with its resourcePrefix. When there is no chara table,
		// nothing is deleted.
		string voiceBundleRoot = DEFINE_FILE.DELETE.VOICE_BUNDLE_ROOT;
		if(Cache.mst.chara != null)
		{
			foreach(MstCharaData data in Cache.mst.chara.Values)
			{
				string targetPath = Path.Combine(voiceBundleRoot, data.resourcePrefix);
				LocalDirDelete(targetPath);
			}
		}
	}

	#region Application Local File Revision

	public static void SaveLocalRevision ()
	{
		// Reads the static field directly, so the singleton must already exist. Before InitIE
		// finishes, this does nothing.
		if (!instance.isReady)
		{
			return;
		}

		Cache.kvsLocal.SaveRevisionValue();
	}

	private static void SetLocalRevision(string fileName, int version, byte[] bytes)
	{
		Cache.kvsLocal.SetRevision(fileName, version, false);
	}
	
	private int GetLocalFileRevision(string fileName)
	{
		return Cache.kvsLocal.GetRevision(fileName);
	}
	
	private void RemoveLocalFileRevision(string fileName)
	{
		Cache.kvsLocal.RemoveRevision(fileName);
	}

	/// <summary>
	/// True only when the stored revision equals the server version exactly; a local revision that
	/// is older or newer both count as different.
	/// </summary>
	public bool CheckLocalVersion(string fileName, int serverVersion)
	{
		int localVersion = GetLocalFileRevision(fileName);
		return localVersion == serverVersion;
	}

	#endregion

	#region Application Local File IO

	// File I/O
	public bool LocalFileIsIn(string dir, string fileName, bool isHashed=false)
	{
		// With isHashed false, the plain path is turned into its hashed cache path first. Pass
		// true when fileName is already hashed.
		fileName = HashFilename(fileName, isHashed);
		string readPath = Path.Combine(dir, fileName);
		if (!File.Exists(readPath))
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// ローカルファイル読み込み：「File.」getナントカ経由でファイルを読み込む場合は、このメソッドでファイルを読む事が必須となります
	/// </summary>
	/// <returns>
	/// ファイル情報
	/// </returns>
	public static byte[] LocalFileRead(string dir, string fileName, bool isHashed=false)
	{
		// Returns null when the file is missing or the read throws. A failure is logged with its
		// path, and callers such as CopyPresetFile treat null as nothing to check.
		fileName = HashFilename(fileName, isHashed);
		
		byte[] bytes = null;
		string readPath = Path.Combine(dir, fileName);
		try
		{
			if(!File.Exists(readPath))
			{
				return bytes;
			}
			bytes = File.ReadAllBytes(readPath);
		}
		catch (Exception e)
		{
            AppDebug.LogWarning(e.Message, "File");
            AppDebug.LogWarning(readPath, "File");
		}	
		return bytes;
	}

	public void LocalFileWrite(string dir, string fileName, int version, byte[] bytes, string md5=null, bool isHashed=false, Action callback=null)
	{
		// The file is written under its hashed name, after its folder is created. The revision is
		// keyed by the plain fileName. Errors are only logged, and the callback runs whether or
		// not the write succeeded.
		string md5FileName = HashFilename(fileName, isHashed);
		try
		{
			string writePath = Path.Combine(dir, md5FileName);
			UtilFile.MakeDirectory(writePath);
			
			File.WriteAllBytes(writePath, bytes);
			if(isChecedPresetFile){
				SetLocalRevision(fileName, version, bytes);
			}
		}
		catch (Exception e)
		{
			AppDebug.LogError (e.Message, "File");
		}
		if(null != callback){ callback(); }		
	}

	public void LocalFileDelete(string dir, string fileName, bool isHashed=false)
	{
		string md5FileName = HashFilename(fileName, isHashed);
		try
		{
			string deletePath = Path.Combine(dir, md5FileName);
			// File.Delete raises no error when the file alone is absent, so the revision is still
			// removed in that case. If Delete throws, the revision removal is skipped.
			File.Delete (deletePath);
			RemoveLocalFileRevision(fileName);
		}
		catch (Exception e)
		{
			AppDebug.LogError (e.Message, "File");
		}
	}

	/// <summary>
	/// ローカルファイル：正規表現での削除
	/// </summary>
	/// <param name="regex">Regex.</param>
	public void LocalFileDelete(Regex regex)
	{
		// Matches the regex against each cached path with TEMP_PATH removed, which is the hashed
		// form. Each match is deleted, and the revision store is then searched for the plain name
		// that hashes to that path.
		string dir = DEFINE_FILE.TEMP_PATH;
		string[] files = Directory.GetFiles (dir, "*", SearchOption.AllDirectories);
		foreach(string fileName in files)
		{
			string replaceName = fileName.Replace(dir, string.Empty);
			if(regex.IsMatch(replaceName))
			{
				LocalFileDelete(dir, replaceName, true);
				string originalName = null;
				foreach(KeyValuePair<object,object> kv in Cache.kvsLocal.GetAllRevisionData())
				{
					// Revision keys are plain names, so each key is hashed and compared, and the
					// first hit is removed.
					if(HashFilename((string)kv.Key, false) == replaceName)
					{
						originalName = (string)kv.Key;
						break;
					}
				}
				if(originalName != null)
				{
					RemoveLocalFileRevision(originalName);
				}
			}
		}
	}
	#endregion

	// filePath はファイルのフルパスを指定してください
	// Deleteディレクトリ用特殊削除
	private void LocalDirDelete(string targetPath)
	{
		string lacalDir = DEFINE_FILE.TEMP_PATH;
		// The whole folder path is hashed as one MD5, with no split at the slash. The result is a
		// single folder under TEMP_PATH, which is deleted with all its contents.
		string localDeleteDir = HashFileDirectory(targetPath);
		string targetDelPath = Path.Combine (lacalDir, localDeleteDir);
		AppDebug.Log("Delete:"+localDeleteDir+"("+targetPath+")", "Develop");
        if (Directory.Exists (targetDelPath)) {
            Directory.Delete (targetDelPath, true);
        }
	}
	
	
	// -------------------------------------------------------

	/// <summary>
	/// プロパティ：アプリケーション使用フラグ
	/// </summary>
	public bool appStatus { get; private set; }

	// -------------------------------------------------------
	/// <summary>
	/// データベースバージョン情報をセットする
	/// </summary>
	/// <param name="versionData">Version data.</param>
	public void SetVersion(AppData versionData)
	{
	}

	// -------------------------------------------------------
	/// <summary>
	/// データベース更新
	/// </summary>
	public void UpdateDatabase(Action<AppError> callback, Access.LOADER_TYPE loaderType = Access.LOADER_TYPE.None)
	{
		// On success the callback receives a null error. Any download error reboots the app, and
		// the callback is not called.
		ResourceDownLoad resourceDownLoad = new ResourceDownLoad( (AccessKeeper finishCallback) => {
			callback(null);
		}, (Access errorCallbackBase) => {
			AppManager.Reboot(string.Empty);
		});
		
		// Clear and None both become Download before the job goes to the access keeper, with
		// DownloadProgress as its second type.
		if(loaderType.Equals(Access.LOADER_TYPE.Clear) || loaderType.Equals(Access.LOADER_TYPE.None))
		{
			loaderType = Access.LOADER_TYPE.Download;
		}

		AppMgrs.access.AccessKeeperSet(resourceDownLoad, loaderType, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// With isHashed true the input is returned unchanged. Otherwise the result is MD5 of the
	/// folder plus a fixed suffix, a slash, then MD5 of the file name plus the same suffix.
	/// isLocalFile does not change the result.
	/// </summary>
	public static string HashFilename(string filePath, bool isHashed, bool isLocalFile=true)
	{
		if(isHashed)
		{
			return filePath;
		}
		else
		{
			string fileName = Path.GetFileName(filePath);
			string dirName	= Path.GetDirectoryName(filePath);
			
			string result = Util.GetMD5Value(dirName + "FILE_HASH_SALT_PLACEHOLDER") + "/" + Util.GetMD5Value(fileName + "FILE_HASH_SALT_PLACEHOLDER");
			return result;
		}
	} 
	
	public static string HashFileDirectory(string fileDir)
	{
		// Hashes the full folder path with the same suffix for LocalDirDelete.
		string result = Util.GetMD5Value(fileDir + "FILE_HASH_SALT_PLACEHOLDER");
		return result;
	} 
	
	/// <summary>
	/// リソースが必要か チェックを行う
	/// </summary>
	/// <returns><c>true</c>, if need resource was ised, <c>false</c> otherwise.</returns>
	/// <param name="access">Access.</param>
	public bool IsNeedResource(ResourceAccess access)
	{
		// Only CRI ACB and USM files are filtered; every other resource type is always needed.
		switch(access.resourceType)
		{
		case DEFINE_FILE.RESOURCE_TYPE.CRI_ACB:
			return IsNeedAcb(access.fileName);
		case DEFINE_FILE.RESOURCE_TYPE.CRI_USM:
			return IsNeedUsm(access.fileName);
		default:
			return true;
		}
	}
	
	/// <summary>
	/// ボイスを見れるかチェックを行う。
	/// </summary>
	/// <returns><c>true</c>, if need acb was ised, <c>false</c> otherwise.</returns>
	/// <param name="fileName">File name.</param>
	public bool IsNeedAcb(string fileName)
	{
		// With the adventure-voice option on, every ACB is needed. Otherwise names matching
		// REGEX_ACB_VOICE are skipped.
		if (Cache.kvsOption.isAdventurePlayVoice)
		{
			// "冒険の書"でのボイスを含む
			return true;
		}
		
		if (DEFINE_FILE.REGEX_ACB_VOICE.IsMatch(fileName))
		{
			// ボイスファイル
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 動画が必要かチェックを行う。
	/// </summary>
	/// <returns><c>true</c>, if need usm was ised, <c>false</c> otherwise.</returns>
	/// <param name="fileName">File name.</param>
	public bool IsNeedUsm(string fileName)
	{
		return true;
	}
}
