/// <summary>
/// Base for item-like master data. Subclasses supply itemId and itemType. itemName, description and
/// resourceId are looked up through Cache.mst.GetItemData on every read. If no item row exists,
/// itemName and description are empty and resourceId falls back to itemId.
/// </summary>
public abstract class MstItemGroupData
{
	//--------------------------
	// Get : Set
	//--------------------------
	public MstItemData itemData
	{
		get
		{
			return Cache.mst.GetItemData( this.itemId );
		}
	}
	public abstract int itemId { get; }
	public int resourceId
	{
		get { return ( this.itemData != null ) ? this.itemData.resourceId : this.itemId; }
	}
	public string itemName
	{
		get { return ( this.itemData != null ) ? this.itemData.itemName : string.Empty; }
	}
	public abstract AppDefine.ITEM_TYPE itemType { get; }
	
	public string description
	{
		get { return ( this.itemData != null ) ? this.itemData.description : string.Empty; }
	}
}
