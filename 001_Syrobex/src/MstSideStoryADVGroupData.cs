using UnityEngine;

//----------------------------------------------------------------------------
// マスターデータ　サイドストーリー ADVグループ情報
//----------------------------------------------------------------------------
public class MstSideStoryADVGroupData
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MstSideStoryADVGroupData"/> class.
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstSideStoryADVGroupData( AppData appData )
	{
		// Wraps one group record; the keys are read on each property access.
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
	/// ADVグループ名
	/// </summary>
	/// <value>The adv title.</value>
	public string title
	{
		get
		{
			return (string)appData[ "title" ] ;
		}
	}


	/// <summary>
	/// 再生条件種別
	/// </summary>
	/// <value>The type of the param.</value>
	public int paramType
	{
		get
		{
			// Same condition kind that MstSideStoryADVData.paramType can be set to from outside.
			return (int)appData[ "param_type" ] ;
		}
	}
}
