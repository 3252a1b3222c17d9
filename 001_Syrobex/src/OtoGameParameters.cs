/*
 * Holds tunable scoring and gameplay constants as a Unity ScriptableObject asset, mostly stored in
 * the anti-cheat library's obscured types. GetFactor picks the score multiplier for a judgement
 * from either the fever set or the normal set. SetMaxCombo rebuilds the combo thresholds from a
 * chart's maximum combo. ComboAddScoreFactor then looks up the multiplier for the current combo
 * and caches it in nowComboRate. ComboAddScoreGrade reads that cached rate, so the factor must be
 * computed first for the grade to be current.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class OtoGameParameters : ScriptableObject
{
    public ObscuredFloat BaseScoreFactor = 0.022f;

    /// <summary>
    /// 判定ごとの係数
    /// </summary>
    public ObscuredFloat QualityFactorJustPerfect = 1.2f;
    public ObscuredFloat QualityFactorPerfect = 1.2f;
    public ObscuredFloat QualityFactorGreat = 1.2f;
    public ObscuredFloat QualityFactorGood = 1f;
    public ObscuredFloat QualityFactorBad = 0.5f;
    public ObscuredFloat SlideQualityFactorPerfect = 0.6f;
    public ObscuredFloat SlideQualityFactorGood = 0.5f;
    public ObscuredFloat SlideQualityFactorBad = 0.25f;
    public ObscuredFloat SlideQualityFactorMiss = 0f;

    public ObscuredFloat FeverQualityFactorJustPerfect = 1.25f;
    public ObscuredFloat FeverQualityFactorPerfect = 1.25f;
    public ObscuredFloat FeverQualityFactorGreat = 1.2f;
    public ObscuredFloat FeverQualityFactorGood = 1f;
    public ObscuredFloat FeverQualityFactorBad = 0.5f;
    public ObscuredFloat SlideFeverQualityFactorPerfect = 0.6f;
    public ObscuredFloat SlideFeverQualityFactorGood = 0.5f;
    public ObscuredFloat SlideFeverQualityFactorBad = 0.25f;


    /// <summary>
    /// Full Combo Bonus 
    /// </summary>
    public ObscuredInt FullComboBonus = 0;


    /// <summary>
    /// Master Combo Bonus 
    /// </summary>
    public ObscuredInt MasterComboBonus = 0;

    /// <summary>
    /// 同一属性ボーナス
    /// </summary>
    public ObscuredFloat sameAttributeBonus = 1.2f;

    protected ObscuredInt AddScoreCombo = 50;
    protected ObscuredFloat AddScoreFactor = 0.001f;
    /// <summary>
    /// Default thresholds: each key is the combo count below which its value applies. SetMaxCombo
    /// clears and replaces all of them.
    /// </summary>
    private Dictionary<ObscuredInt, ObscuredFloat> comboGradeLevels = new Dictionary<ObscuredInt, ObscuredFloat>()
    {
        { 10, 1.0f },
        { 30, 1.1f },
        { 50, 1.2f },
        { 70, 1.3f },
        { 100, 1.4f },
    };
    /// <summary>
    /// Last rate chosen by ComboAddScoreFactor, kept as state shared with ComboAddScoreGrade.
    /// </summary>
    private ObscuredFloat nowComboRate = 1.0f;


    public enum ExciteType
    {
        NORMAL,
        WEEK,
        STRONG,
        SAME,
        CLITICAL,
    };

    public ObscuredFloat ExcitementGreat = 4;
    public ObscuredFloat ExcitementGood = 2;
    public ObscuredFloat ExcitementBad = 0;
    public ObscuredFloat ExcitementMiss = -1;

    public ObscuredInt makeSPMarkerNum=5;
    public ObscuredInt makeSPMarkerProbab = 50;

    public ObscuredFloat markerSpeedBase = 0.5f;

   
    public ObscuredFloat AttackFactor = 4;
    public ObscuredFloat BossAttGreat = 0;
    public ObscuredFloat BossAttGood = 4;
    public ObscuredFloat BossAttBad = 12;
    public ObscuredFloat BossAttMiss = 20;
    public ObscuredFloat FeverDuration = 10;
    public ObscuredFloat DefenceDuration = 8;
    public ObscuredFloat AttGaugeSpeedBase = 5;



    public ObscuredFloat TargetMarkerOuterScale = 1;
    public ObscuredFloat TargetMarkerInnerScale = 1;
    public ObscuredFloat NormalMarkerOuterScale = 1;
    public ObscuredFloat NormalMarkerInnerScale = 1;

    public ObscuredFloat BiggerMarkerScaleRate = 2;
    public ObscuredFloat SmallMarkerScaleRate = 0.5f;

    public ObscuredFloat FlickMarkerInnerScale = 3;
    public ObscuredFloat FlickMarkerOuterScale = 3;

    public ObscuredInt ScoreMax = 99999999;

    public ObscuredInt LiveStageNormaScore = 0;
    public ObscuredFloat LiveStageNormaPercent = 70.0f;


    /// <summary>
    /// クリティカルマーカー出現確立
    /// </summary>
    public ObscuredFloat CriticalMarkerOccurrence = 0.125f;

    /// <summary>
    /// 1つの達成率
    /// </summary>
    public ObscuredFloat ItemBoxAchievement1 = 0.25f;
    public ObscuredFloat ItemBoxAchievement2 = 0.5f;
    public ObscuredFloat ItemBoxAchievement3 = 0.75f;

    /// <summary>
    /// 判定ごとの係数
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public float GetFactor(OtoJudge.QUALITY quality, bool isFever)
    {
        // Fever and non-fever values are separate tables, and the slide factors are not consulted
        // here.
        if (isFever)
        {
            switch (quality)
            {
                case OtoJudge.QUALITY.JUST_PERFECT: return FeverQualityFactorJustPerfect;
                case OtoJudge.QUALITY.PERFECT: return FeverQualityFactorPerfect;
                case OtoJudge.QUALITY.GREAT: return FeverQualityFactorGreat;
                case OtoJudge.QUALITY.GOOD: return FeverQualityFactorGood;
                case OtoJudge.QUALITY.BAD: return FeverQualityFactorBad;
                // Any quality outside the five listed, such as a miss, scores a factor of 0.
                default: return 0f;
            }
        }
        else
        {
            switch (quality)
            {
                case OtoJudge.QUALITY.JUST_PERFECT: return QualityFactorJustPerfect;
                case OtoJudge.QUALITY.PERFECT: return QualityFactorPerfect;
                case OtoJudge.QUALITY.GREAT: return QualityFactorGreat;
                case OtoJudge.QUALITY.GOOD: return QualityFactorGood;
                case OtoJudge.QUALITY.BAD: return QualityFactorBad;
                default: return 0f;
            }
        }

    }


    /// <summary>
    /// コンボレベルをセットする
    /// </summary>
    /// <param name="maxCombo"></param>
    public void SetMaxCombo(int maxCombo)
    {
        AppDebug.Log("SetMaxCombo:" + maxCombo, "Develop");
        // Reset to 0 so ComboAddScoreGrade reports grade 0 until ComboAddScoreFactor runs again.
        nowComboRate = 0;
        comboGradeLevels.Clear();
        float mc = (float)maxCombo;
        // Thresholds scale with the chart: a maxCombo of 100 gives keys 15, 25, 34, 48 and 60.
        AddComboLevel(mc * 0.15f, 1.0f);
        AddComboLevel(mc * 0.25f, 1.1f);
        AddComboLevel(mc * 0.34f, 1.2f);
        AddComboLevel(mc * 0.48f, 1.3f);
        AddComboLevel(mc * 0.6f, 1.4f);
    }

    private void AddComboLevel(float comboVal, float addValue)
    {
        // The fraction is truncated toward zero. On a clash the key is bumped until it is free, so
        // small charts still get five distinct keys. For maxCombo 3 the raw values 0.45, 0.75,
        // 1.02, 1.44 and 1.8 become keys 0, 1, 2, 3 and 4.
        int c = (int)comboVal;
        while (comboGradeLevels.ContainsKey(c))
        {
            c++;
        }
        comboGradeLevels.Add(c, addValue);
    }


    public int ComboAddScoreGrade(int nowCombo)
    {
        // A zero combo is always grade 0. Beyond that check, nowCombo is not used, only the cached
        // rate.
        if (nowCombo == 0)
        {
            return 0;
        }
        // Rates map to grades as follows: 1.0 gives 0, 1.1 gives 1, 1.2 and 1.3 give 2, and 1.4
        // and 1.5 give 3.
        if (nowComboRate < 1.1f)
        {
            return 0;
        }
        else if (nowComboRate < 1.2f)
        {
            return 1;
        }
        else if (nowComboRate < 1.4f)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    public ObscuredFloat ComboAddScoreFactor(int nowCombo)
    {
        // Returns the value of the first entry, in enumeration order, whose key exceeds nowCombo.
        // With keys 15 to 60 from a maxCombo of 100, a combo of 20 passes 15 and stops at 25,
        // giving 1.1.
        foreach (KeyValuePair<ObscuredInt, ObscuredFloat> comboGrade in comboGradeLevels)
        {
            if (nowCombo < comboGrade.Key)
            {
                nowComboRate = comboGrade.Value;
                return nowComboRate;
            }
        }
        // A combo at or beyond every key gets the top rate, 1.5.
        nowComboRate = 1.5f;
        return nowComboRate;
    }

}
