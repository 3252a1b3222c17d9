/// <summary>
/// Unlike most rows here, values are copied out at construction, so the source data is not kept.
/// </summary>
public class MstEventMacaronSpot {
    /// <summary>
    /// EventId
    /// </summary>
    /// <value>The event identifier.</value>
    public int eventId { get; private set; }

    /// <summary>
    /// MapSpotId
    /// </summary>
    /// <value>The map spot identifier.</value>
    public int mapSpotId { get; private set; }

    /// <summary>
    /// 報酬アイテムId
    /// </summary>
    /// <value>The item identifier.</value>
    public int itemId { get; private set; }

    /// <summary>
    /// All three keys must be present now; a missing one fails construction instead of a later
    /// read.
    /// </summary>
    public MstEventMacaronSpot(AppData appData) {
        eventId = (int)appData["event_id"];
        mapSpotId = (int)appData["map_spot_id"];
        itemId = (int)appData["item_id"];
    }
}
