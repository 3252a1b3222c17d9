/*
 * Read-only wrapper over one gasha history record: each property casts the matching key of the
 * wrapped AppData on every access, so no value is held separately by this class.
 */
using UnityEngine;

public class GashaHistoryData
{
    public GashaHistoryData(AppData appData)
    {
        this.appData = appData;
    }

    public AppData appData { get; private set; }

    public int gashaId
    {
        get
        {
            return (int)appData["gasha_id"];
        }
    }

    public int rollCount
    {
        get
        {
            return  (int)appData["roll_count"];
        }
    }

    public string date
    {
        get
        {
            return (string)appData["date"];
        }
    }

    /// <summary>
    /// 実際に出たカードのitem_id
    /// </summary>
    public int itemId
    {
        get
        {
            return (int)appData["item_id"];
        }
    }

    /// <summary>
    /// 実際に出た枚数
    /// </summary>
    public int itemNum
    {
        get
        {
            return (int)appData["item_num"];
        }
    }

    /// <summary>
    /// リミテッドを外した時のカードのitem_id
    /// </summary>
    public int realItemId
    {
        get
        {
            return (int)appData["real_item_id"];
        }
    }

    /// <summary>
    /// リミテッドを外した時の枚数
    /// </summary>
    public int realItemNum
    {
        get
        {
            return (int)appData["real_item_num"];
        }
    }
}
