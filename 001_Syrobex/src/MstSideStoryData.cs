/// <summary>
/// サイドストーリー設定情報
/// </summary>
public class MstSideStoryData
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstSideStoryData( AppData appData )
	{
		// The ordering matters: appData is stored first because the property getters below read
		// from it.
		this.appData = appData ;

		// サーバーにないことがあるので確認する
		this.appData.GetData( "hint", ( AppData val ) => { hint = (string)val ; } ) ;

		// スケジュールデータ
		if( appData.ContainsKey( "schedule_id" ) ){
			scheduleId = (int)appData[ "schedule_id" ] ;
			// The schedule master must already be cached when this runs.
			scheduleData = Cache.mst.GetSideStorySchedule(scheduleId);
		}
	}


	/// <summary>
	/// The app data.
	/// </summary>
	/// <value>The app data.</value>
	public AppData appData { get; protected set ; }


	/// <summary>
	/// サイドストーリー ID
	/// </summary>
	/// <value>The side story identifier.</value>
	public int sideStoryId
	{
		get
		{
			return (int)appData[ "side_story_id" ] ;
		}
	}


	/// <summary>
	/// スケジュールID
	/// </summary>
	/// <value>The schedule identifier.</value>
	public int scheduleId { get; private set ; }


	/// <summary>
	/// アルバム情報において表示対象にするかどうか
	/// </summary>
	/// <value><c>true</c> if show album; otherwise, <c>false</c>.</value>
	public bool isShowAlbum
	{
		get
		{
			return (bool)appData[ "is_show_album" ] ;
		}
	}

	/// <summary>
	/// コンテンツ表示順
	/// </summary>
	/// <value>The order no.</value>
	public int orderNo
	{
		get
		{
			return (int)appData[ "order_no" ] ;
		}
	}


	/// <summary>
	/// サイドストーリー名称
	/// </summary>
	/// <value>The name.</value>
	public string name
	{
		get
		{
			return (string)appData[ "name" ] ;
		}
	}


	/// <summary>
	/// サイドストーリー説明文
	/// </summary>
	/// <value>The hint.</value>
	public string hint { get; set ; }

	/// <summary>
	/// サイドストーリーのスケジュールデータ
	/// </summary>
	/// <value>The schedule data.</value>
	public MstSideStoryScheduleData scheduleData {get;private set;}

	/// <summary>
	/// 配信期間中
	/// </summary>
	/// <value><c>true</c> if this instance is within; otherwise, <c>false</c>.</value>
	public bool isWithin{
		get{
			// No schedule means no distribution window, so the story counts as within its period.
			if( scheduleData != null ){
				return scheduleData.isWithin;
			}
			return true;
		}
	}
}
