/*
 * Base record of a user's held item: its id, current count and previous count, with the master
 * item record fetched lazily from Cache. UpdateData and AddItemCount both keep preItemCount as the
 * count before the change, so callers can compare old and new values.
 */
using UnityEngine;
public class UserItemDataBase : BaseUserData
{
	private MstItemData _itemData;

	public UserItemDataBase() {}

	public UserItemDataBase(int item_id, int count)
	{
		this.itemId = item_id;
		this.itemCount = count;
	}

	public UserItemDataBase(AppData appData)
	{
		UpdateData(appData);
	}

	/// <summary>
	/// アイテムID
	/// </summary>
	public int itemId
	{
		get;
		private set;
	}

	/// <summary>
	/// アイテムの個数
	/// </summary>
	public int itemCount
	{
		get;
		private set;
	}

	/// <summary>
	/// 前回のアイテムの個数
	/// </summary>
	public int preItemCount
	{
		get;
		private set;
	}

	/// <summary>
	/// マスターデータ
	/// </summary>
	/// <value>The item data.</value>
	public MstItemData itemData
	{
		get 
		{
			// Cached after the first non-null lookup, so a null result is looked up again on the
			// next read, and a later change of itemId does not refresh it.
			if(this._itemData == null)
			{
				this._itemData = Cache.mst.GetItemData(this.itemId);
			}
			return this._itemData;
		}
	}

   /// <summary>
   /// データ更新
   /// </summary>
   /// <param name="appData">App data.</param>
	public override void UpdateData(AppData appData)
	{
		this.preItemCount = itemCount;
		appData.GetData("item_id", val => {this.itemId = (int)val;});
		// Either num or item_count may carry the count; when both are present, item_count wins
		// because it is read last, and num_before overrides the saved previous count.
		appData.GetData("num", val => {this.itemCount = (int)val;});
		appData.GetData("item_count", val => {this.itemCount = (int)val;});
		appData.GetData("num_before", val => {this.preItemCount = (int)val;});
	}

	public int AddItemCount( int value )
	{
		this.preItemCount = this.itemCount;
		return this.itemCount += value;
	}

	public int SubItemCount( int value )
	{
		// A subtraction that would go below zero leaves the count unchanged and only logs: with
		// count 3 and value 5 the method returns 3.
		if(this.itemCount - value >= 0)
		{
			this.itemCount -= value;
		}
		else
		{
			AppDebug.Log( this.itemCount -value + "足りません", "Develop");
		}

		return this.itemCount;
	}
}
