/*
 * Drives a plain tap note that slides along its path and is graded only at its tail. The manager
 * grades input through OnInputJudge, then passes the chosen quality to OnTailStruck. That call
 * sets SUCCESSED or FAILED and always plays the quality's sound. The state updates retire the note
 * to DONE once its tail passes failDistance. Unlike the attack and item notes, no delayed hide is
 * started, so deactivation on a hit comes only from isHideImmidiate.
 */
using UnityEngine;

public class RungameNormalObject : ObstacleObjectBase
{
    /// <summary>
    /// When true, the note is deactivated in OnTailStruck as soon as it is graded.
    /// </summary>
    [SerializeField]
    private bool isHideImmidiate = false;
    [SerializeField]
    private Animator animator;

    public override void InitObject(Vector3 _startPos, Vector3 _endPos, int _onlineDuration, OtoNoteEvent _note, int objType)
    {
        base.InitObject(_startPos, _endPos, _onlineDuration, _note, objType);
        OnNoteStart();
    }

    public override void SetColor(Color col)
    {
        if (headNoteRenderer != null)
            headNoteRenderer.color = col;
    }

    protected override void UpdateInitializedState(int now)
    {
        UpdatePosition(now);
    }

    protected override void UpdatePerformingState(int now){
        // performingはなし
    }

    /// <summary>
    /// A hit note is no longer moved and only waits for its tail to pass failDistance.
    /// </summary>
    protected override void UpdateSuccessedState(int now)
    {
        //間違ったタイミングで押しっぱなし防止
        if (TailDistance(now) < failDistance)
        {
            state = STATE.DONE;
        }
    }

    /// <summary>
    /// A failed note keeps moving until its tail passes failDistance.
    /// </summary>
    protected override void UpdateFailedState(int now)
    {
        UpdatePosition(now);
        if (TailDistance(now) < failDistance)
        {
            state = STATE.DONE;
        }
    }

    public override void OnHeadStruck(OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false)
    {
        // OnTailStruckしか見ない
    }

    /// <summary>
    /// GOOD and better count as a hit. Qualities outside the cases leave the state alone but still
    /// reach the sound call below.
    /// </summary>
    public override void OnTailStruck(OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false)
    {
        switch (quality)
        {
            case OtoJudge.QUALITY.JUST_PERFECT:
            case OtoJudge.QUALITY.PERFECT:
            case OtoJudge.QUALITY.GREAT:
            case OtoJudge.QUALITY.GOOD:
                OnSuccess();
                state = STATE.SUCCESSED;
                if (isHideImmidiate)
                {
                    this.SetActive(false);
                }
                break;
            case OtoJudge.QUALITY.BAD:
                OnFaild();
                state = STATE.FAILED;
                if (isHideImmidiate)
                {
                    this.SetActive(false);
                }
                break;
            case OtoJudge.QUALITY.OUT_OF_RANGE:
            case OtoJudge.QUALITY.MISS:
                OnMissed();
                break;
        }
        RunGame.instance.PlaySe(quality);
    }

    public override void OnMissed()
    {
        state = STATE.FAILED;
    }

    public override OtoJudge.QUALITY OnInputJudge(RungameInputController.TYPE type, int now, bool forceTap = false)
    {
        // A forced tap grades GREAT from the note's start time onward, with no distance check.
        if (forceTap)
        {
            if (now >= this.note.Spans.From)
                return OtoJudge.QUALITY.GREAT;
            else
                return OtoJudge.QUALITY.OUT_OF_RANGE;
        }

        float dist = TailDistance(now);
        // Past failDistance, any input returns MISS.
        if (dist < failDistance)
            return OtoJudge.QUALITY.MISS;

        OtoJudge.QUALITY ret = OtoJudge.QUALITY.OUT_OF_RANGE;
        // Only PRESS is graded, on absolute distance against the perfect, good and bad bands in
        // order. The closest band yields GREAT. With bands 10, 20 and 30, a distance of 5 gives
        // GREAT and 35 gives OUT_OF_RANGE.
        if (type == RungameInputController.TYPE.PRESS)
        {
            float abs = Mathf.Abs(dist);
            if (abs <= perfectDistance)
            {
                ret = OtoJudge.QUALITY.GREAT;
            }
            else if (abs <= goodDistance)
            {
                ret = OtoJudge.QUALITY.GOOD;
            }
            else if (abs <= badDistance)
            {
                ret = OtoJudge.QUALITY.BAD;
            }
            else
            {
                ret = OtoJudge.QUALITY.OUT_OF_RANGE;
            }
        }
        return ret;
    }

    protected override void OnNoteStart()
    {
        animator.SetTrigger("OnStart");
    }

    protected override void OnSuccess()
    {
        animator.SetTrigger("OnSuccess");
    }

    /// <summary>
    /// A BAD grade plays no animation here; only the state and the sound in OnTailStruck change.
    /// </summary>
    protected override void OnFaild()
    {

    }
}
