/*
 * Holds one map area row, or the single shared random area, and decides whether the area can be
 * shown from its validity period and the tutorial state. The random area is built on the first
 * request and cached in a static field, so its localized name is looked up only once.
 */
using System;

public class MstMapAreaData
{
	#region Local Variables
	private static MstMapAreaData _randomArea;
	#endregion

	#region Instance Variables
	public int		id { get; private set; }								//エリアID
	public int		worldId { get; private set; }							//世界ID
	public string	name { get; private set; }								//エリア名
	public string	resource { get; private set; }							//背景リソースファイル名
	public int		orderNo { get; private set; }							//表示順
	public bool		isNormal { get; private set; }							//本編の対象か？
	public bool		isRandomArea { get; private set; }						//ランダムか
	public DateTime	validFrom { get; private set; }							//有効期限From
	public DateTime	validTo { get; private set; }							//有効期限To

	//表示可能か
	public bool		isDisplayable
	{
		get
		{
			// During the tutorial the dates are ignored, and only areas without a limited period
			// are shown.
			if ( TutorialManager.isTutorial )
			{ return !isLimitedSession; }
			return ( validFrom <= AppDateTime.Now && AppDateTime.Now <= validTo );
		}
	}
	//有効期限付きか
	public bool isLimitedSession { get { return validTo < AppDefine.indefinitePeriodTo; } }
	#endregion

	public MstMapAreaData( AppData appData )
	{
		id			= ( int )appData[ "map_area_id" ];
		worldId		= ( int )appData[ "map_world_id" ];
		name		= ( string )appData[ "map_area_name" ];
		resource	= ( string )appData[ "image_resource" ];
		orderNo		= ( int )appData[ "order_no" ];
		isNormal	= ( bool )appData[ "is_normal_area" ];
		isRandomArea = false;

		// A missing valid_from or valid_to becomes MinValue or MaxValue, which leaves the period
		// open on that side.
		if ( appData.ContainsKey( "valid_from" ) )
		{
			validFrom	= ( DateTime )appData[ "valid_from" ];
		}
		else
		{
			validFrom	= DateTime.MinValue;
		}
		if ( appData.ContainsKey( "valid_to" ) )
		{
			validTo		= ( DateTime )appData[ "valid_to" ];
		}
		else
		{
			validTo		= DateTime.MaxValue;
		}
	}
	
	public MstMapAreaData()
	{
		id				= AppDefine.LIVE_RANDOM_ID;
		worldId			= -1;
		name			= AppTextData.GetText( "Live", 1511 );
		// Falls back to the literal name when the text table has no entry for this id.
		if ( string.IsNullOrEmpty( name ) ){ name = "ランダム"; }
		resource		= string.Empty;
		orderNo			= -1;
		isNormal		= true;
		isRandomArea	= true;
		validFrom		= DateTime.MinValue;
		validTo			= DateTime.MaxValue;
	}
	
	public static MstMapAreaData GetRandomAreaData()
	{
		if ( _randomArea == null )
		{ _randomArea = new MstMapAreaData(); }

		return _randomArea;
	}
}
