/*
 * Read-only wrapper around one ranking entry returned by the event ranking API. Each property
 * casts a field of the stored AppData when it is read.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>イベント集計情報</summary>
public class EventRanking
{
    public EventRanking(AppData rankingData)
    {
        appData = rankingData;
    }

    public AppData appData { get; private set; }

    public int userId { get { return (int)appData["user_id"]; } }
    /// <summary>
    /// The cast reads the entry's event_point field each time the property is accessed.
    /// </summary>
    public int evetnPt { get { return (int)appData["event_point"]; } }
    public int rank { get { return (int)appData["rank"]; } }

    public string userName { get { return (string)appData["user_name"]; } }
    public int userRank { get { return (int)appData["user_rank"]; } }

    public int favoriteCardId { get { return (int)appData["favorite_card_id"]; } }
    public int costumeId { get { return (int)appData["costume_item_id"]; } }
}
