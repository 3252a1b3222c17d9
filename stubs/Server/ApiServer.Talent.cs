// Stand-in for the game's server, the talent group: what it keeps of a user's units and cards and
// answers of them.
// Units: talent/top sends the user's units (common.user_data) and the cards not yet seen (new_card_item_ids,
//   until badge/clear/card); unit/edit/positionSingle places a held card in a unit's position (it
//   leaves any other position of that unit; item_id 0 empties the position), unit/edit/positionAll
//   sets all six (neither takes a centre card of the main unit away), unit/edit/breakup empties a
//   unit other than the main, unit/edit/name renames it (an empty name or one over ten characters refused), unit/edit/main makes a unit with both
//   centres set the main unit (user_param main_unit_id); each answers the user's data.
// Cards: each held card keeps its luck (raised by card/luck/up, which spends luck_cost_item_num of
//   its m_card row's luck_cost_item_id a point, up to luck_max, and answers the items left), its
//   costume (card/costume/change: the card's m_card_awakening_costume rows up to its awakening
//   count), its open boards (growth_board_release_count, the first open with the card;
//   growthBoard/Releaseboard opens the next for one of the cost item) and the panels released on
//   each board (growthBoard/Releasepanel: a panel of an open board whose prev_panel_id is released,
//   for its cost items (m_growth_panel_cost -> m_growth_board_release_cost, the user's growth items)
//   or its release_cost_vm_num jewels, 0 too: a release of several panels by jewels sends each, the modal showed their sum; its effects
//   applied, PanelEffects); growthBoard/top answers the card's boards and panels
//   (master_data) and the released panels; card/luck/top the luck item and the number held.
// Home: user/edit/welcome sets the home's welcome cards (user_param welcome_card_item_id_1/_2),
//   user/edit/favorite the profile's favourite card (favorite_card_item_id), user/edit/top answers
//   the new cards; each must be a card the user holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>How many units a new user holds (the first its main unit), besides NewUserCard the cards it holds unplaced, and its growth items and consumable items (item id to count).</summary>
		public int NewUserUnits = 1;
		public readonly List<int> NewUserSpareCards = new List<int>();
		/// <summary>The new user's cards that come awakened once, in their awakened costume (m_card_awakening_costume).</summary>
		public readonly List<int> NewUserAwakenedCards = new List<int>();
		public readonly SortedDictionary<int, int> NewUserGrowthItems = new SortedDictionary<int, int>();
		public readonly SortedDictionary<int, int> NewUserItems = new SortedDictionary<int, int>();

		public partial class User
		{
			/// <summary>The main unit (unit id from 1).</summary>
			public int mainUnit = 1;
			/// <summary>What each held card has become (card id to it; a card not listed is as it came).</summary>
			public readonly Dictionary<int, CardState> cardStates = new Dictionary<int, CardState>();
			/// <summary>The growth items the user holds (item id to count), sent as user_growth_item.</summary>
			public readonly SortedDictionary<int, int> growthItems = new SortedDictionary<int, int>();
			/// <summary>The cards the user has seen in the card list (the others carry the new mark).</summary>
			public readonly HashSet<int> seenCards = new HashSet<int>();
			/// <summary>The home's welcome cards (left, right) and the profile's favourite card; 0 none.</summary>
			public int welcomeLeft, welcomeRight, favoriteCard;

			public CardState Card(int id)
			{
				CardState state;
				if (!cardStates.TryGetValue(id, out state)) cardStates[id] = state = new CardState();
				return state;
			}
		}

		/// <summary>A held card's luck raised above its master start value, its costume (0: the master row's), its awakening count, its colours raised by panels (attr_*_add), its skill levels, its open boards and the panels released on each board.</summary>
		public class CardState
		{
			public int luck;
			public int costume;
			public int awakening;
			public int red, yellow, blue;
			public int centerSkill = 1, passiveSkill = 1;
			public int boards = 1;
			public readonly SortedDictionary<int, SortedSet<int>> panels = new SortedDictionary<int, SortedSet<int>>();
		}

		/// <summary>What a new user holds of the group's settings (called as the user is made).</summary>
		void NewTalentUser(User user)
		{
			while (user.units.Count < NewUserUnits) user.units.Add(string.Empty);
			foreach (int card in NewUserSpareCards) if (!user.cards.Contains(card)) user.cards.Add(card);
			foreach (int card in NewUserAwakenedCards)
			{
				CardState state = user.Card(card);
				state.awakening = 1;
				state.costume = MasterRows("m_card_awakening_costume").Where(r => r["item_id"].GetInt32() == card && r["awakening_count"].GetInt32() == 1).Select(r => r["costume_item_id"].GetInt32()).FirstOrDefault();
			}
			foreach (var item in NewUserGrowthItems) user.growthItems[item.Key] = item.Value;
			foreach (var item in NewUserItems) user.consumableItems[item.Key] = item.Value;
		}

		/// <summary>The group's part of user_data: the main unit, the cards' luck, costume, awakening, colours raised, skill levels and open boards, the growth items, the welcome and favourite cards.</summary>
		[UserData]
		void TalentUserData(Dictionary<string, object> userData, User user)
		{
			var param = (Dictionary<string, object>)userData["user_param"];
			if (user.units.Count > 0) param["main_unit_id"] = user.mainUnit;
			param["welcome_card_item_id_1"] = user.welcomeLeft;
			param["welcome_card_item_id_2"] = user.welcomeRight;
			param["favorite_card_item_id"] = user.favoriteCard;
			foreach (Dictionary<string, object> row in (List<object>)userData["user_card"])
			{
				CardState state = user.Card((int)row["item_id"]);
				row["luck_point"] = (int)row["luck_point"] + state.luck;
				if (state.costume != 0) row["costume_item_id"] = state.costume;
				row["awakening_count"] = state.awakening;
				row["attr_red_add"] = state.red;
				row["attr_yellow_add"] = state.yellow;
				row["attr_blue_add"] = state.blue;
				row["center_skill_level"] = state.centerSkill;
				row["passive_skill_level"] = state.passiveSkill;
				row["growth_board_release_count"] = state.boards;
			}
			userData["user_growth_item"] = user.growthItems.Select(i => (object)new Dictionary<string, object> { { "item_id", i.Key }, { "num", i.Value } }).ToList();
		}

		Dictionary<string, JsonElement> CardRow(int id)
		{
			return MasterRows("m_card").FirstOrDefault(r => r["item_id"].GetInt32() == id);
		}

		[Answers("talent/top")]
		string TalentTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			result["new_card_item_ids"] = user.cards.Where(c => !user.seenCards.Contains(c)).Cast<object>().ToList();
			return Answer(user, result, true);
		}

		[Answers("badge/clear/card")]
		string ClearCardBadge(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			user.seenCards.UnionWith(user.cards);
			return Answer(user, result);
		}

		[Answers("unit/edit/positionSingle", "unit/edit/positionAll", "unit/edit/breakup", "unit/edit/name", "unit/edit/main")]
		string UnitEdit(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int unitId = command == "unit/edit/main" ? Number(action, "main_unit_id") : Number(action, "unit_id");
			// A park unit (above ParkUnitBase): the run game's units (ApiServer.RunGame.cs), its own main unit and names.
			bool park = unitId > ParkUnitBase;
			Dictionary<int, int> placed;
			if (park)
			{
				StartPark(user);
				if (!user.parkUnits.TryGetValue(unitId, out placed)) return Error(STATUS_ERROR, "UNIT_NOT_FOUND", "1");
			}
			else
			{
				if (unitId < 1 || unitId > user.units.Count) return Error(STATUS_ERROR, "UNIT_NOT_FOUND", "1");
				if (!user.unitCards.TryGetValue(unitId, out placed)) user.unitCards[unitId] = placed = new Dictionary<int, int>();
			}
			int mainUnit = park ? user.parkMainUnit : user.mainUnit;
			var wanted = new Dictionary<int, int>(placed);
			switch (command)
			{
			case "unit/edit/positionSingle":
				int card = Number(action, "item_id"), no = Number(action, "position_no");
				if (card != 0) foreach (var p in wanted.Where(p => p.Value == card).ToList()) wanted.Remove(p.Key);
				wanted[no] = card;
				break;
			case "unit/edit/positionAll":
				wanted.Clear();
				if (action.TryGetProperty("position", out JsonElement positions) && positions.ValueKind == JsonValueKind.Array)
					foreach (JsonElement p in positions.EnumerateArray()) wanted[Number(p, "position_no")] = Number(p, "item_id");
				break;
			case "unit/edit/breakup":
				if (unitId == mainUnit) return Error(STATUS_ERROR, "UNIT_MAIN_BREAKUP", "108932");
				wanted.Clear();
				break;
			case "unit/edit/name":
				string name = Text(action, "unit_name");
				if (string.IsNullOrEmpty(name)) return Error(STATUS_ERROR, "UNIT_NAME_EMPTY", "3001");
				if (name.Length > DeckNameMax) return Error(STATUS_ERROR, "STRING_OVER_MAX_LENGTH", "3003");
				if (park) user.parkUnitNames[unitId] = name; else user.units[unitId - 1] = name;
				return Answer(user, result, true);
			case "unit/edit/main":
				if (!placed.ContainsKey(3) || placed[3] == 0 || !placed.ContainsKey(4) || placed[4] == 0) return Error(STATUS_ERROR, "UNIT_CENTER_NOT_SET", "108933");
				if (park)
				{
					user.parkMainUnit = unitId;
					result["main_unit_id"] = unitId;
					return Answer(user, result);
				}
				user.mainUnit = unitId;
				return Answer(user, result, true);
			}
			// Each position 1-6, each card one the user holds and in one position only; the main unit keeps both centres.
			var cards = wanted.Values.Where(c => c != 0).ToList();
			if (wanted.Keys.Any(k => k < 1 || k > 6) || cards.Any(c => !user.cards.Contains(c)) || cards.Distinct().Count() != cards.Count)
				return Error(STATUS_ERROR, "UNIT_POSITION_INVALID", "108931");
			if (unitId == mainUnit && new[] { 3, 4 }.Any(no => placed.ContainsKey(no) && wanted.GetValueOrDefault(no) == 0))
				return Error(STATUS_ERROR, "UNIT_CENTER_NOT_SET", "108937");
			placed.Clear();
			foreach (var p in wanted) if (p.Value != 0) placed[p.Key] = p.Value;
			CountPlay(user, 0, 5);   // panels of UNIT_EDIT
			return Answer(user, result, true);
		}

		[Answers("card/luck/top")]
		string LuckTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// The item that raises the card's luck (its m_card row's luck_cost_item_id) with the number the user holds of it; a card without one is sent none.
			var mst = CardRow(Number(action, "card_item_id"));
			if (mst != null && mst["luck_cost_item_id"].GetInt32() != 0)
			{
				user.consumableItems.TryGetValue(mst["luck_cost_item_id"].GetInt32(), out int held);
				result["luck_cost_item"] = new Dictionary<string, object> { { "item_id", mst["luck_cost_item_id"].GetInt32() }, { "num", held } };
			}
			return Answer(user, result);
		}

		[Answers("card/luck/up")]
		string LuckUp(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int id = Number(action, "card_item_id"), add = Number(action, "add_luck_num");
			var mst = CardRow(id);
			if (mst == null || !user.cards.Contains(id) || mst["luck_cost_item_id"].GetInt32() == 0) return Error(STATUS_ERROR, "CARD_NOT_FOUND", "1");
			int item = mst["luck_cost_item_id"].GetInt32(), cost = add * mst["luck_cost_item_num"].GetInt32();
			user.consumableItems.TryGetValue(item, out int held);
			CardState state = user.Card(id);
			if (add < 1 || mst["luck_value"].GetInt32() + state.luck + add > mst["luck_max"].GetInt32() || held < cost) return Error(STATUS_ERROR, "CARD_LUCK_UP_FAILURE", "1");
			state.luck += add;
			user.consumableItems[item] = held - cost;
			result["luck_cost_item"] = new object[] { new Dictionary<string, object> { { "item_id", item }, { "num", held - cost } } };
			result["get_items"] = new Dictionary<string, object> { { "item", new object[0] } };
			result["card_extra_rarity"] = new object[0];
			return Answer(user, result, true);
		}

		[Answers("card/costume/change")]
		string CostumeChange(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int id = Number(action, "card_item_id"), costume = Number(action, "costume_item_id");
			CardState state = user.Card(id);
			// A costume of the card's awakenings that it has reached.
			bool reached = MasterRows("m_card_awakening_costume").Any(r => r["item_id"].GetInt32() == id && r["costume_item_id"].GetInt32() == costume && r["awakening_count"].GetInt32() <= state.awakening);
			if (!user.cards.Contains(id) || !reached) return Error(STATUS_ERROR, "CARD_COSTUME_INVALID", "1");
			state.costume = costume;
			return Answer(user, result, true);
		}

		[Answers("growthBoard/top")]
		string GrowthBoardTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// The card's boards and their panels (m_growth_board, m_growth_board_panel of the published set, which the client takes from this answer only) and the panels the user has released on each.
			int id = Number(action, "item_id");
			CardState state = user.Card(id);
			var boardIds = new List<object>();
			var released = new List<object>();
			foreach (var board in MasterRows("m_growth_board").Where(b => b["card_id"].GetInt32() == id))
			{
				int boardId = board["growth_board_id"].GetInt32();
				boardIds.Add(boardId);
				state.panels.TryGetValue(boardId, out var panels);
				released.Add(new Dictionary<string, object> { { "growth_board_id", boardId }, { "growth_board_panel_ids", (panels ?? new SortedSet<int>()).Cast<object>().ToList() } });
			}
			result["master_data"] = new[] { MasterTable("m_growth_board", "card_id", new List<object> { id }), MasterTable("m_growth_board_panel", "growth_board_id", boardIds) };
			result["release_panel"] = released;
			return Answer(user, result);
		}

		[Answers("growthBoard/Releasepanel")]
		string ReleasePanel(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int id = Number(action, "item_id"), boardId = Number(action, "growth_board_id"), panelId = Number(action, "growth_board_panel_id");
			bool stone = Number(action, "is_virtual_money") == 1;
			var board = MasterRows("m_growth_board").FirstOrDefault(b => b["growth_board_id"].GetInt32() == boardId && b["card_id"].GetInt32() == id);
			var panel = MasterRows("m_growth_board_panel").FirstOrDefault(p => p["growth_board_id"].GetInt32() == boardId && p["panel_id"].GetInt32() == panelId);
			if (!user.cards.Contains(id) || board == null || panel == null) return Error(STATUS_ERROR, "GROWTH_BOARD_NOT_FOUND", "1");
			CardState state = user.Card(id);
			if (!state.panels.TryGetValue(boardId, out var released)) state.panels[boardId] = released = new SortedSet<int>();
			int prev = panel["prev_panel_id"].GetInt32();
			if (board["release_order_num"].GetInt32() > state.boards || released.Contains(panelId) || (prev > 0 && !released.Contains(prev)))
				return Error(STATUS_ERROR, "GROWTH_BOARD_PANEL_CANNOT_RELEASE", released.Contains(panelId) ? "106101" : "1");
			// The cost: its jewels, else its items (the panel's cost groups' rows of m_growth_board_release_cost).
			if (stone)
			{
				int vm = panel["release_cost_vm_num"].GetInt32();
				if (user.stone < vm) return Error(STATUS_ERROR, "STONE_SHORTAGE", "1");
				user.stone -= vm;
			}
			else
			{
				var costs = new Dictionary<int, int>();
				foreach (var group in MasterRows("m_growth_panel_cost").Where(c => c["cost_group_id"].GetInt32() == panel["release_cost_id"].GetInt32()))
					foreach (var cost in MasterRows("m_growth_board_release_cost").Where(c => c["cost_group_id"].GetInt32() == group["cost_group_id"].GetInt32()))
						costs[cost["item_id"].GetInt32()] = costs.GetValueOrDefault(cost["item_id"].GetInt32()) + cost["num"].GetInt32();
				if (costs.Any(c => user.growthItems.GetValueOrDefault(c.Key) < c.Value)) return Error(STATUS_ERROR, "GROWTH_ITEM_SHORTAGE", "106100");
				foreach (var c in costs) user.growthItems[c.Key] -= c.Value;
			}
			released.Add(panelId);
			PanelEffects(user, id, panel);
			result["reward"] = new Dictionary<string, object> { { "growthboard_panel", new Dictionary<string, object> { { "growth_board_id", boardId }, { "growth_board_panel_id", panelId } } } };
			CompleteBoard(user, id, board, released, (Dictionary<string, object>)result["reward"]);
			return Answer(user, result, true);
		}

		/// <summary>A released panel's effects (the m_growth_board_panel_reward rows of its panel_reward_group_id) on the user: a LOVE / POWER / COOL up raises the card's colour, a skill up its centre or passive skill level, an item is given, a rank up raises the card's character.</summary>
		void PanelEffects(User user, int card, Dictionary<string, JsonElement> panel)
		{
			CardState state = user.Card(card);
			foreach (var effect in MasterRows("m_growth_board_panel_reward").Where(r => r["panel_reward_group_id"].GetInt32() == panel["panel_reward_group_id"].GetInt32()))
			{
				int value = effect["target_value"].GetInt32();
				switch (effect["reward_type"].GetInt32())
				{
				case 201: state.red += value; break;
				case 202: state.yellow += value; break;
				case 203: state.blue += value; break;
				case 211: state.centerSkill += value; break;
				case 212: state.passiveSkill += value; break;
				case 1: Give(user, effect["target_id"].GetInt32(), value); break;
				case 101: RaiseCharaRank(user, card, value); break;
				}
			}
		}

		/// <summary>A board's last panel released: its complete rewards (m_growth_board_complete_reward of its complete_reward_group_id) given, an item (1) held, an awakening (220) raising the card's awakening count and dressing it in the costume (target_id); sent as reward.growthboard_complete.</summary>
		void CompleteBoard(User user, int id, Dictionary<string, JsonElement> board, SortedSet<int> released, Dictionary<string, object> reward)
		{
			int boardId = board["growth_board_id"].GetInt32(), group = board["complete_reward_group_id"].GetInt32();
			if (group == 0 || MasterRows("m_growth_board_panel").Any(p => p["growth_board_id"].GetInt32() == boardId && !released.Contains(p["panel_id"].GetInt32()))) return;
			var items = new List<object>();
			foreach (var row in MasterRows("m_growth_board_complete_reward").Where(r => r["complete_reward_group_id"].GetInt32() == group))
			{
				int type = row["reward_type"].GetInt32(), target = row["target_id"].GetInt32(), num = row["num"].GetInt32();
				if (type == 1)
				{
					Give(user, target, num);
					items.Add(new Dictionary<string, object> { { "item_id", target }, { "num", num } });
				}
				else if (type == 220)
				{
					user.Card(id).awakening += num;
					user.Card(id).costume = target;
				}
			}
			reward["growthboard_complete"] = new Dictionary<string, object> { { "item", items } };
		}

		[Answers("growthBoard/Releaseboard")]
		string ReleaseBoard(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// The card's next board (by release_order_num) opens for one of the cost item (a growth item the user holds).
			int id = Number(action, "item_id"), item = Number(action, "cost_item_id");
			CardState state = user.Card(id);
			var next = MasterRows("m_growth_board").FirstOrDefault(b => b["card_id"].GetInt32() == id && b["release_order_num"].GetInt32() == state.boards + 1);
			if (!user.cards.Contains(id) || next == null || user.growthItems.GetValueOrDefault(item) < 1) return Error(STATUS_ERROR, "GROWTH_BOARD_CANNOT_RELEASE", "1");
			user.growthItems[item]--;
			state.boards++;
			result["growth_board_id"] = next["growth_board_id"].GetInt32();
			return Answer(user, result, true);
		}

		[Answers("user/edit/welcome", "user/edit/favorite")]
		string HomeCards(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			var ids = command == "user/edit/welcome" ? new[] { Number(action, "card_item_id_1"), Number(action, "card_item_id_2") } : new[] { Number(action, "card_item_id") };
			if (ids.Any(c => c != 0 && !user.cards.Contains(c)) || ids.All(c => c == 0)) return Error(STATUS_ERROR, "CARD_NOT_FOUND", "1");
			if (command == "user/edit/favorite") user.favoriteCard = ids[0];
			else { user.welcomeLeft = ids[0]; user.welcomeRight = ids[1]; }
			return Answer(user, result, true);
		}
	}
}
