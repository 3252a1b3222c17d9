/*
 * Holds one still image row of a main story and builds its list and detail image names by placing
 * resource into the DEFINE_FILE format for each image type. It also looks up its story in
 * Cache.mst.
 */
using UnityEngine;

/// <summary>
/// 静止画実データ
/// </summary>
public class MstMainStoryStillData
{
	public MstMainStoryStillData( AppData appData )
	{
		stillId = ( int )appData[ "still_id" ];
		mainStoryId = ( int )appData[ "main_story_id" ];
		resource = ( string )appData[ "resource" ];
		orderNo = ( int )appData[ "order_no" ];
	}
	
	public int stillId{ get; private set; }
	public int mainStoryId{ get; private set; }
	public string resource{ get; private set; }
	public int orderNo{ get; private set; }

	public string stillListImageName 
	{
		get
		{
			string format = DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.STILL_LIST ];
			return string.Format( format, resource );
		}
	}

	public string stillDetailImageName
	{
		get
		{
			string format = DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.STILL_DETAIL ];
			return string.Format( format, resource );
		}
	}

	public MstMainStoryData mainStoryData
	{
		get
		{
			// Null when the story id is not present in the story table.
			if ( Cache.mst.MainStoryData.ContainsKey( mainStoryId ) )
			{
				return Cache.mst.MainStoryData[mainStoryId];
			}
			return null;
		}
	}
}
