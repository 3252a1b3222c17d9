/*
 * Builds, places and judges run-game notes for the shared obstacle manager. GetObjectType sorts
 * each chart note into an OBJ_TYPE by its line and its sustained or double flags. CreateObject
 * instantiates the matching prefab into the pool. InitObject parents the note under its line and
 * computes its travel time from a per-line time scaled by the player's speed option. Performed
 * picks at most one judged note for the upper lines and one for the lower lines, taking the
 * nearest graded candidate, and terminates it.
 */
using UnityEngine;

public class RungameObjectManager : ObstacleManagerBase
{
    [Header("ノーツ関連の設定項目")]
    [SerializeField] private Transform[] trnLineRoot;
    [SerializeField] private Transform doubleTapLineRoot;
    [SerializeField] private RunGameNormalObstacle doubleTapNote;
    [Header("ラインごとに色を変更する場合は設定")]
    [SerializeField] private Color[] colLowLineNotes;
    [SerializeField] private Color[] colHighLineNotes;

    /// <summary>
    /// Multiplier on every travel time. InitializeObjectManager scales it by the speed option.
    /// </summary>
    [SerializeField] private float lineTimeRate = 1.0f;
    [Header("ラインごとの流れる時間")]
    [SerializeField] private float[] lineDispNoteTimes = new float[6] {4.0f, 4.0f, 4.0f, 4.0f, 4.0f, 4.0f};
    private float doubleTapTime = 3.0f;

    [SerializeField]
    private Vector3 noteStartPos = new Vector3(-800, 0);
    [SerializeField]
    private Vector3 noteEndPos = new Vector3(800, 0);

    private int lastCheckedDoubleNoteTime = -1;
    private int lastLongNoteEndTime = -1;

    public enum OBJ_TYPE {
        NONE,
        LOW_LINE_TAP_NOTE,
        HIGH_LINE_TAP_NOTE,
        LOW_LINE_LONG_NOTE,
        HIGH_LINE_LONG_NOTE,
        LOW_LINE_ATK_NOTE,
        HIGH_LINE_ATK_NOTE,
        LOW_LINE_ITEM_NOTE,
        HIGH_LINE_ITEM_NOTE,
        DOUBLE_TAP_NOTE
    };

    public override void InitializeObjectManager(OtoEventList _eventList, int lineMax, int audioFrequency, int activeObjCapacity = 50, int poolObjCapacity = 20)
    {
        base.InitializeObjectManager(_eventList, lineMax, audioFrequency, activeObjCapacity, poolObjCapacity);
        // A higher speed option shortens travel. For example, a speed of 1.5 gives 1 / 2.0, so
        // travel times are halved.
        lineTimeRate *= (1.0f) / (Cache.kvsOption.atractionNoteSpeed + 0.5f);
    }

    protected override int GetObjectType(OtoNoteEvent note)
    {
        if (note.isSustained)
        {
            // Keeps the latest end time among all sustained notes seen so far.
            if (lastLongNoteEndTime < note.Spans.To)
                lastLongNoteEndTime = note.Spans.To;

            if (note.lineNumber <= 2)
                return (int)OBJ_TYPE.HIGH_LINE_LONG_NOTE;

            return (int)OBJ_TYPE.LOW_LINE_LONG_NOTE;
        }

        // A double note before lastCheckedDoubleNoteTime is typed by its line like any single
        // note.
        if(note.isDouble && lastCheckedDoubleNoteTime < note.Spans.From)
        {
            if (note.lineNumber <= 2)
                return (int)OBJ_TYPE.HIGH_LINE_TAP_NOTE;
            return (int)OBJ_TYPE.LOW_LINE_TAP_NOTE;
        }

        return GetSingleObjectType(note.lineNumber);
    }

    private int GetSingleObjectType(int lineNumber)
    {
        switch (lineNumber)
        {
            case 0: // セリフ　ボタン上
                return (int)OBJ_TYPE.HIGH_LINE_ITEM_NOTE;
            case 1: // 攻撃　ボタン上
                return (int)OBJ_TYPE.HIGH_LINE_ATK_NOTE;
            case 2: // タップ　ボタン上
                return (int)OBJ_TYPE.HIGH_LINE_TAP_NOTE;
            case 3: // タップ　ボタン下
                return (int)OBJ_TYPE.LOW_LINE_TAP_NOTE;
            case 4: // 攻撃　ボタン下
                return (int)OBJ_TYPE.LOW_LINE_ATK_NOTE;
            case 5: // セリフ　ボタン下
                return (int)OBJ_TYPE.LOW_LINE_ITEM_NOTE;
            default:
                AppDebug.LogError("Invalid Line Number... : " + lineNumber, "Develop");
                break;
        }

        // An invalid line is logged and falls back to an upper tap note.
        return (int)OBJ_TYPE.HIGH_LINE_TAP_NOTE;
    }

    protected override ObstacleObjectBase CreateObject(int objectType)
    {
        ObstacleObjectBase ret = null;
        RungameObjectConf Objconf = RungameInterface.Instance.RungameObjectConf;
        // Without the config, no object can be built and null is returned.
        if (Objconf == null)
        {
            return null;
        }
        OBJ_TYPE obj_type = (OBJ_TYPE)objectType;
        switch (obj_type)
        {
            case OBJ_TYPE.HIGH_LINE_TAP_NOTE:
                ret = Objconf.normalTopObject.GetComponent<ObstacleObjectBase>();
                break;
            case OBJ_TYPE.LOW_LINE_TAP_NOTE:
                ret = Objconf.normalBotObject.GetComponent<ObstacleObjectBase>();
                break;
            case OBJ_TYPE.LOW_LINE_LONG_NOTE:
            case OBJ_TYPE.HIGH_LINE_LONG_NOTE:
                ret = Objconf.longObject.GetComponent<ObstacleObjectBase>();
                break;
            case OBJ_TYPE.LOW_LINE_ITEM_NOTE:
            case OBJ_TYPE.HIGH_LINE_ITEM_NOTE:
                ret = Objconf.itemObject.GetComponent<ObstacleObjectBase>();
                break;
            case OBJ_TYPE.HIGH_LINE_ATK_NOTE:
                ret = Objconf.attackTopObject.GetComponent<ObstacleObjectBase>();
                break;
            case OBJ_TYPE.LOW_LINE_ATK_NOTE:
                ret = Objconf.attackBotObject.GetComponent<ObstacleObjectBase>();
                break;
            // NONE and DOUBLE_TAP_NOTE have no prefab here, so they yield null.
            default://DOUBLE
                break;
        }
        if(ret != null)
        {
            // The clone goes under the pool root keeping its world position and starts inactive.
            ObstacleObjectBase obj = GameObject.Instantiate(ret, trnPoolRoot, true);
            obj.gameObject.SetActive(false);
            return obj;
        }
        return null;
    }

    protected override void InitObject(ObstacleObjectBase obj, int linenum, OtoNoteEvent note, int objType)
    {
        if(objType == (int)OBJ_TYPE.DOUBLE_TAP_NOTE)
        {
            obj.transform.SetParent(doubleTapLineRoot);
            float noteTravelTime = doubleTapTime * lineTimeRate;
            // GetOnlineDuration converts the scaled travel time. For example, 4.0 seconds at a
            // rate of 0.5 is passed in as 2.0.
            int onlineDuration = this.GetOnlineDuration(noteTravelTime);
            obj.InitObject(noteStartPos, noteEndPos, onlineDuration, note, objType);
        }
        else
        {
            obj.transform.SetParent(trnLineRoot[linenum]);
            float noteTravelTime = lineDispNoteTimes[linenum] * lineTimeRate;
            int onlineDuration = this.GetOnlineDuration(noteTravelTime);
            obj.InitObject(noteStartPos, noteEndPos, onlineDuration, note, objType);

            // Only upper tap and upper long notes use the high colors. Attack and item notes use
            // the low colors even on upper lines. The array is indexed by line number, and the
            // color is skipped when the array is shorter.
            Color[] lineColors = (objType == (int)OBJ_TYPE.HIGH_LINE_TAP_NOTE || objType == (int)OBJ_TYPE.HIGH_LINE_LONG_NOTE) ? this.colHighLineNotes : this.colLowLineNotes;
            if (linenum < lineColors.Length)
                obj.SetColor(lineColors[linenum]);
        }

    }

    /**
     *  ノーツ判定
     *  return: each node judge result
     */
    public override ObstacleObjectBase[] Performed(RungameInputController.TYPE[] inputLines, int now, bool forceTap)
    {
        // One slot per line. Slots without a judged note stay null, so at most two are filled.
        var ret = new ObstacleObjectBase[this.lineMax];
        for (int i = 0; i < this.lineMax; i++)
            ret[i] = null;

        // Index 0 and 1 hold the best candidate for each half of the lines, so LineToUpDownIndex
        // must return 0 or 1.
        var judgeResultObjs = new ObstacleObjectBase[2] {null, null};
        float[] judgeResultDistances = new float[2] {float.MaxValue, float.MaxValue};
        OtoJudge.QUALITY[] judgeQualities = new OtoJudge.QUALITY[2] { OtoJudge.QUALITY.OUT_OF_RANGE, OtoJudge.QUALITY.OUT_OF_RANGE };
        foreach (var item in this.activeObjectList)
        {
            if (this.IsObjectJudged(item))
                continue;

            int lineNum = item.note.lineNumber;
            int upDownIndex = RunGame.LineToUpDownIndex(lineNum);

            // inputLines is indexed by line number. Any result other than OUT_OF_RANGE competes,
            // including MISS and IGNORED.
            var judge = item.OnInputJudge(inputLines[lineNum], now, forceTap);
            if(judge != OtoJudge.QUALITY.OUT_OF_RANGE)
            {
                float distance = 0.0f;
                // A note with a tail is measured at its tail during a hold and at its head
                // otherwise. Other notes are measured at their tail.
                if (item.IsExistTailObject)
                {
                    if(item.state == ObstacleObjectBase.STATE.PERFORMING)
                        distance = item.TailDistance(now);
                    else
                        distance = item.HeadDistance(now);
                }
                else
                {
                    distance = item.TailDistance(now);
                }

                float dist = Mathf.Abs(distance);
                // The strict comparison means that on equal distance the first note in the active
                // list wins.
                if (dist < judgeResultDistances[upDownIndex])
                {
                    judgeResultDistances[upDownIndex] = dist;
                    judgeResultObjs[upDownIndex] = item;
                    judgeQualities[upDownIndex] = judge;
                }
            }
        }

        for (int i = 0; i < 2; i++)
        {
            if (judgeResultObjs[i] != null)
            {
                judgeResultObjs[i].judgeQuality = judgeQualities[i];
                int lineNum = judgeResultObjs[i].note.lineNumber;
                ret[lineNum] = judgeResultObjs[i];
                // Termination runs only after the quality has been stored on the object.
                this.OnObjectTermination(judgeResultObjs[i], judgeQualities[i]);
            }
        }
        
        return ret;
    }
}
