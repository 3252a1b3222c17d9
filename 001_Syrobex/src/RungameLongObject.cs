/*
 * Drives a long (hold) note drawn as a line from a tail object to the head. Before it is struck,
 * it travels and is graded against its head. Any head result switches it to PERFORMING. From then
 * on the head is pinned at the local origin while the tail approaches, hold effects and a looping
 * sound run, and grading moves to the tail. OnTailStruck ends the hold as SUCCESSED or FAILED and
 * stops the loop sound. The touched flag records whether the player really pressed or held the
 * note, and it changes how later input is graded.
 */
using UnityEngine;
using System.Collections;

public class RungameLongObject : ObstacleObjectBase
{
    [SerializeField]
    private LineRenderer lineRenderer;
    [SerializeField]
    private GameObject succeedEffectGroup;
    [SerializeField]
    private GameObject holdEffectGroup;
    [SerializeField]
    private Material starMaterial;
    // 実際にノーツを押したかどうかのフラグ
    // パフェやら呼ばれて開始前に色々ゲームが壊れるのを防ぐ
    private bool touched;

    /// <summary>
    /// The line stays disabled until the first position update can give it both endpoints, and
    /// touched is reset because objects are reused across notes.
    /// </summary>
    public override void InitObject(Vector3 _startPos, Vector3 _endPos, int _onlineDuration, OtoNoteEvent _note, int objType)
    {
        base.InitObject(_startPos, _endPos, _onlineDuration, _note, objType);
        if (lineRenderer != null)
            lineRenderer.enabled = false;

        touched = false;
        OnNoteStart();
    }

    /// <summary>
    /// Index 0 of the line is the tail and index 1 is the head; both are refreshed each frame after
    /// the base moves the object.
    /// </summary>
    protected override void UpdatePosition(int now)
    {
        base.UpdatePosition(now);

        if (lineRenderer != null && tailObj != null)
        {
            if (!lineRenderer.enabled)
                lineRenderer.enabled = true;
            lineRenderer.SetPosition(1, transform.position);
            lineRenderer.SetPosition(0, tailObj.position);
        }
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

    /// <summary>
    /// Pins the head at the local origin while only the tail moves in. The x &lt; 0 clamp stops the
    /// tail once it reaches the head, so the line never extends past the head.
    /// </summary>
    protected override void UpdatePerformingState(int now)
    {
        transform.localPosition = Vector3.zero;
        if (tailObj != null)
        {
            tailObj.localPosition = TailPosition(now);
            if (tailObj.localPosition.x < 0.0f)
                tailObj.localPosition = Vector3.zero;
        }

        if(lineRenderer != null && tailObj != null)
        {
            if (!lineRenderer.enabled)
                lineRenderer.enabled = true;
            lineRenderer.SetPosition(1, transform.position);
            lineRenderer.SetPosition(0, tailObj.position);
        }

        // The activeSelf check means the hold effect and the star material switch on once per
        // hold, not every frame.
        if(!holdEffectGroup.activeSelf)
        {
            holdEffectGroup.SetActive(true);
            this.SetIsVisibleStarMaterial(true);
        }

        // Called on every frame spent in PERFORMING; OnTailStruck stops it.
        RunGame.instance.PlayLongNoteSe();
    }

    protected override void UpdateSuccessedState(int now)
    {
        // END も面倒みるので UpdatePerformingState が呼ばれ続ける為、ここは使わない
    }

    /// <summary>
    /// The position is not updated in this state, so a failed hold stays in place until the head
    /// passes failDistance.
    /// </summary>
    protected override void UpdateFailedState(int now)
    {
        // 終端の少し前にくるまで次の判定を受け付けない
        if (HeadDistance(now) < failDistance)
        {
            state = STATE.DONE;
        }
    }

    /// <summary>
    /// Every listed quality moves to PERFORMING, so the hold phase starts even on a bad head. Only
    /// GOOD or better sets touched, which decides how tail input is graded later.
    /// </summary>
    public override void OnHeadStruck(OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false)
    {
        switch (quality)
        {
            case OtoJudge.QUALITY.JUST_PERFECT:
            case OtoJudge.QUALITY.PERFECT:
            case OtoJudge.QUALITY.GREAT:
            case OtoJudge.QUALITY.GOOD:
                OnSuccessHead();
                touched = true;
                state = STATE.PERFORMING;
                break;
            case OtoJudge.QUALITY.BAD:
            case OtoJudge.QUALITY.MISS:
            case OtoJudge.QUALITY.OUT_OF_RANGE:
                state = STATE.PERFORMING;
                break;
        }
    }

    /// <summary>
    /// Success keeps the object visible for the success effect. Failure hides it at once and marks
    /// it FAILED. In both cases the loop sound stops and the quality's sound plays, and this also
    /// happens for qualities outside the listed cases.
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
                break;
            case OtoJudge.QUALITY.OUT_OF_RANGE:
            case OtoJudge.QUALITY.MISS:
            case OtoJudge.QUALITY.BAD:
                OnFaild();
                SetActive(false);
                OnMissed();
                break;
        }

        RunGame.instance.StopLongNoteSe();
        RunGame.instance.PlaySe(quality);
    }

    public override void OnMissed()
    {
        state = STATE.FAILED;
    }

    public override OtoJudge.QUALITY OnInputJudge(RungameInputController.TYPE type, int now, bool forceTap=false)
    {
        // During a hold, a forced tap waits until the note's end time and returns IGNORED before
        // that. Before the hold, it is GREAT from the start time onward.
        if (forceTap)
        {
            if(state == STATE.PERFORMING)
            {
                if (now >= this.note.Spans.To)
                    return OtoJudge.QUALITY.GREAT;
                else
                    return OtoJudge.QUALITY.IGNORED;
            }
            else
            {
                if (now >= this.note.Spans.From)
                    return OtoJudge.QUALITY.GREAT;
                else
                    return OtoJudge.QUALITY.OUT_OF_RANGE;
            }
        }

        if (state == STATE.PERFORMING)
        {
            var dist = TailDistance(now);
            // During the hold, the comparison is <=, so a tail exactly at failDistance already
            // misses.
            if (dist <= failDistance)
                return OtoJudge.QUALITY.MISS;

            if (touched)
            {
                // 連続押ししたときにULTRA-PERFECTが連続してしまうので擬似的に押しっぱなしに対応
                // 連続押しできないわけではないので全部無視にはしてない
                if (type == RungameInputController.TYPE.PRESS)
                {
                    var ret = JudgeObject(dist);
                    // A fresh press far from the tail during a touched hold counts as MISS, so it
                    // ends the hold instead of being ignored.
                    if (ret == OtoJudge.QUALITY.OUT_OF_RANGE)
                        return OtoJudge.QUALITY.MISS;
                    else
                        return ret;
                }
                else
                {
                    return OtoJudge.QUALITY.IGNORED;
                }
            }
            else
            {
                // HEADの判定前であってもHOLDしてさえいればOK扱い
                if (type == RungameInputController.TYPE.PRESS || type == RungameInputController.TYPE.HOLDING)
                    touched = true;
            }
        }
        else
        {
            // Before the hold, only a PRESS near the head is graded. A non-PRESS input, or a press
            // outside the bands, falls through as OUT_OF_RANGE.
            var dist = HeadDistance(now);
            if (dist <= failDistance)
                return OtoJudge.QUALITY.MISS;

            if (type == RungameInputController.TYPE.PRESS)
            {
                var ret = JudgeObject(dist);
                if (ret != OtoJudge.QUALITY.OUT_OF_RANGE)
                    return ret;
            }
        }

        return OtoJudge.QUALITY.OUT_OF_RANGE;
    }

    /// <summary>
    /// Maps absolute distance to the nearest band, checking perfect, good, then bad. The top band
    /// returns GREAT, and anything beyond badDistance returns OUT_OF_RANGE.
    /// </summary>
    private OtoJudge.QUALITY JudgeObject(float distance)
    {
        float dist = Mathf.Abs(distance);
        if (dist <= perfectDistance)
        {
            return OtoJudge.QUALITY.GREAT;
        }
        else if (dist <= goodDistance)
        {
            return OtoJudge.QUALITY.GOOD;
        }
        else if (dist <= badDistance)
        {
            return OtoJudge.QUALITY.BAD;
        }
        else
        {
            return OtoJudge.QUALITY.OUT_OF_RANGE;
        }
    }

    protected override void OnNoteStart()
    {
        holdEffectGroup.SetActive(false);
        succeedEffectGroup.SetActive(false);
        this.SetIsVisibleStarMaterial(false);
        // Re-enables the sprites and line that an earlier success turned off.
        this.SetActiveWithoutEffects(true);
    }

    protected override void OnSuccess()
    {
        holdEffectGroup.SetActive(false);
        succeedEffectGroup.SetActive(true);
        // Hides the sprites and line while leaving the GameObject active, so the success effect
        // stays visible until the coroutine deactivates the object.
        this.SetActiveWithoutEffects(false);
        base.StartCoroutine("WaitForSecondAndActiveFalse", 1.0f);
    }

    protected override void OnFaild()
    {
        holdEffectGroup.SetActive(false);
        base.StartCoroutine("WaitForSecondAndActiveFalse", 1.0f);
    }

    private void OnSuccessHead()
    {
    }

    /// <summary>
    /// エフェクトを考慮したSetActive
    /// 方法が他に見つからなかった・・・
    /// </summary>
    /// <param name="isActiveSelf"></param>
    void SetActiveWithoutEffects(bool isActiveSelf)
    {
        // Requires tailObj to carry a SpriteRenderer and headNoteRenderer and lineRenderer to be
        // assigned. None of them is null-checked here.
        tailObj.GetComponent<SpriteRenderer>().enabled = isActiveSelf;
        headNoteRenderer.enabled = isActiveSelf;
        lineRenderer.enabled = isActiveSelf;
    }

    private IEnumerator WaitForSecondAndActiveFalse(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        SetActive(false);
    }

    /// <summary>
    /// Rebuilds the line's material list. Visible uses the base material plus starMaterial, with
    /// _RainbowMix set to 0.25 and 0.5. Hidden keeps only the base material, with _RainbowMix set
    /// back to 0.
    /// </summary>
    private void SetIsVisibleStarMaterial(bool isVisible)
    {
        Material[] table;
        if (isVisible)
        {
            table = new Material[2] { lineRenderer.materials[0], starMaterial};
            table[0].SetFloat("_RainbowMix", 0.25f);
            table[1].SetFloat("_RainbowMix", 0.5f);
        }
        else
        {
            table = new Material[1] { lineRenderer.materials[0] };
            table[0].SetFloat("_RainbowMix", 0);
        }
        lineRenderer.materials = table;
    }
}
