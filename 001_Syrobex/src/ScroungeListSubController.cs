/*
 * Collects players into a list and builds one scroll row per player through the data view list
 * component, passing each row the two stored callbacks. Callers store the callbacks with
 * InitScroungeList, fill and optionally sort the list, then call CommuSystemListInit to build the
 * rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScroungeListSubController : PrefabBehaviour
{
    /// <summary> サブビュー管理 </summary>
    [SerializeField, DisplayName("サブビュー管理")]
    DataViewListScrollComponent subDataViewList;

    /// <summary> スクロンジリスト</summary>
    private List<UserScroungePlayerData> scroungeList = new List<UserScroungePlayerData>();

    Action<FriendParamData> OtherPlayerInfoCallBack;
    Action<UserScroungePlayerData> HandoutCallBack;

    /// <summary>
    /// 渡された情報で更新
    /// </summary>
    /// <param name="OtherPlayerInfoCallBack">アバターを押した時の反応</param>
    /// <param name="HandoutCallBack">贈与ボタンを押した時の反応</param>
    public void InitScroungeList(Action<FriendParamData> OtherPlayerInfoCallBack, Action<UserScroungePlayerData> HandoutCallBack)
    {
        // Only stores the callbacks; rows are built later by CommuSystemListInit.
        this.OtherPlayerInfoCallBack = OtherPlayerInfoCallBack;
        this.HandoutCallBack = HandoutCallBack;
    }

    #region スクロンジリスト管理
    /// <summary> スクロンジリストの消去 </summary>
    public void ScroungeListClear()
    {
        scroungeList.Clear();
    }

    /// <summary> プレイヤーをスクロンジリストに入れる </summary>
    /// <param name="uScroungePlayerData">スクロンジリストに入れる</param>
    public void ScroungeListAdd(UserScroungePlayerData uScroungePlayerData)
    {
        scroungeList.Add(uScroungePlayerData);
    }

    /// <summary> スクロンジリストの中身を整理する </summary>
    public void ScroungeListSort()
    {
        // Orders players by ascending userId; e.g. ids 7 and 3 give a positive comparison, so 3
        // comes first.
        scroungeList.Sort((a, b) => { return a.userId - b.userId; });
    }
    #endregion

    #region プライベートメソッド
    /// <summary> スクロンジリストの初期化 </summary>
    public void CommuSystemListInit()
    {
        subDataViewList.InitData(scroungeList, "Prefabs/Commu/Parts/ScroungeListDataView", ScroungeListSetting);
    }

    /// <summary>
    /// スクロンジ一覧を作る関数
    /// </summary>
    /// <param name="prefabComponent">プレハブ</param>
    /// <param name="data">スクロンジデータ</param>
    void ScroungeListSetting(PrefabBehaviour prefabComponent, object data)
    {
        // Each row gets its player entry plus both callbacks, and is then told to appear.
        UserScroungePlayerData sd = data as UserScroungePlayerData;
        ScroungeListDataView sdView = (prefabComponent as ScroungeListDataView);
        sdView.InitCommuListData(sd, OtherPlayerInfoCallBack, HandoutCallBack);
        sdView.ViewWillApper();
    }
    #endregion
}
