/*
 * Wraps one story work row and reads every field from the stored AppData on each access. It builds
 * the background, team and logo image names from the work's resource name.
 */
using UnityEngine;

public class MstMainStoryWorkData
{
	/// <summary>
	/// データ
	/// </summary>
	public AppData appData { get; private set; }

	/// ショートカット
	#region 		
	public int		id				{ get { return ( int )appData[ "work_id" ]; } }
	#endregion


	/// <summary>
	/// 本編のタイトル
	/// </summary>
	#region
	public string mainStoryWorkName
	{
		get
		{ return ( string )appData[ "work_name" ]; }
	}
	#endregion


	/// 順
	#region 
	public int orderNo
	{
		get
		{ return ( int )appData[ "order_no" ]; }
	}
	#endregion


	/// 画像リソース
	#region
	public string mainStoryResource
	{
		get
		{ return ( string )appData[ "resource" ]; }
	}
	#endregion


	/// タイトルの背景画像
	#region
	public string bgResource
	{
		get{ return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.DRAMA_WORK_BG ], mainStoryResource ); }
	}
	#endregion


	#region
	public string teamResource
	{
		get{ return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.DRAMA_WORK ], mainStoryResource ); }
	}
	#endregion


	/// タイトルロゴ
	#region
	public string logoResource
	{
		get{ return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.DRAMA_WORK_LOGO ], mainStoryResource ); }
	}
	#endregion

	public bool isEvent
	{
		// Compares the work id with a fixed value, and MstMainStoryData.fullTitleNo uses isEvent
		// to drop the numbering.
		get{ return id == 1000; } // 特別WorkID
	}

	/// 特別本編
	#region
	public bool	isSpecial
	{
		get{ return id == 2000; } // 特別WorkID
	}
	#endregion


	/// 特別本編用	背景置き換え
	#region
	public string GetEventBgResource( string eventId )
	{
		// The event id is appended with an underscore before formatting, so resource w1 and event
		// 5 fill the format with w1_5.
		return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.DRAMA_WORK_BG ], mainStoryResource + "_" + eventId );
	}
	#endregion


	#region
	/// <summary>
	/// Follows the same suffix rule as GetEventBgResource, using the team image format.
	/// </summary>
	public string GetEventTeamResource( string eventId )
	{
		return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.DRAMA_WORK ], mainStoryResource + "_" + eventId );
	}
	#endregion

	/// <summary>
	/// Public and writable, and nothing in this class changes it from the false default.
	/// </summary>
	public bool isNew = false;

	public MstMainStoryWorkData( AppData data ){ this.appData = data; }
}
