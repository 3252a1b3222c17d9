using UnityEngine;


//----------------------------------------------------------------------------
// マスターデータ　サイドストーリー ADV情報
//----------------------------------------------------------------------------
public class MstSideStoryADVData
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MstSideStoryADVData"/> class.
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstSideStoryADVData( AppData appData )
	{
		// Holds the raw record. title and paramType are not read from it and stay empty or 0 until
		// the caller sets them.
		this.appData = appData ;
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
	/// 再生順
	/// </summary>
	/// <value>The adv no.</value>
	public int advNo
	{
		get
		{
			return (int)appData[ "adv_no" ] ;
		}
	}


	/// <summary>
	/// 再生条件値
	/// </summary>
	/// <value>The param value.</value>
	public int paramValue
	{
		get
		{
			return (int)appData[ "param_value" ] ;
		}
	}


	/// <summary>
	/// ADV ファイルID
	/// </summary>
	/// <value>The adv file identifier.</value>
	public string advFileId
	{
		get
		{
			// Kept as a string; MstSideStoryDormitoryData parses it to an int, so it must hold
			// digits for that use.
			return (string)appData[ "adv_file_id" ] ;
		}
	}


	/// <summary>
	/// 報酬情報ID
	/// </summary>
	/// <value>The reward identifier.</value>
	public int rewardId
	{
		get
		{
			return (int)appData[ "reward_id" ] ;
		}
	}


	/// <summary>
	/// 再生順番号文字列
	/// </summary>
	/// <value>The title.</value>
	public string title
	{
		get ;
		// Set from outside after construction, unlike the fields read from appData.
		set ;
	}


	/// <summary>
	/// 再生条件種別
	/// </summary>
	/// <value>The type of the param.</value>
	public int paramType
	{
		get ;
		set ;
	}
}
