// Stand-in for the game's server, the live item event's part (event type 1, LiveItemEventBase).
// The event's lives: live/start with the event_id of a live item event in session (m_event
//   start_from..end_from) plays a live of the event (m_event_live) with the event's token item
//   (m_event_macaron token_item_id, the macarons) in place of AP: use_token_item_num times
//   consume_times (the boost) are spent (short: refused, nothing spent), the unit and the user's
//   song are checked as live/start checks them, and with auto_play auto-play tickets are spent as
//   live/start spends them (SpendAutoPlayTickets); it answers the play token and the event's user data
//   (token_item_num). live/result counts the play as the live group's live/result does and gives the
//   event's points of the grade (m_event_live event_point_grade_s (S and above), _a, _b, _c) times
//   the boost to the user's points in the event (eventPoints), answered in event_user_data
//   (event_point, event_point_before, token_item_num). live/salvage is the live group's.
// Normal lives (live/start and live/result without an event_id) while a live item event is in session
//   collect its macarons (NormalLiveMacarons).
// Point rewards: event/receive/point (event_id, reward_ids: one id or a list) receives each
//   m_event_point_reward row of the event whose event_point the user's points reached and that it has
//   not received yet (else refused, nothing given): its m_event_reward_detail rows' items (reward_type
//   1) go to the user; it answers them (reward.event_point[].item) and the ids received (receive_ids).
//   The ids received are kept per event (pointRewards) and sent by event/001/top
//   (recieved_point_reward_ids, spelled so). event/receive/totalPoint (the raid event's total point
//   rewards) is not this event's.
// Ranking (any event's): the users the server holds with points in the event, most points first
//   (users without points are not ranked: rank 0), 20 ranks a page. event/ranking/list (event_id,
//   page from 1) sends that page, event/ranking/around (event_id) the page holding the user's rank
//   (the first when it is not ranked); both with the user's event data and its rank (rank), each
//   row with the user's id, name, rank, points, favourite card (the talent group's favoriteCard), titles
//   and avatar (RankingRow, which the live ranking shares). The event's user data (event/001/top, its
//   lives' live/start and live/result, as the raid's) sends the user's rank as one more than the users
//   with more points (EventRank; 0: no points).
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
			/// <summary>The live item event's live that live/start began (its event and boost); null: none.</summary>
			public (int eventId, int boost)? eventLive;
			/// <summary>The macarons a normal live that live/start began holds (the live item event, how many the live places, the boost); null: none.</summary>
			public (int eventId, int placed, int boost)? macaronLive;
			/// <summary>The point rewards received (event id to m_event_point_reward ids).</summary>
			public readonly Dictionary<int, SortedSet<int>> pointRewards = new Dictionary<int, SortedSet<int>>();
		}

		/// <summary>The live item event (m_event event_type 1) that an action's event_id names, in session now; null: none (a live of no event or another event's).</summary>
		Dictionary<string, JsonElement> LiveItemEventOf(JsonElement action)
		{
			int eventId = Number(action, "event_id");
			if (eventId == 0) return null;
			return MasterRows("m_event").FirstOrDefault(r => r["event_id"].GetInt32() == eventId && r["event_type"].GetInt32() == 1
				&& DateTime.Parse(r["start_from"].GetString()) <= DateTime.Now && DateTime.Now < DateTime.Parse(r["end_from"].GetString()));
		}

		/// <summary>The user's data of a live item event: its points, its rank (EventRank) and the token items it holds.</summary>
		Dictionary<string, object> LiveItemEventUserData(User user, int eventId)
		{
			var data = EventUserData(user, eventId);
			data["rank"] = EventRank(user, eventId);
			var macaron = MasterRows("m_event_macaron").FirstOrDefault(r => r["event_id"].GetInt32() == eventId);
			if (macaron != null) data["token_item_num"] = user.eventItems.GetValueOrDefault(macaron["token_item_id"].GetInt32());
			return data;
		}

		[Answers("live/start", "live/result")]
		string LiveItemEventLive(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			var ev = LiveItemEventOf(action);
			if (ev == null) return null;
			int eventId = ev["event_id"].GetInt32(), liveId = Number(action, "live_id");
			if (command == "live/start")
			{
				StartLive(user);
				var eventLive = MasterRows("m_event_live").FirstOrDefault(r => r["event_id"].GetInt32() == eventId && r["live_id"].GetInt32() == liveId);
				var macaron = MasterRows("m_event_macaron").FirstOrDefault(r => r["event_id"].GetInt32() == eventId);
				if (eventLive == null || macaron == null || !user.lives.Contains(liveId)) return Error(STATUS_ERROR, "LIVE_NOT_PLAYABLE", "108802");
				int unitId = Number(action, "unit_id");
				if (!user.unitCards.TryGetValue(unitId, out var placed) || !placed.ContainsKey(3) || !placed.ContainsKey(4))
					return Error(STATUS_ERROR, "LIVE_UNIT_CENTER_NOT_SET", "108937");
				int boost = Math.Max(Number(action, "consume_times"), 1), tokenId = macaron["token_item_id"].GetInt32();
				int cost = eventLive["use_token_item_num"].GetInt32() * boost;
				if (user.eventItems.GetValueOrDefault(tokenId) < cost) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
				if (!SpendAutoPlayTickets(user, action, boost)) return Error(STATUS_ERROR, "AUTO_PLAY_TICKET_SHORTAGE", "1");
				user.eventItems[tokenId] -= cost;
				user.play = new LivePlay { token = Guid.NewGuid().ToString("N"), liveId = liveId, unitId = unitId, spotId = Number(action, "spot_id") };
				user.eventLive = (eventId, boost);
				result["token"] = user.play.token;
				result["drop_items"] = new object[0];
				result["bonus_group_data"] = new Dictionary<string, object> { { "bonus_group", new object[0] }, { "bonus_luck_point", 0 } };
				result["event_user_data"] = LiveItemEventUserData(user, eventId);
				result["event_item"] = EventItemRows(user);
				return Answer(user, result, true);
			}
			if (user.eventLive?.eventId != eventId) return Error(STATUS_ERROR, "LIVE_INVALID_TOKEN", "108610");
			int times = user.eventLive.Value.boost;
			string answer = LiveResult("event/001/live/result", user, action, result);
			if (!result.TryGetValue("grade", out object grade)) return answer;
			user.eventLive = null;
			var row = MasterRows("m_event_live").First(r => r["event_id"].GetInt32() == eventId && r["live_id"].GetInt32() == liveId);
			string column = (string)grade == "A" || (string)grade == "B" || (string)grade == "C" ? ((string)grade).ToLower() : "s";
			int before = user.eventPoints.GetValueOrDefault(eventId);
			user.eventPoints[eventId] = before + row["event_point_grade_" + column].GetInt32() * times;
			var data = LiveItemEventUserData(user, eventId);
			data["event_point_before"] = before;
			result["event_user_data"] = data;
			result["consume_times"] = times;
			return Answer(user, result, true);
		}

		/// <summary>A normal live (no event's) while a live item event is in session collects the event's macarons: live/start places the live's m_live event_token_item_num of them (event_info); live/result gives those collected (event_token_item_num, up to those placed) times the grade's m_define mul_macaron_by_grade (C, B, A, S, SS, SSS) and the boost (consume_times), answered in event_user_data (token_item_num, token_item_num_before) and event_item.</summary>
		void NormalLiveMacarons(User user, JsonElement action, Dictionary<string, object> result)
		{
			if (Number(action, "event_id") != 0) return;
			var ev = MasterRows("m_event").FirstOrDefault(r => r["event_type"].GetInt32() == 1 && DateTime.Parse(r["start_from"].GetString()) <= DateTime.Now && DateTime.Now < DateTime.Parse(r["end_from"].GetString()));
			var macaron = ev == null ? null : MasterRows("m_event_macaron").FirstOrDefault(r => r["event_id"].GetInt32() == ev["event_id"].GetInt32());
			if (macaron == null) return;
			int eventId = ev["event_id"].GetInt32(), tokenId = macaron["token_item_id"].GetInt32();
			if (!result.TryGetValue("grade", out object grade))
			{
				int placed = MasterRows("m_live").First(r => r["live_id"].GetInt32() == Number(action, "live_id"))["event_token_item_num"].GetInt32();
				user.macaronLive = placed > 0 ? (eventId, placed, Math.Max(Number(action, "consume_times"), 1)) : null;
				if (placed > 0) result["event_info"] = new Dictionary<string, object> { { "event_id", eventId }, { "event_type", 1 }, { "event_token_item_id", tokenId }, { "event_token_item_num", placed } };
				return;
			}
			var live = user.macaronLive;
			user.macaronLive = null;
			int collected = live?.eventId != eventId ? 0 : Math.Min(Number(action, "event_token_item_num"), live.Value.placed);
			if (collected <= 0) return;
			var define = MasterRows("m_define").FirstOrDefault(r => r["name"].GetString() == "mul_macaron_by_grade");
			var multiples = define == null ? new[] { "1" } : define["value"].GetString().Split(',');
			int multiple = int.Parse(multiples[Math.Clamp(Array.IndexOf(new[] { "C", "B", "A", "S", "SS", "SSS" }, (string)grade), 0, multiples.Length - 1)]);
			int before = user.eventItems.GetValueOrDefault(tokenId);
			user.eventItems[tokenId] = before + collected * multiple * live.Value.boost;
			var data = LiveItemEventUserData(user, eventId);
			data["token_item_num_before"] = before;
			result["event_user_data"] = data;
			result["event_item"] = EventItemRows(user);
			result["consume_times"] = live.Value.boost;
		}

		/// <summary>The point rewards of an event the user has received (m_event_point_reward ids).</summary>
		SortedSet<int> PointRewardsOf(User user, int eventId)
		{
			if (!user.pointRewards.TryGetValue(eventId, out var ids)) user.pointRewards[eventId] = ids = new SortedSet<int>();
			return ids;
		}

		[Answers("event/receive/point")]
		string EventReceivePoint(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			var asked = new List<int>();
			if (action.TryGetProperty("reward_ids", out JsonElement ids))
			{
				if (ids.ValueKind == JsonValueKind.Array) foreach (var id in ids.EnumerateArray()) asked.Add(id.GetInt32());
				else if (ids.ValueKind == JsonValueKind.Number) asked.Add(ids.GetInt32());
			}
			var received = PointRewardsOf(user, eventId);
			int points = user.eventPoints.GetValueOrDefault(eventId);
			var rows = asked.Select(id => MasterRows("m_event_point_reward").FirstOrDefault(r => r["event_id"].GetInt32() == eventId && r["point_reward_id"].GetInt32() == id)).ToList();
			if (rows.Count == 0 || rows.Any(r => r == null || r["event_point"].GetInt32() > points || received.Contains(r["point_reward_id"].GetInt32())))
				return Error(STATUS_ERROR, "EVENT_REWARD_NOT_RECEIVABLE", "1");
			var got = new List<object>();
			foreach (var row in rows)
			{
				received.Add(row["point_reward_id"].GetInt32());
				var items = new List<object>();
				foreach (var detail in MasterRows("m_event_reward_detail").Where(d => d["reward_detail_id"].GetInt32() == row["reward_detail_id"].GetInt32() && d["reward_type"].GetInt32() == 1))
				{
					int itemId = detail["target_id"].GetInt32(), num = detail["num"].GetInt32();
					Give(user, itemId, num);
					items.Add(new Dictionary<string, object> { { "item_id", itemId }, { "item_type", ItemType(itemId) }, { "num", num } });
				}
				got.Add(new Dictionary<string, object> { { "point_reward_id", row["point_reward_id"].GetInt32() }, { "item", items } });
			}
			result["reward"] = new Dictionary<string, object> { { "event_point", got } };
			result["receive_ids"] = rows.Select(r => r["point_reward_id"].GetInt32()).ToList();
			return Answer(user, result, true);
		}

		[Answers("event/ranking/list", "event/ranking/around")]
		string EventRankingPage(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			var ranked = users.Values.Where(u => u.eventPoints.GetValueOrDefault(eventId) > 0).OrderByDescending(u => u.eventPoints[eventId]).ToList();
			int myRank = ranked.IndexOf(user) + 1;
			int page = command == "event/ranking/around" ? Math.Max((myRank + 19) / 20, 1) : Math.Max(Number(action, "page"), 1);
			result["ranking_list"] = ranked.Skip((page - 1) * 20).Take(20).Select((u, i) => (object)RankingRow(u, (page - 1) * 20 + i + 1, "event_point", u.eventPoints[eventId])).ToList();
			var data = EventUserData(user, eventId);
			data["rank"] = myRank;
			result["event_user_data"] = data;
			return Answer(user, result);
		}

		/// <summary>The user's rank in an event among the users with points (0: none): one more than the users with more points (the raid's and the live item event's user data).</summary>
		int EventRank(User user, int eventId) => user.eventPoints.GetValueOrDefault(eventId) is int points && points > 0 ? 1 + users.Values.Count(u => u.eventPoints.GetValueOrDefault(eventId) > points) : 0;

		/// <summary>A ranking's row (the event's, the live's): the user's place, its score under the ranking's name, and the user as a ranking shows it (id, name, rank, favourite card, costume, titles shown, worn avatar).</summary>
		static Dictionary<string, object> RankingRow(User u, int rank, string scoreName, int score) => new Dictionary<string, object>
		{
			{ "user_id", int.Parse(u.userId) }, { scoreName, score }, { "rank", rank }, { "user_name", u.name }, { "user_rank", u.rank },
			{ "favorite_card_id", u.favoriteCard }, { "costume_item_id", 0 }, { "title_item_id_1", u.titlesShown[0] }, { "title_item_id_2", u.titlesShown[1] }, { "avatar_data", Worn(u) },
		};
	}
}
