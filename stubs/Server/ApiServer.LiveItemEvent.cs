// Stand-in for the game's server, the live item event's part (event type 1, LiveItemEventBase).
// The event's lives: live/start with the event_id of a live item event in session (m_event
//   start_from..end_from) plays a live of the event (m_event_live) with the event's token item
//   (m_event_macaron token_item_id, the macarons) in place of AP: use_token_item_num times
//   consume_times (the boost) are spent (short: refused, nothing spent), the unit and the user's
//   song are checked as live/start checks them; it answers the play token and the event's user data
//   (token_item_num). live/result counts the play as the live group's live/result does and gives the
//   event's points of the grade (m_event_live event_point_grade_s (S and above), _a, _b, _c) times
//   the boost to the user's points in the event (eventPoints), answered in event_user_data
//   (event_point, event_point_before, token_item_num). live/salvage is the live group's.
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
		}

		/// <summary>The live item event (m_event event_type 1) that an action's event_id names, in session now; null: none (a live of no event or another event's).</summary>
		Dictionary<string, JsonElement> LiveItemEventOf(JsonElement action)
		{
			int eventId = Number(action, "event_id");
			if (eventId == 0) return null;
			return MasterRows("m_event").FirstOrDefault(r => r["event_id"].GetInt32() == eventId && r["event_type"].GetInt32() == 1
				&& DateTime.Parse(r["start_from"].GetString()) <= DateTime.Now && DateTime.Now < DateTime.Parse(r["end_from"].GetString()));
		}

		/// <summary>The user's data of a live item event: its points and the token items it holds.</summary>
		Dictionary<string, object> LiveItemEventUserData(User user, int eventId)
		{
			var data = EventUserData(user, eventId);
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
	}
}
