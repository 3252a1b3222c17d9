// Stand-in for the game's server, the sharing part of the commu group (COMMU_TOP): each user's ask
// for a birthstone (a growth item of m_growth_item; how many it may receive: m_scrounge's row of the
// user's contribution_max_count, by the item's size), its chosen birthstone month (category), its
// contribution and its records, kept per user.
// scrounge/top sends the user's sharing state (scrounge_info), its worn avatar, the sharing rules
//   (ScroungeDefine) and the other users' open asks of the chosen month (and its friends' of any
//   month) in target_array, each a friend row with the ask; the first after the user's ask is over
//   (its time out, or all it may take received) tells it once (is_scrouonge_end, is_receive, the
//   users who gave in sharing_users, what they gave in get_items) and closes it; scrounge/category/change chooses the
//   month and answers the same list; scrounge/send asks for an item for receive_effective_minute
//   (one ask at a time); scrounge/sharing (user_id, item_id, num) gives that many of the user's
//   growth items to the asker (up to what the ask still takes), records it on both sides and adds
//   ShareContribution an item to the sharer's contribution (capped daily at contribution_max_daily;
//   contribution_max fills the gauge, counted in contribution_max_count), answering as scrounge/top
//   with the user's user_data; scrounge/record/receive and scrounge/record/sharing list the shares the
//   user received and gave, latest first.
// Dormitory sets (APARTMENT_SETTING_ROOM_LIST): each user has DormitoryDeckSlots sets (deck_no from 1,
//   empty and named セット<n> at first: each room no one's, with the rooms' first interior), each who
//   lives in which room with its interior;
//   dormitory/deck/top lists them; dormitory/deck/set saves the rooms sent (characters and interiors
//   the user holds, each character in one room) under a set and its name, dormitory/deck/rename renames
//   one (both answer it as update_deck); dormitory/deck/apply moves the user's characters and interiors
//   into the rooms as the set says (refused while an outing is on) and answers the dormitory with its rooms.
// Glitter: while two characters are out (an outing not yet over), each of their rooms glitters
//   (user_glitter in user_data: the room and the character); glitter/collect (room_no) takes it
//   once for that outing and gives GlitterItem (get_items).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>The sharing rules that scrounge/top sends: how long an ask lasts (minutes), the contribution gauge's size (the client wraps it at 100) and its daily cap.</summary>
		static readonly Dictionary<string, object> ScroungeDefine = new Dictionary<string, object> { { "receive_effective_minute", 1440 }, { "contribution_max", 100 }, { "contribution_max_daily", 20 } };
		/// <summary>The contribution a sharer earns for each item it gives.</summary>
		const int ShareContribution = 2;
		const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public partial class User
		{
			/// <summary>The user's ask: the growth item (0: none), how many it may receive, how many it got, when it started and ends.</summary>
			public int askItem, askNum, askReceived;
			public DateTime askStart, askEnd;
			/// <summary>The birthstone month the user chose to see the asks of (0: none yet).</summary>
			public int scroungeCategory;
			/// <summary>The user's contribution: its total on the gauge, today's part (of the day contributionDay), how often the gauge was filled.</summary>
			public int contributionTotal, contributionDaily, contributionMaxCount;
			public DateTime contributionDay;
			/// <summary>The shares the user received and gave, in order.</summary>
			public readonly List<Share> sharesReceived = new List<Share>();
			public readonly List<Share> sharesGiven = new List<Share>();
		}

		/// <summary>A share: the other user (who gave or got it), the item, how many, the contribution it earned, when.</summary>
		public class Share
		{
			public User other;
			public int item, num, contribution;
			public DateTime at;
		}

		/// <summary>How many dormitory sets each user has, and the longest name of one.</summary>
		const int DormitoryDeckSlots = 3;
		const int DeckNameMax = 10;

		public partial class User
		{
			/// <summary>The dormitory sets (deck_no from 1), made empty the first time they are asked for.</summary>
			public readonly List<Deck> decks = new List<Deck>();
		}

		/// <summary>A dormitory set: its name, who lives in each room (room number to chara id) and each room's interior.</summary>
		public class Deck
		{
			public string name = string.Empty;
			public readonly SortedDictionary<int, int> rooms = new SortedDictionary<int, int>();
			public readonly SortedDictionary<int, int> interiors = new SortedDictionary<int, int>();
		}

		Dictionary<string, object> DeckRow(User user, int deckNo)
		{
			Deck deck = user.decks[deckNo - 1];
			var rooms = new List<object>();
			foreach (var room in deck.rooms)
				rooms.Add(new Dictionary<string, object> { { "apartment_no", 1 }, { "room_no", room.Key }, { "interior_item_id", deck.interiors.GetValueOrDefault(room.Key) }, { "chara_id", room.Value }, { "is_introduction", false } });
			return new Dictionary<string, object> { { "user_Id", int.Parse(user.userId) }, { "deck_no", deckNo }, { "name", deck.name }, { "rooms", rooms } };
		}

		[Answers("dormitory/deck/top", "dormitory/deck/set", "dormitory/deck/rename", "dormitory/deck/apply")]
		string Decks(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			Apartment(user);
			while (user.decks.Count < DormitoryDeckSlots)
			{
				// An empty set lists each of the user's rooms, no one in it, with the rooms' first interior (the set list shows every room of a set).
				var empty = new Deck { name = "セット" + (user.decks.Count + 1) };
				foreach (int no in user.rooms.Keys) { empty.rooms[no] = 0; empty.interiors[no] = NewUserInteriors.FirstOrDefault(); }
				user.decks.Add(empty);
			}
			if (command == "dormitory/deck/top")
			{
				result["deck_list"] = Enumerable.Range(1, user.decks.Count).Select(no => (object)DeckRow(user, no)).ToList();
				return Answer(user, result);
			}
			int deckNo = Number(action, "deck_no");
			if (deckNo < 1 || deckNo > user.decks.Count) return Error(STATUS_ERROR, "DECK_NOT_FOUND", "1");
			Deck deck = user.decks[deckNo - 1];
			string name = Text(action, "name");
			switch (command)
			{
			case "dormitory/deck/set":
				var rooms = new SortedDictionary<int, int>();
				var interiors = new SortedDictionary<int, int>();
				if (action.TryGetProperty("rooms", out JsonElement sent) && sent.ValueKind == JsonValueKind.Array)
					foreach (JsonElement room in sent.EnumerateArray())
					{
						int no = Number(room, "room_no"), chara = Number(room, "chara_id"), interior = Number(room, "interior_item_id");
						if (!user.rooms.ContainsKey(no) || (chara != 0 && (!user.charas.ContainsKey(chara) || rooms.ContainsValue(chara))) || (interior != 0 && !user.interiorItems.Contains(interior)))
							return Error(STATUS_ERROR, "DECK_INVALID", "109009");
						rooms[no] = chara;
						interiors[no] = interior;
					}
				if (string.IsNullOrEmpty(name) || name.Length > DeckNameMax) return Error(STATUS_ERROR, "DECK_NAME_INVALID", string.IsNullOrEmpty(name) ? "3001" : "3003");
				deck.name = name;
				deck.rooms.Clear();
				deck.interiors.Clear();
				foreach (var room in rooms) { deck.rooms[room.Key] = room.Value; deck.interiors[room.Key] = interiors[room.Key]; }
				break;
			case "dormitory/deck/rename":
				if (string.IsNullOrEmpty(name) || name.Length > DeckNameMax) return Error(STATUS_ERROR, "DECK_NAME_INVALID", string.IsNullOrEmpty(name) ? "3001" : "3003");
				deck.name = name;
				break;
			case "dormitory/deck/apply":
				if (user.outing != null && !user.outing.finished) return Error(STATUS_ERROR, "DECK_OUTING", "110002");
				foreach (var room in deck.rooms)
				{
					foreach (int no in user.rooms.Keys.ToList())
						if (room.Value != 0 && user.rooms[no] == room.Value) user.rooms[no] = 0;
					user.rooms[room.Key] = room.Value;
					user.interiors[room.Key] = deck.interiors[room.Key];
				}
				result["dormitory"] = new Dictionary<string, object> { { "name", string.Empty }, { "dormitory_id", 1 }, { "exterior_item_id", 0 }, { "rooms", Rooms(user) } };
				return Answer(user, result);
			}
			result["update_deck"] = DeckRow(user, deckNo);
			return Answer(user, result);
		}

		/// <summary>What collecting a room's glitter gives (an item id, how many).</summary>
		static readonly (int item, int num) GlitterItem = (401001, 1);

		public partial class User
		{
			/// <summary>The glitter collected: the outing's start and the character whose room it was.</summary>
			public readonly HashSet<(DateTime, int)> glitterCollected = new HashSet<(DateTime, int)>();
		}

		/// <summary>The rooms that glitter now: those of the characters out on an outing not over, not yet collected (room number to chara id).</summary>
		static Dictionary<int, int> Glitter(User user)
		{
			var rooms = new Dictionary<int, int>();
			var outing = user.outing;
			if (outing == null || outing.finished || outing.end <= DateTime.Now) return rooms;
			foreach (var room in user.rooms)
				if (room.Value != 0 && (room.Value == outing.chara1 || room.Value == outing.chara2) && !user.glitterCollected.Contains((outing.start, room.Value))) rooms[room.Key] = room.Value;
			return rooms;
		}

		[UserData]
		void GlitterUserData(Dictionary<string, object> userData, User user)
		{
			userData["user_glitter"] = Glitter(user).Select(g => (object)new Dictionary<string, object>
			{
				{ "glitter_no", g.Value }, { "dormitory_no", 1 }, { "room_no", g.Key }, { "chara_id", g.Value }, { "valid_from", user.outing.start.ToString(DateFormat) },
			}).ToList();
		}

		[Answers("glitter/collect")]
		string CollectGlitter(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (!Glitter(user).TryGetValue(Number(action, "room_no"), out int chara)) return Error(STATUS_ERROR, "GLITTER_NOT_FOUND", "111002");
			user.glitterCollected.Add((user.outing.start, chara));
			if (GrowthItem(GlitterItem.item) != null) user.growthItems[GlitterItem.item] = user.growthItems.GetValueOrDefault(GlitterItem.item) + GlitterItem.num;
			else Give(user, GlitterItem.item, GlitterItem.num);
			result["get_items"] = new Dictionary<string, object> { { "item", new object[] { new Dictionary<string, object> { { "item_id", GlitterItem.item }, { "num", GlitterItem.num } } } } };
			return Answer(user, result, true);
		}

		/// <summary>The growth item's master row (m_growth_item), or null.</summary>
		Dictionary<string, JsonElement> GrowthItem(int itemId)
		{
			return MasterRows("m_growth_item").FirstOrDefault(r => r["item_id"].GetInt32() == itemId);
		}

		/// <summary>How many of an item an ask of the user may receive: m_scrounge's row at the user's contribution_max_count (wrapped as the client wraps it), its column of the item's size.</summary>
		int ReceiveMax(User user, Dictionary<string, JsonElement> growthItem)
		{
			var rows = MasterRows("m_scrounge");
			int index = user.contributionMaxCount % (rows.Count + 1);
			var row = rows.FirstOrDefault(r => r["contribution_max_count"].GetInt32() == index);
			string column = "scrounge_" + growthItem["size"].GetString().ToLowerInvariant();
			return row != null && row.ContainsKey(column) ? row[column].GetInt32() : 0;
		}

		static bool AskOpen(User user)
		{
			return user.askItem != 0 && user.askEnd > DateTime.Now && user.askReceived < user.askNum;
		}

		Dictionary<string, object> ScroungeInfo(User user)
		{
			if (user.contributionDay != DateTime.Today) { user.contributionDay = DateTime.Today; user.contributionDaily = 0; }
			bool asking = user.askItem != 0 && user.askEnd > DateTime.Now;
			return new Dictionary<string, object>
			{
				{ "item_id", asking ? user.askItem : 0 }, { "remaining_num", asking ? user.askNum - user.askReceived : 0 }, { "category_id", user.scroungeCategory },
				{ "receive_start_date", asking ? user.askStart.ToString(DateFormat) : "0000-00-00 00:00:00" }, { "receive_end_date", asking ? user.askEnd.ToString(DateFormat) : "0000-00-00 00:00:00" },
				{ "is_exist_sharing", asking && user.askReceived > 0 }, { "contribution_total", user.contributionTotal }, { "contribution_daily", user.contributionDaily },
				{ "contribution_max_count", user.contributionMaxCount },
			};
		}

		/// <summary>The other users' open asks that the user sees: those for a birthstone of its chosen month, and its friends' of any month; each a friend row with the ask.</summary>
		List<object> Asks(User user)
		{
			var rows = new List<object>();
			foreach (User other in users.Values.OrderBy(u => int.Parse(u.userId)))
			{
				if (other == user || !AskOpen(other)) continue;
				var item = GrowthItem(other.askItem);
				if (item == null || (item["category_id"].GetInt32() != user.scroungeCategory && FriendStatus(user, other) != "friend")) continue;
				var row = SharingRow(user, other);
				row["item_id"] = other.askItem;
				row["receive_num"] = other.askReceived;
				row["scrounge_num"] = other.askNum;
				row["get_contribution"] = ShareContribution;
				row["receive_start_date"] = other.askStart.ToString(DateFormat);
				row["receive_end_date"] = other.askEnd.ToString(DateFormat);
				row["costume_item_id"] = 0;
				rows.Add(row);
			}
			return rows;
		}

		[Answers("scrounge/top", "scrounge/category/change", "scrounge/send", "scrounge/sharing", "scrounge/record/receive", "scrounge/record/sharing")]
		string Scrounge(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			switch (command)
			{
			case "scrounge/category/change":
				if (Number(action, "category_id") < 1 || Number(action, "category_id") > 12) return Error(STATUS_ERROR, "CATEGORY_INVALID", "1");
				user.scroungeCategory = Number(action, "category_id");
				result["scrounge_info"] = ScroungeInfo(user);
				result["target_array"] = Asks(user);
				return Answer(user, result);
			case "scrounge/send":
				var asked = GrowthItem(Number(action, "item_id"));
				if (asked == null || (user.askItem != 0 && user.askEnd > DateTime.Now)) return Error(STATUS_ERROR, "SCROUNGE_INVALID", asked == null ? "1" : "122012");
				user.askItem = Number(action, "item_id");
				user.askNum = ReceiveMax(user, asked);
				user.askReceived = 0;
				user.askStart = DateTime.Now;
				user.askEnd = user.askStart.AddMinutes((int)ScroungeDefine["receive_effective_minute"]);
				result["scrounge_info"] = ScroungeInfo(user);
				return Answer(user, result);
			case "scrounge/sharing":
				User asker = UserById(Number(action, "user_id"));
				int itemId = Number(action, "item_id"), num = Number(action, "num");
				if (asker == null || asker == user || !AskOpen(asker) || asker.askItem != itemId || num < 1 || num > asker.askNum - asker.askReceived || user.growthItems.GetValueOrDefault(itemId) < num)
					return Error(STATUS_ERROR, "SCROUNGE_SHARING_INVALID", user.growthItems.GetValueOrDefault(itemId) < num ? "122021" : "1");
				ScroungeInfo(user);
				user.growthItems[itemId] -= num;
				asker.growthItems[itemId] = asker.growthItems.GetValueOrDefault(itemId) + num;
				asker.askReceived += num;
				int earned = Math.Min(num * ShareContribution, Math.Max((int)ScroungeDefine["contribution_max_daily"] - user.contributionDaily, 0));
				user.contributionDaily += earned;
				user.contributionTotal += earned;
				if (user.contributionTotal >= (int)ScroungeDefine["contribution_max"]) { user.contributionTotal -= (int)ScroungeDefine["contribution_max"]; user.contributionMaxCount++; }
				user.sharesGiven.Add(new Share { other = asker, item = itemId, num = num, contribution = earned, at = DateTime.Now });
				asker.sharesReceived.Add(new Share { other = user, item = itemId, num = num, contribution = earned, at = DateTime.Now });
				goto case "scrounge/top";
			case "scrounge/top":
				if (command == "scrounge/top" && user.askItem != 0 && !AskOpen(user))
				{
					// The user's ask is over (its time out, or all it may take received): told once, with who gave it what, then closed.
					var shares = user.sharesReceived.Where(s => s.at >= user.askStart).ToList();
					result["is_scrouonge_end"] = true;
					result["is_receive"] = shares.Count > 0;
					result["sharing_users"] = shares.Select(s => s.other).Distinct().Select(u => (object)SharingRow(user, u)).ToList();
					result["get_items"] = new Dictionary<string, object> { { "item", shares.Count == 0 ? new object[0] : new object[] { new Dictionary<string, object> { { "item_id", user.askItem }, { "item_type", ItemType(user.askItem) }, { "num", user.askReceived } } } } };
					user.askItem = 0;
				}
				result["scrounge_info"] = ScroungeInfo(user);
				result["avatar_data"] = Worn(user);
				result["define"] = ScroungeDefine;
				result["target_array"] = Asks(user);
				return Answer(user, result, command == "scrounge/sharing");
			case "scrounge/record/receive":
				result["receive_records"] = Records(user, user.sharesReceived);
				return Answer(user, result);
			case "scrounge/record/sharing":
				result["sharing_records"] = Records(user, user.sharesGiven);
				return Answer(user, result);
			}
			return null;
		}

		/// <summary>Another user as the sharing lists show it: its friend row, its card shown the favourite or, if it chose none, its first card (the lists show a card for each user).</summary>
		Dictionary<string, object> SharingRow(User user, User other)
		{
			var row = FriendRow(user, other);
			if (other.favoriteCard == 0 && other.cards.Count > 0) row["favorite_card_item_id"] = other.cards[0];
			return row;
		}

		/// <summary>Share records, latest first: the other user's friend row with the item, number, contribution and time (the received ones acquired: the items were given at once).</summary>
		List<object> Records(User user, List<Share> shares)
		{
			var rows = new List<object>();
			for (int i = shares.Count - 1; i >= 0; i--)
			{
				var row = SharingRow(user, shares[i].other);
				row["item_id"] = shares[i].item;
				row["num"] = shares[i].num;
				row["contribution"] = shares[i].contribution;
				row["date_time"] = shares[i].at.ToString(DateFormat);
				row["acquired"] = shares == user.sharesReceived;
				rows.Add(row);
			}
			return rows;
		}
	}
}
