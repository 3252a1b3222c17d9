/*
 * Parses the result API response of a rungame play into scores, grade and point totals for
 * RungameResultScoreView. Each section of the action object is optional, and a missing one leaves
 * its properties at their defaults, 0 for the numbers.
 */
using UnityEngine;

public class RungameResultApiData
{
	public int ConditionScore { get; private set; }
	public int LiveScoreBase { get; private set; }
	public int LiveScoreAdd { get; private set; }
	public int LiveScoreTotal
	{
		// e.g. score_base 800000 plus score_add 50000 gives 850000.
		get { return LiveScoreBase + LiveScoreAdd; }
	}
	public AppDefine.LIVE_RANK LiveGrade { get; private set; }
	public string GradePrefabPath { get; private set; }
	public int MeltaniaLandPointBase { get; private set; }
	public int MeltaniaLandPointReward { get; private set; }
	public int GetMeltaniaLandPoint
	{
		get { return MeltaniaLandPointBase + MeltaniaLandPointReward; }
	}
	public int TotalMeltaniaLandPoint { get; private set; }

	public RungameResultApiData( AppData apiData, string gradePrefabPath )
	{
		GradePrefabPath = gradePrefabPath;
		AppData action_data = apiData[ "action" ];

		// 評価
		if( action_data.ContainsKey( "grade" ) )
		{
			LiveGrade = AppDefine.SERVER_LIVE_RANK[ (string)action_data[ "grade" ] ];
		}

		// クリア条件スコア
		if( action_data.ContainsKey( "live_data" ) )
		{
			AppData live_data = action_data[ "live_data" ];
			int liveId = (int)live_data[ "live_id" ];
			MstLiveData mstLive = Cache.mst.GetLiveData( liveId );
			// The clear condition is the played live's master S grade score.
			ConditionScore = mstLive.needGradeScoreData[ AppDefine.LIVE_RANK.S ];
		}

		// スコア
		if( action_data.ContainsKey( "score_result" ) )
		{
			AppData score_data = action_data[ "score_result" ];
			LiveScoreBase = (int)score_data[ "score_base" ];
			LiveScoreAdd = (int)score_data[ "score_add" ];
		}

		// ポイント
		if( action_data.ContainsKey( "park_point_result" ) )
		{
			AppData point_data = action_data[ "park_point_result" ];
			MeltaniaLandPointBase = (int)point_data[ "park_point_base" ];
			MeltaniaLandPointReward = (int)point_data[ "park_point_reward" ];
			// The running total comes from the cached user item count rather than the response,
			// and is 0 when the item is absent.
			UserItemDataBase pointItem = Cache.user.GetConsumableItem( 120001 );
			int total = 0;
			if( pointItem != null )
			{
				total = pointItem.itemCount;
			}
			TotalMeltaniaLandPoint = total;
		}
	}
}
