/*
 * Builds a character's next ActionData from a SensorData snapshot. DecideAction picks a random
 * side and scans up to three columns that way for a free cell, or for a row of characters to stand
 * beside as partners. It then picks a motion from lists built on the first call and reused, and a
 * random duration from that motion's clip lengths. The _action field is reused between calls; its
 * lists are replaced each time. The remaining methods build fixed actions for staying put, walking
 * off the floor, coming back and reacting to a click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Studio;
using Syrobex;

public class StudioCharaMind
{
    private StudioCharaMemory memory;
    /// <summary>
    /// Reused between calls: when the playable list is null, motionId and motionData keep the
    /// values from the previous call.
    /// </summary>
    private ActionData _action;
    private int moveContinueCnt;
    private List<int> playableMotionIdList;
    private List<int> playableDefaultMotionIdList;
    public ActionData DecideAction(SensorData sensorData)
    {
        // The costume-filtered list is used when acting alone; the list built without a costume is
        // used when partners are present.
        if (playableMotionIdList == null)
        {
            playableMotionIdList = GetMotinIDList(sensorData.myChara.mChara, sensorData.studioMotion.GetReleasedMotionList(sensorData.myChara.mCostume));
        }
        if (playableDefaultMotionIdList == null)
        {
            playableDefaultMotionIdList = GetMotinIDList(sensorData.myChara.mChara, sensorData.studioMotion.GetReleasedMotionList(null));
        }
        // Units per second, turned into a velocity by StudioCharaAction.SetMoveTo.
        _action.moveSpeed = 60f;
        _action.partnerList = new List<StudioChara>();
        _action.gridPosList = new List<GridPosition>();
        bool nextLeftRight = DecideRightLeft();
        GridPosition lastGridPos = sensorData.myChara.nowGridPos;
        GridPosition nextGridPos = new GridPosition();
        nextGridPos.SetDefault();
        GridPosition checkGridPos = new GridPosition();
        checkGridPos.SetData(lastGridPos);
        // For each column 1 to 3 steps away, the own row is tried first, then the row above, then
        // the row below. Example from (4,2) going right: (5,2) is empty, so it becomes the
        // candidate and the scan goes on 30% of the time. Then (5,3) is empty and replaces it, and
        // (5,1) holds an object and is skipped. The column ends by appending (5,3) as a waypoint.
        for (int i = 1, max = 3; i <= max; i++)
        {
            if (nextLeftRight)
            {
                checkGridPos.x = lastGridPos.x + i;
            }
            else
            {
                checkGridPos.x = lastGridPos.x - i;
            }
            checkGridPos.y = lastGridPos.y;
            bool isBreak = false;
            CheckMovePos(sensorData, nextLeftRight, checkGridPos, ref nextGridPos, ref isBreak);
            if (isBreak)
            {
                break;
            }
            // Each column starts again from the character's own row, then tries the neighbours.
            checkGridPos.y = lastGridPos.y + 1;
            CheckMovePos(sensorData, nextLeftRight, checkGridPos, ref nextGridPos, ref isBreak);
            if (isBreak)
            {
                break;
            }
            checkGridPos.y = lastGridPos.y - 1;
            CheckMovePos(sensorData, nextLeftRight, checkGridPos, ref nextGridPos, ref isBreak);
            if (isBreak)
            {
                break;
            }
            if(!nextGridPos.isDefault)
            {
                _action.gridPosList.Add(nextGridPos);
            }
        }
        // With no free cell found, the character's own cell becomes the target; after a break, the
        // last candidate is appended here because the in-loop add was skipped.
        if (nextGridPos.isDefault)
        {
            nextGridPos = lastGridPos;
        }
        _action.gridPosList.Add(nextGridPos);

        if (_action.partnerList.Count > 0)
        {
            //誰かと一緒に動く場合、デフォルトの動作を選択
            if (playableDefaultMotionIdList != null)
            {
                _action.motionId = playableDefaultMotionIdList[Random.Range(0, playableDefaultMotionIdList.Count)];
                _action.motionData = Cache.mst.GetMotionData(_action.motionId);
                AppDebug.Log("Play With Partner!!!" + _action.motionData.itemName + ":" + sensorData.myChara.name + ":" + _action.partnerList[0].name
                    , "Develop");
            }
        }
        else
        {
            //一人の場合のみ演出設定
            if (playableMotionIdList != null)
            {
                _action.motionId = playableMotionIdList[Random.Range(0, playableMotionIdList.Count)];
                _action.motionData = Cache.mst.GetMotionData(_action.motionId);
            }
        }
        // Example: base 7 s, start clip 1.2 s, loop clip 2 s × 1.5, end clip 0.8 s gives an
        // actionTime of 12 s; a motion with no setting gets 3 to 5 s.
        var motionSetting = SyrobexScriptableObject<StudioMotionSetting>.Instance.GetMotion(_action.motionId);
        if (motionSetting != null)
        {
            _action.actionTime = Random.Range(5f, 10f);
            if (motionSetting.motion.startClip != null)
            {
                _action.actionTime += motionSetting.motion.startClip.length;
            }
            _action.actionTime += motionSetting.motion.loopClip.length * Random.Range(1f, 3f);
            if (motionSetting.motion.endClip != null)
            {
                _action.actionTime += motionSetting.motion.endClip.length;
            }
        }
        else
        {
            _action.actionTime = Random.Range(3f, 5f);
        }
        return _action;
    }
    /// <summary>
    /// Drops ids of zero or below. A setting with isCheckAIType is kept only when its personarity,
    /// cast to int, equals the character's personality; any other setting is kept. Null input gives
    /// null, and DecideAction then skips picking a motion.
    /// </summary>
    private List<int> GetMotinIDList(MstCharaData chara, List<int> allMotionList)
    {
        if (allMotionList != null)
        {
            var playableList = new List<int>();
            foreach (var motionId in allMotionList)
            {
                if (motionId <= 0)
                {
                    continue;
                }
                var motionSetting = SyrobexScriptableObject<StudioMotionSetting>.Instance.GetMotion(motionId);
                if (motionSetting.isCheckAIType)
                {
                    if ((int)motionSetting.personarity == chara.personality)
                    {
                        playableList.Add(motionId);
                    }
                }
                else
                {
                    playableList.Add(motionId);
                }
            }
            return playableList;
        }
        return null;
    }
    private bool DecideRightLeft()
    {
        // Random.Range over ints excludes 100, so 0 to 49 against 50 to 99 gives an even split.
        return Random.Range(0, 100) < 50;
    }
    private GridStatus GetGridStatus(int x, int y)
    {
        // The floor is 11 columns by 5 rows (x 0 to 10, y 0 to 4); anything outside reports
        // OUT_OF_RANGE, which CheckMovePos neither takes nor joins.
        if (0 <= x && x < 11 && 0 <= y && y < 5)
        {
            return StudioManager.instance.floorStatus[x, y];
        }
        else
        {
            return new GridStatus() { status = GRID_STATUS.OUT_OF_RANGE };
        }
    }
    private void CheckMovePos(SensorData sensorData, bool isRight, GridPosition checkPos,ref GridPosition movePos, ref bool isBreak)
    {
        var status = GetGridStatus(checkPos.x, checkPos.y);
        // An empty cell always becomes the candidate and ends the scan 70% of the time; a cell
        // with any status other than NONE or CHARA changes nothing.
        if (status.status == GRID_STATUS.NONE)
        {
            movePos.SetData(checkPos);
            if (Random.Range(0, 100) < 70)
            {
                isBreak = true;
            }
        }
        else if (status.status == GRID_STATUS.CHARA)
        {
            // With 80% chance the character stands on the cell just before the found character and
            // takes it as first partner. Each further adjacent character beyond it then joins with
            // 80% chance, until a roll fails, a cell is not a character or the floor edge is
            // reached. Example going right with characters at 6, 7 and 8: stand at 5 and join 6,
            // then maybe 7 and 8.
            if (Random.Range(0, 100) < 80)
            {
                //Chara Is Exist
                if (isRight)
                {
                    // If the cell to stand on is taken, nothing is recorded and the scan
                    // continues.
                    if (!StudioManager.instance.CheckObjectDuplicate(sensorData.myChara, checkPos.x - 1, checkPos.y))
                    {
                        //Right Next Grid is Empty
                        _action.partnerList.Add(status.onObject as StudioChara);
                        movePos.SetData(checkPos.x - 1, checkPos.y);

                        int checkPartnerCnt = checkPos.x + 1;
                        // The bound is checked before floorStatus is indexed.
                        while (checkPartnerCnt < 11 && StudioManager.instance.floorStatus[checkPartnerCnt, checkPos.y].status == GRID_STATUS.CHARA)
                        {
                            if (Random.Range(0, 100) < 80)
                            {
                                _action.partnerList.Add(StudioManager.instance.floorStatus[checkPartnerCnt, checkPos.y].onObject as StudioChara);
                                checkPartnerCnt += 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        isBreak = true;
                    }
                }
                else
                {
                    if (!StudioManager.instance.CheckObjectDuplicate(sensorData.myChara, checkPos.x + 1, checkPos.y))
                    {
                        //Right Next Grid is Empty
                        _action.partnerList.Add(status.onObject as StudioChara);
                        movePos.SetData(checkPos.x + 1, checkPos.y);

                        int checkPartnerCnt = checkPos.x - 1;
                        // Mirror of the rightward case, bounded at column 0.
                        while (checkPartnerCnt >= 0 && StudioManager.instance.floorStatus[checkPartnerCnt, checkPos.y].status == GRID_STATUS.CHARA)
                        {
                            if (Random.Range(0, 100) < 80)
                            {
                                _action.partnerList.Add(StudioManager.instance.floorStatus[checkPartnerCnt, checkPos.y].onObject as StudioChara);
                                checkPartnerCnt -= 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        isBreak = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Speed 120 and motion 0. A character overlapping another walks to the nearest empty cell;
    /// otherwise it stays on its cell.
    /// </summary>
    public ActionData GetIdole(SensorData sensorData)
    {
        var idlAction = new ActionData();
        idlAction.motionId = 0;
        idlAction.moveSpeed = 120f;
        idlAction.gridPosList = new List<GridPosition>();
        if(StudioManager.instance.CheckCharaDuplicate(sensorData.myChara))
        {
            idlAction.gridPosList.Add(StudioManager.instance.GetEmptyNearPosition(sensorData.myChara, sensorData.myChara.nowGridPos));
        }
        else
        {
            idlAction.gridPosList.Add(sensorData.myChara.nowGridPos);
        }
        return idlAction;
    }
    public ActionData GetHideAction(SensorData sensorData)
    {
        var hideAction = new ActionData();
        hideAction.motionId = 0;
        GridPosition hidePos = new GridPosition();
        hidePos.y = sensorData.myChara.nowGridPos.y;
        // Columns -10 and 21 lie off the 0 to 10 floor: x of 5 or less leaves on the left, 6 or
        // more on the right, keeping the row.
        if (sensorData.myChara.nowGridPos.x <= 5)
        {
            hidePos.x = -10;
        }
        else
        {
            hidePos.x = 21;
        }
        hideAction.gridPosList = new List<GridPosition>();
        hideAction.gridPosList.Add(hidePos);
        hideAction.moveSpeed = 900f;
        return hideAction;
    }
    public ActionData GetAppearAction(SensorData sensorData)
    {
        var hideAction = new ActionData();
        hideAction.motionId = 0;
        // Returns at speed 900 to the empty cell nearest its stored grid position.
        GridPosition hidePos = StudioManager.instance.GetEmptyNearPosition(sensorData.myChara, sensorData.myChara.nowGridPos);
        hideAction.gridPosList = new List<GridPosition>();
        hideAction.gridPosList.Add(hidePos);
        hideAction.moveSpeed = 900f;
        return hideAction;
    }
    public ActionData GetClickedAction(SensorData sensorData)
    {
        var hideAction = new ActionData();
        hideAction.motionId = 11;
        hideAction.actionTime = 1.5f;
        hideAction.moveSpeed = 60f;
        hideAction.gridPosList = new List<GridPosition>();
        // Stays on its own cell and plays motion 11 for 1.5 s.
        hideAction.gridPosList.Add(sensorData.myChara.nowGridPos);
        return hideAction;
    }
    #region OLD
    /// <summary>
    /// 古いロジック
    /// </summary>
    /// <param name="sensorData"></param>
    private void Old(SensorData sensorData)
    {
        // The chance of walking on is 100 − (moveContinueCnt + 1) × 20 percent: 80% at count 0,
        // 60% at count 1, and none from count 4 on.
        if (Random.Range(0, 100) >= (moveContinueCnt + 1) * 20)
        {
            _action.motionId = -9999;
            moveContinueCnt += 1;
            if (Random.Range(0, 100) >= 20)
            {
                _action.actionTime = 0;
            }
            else
            {
                _action.motionId = 0;
                _action.actionTime = 0.5f;
            }
        }
        else
        {
            _action.motionId = playableMotionIdList[Random.Range(0, playableMotionIdList.Count)];
            moveContinueCnt = 0;
            _action.actionTime = Random.Range(8f, 10f);
        }
        _action.gridPosList = GetMoveTo(sensorData.myChara.nowGridPos, sensorData);
    }
    private List<GridPosition> GetMoveTo(GridPosition startPos, SensorData sensorData)
    {
        var gridList = new List<GridPosition>();
        bool isDuplicate = false;
        var moveTo = new GridPosition();
        moveTo.SetData(startPos);
        int rand = Random.Range(0, 100);
        // Edge columns force a step inward. Elsewhere rand > 50 (49 of 100) moves right on the
        // left half and left on the right half.
        if (startPos.x <= 0)
        {
            moveTo.x += 1;
        }
        else if (startPos.x >= sensorData.maxGridX)
        {
            moveTo.x -= 1;
        }
        else
        {
            if (startPos.x <= sensorData.maxGridX / 2)
            {
                if (rand > 50)
                {
                    moveTo.x += 1;
                }
                else
                {
                    moveTo.x -= 1;
                }
            }
            else
            {
                if (rand > 50)
                {
                    moveTo.x -= 1;
                }
                else
                {
                    moveTo.x += 1;
                }
            }
        }
        var right = moveTo.x >= startPos.x;
        bool isLeft = false;
        bool isRight = false;
        bool isUp = false;
        bool isDown = false;
        isDuplicate = sensorData.CheckDuplicate(moveTo, out isLeft, out isRight, out isUp, out isDown);
        // When the first step is free: 20% tries one row up, 20% one row down, and otherwise it
        // takes one more step the same way unless that side is blocked.
        if (!isDuplicate)
        {
            rand = Random.Range(0, 100);
            if (rand >= 80)
            {
                if (!isUp)
                {
                    moveTo.y += 1;
                }
            }
            else if (rand >= 60)
            {
                if (!isDown)
                {
                    moveTo.y -= 1;
                }
            }
            else if (right && !isRight)
            {
                moveTo.x += 1;
            }
            else if (!right && !isLeft)
            {
                moveTo.x -= 1;
            }
            gridList.Add(moveTo);
        }
        else
        {
            if (right && !isRight)
            {
                moveTo.x += 1;
                gridList.Add(moveTo);
            }
            else if (!right && !isLeft)
            {
                moveTo.x -= 1;
                gridList.Add(moveTo);
            }
            else
            {
                // When both the step and the cell beyond it are blocked, the method falls back to
                // any free neighbour of the start, trying sideways before vertical.
                sensorData.CheckDuplicate(startPos, out isLeft, out isRight, out isUp, out isDown);
                moveTo = startPos;
                if (!isLeft && !isRight)
                {
                    rand = Random.Range(0, 100);
                    if (rand >= 50)
                    {
                        moveTo.x += 1;
                    }
                    else
                    {
                        moveTo.x -= 1;
                    }
                }
                else if (!isLeft)
                {
                    moveTo.x -= 1;
                }
                else if (!isRight)
                {
                    moveTo.x += 1;
                }
                else if (!isUp && !isDown)
                {
                    rand = Random.Range(0, 100);
                    if (rand >= 50)
                    {
                        moveTo.y += 1;
                    }
                    else
                    {
                        moveTo.y -= 1;
                    }
                }
                else if (!isUp)
                {
                    moveTo.y += 1;
                }
                else if (!isDown)
                {
                    moveTo.y -= 1;
                }
                gridList.Add(moveTo);
            }
        }
        return gridList;
    }
    #endregion
}
