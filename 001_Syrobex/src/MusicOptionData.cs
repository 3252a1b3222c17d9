/*
 * Holds game and play options as static fields shared across the program, plus helpers that
 * convert option values. The marker timing offset is the one value persisted here. It is loaded
 * through ObscuredPrefs on first read, cached in a static field and written back on each set.
 * ResetOptionData deletes the stored keys and clears the cache, so the next read loads the
 * defaults again.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public static class MusicOptionData
{
    const string keyMarkerTiming = "MarkerTiming";
    const string keyMarkerSpeed = "MarkerSpeed";

    public static int SpectorLength = 3; //スペクトラムの長さ

    public static bool needSyncroTap = false;//シンクロタップを使うならtrue.(テスト用なので、暗号化はしていない)
    public static bool isUseEditTimeLine;

    public static bool isAutoPlayMode = false;// Debug用
    public static OtoJudge.QUALITY autoPlayQuality;

    /// <summary>
    /// float.MinValue marks the cache as not loaded yet.
    /// </summary>
    static float _markerTiming = float.MinValue;

    public static bool isUseDisplacement;
    public static bool isUseSyncCirlce = true;

    public static float gameSpeed = 1.0f;
    public static int skillEmitRate = 1;

    public static float displacement = 0.15f;
    public static bool isUseParabola = true;

    public static bool isFlatGame = false;
    public static bool isFlatTargetMarker = true;

    public static float headSize = 0.9f;

    public static bool isShowShadow = true;

    public static bool useCriAudio = true;

    public static bool isReverceTapPos;
    public static bool useTestiming;

    public static bool isMarkerTypeA;

    public static float criLatency;

    /// <summary>
    /// Clamps the rate: 10 or more becomes 10000, 1 to 9 is returned as is, and 0 or less becomes
    /// 1. For example, 12 gives 10000 and -3 gives 1.
    /// </summary>
    public static int GetSkillEmitRate()
    {
        int skillEmitRate = MusicOptionData.skillEmitRate;

        if (skillEmitRate >= 10)
        {
            return 10000;
        }
        else if (skillEmitRate > 0)
        {
            return skillEmitRate;
        }

        return 1;

    }

    public static float markerTiming
    {
        get
        {
            // On first read the NewMarkerTiming key wins. When it is absent the MarkerTiming key
            // is used, and when both are absent criLatency is used, so criLatency must be set
            // before the first read to take effect.
            if (_markerTiming == float.MinValue)
            {
                var before = ObscuredPrefs.GetFloat(keyMarkerTiming, criLatency);
                _markerTiming = ObscuredPrefs.GetFloat(keyNewMarkerTiming, before);
            }

            return _markerTiming;
        }

        set
        {
            // Only the newer key is written, and Save flushes it at once.
            _markerTiming = value;
            ObscuredPrefs.SetFloat(keyNewMarkerTiming, _markerTiming);
            ObscuredPrefs.Save();
        }
    }

	public static int charaTypeIndex;
	
    /// <summary>
    /// 実際のセーブデータから取得した判定幅の値を何秒に変換して扱うかのメソッド。判定ラインを見やすくする時に使用する
    /// </summary>
    /// <returns>The judge value.</returns>
    /// <param name="rate">Rate.</param>
    public static float GetJudgeValue(float rate)
    {
        // For example, a stored rate of 0.3 becomes 0.5 seconds, and GetJudgeSliderValue reverses
        // it.
        return rate + 0.2f;
    }

    /// <summary>
    /// 逆変換： 見えている時間を0-1のセーブデータ用に変換
    /// </summary>
    /// <returns>The judge slider value.</returns>
    /// <param name="judgeValue">Judge value.</param>
    public static float GetJudgeSliderValue(float judgeValue)
    {
        return judgeValue - 0.2f;
    }

    public static float GetGameSpeed(float rate, int trackNumber)
    {
        // Tracks 1 to 3 each pick their own factor. Any other number, including 0 and negatives,
        // uses the largest one.
        switch (trackNumber)
        {                                    
            case 1: return MusicOptionData.GetGameSpeed(rate, 0.84000003f);
            case 2: return MusicOptionData.GetGameSpeed(rate, 0.96000004f);
            case 3: return MusicOptionData.GetGameSpeed(rate, 1.14f);
            default: return MusicOptionData.GetGameSpeed(rate, 1.32f);
        }
    }

    public static float GetGameSpeed(float rate, float subRate = 1.0f)
    {
        // The result is piecewise linear in rate around 0.5, with slope 1.6 above it and 0.8
        // below. With subRate 1, rate 0 gives 0.8, rate 0.5 gives 1.2 and rate 1 gives 2.0.
        var adjust = rate - 0.5f;
        var ratio = adjust >= 0 ? 1.6f : 0.8f;

        var result = subRate * (adjust * ratio + 1.2f);
        AppDebug.Log("========GetGameSpeedBase:" + rate + ":" + subRate + "->" + result, AppDebug.DEVELOP_TAG);

        return result;
    }

    const string keyNewMarkerTiming = "NewMarkerTiming";

    public static int pushNotice_OnOff = 1;/// プッシュ通知オン
    public static int heartRecLimit = 1;
    public static int mailDelLimit = 7;/// メールの削除時間

    public static void ResetOptionData()
    {
        ObscuredPrefs.DeleteKey(MusicOptionData.keyMarkerTiming);
        ObscuredPrefs.DeleteKey(keyNewMarkerTiming);

        _markerTiming = float.MinValue;
    }

    public static float perfectJudgeSec = 0.083333336f;
    public static float sPerfectJudgeSec = 0.033333335f;
    public static float greatJudgeSec = 0.16666667f;
    public static float goodJudgeSec = 0.25f;
    public static float badJudgeSec = 0.28333333f;
    public static float missJudgeSec = 0.33333334f;
}
