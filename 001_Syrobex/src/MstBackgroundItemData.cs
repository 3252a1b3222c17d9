/*
 * Reads a background item row and takes its sort order from other master data: order_group_no
 * chooses whether order_no_ref_id names a character group (1) or a character (2), and that
 * entity's orderNo is copied. Any other group number leaves orderNo at 0.
 */
using System;

public class MstBackgroundItemData
{

	public MstBackgroundItemData(AppData appData)
	{
		this.appData = appData;
		this.appData.GetData("item_id", val => { this.id = (int)val; });
		this.appData.GetData("order_group_no", val => { this.orderGroupNo= (int)val; });
		this.appData.GetData("order_no_ref_id", val => { this.orderNoRefId= (int)val; });

		// These lookups need Cache.mst to hold character groups and characters before this
		// constructor runs.
		if (orderGroupNo == 1)
		{
			MstCharaGroupData charaGroup = Cache.mst.GetCharaGroup(orderNoRefId);
			this.orderNo = charaGroup.orderNo;
		}
		else if(orderGroupNo == 2)
		{
			MstCharaData charaData = Cache.mst.GetCharaData(orderNoRefId);
			this.orderNo = charaData.orderNo;
		}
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
	/// id.
	/// </summary>
	public int id
	{
		get;
		set;
	}

	/// <summary>
	/// 順序グループ.
	/// </summary>
	public int orderGroupNo
	{
		get;
		set;
	}

	/// <summary>
	/// 順序番号指定.
	/// </summary>
	public int orderNoRefId
	{
		get;
		set;
	}

	/// <summary>
	/// 順序番号.
	/// </summary>
	public int orderNo
	{
		get;
		set;
	}
	/// <summary>
	/// 持ち主のin日付.
	/// </summary>
	public DateTime createdAtDate
	{
		get;
		set;
	}
}
