/*
 * Stores a user's main-story album state (story id, user id, and the reading and received flags),
 * converting to and from AppData maps under the same four keys. UpdateData casts each indexed
 * value directly, so every field is overwritten on each call; afterwards only received can be
 * changed from outside.
 */
using UnityEngine;

public class UserMainStoryAlbumData : BaseUserData
{
    //=========================================================================
    //constructor
    //=========================================================================
    public UserMainStoryAlbumData() { }

    public UserMainStoryAlbumData( AppData appData )
    {
        UpdateData(appData);
    }

    //=========================================================================
    //property
    //=========================================================================
    /// <summary>
    /// メインストーリー交響曲ID
    /// </summary>
    public int mainStoryId{get; private set;}

    /// <summary>
    /// ユーザーID
    /// </summary>
    public int userId{get; private set;}
    
    /// <summary>
    /// 未読フラグ状態
    /// </summary>
    public bool reading {get; private set;}

    /// <summary>
    /// 受取フラグ状態
    /// </summary>
    public bool received { get; set; }

	public override void UpdateData(AppData appData)
	{
        this.mainStoryId = (int)appData["main_story_id"];
        this.userId = (int)appData["user_id"];
        this.reading = (bool)appData["reading"];
        this.received = (bool)appData["received"];
	}

	public override AppData appData
	{
		get
		{
			TreeData appData = TreeData.Map;
			appData["main_story_id"] = mainStoryId;
			appData["user_id"] = userId;
			appData["reading"] = reading;
			appData["received"] = received;

			return appData;
		}
	}
}
