/*
 * Tracks one growth-board panel for the user: its master record, whether it is released, and the
 * ids of the conditions cleared so far. UpdateGrowthData merges newly reported condition ids.
 * canRelease compares them against the panel's master conditions, which are fetched lazily from
 * Cache on first use.
 */
using System.Collections.Generic;

// ユーザが所持しているグロース盤のパネル情報
public class UserGrowthBoardPanelData
{
    /// <summary>
    /// 保存データのキー
    /// </summary>
    public static class KEY {
        public const string BOARD_ID = "board_id";
        public const string GROWTH_BOARD_PANEL_ID = "panel_id";
    }

    /// <summary>
    /// UpdateGrowthData keeps this list free of duplicates.
    /// </summary>
    private List<int> clearedConditions;
    private List<MstGrowthBoardPanelConditionData> mstConditions;
    
    public UserGrowthBoardPanelData(MstGrowthBoardPanelData mstPanelData)
    {
        this.mstPanel = mstPanelData;
        this.isReleased = false;
        this.clearedConditions = new List<int>();
    }

    public MstGrowthBoardPanelData mstPanel
    {
        get; 
        private set;
    }

    public bool isReleased
    { 
        get;
        set; 
    }

    public bool canRelease
    {
        get 
        {
            // Loaded once, then reused on every later read.
            if (mstConditions == null)
            {
                mstConditions = Cache.mst.GetGrowthBoardCondition(mstPanel.conditionGroupId);
            }

            // The conditionGroupId of every master condition must appear among the cleared ids; an
            // empty condition list yields true.
            for (int i = 0; i < mstConditions.Count; i++)
            { 
                var mayExceptionId = mstConditions[i].conditionGroupId; 
                var isCleared = this.clearedConditions.Contains(mayExceptionId);
                if(!isCleared)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public void UpdateGrowthData(bool isCleared, List<int> releasedConditionIds)
    {
        this.isReleased = isCleared;
        // A null list only updates isReleased, and ids already present are skipped.
        if (releasedConditionIds != null)
        {
            foreach (int id in releasedConditionIds)
            {
                if (!this.clearedConditions.Contains(id))
                {
                    this.clearedConditions.Add(id);
                }
            }
        }
    }
}
