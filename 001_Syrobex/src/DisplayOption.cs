/*
 * Describes a prefab to display: its path, a preload downloader, default title and message
 * entries, and the PrefabBehaviour once one is attached. Every constructor sets empty title and
 * message defaults and then calls the virtual InitPreLoad through InitPreLoadBase. That call runs
 * before a subclass constructor body, so fields set in that body are not yet assigned inside
 * InitPreLoad.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class DisplayOption
{
    protected string _prefabPath;
    public ResourceDownLoad preDownload;

    /// <summary>
    /// Holds the title and message keys, both set to string.Empty by every constructor.
    /// </summary>
    public IDictionary<string, object> _default;
    public DisplayOption()
    {
        _prefabPath = string.Empty;
        preDownload = new ResourceDownLoad();

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("title", string.Empty);
        d.Add("message", string.Empty);
        _default = d;

        InitPreLoadBase();
    }

    public DisplayOption(string prefabPath)
    {
        _prefabPath = string.Empty;
        preDownload = new ResourceDownLoad();

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("title", string.Empty);
        d.Add("message", string.Empty);
        _default = d;

        _prefabPath = prefabPath;

        InitPreLoadBase();
    }
    public DisplayOption(string prefabPath, AppData _data)
    {
        _prefabPath = string.Empty;
        preDownload = new ResourceDownLoad();

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("title", string.Empty);
        d.Add("message", string.Empty);
        _default = d;

        _prefabPath = prefabPath;

        InitPreLoadBase();
    }
    /// <summary>
    /// Virtual, so subclasses can compute the path instead of using the constructor argument.
    /// </summary>
    virtual public string prefabPath
    {
        get
        {
            return _prefabPath;
        }
    }

    public PrefabBehaviour behaviour { get; protected set; }

    /// <summary>
    /// 注意事項：事前ロードしない
    /// </summary>
    public void InitPreLoadBase()
    {
        InitPreLoad();
    }

    protected virtual void InitPreLoad()
    {
    }

    public void SetBehaviour(PrefabBehaviour prefabBehavior)
    {
        behaviour = prefabBehavior;
    }

    /// <summary>
    /// Goes through PrefabBehaviour.CastPrefabBehaviour with the stored behaviour, which stays null
    /// until SetBehaviour is called.
    /// </summary>
    public T GetBehaviour<T>() where T : PrefabBehaviour
    {
        return PrefabBehaviour.CastPrefabBehaviour<T>(behaviour);
    }

    /// <summary>
    /// Returns null when the option is null or not a T, so callers must check the result.
    /// </summary>
    public static T CastDisplayOption<T>(DisplayOption dispOpt) where T : DisplayOption
    {
        if (dispOpt == null)
        {
            return default(T);
        }
        if (!(dispOpt is T))
        {
            return default(T);
        }

        return dispOpt as T;
    }
}
