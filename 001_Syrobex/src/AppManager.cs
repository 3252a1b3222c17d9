/*
 * Acts as the app-wide component that holds references to the audio, CRI, error, thread and cache
 * managers, and runs app-level resets. Memory release can be queued by setting flags, which
 * LateUpdate applies unless isHoldResetMemory is set, or it can be forced to run at once. Local
 * resets delete folders under the temp root and then reset the databases and data packs. Static
 * members scan the scene for the EventSystem to read or set input state, and keep the start page
 * and parameter for a reboot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Syrobex;
using System;

/// <summary>
/// アプリケーションマネージャ
/// アプリケーションの基本操作を管理する
/// 生成の原則は、生成位置と同じレベルのローカルで生成し、そのローカルのDestroyで削除する事
/// </summary>
public class AppManager : ContentsBehaviour<AppManager>
{
	[SerializeField]
	public AppAudioManager appAudioMgr;//Unity上でオーディオ制御追加コンポーネント
	[SerializeField]
	public AppCriAtom appCriAtom;
	[SerializeField]
	public CriFileManager criFileMgr;

	[SerializeField]
	public AppErrorMonoManager appErrorMgr;//エラーメッセージを表示するダイアログやメール送信等のマネージャ

	[SerializeField]
	public ThreadMonoManager threadMgr;//スレッド管理のマネージャ

	[SerializeField]
	public CacheFileMonoManager cacheFileMgr;
	/// <summary>
	/// While true, MemoryResetCheck returns early, so queued requests stay pending and run on the
	/// first LateUpdate after it is cleared.
	/// </summary>
	public static bool isHoldResetMemory;
	private bool memoryCleanCache;
	private bool memoryUnloadUnusedAssets;
	private bool memoryGCCollect;

	public static string rebootStartPageName = string.Empty;
	public static object rebootParmator = null;
	private static bool isReboot = false;


	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
        base.Awake();

		// リブート制御（他シーンに移ると落ちなくなるので、ここで初期化する）
		isReboot = false;
	}

	/// <summary>
	/// このオブジェクトに登録されているUpdateの後に呼ばれる
	/// </summary>
	void LateUpdate()
	{
		MemoryResetCheck();
	}

	/// <summary>
	/// 差分ファイルキャッシュの削除処理
	/// アプリケーションの起動時やコンテンツの先頭（最初に表示されるページ）で行われる
	/// </summary>
	public void DeleteCacheFile()
	{
		StartCoroutine(AppMgrs.fileCache.DeleteStartIE());
	}

	/// <summary>
	/// メモリ開放が予約されている場合に実行される
	/// 画面を開いたタイミングだとちらつきが発生するので
	/// Updateの最後に実行するように仕様変更
	/// </summary>
	private void MemoryResetCheck()
	{
		if (isHoldResetMemory)
		{
			return;
		}

		// Each flag is cleared just before its call, so one request runs once; the order is cache
		// clean, then asset unload, then GC.
		if (memoryCleanCache)
		{
			memoryCleanCache = false;
			Caching.CleanCache();
		}

		if (memoryUnloadUnusedAssets)
		{
			memoryUnloadUnusedAssets = false;
			Resources.UnloadUnusedAssets();
		}

		if (memoryGCCollect)
		{
			memoryGCCollect = false;
			System.GC.Collect();
		}
	}

	/// <summary>
	/// アプリケーション全体を対象にメモリ解放を行う
	/// 第一引数に true を与えると画面の切り替えを
	/// 待たずに強制的に処理が実行される
	/// 
	/// Unity上では、メモリ消費率50%程度で実行すると良いとされる
	/// </summary>
	public void MemoryReset(bool forced = false)
	{
		// Forced mode runs all three steps now and clears any pending flags, so an earlier queued
		// request is not repeated in the next LateUpdate.
		if (forced)
		{
			Caching.CleanCache();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

			memoryCleanCache = false;
			memoryUnloadUnusedAssets = false;
			memoryGCCollect = false;
		}
		else
		{
			memoryCleanCache = true;
			memoryUnloadUnusedAssets = true;
			memoryGCCollect = true;
		}
	}

	/// <summary>
	/// CleanCache
	/// </summary>
	public void MemoryCleanCache(bool forced = false)
	{
		if (forced)
		{
			Caching.CleanCache();
			memoryCleanCache = false;
		}
		else
		{
			memoryCleanCache = true;
		}
	}

	/// <summary>
	/// UnloadUnusedAssets
	/// </summary>
	public void MemoryUnloadUnusedAssets(bool forced = false)
	{
		if (forced)
		{
			Resources.UnloadUnusedAssets();
			memoryUnloadUnusedAssets = false;
		}
		else
		{
			memoryUnloadUnusedAssets = true;
		}
	}

	/// <summary>
	/// System.GC.Collect
	/// </summary>
	public void MemoryGCCollect(bool forced = false)
	{
		if (forced)
		{
			System.GC.Collect();
			memoryGCCollect = false;
		}
		else
		{
			memoryGCCollect = true;
		}

	}

	/// <summary>
	/// 全てのローカルファイルの削除処理を実行する
	/// </summary>
	public void ResetLocalFile()
	{
		// The default keeps only the folder for "debug"; everything else under the temp root is
		// deleted.
		ResetLocalFile(new string[] { "debug" });
	}

	/// <summary>
	/// _notDeletePathsで渡されたパスのフォルダ以外全部削除する
	/// </summary>
	/// <param name="_notDeletePaths"></param>
	public void ResetLocalFile(string[] _notDeletePaths)
	{
		string[] notDeleteHash = new string[_notDeletePaths.Length];
		for (int i = 0; i < _notDeletePaths.Length; i++)
		{
			// Each kept path goes through the same hashed directory naming and is prefixed with
			// the temp root, so the exclusion list holds full paths; an empty array excludes
			// nothing.
			notDeleteHash[i] = DEFINE_FILE.TEMP_PATH + FileManager.HashFileDirectory(_notDeletePaths[i]);
		}
		UtilFile.DirDelete(DEFINE_FILE.TEMP_PATH, notDeleteHash);

		// Runs after the file deletion so the SQLite stores, data packs, KVS and FileManager are
		// reset along with the files.
		ResetDB();
	}

	/// <summary>
	/// 指定パスのフォルダを削除する
	/// </summary>
	/// <param name="targetPath"></param>
	public void ResetLocalTargetPath(string targetPath)
	{
		UtilFile.TargetDirDelete(DEFINE_FILE.TEMP_PATH, FileManager.HashFileDirectory(targetPath));
		ResetDB();
	}

	private void ResetDB()
	{
		MasterSqlite.instance.ResetDB();
		ResourceSqlite.instance.ResetDB();
		MasterDataPack.Reset();
		UserDataPack.Reset();

		AppKvsManager.instance.CloseDB();
		FileManager.Instance.ResetFileManager();
	}

	/// <summary>
	/// オーディオの初期化
	/// </summary>
	public void InitAudio()
	{
		if (null != appAudioMgr)
		{
			appAudioMgr.InitVolume();
		}
	}

	/// <summary>
	/// input操作をロックするかどうかを判定する
	/// </summary>
	public static bool IsLockInput
	{
		get
		{
			// FindObjectOfType scans the loaded scene on every access; with no EventSystem present
			// the input is reported as not locked.
			var eventSystem = GameObject.FindObjectOfType<EventSystem>();

			if (null != eventSystem)
			{
				return !eventSystem.enabled;
			}

			return false;
		}
	}

	/// <summary>
	/// input操作をロックする
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public static void LockInput(bool flag)
	{
		var eventSystem = GameObject.FindObjectOfType<EventSystem>();

		if (null != eventSystem)
		{
			eventSystem.enabled = flag;
		}
	}

	/// <summary>
	/// アプリケーション再起動時に使うデータを退避する
	/// </summary>
	/// <param name="name"></param>
	/// <param name="param"></param>
	public static void SetRebootData(string name, object param)
	{
		rebootStartPageName = name;
		rebootParmator = param;
	}

	public static void ResetRebootData()
	{
		rebootStartPageName = string.Empty;
		rebootParmator = string.Empty;
	}

	public static void Reboot(string startPageName = "", object param = null)
	{
		// Later calls are ignored until Awake on an AppManager clears isReboot, so only the first
		// caller's page name and parameter are kept.
		if (isReboot) return;

		rebootStartPageName = startPageName;
		rebootParmator = param;
		isReboot = true;
		AppSceneManager.Reboot();
	}
}
