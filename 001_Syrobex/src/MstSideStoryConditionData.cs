/// <summary>
/// サイドストーリー設定情報
/// </summary>
public class MstSideStoryConditionData
{
	
	/// <summary>
	/// コンストラクタ
	/// 
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstSideStoryConditionData( AppData appData )
	{
		// Read-only view of one condition row; each key is read on access.
		this.appData = appData ;
	}


	/// <summary>
	/// The app data.
	/// </summary>
	/// <value>The app data.</value>
	public AppData appData { get; protected set ; }


	/// <summary>
	/// ID
	/// </summary>
	/// <value>The identifier.</value>
	public int id
	{
		get
		{
			return (int)appData[ "id" ] ;
		}
	}


	/// <summary>
	/// 条件ID
	/// </summary>
	/// <value>The condition identifier.</value>
	public int conditionId
	{
		get
		{
			return (int)appData[ "condition_id" ] ;
		}
	}


	/// <summary>
	/// グループ番号
	/// </summary>
	/// <value>The group no.</value>
	public int groupNo
	{
		// Rows that share a group number are read together as one set of conditions.
		get
		{
			return (int)appData[ "group_no" ] ;
		}
	}


	/// <summary>
	/// 条件種別
	/// </summary>
	/// <value>The type of the condition.</value>
	public int conditionType
	{
		get
		{
			return (int)appData[ "condition_type" ] ;
		}
	}


	/// <summary>
	/// 条件値1
	/// </summary>
	/// <value>The condition value 1.</value>
	public int conditionValue1
	{
		get
		{
			// What the two values mean depends on conditionType; this class does not interpret
			// them.
			return (int)appData[ "condition_value_1" ] ;
		}
	}


	/// <summary>
	/// 条件値2
	/// </summary>
	/// <value>The condition value 2.</value>
	public int conditionValue2
	{
		get
		{
			return (int)appData[ "condition_value_2" ] ;
		}
	}


}
