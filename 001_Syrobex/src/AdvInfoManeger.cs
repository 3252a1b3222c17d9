/*
 * Tracks playback position across the scenes of an adventure: which scene is playing, which
 * sequence row is current, and which rows have been played. The constructor turns the scene table
 * into an ordered list, and InfoInit places playback on row 1 of the first scene. UpdateSceneInfo
 * and SetCurrentMstScene move forward through a scene, skipping missing numbers, and SetNextScene
 * moves to the following scene once the last row is passed, setting the END state when no scenes
 * remain. Actor lookups are forwarded to the AdvUiManager instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AdvInfoManeger
{
    public AdvInfoManeger(IDictionary<int, IDictionary<int, MstAdvSequenceData>> advSequenceData, AdvUiManager advUiComponent)
    {
        allSceneSequenceDataDic = new List<IDictionary<int, MstAdvSequenceData>>();

        bool isFirst = true;
        // Scenes keep the order in which the dictionary enumerates them, and sceneId records only
        // the first key.
        foreach (var data in advSequenceData)
        {
            if (isFirst)
            {
                sceneId = data.Key;
                isFirst = false;
            }

            allSceneSequenceDataDic.Add(data.Value);
        }

        nowPlayingSceneIDx = 0;

        // An empty table has no index 0, so construction throws here.
        nowSequenceDataDic = allSceneSequenceDataDic[nowPlayingSceneIDx];

        InfoInit();
    }

    // 再生中のシーン
    public int sceneId;

    public int sequenceNo { get; private set; }
    //　次でどのシーケンス
    public int nextSequenceNo
    {
        get
        {
            // A row's own nextSequence allows jumps; without a current row, playback steps one
            // number forward.
            if (currentMstSequence != null)
            {
                return currentMstSequence.nextSequence;
            }
            else
            {
                return this.sequenceNo + 1;
            }
        }
    }
    //　最後はどのシーケンス
    int lastSequenceNo = 0;
    // 最後のシーケンス
    public int sequenceEndingNo;

    // INFOに保存する部分

    public DEFINE_ADVENTURE.STATE sequenceState;

    public Dictionary<int, List<int>> allPlayedSequenceList { get; private set; }
    /// <summary>
    /// Counts every recorded visit, so a row played twice counts twice.
    /// </summary>
    public int allPlayedSequenceCount
    {
        get
        {
            if (allPlayedSequenceList == null)
            {
                return 0;
            }

            int count = 0;
            foreach (var l in allPlayedSequenceList.Values)
            {
                count += l.Count;
            }
            return count;
        }
    }

    public IDictionary<int, MstAdvSequenceData> nowSequenceDataDic { get; private set; }

    public List<IDictionary<int, MstAdvSequenceData>> allSceneSequenceDataDic { get; private set; }
    public int nowPlayingSceneIDx { get; private set; }
    public MstAdvSequenceData currentMstSequence { get; private set; }

    /// <summary>
    /// ADV内の表示位置の座標
    /// </summary>
    public IDictionary<int, MstAdvCharaPositionData> charaPositionData;
    public Vector3 GetCharaPosition(int pos)
    {
        Vector3 posVec = Vector3.zero;
        if (charaPositionData.ContainsKey(pos))
        {
            posVec = charaPositionData[pos].position;
        }

        return posVec;
    }

    /// <summary>
    /// Turns true once SetNextScene has moved the index past the last scene.
    /// </summary>
    public bool isAllEndSequence
    {
        get
        {
            return nowPlayingSceneIDx >= allSceneSequenceDataDic.Count ? true : false;
        }
    }

    /// <summary>
    /// Compares against the highest key in the current scene, so it turns true only after stepping
    /// past that key.
    /// </summary>
    public bool isEndSequence
    {
        get
        {
            return sequenceNo > lastSequenceNo;
        }
    }

    void InfoInit()
    {
        lastSequenceNo = sequenceNo;
        sequenceNo = 1;
        // UIにテキストバーとかないと怒られるので、その対処要注意。
        if (ContentsBehaviour<AdvUiManager>.Instance != null)
        {
            ContentsBehaviour<AdvUiManager>.Instance.InitUIComponent();
        }

        // Resets the played history to scene index 0 holding row 1, which is recorded even if row
        // 1 is missing.
        allPlayedSequenceList = new Dictionary<int, List<int>>();
        allPlayedSequenceList.Add(nowPlayingSceneIDx, new List<int>());
        AppDebug.Log("AddToSequenceList;" + nowPlayingSceneIDx + ":" + sequenceNo, "Develop");
        allPlayedSequenceList[nowPlayingSceneIDx].Add(sequenceNo);

        charaPositionData = Cache.mst.advCharaPosition;
        CheckLastSequence();

        currentMstSequence = null;
        if (nowSequenceDataDic.ContainsKey(sequenceNo))
        {
            currentMstSequence = nowSequenceDataDic[sequenceNo];
        }
        else
        {
            AppDebug.LogError("No Sequence Data No:" + sequenceNo, "Develop");
        }

        sequenceState = DEFINE_ADVENTURE.STATE.WAIT;
    }

    void SetNextScene()
    {
        nowPlayingSceneIDx++;

        if (allSceneSequenceDataDic.Count > nowPlayingSceneIDx)
        {
            nowSequenceDataDic = allSceneSequenceDataDic[nowPlayingSceneIDx];
            sequenceNo = 1;
            CheckLastSequence();
            // Scans up from 1 to the first existing key. For example, with keys 3, 4 and 9 it
            // tries 1 and 2 and stops at 3. Passing the highest key without a hit, as with an
            // empty scene, ends playback.
            while (true)
            {
                AppDebug.Log("GetSequence:" + sequenceNo, "Develop");
                if (nowSequenceDataDic.ContainsKey(sequenceNo))
                {
                    AddSequenceDataDic(nowPlayingSceneIDx, sequenceNo);
                    break;
                }
                else
                {
                    if (sequenceNo > lastSequenceNo)
                    {
                        AppDebug.Log("NotGetSequence", "Develop");
                        sequenceState = DEFINE_ADVENTURE.STATE.END;
                        break;
                    }

                    sequenceNo++;
                }
            }
        }
        else
        {
            sequenceState = DEFINE_ADVENTURE.STATE.END;
        }
    }

    void CheckLastSequence()
    {
        // Finds the highest key of the current scene, or 0 when the scene is empty.
        lastSequenceNo = 0;
        foreach (KeyValuePair<int, MstAdvSequenceData> kvp in nowSequenceDataDic)
        {
            int no = kvp.Key;
            // Uses the dictionary key, the same numbering that playback looks rows up by.
            if (lastSequenceNo <= no)
            {
                lastSequenceNo = no;
            }
        }

        AppDebug.Log("CheckLastSequence ending " + this.sequenceEndingNo + " last " + this.lastSequenceNo, "Develop");
    }

    public void UpdateSceneInfo()
    {
        if (isEndSequence)
        {
            SetNextScene();
            return;
        }

        sequenceNo = nextSequenceNo;

        // A missing number clears the current row, so the recursive call steps forward one number
        // at a time. For example, row 4 pointing to a missing 7 retries at 8, and past the last
        // key it moves to the next scene. Each missing number adds one level of recursion.
        if (!nowSequenceDataDic.ContainsKey(sequenceNo))
        {
            currentMstSequence = null;
            UpdateSceneInfo();
            return;
        }
        AddSequenceDataDic(nowPlayingSceneIDx, sequenceNo);
        if (isEndSequence)
        {
            SetNextScene();
            return;
        }
    }

    public void SetCurrentMstScene(int sequenceNo)
    {
        this.sequenceNo = sequenceNo;

        // Jumping to a missing number falls back to the same forward walk as UpdateSceneInfo.
        if (nowSequenceDataDic.ContainsKey(sequenceNo))
        {
            AddSequenceDataDic(nowPlayingSceneIDx, sequenceNo);
        }
        else
        {
            currentMstSequence = null;
            UpdateSceneInfo();
            return;
        }
    }

    void AddSequenceDataDic(int sceneIdx, int seqenceNo)
    {
        currentMstSequence = nowSequenceDataDic[sequenceNo];

        // History is kept per scene index and appends every visit, duplicates included.
        if (!allPlayedSequenceList.ContainsKey(sceneIdx))
        {
            allPlayedSequenceList.Add(sceneIdx, new List<int>());
        }

        allPlayedSequenceList[sceneIdx].Add(sequenceNo);
    }

    public List<MstAdvSequenceData> GetSelectChoiceDataList()
    {
        List<MstAdvSequenceData> selectSequenceList = new List<MstAdvSequenceData>();
        // Collects consecutive select_choise rows starting from the current number. For example,
        // rows 10 and 11 as choices with 12 as text yield two rows; a gap also stops the walk.
        int seqNo = this.sequenceNo;
        while (true)
        {
            if (nowSequenceDataDic.ContainsKey(seqNo))
            {
                MstAdvSequenceData sequenceData = nowSequenceDataDic[seqNo];
                if (sequenceData.commandName == "select_choise")
                {
                    selectSequenceList.Add(sequenceData);
                    seqNo++;
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        AppDebug.Log("sequenceList:" + selectSequenceList.Count, "Develop");

        return selectSequenceList;
    }

    /// <summary>
    /// These actor helpers forward to the AdvUiManager instance and need it to exist, since unlike
    /// InfoInit they do not check it for null.
    /// </summary>
    public AdvCharaDataView GetPositionActor(int positionType)
    {
        return ContentsBehaviour<AdvUiManager>.Instance.GetPositionActor(positionType);
    }

    public void UpdateActorPosition(int from, int to)
    {
        ContentsBehaviour<AdvUiManager>.Instance.UpdateActorPosition(from, to);
    }

    public AdvCharaDataView GetActiveActorChara(int actorId)
    {
        return ContentsBehaviour<AdvUiManager>.Instance.GetActiveActorChara(actorId);
    }

    public AdvCharaDataView GetActorChara(MstAdvSequenceData mScene, bool setInit = true)
    {
        return ContentsBehaviour<AdvUiManager>.Instance.GetActorChara(mScene, setInit);
    }

    public void PutActorChara(int pos)
    {
        ContentsBehaviour<AdvUiManager>.Instance.PutActorChara(pos);
    }
}
