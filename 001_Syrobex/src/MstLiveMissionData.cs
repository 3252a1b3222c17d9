/*
 * Wraps one live mission row, reading each field from AppData on every access. It checks a user's
 * live record against that row according to the mission type.
 */
using System.Collections.Generic;

public class MstLiveMissionData
{
	public MstLiveMissionData(AppData appData)
	{
		this.appData = appData;
	}

	public AppData appData { get; private set; }

	public int liveId
	{
		get { return (int)appData["live_id"]; }
	}
	// missionNo:int
	public int missionNo
	{
		get { return (int)appData["mission_no"]; }
	}

	public int rewardGroup
	{
		get{ return (int)appData["live_mission_reward_group_id"];}
	}

	public int orderNo
	{
		get{ return (int)appData["order_no"];}
	}

	public List<MstLiveMissionRewardData> missionRewardList
	{
		get { return Cache.mst.GetMissionReward(rewardGroup); }
	}


	private string _missionType
	{
		get { return (string)appData["mission_type"]; }
	}
	// missionType:MISSION_TYPE
	public AppDefine.MISSION_TYPE missionType
	{
		get 
		{
			// Only combo, grade and clear_count are recognized. clear_count maps to PLAY_COUNT and
			// any other string maps to NONE.
			switch (_missionType)
			{
			case "combo":
				return AppDefine.MISSION_TYPE.COMBO;
			case "grade":
				return AppDefine.MISSION_TYPE.GRADE;
			case "clear_count":
				return AppDefine.MISSION_TYPE.PLAY_COUNT;
			default:
				break;
			}
			return AppDefine.MISSION_TYPE.NONE;
		}
	}
	public int value
	{
		get { return (int)appData["value"]; }
	}

	public AppDefine.LIVE_RANK liveRank
	{
		get 
		{ 
			// Reads the same value key as value, but as a string, for GRADE missions. A string not
			// found in SERVER_LIVE_RANK gives NONE.
			string key = (string)appData["value"];
			if (AppDefine.SERVER_LIVE_RANK.ContainsKey(key))
			{
				return AppDefine.SERVER_LIVE_RANK[key];
			}

			return AppDefine.LIVE_RANK.NONE;
		}
	}

	public bool CheckCleared(UserLiveData userLive)
	{
		// A null record is never cleared, and neither is a mission of type NONE.
		if (userLive == null)
		{
			return false;
		}

		switch (missionType)
		{
		case AppDefine.MISSION_TYPE.GRADE:
			// The comparison uses the rank enum's integer order: the user's best grade number must
			// be at least the required rank's number.
			return (int)userLive.maxScoreGrade >= (int)liveRank;
		case AppDefine.MISSION_TYPE.COMBO:
			// Combo and play count thresholds are inclusive: value 100 is met by exactly 100.
			return value <= userLive.maxCombo;
		case AppDefine.MISSION_TYPE.PLAY_COUNT:
			return value <= userLive.playCount;
		default:
			break;
		}
		return false;
	}
}
