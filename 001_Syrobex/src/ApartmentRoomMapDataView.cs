/*
 * Collects the room views created by LinkPrefab children, keyed by each LinkPrefab's number, and
 * passes user room data into them. The awake hook registers OnCreateLinkPrefab before the prefabs
 * are created, and that callback fills dicRoomDataView. SetData then matches rooms to views by the
 * same key and records whether any room holds a character.
 */
using Syrobex;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ApartmentRoomMapDataView : PrefabBehaviour, IAwakeLinkPrefabListener
{
    public Dictionary<int, MapRoomDataView> dicRoomDataView = new Dictionary<int, MapRoomDataView>();
    #region プロパティ

    /// <summary>
    /// Stored as given; SetData itself does not read it.
    /// </summary>
    public ApartmentRoomMapListApiData listData { get; private set; }

    /// <summary>
    /// からセットされたかどうかのフラグ
    /// </summary>
    public bool isEmptySet { get; private set; }

    #endregion

    #region NewCreate用処理
    /// <summary>
    /// LinkPrefabのCreateイベントが通知された際に実行されるメソッドを登録
    /// </summary>
    void IAwakeLinkPrefabListener.OnAwakeLinkPrefab(LinkPrefab linkPrefab)
    {
        linkPrefab.createCallback = this.OnCreateLinkPrefab;
    }

    /// <summary>
    /// LinkPrefabのCreateイベントが通知された際に実行されるメソッド
    /// </summary>
    private void OnCreateLinkPrefab(LinkPrefab linkPrefab, GameObject gmo)
    {
        var mapRoomDataView = gmo.GetComponent<MapRoomDataView>();
        if (null != mapRoomDataView)
        {
            // Add throws if two LinkPrefabs with a room view share a number.
            this.dicRoomDataView.Add(linkPrefab.Number, mapRoomDataView);
        }
    }

    #endregion

    #region セッター
    /// <summary>
    /// DataViewListにデータをセットする
    /// </summary>
    public void SetData(IDictionary<int, UserApartmentRoomData> _dicUserRoomData = null, ApartmentRoomMapListApiData _listData = null, Action<MapRoomDataView> mapRoomDataViewAction = null)
    {
        var dicUserRoomData = _dicUserRoomData;
        UserApartmentRoomData userRoomData = null;
        this.listData = _listData;

        // Stays true when the dictionary is null, has no matching keys, or every matched room has
        // charaId 0.
        isEmptySet = true;
        foreach (var viewPair in dicRoomDataView)
        {
            // A view with no matching room, or every view when the dictionary is null, is given
            // null data.
            userRoomData = (dicUserRoomData != null && dicUserRoomData.ContainsKey(viewPair.Key)) ? dicUserRoomData[viewPair.Key] : null;
            viewPair.Value.SetData(userRoomData, mapRoomDataViewAction);
            if (userRoomData != null && userRoomData.charaId != 0)
            {
                isEmptySet = false;
            }
        }
    }
    #endregion

}
