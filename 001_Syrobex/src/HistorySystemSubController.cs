/*
 * Keeps a list of history entries and builds one scroll row per entry through the data view list
 * component. Each row is set up with two callbacks supplied by the caller. Callers fill the list
 * with HistoryListClear and HistoryListAdd before InitHistoryList, which stores the callbacks and
 * then builds the rows. A separate load flag can be set, cleared and read by callers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class HistorySystemSubController : PrefabBehaviour
{
    /// <summary> ビュー管理 </summary>
    [SerializeField, DisplayName("ビュー管理")]
    protected DataViewListScrollComponent dataViewList;

    /// <summary> 贈与履歴リスト </summary>
    protected List<UserHistoryData> historyList = new List<UserHistoryData>();

    /// <summary>
    /// Stored before any rows are built, because HistoryListSetting hands both callbacks to every
    /// row.
    /// </summary>
    protected Action<FriendParamData> OtherPlayerInfoCallBack;

    protected Action<FriendParamData> FriendActtionCallBack;

    bool isLoad = false;

    /// <summary>
    /// 渡された情報で更新
    /// </summary>
    /// <param name="OtherPlayerInfoCallBack">アバターを押した時の反応</param>
    /// <param name="FriendActtionCallBack">フレンドボタンを押した時の反応</param>
    public void InitHistoryList(Action<FriendParamData> OtherPlayerInfoCallBack, Action<FriendParamData> FriendActtionCallBack)
    {
        this.OtherPlayerInfoCallBack = OtherPlayerInfoCallBack;
        this.FriendActtionCallBack = FriendActtionCallBack;
        HistorySystemListInit();
    }

    #region プライベートメソッド
    /// <summary> 贈与履歴リストの初期化 </summary>
    protected void HistorySystemListInit()
    {
        // Passes the shared list itself; HistoryListSetting runs for each prefab created from it.
        dataViewList.InitData(historyList, "Prefabs/Commu/Parts/HistoryListDataView", HistoryListSetting);
    }

    /// <summary>
    /// アバター一覧を作る関数
    /// </summary>
    /// <param name="prefabComponent">プレハブ</param>
    /// <param name="data">贈与されたデータ</param>
    void HistoryListSetting(PrefabBehaviour prefabComponent, object data)
    {
        // Each row receives its entry and the stored callbacks, and is then told to appear.
        UserHistoryData hd = (data as UserHistoryData);
        HistoryListDataViewContoroller hdView = (prefabComponent as HistoryListDataViewContoroller);
        hdView.InitHistoryListData(hd, OtherPlayerInfoCallBack, FriendActtionCallBack);
        hdView.ViewWillApper();
    }
    #endregion

    #region 贈与リスト管理
    /// <summary> 贈与リストの初期化 </summary>
    public void HistoryListClear()
    {
        historyList.Clear();
    }

    /// <summary> プレイヤーを贈与リストに入れる </summary>
    /// <param name="uHistoryPlayerData">贈与リストに入れる</param>
    public void HistoryListAdd(UserHistoryData uHistoryPlayerData)
    {
        historyList.Add(uHistoryPlayerData);
    }
    #endregion

    /// <summary>
    /// Loadフラグがオンか確認する
    /// </summary>
    public bool LoadFlgChecker()
    {
        // Returns the flag as is; it starts false and changes only through LoadFlgOn and
        // LoadFlgOff.
        if(isLoad )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loadフラグをオンにする
    /// </summary>
    public void LoadFlgOn()
    {
        isLoad = true;
    }

    /// <summary>
    /// Loadフラグをオフにする
    /// </summary>
    public void LoadFlgOff()
    {
        isLoad = false;
    }

    /// <summary>
    /// データビューリストコンポーネントを返す
    /// </summary>
    /// <returns>データビューリストコンポーネント</returns>
    public DataViewListScrollComponent GetDataViewComponent()
    {
        return dataViewList;
    }
}
