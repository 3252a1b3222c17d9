/*
 * Holds a user's progress in one event: tokens, points before and after, ranking, received reward
 * ids, cleared mission rewards, story ids and released stories. UpdateData reads the scalar fields
 * from the nested "event_user_data" node and everything else from the top level of the same
 * appData. The two received-reward sets are emptied and refilled only when their key is present.
 * The other lists are rebuilt on every call. mstEvent looks up the event's master data in
 * Cache.mst by eventId on each access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserEventData : BaseUserData
{
    public int eventId { set; get; }
    public int tokenItemNum { set; get; }
    public int tokenItemNumBefore { set; get; }
    public int eventPt { set; get; }
    public int eventPtBefore { set; get; }
    public int eventPtBonus { set; get; }
    public bool receiveRankReward { set; get; }
    public bool isInitialized { set; get; }
    public int rank { set; get; }   // ランキング順位
    public long totalEventPt { set; get; }  // 累計日替わりポイント

    // 受け取ったポイント報酬
    public HashSet<int> recievedPointRewardIds = new HashSet<int>();
    public HashSet<int> recievedTotalPointRewradIds = new HashSet<int>();

    // クリアしたミッションポイント報酬
    public List<int> clearPointRewardIds = new List<int>();
    public List<int> getMainStoryIds = new List<int>();

    // 解放されたお話
    public List<ReleaseStory> releasedStoryList;
    public ReleaseStory lastReleaseStory;

    /// <summary>
    /// Leaves releasedStoryList and lastReleaseStory null, and the id collections empty.
    /// </summary>
    public UserEventData() { }

    public UserEventData(AppData appData)
    {
        this.UpdateData(appData);
    }

    /// <summary>
    /// イベントマスターデータ
    /// </summary>
    /// <value>The mst event.</value>
    public MstEventData mstEvent
    {
        get
        {
            return Cache.mst.GetEventData(this.eventId);
        }
    }

    public override void UpdateData(AppData appData)
    {
        // Read through the indexer, so "event_user_data" is expected in every update. The fields
        // inside it are set only when their own keys are present.
        var data = appData["event_user_data"];
        data.GetData("event_id", (val) => this.eventId = (int)val);
        data.GetData("token_item_num", (val) => this.tokenItemNum = (int)val);
        data.GetData("token_item_num_before", (val) => this.tokenItemNumBefore = (int)val);
        data.GetData("event_point", (val) => this.eventPt = (int)val);
        data.GetData("event_point_before", (val) => this.eventPtBefore = (int)val);

        data.GetData("event_point_bonus", (val) => this.eventPtBonus = (int)val);

        // 報酬取得
        data.GetData("receive_ranking_reward", (val) => this.receiveRankReward = (bool)val);
        // 初期化チェック
        data.GetData("is_initialized", (val) => this.isInitialized = (bool)val);
        // ランキング順位
        data.GetData("rank", (val) => this.rank = (int)val);

        // 受け取った報酬
        if (appData.ContainsKey("recieved_point_reward_ids"))
        {
            // Cleared only when the key exists, so an update without it keeps the ids from the
            // last update.
            this.recievedPointRewardIds.Clear();
            foreach(AppData wk in appData["recieved_point_reward_ids"].getArray)
            {
                this.recievedPointRewardIds.Add((int)wk);
            }
        }
        if (appData.ContainsKey("recieved_total_point_reward_ids"))
        {
            this.recievedTotalPointRewradIds.Clear();
            foreach (AppData wk in appData["recieved_total_point_reward_ids"].getArray)
            {
                this.recievedTotalPointRewradIds.Add((int)wk);
            }
        }

        // クリアしたミッションポイント報酬
        this.clearPointRewardIds = new List<int>();
        if (appData.ContainsKey("clear_point_reward"))
        {
            foreach (AppData wk in appData["clear_point_reward"].getArray)
            {
                this.clearPointRewardIds.Add((int)wk);
            }
        }

        this.getMainStoryIds = new List<int>();
        if (appData.ContainsKey("get_main_story_ids"))
        {
            foreach (AppData wk in appData["get_main_story_ids"].getArray)
            {
                this.getMainStoryIds.Add((int)wk);
            }
        }


        // The list is replaced on every call, but lastReleaseStory is not reset here. It keeps its
        // earlier value and only moves to a released story whose mainStoryId is the same or
        // higher.
        this.releasedStoryList = new List<ReleaseStory>();
        if (appData.ContainsKey("released_story"))
        {
            foreach (AppData wk in appData["released_story"].getArray)
            {
                var newStory = new ReleaseStory(wk);
                this.releasedStoryList.Add(newStory);

                // Entries that are not released are still listed, but they never become
                // lastReleaseStory.
                if (newStory.released)
                {
                    if (this.lastReleaseStory != null)
                    {
                        // With <=, a later entry with the same id wins. For released ids 3, 7, 5,
                        // the result is the story with id 7.
                        if (this.lastReleaseStory.mainStoryId <= newStory.mainStoryId)
                        {
                            this.lastReleaseStory = newStory;
                        }
                    }
                    else
                    {
                        this.lastReleaseStory = newStory;
                    }
                }
            }

            // main_story_id昇順
            this.releasedStoryList.Sort((a, b) => a.mainStoryId - b.mainStoryId);
        }

        // 日替わりイベント用
        if (appData.ContainsKey("total_event_point")) {
            // Set only when the key is present; otherwise the total from an earlier update stays.
            this.totalEventPt = (long)appData["total_event_point"];
        }
    }
}
