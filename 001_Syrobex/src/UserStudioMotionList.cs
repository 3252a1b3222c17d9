/*
 * Tracks which studio motions are released, per chara and per costume. UpdateReleasedCharaMotion
 * reads a common list into chara 0, costume 0, and each chara's per-costume lists into their own
 * buckets. Every motion is also added to that chara's costume 0 bucket, which collects everything
 * the chara has. The getters read this nested map, and it stays null until the first update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// スタジオでとる解放済みのモーションリストを管理する
/// </summary>
public class UserStudioMotionList
{
	// 解放済みのモーション情報 charaId[costumeId]モーションIDのリスト
	private IDictionary<int, IDictionary<int, List<int>>> _releaseCharaMotionInfo;

	public UserStudioMotionList()
	{
	}

	public void UpdateReleasedCharaMotion(AppData appData)
	{
		// 共通モーションのリストを更新
		if (appData.ContainsKey("common_motion_list"))
		{
			// The common list is stored as chara 0 with costume 0.
			int charaId = 0;
			int costumeId = 0;
			UpdateReleaseCharaMotionOne(charaId, costumeId, appData["common_motion_list"]);
		}

		// 衣装ごとに解放されたモーションのリストを更新
		if (appData.ContainsKey("release_info_list"))
		{
			// Each release_info_list entry gives a chara_id with a costume_list, and each costume
			// has its own motion_list.
			foreach (AppData cInfo in appData["release_info_list"])
			{
				int charaId = (int)cInfo["chara_id"];

				foreach (AppData coInfo in cInfo["costume_list"])
				{
					int costumeId = (int)coInfo["costume_id"];
					UpdateReleaseCharaMotionOne(charaId, costumeId, coInfo["motion_list"]);
				}
			}
		}
	}

	private void UpdateReleaseCharaMotionOne(int charaId, int costumeId, AppData appData)
	{
		// The map is created on first use. Until then GetReleasedMotionList returns null and
		// GetAllReleasedMotionList returns an empty list.
		if (_releaseCharaMotionInfo == null)
		{
			_releaseCharaMotionInfo = new Dictionary<int, IDictionary<int, List<int>>>();
		}

		if (!_releaseCharaMotionInfo.ContainsKey(charaId))
		{
			_releaseCharaMotionInfo.Add(charaId, new Dictionary<int, List<int>>());
		}

		if (!_releaseCharaMotionInfo[charaId].ContainsKey(costumeId))
		{
			_releaseCharaMotionInfo[charaId].Add(costumeId, new List<int>());
		}

		// コスチュームに関係ない衣装１着とりモーションリスト
		// すべてのモーションを含む
		if (!_releaseCharaMotionInfo[charaId].ContainsKey(0))
		{
			_releaseCharaMotionInfo[charaId].Add(0, new List<int>());
		}

		// For example, costume 12 with [4, 7] and then costume 15 with [7, 9] leave 12 as [4, 7],
		// 15 as [7, 9] and bucket 0 as [4, 7, 9].
		foreach (AppData dat in appData.getArray)
		{
			int motionId = (int)dat;

			// 重複登録されないように
			if (!_releaseCharaMotionInfo[charaId][costumeId].Contains(motionId))
			{
				_releaseCharaMotionInfo[charaId][costumeId].Add(motionId);
			}

			// When costumeId is itself 0, as for the common list, both checks hit the same list,
			// and the Contains test keeps each motion to a single entry.
			if (!_releaseCharaMotionInfo[charaId][0].Contains(motionId))
			{
				_releaseCharaMotionInfo[charaId][0].Add(motionId);
			}
		}
	}

	/// <summary>
	/// 衣装データから解放されてるモーションのリストを返す
	/// </summary>
	public List<int> GetReleasedMotionList(MstCostumeData costume)
	{
		int charaId = 0;
		int costumeId = 0;

		// A null costume falls back to chara 0 and costume 0, the common list.
		if (costume != null)
		{
			charaId = costume.charaId;
			costumeId = costume.costumeId;
		}

		return GetReleasedMotionList(charaId, costumeId);

	}	

	/// <summary>
	/// キャラidと衣装Idから解放されてるモーションのリストを返す
	/// </summary>
	public List<int> GetReleasedMotionList(int charaId, int costumeId)
	{
		if ((_releaseCharaMotionInfo != null) && _releaseCharaMotionInfo.ContainsKey(charaId) && _releaseCharaMotionInfo[charaId].ContainsKey(costumeId))
		{
			// Returns the stored list itself, so changes a caller makes to it change this
			// instance.
			return _releaseCharaMotionInfo[charaId][costumeId];
		}

		return null;
	}

	/// <summary>
	/// 所持しているすべてのモーションのリスト
	/// </summary>
	public List<int> GetAllReleasedMotionList()
	{
		// Merges every bucket of every chara into one list with no repeats, in the order each
		// motion is first met.
		List<int> allRelMotionList = new List<int>();

		if (_releaseCharaMotionInfo != null)
		{
			foreach (IDictionary<int, List<int>> motionLists in _releaseCharaMotionInfo.Values)
			{
				foreach (List<int> motionList in motionLists.Values)
				{
					foreach (int motionId in motionList)
					{
						if (!allRelMotionList.Contains(motionId))
						{
							allRelMotionList.Add(motionId);
						}
					}
				}
			}
		}

		return allRelMotionList;
	}

}
