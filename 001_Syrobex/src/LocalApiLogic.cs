/*
 * Answers API requests on the device: GetLocalApiResult routes an API name to one private handler,
 * which reads the request parameters, changes the user state in Cache.user and its localData
 * store, and builds a TreeData reply. The handlers keep no state of their own and read or write
 * only Cache.user and Cache.mst. GetLocalApiResult first copies the object-keyed parameters into a
 * string-keyed dictionary. It returns a bare empty map when the name is unknown or when APISetting
 * has an entry for it with dummy set to false. Otherwise it wraps the handler's result under
 * "action" with a common status of 200.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Syrobex;

public class LocalApiLogic
{
	// 各APIの作成関数の擬似Singleton
	private static LocalApiLogic _instance = null;

	private static Dictionary<string, int> bad;

	//
	//寮室情報設定
	//
	private AppData UpdateRoomAssign(IDictionary<string, object> requestParams)
	{
		// Both casts unbox, so the parameters must be boxed ints, and a missing key makes the
		// indexer throw.
		int roomNo = (int)requestParams["room_no"];
		int charaId = (int)requestParams["chara_id"];

		// An unknown room number saves nothing; the handler returns null either way, and
		// GetLocalApiResult passes that null on to AddCommonData as the action.
		if (Cache.user.apartmentRoom.ContainsKey(roomNo))
		{
			UserApartmentRoomData room = Cache.user.apartmentRoom[roomNo];
			room.charaId = charaId;
			Cache.user.UpdateRoom(room.appData);
		}
		return null;
	}

	//
	// 外観情報設定
	//
	private AppData UpdateExterior(IDictionary<string, object> requestParams)
	{
		// Only apartment key 1 is read; when it is absent, a fresh UserApartmentData carrying just
		// the exterior id is stored.
		UserApartmentData apartment = Cache.user.apartment.ContainsKey(1) ? Cache.user.apartment[1] : new UserApartmentData();
		apartment.exteriorItemId = (int)requestParams["exteior_id"];
		Cache.user.localData.UpdateExterior(apartment);

		return null;
	}


	//
	// 室内情報設定
	//
	private AppData UpdateInterior(IDictionary<string, object> requestParams)
	{
		int roomNo = (int)requestParams["room_no"];
		// When the room number is not cached, a fresh UserApartmentRoomData carrying only the
		// interior item id is stored.
		UserApartmentRoomData room = Cache.user.apartmentRoom.ContainsKey(roomNo) ? Cache.user.apartmentRoom[roomNo] : new UserApartmentRoomData();
		room.interiorItemId = (int)requestParams["item_id"];
		Cache.user.localData.UpdateRoomData(room);

		return null;

	}

	//
	// Glitter獲得処理
	//
	private AppData UpdateGlitter(IDictionary<string, object> requestParams)
	{
		// ユーザーが保管している Glitter情報を更新する。
		int apartmentNo = (int)requestParams["apartment_no"];	// アパートNo
		int roomNo = (int)requestParams["room_no"];				// ルームNo
		// Room number comes first, then apartment number; UpdateUserOuting calls the same lookup
		// with apartment 0 when it sets a glitter.
		UserGlitterData glitter = Cache.user.GetGlitterData(roomNo, apartmentNo);
		glitter.apartmentNo = 0; //アパートNoは0にしておく
		glitter.roomNo = 0; //ルームNoは0にしておく
		glitter.validFrom = DateTime.MinValue;//MinValueにして理論上参照されないようにしておく
		Cache.user.localData.UpdateGlitter(glitter);

		// マスターデータからランダムレコードを抜き出す
		int[] ary = { 70001, 70002, 70003, 70004, 70005, 70006, 70007, 70008, 70009, 70010, 70011 };

		// The int overload of UnityEngine.Random.Range excludes its upper bound, so the index runs
		// 0 to 10 and each of the eleven ids is equally likely.
		MstItemData itemMst = Cache.mst.GetItemData(ary[UnityEngine.Random.Range(0, ary.Length)]);

		// 返却用データを生成する
		AppData data = TreeData.Map;
		// The reply relies on GetItemData returning a record for whichever id was drawn.
		data["item"] = itemMst.appData;

		return data;
	}


	//
	// 
	// ガチャ書換処理	何を強制的にガチャで当てたいのかを記載する
	//
	//
	private AppData WishGrant(IDictionary<string, object> requestParams)
	{
		// Ignores requestParams and always grants one unit of item 1001; the reply shape is
		// get_items, then item, then an array of maps holding item_id, num and item_type.
		AppData data = TreeData.Map;

		//dataに対してget_itemsをMAPで作成
		data["get_items"] = (AppData)TreeData.Map;

		MstItemData itemMst = Cache.mst.GetItemData(1001);

		AppData w_item = TreeData.Map;
		w_item["item_id"] = itemMst.itemId;
		w_item["num"] = 1;
		w_item["item_type"] = (int)itemMst.itemType;

		data["get_items"]["item"] = (AppData)TreeData.Array;
		// Index -1 appends to a TreeData array, the same idiom used for the side story list and
		// the ranking rows.
		data["get_items"]["item"][-1] = w_item;

		return data;
	}


	//
	// Avatar画像書換処理
	//
	private TreeData UpDataAvatarData(IDictionary<string, object> requestParams)
	{
		return TreeData.Map;
	}


	//
	// ホーム画面データを擬似作成する
	//
	private AppData GetHomeTop(IDictionary<string, object> requestParams)
	{
		// Groups the stored growth-board panels by board id into sets, so a panel id repeated for
		// one board is kept once; rows {1,5}, {1,7}, {2,5} give {1: {5,7}, 2: {5}}.
		Dictionary<int, HashSet<int>> unlockPanelDict = new Dictionary<int, HashSet<int>>();

		AppData boardAppData = Cache.user.localData.GetTreeData(AppKvsLocalUserData.KEY.USER_GROWTH_BOARD_PANEL, null);
		// When nothing is stored, the null default becomes an empty array and the loop runs zero
		// times.
		if (boardAppData == null) boardAppData = TreeData.Array;
		foreach (AppData panelAppData in boardAppData)
		{
			int boardId = (int)panelAppData["board_id"];
			int panelId = (int)panelAppData["panel_id"];

			if (unlockPanelDict.ContainsKey(boardId))
			{
				unlockPanelDict[boardId].Add(panelId);
			}
			else
			{
				unlockPanelDict.Add(boardId, new HashSet<int>() { panelId });
			}
		}

		AppData sideStory = TreeData.Array;

		foreach (KeyValuePair<int, MstSideStoryData> kvp in Cache.mst.dataSideStory)
		{
			// 全サイトストーリーをリリースきれた扱いとする
			sideStory[-1] = kvp.Value.sideStoryId;
		}

		// The reply carries only released_side_story_ids, with one entry for each side story in
		// the master data.
		AppData res = TreeData.Map;
		res["released_side_story_ids"] = sideStory;
		return res;
	}


	//
	// ランキング情報設定
	//
	private AppData GetRankingData(IDictionary<string, object> requestParams)
	{
		TreeData res = TreeData.Map;

		// 開始した楽曲の情報を取得する
		int liveId = (int)requestParams["live_id"];

		// 開始した楽曲の前回のスコアを取得する
		int myScore = 0;
		// 999 marks a live the user has never scored; it reaches GetTopRanking unchanged and is
		// reported to the client as -1.
		int myRank = 999;
		if (Cache.user.live.ContainsKey(liveId))
		{
			// スコアがあったら取得する
			myScore = Cache.user.live[liveId].maxScore;
			// For a played live the rank is random from 1 to 99, because the upper bound of Range
			// is excluded.
			myRank = UnityEngine.Random.Range(1, 100);
		}

		// マスターから該当の楽曲の情報を取得
		MstLiveData targetLive = Cache.mst.live[liveId];
		// 疑似ランキングを取得
		TreeData rankingInfo = GetTopRanking(targetLive, myScore, myRank);
		res["live_id"] = liveId;
		res["top_rank"] = rankingInfo;

		// 自分の前回のスコアと予想ランキングを操作する
		TreeData userRank = TreeData.Map;

		userRank["user"] = Cache.user.param.appData;
		if (myRank == 999)
		{
			myRank = -1;
		}
		userRank["ranking"] = myRank;
		userRank["score"] = myScore;

		res["user_rank"] = userRank;

		return res;
	}

	/// <summary>
	/// Builds 100 rows ranked 1 to 100 around myRank. Rows below the user lose 5 points per place,
	/// rows above gain 52 per place, and the user's own row copies Cache.user.param. Example: with
	/// myScore 5000 and myRank 10, rank 1 scores 5000 + 9 * 52 = 5468, rank 11 scores 4995 and rank
	/// 100 scores 4550.
	/// </summary>
	private TreeData GetTopRanking(MstLiveData targetLive, int myScore, int myRank)
	{
		// 使用出来るカードIdをマスターから取得しておく
		List<int> cardIds = new List<int>();
		// The master card table needs at least one card: with none, Range(0, 0) gives 0 and
		// cardIds[0] throws.
		foreach (MstCardData card in Cache.mst.card.Values)
		{
			cardIds.Add(card.itemId);
		}

		// とりあえず100位までの情報を作る。自分のランキングが100位より上の場合は本来のランキングで見せる
		if (myScore == 0)
		{
			// スコアが0の場合は見栄えが悪いので、1000点くらいにして見せる
			myScore = 1000;
		}

		TreeData topRankingDataList = TreeData.Array;

		// With myRank 999, no row is below or equal to the user, so every row takes the upper
		// branch; with myScore 0 raised to 1000, rank 1 scores 1000 + 998 * 52 = 52896.
		for (int i = 1; i <= 100; i++)
		{
			int ranking = i;
			int score = 0;

			int userId = i + 1000;
			string nickName = "第" + i + "位の猛者";
			// Range(10, 20) yields 10 to 19.
			int rank = UnityEngine.Random.Range(10, 20);
			int favoloteCardItemId = cardIds[UnityEngine.Random.Range(0, cardIds.Count)];

			// 自分より下のランキングだったらスコアを下げる
			if (ranking > myRank)
			{
				// Example: myScore 1000 and myRank 40 give rank 41 a score of 995.
				score = myScore - (ranking - myRank) * 5;
			}
			// 自分のランキングの場合は
			else if (i == myRank)
			{
				// スコアもハイスコアに
				score = myScore;
				// 自分の情報に上書きする
				rank = Cache.user.param.rank;
				userId = Cache.user.param.userId;
				nickName = Cache.user.param.nickName;
				favoloteCardItemId = Cache.user.param.favoriteCardId;
			}
			// 自分より上のランキング
			else
			{
				// スコアが上昇する
				score = myScore + (myRank - ranking) * 52;
			}

			TreeData rankingData = TreeData.Map;

			// ランキング情報
			rankingData["ranking"] = ranking;
			rankingData["score"] = score;

			// プレイヤー情報
			TreeData playerData = TreeData.Map;
			playerData["user_id"] = userId;
			playerData["nick_name"] = nickName;
			playerData["rank"] = rank;
			playerData["favorite_card_item_id"] = favoloteCardItemId;

			rankingData["user"] = playerData;

			// 一位から入れていく
			topRankingDataList[-1] = rankingData;
		}

		return topRankingDataList;
	}

	//
	// アバター情報設定
	//
	private AppData UpdateAvatar(IDictionary<string, object> requestParams)
	{
		AppData res = TreeData.Map;
		if (requestParams.ContainsKey("head_item_id") &&
			requestParams.ContainsKey("body_item_id") &&
			requestParams.ContainsKey("item_ids")
		)
		{
		}
		return res;
	}

	//
	// スライド選択確認
	//
	private AppData SetStartPurchase(IDictionary<string, object> requestParams)
	{
		// 返すデータを作る
		AppData res = TreeData.Map;
		// Adds the product's getItemCount to the stone count and writes it into param through
		// UpdateData. SaveUserParam then stores the updated param, and the header is redrawn last
		// so that it shows the new value.
		int userStone = Cache.user.param.stone;		// ユーザーの石Num
		string productId = (string)requestParams["product_id"];		//スライド選択からAppleidを取得
		// productId must be a key of purchaseProduct.
		MstPurchaseProduct PProduct = Cache.mst.purchaseProduct[productId];//AppleIDからマスターデータを参照
		int getStone = PProduct.getItemCount;		//マスターデータから購入特典個数を取得
		
		AppData app_stone = Cache.user.param.appData;
		// The int sum is converted to TreeData and then to AppData so that it can be stored in the
		// map.
		app_stone["stone"] = (AppData)(TreeData)(userStone+getStone);	//購入特典をユーザーの石Numにし、登録する

		Cache.user.param.UpdateData(app_stone);		//サーバー用更新
		Cache.user.localData.SaveUserParam(Cache.user.param);	//ローカル版更新

		AppSceneManager.CurrentScene<AppScene>().headerCtrl.UpdateHeader(Cache.user.param);
		return res;
	}

	//
	// アイテム選択確認
	//
	private AppData SetStartLifeRecover(IDictionary<string, object> requestParams)
	{
		// 返すデータを作る
		AppData res = TreeData.Map;

		// All three parameters are required and must be boxed ints.
		int itemId = (int)requestParams["item_id"];			//スライド選択からitemIdを取得
		int useCount = (int)requestParams["use_count"];		//スライド選択からuseCountを取得
		int recoverPt = (int)requestParams["recover_pt"];		//スライド選択からrecoverPtを取得

		// An item id missing from the master data charges nothing, but the action points below are
		// still granted.
		if( Cache.mst.item.ContainsKey(itemId) ){
			MstItemData Item = Cache.mst.item[itemId];//itemIdからマスターデータを参照	
			
			// Stone-type items subtract useCount from the stones, LIFE_RECOVER items lower the
			// stored item count by passing a negative amount, and any other type charges nothing.
			switch(Item.itemType){
			case AppDefine.ITEM_TYPE.GAME_MONEY:
			case AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE:
			case AppDefine.ITEM_TYPE.GAME_MONEY_FREE:
				int userStone = Cache.user.param.stone;		// ユーザーの石Num
				AppData app_stone = Cache.user.param.appData;
				app_stone["stone"] = (AppData)(TreeData)(userStone-useCount);	//使用分だけ石を減らす
				Cache.user.param.UpdateData(app_stone);		//サーバー用更新
				break;
			case AppDefine.ITEM_TYPE.LIFE_RECOVER:
				Cache.user.localData.IncreaseItem(itemId, -useCount);
				break;
			}
		}

		// Example: nowActionPt 20 and recover_pt 30 store 50 as action_point.
		AppData app_ap = Cache.user.param.appData;
		app_ap["action_point"] = (AppData)(TreeData)(Cache.user.param.nowActionPt + recoverPt);	//回復分だけ増やす
		
		Cache.user.param.UpdateData(app_ap);		//サーバー用更新
		Cache.user.localData.SaveUserParam(Cache.user.param);	//ローカル版更新

		AppSceneManager.CurrentScene<AppScene>().headerCtrl.UpdateHeader(Cache.user.param);
		return res;
	}

	//
	// 石ログデータ取得
	//
	private AppData GetStoneHistory(IDictionary<string, object> requestParams)
	{
		// is_use_history equal to 1 loads the use history CSV under DebugData/; any other value
		// loads the get history.
		bool isInUse = ((int)requestParams["is_use_history"] == 1);

		AppData res = TreeData.Map;

		string path = "DebugData/";
		string filename = isInUse ? "user_stone_use_history" : "user_stone_get_history";

		AppData history = DebugLogic.LoadCsvTreeData(path + filename, false);

		res["history"] = history;
		return res;
	}



	//
	// ユニットパターン登録
	//
	private TreeData SetUnitPosition(IDictionary<string, object> requestParams)
	{
		// position must be a non-generic IDictionary of int keys to int values; any other type
		// becomes null through 'as' and makes the foreach below throw.
		int unitId = (int)requestParams["unit_id"];

		IDictionary positionList = requestParams["position"] as IDictionary;

		Dictionary<int, UserUnitPositionData> targetPositions = new Dictionary<int, UserUnitPositionData>();

		// 各ポジション番号を初期化して格納しておく
		for (int i = 1; i <= AppDefine.UNIT_CARD_MAX_COUNT; i++)
		{
			targetPositions.Add(i, new UserUnitPositionData(unitId, i, 0));
		}

		foreach (DictionaryEntry entry in positionList)
		{
			// 今保存するポジションを取得
			int pos = (int)entry.Key;
			int unitCharaId = (int)entry.Value;

			// 新規データ作成
			UserUnitPositionData unitPositionData = new UserUnitPositionData(unitId, pos, unitCharaId);
			// targetに渡す
			targetPositions[pos] = unitPositionData;
		}

		// 全部回す。見つからなかったものは空いているので空データとしてINSERT。それ以外はUPDATE
		foreach (KeyValuePair<int, UserUnitPositionData> kvp in targetPositions)
		{
			UserUnitPositionData unit = kvp.Value;
			if (unit.isEmpty)
			{
				// 変更されてなかったら情報を削除する
				Cache.user.localData.DeleteUnitPosition(unit.unitId, unit.positionNo);
			}
			else
			{
				// 変更されていたら上書き保存
				Cache.user.localData.SeveUnitPosition(unit);
			}
		}
		return TreeData.Map;
	}

	//
	// ユニットパターン削除
	//
	private TreeData DeleteUnitPosition(IDictionary<string, object> requestParams)
	{
		int unitId = (int)requestParams["unit_id"];

		// 指定のユニット番号のを全削除
		Cache.user.localData.AllDeleteUnitPosition(unitId);

		return TreeData.Map;
	}

	//
	// ユニット名変更
	//
	private TreeData UnitNameChange(IDictionary<string, object> requestParams)
	{
		int unitId = (int)requestParams["unit_id"];
		string unitName = (string)requestParams["unit_name"];

		Cache.user.localData.UnitNameChange(unitId, unitName);

		return TreeData.Map;
	}

	//
	// ユニットメインパターン変更
	//
	private TreeData UnitMainChange(IDictionary<string, object> requestParams)
	{
		int mainUnitId = (int)requestParams["main_unit_id"];
		// A direct cast is used here, so the parameter must hold a UserParamData object and not a
		// map.
		UserParamData userData = (UserParamData)requestParams["user_param_data"];

		Cache.user.localData.UnitMainChange(mainUnitId, userData);

		return TreeData.Map;
	}

	//
	// キャラ情報を更新(キャラ詳細画面)
	//
	private TreeData UpdateUserChara(IDictionary<string, object> requestParams)
	{

		// Without user_chara nothing is saved; a value of any other type becomes null through 'as'
		// and is still passed to SaveUserChara.
		if (!requestParams.ContainsKey("user_chara"))
		{
			return TreeData.Map;
		}
		UserCharaData charaData = requestParams["user_chara"] as UserCharaData;

		// Writes the whole local kvs data to the Develop log before saving.
		AppDataDump.DumpData(Cache.user.localData.kvsData, null, "Develop");
		Cache.user.localData.SaveUserChara(charaData);

		return TreeData.Map;
	}

	//
	// キャラ情報を更新(キャラ一覧)
	//
	private TreeData UpdateUserCharaCostume(IDictionary<string, object> requestParams)
	{
		//costume_id が変更後のキャラのもの
		//chara_id が変更前のキャラのもの
		//のため、逆になっている

		if (!requestParams.ContainsKey("costume_id") || !requestParams.ContainsKey("chara_id"))
		{
			return TreeData.Map;
		}

		// costume_id chooses which cached character to edit, and chara_id becomes its costumeId.
		UserCharaData charaData = Cache.user.chara[(int)requestParams["costume_id"]];
		charaData.costumeId = (int)requestParams["chara_id"];

		AppDataDump.DumpData(Cache.user.localData.kvsData, null, "Develop");
		Cache.user.localData.SaveUserChara(charaData);

		return TreeData.Map;
	}

	//
	//
	//
	private TreeData UpdateUserOuting(IDictionary<string, object> requestParams)
	{
		// Starts an outing by overwriting the single outing record with both characters and the
		// spot. The end time is now plus the spot's requiredTime in minutes, so 30 minutes from
		// 12:00 ends at 12:30.
		UserOutingData OutingData = Cache.user.GetUserOutingData();

		if( OutingData == null ){ //初回
			OutingData = new UserOutingData();
		}

		OutingData.charaId1		= (int)requestParams["chara_id_1"];
		OutingData.charaId2		= (int)requestParams["chara_id_2"];
		OutingData.mapSpotId	= (int)requestParams["spot_id"];
		OutingData.isFinished	= false;

		MstMapSpotData Spot = Cache.mst.spotData[OutingData.mapSpotId];
		OutingData.outingStartTime = AppDateTime.Now;
		OutingData.outingEndTime = AppDateTime.Now.AddMinutes(Spot.requiredTime);

		Cache.user.localData.SaveUserOuting(OutingData);

		//アパートからオブジェクト生成
		UserApartmentRoomData AptData = null;
		UserGlitterData GlitterData = null;

		// Each character that has a room gets its room's glitter marked valid from now; GetRoom
		// returning null skips that character. glitter/collect later resets the record it reads to
		// room 0 and DateTime.MinValue.
		AptData = Cache.user.GetRoom(OutingData.charaId1);
		if (AptData != null){
			GlitterData = Cache.user.GetGlitterData(AptData.roomNo, 0);
			GlitterData.apartmentNo = 0; //アパートNoは0にしておく
			GlitterData.roomNo = AptData.roomNo;
			GlitterData.validFrom = AppDateTime.GetDateTime();
			Cache.user.localData.UpdateGlitter(GlitterData);
		}

		AptData = Cache.user.GetRoom(OutingData.charaId2);
		if (AptData != null){
			GlitterData = Cache.user.GetGlitterData(AptData.roomNo, 0);
			GlitterData.apartmentNo = 0; //アパートNoは0にしておく
			GlitterData.roomNo = AptData.roomNo;
			GlitterData.validFrom = AppDateTime.GetDateTime();
			Cache.user.localData.UpdateGlitter(GlitterData);
		}

		return null;
	}

	//
	//
	//
	private TreeData ShortTime(IDictionary<string, object> requestParams)
	{
		// Expects outing/go to have created the outing record first; moving the end time to now
		// lets the outing finish at once.
		UserOutingData OutingData = Cache.user.GetUserOutingData();

		OutingData.outingEndTime = AppDateTime.Now;

		Cache.user.localData.SaveUserOuting(OutingData);

		return TreeData.Map;
	}

	//
	//
	//
	private TreeData CompleteOuting(IDictionary<string, object> requestParams)
	{
		// Clears the characters and the spot and sets isFinished; the next outing/go sets
		// isFinished back to false.
		UserOutingData OutingData = Cache.user.GetUserOutingData();

		OutingData.charaId1	= 0;
		OutingData.charaId2	= 0;
		OutingData.mapSpotId	= 0;
		OutingData.isFinished	= true;

		Cache.user.localData.SaveUserOuting(OutingData);

		return null;
	}


	// 外部から擬似の生成APIを使用する
	public static LocalApiLogic Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LocalApiLogic();
			}
			return _instance;
		}
	}
	/**
	 * ローカルデータを使用したAPIからの返答を返す
	 */
	public AppData GetLocalApiResult(string apiName, IDictionary<object, object> requestParams)
	{
		AppDebug.Log("----------------------------", "Develop");
		AppDebug.Log("LocalApi:" + apiName, "Develop");
		AppDebug.Log("requestParams:", "Develop");

		// Keys are turned into strings with ToString, so two keys with the same text make Add
		// throw.
		Dictionary<string, object> apiParams = new Dictionary<string, object>();
		if (requestParams != null)
		{
			foreach (KeyValuePair<object, object> pair in requestParams)
			{
				apiParams.Add(pair.Key.ToString(), pair.Value);
			}
		}

		// When APISetting is loaded and marks apiName with dummy false, the reply is a bare empty
		// map with no common wrapper.
		if (null != SyrobexScriptableObject<APISetting>.Instance)
		{
			var dic = SyrobexScriptableObject<APISetting>.Instance.dicOption;
			if (dic.ContainsKey(apiName) && !dic[apiName].dummy)
			{
				return TreeData.Map;
			}
		}

		// Names whose case only breaks return this empty map wrapped by AddCommonData, while names
		// not listed return a bare empty map from the default branch.
		AppData res = TreeData.Map;

		switch (apiName)
		{
			//初期処理
			case "api/index":
				break;

			case "system/master/getTables":
				break;

			case "home/top":
				res = GetHomeTop(apiParams);
				break;

			//スタート処理
			case "live/list/top":
				break;
			case "live/start":
				break;

			//結果処理
			case "live/result":
				break;

			case "live/ranking/list":
				res = GetRankingData(apiParams);
				break;
			case "user/chara_update/index":
				res = UpdateUserChara(apiParams);
				break;
			case "chara/costume/change":
				res = UpdateUserCharaCostume(apiParams);
				break;
			case "dormitory/room/enterLeaveRoom":
				res = UpdateRoomAssign(apiParams);
				break;
			case "apartment/update_exterior/index":
				res = UpdateExterior(apiParams);
				break;
			case "dormitory/room/setInterior":
				res = UpdateInterior(apiParams);
				break;
			case "glitter/collect":
				res = UpdateGlitter(apiParams);
				break;
			case "outing/go":
				res = UpdateUserOuting(apiParams);
				break;
			case "outing/shortening":
				res = ShortTime(apiParams);
				break;
			case "outing/result":
				res = CompleteOuting(apiParams);
				break;
			case "wish/grant":
				res = WishGrant(apiParams);
				break;
			case "shop/ap/purchase":
				res = SetStartLifeRecover(apiParams);	//ショップから回復アイテムを購入した際の回復処理
				break;

			default:

				return TreeData.Map;
		}

		return AddCommonData(res);
	}

	//レスポンスに必須であるcommon情報を附与
	protected AppData AddCommonData(AppData actionData)
	{
		// Reply shape: a common map holding status 200, plus an action field holding the handler's
		// result.
		AppData resData = TreeData.Map;
		resData["common"] = TreeData.Map;
		resData["common"]["status"] = 200;
		resData["action"] = actionData;
		return resData;
	}
	public static void UpdateHigherValue(AppData data, string key, int value)
	{
		// Writes value only when it is larger: a stored 80 with value 95 becomes 95, and value 60
		// leaves 80. The key must already hold an int.
		int nowValue = (int)data[key];
		if (nowValue < value)
		{
			data[key] = (TreeData)value;
		}
	}
}
