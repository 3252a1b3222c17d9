/*
 * Holds one beat rule as a ScriptableObject asset: its index, probability, speed rate, attribute
 * and firing mode. Callers advance the counter with UpdateBeatCount and ask CheckBeatChange
 * whether the rule fires. ResetItem clears the counter and fired flag and can copy settings from
 * another item.
 */
using UnityEngine;

public class OtoBeatItem : ScriptableObject
{
    public int                 beatIndex = 0;
    public int                 probability = 30;
    public float               animSpeedRate = 1;
    public AppDefine.PARAM_ATTRIBUTE attribute;
    public bool                onceBeat = false;   /// 一度だけ再生したあと、そのインデックスは再生しない
    public BEAT_TYPE           beatType = BEAT_TYPE.EVERY_BEAT;
    public enum BEAT_TYPE { EVERY_BEAT, BEAT_ORDER, BEAT_REVERCE, }

    int                        nowCount = 0;
    bool                       isBeatThisIndex = false;

    public void ResetItem(OtoBeatItem beatItem = null)
    {
        this.nowCount = 0;
        this.isBeatThisIndex = false;

        // Copies every public setting except animSpeedRate, which keeps its current value.
        if (beatItem != null)
        {
            this.beatIndex = beatItem.beatIndex;
            this.probability = beatItem.probability;
            this.attribute = beatItem.attribute;
            this.onceBeat = beatItem.onceBeat;
            this.beatType = beatItem.beatType;
        }
    }

    public void UpdateBeatCount()
    {
        nowCount++;
    }
    
    /// <summary>
    /// EVERY_BEAT always fires. BEAT_ORDER fires once nowCount reaches addCount (addCount 3,
    /// nowCount 2 gives false). BEAT_REVERCE fires once nowCount + addCount reaches beatLength (8 -
    /// (5 + 3) = 0 gives true). Any firing sets isBeatThisIndex, which blocks later calls only when
    /// onceBeat is set.
    /// </summary>
    public bool CheckBeatChange(int addCount, int beatLength)
    {
        if (onceBeat && isBeatThisIndex) return false;
        
        bool isChange = false;
        switch (beatType)
        {
            case BEAT_TYPE.EVERY_BEAT :
                isChange = true;
                break;
            case BEAT_TYPE.BEAT_ORDER :
                isChange = (addCount <= nowCount);
                break;
            case BEAT_TYPE.BEAT_REVERCE :
                isChange = (0 >= (beatLength - (nowCount + addCount)));
                break;
        }

        if (isChange)
        {
            isBeatThisIndex = true;
        }
        return isChange;
    }
}
