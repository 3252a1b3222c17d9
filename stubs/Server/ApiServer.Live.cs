// Stand-in for the game's server, live group: the song list, a live's start and its result, from
// what the server keeps of each user (its lives with their records, its exp, its cards' exp) and
// the published master data (m_live, m_live_spot, m_user_rank, m_live_mission, m_live_mission_reward).
// A new user can play NewUserLives and holds NewUserUnitCards (card ids by position in its main
// unit, besides NewUserCard in the centre-left) from the start (Host.StartServer sets both).
// live/list/top sends the user's lives: playable (status 1), played (2) once a result came, with
//   their best score and combo, plays and clears, and the S grade and combo missions (m_live
//   s_grade_min_score, combo_s) reached; with a live item event's event_id (its song select), also the user's data in
//   that event and its event items, as the event's top sends them (LiveItemEventUser).
// live/start (live_id, unit_id, spot_id, consume_times) spends the live's AP (m_live consume_ap
//   times consume_times; short: an error, nothing spent) and answers a play token, no drops and no
//   bonus groups, with user_data (the AP left, and ap_update_time: AP comes back a point each 90 s,
//   the client's default interval, up to ap_max; every answer that spends AP sends it so: SpendAp, without
//   which the client counts the AP full). A live the user cannot play, or a unit without both centre
//   seats, is refused. With auto_play it spends auto-play tickets (m_item 901), one a consume_times
//   (short: refused, AUTO_PLAY_TICKET_SHORTAGE, nothing spent).
// live/result (the token, score, combo, perfect ... ) counts the play: the live's grade from its
//   m_live grade borders (SSS, SS, S, A, B; below: C, as the game grades a play), the player's exp
//   (m_live player_exp times the spot's player_exp_percent) to the user, whose rank becomes the highest of m_user_rank whose
//   exp_from it reached, the cards' exp (card_exp times card_exp_percent, raised by the centre skill's exp rate) to each card of the unit,
//   the live's best score and combo, a play and a clear; it answers the grade, the exp given, the
//   live's record (live_data), no items, with user_data (user_param exp and rank, user_card
//   card_exp). A token that is not the one live/start gave is refused; a token is used once.
//   It clears the live's missions (m_live_mission) the live's record reaches (as
//   MstLiveMissionData.CheckCleared: grade, the best score's grade at least the mission's; combo,
//   the best combo; clear_count, the plays), gives each newly cleared mission's rewards (m_live_mission_reward
//   of its group, reward type 1: an item) once, and sends the new and all cleared missions' numbers
//   (missions newClearMission, cleardMission) with the live's missions as master_data, and the story
//   release missions its clear bears on (main_story_release_mission, ApiServer.Drama.cs: LiveStoryMissions).
// live/mission/getAchived (live_id) answers the numbers of the live's missions the user cleared
//   (mission_nos) and the live's missions and their rewards (master_data).
// live/salvage (purchase 1: buy the drops the play left behind, for live/result's virtual_money_num
//   stones; 0: leave them) ends the counted play's result: no drops are left behind (live/result
//   drops none), so it gets nothing and spends nothing; without a counted result it is refused.
// live/ranking/list (live_id, start, end: an inclusive range of places from 1) ranks the users the
//   server holds that played the live by their best score on it (their live records), and sends the
//   places in that range (the event ranking's rows, RankingRow, with the score) and the user's own
//   place (user: rank, 0 when it has not played it, and its worn avatar, avartar as the client reads it).
// live/ranking/showUserData (live_id, user_id) answers a ranked user's place, best score, comment and
//   the unit's cards (position_1..6_item_id, 0 for an empty position) of the play that gave that score;
//   a user that has not played the live is refused (LIVE_RANKING_GET_FAILD).
// A spot's drop box (m_live_spot_reward_box) is full: a live draws nothing from it (live/start drops none).
//   live/spot/getSpot sends its refresh (reflesh_data): the items that refresh a box (m_item of
//   SpotRefreshItemType) and the refresh by jewels (m_shop SpotRefreshShopId: shop_id, virtual_money_num).
//   item/refleshBox/use (item_id, spot_id) spends one of such an item held, shop/refleshBox/purchase
//   (shop_id, spot_id) that price in jewels (too few: refused, STONE_SHORTAGE); either draws the spot's
//   box anew from the data (items: what is taken of each, none) with user_data. A spot without a box is refused.
// Both commands sent by the park's runner game (park_atraction_id) are another group's; a live item
// event's macarons that a live collects are its part (ApiServer.LiveItemEvent.cs, NormalLiveMacarons).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>The lives (m_live ids) a new user can play.</summary>
		public readonly List<int> NewUserLives = new List<int>();
		/// <summary>The cards a new user holds placed in its main unit besides NewUserCard: position no (1-6) to card id.</summary>
		public readonly Dictionary<int, int> NewUserUnitCards = new Dictionary<int, int>();

		/// <summary>The auto-play ticket (自動プレイ用ツキノ), which a start with auto_play spends.</summary>
		const int AutoPlayTicket = 901;

		/// <summary>The seconds a point of AP takes to come back (the client's default interval, as user_param sends none).</summary>
		const int ApRecoverSeconds = 90;

		public partial class User
		{
			/// <summary>Whether the user got what a new user holds of the live group.</summary>
			public bool liveStarted;
			/// <summary>The player's exp (user_param exp).</summary>
			public int exp;
			/// <summary>The cards' exp (card id to exp, sent as user_card card_exp).</summary>
			public readonly Dictionary<int, int> cardExp = new Dictionary<int, int>();
			/// <summary>The records of the lives played (m_live id to it).</summary>
			public readonly Dictionary<int, LiveRecord> liveRecords = new Dictionary<int, LiveRecord>();
			/// <summary>When the AP was last spent (user_param ap_update_time: the AP sent is the AP then, one more each ApRecoverSeconds up to ap_max); null: not spent since made.</summary>
			public DateTime? apUpdated;
			/// <summary>The live whose result live/result counted and live/salvage has not ended yet; 0: none.</summary>
			public int resultLive;
			/// <summary>The live missions cleared (m_live id to its mission numbers).</summary>
			public readonly Dictionary<int, SortedSet<int>> liveMissions = new Dictionary<int, SortedSet<int>>();
			/// <summary>The play that live/start began and live/result has not counted yet (its token, live, unit and spot); null: none.</summary>
			public LivePlay play;
			/// <summary>The answer of the play live/result last counted, with its token: a resend of that token (its answer lost on the way) is answered so again.</summary>
			public (string token, string answer) counted;
		}

		/// <summary>A live's record: its best score and combo, its plays and clears.</summary>
		public class LiveRecord
		{
			public int maxScore;
			public int maxCombo;
			public int playCount;
			public int clearCount;
			/// <summary>The unit's cards by position (1-6) in the play that gave the best score.</summary>
			public Dictionary<int, int> bestUnit = new Dictionary<int, int>();
		}

		public class LivePlay
		{
			public string token;
			public int liveId;
			public int unitId;
			public int spotId;
		}

		/// <summary>Gives a new user its lives and unit cards (NewUserLives, NewUserUnitCards), once, as it is made.</summary>
		bool StartLive(User user)
		{
			if (user.liveStarted) return false;
			user.liveStarted = true;
			foreach (int id in NewUserLives) if (!user.lives.Contains(id)) user.lives.Add(id);
			foreach (var placed in NewUserUnitCards)
			{
				if (!user.cards.Contains(placed.Value)) user.cards.Add(placed.Value);
				if (!user.unitCards.ContainsKey(1)) user.unitCards[1] = new Dictionary<int, int>();
				user.unitCards[1][placed.Key] = placed.Value;
			}
			return true;
		}

		[UserData]
		void LiveUserData(Dictionary<string, object> userData, User user)
		{
			var param = (Dictionary<string, object>)userData["user_param"];
			param["exp"] = user.exp;
			RecoverAp(user);
			param["ap"] = user.ap;
			if (user.apUpdated != null && user.ap < user.apMax) param["ap_update_time"] = user.apUpdated.Value.ToString("yyyy-MM-dd HH:mm:ss");
			foreach (Dictionary<string, object> card in (List<object>)userData["user_card"])
				if (user.cardExp.TryGetValue((int)card["item_id"], out int exp)) card["card_exp"] = exp;
		}

		[Answers("live/list/top")]
		string LiveList(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartLive(user);
			var lives = new List<object>();
			foreach (int id in user.lives) lives.Add(LiveData(user, id));
			result["live"] = lives;
			if (LiveItemEventOf(action) != null) LiveItemEventUser(user, Number(action, "event_id"), result);   // a live item event's song select reads them
			return Answer(user, result);
		}

		[Answers("live/start")]
		string LiveStart(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (action.TryGetProperty("park_atraction_id", out _)) return null;
			if (command == "live/start" && LiveItemEventOf(action) != null) return null;   // a live item event's live: ApiServer.LiveItemEvent.cs
			StartLive(user);
			int liveId = Number(action, "live_id"), unitId = Number(action, "unit_id");
			var live = MasterRows("m_live").FirstOrDefault(row => row["live_id"].GetInt32() == liveId);
			if (live == null || !user.lives.Contains(liveId)) return Error(STATUS_ERROR, "LIVE_NOT_PLAYABLE", "108802");
			if (!user.unitCards.TryGetValue(unitId, out var placed) || !placed.ContainsKey(3) || !placed.ContainsKey(4))
				return Error(STATUS_ERROR, "LIVE_UNIT_CENTER_NOT_SET", "108937");
			int times = Math.Max(Number(action, "consume_times"), 1), cost = live["consume_ap"].GetInt32() * times;
			RecoverAp(user);
			if (user.ap < cost) return Error(STATUS_ERROR, "USER_AP_SHORTAGE", "1");
			if (!SpendAutoPlayTickets(user, action, times)) return Error(STATUS_ERROR, "AUTO_PLAY_TICKET_SHORTAGE", "1");
			if (user.ap >= user.apMax) user.apUpdated = DateTime.Now;
			user.ap -= cost;
			user.play = new LivePlay { token = Guid.NewGuid().ToString("N"), liveId = liveId, unitId = unitId, spotId = Number(action, "spot_id") };
			result["token"] = user.play.token;
			result["drop_items"] = new object[0];
			result["bonus_group_data"] = new Dictionary<string, object> { { "bonus_group", new object[0] }, { "bonus_luck_point", 0 } };
			NormalLiveMacarons(user, action, result);
			return Answer(user, result, true);
		}

		[Answers("live/result")]
		string LiveResult(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (action.TryGetProperty("park_atraction_id", out _)) return null;
			if (command == "live/result" && LiveItemEventOf(action) != null) return null;   // a live item event's live: ApiServer.LiveItemEvent.cs
			if (command == "live/result" && RaidEvent(Number(action, "event_id")) != null) return null;   // a raid event's live: ApiServer.RaidEvent.cs
			LivePlay play = user.play;
			if (play == null || play.token != Text(action, "token") || play.liveId != Number(action, "live_id"))
				return Resent(user, action) ?? Error(STATUS_ERROR, "LIVE_INVALID_TOKEN", "108610");
			user.play = null;
			var live = MasterRows("m_live").First(row => row["live_id"].GetInt32() == play.liveId);
			var spot = MasterRows("m_live_spot").FirstOrDefault(row => row["map_spot_id"].GetInt32() == play.spotId);
			int score = Number(action, "score"), combo = Number(action, "combo");
			int playerExp = live["player_exp"].GetInt32() * (spot != null ? spot["player_exp_percent"].GetInt32() : 100) / 100;
			int cardExp = live["card_exp"].GetInt32() * (spot != null ? spot["card_exp_percent"].GetInt32() : 100) / 100;
			// The unit's centre skill (the centre-left card's, position 3, as the unit select shows it first): an exp rate (effect_type 11) at the card's skill level raises the cards' exp.
			int centre = user.unitCards[play.unitId][3];
			var centreSkill = MasterRows("m_card_skill").FirstOrDefault(r => r["card_skill_id"].GetInt32() == CardRow(centre)["center_skill_id"].GetInt32() && r["skill_level"].GetInt32() == user.Card(centre).centerSkill);
			if (centreSkill != null && centreSkill["effect_type"].GetInt32() == 11) cardExp += cardExp * centreSkill["effect_value_1"].GetInt32() / 100;
			user.exp += playerExp;
			foreach (var rank in MasterRows("m_user_rank"))
				if (rank["exp_from"].GetInt32() <= user.exp) user.rank = Math.Max(user.rank, rank["rank"].GetInt32());
			foreach (int card in user.unitCards[play.unitId].Values)
			{
				user.cardExp.TryGetValue(card, out int exp);
				user.cardExp[card] = exp + cardExp;
			}
			if (!user.liveRecords.TryGetValue(play.liveId, out var record)) user.liveRecords[play.liveId] = record = new LiveRecord();
			if (score >= record.maxScore) record.bestUnit = new Dictionary<int, int>(user.unitCards[play.unitId]);
			record.maxScore = Math.Max(record.maxScore, score);
			record.maxCombo = Math.Max(record.maxCombo, combo);
			record.playCount++;
			record.clearCount++;
			CountPlay(user, 1, 2);   // a live cleared: achievement group 1, panels of LIVE_PLAY_COUNT
			result["grade"] = Grade(live, score);
			result["player_exp"] = playerExp;
			result["card_exp_single"] = cardExp;
			result["virtual_money_num"] = 0;
			result["get_items"] = new Dictionary<string, object> { { "item", new object[0] }, { "closeness", new object[0] }, { "friendship", new object[0] } };
			result["live_data"] = LiveData(user, play.liveId);
			if (!user.liveMissions.ContainsKey(play.liveId)) user.liveMissions[play.liveId] = new SortedSet<int>();
			var cleared = user.liveMissions[play.liveId];
			var newCleared = new List<int>();
			foreach (var mission in MasterRows("m_live_mission").Where(m => m["live_id"].GetInt32() == play.liveId))
			{
				string type = mission["mission_type"].GetString();
				bool reached = type == "grade" ? Grades.IndexOf(Grade(live, record.maxScore)) >= Grades.IndexOf(mission["value"].GetString())
					: type == "combo" ? mission["value"].GetInt32() <= record.maxCombo
					: type == "clear_count" && mission["value"].GetInt32() <= record.playCount;
				if (!reached || !cleared.Add(mission["mission_no"].GetInt32())) continue;
				newCleared.Add(mission["mission_no"].GetInt32());
				foreach (var reward in MasterRows("m_live_mission_reward"))
					if (reward["live_mission_reward_group_id"].GetInt32() == mission["live_mission_reward_group_id"].GetInt32() && reward["reward_type"].GetInt32() == 1)
						Give(user, reward["target_id"].GetInt32(), reward["num"].GetInt32());
			}
			result["missions"] = new Dictionary<string, object> { { "newClearMission", newCleared }, { "cleardMission", cleared.ToList() } };
			result["master_data"] = LiveMissionTables(play.liveId);
			var storyMissions = LiveStoryMissions(user, play.liveId);   // the story release missions this clear bears on (ApiServer.Drama.cs)
			if (user.tutorialStep == Steps[Steps.Length - 1]) result["main_story_release_mission"] = storyMissions;   // not in the tutorial's live: its client has no main stories loaded to name
			user.resultLive = play.liveId;
			NormalLiveMacarons(user, action, result);
			return Counted(user, play.token, Answer(user, result, true));
		}

		/// <summary>A counted play's answer, kept with its token (User.counted).</summary>
		static string Counted(User user, string token, string answer)
		{
			user.counted = (token, answer);
			return answer;
		}

		/// <summary>The answer again to a resend of the token of the play last counted; null: not that token.</summary>
		static string Resent(User user, JsonElement action)
		{
			return user.counted.token == Text(action, "token") ? user.counted.answer : null;
		}

		[Answers("live/salvage")]
		string LiveSalvage(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (user.resultLive == 0) return Error(STATUS_ERROR, "LIVE_INVALID_TOKEN", "108610");
			user.resultLive = 0;
			result["get_items"] = new Dictionary<string, object> { { "item", new object[0] }, { "closeness", new object[0] }, { "friendship", new object[0] } };
			return Answer(user, result);
		}

		[Answers("live/mission/getAchived")]
		string LiveMissions(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int liveId = Number(action, "live_id");
			result["mission_nos"] = user.liveMissions.TryGetValue(liveId, out var cleared) ? cleared.ToList() : new List<int>();
			result["master_data"] = LiveMissionTables(liveId);
			return Answer(user, result);
		}

		/// <summary>A live's missions and their rewards as master_data (m_live_mission, m_live_mission_reward).</summary>
		object[] LiveMissionTables(int liveId)
		{
			var groups = MasterRows("m_live_mission").Where(m => m["live_id"].GetInt32() == liveId).Select(m => (object)m["live_mission_reward_group_id"].GetInt32()).ToList();
			return new object[] { MasterTable("m_live_mission", "live_id", new List<object> { liveId }), MasterTable("m_live_mission_reward", "live_mission_reward_group_id", groups) };
		}

		[Answers("live/ranking/list")]
		string LiveRanking(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int liveId = Number(action, "live_id"), start = Math.Max(Number(action, "start"), 1), end = Number(action, "end");
			var ranked = RankedOn(liveId);
			result["user"] = new Dictionary<string, object> { { "rank", ranked.IndexOf(user) + 1 }, { "avartar", Worn(user) } };
			result["ranking_list"] = ranked.Skip(start - 1).Take(Math.Max(end - start + 1, 0)).Select((u, i) => (object)RankingRow(u, start + i, "score", u.liveRecords[liveId].maxScore)).ToList();
			return Answer(user, result);
		}

		[Answers("live/ranking/showUserData")]
		string LiveRanker(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int liveId = Number(action, "live_id");
			var ranked = RankedOn(liveId);
			User ranker = UserById(Number(action, "user_id"));
			if (ranker == null || !ranked.Contains(ranker)) return Error(STATUS_ERROR, "LIVE_RANKING_GET_FAILD", "108005");
			var record = ranker.liveRecords[liveId];
			result["rank"] = ranked.IndexOf(ranker) + 1;
			result["score"] = record.maxScore;
			for (int position = 1; position <= 6; position++)
			{
				record.bestUnit.TryGetValue(position, out int card);
				result["position_" + position + "_item_id"] = card;
			}
			result["comment"] = ranker.comment;
			return Answer(user, result);
		}

		/// <summary>The users that played the live, by their best score on it.</summary>
		List<User> RankedOn(int liveId) => users.Values.Where(u => u.liveRecords.ContainsKey(liveId)).OrderByDescending(u => u.liveRecords[liveId].maxScore).ToList();

		/// <summary>Whether a start asks for auto play (auto_play true).</summary>
		static bool AutoPlay(JsonElement action) => action.TryGetProperty("auto_play", out JsonElement auto) && auto.ValueKind == JsonValueKind.True;

		/// <summary>With auto_play, spends the auto-play tickets of a start (one a consume_times, times); false: too few held, nothing spent.</summary>
		bool SpendAutoPlayTickets(User user, JsonElement action, int times)
		{
			int tickets = AutoPlay(action) ? times : 0;
			if (Held(user, AutoPlayTicket) < tickets) return false;
			if (tickets > 0) Spend(user, AutoPlayTicket, tickets, "オートプレイ");
			return true;
		}

		/// <summary>The AP come back since it was spent: a point each ApRecoverSeconds up to ap_max (the time of the last point kept).</summary>
		static void RecoverAp(User user)
		{
			if (user.apUpdated == null || user.ap >= user.apMax) return;
			int points = (int)((DateTime.Now - user.apUpdated.Value).TotalSeconds / ApRecoverSeconds);
			if (points <= 0) return;
			user.ap = Math.Min(user.apMax, user.ap + points);
			user.apUpdated = user.apUpdated.Value.AddSeconds(points * ApRecoverSeconds);
		}

		/// <summary>Takes AP the user holds (the caller checked it after RecoverAp): a spending from full starts the recovery, whose time user_data sends (ap_update_time), as live/start does.</summary>
		static void SpendAp(User user, int cost)
		{
			if (user.ap >= user.apMax) user.apUpdated = DateTime.Now;
			user.ap -= cost;
		}

		/// <summary>The grades a play gets, the lowest first.</summary>
		static readonly List<string> Grades = new List<string> { "C", "B", "A", "S", "SS", "SSS" };

		/// <summary>The grade of a score by the live's borders (m_live sss/ss/s/a/b_grade_min_score); below B: C, the lowest grade the game gives a play (as OtoGame grades it).</summary>
		static string Grade(Dictionary<string, JsonElement> live, int score)
		{
			foreach (string grade in new[] { "sss", "ss", "s", "a", "b" })
				if (score >= live[grade + "_grade_min_score"].GetInt32()) return grade.ToUpper();
			return "C";
		}

		/// <summary>The m_shop row of a spot's drop box refresh by jewels (row 1 is the AP's recovery).</summary>
		const int SpotRefreshShopId = 2;
		/// <summary>The m_item type of the items that refresh a spot's drop box: the client's ITEM_TYPE.SPOT_OPEN, a consumable it draws that no other job lists items by.</summary>
		const int SpotRefreshItemType = 301;

		/// <summary>live/spot/getSpot's reflesh_data: the items that refresh a spot's drop box (item_id) and the refresh by jewels (shop_data).</summary>
		Dictionary<string, object> SpotRefreshData()
		{
			var shop = MasterRows("m_shop").First(r => r["shop_id"].GetInt32() == SpotRefreshShopId);
			return new Dictionary<string, object>
			{
				{ "item_id", MasterRows("m_item").Where(i => i["item_type"].GetInt32() == SpotRefreshItemType).Select(i => (object)i["item_id"].GetInt32()).ToList() },
				{ "shop_data", new Dictionary<string, object> { { "shop_id", SpotRefreshShopId }, { "virtual_money_num", shop["virtual_money_num"].GetInt32() } } },
			};
		}

		[Answers("item/refleshBox/use", "shop/refleshBox/purchase")]
		string RefreshSpotBox(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int spot = Number(action, "spot_id");
			if (!MasterRows("m_live_spot_reward_box").Any(r => r["map_spot_id"].GetInt32() == spot)) return Error(STATUS_ERROR, "SPOT_NOT_FOUND", "1");
			if (command == "item/refleshBox/use")
			{
				int item = Number(action, "item_id");
				if (ItemType(item) != SpotRefreshItemType || Held(user, item) < 1) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
				Spend(user, item, 1, "スポットのリフレッシュ");
			}
			else
			{
				if (Number(action, "shop_id") != SpotRefreshShopId) return Error(STATUS_ERROR, "SHOP_ITEM_NOT_FOUND", "1");
				int price = MasterRows("m_shop").First(r => r["shop_id"].GetInt32() == SpotRefreshShopId)["virtual_money_num"].GetInt32();
				if (user.stone < price) return Error(STATUS_ERROR, "STONE_SHORTAGE", "1");
				Spend(user, StoneItemId, price, "スポットのリフレッシュ");
			}
			result["items"] = SpotBox(spot);
			return Answer(user, result, true);
		}

		/// <summary>A live as the user holds it: playable, or played with its record and the missions reached.</summary>
		Dictionary<string, object> LiveData(User user, int liveId)
		{
			var data = new Dictionary<string, object> { { "live_id", liveId }, { "status", 1 } };
			if (!user.liveRecords.TryGetValue(liveId, out var record)) return data;
			var live = MasterRows("m_live").First(row => row["live_id"].GetInt32() == liveId);
			data["status"] = 2;
			data["max_score"] = record.maxScore;
			data["max_combo"] = record.maxCombo;
			data["play_count"] = record.playCount;
			data["clear_count"] = record.clearCount;
			data["mission_s_clear_grade"] = record.maxScore >= live["s_grade_min_score"].GetInt32() ? 1 : 0;
			data["mission_s_clear_combo"] = record.maxCombo >= live["combo_s"].GetInt32() ? 1 : 0;
			return data;
		}
	}
}
