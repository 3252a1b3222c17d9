// Stand-in for the game's server, the events' part.
// Box event (event type 4): the event's box gasha is the m_gacha_box gasha paid with the event's
//   gasha item (m_event_box gacha_item_id; m_gacha -> m_gacha_roll -> m_gacha_payment_group ->
//   m_gacha_payment). The user's box (box_no from 1, what has been drawn of each lineup_no) is kept
//   per gasha. event/gacha/top sends the rolls, the box and the user's event items;
//   event/gacha/box/roll spends the payment for each draw (bulk_count), draws from what is left in
//   the box (each lot alike), gives the items drawn to the user and sends them (gacha_items);
//   event/gacha/box/reset, allowed once the box's reset lots (m_gacha_box_reset) are all drawn,
//   moves to the next box (the last box again when there is none).
// Sugoroku (event type 2): event/002/dice spends the dice's AP (m_define dice_ap, else 1), throws
//   one die (1-6) and moves the user's piece on the board of the lap (m_event_sugoroku_lap's
//   mass_group, its cells m_event_sugoroku_cell): on or past the last cell the lap ends (the
//   client counts the last cell as the goal; the next lap from the start cell); a treasure cell gives one of the event's sugoroku items
//   (m_event_sugoroku item_id, the medal the exchange is paid with: the board's exchange_point); a
//   cell that is neither holds the event's live (m_event_live, its song: sugoroku_status "live"); the
//   event's stories that the lap reached releases (m_event_story event_point) are sent (get_main_story_ids).
// The sugoroku live: event/002/live/start takes the live of the cell the user stands on (another
//   live, or none: refused) and starts it as live/start does (AP, unit, token); event/002/live/result
//   counts it as live/result does and gives the event's points of the grade (m_event_live
//   event_point_grade_s (S and above), _a, _b, _c) to the user's event points and as medals to the
//   board's exchange_point (sugoroku_result), the dice next; event/002/live/salvage ends the result
//   as live/salvage does.
// The sugoroku exchange: event/002/reward sends the board and the exchanges made (exchange_list:
//   exchange_id, exchange_count); event/002/reward/exchange (exchange_id, num) trades num times an
//   m_event_exchange row of the event in its valid_from..valid_to: point medals each (exchange_point)
//   and its m_event_exchange_cost rows (cost_id: item_id, num) of the user's consumable items, up to
//   max trades unless is_infinity; gives item_id x num each and sends it (get_items). These rules
//   (TradeExchange) are the live item event's exchange's too (ApiServer.LiveItemExchange.cs).
// Live item event (event type 1): event/001/top sends the user's points and rank in the event, whether
//   event/init was called for it, and how many of the event's token item (m_event_macaron
//   token_item_id, the item its lives collect) the user holds, and the point rewards it received (ApiServer.LiveItemEvent.cs).
// Event items (user_data event_item) are the user's items of each event (EventItems): a box gasha's item, a live item
//   event's token, an exchange's material (m_event_exchange_material: the raid's medals).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		public partial class User
		{
			/// <summary>The event items the user holds (item id to count), sent in user_data (event_item).</summary>
			public readonly SortedDictionary<int, int> eventItems = new SortedDictionary<int, int>();
			/// <summary>The exchanges the user has made (m_event_exchange id to the number of trades).</summary>
			public readonly Dictionary<int, int> exchanges = new Dictionary<int, int>();
			/// <summary>The user's box of each box gasha (gasha id to it).</summary>
			public readonly Dictionary<int, Box> boxes = new Dictionary<int, Box>();
		}

		/// <summary>A user's box of a box gasha: its number (from 1) and how many of each lineup_no have been drawn from it.</summary>
		public class Box
		{
			public int boxNo = 1;
			public readonly SortedDictionary<int, int> drawn = new SortedDictionary<int, int>();
		}

		/// <summary>What a new user holds of the events' items (item id to count).</summary>
		public readonly Dictionary<int, int> NewUserEventItems = new Dictionary<int, int>();

		readonly Random draws = new Random();

		[UserData]
		void EventItemsData(Dictionary<string, object> userData, User user)
		{
			userData["event_item"] = EventItemRows(user);
		}

		List<object> EventItemRows(User user)
		{
			var rows = new List<object>();
			foreach (var item in user.eventItems)
			{
				int eventId = 0;
				foreach (var box in MasterRows("m_event_box"))
					if (box["gacha_item_id"].GetInt32() == item.Key) eventId = box["event_id"].GetInt32();
				foreach (var macaron in MasterRows("m_event_macaron"))
					if (macaron["token_item_id"].GetInt32() == item.Key) eventId = macaron["event_id"].GetInt32();
				foreach (var material in MasterRows("m_event_exchange_material"))
					if (material["item_id"].GetInt32() == item.Key) eventId = material["event_id"].GetInt32();
				rows.Add(new Dictionary<string, object> { { "item_id", item.Key }, { "num", item.Value }, { "event_id", eventId } });
			}
			return rows;
		}

		[Answers("event/gacha/top", "event/gacha/box/roll", "event/gacha/box/reset")]
		string EventBoxGacha(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			var itemRow = MasterRows("m_event_box").FirstOrDefault(r => r["event_id"].GetInt32() == eventId);
			if (itemRow == null) return Error(STATUS_ERROR, "EVENT_NOT_FOUND", "1");
			int itemId = itemRow["gacha_item_id"].GetInt32();
			var payment = BoxPayment(itemId);
			if (payment == null) return Error(STATUS_ERROR, "GACHA_NOT_FOUND", "1");
			int gachaId = payment.Value.gachaId;
			if (!user.boxes.TryGetValue(gachaId, out Box box)) user.boxes[gachaId] = box = new Box();
			var lots = BoxLots(gachaId, box.boxNo);
			if (command == "event/gacha/box/roll")
			{
				int count = Math.Max(Number(action, "bulk_count"), 1);
				user.eventItems.TryGetValue(itemId, out int held);
				int left = lots.Sum(l => l.Value.lots - box.drawn.GetValueOrDefault(l.Key));
				if (held < payment.Value.num * count || left < count) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
				user.eventItems[itemId] = held - payment.Value.num * count;
				var got = new List<object>();
				for (int i = 0; i < count; i++)
				{
					int pick = draws.Next(left--);
					foreach (var lot in lots)
					{
						int remain = lot.Value.lots - box.drawn.GetValueOrDefault(lot.Key);
						if (pick >= remain) { pick -= remain; continue; }
						box.drawn[lot.Key] = box.drawn.GetValueOrDefault(lot.Key) + 1;
						Give(user, lot.Value.itemId, lot.Value.num);
						got.Add(new Dictionary<string, object> { { "item_id", lot.Value.itemId }, { "item_type", ItemType(lot.Value.itemId) }, { "num", lot.Value.num }, { "lineup_no", lot.Key } });
						break;
					}
				}
				result["gacha_items"] = got;
				result["event_user_data"] = EventUserData(user, eventId);
			}
			else if (command == "event/gacha/box/reset")
			{
				if (!BoxResettable(gachaId, box, lots)) return Error(STATUS_ERROR, "GACHA_BOX_NOT_RESETTABLE", "1");
				if (MasterRows("m_gacha_box").Any(r => r["gacha_id"].GetInt32() == gachaId && r["box_no"].GetInt32() == box.boxNo + 1)) box.boxNo++;
				box.drawn.Clear();
				lots = BoxLots(gachaId, box.boxNo);
			}
			var info = new Dictionary<string, object>
			{
				{ "gacha_id", gachaId },
				{ "gacha_roll_info", new object[] { new Dictionary<string, object> { { "roll_count", 1 }, { "payment_id", payment.Value.paymentId } } } },
				{ "box_info", BoxInfo(gachaId, box, lots) },
			};
			result["payment_item_ids"] = new[] { itemId };
			result["event_item"] = EventItemRows(user);
			if (command == "event/gacha/top") result["gacha_info_array"] = new object[] { info };
			else result["gacha_info"] = info;
			return Answer(user, result, true);
		}

		[Answers("event/001/top")]
		string LiveItemEventTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			var macaron = MasterRows("m_event_macaron").FirstOrDefault(r => r["event_id"].GetInt32() == eventId);
			if (macaron == null) return Error(STATUS_ERROR, "EVENT_NOT_FOUND", "1");
			LiveItemEventUser(user, eventId, result);
			result["recieved_point_reward_ids"] = PointRewardsOf(user, eventId).ToList();
			return Answer(user, result);
		}

		/// <summary>The user's data in a live item event and its event items, as the event's top sends them (its song select's live/list/top too).</summary>
		void LiveItemEventUser(User user, int eventId, Dictionary<string, object> result)
		{
			result["event_user_data"] = LiveItemEventUserData(user, eventId);
			result["event_item"] = EventItemRows(user);
		}

		[Answers("event/002/dice")]
		string SugorokuDice(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			var define = MasterRows("m_define").FirstOrDefault(r => r["name"].GetString() == "dice_ap");
			int cost = define == null ? 1 : int.Parse(define["value"].GetString());
			RecoverAp(user);
			if (user.ap < cost) return Error(STATUS_ERROR, "AP_NOT_ENOUGH", "1");
			var board = (Dictionary<string, object>)SugorokuData(user, eventId);
			Sugoroku place = user.sugoroku[eventId];
			var lap = MasterRows("m_event_sugoroku_lap").FirstOrDefault(r => r["event_id"].GetInt32() == eventId && r["lap"].GetInt32() == place.lap)
				?? MasterRows("m_event_sugoroku_lap").LastOrDefault(r => r["event_id"].GetInt32() == eventId);
			if (lap == null) return Error(STATUS_ERROR, "EVENT_NOT_FOUND", "1");
			var cells = MasterRows("m_event_sugoroku_cell").Where(r => r["event_id"].GetInt32() == eventId && r["group"].GetInt32() == lap["mass_group"].GetInt32()).ToDictionary(r => r["no"].GetInt32());
			SpendAp(user, cost);
			var stories = MasterRows("m_event_story").Where(r => r["event_id"].GetInt32() == eventId).Select(r => r["main_story_id"].GetInt32()).ToList();
			var released = stories.Where(id => StoryReleased(user, id)).ToList();
			int roll = draws.Next(1, 7);
			place.cell += roll;
			place.status = null;
			place.musicId = place.liveId = 0;
			var got = new List<object>();
			if (place.cell >= cells.Count)
			{
				place.lap++;
				place.cell = 0;
			}
			else if (cells[place.cell]["is_treasure"].GetBoolean())
			{
				var sugoroku = MasterRows("m_event_sugoroku").First(r => r["event_id"].GetInt32() == eventId);
				place.point++;
				got.Add(new Dictionary<string, object> { { "item_id", sugoroku["item_id"].GetInt32() }, { "item_type", ItemType(sugoroku["item_id"].GetInt32()) }, { "num", 1 } });
			}
			else
			{
				var live = MasterRows("m_event_live").FirstOrDefault(r => r["event_id"].GetInt32() == eventId);
				var liveRow = live == null ? null : MasterRows("m_live").FirstOrDefault(r => r["live_id"].GetInt32() == live["live_id"].GetInt32());
				if (liveRow != null)
				{
					place.status = "live";
					place.liveId = liveRow["live_id"].GetInt32();
					place.musicId = liveRow["music_id"].GetInt32();
				}
			}
			result["dice_array"] = new[] { roll };
			result["sugoroku_data"] = SugorokuData(user, eventId);
			result["event_item"] = EventItemRows(user);
			result["get_items"] = new Dictionary<string, object> { { "item", got } };
			result["get_main_story_ids"] = stories.Where(id => !released.Contains(id) && StoryReleased(user, id)).ToList();
			return Answer(user, result, true);
		}

		[Answers("event/002/live/start", "event/002/live/result", "event/002/live/salvage")]
		string SugorokuLive(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			if (command == "event/002/live/salvage") return LiveSalvage(command, user, action, result);
			if (!user.sugoroku.TryGetValue(eventId, out Sugoroku place)) return Error(STATUS_ERROR, "EVENT_NOT_FOUND", "1");
			if (command == "event/002/live/start")
			{
				if (place.status != "live" || place.liveId != Number(action, "live_id")) return Error(STATUS_ERROR, "LIVE_NOT_PLAYABLE", "108802");
				return LiveStart(command, user, action, result);
			}
			string answer = LiveResult(command, user, action, result);
			if (!result.TryGetValue("grade", out object grade)) return answer;
			var eventLive = MasterRows("m_event_live").First(r => r["event_id"].GetInt32() == eventId && r["live_id"].GetInt32() == place.liveId);
			string column = (string)grade == "A" || (string)grade == "B" || (string)grade == "C" ? ((string)grade).ToLower() : "s";
			int points = eventLive["event_point_grade_" + column].GetInt32();
			int before = user.eventPoints.GetValueOrDefault(eventId);
			user.eventPoints[eventId] = before + points;
			place.point += points;
			place.status = null;
			place.musicId = place.liveId = 0;
			var data = EventUserData(user, eventId);
			data["event_point_before"] = before;
			result["event_user_data"] = data;
			result["sugoroku_data"] = SugorokuData(user, eventId);
			result["sugoroku_result"] = new Dictionary<string, object> { { "mission_clear", false }, { "clear_point", points }, { "clear_bonus", 0 }, { "mission_point", 0 }, { "mission_bonus", 0 }, { "result_point", points }, { "result_bonus", 0 }, { "total_point", user.eventPoints[eventId] } };
			return Answer(user, result, true);
		}

		[Answers("event/002/reward", "event/002/reward/exchange")]
		string SugorokuExchange(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			var got = new List<object>();
			if (command == "event/002/reward/exchange")
			{
				var place = user.sugoroku.GetValueOrDefault(eventId);
				if (place == null) return Error(STATUS_ERROR, "EXCHANGE_NOT_FOUND", "1");
				string refused = TradeExchange(user, eventId, action, place.point, user.consumableItems, paid => place.point -= paid, got);
				if (refused != null) return refused;
				result["get_items"] = new Dictionary<string, object> { { "item", got } };
			}
			result["event_user_data"] = EventUserData(user, eventId);
			result["sugoroku_data"] = SugorokuData(user, eventId);
			result["exchange_list"] = user.exchanges.Select(e => (object)new Dictionary<string, object> { { "exchange_id", e.Key }, { "exchange_count", e.Value } }).ToList();
			result["event_item"] = EventItemRows(user);
			return Answer(user, result, true);
		}

		/// <summary>An exchange of the event (m_event_exchange row exchange_id of the action, in its valid_from..valid_to) traded num times: point each paid from the points given (pay takes them) and its m_event_exchange_cost rows (cost_id: item_id, num each) from the items held, up to max trades unless is_infinity (user.exchanges keeps them); gives item_id x num each and adds it to got. An error answer when refused (nothing taken), else null.</summary>
		string TradeExchange(User user, int eventId, JsonElement action, int points, SortedDictionary<int, int> held, Action<int> pay, List<object> got)
		{
			int id = Number(action, "exchange_id"), num = Number(action, "num");
			var row = MasterRows("m_event_exchange").FirstOrDefault(r => r["exchange_id"].GetInt32() == id && r["event_id"].GetInt32() == eventId);
			if (row == null || num < 1 || DateTime.Now < DateTime.Parse(row["valid_from"].GetString()) || DateTime.Now > DateTime.Parse(row["valid_to"].GetString()))
				return Error(STATUS_ERROR, "EXCHANGE_NOT_FOUND", "1");
			int made = user.exchanges.GetValueOrDefault(id);
			if (!row["is_infinity"].GetBoolean() && made + num > row["max"].GetInt32()) return Error(STATUS_ERROR, "EXCHANGE_COUNT_OVER", "1");
			var costs = MasterRows("m_event_exchange_cost").Where(r => r["cost_id"].GetInt32() == row["cost_id"].GetInt32()).ToList();
			if (points < row["point"].GetInt32() * num || costs.Any(c => held.GetValueOrDefault(c["item_id"].GetInt32()) < c["num"].GetInt32() * num))
				return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			pay(row["point"].GetInt32() * num);
			foreach (var c in costs) held[c["item_id"].GetInt32()] -= c["num"].GetInt32() * num;
			user.exchanges[id] = made + num;
			int itemId = row["item_id"].GetInt32();
			Give(user, itemId, row["num"].GetInt32() * num);
			got.Add(new Dictionary<string, object> { { "item_id", itemId }, { "item_type", ItemType(itemId) }, { "num", row["num"].GetInt32() * num } });
			return null;
		}

		/// <summary>The box gasha paid with the item, and its payment (id, number of items a draw).</summary>
		(int gachaId, int paymentId, int num)? BoxPayment(int itemId)
		{
			foreach (int gachaId in MasterRows("m_gacha_box").Select(r => r["gacha_id"].GetInt32()).Distinct())
			{
				var gacha = MasterRows("m_gacha").FirstOrDefault(r => r["gacha_id"].GetInt32() == gachaId);
				if (gacha == null) continue;
				foreach (var roll in MasterRows("m_gacha_roll").Where(r => r["gacha_roll_id"].GetInt32() == gacha["gacha_roll_id"].GetInt32()))
				foreach (var group in MasterRows("m_gacha_payment_group").Where(r => r["payment_group_id"].GetInt32() == roll["payment_group_id"].GetInt32()))
				foreach (var pay in MasterRows("m_gacha_payment").Where(r => r["payment_id"].GetInt32() == group["payment_id"].GetInt32() && r["item_id"].GetInt32() == itemId))
					return (gachaId, pay["payment_id"].GetInt32(), pay["num"].GetInt32());
			}
			return null;
		}

		/// <summary>The lots of a gasha's box: lineup_no to its item, number and count in the box.</summary>
		SortedDictionary<int, (int itemId, int num, int lots)> BoxLots(int gachaId, int boxNo)
		{
			var lots = new SortedDictionary<int, (int itemId, int num, int lots)>();
			var boxRow = MasterRows("m_gacha_box").FirstOrDefault(r => r["gacha_id"].GetInt32() == gachaId && r["box_no"].GetInt32() == boxNo);
			if (boxRow == null) return lots;
			foreach (var row in MasterRows("m_gacha_box_lineup").Where(r => r["lineup_id"].GetInt32() == boxRow["lineup_id"].GetInt32()))
				lots[row["lineup_no"].GetInt32()] = (row["item_id"].GetInt32(), row["num"].GetInt32(), row["lot_count"].GetInt32());
			return lots;
		}

		/// <summary>A box may be reset once its reset lots (m_gacha_box_reset of the box's reset_id) are all drawn.</summary>
		bool BoxResettable(int gachaId, Box box, SortedDictionary<int, (int itemId, int num, int lots)> lots)
		{
			var boxRow = MasterRows("m_gacha_box").FirstOrDefault(r => r["gacha_id"].GetInt32() == gachaId && r["box_no"].GetInt32() == box.boxNo);
			if (boxRow == null) return false;
			var reset = MasterRows("m_gacha_box_reset").Where(r => r["reset_id"].GetInt32() == boxRow["reset_id"].GetInt32()).Select(r => r["lineup_no"].GetInt32()).ToList();
			return reset.Count > 0 && reset.All(no => lots.ContainsKey(no) && box.drawn.GetValueOrDefault(no) >= lots[no].lots);
		}

		Dictionary<string, object> BoxInfo(int gachaId, Box box, SortedDictionary<int, (int itemId, int num, int lots)> lots)
		{
			int drawn = box.drawn.Values.Sum();
			return new Dictionary<string, object>
			{
				{ "gacha_id", gachaId }, { "box_no", box.boxNo }, { "draw_count", drawn }, { "remain_count", lots.Values.Sum(l => l.lots) - drawn },
				{ "is_enable_reset", BoxResettable(gachaId, box, lots) },
				{ "drawn_array", box.drawn.Select(d => (object)new Dictionary<string, object> { { "lineup_no", d.Key }, { "draw_count", d.Value } }).ToList() },
			};
		}

	}
}
