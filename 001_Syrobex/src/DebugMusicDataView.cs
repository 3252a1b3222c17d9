/*
 * List entry for one music record. Init stores the record and callback and shows
 * "musicId:musicName" when the label is set, and OnClick hands that same record to the callback if
 * one exists.
 */
using UnityEngine;
using System;

public class DebugMusicDataView : PrefabBehaviour
{
    public UILabel labelMusicName;
    private MstLiveMusicData stageGroupData;
    private Action<MstLiveMusicData> callbackStage;

    public void Init(MstLiveMusicData stageGroup, Action<MstLiveMusicData> callStage)
    {
        this.stageGroupData = stageGroup;
        if (labelMusicName != null)
        {
            labelMusicName.text = stageGroupData.musicId + ":" + stageGroupData.musicName;
        }
        callbackStage = callStage;
    }
    
    public void OnClick()
    {
        if(callbackStage != null)
        {
            callbackStage(this.stageGroupData);
        }
    }
}
