/*
 * Base for prefab controllers that preload resources and call APIs. ResourcePreLoad waits for the
 * database download, lets the subclass add resources, and starts the download through
 * AccessMonoManager with an error callback. Once it finishes, it saves the revision and lets the
 * subclass clear its list. A download error that is not skippable cancels the access, sets isError
 * and calls ViewPreped. API requests go through one ApiAccessRapper per controller, created on
 * first use.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public abstract class ControllerBase : PrefabBehaviour
{
    protected abstract Cache.CACHE_TYPE cacheType { get; }

#region プリロード
    protected ResourceDownLoad preDownLoad = new ResourceDownLoad();

    virtual public Access.LOADER_TYPE preLoadDownloadType
    {
        get
        {
            return Access.LOADER_TYPE.DownloadProgress;
        }
    }

    virtual protected List<string> needAssetBundlePath
    {
        get
        {
            return null;
        }
    }

    virtual protected void AddPreloadResource(ref ResourceDownLoad downloader)
    {
    }
    virtual protected void ClearPreloadResource(ref ResourceDownLoad downloader)
    {
    }

    /// <summary>
    /// Coroutine; it yields once per frame until the database download ends and then again until
    /// the preload downloader stops.
    /// </summary>
    public  IEnumerator ResourcePreLoad(bool isAutoRetry = false)
    {
        // DBDLが終わるまで待って
        while (!Cache.isDbDownloadEnd)
        {
            yield return null;
        }

        if (Cache.isDbDownloadEnd)
        {
            AddPreloadResource(ref preDownLoad);
            
            // エラーを拾う必要があります
            preDownLoad.SetErrorCallback(ResourceDownLoadError);
            // プリロード開始ならこっち
            var access = AccessMonoManager.Instance.AccessKeeperSet(preDownLoad, preLoadDownloadType, Access.LOADER_TYPE.DownloadProgress);
            // Auto-retry is applied only when AccessKeeperSet returns an access.
            if (null != access)
            {
                access.isAutoRetry = isAutoRetry;
            }

            while (preDownLoad.IsDoing()) { yield return null; }

            // The revision is saved after every finished preload, including one that ended in
            // error.
            Cache.kvsLocal.SaveRevisionValue();

            ClearPreloadResource(ref preDownLoad);
        }
        yield return null;
    }

    protected void AddUnityResource()
    {
        if (needAssetBundlePath == null)
        {
            return;
        }
    }
#endregion

    /// <summary>
    /// Skippable errors are ignored; any other error cancels every access of that loader type and
    /// ends the view preparation with isError set.
    /// </summary>
    virtual protected void ResourceDownLoadError(Access access)
    {
        if (!ResourceDownLoad.IsSkipResourceDownLoadError(access))
        {
            AppMgrs.access.Cancel(access.loaderType);

            isError = true;
            ViewPreped();
        }
    }

#region API接続

    ApiAccessRapper apiAccessRapper;

    /// <summary>
    /// False before the first request is made.
    /// </summary>
    protected bool isAccecingApi
    {
        get
        {
            return apiAccessRapper != null ? apiAccessRapper.isRun : false;
        }
    }

    protected void RequestApiAccess(string url, IDictionary<object, object> requestParams,
        System.Action<ServerAccess, AppData> successed, System.Action<Access> giveuped = null, System.Action<ServerAccess, AppData> statusError = null, Access.LOADER_TYPE loaderType = Access.LOADER_TYPE.Normal)
    {
        if (apiAccessRapper == null)
        {
            apiAccessRapper = new ApiAccessRapper();
        }
        // This overload always shows the notice; use the overload with isShowNotice to suppress
        // it.
        apiAccessRapper.RequestApiAccess(url, requestParams, successed, true, giveuped, statusError, loaderType);
    }

	protected void RequestApiAccess(string url, IDictionary<object, object> requestParams,
		System.Action<ServerAccess, AppData> successed, bool isShowNotice, System.Action<Access> giveuped = null, System.Action<ServerAccess, AppData> statusError = null)
    {
        if (apiAccessRapper == null)
        {
            apiAccessRapper = new ApiAccessRapper();
        }
	    // This overload always uses the Normal loader type.
	    apiAccessRapper.RequestApiAccess(url, requestParams, successed, isShowNotice, giveuped, statusError, Access.LOADER_TYPE.Normal);
	}
	protected void RequestApiAccess(
	    ApiAccess acceess,
	    System.Action<ServerAccess, AppData> successed,
	    System.Action<Access> giveuped = null,
	    System.Action<ServerAccess, AppData> statusError = null)
    {
        if (apiAccessRapper == null)
        {
            apiAccessRapper = new ApiAccessRapper();
        }
	    apiAccessRapper.RequestApiAccess(acceess, successed, giveuped, statusError);
	}

#endregion

    protected override void OnDestroy()
    {
        // The wrapper is dropped before the base teardown runs.
        apiAccessRapper = null;
        base.OnDestroy();
    }
}
