// Stand-in for the game's server, the apartment group's part: the characters the user holds
// (user_chara: closeness, costume, touches) and who lives in which room (user_apartment_room), in
// common.user_data.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>A new user's characters (m_chara ids), and its rooms (rooms 1, 2 ..., as many as the dormitory has), each with who lives there (a chara id; 0: empty).</summary>
		public readonly List<int> NewUserCharas = new List<int>();
		public readonly List<int> NewUserRooms = new List<int>();
		/// <summary>The interior (an m_item of type 3001) a new user's rooms have, which it holds.</summary>
		public int NewUserInterior;

		public partial class User
		{
			/// <summary>The characters the user holds, by chara id.</summary>
			public readonly SortedDictionary<int, Chara> charas = new SortedDictionary<int, Chara>();
			/// <summary>Whether the new user's characters and rooms were given (on the first answer that tells of them).</summary>
			public bool apartmentGiven;
			/// <summary>Each room's interior (room number to m_item id), and the interiors the user holds.</summary>
			public readonly SortedDictionary<int, int> interiors = new SortedDictionary<int, int>();
			public readonly SortedSet<int> interiorItems = new SortedSet<int>();
		}

		/// <summary>A character the user holds: its closeness, costume (an ms_costume item id; 0: its m_chara costume) and how often it was touched.</summary>
		public class Chara
		{
			public int closeness;
			public int costume;
			public int touches;
		}

		User Apartment(User user)
		{
			StartApartment(user);
			return user;
		}

		/// <summary>Gives a new user its characters, rooms (NewUserCharas, NewUserRooms) and land tickets, once, before the server first tells of them; true when given now.</summary>
		bool StartApartment(User user)
		{
			if (user.apartmentGiven) return false;
			user.apartmentGiven = true;
			if (NewUserFortuneTickets > 0) user.consumableItems[FortuneTicket] = user.consumableItems.GetValueOrDefault(FortuneTicket) + NewUserFortuneTickets;
			foreach (int id in NewUserCharas) user.charas[id] = new Chara { costume = MasterCostume(id) };
			for (int no = 1; no <= NewUserRooms.Count; no++) { user.rooms[no] = NewUserRooms[no - 1]; user.interiors[no] = NewUserInterior; }
			if (NewUserInterior != 0) user.interiorItems.Add(NewUserInterior);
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
			if (!Apartment(user).charas.TryGetValue(Number(action, "chara_id"), out Chara chara)) return Error(STATUS_ERROR, "CHARA_NOT_FOUND", "1");
			chara.closeness = Math.Min(chara.closeness + TouchCloseness, CharaClosenessMax);
			chara.touches++;
			result["result"] = true;
			result["closeness_rewards"] = new object[0];
			return Answer(user, result, true);
		}

		[UserData]
		void ApartmentUserData(Dictionary<string, object> userData, User user)
		{
			// The first user_data was written before the new user's tickets were given: written again.
			if (StartApartment(user)) userData["user_consumable_item"] = ConsumableItems(user);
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
					{ "chara_id", c.Key }, { "chara_rank", 1 }, { "closeness", c.Value.closeness }, { "closeness_max", CharaClosenessMax },
					{ "costume_item_id", c.Value.costume }, { "physical_contact_count", c.Value.touches }, { "wish_count", 0 },
					{ "created_at", user.created.ToString("yyyy-MM-dd HH:mm:ss") },
				});
			return rows;
		}
	}
}
