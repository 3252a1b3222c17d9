/*
 * Holds the user's state as one lazily created shared instance: server responses go in through
 * UpdateUserData and the other Update methods, and screens read it back through the Get and Is
 * methods. Each table is a dictionary keyed by an integer ID. Rows reach the tables through Rows,
 * which treats an array as many rows and a single map as one row. Upsert then updates an existing
 * entry in place or builds a new one. Interior, furniture, glitter, outing, banners and the ID
 * sets are replaced as a whole, while the other Upsert-fed tables keep entries that are missing
 * from a response. Reset drops the instance, so the next read of instance starts from empty
 * tables.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザのデータ（Cache.user）. サーバの応答の user_data などから作り、画面はここから読む.
/// user_data は表ごとのキー（"card"、"chara"、"consumable_item" ... ローカルの KVS と同じく "user_" が付いてもよい）に
/// 行の配列（一行なら Map でもよい）を持つ. 同じIDの行は更新し、無ければ加える. "money"（ジュエルの数）は param に渡す.
/// </summary>
public class UserDataPack
{
	/// <summary>
	/// Backing field for the shared instance; it is null until the first read and again after
	/// Reset.
	/// </summary>
	private static UserDataPack _instance;

	public static UserDataPack instance
	{
		// Builds the instance on first read, so callers never get null from this property.
		get { return _instance ?? (_instance = new UserDataPack()); }
	}

	/// <summary>データを捨てる（次に使うときに空から作り直す）.</summary>
	public static void Reset()
	{
		// Code that still holds the old instance keeps seeing the old data; only later reads of
		// instance get the fresh, empty pack.
		_instance = null;
	}

	#region 持ち物とキャラ

	/// <summary>
	/// Both the "param" and "money" tables of user_data update this one object; it is never
	/// replaced.
	/// </summary>
	public UserParamData param = new UserParamData();
	/// <summary>
	/// Keyed by each row's item_id, which GetUserCard, SetCardBadge and RemoveUserCard use as the
	/// card ID.
	/// </summary>
	public Dictionary<int, UserCardData> card = new Dictionary<int, UserCardData>();
	public Dictionary<int, UserCharaData> chara = new Dictionary<int, UserCharaData>();
	public Dictionary<int, UserLiveData> live = new Dictionary<int, UserLiveData>();
	public Dictionary<int, UserUnitData> unit = new Dictionary<int, UserUnitData>();
	public Dictionary<int, UserApartmentData> apartment = new Dictionary<int, UserApartmentData>();
	public Dictionary<int, UserApartmentRoomData> apartmentRoom = new Dictionary<int, UserApartmentRoomData>();
	/// <summary>
	/// Keyed by item_id. GetUserItem also falls back to this table when an item has no master row
	/// or its type is not handled in the switch.
	/// </summary>
	public Dictionary<int, UserItemDataBase> consumableItem = new Dictionary<int, UserItemDataBase>();
	public Dictionary<int, UserItemDataBase> itemCommunication = new Dictionary<int, UserItemDataBase>();
	public Dictionary<int, UserItemDataBase> growthItem = new Dictionary<int, UserItemDataBase>();
	public Dictionary<int, UserItemDataBase> itemExterior = new Dictionary<int, UserItemDataBase>();
	public Dictionary<int, UserItemDataBase> itemInterior = new Dictionary<int, UserItemDataBase>();
	public Dictionary<int, UserItemDataBase> gachaCoupon = new Dictionary<int, UserItemDataBase>();
	public Dictionary<int, UserItemDataBase> fashionableItem = new Dictionary<int, UserItemDataBase>();
	public Dictionary<int, UserCostumeData> itemCostume = new Dictionary<int, UserCostumeData>();
	public Dictionary<int, UserGashaPointData> userGashaPoint = new Dictionary<int, UserGashaPointData>();
	public Dictionary<int, UserCharaProfile> charaProfile = new Dictionary<int, UserCharaProfile>();
	/// <summary>キャラID → 相手のキャラID → 好感度.</summary>
	public Dictionary<int, Dictionary<int, UserCharaFriendship>> friendShip = new Dictionary<int, Dictionary<int, UserCharaFriendship>>();
	/// <summary>フレンド（ユーザID → ユーザ）.</summary>
	public Dictionary<int, FriendParamData> friend = new Dictionary<int, FriendParamData>();
	public UserAvatarData avatarData = new UserAvatarData();

	/// <summary>
	/// Reached only through GetFurnitureItem and GetUserItem. UpdateFurnitureItem replaces its
	/// whole contents.
	/// </summary>
	private Dictionary<int, UserItemDataBase> furnitureItem = new Dictionary<int, UserItemDataBase>();
	private Dictionary<int, UserEventItemData> eventItem = new Dictionary<int, UserEventItemData>();
	private Dictionary<int, UserCharaVoice> charaVoice = new Dictionary<int, UserCharaVoice>();
	private Dictionary<int, UserGlitterData> glitter = new Dictionary<int, UserGlitterData>();
	/// <summary>
	/// Null means there is no outing. Update_outing_data resets it before reading rows.
	/// </summary>
	private UserOutingData outing;
	/// <summary>
	/// Replaced as a whole by UpdateNewCosCharaIds; RemoveNewCosCharaId drops one ID at a time.
	/// </summary>
	private HashSet<int> newCosCharaIds = new HashSet<int>();
	private HashSet<int> closenessCharaIds = new HashSet<int>();

	/// <summary>ライブチケット（期限付きアイテム）. 持っていなければ null.</summary>
	public UserScheduleItemData currentLiveTicket { get; private set; }

	/// <summary>期限内のライブチケットの数.</summary>
	public int currentLiveTicketCount
	{
		// A ticket with itemCount 3 gives 3 while it is not past and 0 once isPast is set. It also
		// gives 0 when no schedule_item row carrying the ticket item ID has arrived yet.
		get { return currentLiveTicket != null && !currentLiveTicket.isPast ? currentLiveTicket.itemCount : 0; }
	}

	/// <summary>ローカルに持つユーザデータ.</summary>
	public AppKvsLocalUserData localData
	{
		get { return AppKvsLocalUserData.instance; }
	}

	#endregion

	#region イベント・スタジオ・おすそ分け

	/// <summary>最後に受け取ったイベントのユーザデータ.</summary>
	public UserEventData eventData = new UserEventData();
	/// <summary>
	/// Keeps one UserEventData per event ID, so a later response for the same event updates the
	/// same object instead of replacing it.
	/// </summary>
	private Dictionary<int, UserEventData> userEvent = new Dictionary<int, UserEventData>();
	private Dictionary<int, UserEventGrowthData> eventGrowth = new Dictionary<int, UserEventGrowthData>();
	private Dictionary<int, UserSugorokuData> sugoroku = new Dictionary<int, UserSugorokuData>();

	public UserStudioCharaSet studioCharaSet = new UserStudioCharaSet();
	public UserStudioMotionList studioMotioinList = new UserStudioMotionList();
	public UserStudioFurniture furnitureLayout = new UserStudioFurniture();

	public UserScroungeDefine scroungeDefine = new UserScroungeDefine();
	public UserScroungeInformationData scroungeInformation = new UserScroungeInformationData();

	#endregion

	#region 画面の状態

	public List<BannerData> homeBannerList = new List<BannerData>();
	public List<BannerData> menuBannerList = new List<BannerData>();
	public int friendRequestCount;
	public int readPresentCount;
	public int unReadPresentCount;
	public MstLiveMusicData lastSelectedMusic;
	public AppDefine.LIVE_DIFFICULTY lastSelectedDifficulty;
	public bool isShowStoreReview;
	public bool isDisplayedStoreReview;
	/// <summary>連続ログインのボイスを流すか.</summary>
	public bool isPlayLoginContinueVoice;

	/// <summary>
	/// True while at least one chara ID from the last UpdateClosenessCharaIds call remains in the
	/// set.
	/// </summary>
	public bool isNewClosenessStory
	{
		get { return closenessCharaIds.Count > 0; }
	}

	#endregion

	#region 更新

	/// <summary>
	/// user_data の各表を取り込む.
	/// </summary>
	public void UpdateUserData(AppData appData)
	{
		// Only a map of table name to rows is read; null or non-map input leaves every table
		// unchanged.
		if (appData == null || !appData.isMap)
		{
			return;
		}
		foreach (KeyValuePair<object, object> pair in appData)
		{
			string name = (string)pair.Key;
			AppData rows = pair.Value as AppData;
			// Strips a leading "user_", so "user_consumable_item" and "consumable_item" reach the
			// same case. Names that match no case are skipped.
			switch (name.StartsWith("user_") ? name.Substring("user_".Length) : name)
			{
			case "param":
				foreach (AppData row in Rows(rows)) { param.UpdateData(row); }
				break;
			case "money":
				// Money rows update param rather than a table of their own.
				foreach (AppData row in Rows(rows)) { param.UpdateMoneyData(row); }
				break;
			// Each case picks the target dictionary, the ID column and how a new entry is built
			// from a row. Upsert skips rows that lack the ID column.
			case "card": Upsert(card, rows, "item_id", row => new UserCardData(row)); break;
			// New chara entries are built empty and then filled through UpdateData, rather than
			// through a constructor that takes the row.
			case "chara": Upsert(chara, rows, "chara_id", row => { var c = new UserCharaData(); c.UpdateData(row); return c; }); break;
			case "live": Upsert(live, rows, "live_id", row => new UserLiveData(row)); break;
			case "unit": Upsert(unit, rows, "unit_id", row => new UserUnitData(row)); break;
			case "apartment": UpdateApartment(rows); break;
			case "apartment_room": UpdateRoom(rows); break;
			case "consumable_item": Upsert(consumableItem, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "ccn_item": Upsert(itemCommunication, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "growth_item": Upsert(growthItem, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "exterior_item": Upsert(itemExterior, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "interior_item": Upsert(itemInterior, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "gacha_coupon": Upsert(gachaCoupon, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "fashionable_item": Upsert(fashionableItem, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "furniture_item": Upsert(furnitureItem, rows, "item_id", row => new UserItemDataBase(row)); break;
			case "event_item": UpdateEventItem(rows); break;
			case "costume": Upsert(itemCostume, rows, "item_id", row => new UserCostumeData(row)); break;
			case "gacha_point": Upsert(userGashaPoint, rows, "gacha_point_id", row => new UserGashaPointData(row)); break;
			case "friend": Upsert(friend, rows, "user_id", row => new FriendParamData(row)); break;
			case "chara_friendship":
				foreach (AppData row in Rows(rows))
				{
					// Returns the stored friendship or a new, unstored one. After it is updated,
					// SetFriendship stores it, so new pairs are added and existing pairs are
					// updated.
					var friendship = GetUserCharaFriendshipData((int)row["chara_id"], (int)row["partner_chara_id"]);
					friendship.UpdateData(row);
					SetFriendship(friendship);
				}
				break;
			case "schedule_item":
				foreach (AppData row in Rows(rows))
				{
					// Only rows carrying the live ticket item ID are kept, and each matching row
					// replaces the ticket object built from the one before.
					if ((int)row["item_id"] == AppDefine.LIVE_TICHET_ITEM_ID)
					{
						currentLiveTicket = new UserScheduleItemData(row);
					}
				}
				break;
			case "outing": Update_outing_data(rows); break;
			case "glitter": Update_glitter(rows); break;
			case "avatar": UpdateAvatarData(rows); break;
			case "scrounge_information": UpdateScoungeInfo(rows); break;
			}
		}
	}

	public void UpdateApartment(AppData appData)
	{
		// A null idKey makes Upsert store every row under key 1, so apartment holds at most one
		// entry, which later rows update in place.
		Upsert(apartment, appData, null, row => new UserApartmentData(row));
	}

	public void UpdateRoom(AppData appData)
	{
		Upsert(apartmentRoom, appData, UserApartmentRoomData.KEY.ROOM_NO, row => new UserApartmentRoomData(row));
	}

	/// <summary>unit/get などの応答（action の unit）.</summary>
	public void Update_unit(AppData appData)
	{
		// Looks into appData["action"] only after ContainsKey confirms it is there, so responses
		// without an action unit leave unit unchanged.
		if (appData.ContainsKey("action") && appData["action"].ContainsKey("unit"))
		{
			Upsert(unit, appData["action"]["unit"], UserUnitData.KEY.UNIT_ID, row => new UserUnitData(row));
		}
	}

	public void UpdateEventItem(AppData appData)
	{
		Upsert(eventItem, appData, "item_id", row => { var item = new UserEventItemData(); item.UpdateData(row); return item; });
	}

	/// <summary>内装は持っているIDの一覧で置き換える.</summary>
	public void UpdateInteriorItem(AppData itemIds)
	{
		// Clearing first drops every interior the new list leaves out. Each listed ID is stored
		// with a count of 1.
		itemInterior.Clear();
		foreach (AppData id in Rows(itemIds))
		{
			// Each element is a bare ID value cast to int, not a row map.
			itemInterior[(int)id] = new UserItemDataBase((int)id, 1);
		}
	}

	/// <summary>家具は持っているものの一覧で置き換える.</summary>
	public void UpdateFurnitureItem(AppData appData)
	{
		// Clearing before Upsert turns the merge into a full replacement: afterwards every entry
		// comes from this response.
		furnitureItem.Clear();
		Upsert(furnitureItem, appData, "item_id", row => new UserItemDataBase(row));
	}

	public void UpdateFurnitureLayout(AppData appData)
	{
		furnitureLayout.UpdateData(appData);
	}

	public void UpdateStudioCharaSet(AppData appData)
	{
		studioCharaSet.UpdateData(appData);
	}

	public void UpdateReleasedCharaMotion(AppData appData)
	{
		studioMotioinList.UpdateReleasedCharaMotion(appData);
	}

	public void UpdateAvatarData(AppData appData)
	{
		avatarData.UpdateData(appData);
	}

	public void UpdateScoungeDefine(AppData appData)
	{
		scroungeDefine.UpdateData(appData);
	}

	public void UpdateScoungeInfo(AppData appData)
	{
		scroungeInformation.UpdateData(appData);
	}

	/// <summary>
	/// イベントの応答（event_user_data と報酬・お話の一覧）.
	/// </summary>
	public void UpdateUserEventData(AppData action)
	{
		// A response without event_user_data leaves both eventData and userEvent untouched.
		if (!action.ContainsKey("event_user_data"))
		{
			return;
		}
		// The event ID is read from the nested event_user_data map, while the whole action is
		// passed on to UserEventData.
		int eventId = (int)action["event_user_data"]["event_id"];
		UserEventData data;
		if (userEvent.TryGetValue(eventId, out data))
		{
			data.UpdateData(action);
		}
		else
		{
			userEvent[eventId] = data = new UserEventData(action);
		}
		// eventData points at the same object that userEvent stores, so a later update through
		// either one is seen through both.
		eventData = data;
	}

	public void UpdateUserEventGrowthData(AppData appData)
	{
		Upsert(eventGrowth, appData, "event_id", row => new UserEventGrowthData(row));
	}

	public void UpdateUserSugorokuData(AppData appData)
	{
		Upsert(sugoroku, appData, "event_id", row => new UserSugorokuData(row));
	}

	/// <summary>今のおでかけ（最後の行）. 行が無ければおでかけ無し.</summary>
	public void Update_outing_data(AppData appData)
	{
		// Set to null first, so empty or null input means there is no outing. When there are
		// several rows, the last one is kept.
		outing = null;
		foreach (AppData row in Rows(appData))
		{
			outing = new UserOutingData(row);
		}
	}

	/// <summary>部屋のグリッターは受け取った一覧で置き換える.</summary>
	public void Update_glitter(AppData appData)
	{
		// This replaces rather than merges, so rooms missing from the list lose their glitter.
		// Entries are keyed by roomNo, so with duplicate rooms the last row wins.
		glitter.Clear();
		foreach (AppData row in Rows(appData))
		{
			var data = new UserGlitterData();
			data.UpdateData(row);
			UpdateGlitterData(data);
		}
	}

	public void UpdateGlitterData(UserGlitterData data)
	{
		// Also used on its own to set one room's glitter without clearing the others.
		glitter[data.roomNo] = data;
	}

	public void UpdateCharaProfile(AppData appData)
	{
		Upsert(charaProfile, appData, "profile_id", row => new UserCharaProfile(row));
	}

	public void UpdateCharaProfileOne(UserCharaProfile profile)
	{
		charaProfile[profile.profileId] = profile;
	}

	/// <summary>解放されたボイスのIDの一覧.</summary>
	public void UpdateCharaVoice(AppData voiceIds)
	{
		// Only IDs that are not stored yet are added. Existing UserCharaVoice objects keep their
		// state, and no voice is ever removed here.
		foreach (AppData id in Rows(voiceIds))
		{
			if (!charaVoice.ContainsKey((int)id))
			{
				charaVoice[(int)id] = new UserCharaVoice((int)id);
			}
		}
	}

	public void UpdateCharaVoiceOne(UserCharaVoice voice)
	{
		charaVoice[voice.voiceId] = voice;
	}

	public void UpdateNewCosCharaIds(AppData charaIds)
	{
		// Replaces the whole set; null or empty input leaves it empty.
		newCosCharaIds = ToIdSet(charaIds);
	}

	public void RemoveNewCosCharaId(int charaId)
	{
		newCosCharaIds.Remove(charaId);
	}

	public void UpdateClosenessCharaIds(AppData charaIds)
	{
		closenessCharaIds = ToIdSet(charaIds);
	}

	/// <summary>
	/// display_place 1 はホーム、2 はメニューのバナー.
	/// </summary>
	public void UpdateMenuBannerData(AppData appData)
	{
		// New lists are created instead of clearing the old ones, so lists handed out earlier keep
		// their previous contents.
		homeBannerList = new List<BannerData>();
		menuBannerList = new List<BannerData>();
		foreach (AppData row in Rows(appData))
		{
			// Any disp_place other than 1, including 0, goes to the menu list.
			var banner = new BannerData(row);
			(banner.disp_place == 1 ? homeBannerList : menuBannerList).Add(banner);
		}
		// Sorts by order_no in ascending order: banners with order_no 3, 1, 2 end up as 1, 2, 3.
		homeBannerList.Sort((a, b) => a.order_no - b.order_no);
		menuBannerList.Sort((a, b) => a.order_no - b.order_no);
	}

	/// <summary>
	/// ログインボーナスを受け取り、前回のログインが前の日なら連続ログインのボイスを流す.
	/// </summary>
	public void UpdatePrevLoginBonusGetDate(DateTime prevLogin, bool isLoginBonus)
	{
		// Compares calendar dates only. A previous login at any time yesterday counts, one from
		// two days ago does not, and without a login bonus the result is false.
		isPlayLoginContinueVoice = isLoginBonus && prevLogin.Date == AppDateTime.Now.Date.AddDays(-1);
	}

	/// <summary>
	/// 応答の action の new_card_item_ids のカードに NEW を付ける.
	/// </summary>
	public void SetCardBadge(AppData appData)
	{
		if (appData == null || !appData.ContainsKey("action") || !appData["action"].ContainsKey("new_card_item_ids"))
		{
			return;
		}
		// Card IDs that are not in card are skipped without error.
		foreach (int id in ToIdSet(appData["action"]["new_card_item_ids"]))
		{
			UserCardData userCard = GetUserCard(id);
			if (userCard != null)
			{
				userCard.isNew = true;
			}
		}
	}

	public void ClearCardBadge()
	{
		foreach (UserCardData userCard in card.Values)
		{
			userCard.isNew = false;
		}
	}

	public void RemoveUserCard(int cardId)
	{
		card.Remove(cardId);
	}

	#endregion

	#region 参照

	public UserCardData GetUserCard(int cardId)
	{
		return Find(card, cardId);
	}

	public UserCardData GetRandomUserCard()
	{
		if (card.Count == 0)
		{
			return null;
		}
		// Copies the values into a list and picks an index in [0, Count), because the int overload
		// of Random.Range excludes its maximum.
		return new List<UserCardData>(card.Values)[UnityEngine.Random.Range(0, card.Count)];
	}

	/// <summary>どれかのユニットに編成されているか.</summary>
	public bool CheckUnitCard(UserCardData userCard)
	{
		foreach (UserUnitData userUnit in unit.Values)
		{
			// Units that have no position data are skipped.
			if (userUnit.positionData == null)
			{
				continue;
			}
			foreach (UserUnitPositionData position in userUnit.positionData.Values)
			{
				// Empty positions are ignored even when their cardId happens to match.
				if (!position.isEmpty && position.cardId == userCard.cardId)
				{
					return true;
				}
			}
		}
		return false;
	}

	public UserCharaData GetUserChara(int charaId)
	{
		return Find(chara, charaId);
	}

	/// <summary>
	/// 部屋に住めるキャラ（まだどの部屋にも住んでいないキャラ. teamId が 0 以外ならそのチームのキャラだけ、isContainOuting でなければおでかけ中を除く）.
	/// </summary>
	public List<UserCharaData> GetLivingUserCharaList(bool isContainOuting, int teamId = 0)
	{
		// Null means no team filter. Otherwise the master team charas are collected into a set so
		// that each chara can be checked quickly.
		HashSet<int> teamCharaIds = null;
		if (teamId != 0)
		{
			teamCharaIds = new HashSet<int>();
			foreach (MstCharaData mstChara in Cache.mst.GetTeamChara(teamId))
			{
				teamCharaIds.Add(mstChara.charaId);
			}
		}
		var list = new List<UserCharaData>();
		foreach (UserCharaData userChara in chara.Values)
		{
			// A chara is kept only if it is in the team (or no team was given), is not on an
			// outing unless isContainOuting is set, and does not already live in a room.
			if ((teamCharaIds == null || teamCharaIds.Contains(userChara.charaId)) && (isContainOuting || !IsOuting(userChara.charaId)) && !userChara.isLiving)
			{
				list.Add(userChara);
			}
		}
		return list;
	}

	public UserItemDataBase GetConsumableItem(int itemId)
	{
		return Find(consumableItem, itemId);
	}

	public UserItemDataBase GetUserCommunicationItem(int itemId)
	{
		return Find(itemCommunication, itemId);
	}

	public UserItemDataBase GetGrowthItem(int itemId)
	{
		return Find(growthItem, itemId);
	}

	public UserItemDataBase GetGachaCoupon(int itemId)
	{
		return Find(gachaCoupon, itemId);
	}

	public UserItemDataBase GetFurnitureItem(int itemId)
	{
		return Find(furnitureItem, itemId);
	}

	public UserEventItemData GetEventItem(int itemId)
	{
		return Find(eventItem, itemId);
	}

	public List<UserItemDataBase> GetEventItemList(int eventId)
	{
		var list = new List<UserItemDataBase>();
		foreach (UserEventItemData item in eventItem.Values)
		{
			if (item.eventId == eventId)
			{
				list.Add(item);
			}
		}
		return list;
	}

	public UserItemDataBase GetUserItem(int itemId)
	{
		MstItemData mstItem = Cache.mst.GetItemData(itemId);
		// Item IDs with no master row fall back to the consumable table.
		return mstItem != null ? GetUserItem(mstItem) : GetConsumableItem(itemId);
	}

	/// <summary>アイテムの種類の持ち物から.</summary>
	public UserItemDataBase GetUserItem(MstItemData mstItem)
	{
		if (mstItem == null)
		{
			return null;
		}
		switch (mstItem.itemType)
		{
		case AppDefine.ITEM_TYPE.GROW_ITEM: return GetGrowthItem(mstItem.itemId);
		case AppDefine.ITEM_TYPE.CCN_ITEM: return GetUserCommunicationItem(mstItem.itemId);
		case AppDefine.ITEM_TYPE.APART_EXTERIOR: return Find(itemExterior, mstItem.itemId);
		case AppDefine.ITEM_TYPE.APART_INTERIOR:
		case AppDefine.ITEM_TYPE.APART_SHAREROOM_INTERIOR: return Find(itemInterior, mstItem.itemId);
		case AppDefine.ITEM_TYPE.GACHA_TICKET:
		case AppDefine.ITEM_TYPE.LIMIT_GACHA_TICKET: return GetGachaCoupon(mstItem.itemId);
		case AppDefine.ITEM_TYPE.FURNITURE: return GetFurnitureItem(mstItem.itemId);
		// Every schedule item resolves to the current live ticket, whatever its item ID, and the
		// result may be null.
		case AppDefine.ITEM_TYPE.SCHEDULE_ITEM: return currentLiveTicket;
		}
		// Types not listed in the switch try event items first and then consumables. The cast lets
		// ?? combine the two different element types.
		return (UserItemDataBase)GetEventItem(mstItem.itemId) ?? GetConsumableItem(mstItem.itemId);
	}

	public UserGashaPointData GetGashaPointData(int pointId)
	{
		return Find(userGashaPoint, pointId);
	}

	/// <summary>いま期間中のガシャポイント. 無ければ null.</summary>
	public UserGashaPointData GetGashaPointData()
	{
		// Returns the first in-session point in dictionary order. Points whose master data is
		// missing are skipped, and the result is null when none qualify.
		foreach (UserGashaPointData point in userGashaPoint.Values)
		{
			if (point.mstData != null && point.mstData.inSession)
			{
				return point;
			}
		}
		return null;
	}

	public UserEventData GetUserEventData(int eventId)
	{
		return Find(userEvent, eventId);
	}

	public UserEventGrowthData GetEventGrowthData(int eventId)
	{
		return Find(eventGrowth, eventId);
	}

	public UserSugorokuData GetSugorokuData(int eventId)
	{
		return Find(sugoroku, eventId);
	}

	public UserCharaProfile GetUserProfileData(int profileId)
	{
		return Find(charaProfile, profileId);
	}

	public UserCharaVoice GetUserCharaVoiceData(int voiceId)
	{
		return Find(charaVoice, voiceId);
	}

	public bool isNewVoice(int voiceId)
	{
		UserCharaVoice voice = GetUserCharaVoiceData(voiceId);
		return voice != null && voice.isNew;
	}

	/// <summary>
	/// 二人の好感度. まだ無ければ 0 の好感度（持ち物には加えない）.
	/// </summary>
	public UserCharaFriendship GetUserCharaFriendshipData(int charaId, int partnerCharaId)
	{
		Dictionary<int, UserCharaFriendship> partners;
		UserCharaFriendship friendship;
		if (friendShip.TryGetValue(charaId, out partners) && partners.TryGetValue(partnerCharaId, out friendship))
		{
			return friendship;
		}
		// The fallback object is not stored, so changes to it are lost unless the caller stores
		// it, as UpdateUserData does through SetFriendship.
		return new UserCharaFriendship(charaId, partnerCharaId);
	}

	public List<UserCharaFriendship> GetUserCharaFriendshipList(int charaId)
	{
		Dictionary<int, UserCharaFriendship> partners;
		// Returns a new list in both cases; it is empty when the chara has no friendship entries.
		return friendShip.TryGetValue(charaId, out partners) ? new List<UserCharaFriendship>(partners.Values) : new List<UserCharaFriendship>();
	}

	/// <summary>
	/// 二人の好感度ボイスのうち、今の好感度で聞けるいちばん上のもの. 無ければ null.
	/// </summary>
	public MstVoiceFriendshipData GetPartnerVoiceData(int charaId, int partnerCharaId)
	{
		// A missing pair reads the point of a new, unstored UserCharaFriendship.
		int point = GetUserCharaFriendshipData(charaId, partnerCharaId).friendshipPoint;
		MstVoiceFriendshipData best = null;
		foreach (MstVoiceFriendshipData voice in Cache.mst.GetVoiceFriendShip(charaId, partnerCharaId))
		{
			// Picks the highest threshold that is not above the current point. With point 150 and
			// thresholds 0, 100 and 200, the result is the 100 voice. On a tie, the first one
			// found is kept.
			if (voice.friendship <= point && (best == null || best.friendship < voice.friendship))
			{
				best = voice;
			}
		}
		return best;
	}

	/// <summary>おでかけ. していなければ null.</summary>
	public UserOutingData GetUserOutingData()
	{
		return outing;
	}

	/// <summary>おでかけ中か.</summary>
	public bool IsOuting()
	{
		return outing != null && outing.IsOuting;
	}

	public bool IsOuting(int charaId)
	{
		// The chara matches if it is in either of the two outing slots, and only while the outing
		// is active.
		return outing != null && outing.IsOuting && (outing.charaId1 == charaId || outing.charaId2 == charaId);
	}

	/// <summary>部屋のグリッター. 無ければグリッターの無い（glitterNo 0 の）データ.</summary>
	public UserGlitterData GetGlitterData(int roomNo, int apartmentNo = 0)
	{
		UserGlitterData data;
		// The fallback object is not stored in glitter.
		return glitter.TryGetValue(roomNo, out data) ? data : new UserGlitterData(roomNo, apartmentNo);
	}

	public bool IsExistGlitter(int roomNo)
	{
		UserGlitterData data;
		// A stored entry whose glitterNo is 0 counts as having no glitter.
		return glitter.TryGetValue(roomNo, out data) && data.glitterNo != 0;
	}

	/// <summary>キャラが住んでいる部屋.</summary>
	public UserApartmentRoomData GetRoom(int charaId)
	{
		// Scans the rooms one by one and returns the first room whose charaId matches.
		foreach (UserApartmentRoomData room in apartmentRoom.Values)
		{
			if (room.charaId == charaId)
			{
				return room;
			}
		}
		return null;
	}

	public UserApartmentRoomData GetUserRoomDataByNumber(int roomNo)
	{
		return Find(apartmentRoom, roomNo);
	}

	public List<int> GetReleasedMotionList(MstCostumeData costume)
	{
		return studioMotioinList.GetReleasedMotionList(costume);
	}

	public bool CharaHasNewCos(int charaId)
	{
		return newCosCharaIds.Contains(charaId);
	}

	public bool ContainsClosenessChara(int charaId)
	{
		return closenessCharaIds.Contains(charaId);
	}

	#endregion

	#region 共通

	/// <summary>配列なら各要素、Map ならその一つ.</summary>
	private static IEnumerable<AppData> Rows(AppData data)
	{
		// Null or null-valued input yields no rows, so every caller treats a missing table as an
		// empty one.
		if (data == null || data.isNull)
		{
			yield break;
		}
		if (data.isArray)
		{
			foreach (AppData row in data)
			{
				yield return row;
			}
		}
		else
		{
			// A single map is yielded as one row, so a one-row table may come without the array
			// wrapper.
			yield return data;
		}
	}

	/// <summary>
	/// 行ごとに、idKey の値のものがあれば更新し、無ければ作って加える（idKey が null なら 1 番だけ）.
	/// </summary>
	private static void Upsert<T>(Dictionary<int, T> dict, AppData rows, string idKey, Func<AppData, T> create) where T : BaseUserData
	{
		foreach (AppData row in Rows(rows))
		{
			// Rows missing the ID column are skipped rather than added.
			if (idKey != null && !row.ContainsKey(idKey))
			{
				continue;
			}
			// With no idKey, every row maps to key 1.
			int id = idKey != null ? (int)row[idKey] : 1;
			T value;
			if (dict.TryGetValue(id, out value))
			{
				// An existing entry is updated in place, so references already held by screens see
				// the new values.
				value.UpdateData(row);
			}
			else
			{
				// create is called only for IDs that are not stored yet.
				dict[id] = create(row);
			}
		}
	}

	private void SetFriendship(UserCharaFriendship friendship)
	{
		// Creates the inner partner map the first time a chara gets a friendship.
		if (!friendShip.ContainsKey(friendship.charaId))
		{
			friendShip[friendship.charaId] = new Dictionary<int, UserCharaFriendship>();
		}
		friendShip[friendship.charaId][friendship.partnerCharaId] = friendship;
	}

	private static HashSet<int> ToIdSet(AppData ids)
	{
		var set = new HashSet<int>();
		foreach (AppData id in Rows(ids))
		{
			set.Add((int)id);
		}
		return set;
	}

	private static T Find<T>(Dictionary<int, T> dict, int id) where T : class
	{
		T value;
		// A missing key becomes null; T is a class, so null is a valid result.
		return dict.TryGetValue(id, out value) ? value : null;
	}

	#endregion
}
