/// <summary>
/// Item record whose item id and name are read from the row on every access.
/// </summary>
public class MstCcnItemData : MstItemGroupData
{

	public MstCcnItemData(AppData appData)
	{
		this.appData = appData;
	}

	/// <summary>
	/// appData情報.
	/// </summary>
	public AppData appData
	{
		get;
		protected set;
	}

	/// <summary>
	/// アイテムタイプ
	/// </summary>
	public override AppDefine.ITEM_TYPE itemType { get { return(AppDefine.ITEM_TYPE.CCN_ITEM); } }

	/// <summary>
	/// アイテムID
	/// </summary>
	public override int itemId { get {return((int)this.appData["item_id"]); } }

	/// <summary>
	/// 名前
	/// </summary>
	public string name{ get {return((string)this.appData["name"]); } }
}
