// Stand-in for the game's server, the apartment group's part: the characters the user holds
// (user_chara: closeness, costume, touches), its costumes, who lives in which room and its interior
// (user_apartment_room) and the interiors held (user_interior_item), in common.user_data; a new
// user's are given as it is made (NewUserCharas, NewUserRooms,
// NewUserInteriors, NewUserCostumes; the land tickets are the run game's NewUserLandTickets). chara/physicalcontact raises the
// touched character's closeness; dormitory/room/enterLeaveRoom moves a character into a room,
// dormitory/get/interior and dormitory/room/setInterior list and set the rooms' interiors;
// dormitory/room/enterLeaveRoomMulti and dormitory/room/change set the whole floor at once;
// chara/costume and chara/costume/change list and change a character's costume; item/commItem/spend
// spends a communication item on a character and keeps the state its effect leaves it in.
// dormitory/top, dormitory/room/enterLeaveRoom and chara/costume/change send released_side_story_ids:
// the user's characters' dormitory side stories released (ReleasedSideStories), read ones not is_loop left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>A new user's characters (m_chara ids), and its rooms (rooms 1, 2 ..., as many as the dormitory has), each with who lives there (a chara id; 0: empty).</summary>
		public readonly List<int> NewUserCharas = new List<int>();
		public readonly List<int> NewUserRooms = new List<int>();
		/// <summary>The costumes (ms_costume item ids) a new user holds besides each of its characters' own (m_chara costume_item_id).</summary>
		public readonly List<int> NewUserCostumes = new List<int>();
		/// <summary>The interiors (m_item of type 3001) a new user holds; its rooms have the first.</summary>
		public readonly List<int> NewUserInteriors = new List<int>();

		public partial class User
		{
			/// <summary>The characters the user holds, by chara id.</summary>
			public readonly SortedDictionary<int, Chara> charas = new SortedDictionary<int, Chara>();
			/// <summary>Whether the new user's characters and rooms were given (on the first answer that tells of them).</summary>
			public bool apartmentGiven;
			/// <summary>Each room's interior (room number to m_item id), and the interiors the user holds.</summary>
			public readonly SortedDictionary<int, int> interiors = new SortedDictionary<int, int>();
			public readonly SortedSet<int> interiorItems = new SortedSet<int>();
			/// <summary>The costumes the user holds (ms_costume item ids).</summary>
			public readonly SortedSet<int> costumes = new SortedSet<int>();
		}

		/// <summary>A character the user holds: its closeness, costume (an ms_costume item id; 0: its m_chara costume) and how often it was touched.</summary>
		public class Chara
		{
			public int closeness;
			public int costume;
			public int touches;
			/// <summary>The state a communication item last left it in (a ResidentSetting state id; 0: none).</summary>
			public int state;
		}

		User Apartment(User user)
		{
			StartApartment(user);
			return user;
		}

		/// <summary>Gives a new user its characters and rooms (NewUserCharas, NewUserRooms), once, as it is made; true when given now.</summary>
		bool StartApartment(User user)
		{
			if (user.apartmentGiven) return false;
			user.apartmentGiven = true;
			foreach (int id in NewUserCharas) { user.charas[id] = new Chara { costume = MasterCostume(id) }; user.costumes.Add(MasterCostume(id)); }
			user.costumes.UnionWith(NewUserCostumes);
			for (int no = 1; no <= NewUserRooms.Count; no++) { user.rooms[no] = NewUserRooms[no - 1]; user.interiors[no] = NewUserInteriors.Count > 0 ? NewUserInteriors[0] : 0; }
			user.interiorItems.UnionWith(NewUserInteriors);
			return true;
		}

		int MasterCostume(int charaId)
		{
			foreach (var row in MasterRows("m_chara"))
				if (row["chara_id"].GetInt32() == charaId) return row["costume_item_id"].GetInt32();
			return 0;
		}

		/// <summary>How much a character's closeness grows when the user touches it (chara/physicalcontact), up to CharaClosenessMax.</summary>
		const int TouchCloseness = 10;
		const int CharaClosenessMax = 1000;

		/// <summary>chara/physicalcontact: the user touched a character it holds: its closeness grows and the touch is counted; no closeness reward (none in the master data).</summary>
		[Answers("chara/physicalcontact")]
		string Touch(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (!Apartment(user).charas.TryGetValue(Number(action, "chara_id"), out Chara chara)) return Error(STATUS_ERROR, "CHARA_NOT_FOUND", "109301");
			chara.closeness = Math.Min(chara.closeness + TouchCloseness, CharaClosenessMax);
			chara.touches++;
			result["result"] = true;
			result["closeness_rewards"] = new object[0];
			return Answer(user, result, true);
		}

		/// <summary>How much a character's closeness grows when the user looks into its room with an item (a dormitory side story read with its use_item_id).</summary>
		const int LookInCloseness = 10;

		/// <summary>A look into a room (sideStory/result with an item): the story's character (m_side_story_dormitory chara_id), if held, grows closer by LookInCloseness, sent as the reward's closeness (item type 11, CHARA_CLOSENESS: the chara id and the points), which the room's result shows.</summary>
		void LookedIn(User user, int storyId, Dictionary<string, object> result)
		{
			var story = MasterRows("m_side_story_dormitory").FirstOrDefault(r => r["side_story_id"].GetInt32() == storyId);
			if (story == null || !Apartment(user).charas.TryGetValue(story["chara_id"].GetInt32(), out Chara chara)) return;
			int before = chara.closeness;
			chara.closeness = Math.Min(chara.closeness + LookInCloseness, CharaClosenessMax);
			SideStoryReward(result)["closeness"] = new List<object> { new Dictionary<string, object> { { "item_type", 11 }, { "item_id", story["chara_id"].GetInt32() }, { "num", chara.closeness - before } } };
		}

		/// <summary>item/commItem/spend: num of a communication item held (item_id) used on the character (charaId) in its room; an item of a state effect (m_item_effect type 200) leaves the character in that state (effect_value, the ResidentSetting state id). Refused for a character not held or more than held.</summary>
		[Answers("item/commItem/spend")]
		string SpendCommunicationItem(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int itemId = Number(action, "item_id"), num = Number(action, "num");
			if (!Apartment(user).charas.TryGetValue(Number(action, "charaId"), out Chara chara)) return Error(STATUS_ERROR, "CHARA_NOT_FOUND", "109301");
			CommunicationItems(user).TryGetValue(itemId, out int held);
			if (num <= 0 || held < num) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			CommunicationItems(user)[itemId] = held - num;
			var item = MasterRows("m_item").FirstOrDefault(r => r["item_id"].GetInt32() == itemId);
			var effect = item == null ? null : MasterRows("m_item_effect").FirstOrDefault(e => e["item_effect_id"].GetInt32() == item["item_effect_id"].GetInt32());
			if (effect != null && effect["effect_type"].GetInt32() == 200) chara.state = effect["effect_value"].GetInt32();
			return Answer(user, result, true);
		}

		/// <summary>dormitory/room/enterLeaveRoom moves the character into the room (out of any other; chara_id 0 empties it); dormitory/get/interior lists the interiors the user holds; dormitory/room/setInterior gives a room one of them. The room changes answer the user's rooms (action.dormitory).</summary>
		[Answers("dormitory/room/enterLeaveRoom", "dormitory/get/interior", "dormitory/room/setInterior")]
		string Dormitory(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int roomNo = Number(action, "room_no");
			Apartment(user);
			switch (command)
			{
			case "dormitory/get/interior":
				result["interior_item_ids"] = new List<int>(user.interiorItems);
				return Answer(user, result);
			case "dormitory/room/enterLeaveRoom":
				int charaId = Number(action, "chara_id");
				if (!user.rooms.ContainsKey(roomNo) || (charaId != 0 && !user.charas.ContainsKey(charaId))) return Error(STATUS_ERROR, "ROOM_INVALID", "109009");
				foreach (int no in new List<int>(user.rooms.Keys))
					if (charaId != 0 && user.rooms[no] == charaId) user.rooms[no] = 0;
				user.rooms[roomNo] = charaId;
				result["released_side_story_ids"] = ReleasedSideStories(user);
				break;
			case "dormitory/room/setInterior":
				int item = Number(action, "item_id");
				if (!user.rooms.ContainsKey(roomNo) || !user.interiorItems.Contains(item)) return Error(STATUS_ERROR, "INTERIOR_INVALID", "1");
				user.interiors[roomNo] = item;
				break;
			}
			result["dormitory"] = new Dictionary<string, object> { { "user_apartment_room", Rooms(user) } };
			return Answer(user, result);
		}

		/// <summary>dormitory/room/enterLeaveRoomMulti (rooms: room_no, chara_id) and dormitory/room/change (each also its interior_item_id): the room settings' whole floor at once; each character sent moves into its room (out of any other, chara_id 0 empties it), and room/change gives each room its interior. Refused for a room not the user's, a character not held or sent twice, or an interior not held. The answer's dormitory is read two ways: the room settings take it as the dormitory's row with its rooms, the apartment's manager as user_data tables, so it holds both.</summary>
		[Answers("dormitory/room/enterLeaveRoomMulti", "dormitory/room/change")]
		string DormitoryRooms(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			Apartment(user);
			var sent = new List<(int no, int chara, int interior)>();
			if (action.TryGetProperty("rooms", out JsonElement rooms) && rooms.ValueKind == JsonValueKind.Array)
				foreach (JsonElement room in rooms.EnumerateArray())
				{
					bool change = command == "dormitory/room/change";
					int no = Number(room, "room_no"), chara = Number(room, "chara_id"), interior = change ? Number(room, "interior_item_id") : user.interiors.GetValueOrDefault(no);
					if (!user.rooms.ContainsKey(no) || (chara != 0 && (!user.charas.ContainsKey(chara) || sent.Any(r => r.chara == chara))) || (change && !user.interiorItems.Contains(interior)))
						return Error(STATUS_ERROR, "ROOM_INVALID", "1");
					sent.Add((no, chara, interior));
				}
			foreach (var room in sent)
			{
				foreach (int no in new List<int>(user.rooms.Keys))
					if (room.chara != 0 && user.rooms[no] == room.chara) user.rooms[no] = 0;
			}
			foreach (var room in sent) { user.rooms[room.no] = room.chara; user.interiors[room.no] = room.interior; }
			result["dormitory"] = new Dictionary<string, object> { { "name", string.Empty }, { "dormitory_id", 1 }, { "exterior_item_id", 0 }, { "rooms", Rooms(user) }, { "user_apartment_room", Rooms(user) } };
			return Answer(user, result);
		}

		/// <summary>chara/costume: the costumes the user holds of the character (its ms_costume rows), none new; chara/costume/change dresses the character in one of them.</summary>
		[Answers("chara/costume", "chara/costume/change")]
		string Costume(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int charaId = Number(action, "chara_id");
			var held = new List<int>();
			foreach (var row in MasterRows("ms_costume"))
				if (row["chara_id"].GetInt32() == charaId && Apartment(user).costumes.Contains(row["item_id"].GetInt32())) held.Add(row["item_id"].GetInt32());
			if (command == "chara/costume")
			{
				result["costume_ids"] = held;
				result["new_costume_ids"] = new object[0];
				return Answer(user, result);
			}
			if (!user.charas.TryGetValue(charaId, out Chara chara) || !held.Contains(Number(action, "costume_id"))) return Error(STATUS_ERROR, "COSTUME_NOT_FOUND", "1");
			chara.costume = Number(action, "costume_id");
			result["released_side_story_ids"] = ReleasedSideStories(user);
			return Answer(user, result, true);
		}

		/// <summary>The ids of the dormitory side stories (m_side_story_dormitory) of the user's characters whose release conditions hold (release_card_id a card held; release_growth_board_id a board with release_growth_panel_id released on it for a card; 0: none), less those read that are not is_loop (the client drops them once read): released_side_story_ids.</summary>
		List<int> ReleasedSideStories(User user)
		{
			bool Read(int id) => user.sideStoriesRead?.ContainsKey(id) ?? NewUserSideStoriesRead.Contains(id);
			return MasterRows("m_side_story_dormitory").Where(r => Apartment(user).charas.ContainsKey(r["chara_id"].GetInt32())
				&& (r["release_card_id"].GetInt32() == 0 || user.cards.Contains(r["release_card_id"].GetInt32()))
				&& (r["release_growth_board_id"].GetInt32() == 0 || user.cardStates.Values.Any(c => c.panels.TryGetValue(r["release_growth_board_id"].GetInt32(), out var panels) && (r["release_growth_panel_id"].GetInt32() == 0 || panels.Contains(r["release_growth_panel_id"].GetInt32()))))
				&& (r["is_loop"].GetBoolean() || !Read(r["side_story_id"].GetInt32())))
				.Select(r => r["side_story_id"].GetInt32()).ToList();
		}

		[UserData]
		void ApartmentUserData(Dictionary<string, object> userData, User user)
		{
			userData["user_chara"] = CharaRows(user);
			userData["user_apartment_room"] = Rooms(user);
			var interiors = new List<object>();
			foreach (int id in user.interiorItems) interiors.Add(new Dictionary<string, object> { { "item_id", id }, { "num", 1 } });
			userData["user_interior_item"] = interiors;
		}

		/// <summary>The user's rooms (user_apartment_room rows): who lives there and its interior.</summary>
		static List<object> Rooms(User user)
		{
			var rows = new List<object>();
			foreach (var room in user.rooms)
			{
				user.interiors.TryGetValue(room.Key, out int interior);
				rows.Add(new Dictionary<string, object> { { "apartment_no", 1 }, { "room_no", room.Key }, { "interior_item_id", interior }, { "chara_id", room.Value }, { "is_introduction", false } });
			}
			return rows;
		}

		List<object> CharaRows(User user)
		{
			var rows = new List<object>();
			foreach (var c in user.charas)
				rows.Add(new Dictionary<string, object>
				{
					{ "chara_id", c.Key }, { "chara_rank", CharaRank(user, c.Key) }, { "closeness", c.Value.closeness }, { "closeness_max", CharaClosenessMax },
					{ "costume_item_id", c.Value.costume }, { "physical_contact_count", c.Value.touches }, { "wish_count", WishCount(user, c.Key) },
					{ "created_at", user.created.ToString("yyyy-MM-dd HH:mm:ss") },
				});
			return rows;
		}
	}
}
