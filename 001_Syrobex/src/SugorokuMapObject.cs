/*
 * In Awake, the configured GameObjects are indexed by name and the serialized array is dropped.
 * UpdateObject then hides every indexed object and shows only those whose names appear in the
 * given master list. Move places the root transform at a world position. Object names must be
 * unique, because Dictionary.Add throws on a duplicate key.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スゴロクのマップ上のオブジェクト(主に動的に生成するオブジェクト)
/// </summary>
[DisallowMultipleComponent]
public class SugorokuMapObject : PrefabBehaviour
{
    [SerializeField]
    private Transform root;

    [SerializeField]
    [DisplayName("配置オブジェクト")]
    private GameObject[] array;

    private Dictionary<string, GameObject> dicObject;

    void Awake()
    {
        dicObject = new Dictionary<string, GameObject>();
        foreach (var obj in array)
        {
            if (null != obj)
            {
                // Null slots are skipped.
                dicObject.Add(obj.name, obj);
            }
        }

        array = null;
    }

    /// <summary>
    /// 移動系
    /// </summary>
    public void Move(Vector3 move)
    {
        root.position = move;
    }
    

    /// <summary>
    /// データ更新
    /// </summary>
    public void UpdateObject(List<MstEventSugorokuMapObjectData> list)
    {
        // Everything is hidden first, so a null or empty list leaves every object hidden.
        foreach (var pair in dicObject)
        {
            pair.Value.SafeActive(false);
        }

        if (null != list)
        {
            foreach (var data in list)
            {
                // Names with no matching object are ignored.
                if (dicObject.ContainsKey(data.name))
                {
                    dicObject[data.name].SafeActive(true);
                }
            }
        }
    }
}
