using UnityEngine;

/// <summary>
/// Resolves the linked side story and character once, at construction time.
/// </summary>
public class MstSideStoryClosenessData
{
	public MstSideStoryClosenessData(AppData appData){
		sideStoryId = (int)appData["side_story_id"];
		charaId = (int)appData["chara_id"];
		releaseCloseness = (int)appData["release_closeness"];

		// The Cache lookups must already be loaded when this record is built; whatever they return
		// at that moment is kept even if the cache changes later.
		sideStoryData = Cache.mst.GetSideStory(sideStoryId);
		charaData = Cache.mst.GetCharaData(charaId);
	}

	/// <summary>
	/// サイドストーリーID
	/// </summary>
	/// <value>The side story identifier.</value>
	public int sideStoryId{get;private set;}

	/// <summary>
	/// キャラID
	/// </summary>
	/// <value>The chara identifier.</value>
	public int charaId{get;private set;}

	/// <summary>
	/// 解放に必要な絆値
	/// </summary>
	/// <value>The release closeness.</value>
	public int releaseCloseness{get;private set;}


	/// <summary>
	/// サイドストーリーのマスターデータ
	/// </summary>
	/// <value>The side story data.</value>
	public MstSideStoryData sideStoryData{get;private set;}

	/// <summary>
	/// キャラクターデータ
	/// </summary>
	/// <value>The chara data.</value>
	public MstCharaData charaData{get;private set;}
}
