/*
 * Shows one closeness reward tier: a closeness label, one item view per reward entry, and a
 * background and marks chosen by comparing the tier with the character's intimacy. SetData
 * destroys the item views from the previous call, derives the tier level from the first entry,
 * builds the items, and then sets the state and the background. The background comes from sprBgs,
 * indexed by STATE in the order ACHIEVED, NEXT, NOT_ACHIEVED.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// 報酬リストを表示するビュー
/// </summary>
public class ClosenessRewardDataView : PrefabBehaviour {

    private enum STATE{
        ACHIEVED,　//達成済み
        NEXT,　//達成可能　次の報酬プレゼント状態
        NOT_ACHIEVED,　//未達成
    }

    [SerializeField, DisplayName("報酬リスト親オブジェク")] Transform rewardListRoot;
    [SerializeField, DisplayName("達成マーク")] GameObject objAchievedMark;
    [SerializeField, DisplayName("受取済みマーク")] GameObject objRecivedMark;
    [SerializeField, DisplayName("親密度")] Text txtCloseness;
    [SerializeField, DisplayName("報酬プレハブ")] GameObject rewardPrefab;
    [SerializeField, DisplayName("背景")] Image imgBg;
    [SerializeField, DisplayName("背景画像")] Sprite[]sprBgs;

    List<ItemDataView> rewardPrefabs = new List<ItemDataView>();
    int closeness;
    STATE state = STATE.NOT_ACHIEVED;
    const int ADD_CLOSENESS = 100;
    //次の報酬リスト
    bool isNextReward =false;

    public void SetData(List<MstCharaClosenessRewardData> list , UserCharaData charaData, bool isNextReward, System.Action<ItemDataView>callback)
    {
        Clear();
        // The list must hold at least one entry, and every entry is shown under the first entry's
        // closeness value.
        this.closeness = CalculateCloseness(list[0].closeness);
        this.isNextReward = isNextReward;

        txtCloseness.SetLabel(string.Format("親密度{0}", this.closeness));
        foreach(var data in list)
        {
            AddRewardObject( data , callback );
        }
        SetInfo( charaData );
        // sprBgs needs three sprites, one per STATE value, with NEXT at index 1.
        imgBg.sprite = this.sprBgs[(int)this.state];
    }

    void AddRewardObject( MstCharaClosenessRewardData mst , System.Action<ItemDataView>callback)
    {
        // Reward views are created fresh on each SetData and destroyed in Clear; they are not
        // pooled.
        var obj = ObjectManager.Instantiate(rewardPrefab, rewardListRoot);
        var component = obj.GetComponent<ItemDataView>();
        rewardPrefabs.Add(component);
        component.InitItemData( mst.itemData , mst.itemCount , callback , null );
        component.ViewWillApper();
    }

    void SetInfo(UserCharaData charaData)
    {
        // A null character counts as intimacy 0, which converts to level 1.
        int closeness = charaData != null ? charaData.intimacy : 0;
        this.SetState( CalculateCloseness( closeness ) );

        if (state == STATE.ACHIEVED)
        {
            this.SetAchieved();
        }
    }

    private void SetAchieved()
    {
        objAchievedMark.SetActive(true);
        objRecivedMark.SetActive(true);
    }

    private void SetState( int currentCloseness)
    {
        // NEXT applies only to the tier flagged as the next reward that has not been reached yet.
        // For example, tier 3 with current level 2 is NEXT, and it is NOT_ACHIEVED without the
        // flag.
        if( this.isNextReward && this.closeness > currentCloseness )
        {
            this.state = STATE.NEXT;
            return;
        }

        if( this.closeness <= currentCloseness ) 
        {
            this.state =  STATE.ACHIEVED;
        }
        else if( this.closeness > currentCloseness )
        {
            this.state = STATE.NOT_ACHIEVED;
        }
    }

    /// <summary>
    /// データ上の親密度を変換
    /// </summary>
    int CalculateCloseness( int closeness)
    {
        // Integer division maps raw values to levels in steps of 100, starting at 1: 0 and 99 give
        // 1, 100 gives 2, and 250 gives 3.
        return (closeness + ADD_CLOSENESS) / ADD_CLOSENESS;
    }

    private void Clear()
    {
        // Marks are hidden here, and only SetAchieved shows them again.
        objAchievedMark.SetActive(false);
        objRecivedMark.SetActive(false);
        foreach(var i in rewardPrefabs)
        {
            UnityEngine.Object.Destroy(i.gameObject);
        }
        rewardPrefabs.Clear();
    }
}
