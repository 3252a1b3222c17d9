/*
 * Holds the plain data passed between the studio's grid, its characters and their actions. A cell
 * records a main occupant and an optional second occupant drawn above it. A snapshot keeps an
 * object's parent and grid position. A planned action is a list of waypoints plus a motion, speed,
 * partners and duration. A sensor snapshot answers overlap questions through the StudioManager
 * singleton. Grid coordinates use int.MinValue on both axes as an "unset" marker, which
 * lastGridPos returns when an action has no waypoints.
 */
using UnityEngine;
using Studio;
using System.Collections.Generic;

namespace Studio
{
    #region GlobalData

    /// <summary>
    /// State of one floor cell; as a struct it is copied on assignment, so editing a copy does not
    /// change the stored cell.
    /// </summary>
    public struct GridStatus
    {
        public GRID_STATUS status;
        public StudioObject onObject;
        public StudioObject onObjectSub;
        public bool isMainGrid;
        /// <summary>
        /// GridにCharaを設定
        /// </summary>
        /// <param name="_status"></param>
        /// <param name="_obj"></param>
        /// <param name="_isCenter"></param>
        public void Set(GRID_STATUS _status, StudioObject _obj,bool _isCenter = true)
        {
            // The first call fills the main slot; any later call while it is set only replaces the
            // sub slot and leaves status unchanged. An unconfirmed object marks the cell ADDING
            // instead of taking _status.
            if (onObject == null)
            {
                //メイングリッド
                if (_obj.isConfilmed)
                {
                    //送られてきたStudioCharaがすでにセットされている場合
                    status = _status;
                }
                else
                {
                    //送られてきたStudioCharaがADDING状態の場合
                    status = GRID_STATUS.ADDING;
                }
                isMainGrid = _isCenter;
                onObject = _obj;
            }
            else
            {
                //サブグリッド
                onObjectSub = _obj;
                // A character placed as sub occupant is raised in draw order; Reset lowers it
                // again.
                if (_obj.objectType == OBJECT_TYPE.CHARA)
                {
                    var c = _obj as StudioChara;
                    c.SetDrawOderUpper(true);
                }
            }
        }
        public void Copy(GridStatus gridStatus)
        {
            status = gridStatus.status;
            onObject = gridStatus.onObject;
            onObjectSub = gridStatus.onObjectSub;
            isMainGrid = gridStatus.isMainGrid;
        }
        public void Reset()
        {
            // The sub character's raised draw order is undone whatever the cell's status.
            if (onObjectSub != null)
            {
                // The as cast gives null for non-character objects, so only characters are
                // lowered.
                var c = onObjectSub as StudioChara;
                if (c != null)
                {
                    c.SetDrawOderUpper(false);
                }
            }
            status = GRID_STATUS.NONE;
            onObject = null;
            onObjectSub = null;
            isMainGrid = false;
        }
        /// <summary>
        /// Only status and the main occupant are compared; the sub occupant and isMainGrid are
        /// ignored.
        /// </summary>
        public bool Equal(GridStatus grid)
        {
            if (status == GRID_STATUS.CHARA)
            {
                return status == grid.status && onObject == grid.onObject;
            }
            else
            {
                return status == grid.status && onObject == grid.onObject;
            }
        }
    }

    public struct BackUpChildObject
    {
        public StudioObject obj;
        public StudioObject parent;
        public GridPosition position;
        /// <summary>
        /// The position is a struct and is copied here, so later moves of the object do not change
        /// this snapshot.
        /// </summary>
        public void SetData(StudioObject _obj)
        {
            obj = _obj;
            parent = _obj.parentObject;
            position = _obj.nowGridPos;
        }
    }

    [System.Serializable]
    public struct ActionData
    {
        public int motionId;
        public MstMotionData motionData;
        public List<GridPosition> gridPosList;
        private GridPosition _defaultPos;
        /// <summary>
        /// Final waypoint of the path; returns the int.MinValue marker when the list is null or
        /// empty.
        /// </summary>
        public GridPosition lastGridPos
        {
            get
            {
                if(gridPosList != null && gridPosList.Count > 0){
                    return gridPosList[gridPosList.Count - 1];
                }
                else
                {
                    _defaultPos.SetDefault();
                    return _defaultPos;
                }
            }
        }
        public float moveSpeed;
        public List<StudioChara> partnerList;
        public float actionTime;
    }

    public struct SensorData
    {
        public StudioChara myChara;
        public int maxGridX;
        public int maxGridY;
        public List<StudioObject> objectList;
        public List<StudioChara> charaList;
        public UserStudioMotionList studioMotion;
        /// <summary>
        /// Both checks pass myChara to StudioManager, so myChara must be set first.
        /// </summary>
        public bool CheckDuplicate(GridPosition gridPos)
        {
            return StudioManager.instance.CheckObjectDuplicate(myChara, gridPos);
        }
        public bool CheckDuplicate(GridPosition gridPos, out bool isLeftDp, out bool isRightDp, out bool isUpDp, out bool isDownDp)
        {
            return StudioManager.instance.CheckObjectDuplicate(myChara, gridPos, out isLeftDp, out isRightDp, out isUpDp, out isDownDp);
        }
    }

    [System.Serializable]
    public struct GridPosition
    {
        public int x;
        public int y;
        public void SetData(int _x, int _y)
        {
            this.x = _x;
            this.y = _y;
        }
        public void SetData(GridPosition pos)
        {
            this.x = pos.x;
            this.y = pos.y;
        }
        public bool Equal(GridPosition grid)
        {
            return this.x == grid.x && this.y == grid.y;
        }
        /// <summary>
        /// isDefault is true only when both axes hold int.MinValue.
        /// </summary>
        public void SetDefault()
        {
            x = int.MinValue;
            y = int.MinValue;
        }
        public bool isDefault
        {
            get
            {
                return x == int.MinValue && y == int.MinValue;
            }
        }
        /// <summary>
        /// For x = 3, y = -1 this gives "[3,-1]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[" + x + "," + y + "]");
        }
    }
    #endregion


}
