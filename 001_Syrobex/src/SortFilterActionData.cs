/*
 * Decides whether a song passes the music filter, and orders user card lists for display or for
 * picking the top six. The music check runs the user's mission filters first and then the
 * master-data checks in the two-argument overload. The card sorts all end in AscSort, which
 * compares one key and falls back to card ID, and DescSort negates it. Card ordering reads
 * Cache.mst and Cache.user, so those caches must be filled before sorting.
 */
using static AppDefine;
using System;
using System.Collections.Generic;

public class SortFilterActionData
{
	public SortFilterActionData()
	{ }

	#region music_check
	/// <summary>
	/// When userLives is null the mission filters are skipped and only the master-data checks
	/// apply.
	/// </summary>
	public static bool CheckMusicFilter(MstLiveMusicData musicData, Dictionary<LIVE_DIFFICULTY, UserLiveData> userLives,
		bool isCarnival, SortFilter.Music sortFilterStruct)
	{
		if (userLives != null)
		{
			// 指定難易度でコンボSクリアをしているかどうか
			List<bool> checkList = new List<bool>();
			bool checkedCombo = false;
			bool isCombo = false;
			// Only difficulties in the carnival or normal list are looked at, so flags for other
			// difficulties have no effect.
			var difficulties = isCarnival ? CARNIVAL_DIFFICULT_LIST : NORMAL_DIFFICULT_LIST;
			foreach (var difficery in difficulties)
			{
				if (sortFilterStruct.onlyComboMissionUnclear.ContainsKey(difficery)
				&& sortFilterStruct.onlyComboMissionUnclear[difficery])
				{
					checkedCombo = true;
					// A difficulty with no record counts as not having cleared the combo mission.
					var clearData = userLives.ContainsKey(difficery) ? userLives[difficery] : null;
					if (clearData == null || !clearData.clearedComboMission)
					{
						isCombo = true;
						// One unclear flagged difficulty is enough to mark the group, so the rest
						// are not checked.
						break;
					}
				}
			}
			// A group adds a result only if at least one of its difficulties was flagged, so
			// unused filters do not exclude songs.
			if (checkedCombo)
			{
				checkList.Add(isCombo);
			}

			// 指定難易度でスコアAクリアをしているかどうか
			checkedCombo = false;
			isCombo = false;
			foreach (var difficery in difficulties)
			{
				if (sortFilterStruct.onlyScoreMissionUnclear.ContainsKey(difficery)
				&& sortFilterStruct.onlyScoreMissionUnclear[difficery])
				{
					checkedCombo = true;
					var clearData = userLives.ContainsKey(difficery) ? userLives[difficery] : null;
					// For the score mission, a difficulty with no play record counts as unclear.
					if (clearData == null || !clearData.clearedScoreMission)
					{
						isCombo = true;
						break;
					}
				}
			}
			if (checkedCombo)
			{
				checkList.Add(isCombo);
			}

			// 先程のチェック項目であり、いずれも満たしていないならreturn
			if (0 < checkList.Count)
			{
				// チェック項目を一つでも満たしていたらノーチェック
				isCombo = false;
				// The groups are joined with OR: with both filters on, a song unclear in combo but
				// cleared in score still passes.
				foreach (var clearedBool in checkList)
				{
					if (clearedBool)
					{
						isCombo = true;
						break;
					}
				}
				// 一つでも満たしていたらノーチェック
				if (!isCombo) { return false; }
			}

		}
		return CheckMusicFilter(musicData, sortFilterStruct);
	}
	public static bool CheckMusicFilter(MstLiveMusicData musicData, SortFilter.Music sortFilterStruct)
	{
		if (musicData == null) { return false; }

		// groupIds holds groups to leave out, so a match rejects the song.
		if (sortFilterStruct.groupIds.Contains(musicData.filterGroupID))
		{
			return false;
		}

		int filterBit = 0;
		GROUP_COMPOSITION_FILTER_BIT compositionType = musicData.groupCompositionType;
		// Every bit of the song's composition type must be set in the mask: type 0b0110 with mask
		// 0b0100 gives 0b0100 and fails, while a type of 0 passes for any mask.
		filterBit = (int)compositionType & sortFilterStruct.groupComposition;

		return filterBit == (int)compositionType;
	}
	#endregion

	#region card_sort
	/// <summary>
	/// Returns a new list and leaves the input order untouched; with isSelectCheck, selected cards
	/// go first in their original order and only the unselected ones are sorted behind them.
	/// </summary>
	public static List<UserCardData> SortAction(List<UserCardData> userCardList, int sortID = 0, bool isAscOrder = false, bool isSelectCheck = false)
	{
		List<UserCardData> userCardList1 = new List<UserCardData>();
		List<UserCardData> userCardList2 = new List<UserCardData>();

		if (isSelectCheck)
		{
			// 選択しているカードがあったら、到着順で並び替え
			for (int i = 0; i < userCardList.Count; i++)
			{
				if (!userCardList[i].isSelectedCard)
				{
					userCardList1.Add(userCardList[i]);
				}
				else
				{
					userCardList2.Add(userCardList[i]);
				}
			}
		}
		else
		{
			// 選択していないカードのみの場合
			for (int i = 0; i < userCardList.Count; i++)
			{
				userCardList1.Add(userCardList[i]);
			}
		}

		if (isAscOrder)
		{
			userCardList1.Sort((UserCardData x, UserCardData y) => { return AscSort(x, y, sortID); });
		}
		else
		{
			userCardList1.Sort((UserCardData x, UserCardData y) => { return DescSort(x, y, sortID); });
		}

		// 選択しているカードとしていないカードがあったらリストをくっつける
		for (int i = 0; i < userCardList1.Count; i++)
		{
			userCardList2.Add(userCardList1[i]);
		}

		return userCardList2;
	}

	/// <summary>
	/// 上位６カードを一括選択するときのソート
	/// </summary>
	/// <param name="userCardList"></param>
	/// <param name="sordId"></param>
	/// <param name="eventId"></param>
	/// <param name="attractionId"></param>
	/// <returns></returns>
	public static List<UserCardData> SortAction(List<UserCardData> userCardList, int sordId, int eventId = 0, int attractionId = 0)
	{
		List<UserCardData> userCardList3 = new List<UserCardData>();
		// This sorts the caller's list in place before the top six are copied, so the caller sees
		// the specific-effect order afterwards.
		userCardList.Sort((UserCardData a, UserCardData b) =>
		{
			// A positive attractionId takes precedence over eventId.
			if (attractionId > 0)
			{
				return AttractionSpecificSort(a, b, attractionId);
			}
			else
			{
				return EventSpecificSort(a, b, eventId);
			}
		});

		// ソートバー一括選択
		int maxCount = 6;
		if (userCardList.Count < maxCount)
		{
			maxCount = userCardList.Count;
		}
		for (int i = 0; i < maxCount; i++)
		{
			userCardList3.Add(userCardList[i]);
		}
		// The chosen cards are then reordered by the requested sort key, highest first.
		userCardList3.Sort((UserCardData a, UserCardData b) =>
		{
			return DescSort(a, b, sordId);
		});

		return userCardList3;
	}

	/// <summary>
	/// アトラクション特効で並び替えをする
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	static int AttractionSpecificSort( UserCardData a, UserCardData b, int attractionId ){

		// The event ID for the lookup comes from the user's parameters, not from the arguments.
		int cardEventId = Cache.user.param.tsuikinoLandDailySpecificId;
		int aNum = 0;
		int bNum = 0;

		MeltaniaLandUnitCardSpecificData aData = Cache.mst.GetParkTotalSpecificNum(a, cardEventId, attractionId);
		MeltaniaLandUnitCardSpecificData bData = Cache.mst.GetParkTotalSpecificNum(b, cardEventId, attractionId);
		aNum = aData != null ? aData.totalSpecificNum + aData.effectBoostNum : 0;
		bNum = bData != null ? bData.totalSpecificNum + bData.effectBoostNum : 0;

		if( aNum == bNum ){
			return DescSort( a, b, (int)AppDefine.UNIT_SORT_TYPE.RARITY );
		}
		else{
			// Higher totals come first: a at 5 and b at 8 gives 3, placing b before a; equal
			// totals fall back to rarity, highest first.
			return bNum - aNum;
		}
	}

	/// <summary>
	/// イベント特効好きで並び替えをする
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	static int EventSpecificSort( UserCardData a, UserCardData b, int eventId )
	{

		MstEventSpecificCard aSpecific = Cache.mst.GetEventSpecificCard( eventId, a.cardId, a.extraRarity );
		MstEventSpecificCard bSpecific = Cache.mst.GetEventSpecificCard( eventId, b.cardId, b.extraRarity );
		// Cards with a specific-card entry for the event come before those without; when both or
		// neither have one, rarity decides.
		if (aSpecific != null && bSpecific == null)
		{
			return -1;
		}
		else if (aSpecific == null && bSpecific != null)
		{
			return 1;
		}
		else
		{
			return DescSort(a, b, (int)AppDefine.UNIT_SORT_TYPE.RARITY);
		}
	}

	static int AscSort(UserCardData a, UserCardData b, int sortId)
	{
		int ai = 0;
		int bi = 0;
		switch (sortId)
		{
			case (int)AppDefine.UNIT_SORT_TYPE.RARITY:
				// Two extra-rarity cards compare the user card's extraRarity, two normal cards
				// compare rarity plus awakening count, and a mixed pair compares the master
				// extraRarity of both.
				if (a.mstCard.isExtraRarity && b.mstCard.isExtraRarity)
				{
					ai = a.extraRarity;
					bi = b.extraRarity;
				}
				else if (!a.mstCard.isExtraRarity && !b.mstCard.isExtraRarity)
				{
					ai = a.mstCard.rarityId + a.awakingCount;
					bi = b.mstCard.rarityId + b.awakingCount;
				}
				else
				{
					ai = a.mstCard.extraRarity;
					bi = b.mstCard.extraRarity;
				}
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.LEVEL:
				ai = a.lv;
				bi = b.lv;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.GROWTH:
				ai = a.matureParam;
				bi = b.matureParam;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.GET_DATA:
				// Equal creation times, like unknown sort IDs, leave ai and bi at 0, so the card
				// ID decides.
				int si = a.createTime.CompareTo(b.createTime);
				if (si != 0) { return si; }
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.PARAM_CUTE:
				ai = a.redParam;
				bi = b.redParam;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.PARAM_COOL:
				ai = a.yellowParam;
				bi = b.yellowParam;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.PARAM_SEXY:
				ai = a.blueParam;
				bi = b.blueParam;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.PARAM_LUCK:
				ai = a.luckParam;
				bi = b.luckParam;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.PARAM_TOTAL:
				ai = a.redParam + a.yellowParam + a.blueParam;
				bi = b.redParam + b.yellowParam + b.blueParam;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.INTIMACY_LEVEL:
				// A character the user does not have counts as intimacy 0.
				ai = Cache.user.GetUserChara(a.mstCard.charaData.charaId) != null ? Cache.user.GetUserChara(a.mstCard.charaData.charaId).intimacy : 0;
				bi = Cache.user.GetUserChara(b.mstCard.charaData.charaId) != null ? Cache.user.GetUserChara(b.mstCard.charaData.charaId).intimacy : 0;
				break;
			case (int)AppDefine.UNIT_SORT_TYPE.CHARACTER_ORDER:
				ai = a.mstCard.orderNo;
				bi = b.mstCard.orderNo;
				break;
			default:
				AppDebug.Log("指定範囲外のソート番号が選択されました。");
				break;
		}

		// ソートの値が同じだったら、カードIDソートにする
		if (ai == bi)
		{
			// Ties order by ascending card ID, which DescSort also reverses.
			return (a.cardId - b.cardId);
		}
		else
		{
			return (ai - bi);
		}
	}

	static int DescSort(UserCardData a, UserCardData b, int sortId)
	{
		return AscSort(a, b, sortId) * -1;
	}
	#endregion
}
