/*
 * Holds one play's score and judgement counters in ObscuredTypes values, which the anti-cheat
 * library keeps encoded in memory. Score and IsPerfectCombo derive end-card values from them;
 * IsPerfectCombo needs the full-combo flag and a longest combo equal to the GREAT count.
 * GetAppData and LoadAppData save and restore the counters under matching keys.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class RungameContext
{
    // エンドカード表示時に必要な情報
    public ObscuredBool IsPerfectCombo { get { return isFullCombo && maxCombo == greatCount; } }
    public ObscuredInt Score
    {
        get
        {
            // The bonus rounds up: gameScore 1000 with specificValue 0.15 gives 150, so Score is
            // 1150. Under auto play the total is capped at needScoreS.
            ObscuredInt bonusScore = (ObscuredInt)UnityEngine.Mathf.CeilToInt(gameScore * specificValue);
            ObscuredInt ret = gameScore + bonusScore;

            if (RungameInterface.Instance.IsAutoPlay && ret > needScoreS)
            {
                ret = needScoreS;
            }

            return ret;
        }
    }

    public ObscuredInt gameScore;
    public ObscuredInt comboCount;
    public ObscuredInt greatCount;
    public ObscuredInt goodCount;
    public ObscuredInt badCount;
    public ObscuredInt missCount;

    public ObscuredInt maxCombo;
    public ObscuredFloat specificValue;
    public ObscuredBool isFullCombo;
    public ObscuredInt needScoreS;

    public RungameContext() { }

    /// <summary>
    /// maxCombo and needScoreS keep their values here, and isFullCombo starts out true.
    /// </summary>
    public void ResetContext()
    {
        gameScore = 0;
        comboCount = 0;
        greatCount = 0;
        goodCount = 0;
        badCount = 0;
        missCount = 0;
        specificValue = 0;
        isFullCombo = true;
    }

    /**
     * @brief 現在のコンボ数が最高コンボ数を超えている場合, 更新する.
     */
    public void UpdateMaxCombo()
    {
        // Only raises the stored best, so it must be called after comboCount grows to track the
        // peak.
        if (comboCount > maxCombo)
        {
            maxCombo = comboCount;
        }
    }

    /**
     * @brief コンテキスト情報をセーブするためデータを返す
     * @return 保存情報
     */
    public AppData GetAppData()
    {
        // needScoreS is not among the saved keys, so loading leaves it as it was.
        TreeData td = TreeData.Map;

        td["game_score"] = (TreeData)(int)gameScore;
        td["combo_count"] = (TreeData)(int)comboCount;
        td["great_count"] = (TreeData)(int)greatCount;
        td["good_count"] = (TreeData)(int)goodCount;
        td["bad_count"] = (TreeData)(int)badCount;
        td["miss_count"] = (TreeData)(int)missCount;

        td["max_combo"] = (TreeData)(int)maxCombo;
        td["specific_value"] = (TreeData)(float)specificValue;
        td["is_full_combo"] = (TreeData)(bool)isFullCombo;

        return td;
    }

    /**
     * @brief 保存情報からコンテキスト情報をロード(エラーチェックなし)
     */
    public void LoadAppData(AppData data)
    {
        gameScore = (int)data["game_score"];
        comboCount = (int)data["combo_count"];
        greatCount = (int)data["great_count"];
        goodCount = (int)data["good_count"];
        badCount = (int)data["bad_count"];
        missCount = (int)data["miss_count"];

        maxCombo = (int)data["max_combo"];
        specificValue = (float)data["specific_value"];
        isFullCombo = (bool)data["is_full_combo"];
    }
}
