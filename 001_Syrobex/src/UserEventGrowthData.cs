/*
 * Holds a user's stage progress in a growth event, with the missions of each stage. UpdateData
 * reads the event and stage fields and sets selectStageNo from stageNo only while it is not yet
 * positive. It then rebuilds dicMission from "stage_array", mapping each stage number to its
 * mission objects. selectStageData finds the selected stage in the master list, and
 * CheckMissionComplete tests one stage's missions. appData returns an empty map.
 */
using System.Collections.Generic;

public class UserEventGrowthData : BaseUserData
{
    public int eventId;
    public int stageNo;
    public int stageStatus;
    public int liveStatus;

    public MstEventGrowthStageData selectStageData
    {
        get
        {
            var list =Cache.mst.GetEventGrowthStageList(eventId);
            // selectStageNo counts from 1, so stage 1 reads index 0. A value of 0 or one past the
            // list's count throws.
            return list[selectStageNo-1];
        }
    }

    public int selectStageNo;
    /// <summary>
    /// A stage status of 0 means the stage is locked.
    /// </summary>
    public bool isLock { get { return 0 == stageStatus; } }

    public Dictionary<int, UserEventGrowthMissionData[]> dicMission = new Dictionary<int, UserEventGrowthMissionData[]>();

    public UserEventGrowthData(AppData appData)
    {
        UpdateData(appData);
    }

    public override void UpdateData(AppData appData)
    {
        appData.GetData("event_id", (val) => this.eventId = (int)val);
        appData.GetData("stage_no", (val) =>
        {
            this.stageNo = (int)val;
        });
        appData.GetData("status", (val) => this.stageStatus = (int)val);
        appData.GetData("live_status", (val) => this.liveStatus = (int)val);

        // Keeps the player's chosen stage across later updates, and falls back to the current
        // stage only when nothing is chosen yet.
        if(0 >= selectStageNo)
        {
            selectStageNo = stageNo;
        }

        this.dicMission.Clear();
        if (appData.ContainsKey("stage_array"))
        {
            foreach (AppData data in appData["stage_array"].getArray)
            {
                // This local variable hides the stageNo field inside the loop.
                int stageNo = (int)data["stage_no"];

                // A stage number seen twice is reset to null, so the later entry replaces the
                // earlier one.
                if (this.dicMission.ContainsKey(stageNo))
                {
                    this.dicMission[stageNo] = null;
                }
                else { 
                    this.dicMission.Add(stageNo, null);
                }
                // A stage with no missions keeps a null value rather than an empty array.
                int len = data["mission_array"].Count.Value;
                if (0 < len)
                {
                    UserEventGrowthMissionData[] array = new UserEventGrowthMissionData[len];
                    int i = 0;
                    foreach (AppData dataInner in data["mission_array"].getArray)
                    {
                        // Each mission gets the eventId read earlier in this same call.
                        array[i] = new UserEventGrowthMissionData(eventId, dataInner);
                        ++i;
                    }
                    this.dicMission[stageNo] = array;
                }
            }
        }
    }

    /// <summary>
    /// データ登録用AppData
    /// </summary>
    /// <value>The app data.</value>
    public override AppData appData
    {
        get
        {
            var result = TreeData.Map;
            return result;
        }
    }

    public UserEventGrowthMissionData[] GetMissionArray(int stageNo)
    {
        // Returns null both for an unknown stage and for a stage without missions.
        if (this.dicMission.ContainsKey(stageNo)) {
            return this.dicMission[stageNo];
        }
        return null;
    }

    public bool CheckMissionComplete( int stageNo )
    {
        var missionArray = GetMissionArray(stageNo);

        if(null != missionArray) {
            bool result = true;
            foreach (var data in missionArray)
            {
                // A mission counts only if it is cleared both now and before. For example, a
                // mission cleared now but not before makes the result false. A stage with no
                // mission array returns false.
                if ( ! data.isCleared || ! data.isClearedBefore)
                {
                    result = false;
                }
            }
            return result;
        }

        return false;
    }
}
