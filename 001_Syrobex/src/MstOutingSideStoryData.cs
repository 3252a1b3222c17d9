using UnityEngine;


//----------------------------------------------------------------------------
// マスターデータ　外出先のシナリオ
//----------------------------------------------------------------------------
public class MstOutingSideStoryData
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MstOutingSideStoryData"/> class.
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstOutingSideStoryData( AppData appData )
	{
		// Holds the raw record; each property below reads its key on access, so a missing key
		// throws only when that property is first used.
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
	/// スポットID
	/// </summary>
	/// <value>The spot identifier.</value>
	public int spotId
	{
		get
		{
			return (int)appData[ "map_spot_id" ] ;
		}
	}


	/// <summary>
	/// キャラID
	/// </summary>
	/// <value>The chara identifier_1.</value>
	public int charaId_1
	{
		get
		{
			return (int)appData[ "chara_id_1" ] ;
		}
	}


	/// <summary>
	/// キャラID
	/// </summary>
	/// <value>The chara identifier_2.</value>
	public int charaId_2
	{
		get
		{
			return (int)appData[ "chara_id_2" ] ;
		}
	}


	/// <summary>
	/// シーンID
	/// </summary>
	/// <value>The scene identifier.</value>
	public int sceneId
	{
		get
		{
			return (int)appData[ "side_story_id" ] ;
		}
	}


	/// <summary>
	/// 仲良し度
	/// </summary>
	/// <value>The friendship.</value>
	public int friendship
	{
		get
		{
			return (int)appData[ "friendship_condition" ] ;
		}
	}


	/// <summary>
	/// 抽選順
	/// </summary>
	/// <value>The rate.</value>
	public int rate
	{
		get
		{
			// Read as a plain int; this class does no weighting or ordering with it.
			return (int)appData[ "rate" ] ;
		}
	}


	/// <summary>
	/// シナリオのループが循環するかどうか
	/// </summary>
	/// <value><c>true</c> if this instance is loop; otherwise, <c>false</c>.</value>
	public bool isLoop
	{
		get
		{
			// The stored value must be a boolean; an int flag would fail the cast.
			return (bool)appData[ "is_loop" ] ;
		}
	}
	
}
