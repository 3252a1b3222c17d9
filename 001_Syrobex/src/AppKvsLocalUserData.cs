/*
 * Keeps the user's local game data in a key-value store on UserSqlite under "user_testData", where
 * each KEY entry holds either an array of records or a single map. Public save, delete and update
 * methods build or take a TreeData record, pick a store key and the fields that identify a record,
 * and pass them to SetData or DeleteData. SetData upserts by comparing those fields as strings,
 * and DeleteData rebuilds the array without the matches. Both end in UpdateAppData, which writes
 * the key and then hands all of kvsData to Cache.user, so the cache follows each change.
 */
using System.Collections.Generic;

/// <summary>
/// Kvsテストデータ
/// </summary>
public class AppKvsLocalUserData : AppKvsBase
{
	/// <summary>
	/// Created on the first read of instance and reused after that.
	/// </summary>
	private static AppKvsLocalUserData _instance;
	public static AppKvsLocalUserData instance
	{
		get
		{
			if (null != _instance) return _instance;
			_instance = new AppKvsLocalUserData();
			return _instance;
		}
	}

	/// <summary>
	/// Keys loaded by GetCSVData, kept so the constructor can fill them from the defaults when the
	/// store lacks them.
	/// </summary>
	private List<string> addeDefaultKeyList = new List<string>();

	public AppKvsLocalUserData() : base(UserSqlite.instance, "user_testData", string.Empty, false)
	{
		//デバッグデータを追加した場合は、不足KeyをDefaultで補完。
		foreach (var key in addeDefaultKeyList)
		{
			// SetDefaultData only fills a key that kvsData does not already hold, so stored values
			// are kept.
			SetDefaultData(key);
		}
	}

	/// <summary>
	/// Key名、各デフォルト値情報を設定
	/// </summary>
	protected override TreeData GetDefaultData()
	{
		//ユーザーデータ
		var ret = base.GetDefaultData();
		// A fresh list on each call, so only keys recorded during this default build are tracked.
		addeDefaultKeyList = new List<string>();

		//開発用テストデータ読み込み
		AppDebug.Log("Init.AppKvsTestUSerData", "Develop");
		AppDebug.Log("End.AppKvsTestUSerData", "Develop");
		return ret;
	}


	/// <summary>
	/// ユーザーキャラ情報保存
	/// </summary>
	public void SaveUserChara(UserCharaData userChara)
	{
		// Upserts into the chara array, matching an existing record on chara_id; a record with a
		// new chara_id is appended.
		SetData(KEY.USER_CHARA, "chara_id", userChara.appData as TreeData);
	}

	public void SaveUserCharaFriendShip(UserCharaFriendship friendShip)
	{
		SetData(KEY.USER_CHARA_FRIENDSHIP, "id", friendShip.appData as TreeData);
	}

	public void SaveUserOuting(UserOutingData userOuting)
	{
		SetData(KEY.USER_OUTING, "id", userOuting.appData as TreeData);
	}

	public void DeleteUserOuting(UserOutingData userOuting)
	{
		DeleteData(KEY.USER_OUTING, "id", userOuting.appData as TreeData);
	}

	/// <summary>
	/// ユーザーカード情報保存
	/// </summary>
	public void SaveUserCard(UserCardData userCard)
	{
		SetData(KEY.USER_CARD, "card_id", userCard.appData as TreeData);
	}
	/// <summary>
	/// ユーザーパラメータ情報保存
	/// </summary>
	public void SaveUserParam(UserParamData userParam)
	{
		SetData(KEY.USER_PARAM, "user_id", userParam.appData as TreeData);
	}


	public void UpdateUserGrowthBoard( TreeData userGrowthBoardPanel )
	{
		// Takes the record as given and matches it on board_id alone. SaveGrowthPanelClear matches
		// on board id plus panel id instead.
		SetData(KEY.USER_GROWTH_BOARD_PANEL, "board_id", userGrowthBoardPanel);
	}

	/// <summary>
	/// ユーザーライブ情報保存
	/// </summary>
	public void SaveUserLive(UserLiveData userLive)
	{
		SetData(KEY.USER_LIVE, "live_id", userLive.appData as TreeData);
	}

	public void SaveUserCostume(UserLiveData userLive)
	{
		SetData(KEY.USER_COSTUME, "item_id", userLive.appData as TreeData);
	}

	/// <summary>
	/// ユーザーユニット情報保存
	/// </summary>
	public void SeveUnit(UserUnitData userUnit)
	{
		SetData(KEY.USER_UNIT, "unit_id", userUnit.appData as TreeData);
	}

	/// <summary>
	/// ユーザーユニットの位置情報保存
	/// </summary>
	public void SeveUnitPosition(UserUnitPositionData unitPosition)
	{
		var unitPos = TreeData.Map;
		// The record holds only these three fields; because SetData replaces a matching record
		// whole, no other field of the stored entry survives.
		unitPos[UserUnitPositionData.KEY.UNIT_ID] = (TreeData)unitPosition.unitId;
		unitPos[UserUnitPositionData.KEY.POSITION_NO] = (TreeData)unitPosition.positionNo;
		unitPos["item_id"] = (TreeData)unitPosition.cardId;

		// Composite key: a record counts as the same only if both unit id and position number
		// match, e.g. unit 3 / position 2 replaces only that slot.
		SetData(
			KEY.USER_UNIT_POSITION,
			new string[2]{ UserUnitPositionData.KEY.UNIT_ID,UserUnitPositionData.KEY.POSITION_NO }, unitPos);
	}

	public void DeleteUnitPosition( int unitId, int positionNo)
	{
		var unitPos = TreeData.Map;
		unitPos[UserUnitPositionData.KEY.UNIT_ID] = (TreeData)unitId;
		unitPos[UserUnitPositionData.KEY.POSITION_NO] = (TreeData)positionNo;

		// Removes only the record whose unit id and position number both match.
		DeleteData(
			KEY.USER_UNIT_POSITION,
			new string[2] { UserUnitPositionData.KEY.UNIT_ID, UserUnitPositionData.KEY.POSITION_NO }, unitPos);
	}

	public void AllDeleteUnitPosition( int unitId )
	{
		AppDebug.Log("全データ消した", "Develop");
		var unitPos = TreeData.Map;
		unitPos[UserUnitPositionData.KEY.UNIT_ID] = (TreeData)unitId;
		// Matching on unit id alone removes every position record of that unit, since DeleteData
		// drops all matches, not just the first.
		DeleteData(
			KEY.USER_UNIT_POSITION,
			UserUnitPositionData.KEY.UNIT_ID, unitPos );
	}


	public void DeleteUnit( int unitId )
	{
		var unitPos = TreeData.Map;
		unitPos[UserUnitPositionData.KEY.UNIT_ID] = (TreeData)unitId;
		// Works on the position store, not on USER_UNIT, and removes every position record with
		// this unit id.
		DeleteData(
			KEY.USER_UNIT_POSITION,
			UserUnitPositionData.KEY.UNIT_ID, unitPos );
	}

	public void UnitNameChange( int unitId, string unitName)
	{
		var unitPos = TreeData.Map;
		unitPos[UserUnitPositionData.KEY.UNIT_ID] = (TreeData)unitId;
		unitPos["unit_name"] = (TreeData)unitName;

		// The stored unit record with this id is replaced by this two-field map, so other fields
		// it had are not carried over; if no unit has this id, the map is appended.
		SetData(
			KEY.USER_UNIT,
			UserUnitData.KEY.UNIT_ID, unitPos);
	}

	public void UnitMainChange( int mainId, UserParamData userParamData)
	{
		var userParam = (TreeData)userParamData.appData;
		// The new main unit id is written into the tree read from userParamData.appData, which is
		// then stored as the user_param record.
		userParam[UserParamData.KEY.MAIN_UNIT_ID] = (TreeData)mainId;

		SetData(
			KEY.USER_PARAM,
			UserParamData.KEY.USER_ID, userParam);
	}

	/// <summary>
	/// ユーザー自室情報更新
	/// </summary>
	/// <param name="data"></param>
	public void UpdateExterior(UserApartmentData data)
	{
		SetData(KEY.USER_APARTMENT, "apartment_no", data.appData as TreeData);
	}

	/// <summary>
	/// ユーザー部屋情報更新
	/// </summary>
	public void UpdateRoomData(UserApartmentRoomData data)
	{
		SetData(KEY.USER_APARTMENT_ROOM, "room_no", data.appData as TreeData);
	}

	public void SaveGrowthPanelClear( int boardID, int panelId )
	{
		var growthBoardPanel = TreeData.Map;
		// Plain ints are assigned here, relying on TreeData's own conversion rather than an
		// explicit cast.
		growthBoardPanel[UserGrowthBoardPanelData.KEY.BOARD_ID] = boardID;
		growthBoardPanel[UserGrowthBoardPanelData.KEY.GROWTH_BOARD_PANEL_ID] = panelId;
		SetData(
			KEY.USER_GROWTH_BOARD_PANEL,
			new string[2] { UserGrowthBoardPanelData.KEY.BOARD_ID, UserGrowthBoardPanelData.KEY.GROWTH_BOARD_PANEL_ID }, growthBoardPanel);
	}

	/// <summary>
	/// 他プレイヤーのアイテムを増加
	/// </summary>
	public void IncreaseOtherPlayerItem(int userId, int itemId, int addNum)
	{
	}

	/// <summary>
	/// アイテム増加
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="addNum"></param>
	public void IncreaseItem(int itemId, int addNum)
	{
		AppDebug.Log("IncreaseItem:" + itemId + " : " + addNum, "Develop");

		// Looks up the item in master data; an id unknown there is logged and nothing is stored.
		var itemData = Cache.mst.GetItemData(itemId);
		if (itemData == null)
		{
			AppDebug.Log("アイテムIDが合致しません。エラーです","Develop");
			return;
		}

		// The item is saved only when a type sets keyStr. Card items are never saved.
		var keyStr = string.Empty;
		// Starts at 0 when the user has no entry yet, so the first call stores addNum itself as
		// the count.
		var currentNum = 0;
		switch (itemData.itemType)
		{
			case AppDefine.ITEM_TYPE.GROW_ITEM:
				keyStr = AppKvsLocalUserData.KEY.USER_GROWTH_ITEM;
				if(Cache.user.growthItem.ContainsKey(itemId))
				{
					currentNum = Cache.user.growthItem[itemId].itemCount;
				}
				break;

			case AppDefine.ITEM_TYPE.CCN_ITEM:
				keyStr = AppKvsLocalUserData.KEY.USER_CCN_ITEM;
				if( Cache.user.itemCommunication.ContainsKey(itemId) )
				{
					currentNum = Cache.user.itemCommunication[itemId].itemCount;
				}
				break;

			case AppDefine.ITEM_TYPE.CARD:
				AppDebug.Log("カードとかキャラに関しては初期化があるので別処理を通してください。", "Develop");
				break;
			default:
				keyStr = AppKvsLocalUserData.KEY.USER_CONSUMABLE_ITEM;
				if (Cache.user.consumableItem.ContainsKey(itemId))
				{
					currentNum = Cache.user.consumableItem[itemId].itemCount;
				}
				break;
		}

		// The count never goes below zero: with 3 held and addNum -5, the sum -2 is stored as 0.
		currentNum += addNum;
		if (currentNum < 0)
		{
			currentNum = 0;
		}

		var item = TreeData.Map;
		item[UserConsumableItemData.KEY.ITEM_ID] = (TreeData)itemId;
		item[UserConsumableItemData.KEY.ITEM_COUNT] = (TreeData)currentNum;

		// Only non-card types reach SetData; the record is matched on item_id within the chosen
		// store.
		if (!string.IsNullOrEmpty(keyStr))
		{
			SetData(keyStr, "item_id", item);
		}
	}


	/// <summary>
	/// ラブカメ更新
	/// </summary>
	/// <param name="glitter"></param>
	public void UpdateGlitter(UserGlitterData glitter)
	{
		// The cache is updated here directly, and SetData's UpdateAppData then refreshes it again
		// from kvsData.
		Cache.user.UpdateGlitterData(glitter);
		SetData(KEY.USER_GLITTER, UserGlitterData.KEY.GLITTER_NO, glitter.appData as TreeData);
	}

	/// <summary>
	/// 寄付したときのContribution増加
	/// </summary>
	public void ContributionUp(UserHandoutInformationData handoutInfo, int count)
	{
		// The id and new point total are written into the tree read from handoutInfo.appData, and
		// that tree is then stored.
		int nextContribution = handoutInfo.contributionPt + count;
		var handoutInfoData = (TreeData)handoutInfo.appData;

		handoutInfoData[UserHandoutInformationData.KEY.ID] = (TreeData)handoutInfo.id;
		handoutInfoData [UserHandoutInformationData.KEY.CONTRIBUTION_POINT] = (TreeData)nextContribution;
		// The count rises only when the new total passes max × (count + 1). With max 100, count 0
		// and 90 points, adding 20 gives 110 > 100, so count becomes 1; exactly 100 does not. It
		// rises by at most one per call, however far the total goes.
		if( handoutInfo.contributionPt + count > ( handoutInfo.contributionMax * ( handoutInfo.contributionCount + 1 ) ) )
		{
			AppDebug.Log("In","Develop");
			var nextCount = handoutInfo.contributionCount + 1;
			handoutInfoData [UserHandoutInformationData.KEY.CONTRIBUTION_COUNT] = (TreeData)nextCount;
		}

		//寄付CountがMaxを超えた場合は、deleteをしてinsertしてほしいとのことだが、
		//uniqueではないので、上書き保存のみとする。
		SetData(KEY.USER_HANDOUT_INFORMATION, "id", handoutInfoData);
	}


	public void UpdateUnitPositionData( int unitId, Dictionary<int, int> position_card_dic )
	{
	}


	/// <summary>
	/// 部屋情報更新
	/// </summary>
	/// <param name="no">No.</param>
	/// <param name="charaId">Chara identifier.</param>
	public void UpdateRoom(int no, int charaId)
	{
		// Reads the stored room array; a null result means no room has been saved yet.
		var data = GetAppData(KEY.USER_APARTMENT_ROOM);
		if (data == null)
		{
			data = TreeData.Array;
			var roomData = TreeData.Map;
			roomData[UserApartmentRoomData.KEY.ROOM_NO] = no;
			roomData[UserApartmentRoomData.KEY.CHARA_ID] = charaId;
			// Index -1 appends an element to a TreeData array, as SetData also does when
			// inserting.
			data[-1] = roomData;
		}
		else
		{
			var okflg = false;
			foreach (AppData item in data)
			{
				// The room number is the match key; the first matching room has its chara id
				// changed in place and the search stops.
				if (no == (int)item[UserApartmentRoomData.KEY.ROOM_NO])
				{
					item[UserApartmentRoomData.KEY.ROOM_NO] = no;
					item[UserApartmentRoomData.KEY.CHARA_ID] = charaId;
					okflg = true;
					break;
				}
			}
			if (!okflg)
			{
				//データ登録
				var roomData = TreeData.Map;
				roomData[UserApartmentRoomData.KEY.ROOM_NO] = no;
				roomData[UserApartmentRoomData.KEY.CHARA_ID] = charaId;
				data[-1] = roomData;

			}
		}

		// Writes and refreshes the cache the same way UpdateAppData does.
		SetTreeData(KEY.USER_APARTMENT_ROOM, data, true);
		Cache.user.UpdateUserData(kvsData);
	}

	//********************************************
	// Util
	//********************************************
	/// <summary>
	/// 初期値ロードのKeyをセット
	/// </summary>
	private void SetDefaultData(string key)
	{
		// Never overwrites: a key already present in kvsData keeps its stored value.
		if (!kvsData.ContainsKey(key))
		{
			kvsData[key] = defaultData[key];
		}
	}

	/// <summary>
	/// 開発テストデータ読み込み
	/// </summary>
	private TreeData GetCSVData(string key, bool isMap = false)
	{
		var path = @"DebugData/";
		//Updateで不足Keyへ追加
		addeDefaultKeyList.Add(key);
		// Loads the CSV under DebugData/ named after the key, and records the key so the
		// constructor can fill it if missing.
		return DebugLogic.LoadCsvTreeData(path + key, isMap);
	}

	//********************************************
	// AppKvsBase継承
	//********************************************

	/// <summary>
	/// データをリセットする
	/// </summary>
	public override void Reset()
	{
		//デフォルトデータを取得してセット
		TreeData defaultData = GetDefaultData();
		// Only keys present in the default tree are written; each is replaced with its default
		// value. Unlike UpdateAppData, Cache.user is not refreshed here.
		foreach (KeyValuePair<object, object> pair in defaultData)
		{
			//キー、データ
			string key = pair.Key as string;
			TreeData data = pair.Value as TreeData;

			SetTreeData(key, data, true);
		}
	}

	//********************************************
	// 更新用共通
	//********************************************
	/// <summary>
	/// データ更新
	/// </summary>
	//! @param key = Kvsキー
	//! @param value = 更新データ
	private void UpdateAppData(string key, TreeData value)
	{
		// Every write from SetData and DeleteData comes through here, so the cache is refreshed
		// after each of them.
		SetTreeData(key, value, true);
		Cache.user.UpdateUserData(kvsData);
	}



	/// <summary>
	/// データをUpdate. なければInsertします。
	/// </summary>
	/// <param name="saveFileKey">Save file key</param>
	/// <param name="primaryKey">Primary key.</param>
	/// <param name="saveData">Save data.</param>
	private void SetData(string saveFileKey, string primaryKey, TreeData saveData)
	{
		// Single-field form: wraps the one key name in an array for the composite-key overload.
		SetData(saveFileKey, new string[] { primaryKey }, saveData);
	}

	/// <summary>
	/// データをUpdate. なければInsertします。
	/// </summary>
	/// <param name="saveFileKey">Save file key.</param>
	/// <param name="primaryKeys">Primary keys.</param>
	/// <param name="saveData">Save data.</param>
	private void SetData(string saveFileKey, string[] primaryKeys, TreeData saveData)
	{
		// A key with no stored value starts as an empty array, so the data is inserted.
		TreeData fileData = GetAppData(saveFileKey) ?? TreeData.Array;

		//1件しかデータがなくてデータが全部保存される！
		if (fileData.isArray == true)
		{
			// Set once a stored record matches, so the record is appended only when none does.
			bool updateFlag = false;

			//一件一件チェック
			for (int i = 0; i < fileData.Count; i++)
			{
				bool isSamePrymaryKeyObj = true;
				foreach (string primaryKey in primaryKeys)
				{
					// Values are compared as strings, so a record matches only when every listed
					// field is equal; a field missing on either side takes part in the comparison
					// like any other value.
					bool ret = (string)saveData[primaryKey] == (string)fileData[i][primaryKey];
					AppDebug.Log(primaryKey + ":" + ret + ":" + (string)saveData[primaryKey] + "," + (string)fileData[i][primaryKey],"Develop");
					if (!ret)
					{
						isSamePrymaryKeyObj = false;
					}
				}

				if (isSamePrymaryKeyObj == true)
				{
					//同じデータがあれば上書きセット
					fileData[i] = saveData;
					updateFlag = true;
					break;
				}
			}

			if (!updateFlag)
			{
				//なければDB追加
				fileData[-1] = saveData;
			}
		}
		else
		{
			//アイテムデータはUpsertできないため熱さら上書き
			fileData = saveData;
		}

		// The whole array (or map) is written back under the key, not only the changed record.
		UpdateAppData(saveFileKey, fileData);
	}


	/// <summary>
	/// データをDelete
	/// </summary>
	/// <param name="saveFileKey">Save file key.</param>
	/// <param name="primaryKey">Primary key.</param>
	/// <param name="delData">Del data.</param>
	private void DeleteData(string saveFileKey, string primaryKey, TreeData delData)
	{
		DeleteData(saveFileKey, new string[]{ primaryKey }, delData);
	}

	/// <summary>
	/// データをDelete
	/// </summary>
	/// <param name="saveFileKey">Save file key.</param>
	/// <param name="primaryKeys">Primary keys.</param>
	/// <param name="delData">Del data.</param>
	private void DeleteData(string saveFileKey, string[] primaryKeys, TreeData delData)
	{
		// The key must already hold a value: unlike SetData, no empty array is used in place of
		// null.
		TreeData fileData = GetAppData(saveFileKey);

		if (fileData.isArray == true)
		{
			// Builds a new array from the records to keep, in their original order, rather than
			// removing items in place.
			var newKvsData = TreeData.Array;

			//一件一件チェック
			for (int i = 0; i < fileData.Count; i++)
			{
				bool isSamePrymaryKeyObj = true;
				foreach (var primaryKey in primaryKeys)
				{
					if((string)delData[primaryKey] != (string)fileData[i][primaryKey])
					{
						isSamePrymaryKeyObj = false;
					}
				}

				// Every record matching all primary keys is dropped, so duplicates go together,
				// e.g. all positions of one unit.
				if (!isSamePrymaryKeyObj)
				{
					//削除したいデータ以外をセット
					newKvsData[-1] = fileData[i];
				}
			}

			// If the stored value is a map rather than an array, nothing is written.
			UpdateAppData(saveFileKey, newKvsData);
		}
	}

	/// <summary>
	/// Store key names; each one names a top-level entry of kvsData and of the default tree.
	/// </summary>
	public static class KEY
	{
		//ユーザー関連データ
		public static readonly string USER_PARAM = "user_param";     //ユーザーパラメータ
		public static readonly string USER_CHARA = "user_chara";
		public static readonly string USER_CARD = "user_card";     //カードリスト
		public static readonly string USER_LIVE = "user_live";    //クリア済みライブリスト

		public static readonly string USER_UNIT = "user_unit";        //ユーザーバトルユニット情報
		public static readonly string USER_UNIT_POSITION = "user_unit_position";      //ユーザーバトルユニット配置情報
		public static readonly string USER_APARTMENT = "user_apartment";      //ユーザー自室情報
		public static readonly string USER_APARTMENT_ROOM = "user_apartment_room";      //ユーザー部屋情報

		public static readonly string USER_CONSUMABLE_ITEM = "user_consumable_item";    //ユーザー消費アイテム情報
		public static readonly string USER_CCN_ITEM = "user_ccn_item";
		public static readonly string USER_GROWTH_ITEM = "user_growth_item";    //ユーザー成長アイテム情報
		public static readonly string USER_EXTERIOR_ITEM = "user_exterior_item";    //ユーザー外装アイテム情報
		public static readonly string USER_INTERIOR_ITEM = "user_interior_item";    //ユーザー内装アイテム情報

		public static readonly string USER_CHARA_FRIENDSHIP = "user_chara_friendship";
		public static readonly string USER_OUTING = "user_outing";
		public static readonly string USER_COSTUME = "user_costume";

		//ユーザーフレンド関連
		public static readonly string USER_FRIEND = "user_friend";                     //自分の友だち
		public static readonly string USER_FRIEND_APPLYING = "user_friend_applying";   //友だち申請の本人なし状態
		public static readonly string USER_SCROUNGE_FRIEND = "user_scrounge_friend";  //あげてほしい、本人確認がないやつ
		public static readonly string USER_SCROUNGE_OTHER = "user_scrounge_other";  //あげてほしい他人
		public static readonly string USER_HISTORY_SCROUNGE = "user_history_scrounge";    //他人のおねだり履歴
		public static readonly string USER_HISTORY_HANDOUT = "user_history_handout";    //他人の受け渡し履歴

		public static readonly string USER_SCROUNGE_INFORMATION = "user_scrounge_information"; //自分のおねだり情報
		public static readonly string USER_HANDOUT_INFORMATION = "user_handout_information";   //自分の受け渡し情報

		public static readonly string USER_GROWTH_BOARD_PANEL = "user_growth_board_panel";    //ユーザーの成長盤マス進捗情報
		public static readonly string USER_GLITTER = "user_glitter"; //ユーザーラブカメ
	}
}
