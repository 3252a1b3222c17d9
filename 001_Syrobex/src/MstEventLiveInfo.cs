/// <summary>
/// Holds an event's type and its token item id and count, either by wrapping a received record or
/// by building one from four ints. UpdateData replaces the record and GetSaveAppData returns it, so
/// the properties always read whichever record was assigned last.
/// </summary>
public class MstEventLiveInfo {
    public AppData appData { get; protected set; }		// 親から受け取ったDictionaryデータ
	public int eventId			{ get { return (int)appData["event_id"]; } }			// イベントID
	public int eventType		{ get { return (int)appData["event_type"]; } }			// イベント種別ID
	public int eventItemId		{ get { return (int)appData["event_token_item_id"]; } }	// イベント消費アイテムのID
	public int eventItemNum		{ get { return (int)appData["event_token_item_num"]; } }// イベント消費アイテムの所持数
	public bool isCollectEventItem	{ get { return eventItemNum > 0 && Cache.mst.item.ContainsKey(eventItemId); } }	// イベントアイテム消費可能か

	/// <summary>
	/// マスタデータの初期化
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstEventLiveInfo(AppData appData) {
		this.appData = appData;
	}

	/// <summary>
	/// Builds a new map and writes the four keys that the properties read, so this instance reads
	/// like one made from a received record.
	/// </summary>
	public MstEventLiveInfo(int _eventId, int _eventType, int _itemId, int _itemNum) {
        appData = TreeData.Map;
		appData["event_id"] = (AppData)(TreeData)_eventId;
		appData["event_type"] = (AppData)(TreeData)_eventType;
		appData["event_token_item_id"] = (AppData)(TreeData)_itemId;
		appData["event_token_item_num"] = (AppData)(TreeData)_itemNum;
	}

	public void UpdateData(AppData appData) {
		this.appData = appData;
	}
	public AppData GetSaveAppData(){
		return appData;
	}
}
