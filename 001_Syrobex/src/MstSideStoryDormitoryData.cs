using UnityEngine ;
using System.Collections.Generic ;

//----------------------------------------------------------------------------
// マスターデータ　提供ストーリー情報
//----------------------------------------------------------------------------
public class MstSideStoryDormitoryData
{

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstSideStoryDormitoryData( AppData appData )
	{
		// Raw record; the reference lookups below go to Cache.mst on every access, not once.
		this.appData = appData ;
	}


	/// <summary>
	/// サーバデータ
	/// </summary>
	/// <value>The app data.</value>
	public AppData appData { get; protected set ; }


	/// <summary>
	/// サイドストーリーID
	/// </summary>
	/// <value>The identifier.</value>
	public int sideStoryId
	{
		get
		{
			return (int)appData[ "side_story_id" ] ;
		}
	}


	/// <summary>
	/// カテゴリ
	/// </summary>
	/// <value>The category identifier.</value>
	public int categoryId
	{
		get
		{
			return (int)appData[ "category" ] ;
		}
	}


	/// <summary>
	/// キャラID
	/// </summary>
	/// <value>The chara_id.</value>
	public int charaId
	{
		get
		{
			return (int)appData[ "chara_id" ] ;
		}
	}

	/// <summary>
	/// 衣装ID
	/// </summary>
	/// <value>The costume identifier.</value>
	public int costumeId
	{
		get
		{
			return (int)appData[ "costume_id" ] ;
		}
	}


	/// <summary>
	/// モーションID
	/// </summary>
	/// <value>The motion identifier.</value>
	public int motion_id
	{
		get
		{
			return (int)appData[ "motion_id" ] ;
		}
	}


	/// <summary>
	/// パートナーグループID
	/// </summary>
	/// <value>The partner group identifier.</value>
	public int partnerGroupId
	{
		get
		{
			return (int)appData[ "partner_group_id" ] ;
		}
	}

	/// <summary>
	/// 使用アイテムID
	/// </summary>
	/// <value>The use item identifier.</value>
	public int useItemId
	{
		get
		{
			return (int)appData[ "use_item_id" ] ;
		}
	}

	/// <summary>
	/// 解放カードID
	/// </summary>
	/// <value>The release card identifier.</value>
	public int releaseCardId
	{
		get
		{
			return (int)appData[ "release_card_id" ] ;
		}
	}

	/// <summary>
	/// 解放育成ボードID
	/// </summary>
	/// <value>The release growth board identifier.</value>
	public int releaseGrowthBoardId
	{
		get
		{
			return (int)appData[ "release_growth_board_id" ] ;
		}
	}

	/// <summary>
	/// 解放育成パネルID
	/// </summary>
	/// <value>The release growth panel identifier.</value>
	public int releaseGrowthPanelId
	{
		get
		{
			return (int)appData[ "release_growth_panel_id" ] ;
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
			return (bool)appData[ "is_loop" ] ;
		}
	}

	/// <summary>
	/// サイドストーリーマスターデータの参照
	/// </summary>
	/// <value>The story data.</value>
	public MstSideStoryData storyData{
		get{
			// Looked up on every access, with no caching.
			return Cache.mst.GetSideStory( sideStoryId ) ;
		}
	}

	/// <summary>
	/// サイドストーリーが配信期間中かどうか
	/// </summary>
	/// <value><c>true</c> if this instance is withins; otherwise, <c>false</c>.</value>
	public bool isWithin{
		get{
		  // A story missing from the master is treated as available rather than hidden.
		  if( storyData != null ){
				return storyData.isWithin;
			}
			return true;
		}
	}

	/// <summary>
	/// デフォルトのサイドストーリーシナリオID
	/// サイドストーリーの再生可能シナリオでシナリオ再生選択肢が無い場合は0を返す
	/// </summary>
	/// <value>The scene identifier.</value>
	public int sceneId
	{
		get
		{
			// Returns 0 when there are no ADV entries and also when there are several, because
			// then the player must choose. Only a single entry yields its file id.
			int adv_id = 0 ;
			List<MstSideStoryADVData> advs = Cache.mst.GetSideStoryADVDataList(sideStoryId);
			if( advs.Count > 0 ){
				if( advs.Count == 1 ){
					// Throws if the only ADV file id is not numeric.
					adv_id = int.Parse(advs[0].advFileId);
				}
			}else{
				AppDebug.LogWarning("再生可能なシナリオがありません ADVGroupId="+sideStoryId,"Develop");
			}
			
			return adv_id ;
		}
	}

	/// <summary>
	/// モーションがあるかどうか
	/// </summary>
	/// <value><c>true</c> if this instance is state; otherwise, <c>false</c>.</value>
	public bool isState
	{
		get
		{
			// A motion id of 0 or less means there is no motion.
			return motion_id > 0 ;
		}
	}
}
