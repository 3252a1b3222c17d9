/*
 * Groups the rows from GetStudioMotion by motionId into a dictionary built on the first call. It
 * then returns the list for the requested id, or null when none exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスタデータパック.
/// </summary>
public partial class MasterDataPack
{
    /// <summary>
    /// スタジオモーションデータ取得
    /// </summary>
    /// <returns>スタジオモーションデータリスト</returns>
    /// <param name="motionId">モーションID</param>
    public List<MstStudioMotionData> GetStudioMotionByMotionId(int motionId)
    {
        if (_studioMotionByMotionId == null)
        {
            _studioMotionByMotionId = new Dictionary<int, List<MstStudioMotionData>>();

            foreach (var data in GetStudioMotion())
            {
                if (_studioMotionByMotionId.ContainsKey(data.motionId) == false)
                {
                    _studioMotionByMotionId.Add(data.motionId, new List<MstStudioMotionData>());
                }

                _studioMotionByMotionId[data.motionId].Add(data);
            }
        }

        if (_studioMotionByMotionId.ContainsKey(motionId))
        {
            // The cached list itself is returned, so changes a caller makes to it persist into
            // later lookups.
            return _studioMotionByMotionId[motionId];
        }

        return null;
    }
}
