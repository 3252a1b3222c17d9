/*
 * Plays one ActionData on a character frame by frame: PlayAction sets up the walk and
 * UpdateAction, called each frame, advances it. The character walks through each grid waypoint,
 * plays the motion for actionTime, then waits for idle. A new component waits one second before
 * its first THINKING; after that the cycle runs MOVE, PLAY, END and back to THINKING. isDrawable
 * is true only in THINKING while not paused. Partner characters listed in the action are told to
 * join when the action starts.
 */
using UnityEngine;
using Studio;

public class StudioCharaAction : MonoBehaviour
{
    /// <summary>
    /// デバッグ描画：アクション設定
    /// </summary>
    public bool checkDebug;
    public bool isDrawable
    {
        get
        {
            return !isPaused && actionState == ACTION_STATE.THINKING;
        }
    }
    public bool isMoving
    {
        get
        {
            return actionState == ACTION_STATE.MOVE;
        }
    }
    public bool isPlaying
    {
        get
        {
            return actionState == ACTION_STATE.PLAY;
        }
    }
    public bool isPaused { get; private set; }
    /// <summary>
    /// Reads zero and ignores writes while no character is set; a write while paused still moves
    /// the character and logs a message.
    /// </summary>
    private Vector3 localPosition
    {
        get
        {
            if (studioChara == null) return Vector3.zero;
            return studioChara.transform.localPosition;
        }
        set
        {
            if (isPaused)
            {
                AppDebug.Log("Set localPosition but this is Paused", "Develop");
            }
            if (studioChara != null)
            {
                studioChara.transform.localPosition = value;
            }
        }
    }
    private StudioChara studioChara = null;
    private enum ACTION_STATE
    {
        WAIT
        , THINKING
        , MOVE
        , END
        , PLAY
    };
    private ACTION_STATE actionState = ACTION_STATE.WAIT;
    private ActionData playActionData;
    private int nowPosIdx = 0;
    [SerializeField]
    private float minMoveValie = 0.01f;
    private Vector3 moveTargetPos;
    private Vector3 moveSpeed;
    private float nowMotionTime = 0;

    public void PlayAction(ActionData actionData, StudioChara chara)
    {
        studioChara = chara;
        playActionData = actionData;
        isPaused = false;
        Vector3 localPos = StudioManager.GetLocalPosFromGrid(studioChara.layoutType, actionData.lastGridPos);
        // Compares truncated x and y of the current and final positions; for example, 120.7 and
        // 120.2 both become 120, so the walk is skipped and the motion plays in place.
        if ((int)localPosition.x == (int)localPos.x && (int)localPosition.y == (int)localPos.y)
        {
            //行き先が変わらない場合
            PlayMotion();
        }
        else
        {
            nowPosIdx = 0;
            SetMoveTo(nowPosIdx);
        }
        if (actionData.partnerList != null)
        {
            foreach (var item in actionData.partnerList)
            {
                item.SetPratnerMotion(actionData, studioChara);
            }
        }
    }
    public void UpdateAction()
    {
        if (isPaused)
        {
            return;
        }
        if (actionState == ACTION_STATE.MOVE)
        {
            // Velocity is constant, so a frame can overshoot; CheckMoveEnd detects the pass, the
            // position snaps to the target and the next waypoint starts.
            localPosition += moveSpeed * Time.deltaTime;
            if (CheckMoveEnd())
            {
                localPosition = moveTargetPos;
                nowPosIdx += 1;
                SetMoveTo(nowPosIdx);
            }
        }
        else if (actionState == ACTION_STATE.PLAY)
        {
            nowMotionTime += Time.deltaTime;
            // nowMotionTime is reset in PlayMotion, so this counts the seconds since the motion
            // began.
            if (nowMotionTime > playActionData.actionTime)
            {
                //アクションタイム終わったら
                studioChara.EndMotion();
                actionState = ACTION_STATE.END;
            }
        }
        else if (actionState == ACTION_STATE.END)
        {
            // END lasts until the character is back in its idle motion, or until no character is
            // set.
            if (studioChara == null || studioChara.isIdoleMotion)
            {
                nowMotionTime = 0;
                actionState = ACTION_STATE.THINKING;
            }
        }
        else if (actionState == ACTION_STATE.WAIT)
        {
            nowMotionTime += Time.deltaTime;
            if (nowMotionTime > 1)
            {
                actionState = ACTION_STATE.THINKING;
            }
        }
    }
    private void PlayMotion()
    {
        // motionId -9999 ends the current motion without starting one; a character overlapping
        // another also skips its motion and returns to THINKING.
        if (playActionData.motionId == -9999)
        {
            studioChara.EndMotion();
            actionState = ACTION_STATE.THINKING;
        }
        else if (StudioManager.instance.CheckCharaDuplicate(studioChara))
        {
            actionState = ACTION_STATE.THINKING;
        }
        else
        {
            studioChara.ChangeMotion(playActionData.motionId);
            nowMotionTime = 0;
            actionState = ACTION_STATE.PLAY;
        }
    }
    private void SetMoveTo(int posIdx)
    {
        // Once the index passes the last waypoint, the motion plays; gridPosList must not be null
        // here.
        if (posIdx < playActionData.gridPosList.Count)
        {
            SetMoveTo(playActionData.gridPosList[posIdx]);
        }
        else
        {
            PlayMotion();
        }
    }
    private void SetMoveTo(GridPosition gridPosition)
    {
        moveTargetPos = StudioManager.GetLocalPosFromGrid(studioChara.layoutType, gridPosition);
        // Unit direction times moveSpeed gives units per second; a component under minMoveValie is
        // zeroed, e.g. (1, 0.0001) × 60 has y 0.006 < 0.01, so the walk is purely horizontal.
        moveSpeed = (moveTargetPos - localPosition).normalized * playActionData.moveSpeed;
        if (Mathf.Abs(moveSpeed.x) < minMoveValie)
        {
            moveSpeed.x = 0;
        }
        if (Mathf.Abs(moveSpeed.y) < minMoveValie)
        {
            moveSpeed.y = 0;
        }
        actionState = ACTION_STATE.MOVE;
        studioChara.ChangeMotion("Walk");
    }
    /// <summary>
    /// An axis counts as done when its speed is zero or the target has been reached or passed in
    /// the travel direction. A done axis has its speed zeroed so it stops while the other axis
    /// keeps moving. The method returns true only when both axes are done.
    /// </summary>
    private bool CheckMoveEnd()
    {
        bool isEndX = true;
        if (moveSpeed.x > 0)
        {
            if (localPosition.x < moveTargetPos.x)
            {
                isEndX = false;
            }
        }
        else if (moveSpeed.x < 0)
        {
            if (localPosition.x > moveTargetPos.x)
            {
                isEndX = false;
            }
        }
        bool isEndY = true;
        if (moveSpeed.y > 0)
        {
            if (localPosition.y < moveTargetPos.y)
            {
                isEndY = false;
            }
        }
        else if (moveSpeed.y < 0)
        {
            if (localPosition.y > moveTargetPos.y)
            {
                isEndY = false;
            }
        }
        if (isEndX)
        {
            moveSpeed.x = 0;
        }
        if (isEndY)
        {
            moveSpeed.y = 0;
        }
        return isEndX && isEndY;
    }
    /// <summary>
    /// Clearing the timer means a resumed PLAY state runs its full actionTime again.
    /// </summary>
    public void ResumeAction()
    {
        nowMotionTime = 0;
        isPaused = false;
    }
    /// <summary>
    /// After this, UpdateAction waits for the idle motion before returning to THINKING.
    /// </summary>
    public void EndAction()
    {
        AppDebug.Log("EndAction", "Develop");
        if (studioChara != null)
        {
            studioChara.EndMotion();
        }
        actionState = ACTION_STATE.END;
    }
}
