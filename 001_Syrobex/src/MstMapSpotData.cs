/// <summary>
/// Wraps one map spot row, or the single shared random spot. It reads fields from AppData on each
/// access and resolves the spot's area, live and outing data through Cache.mst. The area is fetched
/// on first use and kept in _areaData, while the other lookups run on every access. The random spot
/// is built once into a static field from a TreeData.Map whose keys its constructor writes.
/// </summary>
public class MstMapSpotData
{
	#region Local Variables
	private static MstMapSpotData _randomSpot;
	#endregion
	
	#region Instance Variables
	private MstMapAreaData _areaData;//キャッシュ
	
	public AppData appData { get; protected set; }

	/// 以下、ショートカット
	#region 	CACHE:スポットID	
	public int spotId{ get { return ( int )appData[ "map_spot_id" ]; } }
	#endregion


	/// 以下、ショートカット
	#region 	CACHE:エリアID	
	public int areaId{ get { return ( int )appData[ "map_area_id" ]; } }
	#endregion


	/// 以下、ショートカット
	#region 	スポット名	
	public string name{ get { return ( string )appData[ "map_spot_name" ]; } }
	#endregion


	/// 以下、ショートカット
	#region 	リソースファイル	
	public string resource{ get { return ( string )appData[ "image_resource" ]; } }
	#endregion


	/// 以下、ショートカット
	#region 	プレイヤーレベルの条件	
	public int conditionPlayerLv{ get { return ( int )appData[ "condition_user_rank" ]; } }
	#endregion


	/// 特殊条件
	#region 	
	public bool	haveOtherCondition { get { return ( int )appData[ "is_other_condition" ] == 1; } }
	#endregion


	/// 順	
	#region 	
	public int	orderNo { get { return ( int )appData[ "order_no" ]; } }
	#endregion


	/// 本編の対象か？
	#region 	
	public bool isNormal { get { return ( bool )appData[ "is_normal_spot" ]; } }
	#endregion


	/// 舞台データ
	#region 
	public MstLiveSpotData	spotLive{ get{ return Cache.mst.spotLiveData[ spotId ]; } }
	#endregion

	public MstMapSpotOutingData spotOuting
	{
		get
		{
			return Cache.mst.GetOutingSpot( spotId );
		}
	}

	public bool	isRandom { get; private set; }

	public MstMapAreaData areaData
	{
		get
		{
			// A null result is not cached, so an unknown area id is looked up again on each
			// access.
			if ( _areaData == null )
			{ _areaData = Cache.mst.GetMapAreaData( areaId ); }
			return _areaData;
		}
	}

	public bool isDisplayableArea
	{
		get
		{
			// Spots with no area data count as displayable.
			if ( areaData != null )
			{ return areaData.isDisplayable; }
			return true;
		}
	}
	#endregion

	public int requiredTime
	{
		get { return spotOuting.defaultSpotTimeData.outingMinute; }
	}
	
	/// <summary>
	/// level defaults to 1, and the time is looked up by the outing's time id together with this
	/// level.
	/// </summary>
	public string GetStrRequiedTime( int level = 1 )
	{
		if ( spotOuting != null )
		{
			MstMapSpotOutingTimeData timeData = Cache.mst.GetOutingTimeData( spotOuting.outingTimeId, level );
			if ( timeData != null )
			{
				return string.Format ( "{0}分", timeData.outingMinute );
			}
			// Missing time data logs a warning and returns an empty string. A spot with no outing
			// data returns an empty string without logging.
			AppDebug.LogWarning( "spotId " + spotOuting.spotId + " outingTimeId " + spotOuting.outingTimeId + " level " + level,
				"Develop" );
			return string.Empty;
		}
		return string.Empty;
	}

	public string BGImageResource//UIImageSpotBGで使用
	{
		get
		{
			string format = DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.SPOT_BG ];
			return string.Format( format, resource );
		}
	}
	
	public string MusicBGImageResource//UIImageMusicBGで使用
	{
		get
		{
			string format = DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.SPOT_BG_MUSIC ];
			return string.Format( format, resource );
		}
	}
	
	public string SmallBGImageResource//UIImageSpotBGで使用
	{
		get
		{
			string format = DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.SPOT_BG_SMALL ];
			return string.Format( format, resource );
		}
	}
	
	public MstMapSpotData( AppData appData )
	{
		this.appData = appData;
		isRandom = false;
	}
	
	public MstMapSpotData()
	{
		appData = TreeData.Map;
		// Both the spot id and the area id use LIVE_RANDOM_ID. is_other_condition is written as
		// the int 0 to match the int cast in haveOtherCondition, so the random spot has no other
		// condition.
		appData[ "map_spot_id" ] = AppDefine.LIVE_RANDOM_ID;
		appData[ "map_area_id" ] = AppDefine.LIVE_RANDOM_ID;
		string name = AppTextData.GetText( "Live", 1512 );
		if ( string.IsNullOrEmpty( name ) ){ name = "ランダム"; }
		appData[ "map_spot_name" ] = name;
		// BGImageResource and the other image-name properties format this fixed resource name.
		appData[ "image_resource" ] = "random";
		appData[ "is_normal_spot" ] = true;
		appData[ "is_other_condition" ] = 0;
		isRandom = true;
	}
	
	public static MstMapSpotData GetRandomSpotData()
	{
		if ( _randomSpot == null )
		{ _randomSpot = new MstMapSpotData(); }
		
		return _randomSpot;
	}
}
