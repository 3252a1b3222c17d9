/*
 * Per-song live record for the user: play state, best score and combo, play, clear and consume
 * counts, and three mission-clear flags. UpdateData assigns only the keys present in the response,
 * converting status from an int and turning each mission value into true when it is above 0.
 * appData writes back the id, state, scores and counts, but not consumeTimes or the mission flags.
 * Derived properties work out mission completion, novelty, and the rank earned by the best score
 * from the master live data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserLiveData : BaseUserData
{
    //=========================================================================
    // constructor
    //=========================================================================
    public UserLiveData() {}

    /// <summary>
    /// A song created as PLAYED starts with one play and one clear, so isNew reports false; other
    /// states leave both counts at 0.
    /// </summary>
    public UserLiveData( int  _liveId, AppDefine.LIVE_PLAY_STATE _status = AppDefine.LIVE_PLAY_STATE.UNPLAYABLE )
    {
        this.liveId = _liveId;
        this.status = _status;
        if (this.status == AppDefine.LIVE_PLAY_STATE.PLAYED)
        {
            this.playCount = 1;
            this.clearCount = 1;
        }
    }

    public UserLiveData( AppData appData )
    {
        UpdateData(appData);
    }

    /// <summary>
    /// Fetched from Cache on every access.
    /// </summary>
    public MstLiveData mstLive{ get { return Cache.mst.GetLiveData(this.liveId); } }

    /// <summary>
    /// ライブID
    /// </summary>
    public int liveId{ get; private set; }

    /// <summary>
    /// ライブの状態
    /// </summary>
    public AppDefine.LIVE_PLAY_STATE status { get; set; }

    /// <summary>
    /// ライブで出した一番高いスコア
    /// </summary>
    public int maxScore{ get; set; }

    /// <summary>
    /// ライブで出した一番高いオーバーヒート数
    /// </summary>
    public int maxCombo{ get; set; }

    /// <summary>
    /// プレイ回数
    /// </summary>
    public int playCount { get; set; }

    /// <summary>
    /// クリア回数
    /// </summary>
    public int clearCount{ get; set; }

    /// <summary>
    /// 消費回数
    /// </summary>
    public int consumeTimes { get; set; }

    /// <summary>
    /// 赤ミッションクリア状態
    /// </summary>
    public bool clearedScoreMission{ get; private set; }

    /// <summary>
    /// 青ミッションクリア状態
    /// </summary>
    public bool clearedComboMission{ get; private set; }

    /// <summary>
    /// オレンジミッションクリア状態
    /// </summary>
    public bool clearedClearCountMission{ get; private set; }

    /// <summary>
    /// 全ミッションクリア
    /// </summary>
    public bool isCompleteMission
    {
        get
        {
            return this.clearedScoreMission && this.clearedComboMission && this.clearedClearCountMission;
        }
    }

    /// <summary>
    /// 新規楽曲かどうか
    /// </summary>
    public bool isNew
    {
        // A record counts as new whenever playCount is 0, whatever its status.
        get { return this.playCount == 0;}
    }

    /// <summary>
    /// 取得したマックススコアによるランク
    /// </summary>
    /// <returns>The grade.</returns>
    public AppDefine.LIVE_RANK maxScoreGrade
    {
        get
        {
            var rank = AppDefine.LIVE_RANK.NONE;
            // Keeps the highest rank by enum value whose required score maxScore reaches,
            // regardless of dictionary order. Example: needs C 1000, B 5000 and A 9000 with
            // maxScore 6000 give B; a score below every threshold gives NONE.
            foreach (KeyValuePair<AppDefine.LIVE_RANK, int> item in this.mstLive.needGradeScoreData)
            {
                int needScore = item.Value;
                if (this.maxScore >= needScore && rank <= item.Key)
                {
                    rank = item.Key;
                }
            }
            return rank;
        }
    }

    //=========================================================================
    // override
    //=========================================================================
    public override void UpdateData(AppData appData)
    {
        appData.GetData("live_id", val=>{this.liveId = (int)val;});
        // Enum.ToObject accepts ints outside the defined states without error.
        appData.GetData("status", val=>{this.status = (AppDefine.LIVE_PLAY_STATE)Enum.ToObject(typeof(AppDefine.LIVE_PLAY_STATE), (int)val);});
        appData.GetData("max_score", val=>{this.maxScore = (int)val;});
        appData.GetData("max_combo", val=>{this.maxCombo = (int)val;});
        appData.GetData("play_count", val=>{this.playCount = (int)val;});
        appData.GetData("clear_count", val=>{this.clearCount = (int)val;});
        appData.GetData("consume_times", val=>{this.consumeTimes = (int)val;});
        // Mission values arrive as numbers, and any value above 0 counts as cleared.
        appData.GetData("mission_s_clear_grade", val=>{this.clearedScoreMission = (int)val > 0;});
        appData.GetData("mission_s_clear_combo", val=>{this.clearedComboMission = (int)val > 0;});
        appData.GetData("mission_s_clear_clear_count", val=>{this.clearedClearCountMission = (int)val > 0;});
    }

    public override AppData appData
    {
        get
        {
            TreeData appData = TreeData.Map;
            appData["live_id"] = this.liveId;
            appData["status"] = (int)this.status;
            appData["max_score"] = this.maxScore;
            appData["max_combo"] = this.maxCombo;
            appData["play_count"] = this.playCount;
            appData["clear_count"] = this.clearCount;
            return appData;
        }
    }
}
