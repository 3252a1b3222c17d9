// Stand-in for the game's server, rewards group: the present box, achievements and panel missions, the
// login bonus and the item list, from what the server keeps of each user and the published master data.
// A new user holds NewUserPresents in its present box, NewUserRecords (its records by achievement
// group: lives cleared, stories read ...) and NewUserPanelMissions (its count on each panel mission)
// from the start (Host.StartServer sets them; given on the user's first call of this group or user_data);
// play raises them where it happens (CountPlay): a live's clear (live/result, the events' lives and the
// park's run game's too) group 1 and the panels of type 2 (LIVE_PLAY_COUNT), a story's first read
// (story/end/index) group 2 and type 6 (STOTY_READ), a unit's positions edited (unit/edit/...) type 5
// (UNIT_EDIT), a studio photo type 23.
// Presents: mail/list sends the unread presents (is_read false, mail ids in the order given, 100 a
//   page) or the history (is_read true: the received ones, the latest first) with the box's counts
//   (mail_manage); mail/read receives the presents named (mail_ids): each is added to the user's
//   holdings (jewels to its stones, a card to its cards, anything else to its consumable items) and
//   moved to the history, and the answer sends what was received (get_items), the unread list, the
//   counts and user_data.
// Achievements: achievement/top lists the achievements of ms_achievement (the constant tab) with the
//   user's record of their group against their record_value (cleared at it), received and new
//   (cleared and not yet seen); achievement/receive receives the cleared, unreceived ones named
//   (achievement_ids), their m_achievement_reward rows going into the present box, and lists them
//   again (none received: an error, the client says so); achievement/new/delete marks them seen.
// Login bonus: home/top gives, once a day (the server's date), the next stamp of each login bonus of
//   m_login_bonus valid now (after the last stamp: the first again when repeat_flg, else none), its
//   m_login_bonus_item rows into the present box, tops the auto-play tickets (901, AppDefine's 5) and the land
//   tickets (110001, m_define park_play_ticket_distribute_max_num) up to their maximum (login_bonus_auto_ticket /
//   login_bonus_park_ticket: item_id, num given (0 at the maximum), num_before; user_data's rows of those given carry
//   num_before, which the tickets' notices read), and sends those stamps (login_bonus: login_bonus_id,
//   stamp_no) with the present box's counts (mail_manage) and the home's banners (banner: the events in
//   session to their top page, the open gashas to GASHA_TOP); the home then opens the news
//   (news/list: ApiServer.Other.cs).
// Panel missions: the user's level (m_panel_mission_group level, from 1) with its m_panel_mission panels and
//   the count reached on each (a new user's: NewUserPanelMissions); panelMission/top receives the
//   panels of the level cleared (count at mission_value) and not yet received, their m_panel_mission_reward
//   going to the user's holdings (reward.panel_mission_clear), and sends the level's panels, whether all
//   are cleared (is_completed) and its complete reward received (is_received);
//   panelMission/complete/receive gives the completed level's m_panel_mission_complete_reward row of the
//   list_no sent (the one reward of a level received at its panel, or the card chosen on its exchange page),
//   sends it as reward.panel_mission_level_complete and as get_items (response_param NEW for a card not held
//   before: the exchange shows it as a gasha's result) and moves the user to the next level, if any (a level's
//   complete reward is had once: again, an error);
//   achievement/top's panel_mission tells how many panels wait to be received and whether every level is done.
// Items: item/consumable/all sends user_data (the client reads the user's items from it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>What a new user finds in its present box (copied for each user).</summary>
		public readonly List<Present> NewUserPresents = new List<Present>();
		/// <summary>A new user's count reached on each panel mission (m_panel_mission id to count).</summary>
		public readonly Dictionary<int, int> NewUserPanelMissions = new Dictionary<int, int>();
		/// <summary>A new user's records by achievement group (ms_achievement achievement_group_id to the count reached).</summary>
		public readonly Dictionary<int, int> NewUserRecords = new Dictionary<int, int>();

		const int MailPage = 100;
		const string Unset = "0000-00-00 00:00:00";

		public partial class User
		{
			/// <summary>The presents waiting in the user's present box, for mail/list.</summary>
			public readonly List<Present> presents = new List<Present>();
			/// <summary>The presents received (the box's history), in the order received.</summary>
			public readonly List<Present> readPresents = new List<Present>();
			/// <summary>The last mail id given to a present.</summary>
			public int lastMailId;
			/// <summary>The user's records by achievement group, its achievements received and seen (not new).</summary>
			public readonly Dictionary<int, int> records = new Dictionary<int, int>();
			public readonly HashSet<int> achievementsReceived = new HashSet<int>();
			public readonly HashSet<int> achievementsSeen = new HashSet<int>();
			/// <summary>The last stamp got of each login bonus, and the day of the last one got.</summary>
			public readonly Dictionary<int, int> loginStamps = new Dictionary<int, int>();
			public DateTime lastLoginBonus;
			/// <summary>The user's panel mission level, its count on each panel, the panels and levels (complete rewards) received.</summary>
			public int panelLevel = 1;
			public readonly Dictionary<int, int> panelCounts = new Dictionary<int, int>();
			public readonly HashSet<int> panelsReceived = new HashSet<int>();
			public readonly HashSet<int> panelLevelsReceived = new HashSet<int>();
			/// <summary>Whether the new user's presents, records and panel counts were given.</summary>
			public bool rewardsStarted;
		}

		/// <summary>A present: an item and its number with a message; its mail id (given when the box first lists it) and when it came and was received.</summary>
		public class Present
		{
			public int itemId;
			public int num;
			public string message = string.Empty;
			public int mailId;
			public DateTime received = DateTime.Now;
			public DateTime read;
		}

		/// <summary>Gives a user what a new user holds of this group, once.</summary>
		void StartRewards(User user)
		{
			if (user.rewardsStarted) return;
			user.rewardsStarted = true;
			foreach (Present p in NewUserPresents) user.presents.Add(new Present { itemId = p.itemId, num = p.num, message = p.message });
			foreach (var record in NewUserRecords) user.records[record.Key] = record.Value;
			foreach (var count in NewUserPanelMissions) user.panelCounts[count.Key] = count.Value;
		}

		/// <summary>A play counted where it happens: the user's record of the achievement group (ms_achievement achievement_group_id; 0 none) and its count on each panel mission of the type (m_panel_mission mission_type, AppDefine.PANEL_MISSION_TYPE) raised by one.</summary>
		void CountPlay(User user, int achievementGroup, int panelType)
		{
			StartRewards(user);
			if (achievementGroup != 0) user.records[achievementGroup] = user.records.GetValueOrDefault(achievementGroup) + 1;
			foreach (var panel in MasterRows("m_panel_mission").Where(p => p["mission_type"].GetInt32() == panelType)) user.panelCounts[panel["panel_mission_id"].GetInt32()] = user.panelCounts.GetValueOrDefault(panel["panel_mission_id"].GetInt32()) + 1;
		}

		[UserData]
		void RewardsUserData(Dictionary<string, object> userData, User user)
		{
			StartRewards(user);
		}

		[Answers("mail/list", "mail/read")]
		string Presents(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartRewards(user);
			if (command == "mail/list")
			{
				bool history = action.ValueKind == JsonValueKind.Object && action.TryGetProperty("is_read", out JsonElement read) && read.ValueKind == JsonValueKind.True;
				int page = Math.Max(Number(action, "page"), 1);
				result["mail_list"] = Mails(history ? Enumerable.Reverse(user.readPresents) : Unread(user), page);
				result["mail_manage"] = MailManage(user);
				return Answer(user, result);
			}
			var ids = new HashSet<int>();
			if (action.ValueKind == JsonValueKind.Object && action.TryGetProperty("mail_ids", out JsonElement sent) && sent.ValueKind == JsonValueKind.Array)
				foreach (JsonElement id in sent.EnumerateArray()) if (id.ValueKind == JsonValueKind.Number) ids.Add(id.GetInt32());
			var got = new List<object>();
			foreach (Present p in Unread(user).Where(p => ids.Contains(p.mailId)).ToList())
			{
				Give(user, p.itemId, p.num);
				p.read = DateTime.Now;
				user.presents.Remove(p);
				user.readPresents.Add(p);
				got.Add(new Dictionary<string, object> { { "item_id", p.itemId }, { "item_type", ItemType(p.itemId) }, { "num", p.num }, { "mail_id", p.mailId } });
			}
			result["get_items"] = new Dictionary<string, object> { { "item", got } };
			result["mail_list"] = Mails(Unread(user), 1);
			result["mail_manage"] = MailManage(user);
			return Answer(user, result, true);
		}

		/// <summary>The unread presents, each given a mail id when first listed.</summary>
		static List<Present> Unread(User user)
		{
			foreach (Present p in user.presents) if (p.mailId == 0) p.mailId = ++user.lastMailId;
			return user.presents;
		}

		static List<object> Mails(IEnumerable<Present> presents, int page)
		{
			var mails = new List<object>();
			foreach (Present p in presents.Skip((page - 1) * MailPage).Take(MailPage))
				mails.Add(new Dictionary<string, object>
				{
					{ "mail_id", p.mailId }, { "item_id", p.itemId }, { "num", p.num }, { "message", p.message },
					{ "receive_date", p.received.ToString("yyyy-MM-dd HH:mm:ss") }, { "read_date", p.read == default(DateTime) ? Unset : p.read.ToString("yyyy-MM-dd HH:mm:ss") },
				});
			return mails;
		}

		static Dictionary<string, object> MailManage(User user)
		{
			return new Dictionary<string, object> { { "unread_num", user.presents.Count }, { "read_num", user.readPresents.Count } };
		}

		[Answers("achievement/top", "achievement/receive", "achievement/new/delete")]
		string Achievements(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartRewards(user);
			var ids = new HashSet<int>();
			if (action.ValueKind == JsonValueKind.Object && action.TryGetProperty("achievement_ids", out JsonElement sent) && sent.ValueKind == JsonValueKind.Array)
				foreach (JsonElement id in sent.EnumerateArray()) if (id.ValueKind == JsonValueKind.Number) ids.Add(id.GetInt32());
			if (command == "achievement/new/delete")
			{
				user.achievementsSeen.UnionWith(ids);
				return Answer(user, result);
			}
			if (command == "achievement/receive")
			{
				int receivedNow = 0;
				foreach (var row in MasterRows("ms_achievement"))
				{
					int id = row["achievement_id"].GetInt32();
					if (!ids.Contains(id) || user.achievementsReceived.Contains(id) || Record(user, row) < row["record_value"].GetInt32()) continue;
					user.achievementsReceived.Add(id);
					receivedNow++;
					foreach (var reward in MasterRows("m_achievement_reward"))
						if (reward["achievement_reward_id"].GetInt32() == row["achievement_reward_id"].GetInt32())
							user.presents.Add(new Present { itemId = reward["target_id"].GetInt32(), num = reward["num"].GetInt32(), message = "実績「" + row["title"].GetString() + "」の報酬" });
				}
				if (receivedNow == 0) return Error(STATUS_ERROR, "ACHIEVEMENT_NOT_RECEIVABLE", "1");
			}
			var list = new List<object>();
			foreach (var row in MasterRows("ms_achievement"))
			{
				int id = row["achievement_id"].GetInt32(), max = row["record_value"].GetInt32();
				bool cleared = Record(user, row) >= max;
				list.Add(new Dictionary<string, object>
				{
					{ "achievement_id", id }, { "achievement_group_id", row["achievement_group_id"].GetInt32() }, { "term_type", "constant" },
					{ "value", Math.Min(Record(user, row), max) }, { "value_max", max }, { "is_cleared", cleared }, { "is_received", user.achievementsReceived.Contains(id) },
					{ "is_new", cleared && !user.achievementsSeen.Contains(id) },
				});
			}
			result["achievements"] = list;
			result["panel_mission"] = new Dictionary<string, object>
			{
				{ "is_finished", PanelLevels().All(level => user.panelLevelsReceived.Contains(level)) },
				{ "available_reward_count", Panels(user.panelLevel).Count(p => PanelCleared(user, p) && !user.panelsReceived.Contains(p["panel_mission_id"].GetInt32())) },
			};
			return Answer(user, result);
		}

		static int Record(User user, Dictionary<string, JsonElement> achievement)
		{
			user.records.TryGetValue(achievement["achievement_group_id"].GetInt32(), out int value);
			return value;
		}

		[Answers("home/top")]
		string HomeTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartRewards(user);
			StartPark(user); // the new user's land tickets first, which the day's top-up counts
			var stamps = new List<object>();
			var before = new Dictionary<int, int>();
			if (user.lastLoginBonus.Date != DateTime.Now.Date)
			{
				user.lastLoginBonus = DateTime.Now;
				result["login_bonus_auto_ticket"] = TopUp(user, AutoPlayTicket, AutoPlayTicketMax, before);
				result["login_bonus_park_ticket"] = TopUp(user, LandTicket, ParkTicketMax(), before);
				foreach (var bonus in MasterRows("m_login_bonus"))
				{
					int id = bonus["login_bonus_id"].GetInt32();
					if (DateTime.Parse(bonus["valid_from"].GetString()) > DateTime.Now || DateTime.Parse(bonus["valid_to"].GetString()) < DateTime.Now) continue;
					var stampRows = MasterRows("m_login_bonus_stamp").Where(s => s["login_bonus_id"].GetInt32() == id).ToList();
					user.loginStamps.TryGetValue(id, out int last);
					int next = last + 1;
					if (next > stampRows.Count)
					{
						if (!bonus["repeat_flg"].GetBoolean() || stampRows.Count == 0) continue;
						next = 1;
					}
					user.loginStamps[id] = next;
					int itemGroup = stampRows.First(s => s["stamp_no"].GetInt32() == next)["login_bonus_item_id"].GetInt32();
					foreach (var item in MasterRows("m_login_bonus_item"))
						if (item["login_bonus_item_id"].GetInt32() == itemGroup)
							user.presents.Add(new Present { itemId = item["item_id"].GetInt32(), num = item["num"].GetInt32(), message = "ログインボーナス" });
					stamps.Add(new Dictionary<string, object> { { "login_bonus_id", id }, { "stamp_no", next } });
				}
			}
			result["login_bonus"] = stamps;
			result["mail_manage"] = MailManage(user);
			result["banner"] = HomeBanners();
			if (before.Count == 0) return Answer(user, result);
			// The tickets given, with the count held before: the client's items (the tickets' notices read them) before and after.
			var common = Common(STATUS_OK, user, true);
			foreach (Dictionary<string, object> row in (List<object>)((Dictionary<string, object>)common["user_data"])["consumable_item"])
				if (before.TryGetValue((int)row["item_id"], out int held)) row["num_before"] = held;
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "common", common }, { "action", result } });
		}

		/// <summary>AppDefine.AUTO_PLAY_TICKET_HAVE_GET_MAX_NUM: the auto-play tickets the day's top-up fills up to.</summary>
		const int AutoPlayTicketMax = 5;

		/// <summary>The day's top-up of a ticket: gives what the user lacks of max (none at it or above) and answers it (item_id, num given, num_before held), the count before kept in before when given.</summary>
		Dictionary<string, object> TopUp(User user, int itemId, int max, Dictionary<int, int> before)
		{
			int held = Held(user, itemId), given = Math.Max(0, max - held);
			if (given > 0) { before[itemId] = held; Give(user, itemId, given, "ログインボーナス"); }
			return new Dictionary<string, object> { { "item_id", itemId }, { "num", given }, { "num_before", held } };
		}

		/// <summary>The home's banners (display_place 1): each m_event row in session (its top page, event_id), then each gacha open now (GASHA_TOP, gacha_id).</summary>
		List<object> HomeBanners()
		{
			var banners = new List<object>();
			foreach (var ev in MasterRows("m_event").Where(e => DateTime.Parse(e["start_from"].GetString()) <= DateTime.Now && DateTime.Now < DateTime.Parse(e["close_from"].GetString())))
				banners.Add(Banner(ev["event_id"].GetInt32(), ev["event_id"].GetInt32(), ev["name"].GetString(), "event_" + ev["event_id"].GetInt32(), ev["event_type"].GetInt32() == 2 ? "SUGOROKU_TOP" : "EVENT_TOP", "event_id", ev["order_no"].GetInt32(), ev["start_from"].GetString(), ev["close_from"].GetString()));
			foreach (var gacha in OpenGachas())
			{
				var schedule = MasterRows("m_gacha_schedule").First(s => s["gacha_id"].GetInt32() == gacha["gacha_id"].GetInt32() && OnNow(s));
				banners.Add(Banner(100000 + gacha["gacha_id"].GetInt32(), gacha["gacha_id"].GetInt32(), gacha["name"].GetString(), gacha["resource"].GetString(), "GASHA_TOP", "gacha_id", 100 + banners.Count, schedule["valid_from"].GetString(), schedule["valid_to"].GetString()));
			}
			return banners;
		}

		static Dictionary<string, object> Banner(int id, int target, string title, string resource, string page, string key, int order, string from, string to)
		{
			return new Dictionary<string, object> { { "banner_id", id }, { "title", title }, { "resource", resource }, { "transition", page }, { "transition_param", new Dictionary<string, object> { { key, target } } }, { "display_place", 1 }, { "order_no", order }, { "valid_from", from }, { "valid_to", to } };
		}

		[Answers("item/consumable/all")]
		string Items(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			return Answer(user, result, true);
		}
	
		List<int> PanelLevels()
		{
			return MasterRows("m_panel_mission_group").Select(g => g["panel_mission_group_level"].GetInt32()).ToList();
		}

		List<Dictionary<string, JsonElement>> Panels(int level)
		{
			return MasterRows("m_panel_mission").Where(p => p["panel_mission_group_level"].GetInt32() == level).ToList();
		}

		static bool PanelCleared(User user, Dictionary<string, JsonElement> panel)
		{
			user.panelCounts.TryGetValue(panel["panel_mission_id"].GetInt32(), out int count);
			return count >= panel["mission_value"].GetInt32();
		}

		[Answers("panelMission/top", "panelMission/complete/receive")]
		string PanelMissions(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartRewards(user);
			int level = user.panelLevel;
			var reward = new Dictionary<string, object>();
			if (command == "panelMission/complete/receive")
			{
				if (user.panelLevelsReceived.Contains(level) || !Panels(level).All(p => PanelCleared(user, p))) return Error(STATUS_ERROR, "PANEL_MISSION_NOT_COMPLETED", "1");
				var group = MasterRows("m_panel_mission_group").First(g => g["panel_mission_group_level"].GetInt32() == level);
				var got = new List<object>();
				foreach (var row in MasterRows("m_panel_mission_complete_reward"))
					if (row["panel_mission_complete_reward_id"].GetInt32() == group["panel_mission_complete_reward_id"].GetInt32() && row["list_no"].GetInt32() == Number(action, "list_no"))
					{
						int itemId = row["target_id"].GetInt32();
						bool isNew = !user.cards.Contains(itemId);
						Give(user, itemId, row["num"].GetInt32());
						isNew &= user.cards.Contains(itemId);
						got.Add(new Dictionary<string, object> { { "item_id", itemId }, { "item_type", ItemType(itemId) }, { "num", row["num"].GetInt32() }, { "response_param", isNew ? 1 : 0 } });
					}
				if (got.Count == 0) return Error(STATUS_ERROR, "PANEL_MISSION_REWARD_NOT_FOUND", "1");
				user.panelLevelsReceived.Add(level);
				reward["panel_mission_level_complete"] = new object[] { new Dictionary<string, object> { { "panel_mission_group_level", level }, { "item", got } } };
				result["get_items"] = new Dictionary<string, object> { { "item", got } };
				if (PanelLevels().Contains(level + 1)) user.panelLevel = level + 1;
			}
			else
			{
				// The panels cleared since the last look are received now.
				var cleared = new List<object>();
				foreach (var panel in Panels(level))
				{
					int id = panel["panel_mission_id"].GetInt32();
					if (!PanelCleared(user, panel) || !user.panelsReceived.Add(id)) continue;
					var item = MasterRows("m_panel_mission_reward").First(r => r["panel_mission_reward_id"].GetInt32() == panel["panel_mission_reward_id"].GetInt32());
					Give(user, item["item_id"].GetInt32(), item["num"].GetInt32());
					cleared.Add(new Dictionary<string, object> { { "panel_mission_id", id }, { "item", new object[] { new Dictionary<string, object> { { "item_id", item["item_id"].GetInt32() }, { "item_type", ItemType(item["item_id"].GetInt32()) }, { "num", item["num"].GetInt32() } } } } });
				}
				reward["panel_mission_clear"] = cleared;
			}
			var panels = new List<object>();
			foreach (var panel in Panels(user.panelLevel))
			{
				int id = panel["panel_mission_id"].GetInt32();
				user.panelCounts.TryGetValue(id, out int count);
				panels.Add(new Dictionary<string, object> { { "panel_mission_id", id }, { "clear_count", count }, { "is_cleared", PanelCleared(user, panel) }, { "is_received", user.panelsReceived.Contains(id) } });
			}
			result["panel_mission_data"] = panels;
			result["reward"] = reward;
			result["before_level"] = level;
			result["current_level"] = user.panelLevel;
			result["is_completed"] = Panels(user.panelLevel).All(p => PanelCleared(user, p));
			result["is_received"] = user.panelLevelsReceived.Contains(user.panelLevel);
			return Answer(user, result, true);
		}
	}
}
