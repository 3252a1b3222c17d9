/// <summary>
/// One reward item row of a growth event; orderNo gives its display position.
/// </summary>
public class MstEventGrowthItemData {
    /// <summary>
    /// 親から受け取ったDictionaryデータ.
    /// </summary>
    /// <value>The application data.</value>
    public AppData appData { get; private set;}

    /// <summary>
    /// id　(item_dataのID)
    /// </summary>
    public int id { get { return (int)appData["id"]; } }

    /// <summary>
    /// eventId
    /// </summary>
    public int eventId { get { return (int)appData["event_id"]; } }



    /// <summary>
    /// 報酬ItemId
    /// </summary>
    public int itemId { get { return (int)appData["item_id"]; } }

    /// <summary>
    /// 並び順
    /// </summary>
    public int orderNo { get { return (int)appData["order_no"]; } }

    /// <summary>
    /// 報酬Itemデータ取得
    /// </summary>
    public MstItemData itemData { get { return Cache.mst.GetItemData(itemId); } }

    /// <summary>
    /// マスタデータの初期化
    /// </summary>
    /// <param name="appData">App data.</param>
    public MstEventGrowthItemData(AppData appData) {
        // Fields are read lazily from this data, so a malformed row fails on first access rather
        // than here.
        this.appData = appData;
    }
}
