/// <summary>
/// Macaron event settings: which item is spent, how many, and how drops are decided.
/// </summary>
public class MstEventMacaron {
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
    /// 消費ItemId
    /// </summary>
    public int tokenItemId { get { return (int)appData["token_item_id"]; } }

    /// <summary>
    /// 消費Item数
    /// </summary>
    public int tokenItemNum { get { return (int)appData["token_item_num"]; } }

    /// <summary>
    /// イベントアイテム消費可能か
    /// </summary>
    /// <value><c>true</c> if this instance is collect event item; otherwise, <c>false</c>.</value>
    public bool isCollectEventItem { get { return tokenItemNum > 0 && Cache.mst.item.ContainsKey(tokenItemId); } }

	/// <summary>
	/// アイテムドロップロジックタイプ.
    /// 1だとマスタスポット情報のマカロンドロップ対象
	/// </summary>
	/// <value>The type of the item drop logic.</value>
	private int _itemDropLogicType { get { return (int)appData["item_drop_logic_type"]; } }

    /// <summary>
    /// マカロンアイテムをドロップさせるスポットかのフラグ
    /// </summary>
    /// <value><c>true</c> if is drop macaorn spot; otherwise, <c>false</c>.</value>
    public bool isDropMacaronSpot { get { return _itemDropLogicType == 1; } }

    /// <summary>
    /// マスタデータの初期化
    /// </summary>
    /// <param name="appData">App data.</param>
    public MstEventMacaron(AppData appData) {
        this.appData = appData;
    }

}
