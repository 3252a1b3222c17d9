// Stand-in for the game's server, the growth event's part (event type 3: an m_event_growth row, its
// stages m_event_growth_stage, its missions m_event_growth_mission, three a stage, and their
// rewards m_event_growth_mission_reward).
// event/003/top sends the user's progress in the event (event_growth_data: the stage reached, each
//   stage's missions with their values and whether cleared) and the event items. The first top of
//   an event gives the user its stage reward: the event's card (m_event_growth card_item_id) and what
//   the card releases (its m_card background_item_id, a home background), sent under
//   reward.event_growth_stage, and the user starts on stage 1.
// event/003/live/start (stage_no) plays a live on a stage the user has reached, as live/start does
//   (AP, unit, token); another stage is refused.
// event/003/live/result counts the play as live/result does, then the stage's missions: record_type
//   20011 a play of the stage's lives, 20061 a clear (every counted play, as live/result counts
//   one), 20112 the best score; a mission whose value reaches its target is cleared and gives its
//   reward rows (target_id x num: the event's gasha item to the event items, a growth item to the
//   growth items, else as any item), sent under reward.event_growth_mission. When all the missions of
//   the stage reached are cleared, the next stage (if any) is reached. It answers event_growth_data
//   with the stage played last in stage_array, the values before the play beside the new ones.
// event/003/live/salvage ends the result as live/salvage does.
// The event's stage stories (m_event_story, event_point: the stage, played from the top's 0話-3話 by
//   story/start/index and story/end/index): stage 0's released at once, another's once all the
//   stage's missions are cleared, as the top unlocks its button.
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
			/// <summary>The user's progress in each growth event (event id to it).</summary>
			public readonly Dictionary<int, Growth> growth = new Dictionary<int, Growth>();
		}

		/// <summary>A user's progress in a growth event: the stage reached, each mission's value and whether cleared, the stage of the live being played.</summary>
		public class Growth
		{
			public int stage = 1;
			public readonly Dictionary<int, int> values = new Dictionary<int, int>();
			public readonly HashSet<int> cleared = new HashSet<int>();
			public int playing;
		}

		[Answers("event/003/top")]
		string GrowthEventTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			var growthRow = MasterRows("m_event_growth").FirstOrDefault(r => r["event_id"].GetInt32() == eventId);
			if (growthRow == null) return Error(STATUS_ERROR, "EVENT_NOT_FOUND", "1");
			if (!user.growth.ContainsKey(eventId))
			{
				user.growth[eventId] = new Growth();
				int card = growthRow["card_item_id"].GetInt32();
				var got = new List<object>();
				foreach (int id in new[] { card, MasterRows("m_card").First(r => r["item_id"].GetInt32() == card)["background_item_id"].GetInt32() }.Where(id => id != 0))
				{
					Give(user, id, 1);
					got.Add(new Dictionary<string, object> { { "item_id", id }, { "item_type", ItemType(id) }, { "num", 1 } });
				}
				result["reward"] = new Dictionary<string, object> { { "event_growth_stage", new object[] { new Dictionary<string, object> { { "item", got } } } } };
			}
			result["event_user_data"] = EventUserData(user, eventId);
			result["event_growth_data"] = GrowthData(user, eventId, 0, null);
			result["event_item"] = EventItemRows(user);
			result["get_main_story_ids"] = new object[0];
			return Answer(user, result, true);
		}

		[Answers("event/003/live/start", "event/003/live/result", "event/003/live/salvage")]
		string GrowthEventLive(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (command == "event/003/live/salvage") return LiveSalvage(command, user, action, result);
			int eventId = Number(action, "event_id");
			if (!user.growth.TryGetValue(eventId, out Growth growth)) return Error(STATUS_ERROR, "EVENT_NOT_FOUND", "1");
			if (command == "event/003/live/start")
			{
				int stageNo = Number(action, "stage_no");
				if (stageNo < 1 || stageNo > growth.stage) return Error(STATUS_ERROR, "EVENT_STAGE_LOCKED", "1");
				string started = LiveStart(command, user, action, result);
				if (user.play != null && user.play.token == (string)result.GetValueOrDefault("token")) growth.playing = stageNo;
				return started;
			}
			string answer = LiveResult(command, user, action, result);
			if (!result.ContainsKey("grade") || growth.playing == 0) return answer;
			int played = growth.playing, score = Number(action, "score");
			growth.playing = 0;
			var before = (new Dictionary<int, int>(growth.values), new HashSet<int>(growth.cleared));
			var rewards = new List<object>();
			var missions = Missions(eventId, played);
			foreach (var mission in missions)
			{
				int id = mission["mission_id"].GetInt32(), value = growth.values.GetValueOrDefault(id);
				switch (mission["record_type"].GetInt32())
				{
					case 20011: case 20061: value++; break;
					case 20112: value = Math.Max(value, score); break;
				}
				growth.values[id] = value;
				if (growth.cleared.Contains(id) || value < mission["value"].GetInt32()) continue;
				growth.cleared.Add(id);
				var got = new List<object>();
				foreach (var reward in MasterRows("m_event_growth_mission_reward").Where(r => r["reward_id"].GetInt32() == mission["reward_id"].GetInt32()))
				{
					int itemId = reward["target_id"].GetInt32(), num = reward["num"].GetInt32();
					GiveGrowthReward(user, eventId, itemId, num);
					got.Add(new Dictionary<string, object> { { "item_id", itemId }, { "item_type", ItemType(itemId) }, { "num", num } });
				}
				rewards.Add(new Dictionary<string, object> { { "item", got } });
			}
			if (played == growth.stage && missions.All(m => growth.cleared.Contains(m["mission_id"].GetInt32()))
				&& MasterRows("m_event_growth_stage").Any(r => r["event_id"].GetInt32() == eventId && r["stage_no"].GetInt32() == played + 1))
				growth.stage++;
			result["event_growth_data"] = GrowthData(user, eventId, played, before);
			result["reward"] = new Dictionary<string, object> { { "event_growth_mission", rewards } };
			result["event_item"] = EventItemRows(user);
			return Answer(user, result, true);
		}

		/// <summary>A reward of a growth mission to the user: the event's gasha item to its event items, a growth item to its growth items, anything else as Give does.</summary>
		void GiveGrowthReward(User user, int eventId, int itemId, int num)
		{
			if (MasterRows("m_event_growth").Any(r => r["event_id"].GetInt32() == eventId && r["gacha_item_id"].GetInt32() == itemId)) user.eventItems[itemId] = user.eventItems.GetValueOrDefault(itemId) + num;
			else if (GrowthItem(itemId) != null) user.growthItems[itemId] = user.growthItems.GetValueOrDefault(itemId) + num;
			else Give(user, itemId, num);
		}

		/// <summary>Whether a growth event's stage story (m_event_story event_point: the stage) is released to the user: stage 0's at once, another's once all its missions are cleared.</summary>
		bool GrowthStoryReleased(User user, int eventId, int stageNo)
		{
			var missions = Missions(eventId, stageNo);
			return missions.Count == 0 || (user.growth.TryGetValue(eventId, out Growth growth) && missions.All(m => growth.cleared.Contains(m["mission_id"].GetInt32())));
		}

		List<Dictionary<string, JsonElement>> Missions(int eventId, int stageNo)
		{
			return MasterRows("m_event_growth_mission").Where(r => r["event_id"].GetInt32() == eventId && r["stage_no"].GetInt32() == stageNo).OrderBy(r => r["order_no"].GetInt32()).ToList();
		}

		/// <summary>The user's progress in the event (event_growth_data): the stage reached, each stage's missions; the stage played (if any) last, with the values before the play.</summary>
		Dictionary<string, object> GrowthData(User user, int eventId, int played, (Dictionary<int, int> values, HashSet<int> cleared)? before)
		{
			var growth = user.growth[eventId];
			var stages = MasterRows("m_event_growth_stage").Where(r => r["event_id"].GetInt32() == eventId).Select(r => r["stage_no"].GetInt32()).OrderBy(no => no == played ? 1 : 0).ThenBy(no => no);
			var stageArray = new List<object>();
			foreach (int stageNo in stages)
			{
				var missionArray = new List<object>();
				foreach (var mission in Missions(eventId, stageNo))
				{
					int id = mission["mission_id"].GetInt32();
					var row = new Dictionary<string, object> { { "mission_id", id }, { "value", growth.values.GetValueOrDefault(id) }, { "is_cleared", growth.cleared.Contains(id) } };
					if (stageNo == played && before != null)
					{
						row["value_before"] = before.Value.values.GetValueOrDefault(id);
						row["is_cleared_before"] = before.Value.cleared.Contains(id);
					}
					missionArray.Add(row);
				}
				stageArray.Add(new Dictionary<string, object> { { "stage_no", stageNo }, { "mission_array", missionArray } });
			}
			return new Dictionary<string, object> { { "event_id", eventId }, { "stage_no", growth.stage }, { "status", 1 }, { "live_status", 0 }, { "stage_array", stageArray } };
		}
	}
}
