/*
 * Runs scene changes through a single instance. Load cancels pending access, stops BGM and stores
 * the first page name, then the LoadCore coroutine fades out, goes through the "Loading" scene,
 * switches or resets caches, tears down managers when rebooting, loads the target scene and fades
 * back in. Scenes register themselves through Regist, so CurrentScene can return them by type. The
 * first page name and parameters stay stored until ResetFirstPageInfo clears them. The class also
 * keeps the screen sleep timeout in line with app pause and resume.
 */
using UnityEngine;
using System.Collections;

using Syrobex;
using UnityEngine.SceneManagement;

/// <summary>
/// シーンシステム.
/// </summary>
public class AppSceneManager : ContentsBehaviour<AppSceneManager>
{
	private SceneBase currentScene;
	public bool debugDownloadError = false;
	private int preSleepTimeOut;

	/// <summary>
	/// Returns null when no instance exists, and also when the registered scene is not a T, because
	/// of the as-cast.
	/// </summary>
	public static T CurrentScene<T>() where T : class
	{
		return (null != Instance) ? Instance.currentScene as T : (T)null;
	}

	public string firstPageName {get ; private set;}

	public static string FirstPageName
	{
		get{ return (null != Instance) ? Instance.firstPageName : string.Empty; }
	}

	public object[] firstPageParams {get; private set;}

	public static object[] FirstPageParams
	{
		get{ return (null != Instance) ? Instance.firstPageParams : null; }
	}

	public static void Regist(SceneBase scene)
	{
		Instance.currentScene = scene;
	}

	/// <summary>
	/// シーンロード.
	/// </summary>
	/// <param name="scene_name">Scene_name.</param>
	public void Load(string scene_name, string first_page_name = "", bool isResetCache = false, bool isReboot = false)
	{
		AppDebug.Log("LoadScene:" + scene_name, AppDebug.LogTag.Develop);
		
		AccessMonoManager.Instance.CancelAll();

		AppAudioManager.Instance.StopBgm();

		// Only the page name is set here; parameters from SetFirstPageParams are left untouched
		// and carry into the next scene.
		this.firstPageName = first_page_name;
		this.StartCoroutine(this.LoadCore(scene_name, isResetCache, isReboot));
	}

	private IEnumerator LoadCore(string scene_name, bool isResetCache = false, bool isReboot = false)
	{
		// Paired with ResetProcess, which runs only after the final fade-in has finished.
		this.ProcessIncrement();
		bool isFading = true;
		PageManager.FadeOut(1, 0, _fader =>
		                    {
			isFading = false;
		});

		while (isFading)
		{
			yield return null;
		}

		PageManager.DestroyBlurEffect();

		// Loading in the default single mode replaces the previous scene, so caches are handled
		// only once it is gone.
		var load_operation = SceneManager.LoadSceneAsync("Loading");
		while (!load_operation.isDone)
		{
			yield return null;
		}

		if (isResetCache)
		{
			Cache.ResetAppCache();
		}
		else
		{
			// Switches the scene, page and panel caches, but clears old entries only for the scene
			// cache.
			Cache.SwitchCache(Cache.CACHE_TYPE.SCENE);
			Cache.SwitchCache(Cache.CACHE_TYPE.PAGE);
			Cache.SwitchCache(Cache.CACHE_TYPE.PANEL);
			Cache.ResetOldCache(Cache.CACHE_TYPE.SCENE);
		}

		// The reboot teardown runs while the Loading scene is active, before the target scene is
		// loaded.
		if (isReboot)
		{
			ApartmentManager.DestroyManager();
			Destroy(SyrobexSystem.Instance.gameObject);
			AppManager.Instance.MemoryReset(true);
		}

		load_operation = SceneManager.LoadSceneAsync(scene_name);
		while (!load_operation.isDone)
		{
			yield return null;
		}

		isFading = true;
		PageManager.FadeIn(1, 0, _fader =>
		                   {
			isFading = false;
		});
		
		while (isFading)
		{
			yield return null;
		}
		
		this.ResetProcess();
	}

	/// <summary>
	/// シーンリブート
	/// </summary>
	public static void Reboot()
	{
		// Runs even without an instance; the reload targets "Main" with the reboot flag set and no
		// cache reset.
		AccessMonoManager.Instance.DestroyAccesser();
		if (null != Instance)
		{
			Instance.Load("Main", string.Empty,false,true);
		}
	}

	/// <summary>
	/// シーンロード.
	/// </summary>
	/// <param name="scene_name">Scene_name.</param>
	public static void LoadLevel(string scene_name, string first_page_name = "", bool isResetCache = false)
	{
		if (null != Instance)
		{
			Instance.Load(scene_name, first_page_name, isResetCache);
		}
	}

	/// <summary>
	/// シーンロードまでの間にパラメータを設定しておく
	/// シーンロードが発生したら、この値を優先して読み込む 
	/// </summary>
	public static void SetFirstPageParams(params object[] args)
	{
		AppDebug.Log("SetFirstPageParams:" + args, AppDebug.LogTag.Develop);
		foreach (var arg in args)
		{
			AppDebug.Log("param:"+arg, AppDebug.LogTag.Develop);
		}

		// Without an instance, the parameters are only logged and then dropped.
		if (null != Instance)
		{
			Instance.firstPageParams = args;
		}
	}
	
	/// <summary>
	/// シーンロード後に起動するページの固定化解除（ホームやお店に戻ってきた時に消して大丈夫）
	/// </summary>
	public static void ResetFirstPageInfo()
	{
		if (null != Instance)
		{
			Instance.firstPageName = string.Empty;
			Instance.firstPageParams = null;
		}
	}

	/// <summary>
	/// スリープ中制御.
	/// </summary>
	/// <param name="isPaused">If set to <c>true</c> is paused.</param>
	public void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			// The timeout in effect before pausing is saved. On resume only NeverSleep is
			// restored; any other earlier value leaves the system setting in place.
			this.preSleepTimeOut = Screen.sleepTimeout;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
		else
		{
			if (this.preSleepTimeOut == SleepTimeout.NeverSleep)
			{
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
		}
		AppDebug.Log("OnApplicationPause:" + isPaused + "sleepTimeOut:" + this.preSleepTimeOut + "->" + Screen.sleepTimeout, AppDebug.LogTag.Develop);
	}
}
