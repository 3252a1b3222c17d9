/*
 * Routes download work to one AccessComponent per loader type, all living on this GameObject. Init
 * creates or reuses a component for each LOADER_TYPE value and initialises it with the loader
 * parent. The AccessKeeperSet, AccessSet, show, hide, change and cancel calls then look up the
 * component for the given type and forward to it, doing nothing when the type has no entry.
 * isProcess reports whether any on-screen loader type is busy. DestroyAccesser removes all the
 * components, so the routing calls do nothing until Init runs again, while SimpleAccess waits on a
 * single WWW request outside this routing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccessMonoManager : ContentsBehaviour<AccessMonoManager>
{
    //------------------------------------------------------------------------------
    public static bool IsExist
    {
        get
        {
            // False when no instance exists, so callers can check for running loads before the
            // manager is created.
            return null != AccessMonoManager.Instance ? AccessMonoManager.Instance.isProcess : false;
        }
    }
    //------------------------------------------------------------------------------
    public Transform parentLoader;

    /// <summary>
    /// Filled only by Init; before Init or after DestroyAccesser every lookup misses, and the
    /// routing methods return null or do nothing.
    /// </summary>
    IDictionary<Access.LOADER_TYPE, AccessComponent> dicAccesser = new Dictionary<Access.LOADER_TYPE, AccessComponent>();

    //------------------------------------------------------------------------------
    public override bool isProcess
    {
        get
        {
            foreach (KeyValuePair<Access.LOADER_TYPE, AccessComponent> pair in this.dicAccesser)
            {
                switch (pair.Key)
                {
                // These loader types are skipped, so their work never makes isProcess true.
                case Access.LOADER_TYPE.None: // Not Target
                case Access.LOADER_TYPE.BackGound: // Not Target
                case Access.LOADER_TYPE.Null: // Not Target
                    continue;
                }

                if (pair.Value.isProcess)
                {
                    return true;
                }
            }
            return false;
        }
    }
    //------------------------------------------------------------------------------
    public void Init(Transform parent)
    {
        AppDebug.Log("AccessMonoManager.Init", "Develop");
        // Calling Init again keeps the existing components and re-initialises each with the new
        // parent, so no duplicates are added.
        foreach (Access.LOADER_TYPE item in Enum.GetValues(typeof(Access.LOADER_TYPE)))
        {
            AccessComponent accessComponent = null;
            if (this.dicAccesser.ContainsKey(item))
            {
                accessComponent = this.dicAccesser[item];
            }
            else
            {
                // Every loader type gets its own component on the same GameObject.
                accessComponent = this.gameObject.AddComponent<AccessComponent>();
                this.dicAccesser.Add(item, accessComponent);
            }

            if (null != accessComponent)
            {
                accessComponent.Init(item, parent);
            }
        }
    }

    //------------------------------------------------------------------------------
    public void CancelAll()
    {
        foreach (KeyValuePair<Access.LOADER_TYPE, AccessComponent> pair in this.dicAccesser)
        {
            // Forwards to every component, including the types that isProcess ignores.
            pair.Value.CancelAll();
        }
    }
    //------------------------------------------------------------------------------
    /// <summary>
    /// 処理のキャンセル要求
    /// </summary>
    public void Cancel(Access.LOADER_TYPE loaderType)
    {
        if (this.dicAccesser.ContainsKey(loaderType))
        {
            this.dicAccesser[loaderType].Cancel();
        }
    }

    /// <summary>
    /// アクセス中のアクセスをキャンセル（リトライ前の停止用）
    /// </summary>
    public void AccessCancel(Access access)
    {
        // The access's own loaderType picks the component, so it must match the type the access
        // was registered under.
        if (access != null && this.dicAccesser.ContainsKey(access.loaderType))
            this.dicAccesser[access.loaderType].AccessCancel(access);
    }

    //------------------------------------------------------------------------------
    public AccessComponent AccessKeeperSet(ResourceDownLoad dl, Access.LOADER_TYPE loaderType = Access.LOADER_TYPE.Normal, Access.LOADER_TYPE localLoaderType = Access.LOADER_TYPE.DownloadProgress)
    {

        bool isAllLocalResource = true;
        // An empty accessList leaves isAllLocalResource true, so a batch with no resources also
        // takes the local loader type.
        foreach (KeyValuePair<string, ResourceAccess> pair in dl.accessList)
        {
            if (!pair.Value.IsInLocal())
            {
                isAllLocalResource = false;
            }
        }

        if (isAllLocalResource)
        {
            AppDebug.Log("is all Local", "Develop");
            //全部localFileの時は、Downloadの表示をしない。
            loaderType = localLoaderType;
        }


        // Returns null without queuing anything when the chosen type has no component, for
        // instance before Init; callers receive the null.
        AccessComponent accesser = this.dicAccesser.ContainsKey(loaderType) ? this.dicAccesser[loaderType] : null;
        if (null != accesser)
        {
            accesser.AccessKeeperSet(dl);
        }
        return accesser;
    }
    //------------------------------------------------------------------------------
    public AccessComponent AccessSet(Access access, Access.LOADER_TYPE loaderType = Access.LOADER_TYPE.Normal)
    {
        // Same lookup as AccessKeeperSet but for a single access and without the all-local check.
        AccessComponent accesser = this.dicAccesser.ContainsKey(loaderType) ? this.dicAccesser[loaderType] : null;
        if (null != accesser)
        {
            accesser.AccessSet(access);
        }
        return accesser;
    }
    //------------------------------------------------------------------------------
    public void ShowLoader(Access.LOADER_TYPE loaderType)
    {
        if (this.dicAccesser.ContainsKey(loaderType))
        {
            this.dicAccesser[loaderType].ShowLoader();
        }
    }

    //------------------------------------------------------------------------------
    public void HideLoader(Access.LOADER_TYPE loaderType)
    {
        if (this.dicAccesser.ContainsKey(loaderType))
        {
            this.dicAccesser[loaderType].HideLoader();
        }
    }

    //------------------------------------------------------------------------------
    public void ChangeLoader(Access.LOADER_TYPE now, Access.LOADER_TYPE after)
    {
        // Only the current type is looked up; the after type is passed on to that component.
        if (this.dicAccesser.ContainsKey(now))
            this.dicAccesser[now].ChangeLoader(after);
    }

    //------------------------------------------------------------------------------
    public AccessComponent GetAccessComponent(Access.LOADER_TYPE type)
    {
        return dicAccesser.ContainsKey(type) ? dicAccesser[type] : null;
    }


    /// <summary>
    /// シンプルアクセス、ロード完了時にキャッシュも破棄まで行う
    /// </summary>
    public void SimpleAccess(WWW www, Action<WWW> cb = null)
    {
        StartCoroutine(SimpleAccessCore(www, cb));
    }
    private IEnumerator SimpleAccessCore(WWW www, Action<WWW> cb = null)
    {
        // Yielding the WWW resumes the coroutine once the request is done.
        yield return www;

        if (null != cb)
        {
            cb(www);
        }
        // The WWW is disposed right after the callback returns, so the callback must copy out
        // whatever it needs and not keep the object.
        www.Dispose();

    }

    public void DestroyAccesser()
    {
        if (null != this.dicAccesser)
        {
            foreach (KeyValuePair<Access.LOADER_TYPE, AccessComponent> pair in this.dicAccesser)
            {
                AccessComponent component = pair.Value;
                if (component != null)
                {
                    // Destroys the component itself, not the GameObject it sits on.
                    GameObject.Destroy(pair.Value);
                    component = null;
                }
            }
            // Emptying the dictionary lets a later Init create fresh components.
            this.dicAccesser.Clear();
        }



    }

}
