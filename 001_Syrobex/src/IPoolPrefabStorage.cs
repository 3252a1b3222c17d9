/*
 * Lets a pool check visibility, position, initialise and instantiate prefab entries described by a
 * shared list of content info records.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IPoolPrefabStorage
{
    List<PoolPrefabContentsInfo> contentsInfoList { get; set; }

    bool IsDisplay(PoolPrefabContentsInfo info);
    void UpdateTranceform(PoolPrefabContentsInfo info);
    void DataViewInit(PoolPrefabContentsInfo info);
    PrefabBehaviour Instantiate(PoolPrefabContentsInfo info, Transform parent);
}
