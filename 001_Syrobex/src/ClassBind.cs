/*
 * Turns server response maps (AppData) into typed objects for the client: received items with
 * before and after counts, jewel shop history, live bonus groups and drops, live results,
 * rankings, login bonuses, notices, panel missions, presents, stone history, studio sets and shop
 * purchases. Required keys are read through the indexer with a cast, and optional ones through
 * ContainsKey checks or GetData callbacks. Many constructors also consult Cache.user for the
 * user's state before an update and Cache.mst for master records. LiveResultApiData ties most of
 * them together: it compares snapshots passed in by the caller with Cache.user, builds GetItemData
 * and GetItemListApiData lists, and pushes event and sugoroku updates back into Cache.user.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using ScriptableObject = UnityEngine.ScriptableObject;

/// <summary>
/// One received item. prevNum comes from the cached "pre" value for the item's kind, count comes
/// from "num", and afterNum = prevNum + count; for example, preItemCount 5 and num 3 give afterNum
/// 8.
/// </summary>
public class GetItemData
{
	/// <summary>
	/// Backing map. Most properties read it again on every access instead of copying values, so
	/// keys written later are visible through them.
	/// </summary>
	public AppData appData { get; private set; }
	// 受取アイテムID
	public int itemId { get { return (int)this.appData["item_id"]; } }

	// 所持数（増減後）
	private int count;
	/// <summary>
	/// count holds "num" plus anything added through AddGetCount.
	/// </summary>
	public int getCount { get { return this.count; } }
	/// <summary>
	/// 取得前カウント
	/// </summary>
	public int prevNum;

	/// <summary>
	/// 取得後カウント
	/// </summary>
	public int afterNum;

	public bool isFeatured;

	// クラス作成用
	public GetItemData(AppData appData)
	{
		// The map must be assigned before InitSetting, because itemType, itemId, targetId and
		// partnerId all read from it.
		this.appData = appData;
		this.InitSetting();
		// responseParam starts at -1 from its field initializer; this overwrites it with
		// response_param after the counts are set.
		this.appData.GetData("response_param", v => this.responseParam = (int) v);
	}

	public GetItemData(int type, int id, int num, int _targetId = 0)
	{
		// Builds a map from plain values so that the same getters work for items created on the
		// client.
		this.appData = TreeData.Map;
		appData["item_type"] = type;
		appData["item_id"] = id;
		appData["num"] = num;
		// The target id is stored only when it is positive. The raw type decides which key
		// receives it, and any other type drops it.
		if (_targetId > 0)
		{
			switch (type)
			{
			case 21:
				appData["card_item_id"] = _targetId;
				break;
			case 11:
			case 12:
				appData["chara_id_1"] = _targetId;
				break;
			default:
				break;
			}
		}
		// Runs after the keys are written, because InitSetting resolves itemType and itemId from
		// them.
		InitSetting();
	}

	// 設定処理
	private void InitSetting()
	{
		// Chooses the source of prevNum by item kind. Currency reads preStone. Per-id kinds read
		// the cached entry's pre value, and only when that entry exists; otherwise prevNum keeps
		// its current value. Display items are reset to 0, MAGICAL_HAT leaves prevNum untouched,
		// and every other kind falls through to the consumable items.
		switch (this.itemType)
		{
		case AppDefine.ITEM_TYPE.GAME_MONEY:
		case AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE:
		case AppDefine.ITEM_TYPE.GAME_MONEY_FREE:
			this.prevNum = Cache.user.param.preStone;
			break;
		case AppDefine.ITEM_TYPE.CHARA_CLOSENESS:
			if (Cache.user.chara.ContainsKey(this.itemId))
				this.prevNum = Cache.user.chara[this.itemId].preIntimacy;
			break;
		case AppDefine.ITEM_TYPE.CARD_LUCK:
			if (Cache.user.card.ContainsKey(this.itemId))
				this.prevNum = Cache.user.card[this.itemId].preLuckParam;
			break;
		case AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP:
			{
				// Friendship is keyed by the pair targetId (chara_id_1) and partnerId
				// (chara_id_2). A null result leaves prevNum unchanged.
				UserCharaFriendship data = Cache.user.GetUserCharaFriendshipData(this.targetId, this.partnerId);
				if (data != null)
					this.prevNum = data.preFriendshipPoint;
			}
			break;
		case AppDefine.ITEM_TYPE.CCN_ITEM:
			if (Cache.user.itemCommunication.ContainsKey(this.itemId))
				this.prevNum = Cache.user.itemCommunication[this.itemId].preItemCount;
			break;
		case AppDefine.ITEM_TYPE.GROW_ITEM:
			if (Cache.user.growthItem.ContainsKey(this.itemId))
				this.prevNum = Cache.user.growthItem[this.itemId].preItemCount;
			break;
		case AppDefine.ITEM_TYPE.APART_EXTERIOR:
		case AppDefine.ITEM_TYPE.APART_INTERIOR:
		case AppDefine.ITEM_TYPE.HOME_BACKGROUND:
		case AppDefine.ITEM_TYPE.AVATAR:
		case AppDefine.ITEM_TYPE.CARD:
		case AppDefine.ITEM_TYPE.COSTUME:
			this.prevNum = 0;
			break;
		case AppDefine.ITEM_TYPE.MAGICAL_HAT:
			break;
		default:
			if (Cache.user.consumableItem.ContainsKey(this.itemId))
				this.prevNum = Cache.user.consumableItem[this.itemId].preItemCount;
			break;
		}
		// Count is reset before "num" is applied.
		this.count = 0;
		this.appData.GetData("num", val => this.count = (int) val);
		// For example, prevNum 120 and num 30 give afterNum 150.
		this.afterNum = this.prevNum + this.getCount;
	}

	// アイテムタイプ
	private int _itemType { get { return this.appData.ContainsKey("item_type") ? (int)this.appData["item_type"] : 0; } }
	/// <summary>
	/// Uses item_type when it is positive. When it is 0 or absent, the type comes from the master
	/// record, which is looked up by item_id.
	/// </summary>
	public AppDefine.ITEM_TYPE itemType
	{
		get
		{
			return this._itemType > 0 ? SystemUtility.ConvertEnumVaule<AppDefine.ITEM_TYPE>(this._itemType) : this.item.itemType;
		}
	}

	// get_item数足しこみ
	public void AddGetCount(int _count)
	{
		// Accumulates repeated grants of the same item. afterNum is recomputed from prevNum, so
		// prevNum 5, count 3 and an addition of 2 give count 5 and afterNum 10.
		this.count += _count;
		this.afterNum = this.prevNum + this.getCount;
	}

	/// <summary>
	/// メールID
	/// </summary>
	public int sendMailId
	{
		// Reads mail_id without a presence check, unlike isSendMail below.
		get { return (int)appData["mail_id"]; }
	}

	/// <summary>
	/// メール経由で送られたか判定
	/// </summary>
	public bool isSendMail
	{
		// True only when mail_id is present and positive.
		get { return this.appData.ContainsKey("mail_id") && (int)this.appData["mail_id"] > 0; }
	}

	/// <summary>
	/// 交換かどうか
	/// </summary>
	public bool isExchangeItem
	{
		// The presence of original_item_id alone marks an exchange; originalItemId and
		// originalItemNum return 0 otherwise.
		get { return this.appData.ContainsKey("original_item_id"); }
	}

	/// <summary>
	/// 交換前アイテムID
	/// </summary>
	public int originalItemId
	{
		get { return this.isExchangeItem ? (int)this.appData["original_item_id"] : 0; }
	}

	/// <summary>
	/// 交換前数量
	/// </summary>
	public int originalItemNum
	{
		get { return this.isExchangeItem ? (int)this.appData["original_item_num"] : 0; }
	}

	/// <summary>
	/// 期限切れアイテム判定
	/// </summary>
	public bool isExpiredItem
	{
		// False when is_expired is absent.
		get { return this.appData.ContainsKey("is_expired") ? (bool) this.appData["is_expired"] : false; }
	}

	/// <summary>
	/// ドーピング補正
	/// </summary>
	public int boostNum
	{
		get
		{
			// 0 when boost_bonus_num is absent. LiveResultApiData keeps only bonus entries whose
			// value is positive.
			var val = this.appData.ContainsKey("boost_bonus_num")
				? (int)this.appData["boost_bonus_num"]
				: 0;
			return val;
		}
	}

	/// <summary>
	/// キャラ絵カード化
	/// </summary>
	public int responseParam = -1;

	/// <summary>
	/// Shifts both ends by the same amount, so the gained amount shown stays the same; prevNum 5
	/// and afterNum 8 plus 2 become 7 and 10.
	/// </summary>
	public void AddAlreadyGetItemCount(int addNum)
	{
		this.prevNum += addNum;
		this.afterNum += addNum;
	}

	// update対象のキャラID 友愛とかのパラメータ
	public int targetId
	{
		get
		{
			// Switches on the master record's type, not on the item_type key that itemType
			// prefers.
			switch (this.item.itemType)
			{
			case AppDefine.ITEM_TYPE.CARD_LUCK:
				return (int)this.appData["card_item_id"];
			case AppDefine.ITEM_TYPE.CHARA_CLOSENESS:
			case AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP:
				return (int)this.appData["chara_id_1"];
			default:
				return 0;
			}
		}
	}

	/// <summary>
	/// Only friendship items have a partner, read from chara_id_2; every other kind gives 0.
	/// </summary>
	public int partnerId
	{
		get
		{
			switch (this.item.itemType)
			{
			case AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP:
				return (int)this.appData["chara_id_2"];
			default:
				return 0;
			}
		}
	}

	// アイテムマスタデータ
	private MstItemData _item = null;
	/// <summary>
	/// The master lookup runs on first access and is then cached, keyed by the itemId at that
	/// moment.
	/// </summary>
	public MstItemData item { get { return this._item ?? (this._item = Cache.mst.GetItemData(this.itemId)); } }
	/// <summary>
	/// Gacha lineup fields are cast directly and exist only in gacha responses.
	/// </summary>
	public int lineupId { get { return (int)this.appData["gacha_box_lineup_id"]; } }
	public int lineupNo { get { return (int)this.appData["lineup_no"]; } }
}

// ガチャで出現するチケットショップ状態の情報 apiから
public class JewelShopHistoryApiData
{
	public JewelShopHistoryApiData(AppData data)
	{
		// Resolves the shop master record from shop_id. In the date pattern, "/" is replaced by
		// the current culture's date separator.
		this.shopData = Cache.mst.GetShopJewelData((int)data["shop_id"]);
		this.buyCount = (int)data["buy_count"];
		var dt = (DateTime) data["created_at"];
		this.dateTimeText = dt.ToString("yyyy/MM/dd HH:mm");
	}

	public MstShopJewelData shopData { get; private set; }
	public int buyCount { get; private set; }
	public string dateTimeText { get; private set; }
}

// ライブで付与される合言葉ボーナスーグループ情報 api から
public class LiveBonusGroupApiData
{
	private AppData saveData;
	/// <summary>
	/// Empty state: no groups, zero points, and a new map exposed as appData.
	/// </summary>
	public LiveBonusGroupApiData()
	{
		this.bonusGroupIds = new List<int>();
		this.bonusLuckPoint = 0;
		this.saveData = TreeData.Map;
	}
	/// <summary>
	/// Collects bonus_group as a list of ints and reads bonus_luck_point through GetData, keeping
	/// the source map for appData.
	/// </summary>
	public LiveBonusGroupApiData(AppData appData)
	{
		this.bonusGroupIds = new List<int>();
		if (appData.ContainsKey("bonus_group"))
		{
			foreach (AppData bonusGroup in appData["bonus_group"].getArray)
				this.bonusGroupIds.Add((int)bonusGroup);
		}
		appData.GetData("bonus_luck_point", val => this.bonusLuckPoint = (int) val);
		this.saveData = appData;
	}

	// 対象のボーナスグループのリスト
	public List<int> bonusGroupIds { get; private set; }

	// 加算の合言葉ポイント
	public int bonusLuckPoint { get; private set; }

	public AppData appData { get { return this.saveData; } }
}

public class LiveDropApiData
{
	/// <summary>
	/// box_flg 1 becomes true; any other number becomes false.
	/// </summary>
	public LiveDropApiData(AppData appData)
	{
		this.itemId = (int)appData["item_id"];
		this.itemNum = (int)appData["num"];
		this.dropRate = (int)appData["rate"];
		this.boxFlg = (int)appData["box_flg"] == 1;
	}

	// ドロップアイテムID
	public int itemId { get; private set; }
	// ドロップアイテム数
	public int itemNum { get; private set; }
	/// <summary>
	/// ドロップ補正適用回数
	/// </summary>
	public int dropRate { get; private set; }

	/// <summary>
	/// ボックス演出フラグ
	/// </summary>
	public bool boxFlg { get; private set; }

	// save用にdataを
	public AppData getData
	{
		get
		{
			// Writes the same four keys back, with the flag as 1 or 0, so passing the result to
			// the constructor reproduces the same values.
			AppData ret = TreeData.Map;
			ret["item_id"] = this.itemId;
			ret["num"] = this.itemNum;
			ret["rate"] = this.dropRate;
			ret["box_flg"] = this.boxFlg ? 1 : 0;

			return ret;
		}
	}
}

// リザルト API に保存されるデータ
public class LiveResultApiData
{
	// api のデータ
	public AppData appData;

	// 使用したかドングリの数
	public int consumeRequestItemStoneCnt;
	// パネル数以外の合言葉獲得数
	public int gradeDropCnt;
	public int fullComboDropCnt;
	public int perfectComboDropCnt;
	public int luckDropCnt;
	public int luckUpPoint;
	public int eventId;
	public int playedGrowthStageNo;
	/// <summary>
	/// Percentage multiplier that defaults to 100 and is replaced by boost_percent when the server
	/// sends it.
	/// </summary>
	public int boostPercent = 100;
	/// <summary>
	/// Filled from the missions block: all currently cleared ids and the ids newly cleared in this
	/// play.
	/// </summary>
	public List<int> clearedMissionIds = new List<int>();
	public List<int> newClearedMissionIds = new List<int>();
	public UserEventData userEventData = new UserEventData();  // イベント経由走行データ
	public SugorokuLiveResultApiData sugorokuResult = new SugorokuLiveResultApiData();  // すごろく結果データ

	// 中で使用用のデータ
	public LiveResultApiData(AppData appData, UserParamData beforeUserDat, List<UserCardData> beforeUnitCardList)
	{
		// Set when any played card, as found in Cache.user, has a best-rarity master record. It is
		// passed to the store review check at the end.
		bool isPlayedBestRarityCard = false;

		this.appData = appData;
		string gradeStrData = (string)appData["grade"];
		// An unknown grade string leaves scoreRank at the enum's default value.
		if (AppDefine.SERVER_LIVE_RANK.ContainsKey(gradeStrData))
			this.scoreRank = AppDefine.SERVER_LIVE_RANK[gradeStrData];
		// consume_times defaults to 1 when absent.
		if (appData.ContainsKey("consume_times"))
		{
			this.consumeTimes = (int)appData["consume_times"];
		}
		else
		{
			this.consumeTimes = 1;
		}

		//----------- ユーザーデータ ---------------
		this.beforeUserParam = beforeUserDat;
		// afterUserParam is the cached user state at construction time. The exp difference is only
		// provisional and is replaced by player_exp when that key is present.
		this.afterUserParam = Cache.user.param;
		this.getUserExp = this.afterUserParam.exp - this.beforeUserParam.exp;

		//----------- カードデータ ---------------
		this.beforeCardDict = new Dictionary<int, UserCardData>();
		// Dictionary.Add throws on a repeated card id, so the snapshot list must hold distinct
		// cards.
		foreach (var card in beforeUnitCardList)
			this.beforeCardDict.Add(card.cardId, card);
		this.afterCardList = new List<UserCardData>();
		int expCardCount = 0;
		// Each snapshot card is matched against Cache.user; cards no longer in the cache are left
		// out of afterCardList and out of the exp sum.
		foreach (UserCardData beforeCard in beforeUnitCardList)
		{
			UserCardData afterCard = Cache.user.GetUserCard(beforeCard.cardId);
			if (afterCard != null)
			{
				if (afterCard.mstCard.isBestRarity)
					isPlayedBestRarityCard = true;

				this.afterCardList.Add(afterCard);

				int diffExp = afterCard.exp - beforeCard.exp;
				if (diffExp > 0)
				{
					getCardExp += diffExp;
					expCardCount += 1;
				}
			}
		}
		// Averages only over cards that gained exp. Gains of 30, 0 and 50 give 80 / 2 = 40.
		this.getCardExp = (expCardCount > 0) ? this.getCardExp / expCardCount : 0;

		//----------- キャラ友愛 ---------------
		this.addClosenessPt = 0;
		// Averages closeness over all entries, including entries without num: values 10 and 20
		// plus one entry without num give 30 / 3 = 10.
		if (appData.ContainsKey("get_items") && appData["get_items"].ContainsKey("closeness"))
		{
			var gets = appData["get_items"]["closeness"];
			foreach (AppData get in gets)
			{
				if (get.ContainsKey("num"))
				{
					this.addClosenessPt += (int)get["num"];
				}
			}
			if (gets.Count > 0)
			{
				this.addClosenessPt /= gets.Count.Value;
			}
		}

		// The server's values override both computed averages above.
		if (appData.ContainsKey("player_exp"))
		{
			// ランクによって獲得できるexpの変更可能性対策でサーバからデータを合わせる
			this.getUserExp = (int)appData["player_exp"];
		}
		if (appData.ContainsKey("card_exp_single"))
		{
			// ランクによって獲得できるexpの変更可能性対策でサーバからデータを合わせる
			this.getCardExp = (int)appData["card_exp_single"];
		}
		//----------- クリア理由ドロップカウント ---------------
		this.gradeDropCnt = 0;
		this.fullComboDropCnt = 0;
		this.perfectComboDropCnt = 0;
		this.luckDropCnt = 0;
		// The four counters are zeroed first, so each reason missing from drop_cnt_reason stays 0.
		if (appData.ContainsKey("drop_cnt_reason"))
		{
			appData["drop_cnt_reason"].GetData("grade", val => this.gradeDropCnt = (int)val);
			appData["drop_cnt_reason"].GetData("full_combo", val => this.fullComboDropCnt = (int)val);
			appData["drop_cnt_reason"].GetData("perfect_combo", val => this.perfectComboDropCnt = (int)val);
			appData["drop_cnt_reason"].GetData("luck_point", val => this.luckDropCnt = (int)val);
		}

		//----------- イベントデータ ---------------
		if (appData.ContainsKey("event_user_data"))   // 常設イベント経由走行はこっち
		{
			// Updates the cache from the whole response before reading the event id from it.
			Cache.user.UpdateUserEventData(appData);
			this.userEventData = new UserEventData(appData);
			this.eventId = this.userEventData.eventId;
		}
		// A growth block overwrites any eventId set above. When stage_array is present, the last
		// listed stage_no wins over the top-level one.
		if (appData.ContainsKey("event_growth_data"))
		{
			var eventData = appData["event_growth_data"];
			Cache.user.UpdateUserEventGrowthData(eventData);
			this.eventId = (int)eventData["event_id"];
			this.playedGrowthStageNo = (int)eventData["stage_no"];
			if (eventData.ContainsKey("stage_array"))
			{
				foreach (AppData stage in eventData["stage_array"])
				{
					this.playedGrowthStageNo = (int)stage["stage_no"];
				}
			}
		}
		// virtual_money_num is read without a presence check.
		this.consumeRequestItemStoneCnt = (int)appData["virtual_money_num"];

		//----------- ドロップアイテムリスト ---------------
		this.getItemData = new GetItemListApiData(appData["get_items"]);
		// Stays 1 unless consume_times is present and eventId, set above, names a growth event, so
		// this block must come after the event blocks.
		this.itemBootedRate = 1;
		if (appData.ContainsKey("consume_times"))
		{
			MstEventData eventData = Cache.mst.GetEventData(this.eventId);
			if (eventData != null && eventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
			{
				this.itemBootedRate = (int)appData["consume_times"];
			}
		}

		//----------- ボーナスドロップアイテムリスト ---------------
		this.bonusItemDataList = new List<GetItemData>();

		// Only bonus entries with a positive boostNum are kept.
		if (appData.ContainsKey("drop_item_bonus"))
		{
			foreach (AppData data in appData["drop_item_bonus"])
			{
				var itemData = new GetItemData(data);
				if (itemData.boostNum > 0)
				{
					this.bonusItemDataList.Add(itemData);
				}
			}
		}

		//----------- ランクアップに伴うアイテムリスト ---------------
		if (appData.ContainsKey("reward"))
		{
			var reward = appData["reward"];
			if (reward.ContainsKey("user_rank_up"))
			{
				var data = reward["user_rank_up"];
				this.userRankUpRewards = new List<GetItemListApiData>();
				// Each rank-up entry is built with a reference to the list it is being added to.
				foreach (AppData it in data.getArray)
					this.userRankUpRewards.Add(new GetItemListApiData(it, this.userRankUpRewards));
			}

			if (reward.ContainsKey("dormitory_rank_up"))
			{
				var data = reward["dormitory_rank_up"];
				this.apartmentRankUpRewards = new List<GetItemListApiData>();
				foreach (AppData it in data.getArray)
					this.apartmentRankUpRewards.Add(new GetItemListApiData(it, this.apartmentRankUpRewards));
			}
			//----------- イベントランクアップに伴うアイテムリスト ---------------
			if (reward.ContainsKey("event_growth_mission"))
			{
				this.eventMissionRewardList = new List<GetItemListApiData>();
				var data = reward["event_growth_mission"];
				foreach (AppData it in data.getArray)
				{
					this.eventMissionRewardList.Add(new GetItemListApiData(it));
				}
			}
		}
		//----------- ミッションクリア取得 ---------------
		if (appData.ContainsKey("missions"))
		{
			// The keys newClearMission and cleardMission are matched exactly as spelled here.
			if (appData["missions"].ContainsKey("newClearMission"))
			{
				// New クリアしたミッションを格納
				foreach (AppData it in appData["missions"]["newClearMission"].getArray)
					this.newClearedMissionIds.Add((int)it);
			}
			// ミッションクリアしている状態のミッションIdをすべて格納
			if (appData["missions"].ContainsKey("cleardMission"))
			{
				foreach (AppData it in appData["missions"]["cleardMission"].getArray)
					this.clearedMissionIds.Add((int)it);
			}
		}

		//----------- メインストーリー取得 ---------------
		this.getMainStoryIds = new List<int>();
		if (appData.ContainsKey("get_main_story_ids"))
		{
			foreach (AppData it in appData["get_main_story_ids"].getArray)
			{
				this.getMainStoryIds.Add((int)it);
			}
		}

		//----------- 楽曲開放 ---------------
		this.releasedLiveIds = new List<int>();
		// Every live_id under each live_mission entry's live array is collected, including
		// repeats.
		if (appData.ContainsKey("reward") && appData["reward"].ContainsKey("live_mission"))
		{
			foreach (AppData it in appData["reward"]["live_mission"])
			{
				if (it.ContainsKey("live"))
				{
					foreach (AppData it2 in it["live"])
					{
						this.releasedLiveIds.Add((int)it2["live_id"]);
					}
				}
			}
		}

		//----------- 合言葉ポイントボーナス ---------------
		if (appData.ContainsKey("bonus_luck_point"))
		{
			// The bonus_luck_point value is itself parsed as a map, and only its nested
			// bonus_luck_point is kept.
			var data = new LiveBonusGroupApiData(appData["bonus_luck_point"]);
			this.luckUpPoint = data.bonusLuckPoint;
		}

		//----------- すごろく取得 ---------------
		if (appData.ContainsKey("sugoroku_data"))
		{
			// Sugoroku state goes to the cache, while the per-play result stays on this object.
			Cache.user.UpdateUserSugorokuData(appData["sugoroku_data"]);
		}
		if (appData.ContainsKey("sugoroku_result"))
		{
			this.sugorokuResult.UpdateData(appData["sugoroku_result"]);
		}

		//----------- ドーピングボーナス情報  ---------------
		if (appData.ContainsKey("boost_percent"))
		{
			boostPercent = (int)appData["boost_percent"];
		}

		//----------- SPドラマ解放ミッション取得 ---------------
		this.releasedSpDramaMissionList = new List<SpDramaReleaseMissionData>();
		if (appData.ContainsKey("main_story_release_mission"))
		{
			foreach (AppData it in appData["main_story_release_mission"])
			{
				// サーバーは既に解放済みの物も含めてレスポンスしてきちゃうので、足し込むことでブロックしない
				var data = new SpDramaReleaseMissionData(it);
				this.releasedSpDramaMissionList.Add(data);
			}
		}

		//----------- 親愛度情報 ---------------
		if (appData.ContainsKey("closeness_rewards"))
		{
			// closenessManager stays null when closeness_rewards is absent.
			this.closenessManager = new ClosenessRewardModalManager(appData["closeness_rewards"], true);
		}

		this.itemRewardDataList = new List<GetItemData>();
		// Each item_reward element becomes a GetItemData; the list stays empty when the key is
		// absent.
		if (appData.ContainsKey("item_reward"))
		{
			foreach (AppData it in appData["item_reward"].getArray)
			{
				GetItemData data = new GetItemData(it);
				this.itemRewardDataList.Add(data);
			}
		}

		// ライブでは確認するストアレビュー前のAppUtility.IsVisibleStoreReviewを利用するので、
		// ヘルプ画面が限定した仕様になるようにここで判定する（ライブを先に遊んだ時）
		AppUtility.CheckShowStoreReview(this.beforeUserParam.rank, this.afterUserParam.rank, this.scoreRank, isPlayedBestRarityCard);
	}

	// データ取得
	// ライブ開始前のユーザーデータ
	public UserParamData beforeUserParam { get; private set; }
	// ライブ終了後のユーザーデータ
	public UserParamData afterUserParam { get; private set; }
	// ライブ開始前のカードデータ <cardId, data>
	private Dictionary<int, UserCardData> beforeCardDict { get; set; }
	// ライブ終了後のカードデータリスト
	public List<UserCardData> afterCardList { get; private set; }
	// 経験値
	public int getUserExp { get; private set; }
	/// <summary>
	/// Average exp per card that gained exp, or card_exp_single from the server.
	/// </summary>
	public int getCardExp { get; private set; }
	/// <summary>
	/// Average closeness points per closeness entry.
	/// </summary>
	public int addClosenessPt { get; private set; }
	// 消費回数 AP消費ならスタートブースト時使用回数
	public int consumeTimes { get; private set; }

	// ライブ評価ランク
	public AppDefine.LIVE_RANK scoreRank { get; private set; }

	// 親愛度ボス演出レスポンス
	public ClosenessRewardModalManager closenessManager { get; private set; }

	//----------- ライブリザルト ---------------

	public string scoreRankPrefabPath { get { AppDebug.Log(string.Format("Prefabs/Live/Parts/ResultRank_{0}", this.scoreRank.ToString()), "Develop"); return string.Format("Prefabs/Live/Parts/ResultRank_{0}", this.scoreRank.ToString()); } }

	// ユーザーランクアップ報酬
	public List<GetItemListApiData> userRankUpRewards { get; private set; }

	// 寮ランクアップ報酬
	public List<GetItemListApiData> apartmentRankUpRewards { get; private set; }

	// ドロップアイテムリスト
	public GetItemListApiData getItemData { get; private set; }

	// ブースト中だったらいくつ分
	public int itemBootedRate { get; private set; }

	// ライブドロップ補正情報
	public List<GetItemData> bonusItemDataList { get; private set; }

	// イベントミッション報酬アイテムリスト
	public List<GetItemListApiData> eventMissionRewardList { get; private set; }

	// 手に入ったメインシナリオIDリスト
	public List<int> getMainStoryIds { get; private set; }

	// 楽曲開放したライブIDリスト
	public List<int> releasedLiveIds { get; private set; }

	// SPドラマ解放ミッションリスト
	public List<SpDramaReleaseMissionData> releasedSpDramaMissionList { get; private set; }

	public List<GetItemData> itemRewardDataList { get; private set; }

	// 取得したユーザカード データを取得
	public UserCardData GetBeforeUserCard(int cardId)
	{
		// Returns null for cards that were not in the snapshot passed to the constructor.
		return this.beforeCardDict.ContainsKey(cardId) ? this.beforeCardDict[cardId] : null;
	}
}

// ライブランキング情報 apiから
// お友達、全国、思い出
public class LiveUserRankingApiData
{
	public LiveUserRankingApiData(AppData appData)
	{
		// Entry built from another player's ranking row.
		this.UpdateData(appData);
	}

	// u自分のユーザーランキング情報を生成
	public LiveUserRankingApiData(int score, AppData appData)
	{
		// The player's own row: rank from the response, score from the caller, and rank and name
		// from Cache.user. userId and both title ids keep their defaults.
		this.ranking = (int)appData["rank"];
		this.highScore = score;
		this.userRank = Cache.user.param.rank;
		this.nickName = Cache.user.param.nickName;
		this.avatorData = new UserAvatarData(appData["avartar"]);
		this.isYou = true;
	}
	// ランキングユーザーデータ
	// ユーザーID
	public int userId;
	// ランキング
	public int ranking;
	// ユーザーランク
	public int userRank;
	// ニックネーム
	public string nickName = string.Empty;
	// ハイスコア
	public int highScore;
	// アバターID情報
	public UserAvatarData avatorData = null;
	/// <summary>
	/// 称号情報１
	/// </summary>
	public int degree01Id { get; private set; }
	/// <summary>
	/// 称号情報２
	/// </summary>
	public int degree02Id { get; private set; }
	/// <summary>
	/// 自分
	/// </summary>
	public bool isYou;

	/// <summary>
	/// Title ids are overwritten only when present, so calling this again on an existing object
	/// keeps earlier titles. isYou compares user_id with the cached user id.
	/// </summary>
	public void UpdateData(AppData appData)
	{
		this.userId = (int)appData["user_id"];
		this.ranking = (int)appData["rank"];
		this.highScore = (int)appData["score"];
		this.userRank = (int)appData["user_rank"];
		this.nickName = (string)appData["user_name"];
		if (appData.ContainsKey("title_item_id_1"))
		{
			this.degree01Id = (int)appData["title_item_id_1"];
		}
		if (appData.ContainsKey("title_item_id_2"))
		{
			this.degree02Id = (int)appData["title_item_id_2"];
		}
		this.avatorData = new UserAvatarData(appData["avatar_data"]);
		this.isYou = this.userId == Cache.user.param.userId;
	}
}

// ライブランキング プロフィール情報 apiから
// お友達、全国、思い出
public class LiveUserRankingProfData
{
	public LiveUserRankingProfData(AppData appData)
	{
		this.ranking = (int)appData["rank"];
		this.score = (int)appData["score"];
		// The six position keys are written to indices 0–5, so UNIT_CARD_MAX_COUNT must be at
		// least 6.
		this.unitCardIds = new int[AppDefine.UNIT_CARD_MAX_COUNT];

		this.unitCardIds[0] = (int)appData["position_1_item_id"];
		this.unitCardIds[1] = (int)appData["position_2_item_id"];
		this.unitCardIds[2] = (int)appData["position_3_item_id"];
		this.unitCardIds[3] = (int)appData["position_4_item_id"];
		this.unitCardIds[4] = (int)appData["position_5_item_id"];
		this.unitCardIds[5] = (int)appData["position_6_item_id"];
		if (appData.ContainsKey("comment"))
		{
			this.comment = (string)appData["comment"];
		}
	}

	public int ranking;
	public int score;
	public int[] unitCardIds;
	/// <summary>
	/// Placeholder text that stays unless the response has a comment key.
	/// </summary>
	public string comment = "ユーザーのコメント";
}

// ログインボーナス情報 apiから
public class LoginBonusApiData
{
	public List<Data> getStampList;

	/// <summary>
	/// Every server entry is marked to play its effect.
	/// </summary>
	public LoginBonusApiData(AppData loginData)
	{
		// どんなふうに演出を再生しようかな
		bool playEffect = true;

		getStampList = new List<Data>();
		foreach (AppData it in loginData.getArray)
		{
			var loginBonusId = (int)it["login_bonus_id"];
			var stampNo = (int)it["stamp_no"];
			var data = new Data(loginBonusId, stampNo, playEffect);
			getStampList.Add(data);
		}
		// loginIDに応じて並び替え返す
		getStampList.Sort((x, y) => SortLoginBonus(x, y));
	}

	/// <summary>
	/// Entries built locally use stamp 0 and play no effect.
	/// </summary>
	public LoginBonusApiData(int id)
	{
		this.getStampList = new List<Data>();
		getStampList.Add(new Data(id, 0, false));
	}

	public LoginBonusApiData(List<int> list)
	{
		getStampList = new List<Data>();
		foreach (var data in list)
		{
			getStampList.Add(new Data(data, 0, false));
		}
		getStampList.Sort((x, y) => SortLoginBonus(x, y));
	}

	/// <summary>
	/// Same bonus type sorts by loginBonusTypeNum; different types sort by orderParam, both
	/// ascending by subtraction. Each comparison performs master lookups again, because
	/// loginBonusData is not cached.
	/// </summary>
	private int SortLoginBonus(Data x, Data y)
	{
		if (x.loginBonusData.loginBonusType == y.loginBonusData.loginBonusType)
			return x.loginBonusData.loginBonusTypeNum - y.loginBonusData.loginBonusTypeNum;
		else
			return x.loginBonusData.orderParam - y.loginBonusData.orderParam;
	}

	// データ期待される表示状態
	public class Data
	{
		public int loginBonusId;	// 受け取るアイテムID
		public int getStampNo;	// 受け取り段
		public bool playEffect;	// 演出を再生するか

		public Data(
			int _loginBonusID, int _stampNo, bool _playEffect)
		{
			loginBonusId = _loginBonusID;
			getStampNo = _stampNo;
			playEffect = _playEffect;
		}

		/// <summary>
		/// Looks up the master record on every access.
		/// </summary>
		public MstLoginBonusData loginBonusData { get { return Cache.mst.GetLoginBonus(this.loginBonusId); } }
	}
}

public class NotificationData
{
	public int id;	// お知らせID
	public string resource;	// バナーリソース
	public int category;	// カテゴリ
	public string title;	// タイトル
	public bool topic;	// 話題のタグ
	public DateTime stDateTime;	// 日付
	public string contents;	// Htmlのパス
	public int order;	// 表示順序
	public bool isNew;	// new

	public NotificationData() { }

	public NotificationData(AppData appData)
	{
		// Each field is assigned only through its GetData callback. A nonzero is_notice_display
		// makes isNew true.
		appData.GetData("news_id", val => this.id = (int)val);
		appData.GetData("banner_resource", val => this.resource = (string)val);
		appData.GetData("category", val => this.category = (int)val);
		appData.GetData("title", val => this.title = (string)val);
		appData.GetData("topics_flg", val => this.topic = (bool)val);
		appData.GetData("valid_from", val => this.stDateTime = (DateTime)val);
		appData.GetData("html_resource", val => this.contents = (string)val);
		appData.GetData("order_no", val => this.order = (int)val);
		appData.GetData("is_notice_display", val => this.isNew = ((int)val != 0));

		// A null or empty banner stays as it is; otherwise it gets the news/banner/ path prefix.
		if (!String.IsNullOrEmpty(this.resource))
		{
			this.resource = "news/banner/" + this.resource;
		}
	}

	public AppData getData
	{
		get
		{
			AppData ret = TreeData.Map;
			return ret;
		}
	}
}

// パネルミッション情報
public class PanelMissionApiData
{
	public PanelMissionApiData(AppData appData)
	{
		// Both dictionaries start empty, so isPanelMissionAllReceived is true when the response
		// has no reward block.
		missionDatas = new List<PanelMissionData>();
		reciveItemDatas = new Dictionary<int, GetItemData>();
		completeItemDatas = new Dictionary<int, GetItemData>();

		if (appData.ContainsKey("panel_mission_data"))
		{
			foreach (AppData data in appData["panel_mission_data"].getArray)
				missionDatas.Add(new PanelMissionData(data));
			// Missions are sorted by the master orderNo, and OrderBy keeps ties in response order.
			missionDatas = missionDatas.OrderBy(d => d.missionData.orderNo).ToList();
		}
		if (appData.ContainsKey("reward"))
		{
			var reward = appData["reward"];
			// 報酬受け取りアイテム情報
			if (reward.ContainsKey("panel_mission_clear"))
			{
				foreach (AppData data in reward["panel_mission_clear"].getArray)
				{
					foreach (AppData item in data["item"].getArray)
					{
						// Keyed by mission id, so only the last item of a mission is kept; the
						// same holds for levels below.
						reciveItemDatas[(int)data["panel_mission_id"]] =
							new GetItemData(item);
					}
				}
			}
			// 報酬パネルコンプリート
			if (reward.ContainsKey("panel_mission_level_complete"))
			{
				foreach (AppData data in reward["panel_mission_level_complete"].getArray)
				{
					foreach (AppData item in data["item"].getArray)
					{
						completeItemDatas[(int)data["panel_mission_group_level"]] =
							new GetItemData(item);
					}
				}
			}
		}
		// Each flag and level is optional and keeps its default when absent.
		if (appData.ContainsKey("before_level"))
			this.beforeLevel = (int)appData["before_level"];
		if (appData.ContainsKey("is_received"))
			this.isReceived = (bool)appData["is_received"];
		if (appData.ContainsKey("is_completed"))
			this.isCompleted = (bool)appData["is_completed"];
		if (appData.ContainsKey("current_level"))
		{
			this.currentLevel = (int)appData["current_level"];
			// The group record is taken from master data indexed by the current level.
			this.groupData =
				Cache.mst.panelMissionGroupData[this.currentLevel];
		}
	}

	public int currentLevel { get; private set; }

	public int beforeLevel { get; private set; }

	public bool isCompleted { get; private set; }

	public bool isReceived { get; private set; }

	public List<PanelMissionData> missionDatas { get; private set; }

	public Dictionary<int, GetItemData> reciveItemDatas
	{
		get;
		private set;
	}

	public Dictionary<int, GetItemData> completeItemDatas
	{
		get;
		private set;
	}

	public MstPanelMissionGroupData groupData { get; private set; }

	public bool isPanelMissionAllReceived
	{
		get
		{
			// True when this response carried no panel_mission_clear items.
			return !this.reciveItemDatas.Any();
		}
	}
}

// PanelMissionDatas
public class PanelMissionData
{
	public PanelMissionData(AppData appData)
	{
		this.panelMissionId = (int)appData["panel_mission_id"];
		this.clearCount = (int)appData["clear_count"];
		this.isCleared = (bool)appData["is_cleared"];
		this.isReceived = (bool)appData["is_received"];
		this.missionData = Cache.mst.GetPanelMissionData(this.panelMissionId);
	}

	// パネルミッションID
	public int panelMissionId { get; private set; }
	// 達成回数
	public int clearCount { get; private set; }
	// 全て達成
	public bool isCleared { get; private set; }
	// 報酬受け取り
	public bool isReceived { get; private set; }
	/// <summary>
	/// Cleared but not yet collected.
	/// </summary>
	public bool canRecive { get { return this.isCleared && !this.isReceived; } }

	public MstPanelMissionData missionData { get; private set; }
}

// プレゼント情報 apiから
public class PresentApiData
{
	public PresentApiData(AppData data)
	{
		// Keeps the map; every getter below casts its key on access.
		this.appData = data;
	}

	public AppData appData { get; private set; }
	public int mailId { get { return (int)this.appData["mail_id"]; } }
	public int itemId { get { return (int)this.appData["item_id"]; } }
	public int itemNum { get { return (int)this.appData["num"]; } }
	public int cardItemId { get { return (int)this.appData["card_item_id"]; } }
	public int charaId1 { get { return (int)this.appData["chara_id_1"]; } }
	public int charaId2 { get { return (int)this.appData["chara_id_2"]; } }
	public string message { get { return (string)this.appData["message"]; } }
	public DateTime receiveDate { get { return (DateTime)this.appData["receive_date"]; } }
	public DateTime readDate
	{
		get
		{
			// The all-zero date text is mapped to DateTime.MinValue, which isRecived treats as
			// unread.
			var date = DateTime.MinValue;
			if ((string)this.appData["read_date"] != "0000-00-00 00:00:00")
			{
				date = (DateTime)this.appData["read_date"];
			}
			return date;
		}
	}

	public bool isRecived { get { return this.readDate != DateTime.MinValue; } }

	// アイテムマスタデータ
	private MstItemData _item = null;
	/// <summary>
	/// Master record cached on first access.
	/// </summary>
	public MstItemData item { get { return this._item ?? (this._item = Cache.mst.GetItemData(this.itemId)); } }

	// 受取アイテム
	public GetItemData getItemData { get; private set; }
}

// 宝石ショップデータ取得用class
public class ShopStoneHistoryApiData
{
	/// <summary>
	/// Plain history row; every key is required.
	/// </summary>
	public ShopStoneHistoryApiData(AppData appData)
	{
		this.datetime = (DateTime)appData["datetime"];
		this.reason = (string)appData["reason"];
		this.num = (int)appData["num"];
	}

	public DateTime datetime { get; private set; }
	public string reason { get; private set; }
	public int num { get; private set; }
}

// スタジオ用データ Apiから
// 編成保存用クラス
public class StudioCharaSetApiData
{
	public int charaSetNo;
	public string setName;
	public List<int> charaIdList;

	public StudioCharaSetApiData(AppData appData)
	{
		this.charaSetNo = (int)appData["chara_set_no"];
		this.setName = (string)appData["name"];
		// chara_ids is copied in response order.
		AppData getData = appData["chara_ids"];
		this.charaIdList = new List<int>();
		foreach (AppData t in getData)
		{
			charaIdList.Add((int)t);
		}
	}
	public StudioCharaSetApiData(int no, string name, List<int> _charaIds)
	{
		this.charaSetNo = no;
		this.setName = name;
		// Keeps the caller's list itself, so later changes to that list show here.
		this.charaIdList = _charaIds;
	}
}

// ショップ購入アイテム情報 apiから
public class UseShopItemApiData
{
	public MstShopData shopData;
	public List<int> itemIds = new List<int>();

	public UseShopItemApiData(AppData appData)
	{
		itemIds.Clear();
		// item_id is iterated as an array of ids.
		if (appData.ContainsKey("item_id"))
		{
			foreach (AppData item in appData["item_id"])
			{
				itemIds.Add((int)item);
			}
		}
		// shopData stays null when shop_data is absent.
		if (appData.ContainsKey("shop_data"))
		{
			shopData = new MstShopData(appData["shop_data"]);
		}
	}
}
