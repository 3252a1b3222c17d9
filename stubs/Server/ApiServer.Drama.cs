// The drama group's part of the server stand-in: the stories a user has read and what reading releases.
// story/top/index lists the main stories (m_main_story, not those of another condition, such as an
// event's) whose condition story is released, each released once the user's rank reaches it, its
// condition story is read, its release missions (m_main_story_release_mission) are cleared and its
// condition live (m_main_story condition_live_id, sent with the story) is cleared (liveRecords); read
// ones are received (not new), and the user's story release missions (storyMissions, a reward
// received since the last report as new). Each story command first brings the release missions up to
// the user's live clears (the live group's liveRecords): a mission that reaches its count is cleared
// and its reward sent to the user's present box (the rewards group's presents) and received. story/start/index answers the story's scenario id
// (m_main_story adv_file_id), which the client downloads as scenario/scenario_<id>.txt;
// story/end/index records the read and answers the story with those it released (main_story_info)
// and the user's data; both refuse a story not released to the user (a sugoroku event's story, of
// another condition, once the user's lap on the board reaches its m_event_story event_point; the
// event's top sends these as released_story, read ones received). story/mission answers a story's
// release missions with the user's progress and the mission's text; live/result those its live's clear
// bears on, each with whether it was cleared before (LiveStoryMissions).
// Stills: gallery/top sends still_info, the read stories that have a still (m_main_story_still), each
// with whether its still was seen; gallery/still/read records the stories whose stills were seen.
// Side stories: sideStory/list/chara sends the character's side stories the user has read (its
// m_side_story_dormitory ones as side_story_flags, its m_side_story_closeness ones as
// side_story_closeness_flags, each with the adv numbers read); a new user has read those that the
// tutorial showed (NewUserSideStoriesRead). sideStory/result of a story read without an item (a
// closeness story's first read from the side story list) records the read and, on an adv's first
// read, gives the rewards of its reward_id (m_side_story_reward, reward type 1: an item), answered as
// reward.sidestory; one that uses an item (the apartment's) is another group's.
// Scenarios: PublishScenarios(folder) serves each file of the folder (scenario_<id>.txt, this build's
// own short scenarios) as scenario/<name>, encrypted with Encrypt under the name FileName gives, as
// PublishMasterData does for the tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		public partial class User
		{
			/// <summary>The main stories the user has read to their end (story/end/index).</summary>
			public readonly HashSet<int> storiesRead = new HashSet<int>();
			/// <summary>The main stories whose stills the user has seen in the gallery (gallery/still/read).</summary>
			public readonly HashSet<int> stillsSeen = new HashSet<int>();
			/// <summary>The side stories the user has read: side story id to the adv numbers read; null until the new user's are given.</summary>
			public Dictionary<int, SortedSet<int>> sideStoriesRead;
		}

		/// <summary>The side stories a new user has read (the tutorial's look into a room showed it): m_side_story ids, their first adv.</summary>
		public readonly List<int> NewUserSideStoriesRead = new List<int>();

		/// <summary>Serves the scenario files of a folder as scenario/<name> (see the file's head).</summary>
		public void PublishScenarios(string folder)
		{
			foreach (string file in Directory.GetFiles(folder, "scenario_*.txt"))
				PublishFile("scenario/" + Path.GetFileName(file), File.ReadAllBytes(file), true);
		}

		[Answers("story/top/index", "story/start/index", "story/end/index", "story/mission")]
		string Drama(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int storyId = Number(action, "main_story_id");
			UpdateStoryMissions(user);
			switch (command)
			{
			case "story/top/index":
				var stories = new List<object>();
				foreach (var story in MasterRows("m_main_story"))
					if (!story["is_other_condition"].GetBoolean() && (story["condition_main_story_id"].GetInt32() == 0 || StoryReleased(user, story["condition_main_story_id"].GetInt32())))
						stories.Add(StoryState(user, story["main_story_id"].GetInt32()));
				result["main_story_list"] = stories;
				result["release_mission_list"] = StoryMissions(user);
				return Answer(user, result);
			case "story/start/index":
				var row = MainStory(storyId);
				if (row == null || !StoryReleased(user, storyId)) return Error(STATUS_ERROR, "STORY_NOT_RELEASED", "1");
				result["main_story_info"] = new Dictionary<string, object> { { "main_story_id", storyId }, { "adv_file_id", row["adv_file_id"].GetString() } };
				return Answer(user, result);
			case "story/end/index":
				if (MainStory(storyId) == null || !StoryReleased(user, storyId)) return Error(STATUS_ERROR, "STORY_NOT_RELEASED", "1");
				var before = new HashSet<int>();
				foreach (var story in MasterRows("m_main_story"))
					if (StoryReleased(user, story["main_story_id"].GetInt32())) before.Add(story["main_story_id"].GetInt32());
				if (user.storiesRead.Add(storyId)) CountPlay(user, 2, 6);   // a story's first read: achievement group 2, panels of STOTY_READ
				var changed = new List<object> { StoryState(user, storyId) };
				foreach (var story in MasterRows("m_main_story"))
					if (!before.Contains(story["main_story_id"].GetInt32()) && StoryReleased(user, story["main_story_id"].GetInt32())) changed.Add(StoryState(user, story["main_story_id"].GetInt32()));
				result["main_story_info"] = changed;
				return Answer(user, result, true);
			case "story/mission":
				var missions = new List<object>();
				foreach (var mission in MasterRows("m_main_story_release_mission"))
					if (mission["main_story_id"].GetInt32() == storyId) missions.Add(MissionState(user, mission));
				result["release_mission_list"] = missions;
				return Answer(user, result);
			}
			return null;
		}

		[Answers("gallery/top", "gallery/still/read")]
		string Gallery(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (command == "gallery/still/read")
			{
				if (action.ValueKind == JsonValueKind.Object && action.TryGetProperty("main_story_ids", out JsonElement ids) && ids.ValueKind == JsonValueKind.Array)
					foreach (JsonElement id in ids.EnumerateArray())
						if (id.ValueKind == JsonValueKind.Number && user.storiesRead.Contains(id.GetInt32())) user.stillsSeen.Add(id.GetInt32());
				return Answer(user, result);
			}
			var stills = new List<object>();
			var listed = new HashSet<int>();
			foreach (var still in MasterRows("m_main_story_still"))
			{
				int storyId = still["main_story_id"].GetInt32();
				if (user.storiesRead.Contains(storyId) && listed.Add(storyId))
					stills.Add(new Dictionary<string, object> { { "main_story_id", storyId }, { "still_read_flg", user.stillsSeen.Contains(storyId) } });
			}
			result["still_info"] = stills;
			return Answer(user, result);
		}

		[Answers("sideStory/list/chara", "sideStory/result")]
		string SideStory(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (user.sideStoriesRead == null)
			{
				user.sideStoriesRead = new Dictionary<int, SortedSet<int>>();
				foreach (int id in NewUserSideStoriesRead) user.sideStoriesRead[id] = new SortedSet<int> { 1 };
			}
			int storyId = Number(action, "side_story_id");
			if (command == "sideStory/result")
			{
				if (Number(action, "item_id") != 0) return null;
				var adv = MasterRows("m_side_story_adv").Find(row => row["side_story_id"].GetInt32() == storyId && row["adv_no"].GetInt32() == Number(action, "adv_no"));
				if (adv == null) return Error(STATUS_ERROR, "SIDE_STORY_NOT_FOUND", "1");
				if (!user.sideStoriesRead.ContainsKey(storyId)) user.sideStoriesRead[storyId] = new SortedSet<int>();
				if (!user.sideStoriesRead[storyId].Add(Number(action, "adv_no"))) return Answer(user, result, true);
				// The first read gives the adv's rewards (m_side_story_reward of its reward_id; reward type 1: an item).
				var items = new List<object>();
				foreach (var reward in MasterRows("m_side_story_reward"))
					if (reward["side_story_reward_id"].GetInt32() == adv["reward_id"].GetInt32() && reward["reward_type"].GetInt32() == 1)
					{
						Give(user, reward["target_id"].GetInt32(), reward["num"].GetInt32());
						items.Add(new Dictionary<string, object> { { "item_id", reward["target_id"].GetInt32() }, { "num", reward["num"].GetInt32() } });
					}
				if (items.Count > 0) SideStoryReward(result)["item"] = items;
				return Answer(user, result, true);
			}
			int charaId = Number(action, "chara_id");
			result["side_story_flags"] = SideStoryFlags(user, "m_side_story_dormitory", charaId);
			result["side_story_closeness_flags"] = SideStoryFlags(user, "m_side_story_closeness", charaId);
			return Answer(user, result);
		}

		/// <summary>The answer's side story reward as the result reads it (reward.sidestory's one entry: item, closeness), made on first use.</summary>
		static Dictionary<string, object> SideStoryReward(Dictionary<string, object> result)
		{
			if (!result.ContainsKey("reward")) result["reward"] = new Dictionary<string, object> { { "sidestory", new List<object> { new Dictionary<string, object>() } } };
			return (Dictionary<string, object>)((List<object>)((Dictionary<string, object>)result["reward"])["sidestory"])[0];
		}

		/// <summary>The character's side stories of a table that the user has read, with the adv numbers read.</summary>
		List<object> SideStoryFlags(User user, string table, int charaId)
		{
			var flags = new List<object>();
			foreach (var row in MasterRows(table))
				if (row["chara_id"].GetInt32() == charaId && user.sideStoriesRead.TryGetValue(row["side_story_id"].GetInt32(), out SortedSet<int> advs))
					flags.Add(new Dictionary<string, object> { { "side_story_id", row["side_story_id"].GetInt32() }, { "read_adv_nos", new List<int>(advs) } });
			return flags;
		}

		Dictionary<string, JsonElement> MainStory(int storyId)
		{
			foreach (var story in MasterRows("m_main_story"))
				if (story["main_story_id"].GetInt32() == storyId) return story;
			return null;
		}

		/// <summary>Whether a main story is released to the user: within its rank, its condition story read, its release missions cleared, its condition live (condition_live_id) cleared; a story of another condition by its own rules: a sugoroku event's (m_event_story) once the user's lap on the event's board reaches its event_point; a raid's by the user's points, a growth event's by its stage's missions.</summary>
		bool StoryReleased(User user, int storyId)
		{
			var story = MainStory(storyId);
			if (story == null) return false;
			if (story["is_other_condition"].GetBoolean())
			{
				var eventStory = MasterRows("m_event_story").Find(row => row["main_story_id"].GetInt32() == storyId);
				if (eventStory == null) return true;
				if (RaidEvent(eventStory["event_id"].GetInt32()) != null) return eventStory["event_point"].GetInt32() <= user.eventPoints.GetValueOrDefault(eventStory["event_id"].GetInt32());   // a raid's: by the user's points (ApiServer.RaidEvent.cs)
				if (MasterRows("m_event_growth").Find(r => r["event_id"].GetInt32() == eventStory["event_id"].GetInt32()) != null) return GrowthStoryReleased(user, eventStory["event_id"].GetInt32(), eventStory["event_point"].GetInt32());   // a growth event's: by the stage's missions (ApiServer.GrowthEvent.cs)
				int lap = user.sugoroku.TryGetValue(eventStory["event_id"].GetInt32(), out Sugoroku board) ? board.lap : new Sugoroku().lap;
				return eventStory["event_point"].GetInt32() <= lap;
			}
			int condition = story["condition_main_story_id"].GetInt32();
			if (story["condition_user_rank"].GetInt32() > user.rank || (condition != 0 && !user.storiesRead.Contains(condition))) return false;
			foreach (var mission in MasterRows("m_main_story_release_mission"))
				if (mission["main_story_id"].GetInt32() == storyId && !(bool)MissionState(user, mission)["is_cleared"]) return false;
			int live = story["condition_live_id"].GetInt32();
			return live == 0 || (user.liveRecords.TryGetValue(live, out LiveRecord record) && record.clearCount > 0);
		}

		/// <summary>A story as main_story_list sends it: released, received (read) and new (released, not read), and its live condition if it has one.</summary>
		Dictionary<string, object> StoryState(User user, int storyId)
		{
			bool released = StoryReleased(user, storyId), read = user.storiesRead.Contains(storyId);
			var state = new Dictionary<string, object> { { "main_story_id", storyId }, { "released", released }, { "received", read }, { "new_flg", released && !read } };
			int live = MainStory(storyId)?["condition_live_id"].GetInt32() ?? 0;
			if (live != 0) state["condition_live_id"] = live;
			return state;
		}

		/// <summary>A release mission's text: clear a live (type 1: m_live's song and difficulty) or a song (type 2) so many times.</summary>
		string MissionText(Dictionary<string, JsonElement> mission)
		{
			int type = mission["mission_type"].GetInt32() % 10, target = mission["condition_id"].GetInt32(), music = type == 2 ? target : 0;
			string difficulty = string.Empty;
			foreach (var live in MasterRows("m_live"))
				if (type == 1 && live["live_id"].GetInt32() == target) { music = live["music_id"].GetInt32(); difficulty = "(" + live["difficulty"].GetString().ToUpper() + ")"; }
			foreach (var song in MasterRows("m_live_music"))
				if (song["music_id"].GetInt32() == music) return "「" + song["live_music_name"].GetString() + "」" + difficulty + "を" + mission["condition_value"].GetInt32() + "回クリア";
			return string.Empty;
		}

		/// <summary>Brings the user's story release missions (storyMissions) up to its live records (the live group's liveRecords): each counts the clears of its live (type 1) or of its song's lives (type 2), up to its condition_value; one reaching it is cleared and its reward (reward_item_id, reward_item_num) sent to the present box and received, once.</summary>
		void UpdateStoryMissions(User user)
		{
			foreach (var mission in MasterRows("m_main_story_release_mission"))
			{
				int storyId = mission["main_story_id"].GetInt32(), no = mission["mission_no"].GetInt32(), goal = mission["condition_value"].GetInt32();
				StoryMission kept = user.storyMissions.Find(m => m.mainStoryId == storyId && m.missionNo == no);
				if (kept == null) user.storyMissions.Add(kept = new StoryMission { mainStoryId = storyId, missionNo = no, text = MissionText(mission) });
				if (kept.cleared) continue;
				int clears = 0;
				foreach (var record in user.liveRecords)
					if (BearsOn(mission, record.Key)) clears += record.Value.clearCount;
				kept.value = Math.Min(clears, goal);
				if (kept.value < goal) continue;
				kept.cleared = kept.received = true;
				user.presents.Add(new Present { itemId = mission["reward_item_id"].GetInt32(), num = mission["reward_item_num"].GetInt32(), message = "「" + MainStory(storyId)["title"].GetString() + "」の解放ミッションの報酬" });
			}
		}

		/// <summary>Whether a live's clears count for a release mission: its live (type 1) or one of its song's lives (type 2).</summary>
		bool BearsOn(Dictionary<string, JsonElement> mission, int liveId)
		{
			int type = mission["mission_type"].GetInt32() % 10, target = mission["condition_id"].GetInt32();
			return (type == 1 && liveId == target) || (type == 2 && MasterRows("m_live").Exists(live => live["live_id"].GetInt32() == liveId && live["music_id"].GetInt32() == target));
		}

		/// <summary>The release missions a live's clear bears on (BearsOn), brought up to the user's clears (UpdateStoryMissions) and sent as release_mission_list sends them, each with whether it was cleared before (is_cleared_before): live/result's main_story_release_mission.</summary>
		List<object> LiveStoryMissions(User user, int liveId)
		{
			var before = user.storyMissions.FindAll(m => m.cleared);
			UpdateStoryMissions(user);
			var rows = new List<object>();
			foreach (var mission in MasterRows("m_main_story_release_mission"))
			{
				if (!BearsOn(mission, liveId)) continue;
				StoryMission kept = user.storyMissions.Find(m => m.mainStoryId == mission["main_story_id"].GetInt32() && m.missionNo == mission["mission_no"].GetInt32());
				var row = StoryMissionRow(kept);
				row["is_cleared_before"] = before.Contains(kept);
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>A release mission's row with the user's progress (its kept StoryMission, else none made) and its text.</summary>
		Dictionary<string, object> MissionState(User user, Dictionary<string, JsonElement> mission)
		{
			int storyId = mission["main_story_id"].GetInt32(), no = mission["mission_no"].GetInt32();
			StoryMission kept = user.storyMissions.Find(m => m.mainStoryId == storyId && m.missionNo == no);
			return new Dictionary<string, object>
			{
				{ "main_story_id", storyId }, { "mission_no", no }, { "mission_value", kept?.value ?? 0 }, { "is_cleared", kept?.cleared ?? false },
				{ "is_received", kept?.received ?? false }, { "text", kept?.text ?? MissionText(mission) },
			};
		}
	}
}
