/*
 * Holds one release mission of a main story. The mission type, condition id and reward item id are
 * kept private and exposed only through typed lookups into Cache.mst.
 */
using UnityEngine;

/// <summary>
/// マスタ本編ストーリー解放ミッションデータ
/// 追加種別はAppDefine.STORY_RELEASE_TYPEを参照
/// </summary>
public class MstMainStoryReleaseMissionData
{
	/// 本編ID
	#region -
	public int mainStoryId{ get; private set; }
	#endregion


	/// ミッションナンバー
	#region -
	public int missionNo{ get; private set; }
	#endregion


	/// 達成種別
	#region -
	private int missionType;
	#endregion


	/// 対象ID
	#region -
	private int conditionId;
	#endregion


	/// 達成値
	#region -
	public int conditionValue{ get; private set; }
	#endregion


	/// 順
	#region -
	public int orderNo{ get; private set; }
	#endregion


	/// 報酬アイテム
	#region -
	public MstItemData rewardItem
	{
		get
		{
			return Cache.mst.GetItemData( rewardItemId );
		}
	}
	private int	rewardItemId;
	#endregion


	/// 報酬個数
	#region -
	public int rewardItemCnt { get; private set; }
	#endregion

	public MstLiveData	targetLive
	{
		// Only the last decimal digit of missionType is compared, so a type of 13 is checked as 3.
		// When that digit is not the live kind, the result is null.
		get
		{ return missionType % 10 == (int)AppDefine.STORY_RELEASE_TYPE.LIVE_TRAPE ? Cache.mst.GetLiveData( conditionId ) : null; }
	}

	public MstLiveMusicData	targetMusic
	{
		// Applies the same last-digit test against the music kind, and conditionId is then read as
		// a music id.
		get
		{ return missionType % 10 == (int)AppDefine.STORY_RELEASE_TYPE.LIVE_MUSIC ? Cache.mst.GetLiveMusicData( conditionId ) : null; }
	}

	public MstMainStoryReleaseMissionData( AppData appData )
	{
		mainStoryId		= ( int )appData[ "main_story_id" ];
		missionNo		= ( int )appData[ "mission_no" ];
		missionType		= ( int )appData[ "mission_type" ];
		conditionId		= ( int )appData[ "condition_id" ];
		conditionValue	= ( int )appData[ "condition_value" ];
		orderNo			= ( int )appData[ "order_no" ];
		rewardItemId	= ( int )appData[ "reward_item_id" ];
		rewardItemCnt	= ( int )appData[ "reward_item_num" ];
	}
	
	/// <summary>
	/// Builds every field from index alone. For example, index 0 gives missionNo 1, missionType 0,
	/// conditionId 1, conditionValue 1, orderNo 0, reward item 1 and rewardItemCnt 1.
	/// </summary>
	public MstMainStoryReleaseMissionData( int storyId, int index )
	{
		mainStoryId		= storyId;
		missionNo		= index + 1;
		missionType		= index;
		conditionId		= index + 1;
		conditionValue	= index + 1;
		orderNo			= index;
		rewardItemId	= 1;
		rewardItemCnt	= index + 1;
	}
}
