/// <summary>
/// Wraps one event growth row; every property reads the stored data on each access, so nothing is
/// cached and a missing key fails only when that property is read.
/// </summary>
public class MstEventGrowthData {
    /// <summary>
    /// 親から受け取ったDictionaryデータ.
    /// </summary>
    /// <value>The application data.</value>
    public AppData appData { get; private set;}

    /// <summary>
    /// eventId
    /// </summary>
    public int eventId { get { return (int)appData["event_id"]; } }


    /// <summary>
    /// 成長に必要なカード ItemId
    /// </summary>
    public int cardItemId { get { return (int)appData["card_item_id"]; } }

    /// <summary>
    /// 最終ステージ報酬のBOXガチャ ItemId
    /// </summary>
    public int gashaItemId { get { return (int)appData["gacha_item_id"]; } }

    /// <summary>
    /// 最終ステージ報酬のBOXガチャ ItemData
    /// </summary>
    public MstItemData gashaItemData { get { return Cache.mst.GetItemData(gashaItemId); } }

    /// <summary>
    /// 成長に必要なカードItemData.
    /// </summary>
    public MstCardData mstCardData { get { return Cache.mst.GetCardData(cardItemId); } }

    /// <summary>
    /// マスタデータの初期化
    /// </summary>
    /// <param name="appData">App data.</param>
    public MstEventGrowthData(AppData appData) {
        // The data is kept by reference, not copied.
        this.appData = appData;
    }
}
