// Stand-in for the game's server, the raid event's part (event type 5: LiveRaidEvent).
// A raid event is played by all its users together: each user's event points (the grade's points of
//   an event live, m_event_live event_point_grade_s (S and above), _a, _b, _c) add to the event's
//   total (total_event_point: the sum of the points of every user the server keeps). Its total-point
//   rewards (m_event_total_point_reward) are released for a user once the total reaches the row's
//   total_point and the user's own points its event_point.
// event/005/top sends the user's points and rank in the event (event_user_data), the total, the
//   total-point rewards received (recieved_total_point_reward_ids) and, once each, those released
//   since the user's last top (released_total_point_reward_ids: the top shows them got), and the
//   event's stories (released_story, m_event_story: released once the user's own points reach the
//   row's event_point, read as the drama group's stories are), which EVENT_RAID_DRAMA lists.
// The raid's live is a plain live (live/start with the event's id, as live/start answers it);
//   live/result with a raid event's id counts it as live/result does and gives the grade's points
//   (event_user_data with event_point_before, total_event_point), which EVENT_LIVE_RESULT shows;
//   live/salvage ends it as for any live.
// event/receive/totalPoint (event_id, reward_ids: one id, or a list) receives the released total-point
//   rewards named (each once): their m_event_reward_detail rows given to the user (reward_type 1, an
//   item: Give), sent as reward.event_total_point and receive_ids.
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
			/// <summary>The total-point rewards of the raid events the user has received (m_event_total_point_reward ids).</summary>
			public readonly HashSet<int> totalRewardsReceived = new HashSet<int>();
			/// <summary>The total-point rewards of the raid events whose release the user's top has shown.</summary>
			public readonly HashSet<int> totalRewardsShown = new HashSet<int>();
		}

		/// <summary>The m_event row of a raid event (event_type 5), else null.</summary>
		Dictionary<string, JsonElement> RaidEvent(int eventId)
		{
			return MasterRows("m_event").FirstOrDefault(r => r["event_id"].GetInt32() == eventId && r["event_type"].GetInt32() == 5);
		}

		/// <summary>The event's total: the points of all the users the server keeps.</summary>
		long RaidTotal(int eventId)
		{
			return users.Values.Sum(u => (long)u.eventPoints.GetValueOrDefault(eventId));
		}

		/// <summary>The event's total-point rewards released for the user (the total and the user's own points reached).</summary>
		List<Dictionary<string, JsonElement>> RaidRewardsReleased(User user, int eventId)
		{
			long total = RaidTotal(eventId);
			int points = user.eventPoints.GetValueOrDefault(eventId);
			return MasterRows("m_event_total_point_reward").Where(r => r["event_id"].GetInt32() == eventId && r["total_point"].GetInt64() <= total && r["event_point"].GetInt32() <= points).ToList();
		}

		/// <summary>The user's event data with its rank among the users with points (0: none) and the event's total.</summary>
		void RaidUserData(User user, int eventId, Dictionary<string, object> result)
		{
			var data = EventUserData(user, eventId);
			data["rank"] = EventRank(user, eventId);
			result["event_user_data"] = data;
			result["total_event_point"] = RaidTotal(eventId);
			result["recieved_total_point_reward_ids"] = user.totalRewardsReceived.Where(id => MasterRows("m_event_total_point_reward").Any(r => r["total_point_reward_id"].GetInt32() == id && r["event_id"].GetInt32() == eventId)).ToList();
		}

		[Answers("event/005/top")]
		string RaidEventTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			if (RaidEvent(eventId) == null) return Error(STATUS_ERROR, "EVENT_NOT_FOUND", "1");
			RaidUserData(user, eventId, result);
			var released = RaidRewardsReleased(user, eventId).Select(r => r["total_point_reward_id"].GetInt32()).Where(id => !user.totalRewardsShown.Contains(id)).ToList();
			if (released.Count > 0) result["released_total_point_reward_ids"] = released;
			foreach (int id in released) user.totalRewardsShown.Add(id);
			result["released_story"] = ReleasedStories(user, eventId);
			result["event_item"] = EventItemRows(user);
			return Answer(user, result);
		}

		[Answers("live/result")]
		string RaidLiveResult(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			if (RaidEvent(eventId) == null) return null;
			int before = user.eventPoints.GetValueOrDefault(eventId);
			string answer = LiveResult("raid live/result", user, action, result);   // the live's count (LiveResult leaves a raid's live/result to this answer)
			if (!result.TryGetValue("grade", out object grade)) return answer;
			var eventLive = MasterRows("m_event_live").FirstOrDefault(r => r["event_id"].GetInt32() == eventId && r["live_id"].GetInt32() == Number(action, "live_id"));
			string column = (string)grade == "A" || (string)grade == "B" || (string)grade == "C" ? ((string)grade).ToLower() : "s";
			user.eventPoints[eventId] = before + (eventLive == null ? 0 : eventLive["event_point_grade_" + column].GetInt32());
			RaidUserData(user, eventId, result);
			((Dictionary<string, object>)result["event_user_data"])["event_point_before"] = before;
			return Answer(user, result, true);
		}

		[Answers("event/receive/totalPoint")]
		string RaidTotalRewardReceive(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			if (RaidEvent(eventId) == null) return null;
			var released = RaidRewardsReleased(user, eventId).ToDictionary(r => r["total_point_reward_id"].GetInt32());
			var asked = !action.TryGetProperty("reward_ids", out JsonElement ids) ? new List<int>()
				: ids.ValueKind == JsonValueKind.Array ? ids.EnumerateArray().Select(i => i.GetInt32()).ToList() : new List<int> { ids.GetInt32() };
			if (asked.Count == 0 || asked.Any(id => !released.ContainsKey(id) || user.totalRewardsReceived.Contains(id))) return Error(STATUS_ERROR, "EVENT_REWARD_NOT_RECEIVABLE", "1");
			var rewards = new List<object>();
			foreach (int id in asked)
			{
				user.totalRewardsReceived.Add(id);
				var items = new List<object>();
				foreach (var detail in MasterRows("m_event_reward_detail").Where(d => d["reward_detail_id"].GetInt32() == released[id]["reward_detail_id"].GetInt32() && d["reward_type"].GetInt32() == 1))
				{
					int itemId = detail["target_id"].GetInt32(), num = detail["num"].GetInt32();
					Give(user, itemId, num);
					items.Add(new Dictionary<string, object> { { "item_id", itemId }, { "item_type", ItemType(itemId) }, { "num", num } });
				}
				rewards.Add(new Dictionary<string, object> { { "total_point_reward_id", id }, { "item", items } });
			}
			result["reward"] = new Dictionary<string, object> { { "event_total_point", rewards } };
			result["receive_ids"] = asked;
			RaidUserData(user, eventId, result);
			return Answer(user, result, true);
		}
	}
}
