/*
 * Parses the gasha top response into a list of GashaData and reconciles gacha point entries with
 * the user cache. Each point entry updates its cached UserGashaPointData or creates one. Entries
 * that have just expired with lost points are pushed onto expiredPointStack, so the last pushed is
 * popped first. currentExchangedPt then holds the point of cached entry 0 minus every lost amount,
 * and AddExchangedPoint adjusts it afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GashaTopApiData 
{
    public GashaTopApiData() 
    {
        gashaDataList = new List<GashaData>();
        expiredPointStack = new Stack<UserGashaPointData>();

        currentExchangedPt = 0;
    }

    public GashaTopApiData(AppData action)
    {
        gashaDataList = new List<GashaData>();
        if (action.ContainsKey("gacha_info_array"))
        {
            foreach (AppData d in action["gacha_info_array"].getArray)
            {
                gashaDataList.Add(new GashaData(d));
            }
        }

        expiredPointStack = new Stack<UserGashaPointData>();
        if (action.ContainsKey("gacha_points"))
        {
            AppDataDump.DumpData(action["gacha_points"], null, "Develop");
            foreach (AppData d in action["gacha_points"])
            {
                int pointId = (int)d["gacha_point_id"];
                UserGashaPointData p = Cache.user.GetGashaPointData(pointId);

                if (p == null)
                {
                    //UserGashaPointDataはアプリ内にしか存在しないから初めてガチャスタートの時に生成する
                    p = new UserGashaPointData(d);
                    Cache.user.userGashaPoint.Add(pointId, p);
                }
                else
                {
                    p.UpdateData(d);
                }
                AppDebug.Log("point_id=" + pointId + ": is_expired:" + p.isJustExpired, "Develop");
                if (p.isJustExpired && p.lostCount > 0) 
                {
                    expiredPointStack.Push(p);
                }
            }
        }

        currentExchangedPt = 0;
        // Example: entry 0 holds 500 and two expired entries lost 30 and 20, giving 450; with no
        // cached entry 0 it would be -50. With nothing expired it stays 0.
        if (expiredPointStack.Count > 0)
        {
            UserGashaPointData p = Cache.user.GetGashaPointData(0);
            if ( p != null )
            {
                currentExchangedPt = p.point;
            }

            int sum = expiredPointStack.Sum<UserGashaPointData>(point => point.lostCount);

            currentExchangedPt -= sum;
        }
    }

    public List<GashaData> gashaDataList { get; private set; }

    public Stack<UserGashaPointData> expiredPointStack { get; private set; }

    /// <summary>
    /// 交換状態で現在の所持ポイント
    /// </summary>
    public int currentExchangedPt { get; private set; }

    public void AddExchangedPoint(int addPoint)
    {
        this.currentExchangedPt += addPoint ;
    }
}
