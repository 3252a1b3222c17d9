// Stand-in for the game's server, the outing's part: two of the user's characters go out to a spot
// of m_outing_spot for the minutes of its m_outing_time (level 1); the user may shorten it with AP
// (10 minutes an AP, as the client counts them); once it is over its result gives the spot's
// rewards (m_outing_reward, drawn by rate, reward_num_min..max of them) into the user's items (Give)
// and adds the spot's friendship_add to the two characters' friendship, each toward the other (kept
// per user, sent in user_data chara_friendship and in get_items friendship).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>The minutes an AP takes off an outing (outing/shortening).</summary>
		const int OutingMinutesAnAp = 10;

		public partial class User
		{
			/// <summary>The user's outing (the last one; null: never went out).</summary>
			public Outing outing;
			/// <summary>The characters' friendship: (chara, partner) to its points (none: 0).</summary>
			public readonly Dictionary<(int chara, int partner), int> friendship = new Dictionary<(int chara, int partner), int>();
		}

		/// <summary>The friendship's m_item (type CHARA_FRIENDSHIP), as get_items friendship names it.</summary>
		const int FriendshipItem = 12;

		/// <summary>An outing: the spot, the two characters, when it started and ends, whether its result was taken.</summary>
		public class Outing
		{
			public int spot;
			public int chara1;
			public int chara2;
			public DateTime start;
			public DateTime end;
			public bool finished;
		}

		[Answers("outing/go", "outing/shortening", "outing/result")]
		string OutingAnswer(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			Outing outing = user.outing;
			bool out_ = outing != null && !outing.finished;
			switch (command)
			{
			case "outing/go":
				int c1 = Number(action, "chara_id_1"), c2 = Number(action, "chara_id_2"), spot = Number(action, "spot_id");
				Dictionary<string, JsonElement> spotRow = MasterRows("m_outing_spot").Find(r => r["map_spot_id"].GetInt32() == spot);
				if (out_) return Error(STATUS_ERROR, "OUTING_ALREADY", "110002");
				if (spotRow == null || c1 == c2 || !Apartment(user).charas.ContainsKey(c1) || !user.charas.ContainsKey(c2)) return Error(STATUS_ERROR, "OUTING_INVALID", "110003");
				var time = MasterRows("m_outing_time").Find(r => r["outing_time_id"].GetInt32() == spotRow["outing_time_id"].GetInt32() && r["outing_time_level"].GetInt32() == 1);
				user.outing = outing = new Outing { spot = spot, chara1 = c1, chara2 = c2, start = DateTime.Now };
				outing.end = outing.start.AddMinutes(time != null ? time["outing_minute"].GetInt32() : 0);
				break;
			case "outing/shortening":
				int ap = Number(action, "spend_ap_num");
				if (!out_ || ap <= 0) return Error(STATUS_ERROR, "OUTING_NOT_FOUND", "110001");
				RecoverAp(user);
				if (ap > user.ap) return Error(STATUS_ERROR, "AP_SHORTAGE", "110009");
				SpendAp(user, ap);
				outing.end = outing.end.AddMinutes(-ap * OutingMinutesAnAp);
				break;
			case "outing/result":
				if (!out_ || outing.end > DateTime.Now) return Error(STATUS_ERROR, "OUTING_NOT_FINISHED", "1");
				outing.finished = true;
				result["get_items"] = new Dictionary<string, object> { { "item", OutingRewards(user, outing.spot) }, { "friendship", OutingFriendship(user, outing) } };
				break;
			}
			result["outing_data"] = OutingData(outing);
			return Answer(user, result, true);
		}

		/// <summary>Draws the spot's rewards (reward_num_min..max draws from its m_outing_reward rows, weighted by rate) and gives them to the user.</summary>
		List<object> OutingRewards(User user, int spot)
		{
			var items = new List<object>();
			var spotRow = MasterRows("m_outing_spot").Find(r => r["map_spot_id"].GetInt32() == spot);
			var lots = MasterRows("m_outing_reward").FindAll(r => r["reward_id"].GetInt32() == spotRow["reward_id"].GetInt32());
			int total = 0;
			foreach (var lot in lots) total += lot["rate"].GetInt32();
			int draws = total <= 0 ? 0 : Random.Shared.Next(spotRow["reward_num_min"].GetInt32(), spotRow["reward_num_max"].GetInt32() + 1);
			for (int i = 0; i < draws; i++)
			{
				int roll = Random.Shared.Next(total);
				foreach (var lot in lots)
				{
					if ((roll -= lot["rate"].GetInt32()) >= 0) continue;
					int id = lot["item_id"].GetInt32(), num = lot["num"].GetInt32();
					Give(user, id, num);
					items.Add(new Dictionary<string, object> { { "item_id", id }, { "num", num } });
					break;
				}
			}
			return items;
		}

		/// <summary>Adds the spot's friendship_add to the pair's friendship, each toward the other; the get_items friendship entries (the pair, the points added: the client has the points before).</summary>
		List<object> OutingFriendship(User user, Outing outing)
		{
			int add = MasterRows("m_outing_spot").Find(r => r["map_spot_id"].GetInt32() == outing.spot)["friendship_add"].GetInt32();
			var got = new List<object>();
			foreach (var pair in new[] { (outing.chara1, outing.chara2), (outing.chara2, outing.chara1) })
			{
				user.friendship[pair] = user.friendship.GetValueOrDefault(pair) + add;
				got.Add(new Dictionary<string, object> { { "item_id", FriendshipItem }, { "item_type", FriendshipItem }, { "chara_id_1", pair.Item1 }, { "chara_id_2", pair.Item2 }, { "num", add } });
			}
			return got;
		}

		static Dictionary<string, object> OutingData(Outing outing)
		{
			const string format = "yyyy-MM-dd HH:mm:ss";
			return new Dictionary<string, object>
			{
				{ "dormitory_no", 1 }, { "map_spot_id", outing.spot }, { "chara_id_1", outing.chara1 }, { "chara_id_2", outing.chara2 }, { "outing_time_level", 1 },
				{ "outing_start_time", outing.start.ToString(format) }, { "outing_end_time", outing.end.ToString(format) }, { "receive_limit_time", outing.end.AddDays(1).ToString(format) },
				{ "is_finished", outing.finished },
			};
		}

		[UserData]
		void OutingUserData(Dictionary<string, object> userData, User user)
		{
			if (user.outing != null) userData["user_outing"] = OutingData(user.outing);
			var friendship = new List<object>();
			foreach (var f in user.friendship) friendship.Add(new Dictionary<string, object> { { "chara_id", f.Key.chara }, { "partner_chara_id", f.Key.partner }, { "friendship_point", f.Value } });
			userData["user_chara_friendship"] = friendship;
		}
	}
}
