// Stand-in for the game's server, the park's run game (the land's attraction 1, RUNGAME_* pages):
// what the server keeps of each user for the park (its park units, the park's songs with their
// records, its land tickets (consumable 110001) and land points (consumable 120001)) and the
// published master data (m_live).
// A new user holds NewUserLandTickets tickets, can play NewUserParkLives in the run game and holds
// NewUserParkUnits park units (unit ids UNIT_ID_MELTANIALAND_BASE + 1, 2 ...; the first the park's
// main unit) with NewUserParkUnitCards placed in the first (the cards given to the user when it does
// not hold them); Host.StartServer sets these. The park units are sent with the main units in
// user_data (user_unit); park/top and park/atraction/top send the park's main unit and the day's
// character bonus, today's and yesterday's (park_user_data: daily_specific_id, daily_specific_id_before;
// the m_park_specific row of type 1 in term that day).
// unit/edit/positionSingle, positionAll, breakup, name and main with a park unit's id edit the park
//   units through the talent group's answer (ApiServer.Talent.cs, UnitEdit), with the park's own main
//   unit (main: answered as main_unit_id) and names.
// park/atraction/top (park_atraction_id) sends the park's songs as the run game's lives (playable,
//   or played with their best score, combo, plays and clears), the park's main unit
//   (park_user_data), the user's last fortune (last_fortune_result, empty when none was drawn; the
//   fortune teller's top shows it) and no story released.
// live/start with park_atraction_id (live_id, unit_id) spends a land ticket and answers a play
//   token with user_data (the tickets left); a song the user cannot play in the park, a unit that
//   is not the user's park unit or lacks a centre seat, or no ticket: refused, nothing spent. With
//   auto_play it spends an auto-play ticket too (none: refused, AUTO_PLAY_TICKET_SHORTAGE).
// live/result with park_atraction_id (the token, score, combo, counts; the client sends its guarded
//   counts as text) counts the play: the grade by the live's m_live borders (S, A, B; below: C, as
//   the run game's result knows no D), the score as sent (score_base) and the unit's bonus on it (score_add: the
//   percent of the day's character bonus and the card bonuses in term its cards fall in, with their luck boost;
//   grade and record by the two together), land
//   points to the user (park_point_base: a point for each note caught, great or good; no reward),
//   the song's record (a clear only at the S border or above, where the result shows its clear
//   mark); it answers the grade, the score and points, the song's record (live_data), no exp and
//   no items, with user_data. A token that is not the one live/start gave is refused; a
//   token is used once.
// Without park_atraction_id both commands are the live's (another group's).
// unit/get/index (unit_id; HOME_TOP asks it when a run broken off is resumed) answers the unit asked for as user_data
//   sends it (unit: a main or a park unit), none when the user holds no unit of that id.
// The land tickets' shop: the m_shop_item row of shop type 6 (LAND_TICKET) on sale now, sent with the
//   user's bought count as shop_park_play_ticket by park/top (LAND_TOP keeps it for the ticket modal).
//   shop/buy/parkPlayTicket (shop_item_id, count) buys count times: spends the row's payment (jewels)
//   and gives its m_shop_item_pack items, refused past buy_count_max, without enough to pay, or past
//   the tickets a user may hold (m_define park_play_ticket_distribute_max_num, else 3, as the client
//   counts); it answers shop_park_play_ticket with user_data (the tickets, the jewels).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>The land tickets (consumable item 110001) a new user holds.</summary>
		public int NewUserLandTickets;
		/// <summary>The lives (m_live ids) a new user can play in the park's run game.</summary>
		public readonly List<int> NewUserParkLives = new List<int>();
		/// <summary>How many park units a new user holds (the first the park's main unit).</summary>
		public int NewUserParkUnits = 1;
		/// <summary>The cards in a new user's park unit: position no (1-6) to card id.</summary>
		public readonly Dictionary<int, int> NewUserParkUnitCards = new Dictionary<int, int>();

		const int LandTicket = 110001;
		const int LandPoint = 120001;
		/// <summary>AppDefine.SHOP_TYPE.LAND_TICKET: the land tickets' shop rows of m_shop_item.</summary>
		const int LandTicketShopType = 6;
		/// <summary>AppDefine.UNIT_ID_MELTANIALAND_BASE: park unit ids are this plus 1, 2 ...</summary>
		const int ParkUnitBase = 1000;

		public partial class User
		{
			/// <summary>Whether the user got what a new user holds of the park.</summary>
			public bool parkStarted;
			/// <summary>The lives the user can play in the run game.</summary>
			public readonly List<int> parkLives = new List<int>();
			/// <summary>The park units: unit id (from ParkUnitBase + 1) to position no to card id.</summary>
			public readonly SortedDictionary<int, Dictionary<int, int>> parkUnits = new SortedDictionary<int, Dictionary<int, int>>();
			/// <summary>The park's main unit (a park unit id).</summary>
			public int parkMainUnit;
			/// <summary>The park units' names given (unit id to name).</summary>
			public readonly Dictionary<int, string> parkUnitNames = new Dictionary<int, string>();
			/// <summary>The park's records of the lives played (m_live id to it).</summary>
			public readonly Dictionary<int, ParkRecord> parkRecords = new Dictionary<int, ParkRecord>();
			/// <summary>The run game's play that live/start began and live/result has not counted yet; null: none.</summary>
			public ParkPlay parkPlay;
		}

		/// <summary>A run game song's record: its best score and combo, its plays and clears.</summary>
		public class ParkRecord
		{
			public int maxScore;
			public int maxCombo;
			public int playCount;
			public int clearCount;
		}

		public class ParkPlay
		{
			public string token;
			public int liveId;
			public int unitId;
		}

		/// <summary>Gives a new user its land tickets, park songs and park unit, once, before the server first tells of them.</summary>
		bool StartPark(User user)
		{
			if (user.parkStarted) return false;
			user.parkStarted = true;
			if (NewUserLandTickets > 0) Give(user, LandTicket, NewUserLandTickets);
			user.parkLives.AddRange(NewUserParkLives);
			var unit = new Dictionary<int, int>();
			foreach (var placed in NewUserParkUnitCards)
			{
				if (!user.cards.Contains(placed.Value)) user.cards.Add(placed.Value);
				unit[placed.Key] = placed.Value;
			}
			user.parkUnits[ParkUnitBase + 1] = unit;
			for (int id = ParkUnitBase + 2; id <= ParkUnitBase + NewUserParkUnits; id++) user.parkUnits[id] = new Dictionary<int, int>();
			user.parkMainUnit = ParkUnitBase + 1;
			return true;
		}

		[UserData]
		void ParkUserData(Dictionary<string, object> userData, User user)
		{
			// The first user_data was written before the new user's tickets and cards were given: written again.
			if (StartPark(user))
			{
				userData["user_consumable_item"] = ConsumableItems(user);
				userData["user_card"] = Cards(user);
			}
			var units = (List<object>)userData["user_unit"];
			foreach (var unit in user.parkUnits)
			{
				var positions = new List<object>();
				for (int no = 1; no <= 6; no++) positions.Add(new Dictionary<string, object> { { "position_no", no }, { "item_id", unit.Value.TryGetValue(no, out int card) ? card : 0 } });
				units.Add(new Dictionary<string, object> { { "unit_id", unit.Key }, { "unit_name", user.parkUnitNames.GetValueOrDefault(unit.Key, string.Empty) }, { "position", positions } });
			}
		}

		[Answers("park/atraction/top")]
		string ParkAtractionTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartPark(user);
			result["runner_live"] = new Dictionary<string, object> { { "live_user_data", user.parkLives.Select(id => ParkLiveData(user, id)).ToList() } };
			result["park_user_data"] = ParkUserData(user);
			var last = MasterRows("m_park_fortune").FirstOrDefault(row => row["fortune_id"].GetInt32() == user.lastFortune);
			result["last_fortune_result"] = last != null ? Fortune(last) : new Dictionary<string, object>();
			result["get_main_story_ids"] = new object[0];
			return Answer(user, result);
		}

		[Answers("live/start", "live/result")]
		string ParkLive(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (!action.TryGetProperty("park_atraction_id", out _)) return null;
			StartPark(user);
			int liveId = Number(action, "live_id");
			var live = MasterRows("m_live").FirstOrDefault(row => row["live_id"].GetInt32() == liveId);
			if (command == "live/start")
			{
				if (live == null || !user.parkLives.Contains(liveId)) return Error(STATUS_ERROR, "LIVE_NOT_PLAYABLE", "108802");
				int unitId = Number(action, "unit_id");
				if (!user.parkUnits.TryGetValue(unitId, out var placed) || !placed.ContainsKey(3) || !placed.ContainsKey(4))
					return Error(STATUS_ERROR, "LIVE_UNIT_CENTER_NOT_SET", "108937");
				if (user.consumableItems.GetValueOrDefault(LandTicket) < 1) return Error(STATUS_ERROR, "ITEM_SHORTAGE", "1");
				if (AutoPlay(action) && Held(user, AutoPlayTicket) < 1) return Error(STATUS_ERROR, "AUTO_PLAY_TICKET_SHORTAGE", "1");
				if (AutoPlay(action)) Spend(user, AutoPlayTicket, 1, "オートプレイ");
				user.consumableItems[LandTicket]--;
				user.parkPlay = new ParkPlay { token = Guid.NewGuid().ToString("N"), liveId = liveId, unitId = unitId };
				result["token"] = user.parkPlay.token;
				return Answer(user, result, true);
			}
			ParkPlay play = user.parkPlay;
			if (play == null || play.token != Text(action, "token") || play.liveId != liveId)
				return Resent(user, action) ?? Error(STATUS_ERROR, "LIVE_INVALID_TOKEN", "108610");
			user.parkPlay = null;
			int combo = Count(action, "combo");
			// The client sends the notes' score; the unit's bonus of the day is added to it, rounded up (RungameContext.Score).
			int scoreBase = Count(action, "score"), scoreAdd = (int)Math.Ceiling(scoreBase * ParkBonusPercent(user, play.unitId) / 100m), score = scoreBase + scoreAdd;
			if (!user.parkRecords.TryGetValue(liveId, out var record)) user.parkRecords[liveId] = record = new ParkRecord();
			record.maxScore = Math.Max(record.maxScore, score);
			record.maxCombo = Math.Max(record.maxCombo, combo);
			record.playCount++;
			// A clear is a score at the S border or above (the result's clear mark: RungameResultScoreView).
			if (score >= live["s_grade_min_score"].GetInt32())
			{
				record.clearCount++;
				CountPlay(user, 1, 2);
			}
			int points = Count(action, "perfect") + Count(action, "good");
			Give(user, LandPoint, points);
			string grade = "C";
			foreach (string g in new[] { "b", "a", "s" })
				if (score >= live[g + "_grade_min_score"].GetInt32()) grade = g.ToUpper();
			result["grade"] = grade;
			result["score_result"] = new Dictionary<string, object> { { "score_base", scoreBase }, { "score_add", scoreAdd } };
			result["park_point_result"] = new Dictionary<string, object> { { "park_point_base", points }, { "park_point_reward", 0 } };
			result["player_exp"] = 0;
			result["card_exp_single"] = 0;
			result["virtual_money_num"] = 0;
			result["get_items"] = new Dictionary<string, object> { { "item", new object[0] }, { "closeness", new object[0] }, { "friendship", new object[0] } };
			result["live_data"] = ParkLiveData(user, liveId);
			return Counted(user, play.token, Answer(user, result, true));
		}

		[Answers("unit/get/index")]
		string UnitGetIndex(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			var userData = new Dictionary<string, object> { { "user_param", new Dictionary<string, object>() } };
			Units(userData, user);
			ParkUserData(userData, user);
			int unitId = Number(action, "unit_id");
			result["unit"] = ((List<object>)userData["user_unit"]).Where(row => (int)((Dictionary<string, object>)row)["unit_id"] == unitId).ToList();
			return Answer(user, result);
		}

		/// <summary>What park/top sends of the park: the land tickets' shop and the park's main unit.</summary>
		void ParkTop(User user, Dictionary<string, object> result)
		{
			StartPark(user);
			result["shop_park_play_ticket"] = ParkTicketShop(user);
			result["park_user_data"] = ParkUserData(user);
		}

		Dictionary<string, object> ParkUserData(User user)
		{
			return new Dictionary<string, object> { { "park_main_unit_id", user.parkMainUnit }, { "daily_specific_id", DailyParkBonus(DateTime.Now) }, { "daily_specific_id_before", DailyParkBonus(DateTime.Now.AddDays(-1)) } };
		}

		/// <summary>The day's character bonus: the m_park_specific row of type 1 (characters) whose term holds that day (the first by id); 0 none.</summary>
		int DailyParkBonus(DateTime day)
		{
			return MasterRows("m_park_specific").Where(r => r["type"].GetInt32() == 1 && DateTime.Parse(r["valid_from"].GetString()) <= day && day <= DateTime.Parse(r["valid_to"].GetString()))
				.Select(r => r["park_specific_id"].GetInt32()).DefaultIfEmpty(0).Min();
		}

		/// <summary>The park unit's bonus for the run game (attraction 1), in percent: for each card, the score_percent of the bonuses it falls in
		/// (the day's character bonus for its character, a card bonus in term for it), with the luck boost of its luck (m_park_specific_effect_boost) once it falls in one.</summary>
		int ParkBonusPercent(User user, int unitId)
		{
			int day = DailyParkBonus(DateTime.Now), total = 0;
			int type = MasterRows("m_park_atraction").Where(r => r["park_atraction_id"].GetInt32() == 1).Select(r => r["attraction_type"].GetInt32()).FirstOrDefault();
			foreach (int card in user.parkUnits[unitId].Values)
			{
				var mst = MasterRows("m_card").First(r => r["item_id"].GetInt32() == card);
				var bonuses = MasterRows("m_park_specific").Where(r => r["type"].GetInt32() == 1
					? r["park_specific_id"].GetInt32() == day && MasterRows("m_park_specific_chara_group").Any(g => g["chara_group_id"].GetInt32() == r["target_group_id"].GetInt32() && g["chara_id"].GetInt32() == mst["chara_id"].GetInt32())
					: OnNow(r) && MasterRows("m_park_specific_card_group").Any(g => g["card_group_id"].GetInt32() == r["target_group_id"].GetInt32() && g["card_item_id"].GetInt32() == card && g["card_extra_rarity"].GetInt32() == 0)).ToList();
				if (bonuses.Count == 0) continue;
				total += MasterRows("m_park_specific_effect_group").Where(e => e["park_atraction_id"].GetInt32() == 1 && bonuses.Any(b => b["effect_group_id"].GetInt32() == e["effect_group_id"].GetInt32())).Sum(e => e["score_percent"].GetInt32());
				int luck = mst["luck_value"].GetInt32() + user.Card(card).luck;
				total += MasterRows("m_park_specific_effect_boost").Where(b => b["attraction_type"].GetInt32() == type && b["luck"].GetInt32() <= luck).OrderBy(b => b["luck"].GetInt32()).Select(b => b["add_score_percent"].GetInt32()).LastOrDefault();
			}
			return total;
		}

		/// <summary>The land tickets' shop row on sale now with the user's bought count (shop_park_play_ticket); empty when none is on sale.</summary>
		Dictionary<string, object> ParkTicketShop(User user)
		{
			var row = ShopItems(LandTicketShopType).FirstOrDefault();
			if (row == null) return new Dictionary<string, object>();
			int id = row["shop_item_id"].GetInt32();
			return new Dictionary<string, object> { { "shop_item_id", id }, { "bought_count", user.shopBought.GetValueOrDefault(id) } };
		}

		[Answers("shop/buy/parkPlayTicket")]
		string BuyParkTickets(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartPark(user);
			int id = Number(action, "shop_item_id"), count = Number(action, "count");
			var row = ShopItems(LandTicketShopType).FirstOrDefault(r => r["shop_item_id"].GetInt32() == id);
			if (row == null || count < 1) return Error(STATUS_ERROR, "SHOP_ITEM_NOT_FOUND", "1");
			int max = row["buy_count_max"].GetInt32(), bought = user.shopBought.GetValueOrDefault(id);
			int payItem = row["payment_item_id"].GetInt32(), price = row["payment_item_num"].GetInt32() * count;
			var packs = MasterRows("m_shop_item_pack").Where(p => p["shop_item_pack_id"].GetInt32() == row["shop_item_pack_id"].GetInt32()).ToList();
			int tickets = packs.Where(p => p["item_id"].GetInt32() == LandTicket).Sum(p => p["num"].GetInt32()) * count;
			if (max > 0 && bought + count > max) return Error(STATUS_ERROR, "SHOP_BUY_LIMIT", "1");
			if (Held(user, payItem) < price) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			if (user.consumableItems.GetValueOrDefault(LandTicket) + tickets > ParkTicketMax()) return Error(STATUS_ERROR, "ITEM_OVER", "1");
			Spend(user, payItem, price, "ショップ");
			user.shopBought[id] = bought + count;
			foreach (var pack in packs) Give(user, pack["item_id"].GetInt32(), pack["num"].GetInt32() * count);
			result["shop_park_play_ticket"] = ParkTicketShop(user);
			return Answer(user, result, true);
		}

		/// <summary>The land tickets a user may hold (m_define park_play_ticket_distribute_max_num, else 3, as the client counts).</summary>
		int ParkTicketMax()
		{
			var define = MasterRows("m_define").FirstOrDefault(r => r["name"].GetString() == "park_play_ticket_distribute_max_num");
			return define != null ? int.Parse(define["value"].GetString()) : 3;
		}

		/// <summary>A count the run game sends: a number, or its text (the client's JSON writes its guarded counts, ObscuredInt, as their ToString()).</summary>
		static int Count(JsonElement action, string key)
		{
			return action.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), out int n) ? n : Number(action, key);
		}

		/// <summary>A run game song as the user holds it: playable, or played with its record.</summary>
		static Dictionary<string, object> ParkLiveData(User user, int liveId)
		{
			var data = new Dictionary<string, object> { { "live_id", liveId }, { "status", 1 } };
			if (!user.parkRecords.TryGetValue(liveId, out var record)) return data;
			data["status"] = 2;
			data["max_score"] = record.maxScore;
			data["max_combo"] = record.maxCombo;
			data["play_count"] = record.playCount;
			data["clear_count"] = record.clearCount;
			return data;
		}
	}
}
