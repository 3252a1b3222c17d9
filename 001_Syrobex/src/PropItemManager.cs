/*
 * Tracks spawned prop items by name. CreatePropItem reuses a pooled view or instantiates a prefab,
 * directly or after a resource load, and InitializePropItem parents it, applies sorting settings
 * and any reserved sprite, and registers it. While playing, LateUpdate destroys and unregisters
 * items whose view reports it is no longer alive. Pause, resume, stop and event calls go to every
 * registered view. Sprite changes for items not yet created can be reserved and are applied when
 * an item with that name registers. Awake must run before the other methods because it creates the
 * dictionaries and the pool root.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Syrobex;

public class PropItemManager : MonoBehaviour 
{
    /// <summary>
    /// Active items keyed by name; a key is added only once because the creation paths check for it
    /// before InitializePropItem adds it.
    /// </summary>
    private Dictionary<string, PropItemView> m_PropItemData = null;

    private enum State
    {
        Play,
        Pause,
    }
    private State m_State;

    /// <summary>
    /// Inactive views parked under m_PoolRoot and keyed by object name; creation looks here before
    /// loading or instantiating.
    /// </summary>
    private Dictionary<string, PropItemView> m_EffectPool = null;
    private Transform m_PoolRoot = null;

    private Dictionary<string,ChangeSpriteData> m_SpritePool = null;

    [DisplayName("リソース読み込み時のルートパス")]
    public string subItemResourceRoot = @"Prefabs/PropItem/";

    /// <summary>
    /// Reused buffer of keys to remove, so LateUpdate does not allocate a new list each frame.
    /// </summary>
    private List<string> removeList = new List<string>();

    private string sortingLayer;
    private int addOrder = 0;

    /// <summary>
    /// Applies the sorting to every current item and stores it so InitializePropItem applies it to
    /// later ones.
    /// </summary>
    public void SetLayerInfo(string _sortingLayer, int _addOrder){
        sortingLayer = _sortingLayer;
        addOrder = _addOrder;

        foreach(var view in m_PropItemData.Values){
            view.SetOrder(addOrder,sortingLayer);
        }
    }

    void Awake()
    {
        m_PropItemData = new Dictionary<string, PropItemView>();

        m_State = State.Play;

        // プールの初期化
        m_EffectPool = new Dictionary<string, PropItemView>();
        m_SpritePool = new Dictionary<string, ChangeSpriteData>();
        var poolObj = new GameObject("PropItemPool");
        poolObj.transform.SetParent(this.transform, false);
        m_PoolRoot = poolObj.transform;
    }

	private void LateUpdate()
	{
		switch (m_State)
		{
            case State.Play:
			{
				// Keys are only collected here because removing from a Dictionary while
				// enumerating it would throw; removal happens after the loop.
				foreach ( string key in m_PropItemData.Keys)
				{
                    PropItemView baseData = m_PropItemData[key];

                    if (RemoveByEffectAlive(baseData))
					{
						removeList.Add(key);
					}
				}
				if (0 < removeList.Count)
				{
					foreach (string remKey in removeList)
					{
                        Destroy(m_PropItemData[remKey].gameObject);
                        m_PropItemData.Remove(remKey);
					}
					removeList.Clear();
				}
				break;
			}
		default:
			break;
		}
	}


    public void PauseEffect()
    {
        // With Play as 0 and Pause as 1, this test passes only while playing, so repeated pauses
        // do nothing.
        if ((m_State & State.Pause) == 0)
        {
            foreach (var view in m_PropItemData.Values)
            {
                view.Pause();
            }
            m_State = State.Pause;

        }
    }

    public void ResumeEffect()
    {
        if (m_State == State.Pause)
        {
            foreach (var view in m_PropItemData.Values)
            {
                view.Resume();
            }
            m_State = State.Play;            

        }
    }

    public void EndAll()
    {
        foreach ( var view in m_PropItemData.Values)
        {
            view.Stop();
        }
    }

    /// <summary>
    /// PropItemのイベントを設定します
    /// </summary>
    /// <param name="targetName">対象のPropItemを特定する任意の名称</param>
    /// <param name="eventName">イベントに指定されたStateへ遷移する名称</param>
    public void SetEvent(string targetName ,string eventName)
    {
        if (m_PropItemData.ContainsKey(targetName))
        {
            m_PropItemData[targetName].SetEvent(eventName);
        }
    }

    /// <summary>
    /// 全てのPropItemのイベントを設定します
    /// </summary>
    /// <param name="eventName">イベントに指定されたStateへ遷移する名称</param>
    public void SetEventAll(string eventName)
    {
        foreach ( var view in m_PropItemData.Values)
        {
            view.SetEvent(eventName);
        }
    }


    /// <summary>
    /// 指定されたPrefabからPropItemを生成してリストで保持する
    /// </summary>
    /// <param name="prefab">生成するpropItemのPrefab。</param>
    /// <param name="parent">生成したpropItemの親。</param>
    /// <param name="priority">レイヤーの表示順位。</param>
    /// <param name="layer">描画レイヤー</param>
    public PropItemView CreatePropItem(GameObject prefab, Transform parent, int priority = 0, int layer = -1)
    {
        // The prefab's name is the registry key, so a second request for the same prefab returns
        // the existing view instead of a new one.
        string key = prefab.name;

        if (m_PropItemData.ContainsKey(key))
        {
            // 既に出力されているケースはnewしない
            AppDebug.Log("すでに生成済みです。新しいオブジェクトは作成されませんでした。", "Develop");
            return m_PropItemData[key];
        }

        bool isFirst = true;

        // A pooled view is passed as recycle, so InitializePropItem reactivates and plays it; a
        // freshly instantiated one is only parented and registered.
        PropItemView subData = GetEffectDataFromPool(key);
        if (null == subData)
        {
            m_EffectPool.Remove(key);
            var obj = ObjectManager.Instantiate(prefab);
            subData = obj.GetComponentInChildren<PropItemView>();
            isFirst = false;
        }


        return InitializePropItem(subData, prefab.name, isFirst , parent, priority, layer);
    }


    /// <summary>
    /// 指定されたPrefab名からPropItemを生成してリストで保持する
    /// </summary>
    /// <param name="prefabPath">生成するpropItemのPrefabのファイル名。</param>
    /// <param name="parent">生成したpropItemの親。</param>
    /// <param name="callback">生成が完了した時に呼び出されるメソッド。</param>
    /// <param name="priority">レイヤーの表示順位。</param>
    /// <param name="layer">描画レイヤー</param>
    public void CreatePropItem(string prefabPath, Transform parent, System.Action<PropItemView> callback = null, int priority = 0 ,int layer = -1)
    {
        this.WaitCreatePropItem(prefabPath, parent, callback, priority, layer);
    }

    private void WaitCreatePropItem(string prefabPath ,Transform parent, System.Action<PropItemView> callback, int priority , int layer)
    {
        // This check uses the full path, while the pool lookup below uses only the file name; for
        // example "Room/Lamp" is looked up in the pool as "Lamp".
        if (m_PropItemData.ContainsKey(prefabPath))
        {
            // 既に出力されているケースはnewしない
            if (null != callback)
            {
                callback(m_PropItemData[prefabPath]);
            }
        }
        else
        {
            string key = Path.GetFileName(prefabPath);
            bool isFirst = true;

            PropItemView subData = GetEffectDataFromPool(key);
            if (null == subData)
            {
				// The prefab is loaded relative to subItemResourceRoot and passed to the
				// GameObject overload, which keys the item by the prefab's name; the callback runs
				// from the load's completion handler.
				AppUtility.Load<GameObject>(subItemResourceRoot + prefabPath, (obj)=>{
	                subData = CreatePropItem(obj, parent, priority, layer);
	                if (null != callback)
	                {
	                    callback(subData);
	                }
				}, Cache.CACHE_TYPE.PANEL);
            }
            else
            {
                subData = InitializePropItem(subData, prefabPath, isFirst, parent, priority, layer);
                if (null != callback)
                {
                    callback(subData);
                }
            }
        }
    }


    /// <summary>
    /// PropItemで出力されているTextureを変更する機能
    /// </summary>
    public void SetSpriteForPropItem(string propItemName, string targetSpriteObjectName, Sprite setSprite , bool isReserve)
    {
        // An existing item changes at once. Otherwise, with isReserve, the change is stored,
        // replacing any earlier reservation for that name, and applied when the item registers;
        // with isReserve false nothing happens.
        if (m_PropItemData.ContainsKey(propItemName))
        {
            SetSprite(m_PropItemData[propItemName],targetSpriteObjectName, setSprite);    
        }
        else if(isReserve)
        {
            var reserveData = new ChangeSpriteData();
            reserveData.sprite = setSprite;
            reserveData.SpriteObjctName = targetSpriteObjectName;
            m_SpritePool[propItemName] = reserveData;
        }
    }

    /// <summary>
    /// 指定されたPrefab名からPropItemを生成してリストで保持する
    /// </summary>
    /// <param name="subItem">生成するpropItemのPrefab。</param>
    /// <param name="itemName">PropItemのリスト型Dictionaryのキーの値になる文字列。</param>
    /// <param name="priority">レイヤーの表示順位。</param>
    private PropItemView InitializePropItem(PropItemView subItem, string itemName, bool recycle, Transform parent, int priority, int layer = -1)
    {
        // Only positive layers are applied, so the default -1 and layer 0 leave the object's layer
        // unchanged.
        if(0<layer)
            subItem.gameObject.SetLayer(layer);

        // A null parent logs and returns null without registering the item, so a creation callback
        // then receives null.
        if (null == parent)
        {
            Debug.LogWarning("not assign parent. obj=" + subItem.gameObject.name);
            return null;
        }

        if (addOrder != 0 || sortingLayer != string.Empty) {
            subItem.SetOrder(addOrder, sortingLayer);
        }

        subItem.gameObject.transform.SetParent(parent, false);

        if (recycle)
        {
            subItem.gameObject.SetActive(true);
            subItem.Play();
        }

		subItem.gameObject.name = string.Format("{0}",itemName);

        // Dictionary.Add throws on an existing key; the public creation paths check the key first.
        m_PropItemData.Add(itemName, subItem);

        // A sprite reserved through SetSpriteForPropItem for this name is applied now and dropped
        // from the reservations.
        if (m_SpritePool.ContainsKey(itemName))
        {
            SetSprite(subItem, m_SpritePool[itemName].SpriteObjctName, m_SpritePool[itemName].sprite);
            m_SpritePool.Remove(itemName);
        }

        subItem.isFirst = false;

        return subItem;
    }

    private PropItemView GetEffectDataFromPool(string effectName)
    {
        if (m_EffectPool.ContainsKey(effectName))
        {
            return m_EffectPool[effectName];
        }

        return null;
    }


    /// <summary>
    /// Parks a view under the pool root, inactive, keyed by its object name. If a different view
    /// already holds that key, the incoming view is destroyed and the key removed instead of
    /// keeping two.
    /// </summary>
    private void SetEffectDataToPool(PropItemView data)
    {
        if (null != data)
        {
            if (m_EffectPool.ContainsKey(data.name))
            {
                var dictData = m_EffectPool[data.name];

                if (null == dictData || data == dictData)
                {
                    data.gameObject.transform.SetParent(m_PoolRoot, false);
                    data.gameObject.SetActive(false);

                    m_EffectPool[data.name] = data;
                }
                else
                {
                    Destroy(data.gameObject);
                    m_EffectPool.Remove(data.name);
                }
            }
            else
            {
                data.gameObject.transform.SetParent(m_PoolRoot, false);
                data.gameObject.SetActive(false);

                m_EffectPool.Add(data.name, data);
            }
        }
    }

    /// <summary>
    /// PropItemで出力されているTextureを変更する機能
    /// </summary>
    private void SetSprite(PropItemView targetView, string targetSpriteObjectName, Sprite setSprite)
    {
        // Searches all child SpriteRenderers, inactive ones included, and takes the first whose
        // object name matches; with no match the sprite is unchanged.
        var changeSpriteObject = UtilSystem.CastCollectionToList(targetView.GetComponentsInChildren<SpriteRenderer>(true)).Find(spRenderer =>{ return spRenderer.name == targetSpriteObjectName;});
        if(changeSpriteObject!=null) changeSpriteObject.sprite = setSprite;
    }


    /// <summary>
    /// True when the view is no longer alive, which marks it for removal in LateUpdate.
    /// </summary>
    private bool RemoveByEffectAlive(PropItemView a)
    {
        return !a.isAlive;
    }

    /// <summary>
    /// A sprite change held until the named prop item is created.
    /// </summary>
    private struct ChangeSpriteData
    {
        public string SpriteObjctName;
        public Sprite sprite;
    }
}
