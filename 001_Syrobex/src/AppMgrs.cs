/*
 * Hands out the app's shared managers from one static entry point. Most are the current
 * ContentsBehaviour<T>.Instance singletons, fetched on each read. thread, criAtom, fileCache and
 * fileCri are fields of the AppManager instance, so they need that singleton to exist. screen is a
 * plain object made once and shared by every caller.
 */
using UnityEngine;

using Syrobex;

public static class AppMgrs
{
    public static AppManager app
    {
        get
        {
            return ContentsBehaviour<AppManager>.Instance;
        }
    }

    public static AppSceneManager scene
    {
        get
        {
            return ContentsBehaviour<AppSceneManager>.Instance;
        }
    }
    
    /// <summary>
    /// Calls MemoryReset(false) on the AppManager singleton; the argument is not stored.
    /// </summary>
    public static void SetSceneMonoManager(AppSceneManager mgr)
    {
        // shader memfreeはシーン変更で行うとエラーが出る                
        app.MemoryReset(false);
    }

    public static AccessMonoManager access
    {
        get
        {
            return ContentsBehaviour<AccessMonoManager>.Instance;
        }
    }

    public static ModalMonoManager modal
    {
        get
        {
            return ContentsBehaviour<ModalMonoManager>.Instance;
        }
    }

    /// <summary>
    /// Resolved through the app property on every read, so it needs an AppManager instance.
    /// </summary>
    public static ThreadMonoManager thread
    {
        get
        {
            return AppMgrs.app.threadMgr;
        }
    }

    public static AppAudioManager audio
    {
        get
        {
            return ContentsBehaviour<AppAudioManager>.Instance;
        }
    }

    // cri用
    public static AppCriAtom criAtom
    {
        get
        {
            return AppMgrs.app.appCriAtom;
        }
    }

    /// <summary>
    /// Unlike the other members this is a field created once when the class initialises;
    /// ImageComponent reads its manualSize for full-screen sizing.
    /// </summary>
    public static AppScreenManager screen = new AppScreenManager();

    public static CacheFileMonoManager fileCache
    {
        get
        {
            return app.cacheFileMgr;
        }
    }
    
    public static FileManager file
    {
        get
        {
            return FileManager.Instance;
        }
    }

	public static CriFileManager fileCri{
		get{
			return AppMgrs.app.criFileMgr;
		}
	}
}
