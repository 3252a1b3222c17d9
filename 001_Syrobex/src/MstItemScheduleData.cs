using System;

/// <summary>
/// 期間限定アイテムの期間データ
/// </summary>
public class MstItemScheduleData
{
	//--------------------------
	// Function
	//--------------------------
	public MstItemScheduleData( AppData appData )
	{
		this.scheduleNo = (int)appData[ "schedule_no" ];
		this.itemId = (int)appData[ "item_id" ];
		// Parsed with the current culture when the row is loaded; a malformed string throws here.
		this.validFrom = DateTime.Parse( (string)appData[ "valid_from" ] );
		// Kept for display only; whether the item counts as limited does not depend on it.
		this.isDisplay = (bool)appData[ "is_display" ];
	}

	//--------------------------
	// Get : Set
	//--------------------------

	/// <summary>
	/// スケジュール番号
	/// </summary>
	public int scheduleNo
	{ get; private set; }
	
	/// <summary>
	/// アイテムID
	/// </summary>
	public int itemId
	{ get; private set; }
	
	/// <summary>
	/// アイテムデータ
	/// </summary>
	public MstItemData itemData
	{
		get
		{
			return Cache.mst.GetItemData( this.itemId );
		}
	}

	/// <summary>
	/// 開始期間
	/// </summary>
	public DateTime validFrom
	{ get; private set;	}

	/// <summary>
	/// true 表示する、  false 表示しない
	/// </summary>
	public bool isDisplay
	{ get; private set; }
}
