// Stand-in for the game's server, the character profile's part (APARTMENT_PROFILE, the page that
// the apartment's focus room, a card's detail and the group lists open): what the user has read of
// a character's secrets (ms_chara_profile rows of type 1) and heard of its profile voices (ms_voice
// rows with register_album). A character's secrets not released by default and its profile voices
// are released once the user holds a card of that character (m_card chara_id), a secret that a
// rank's rank-up reward releases (m_chara_rank, m_chara_rankup_reward reward_type 102) once the
// character has that rank; released and not yet read or heard, they are new. chara/profile answers
// the character's secrets not released by default (profile_info: released, new, the condition: that
// rank, else the character's first card), the new ones (new_profile_ids), its released voices
// (release_voice_ids) and the new ones (new_voice_ids); chara/profile/readprofile and
// chara/profile/readvoice keep the character's released secrets read and voices heard.
// A character's rank (from 1, sent as user_chara's chara_rank) rises by a released growth board panel's
// rank-up (m_growth_board_panel_reward reward_type 101 of its group: the card's character by target_value,
// up to its last m_chara_rank row); each rank reached gives its m_chara_rankup_reward items (reward_type 1)
// and its secret (102, by the rank), and its m_chara_rank attribute bonus goes on the character's cards
// (user_card attr_*_chara).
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
			/// <summary>The secrets (ms_chara_profile ids) the user has read and the profile voices (ms_voice ids) it has heard.</summary>
			public readonly SortedSet<int> profilesRead = new SortedSet<int>();
			public readonly SortedSet<int> voicesHeard = new SortedSet<int>();
			/// <summary>The characters' ranks above 1 (chara id to rank).</summary>
			public readonly Dictionary<int, int> charaRanks = new Dictionary<int, int>();
		}

		static int CharaRank(User user, int charaId)
		{
			return user.charaRanks.GetValueOrDefault(charaId, 1);
		}

		/// <summary>A rank-up panel raises the card's character by its ranks, each rank reached giving its rank-up reward items.</summary>
		void RaiseCharaRank(User user, int cardId, int ranks)
		{
			int charaId = CardRow(cardId)["chara_id"].GetInt32();
			for (int i = 0; i < ranks; i++)
			{
				var next = CharaRankRow(charaId, CharaRank(user, charaId) + 1);
				if (next == null) break;
				user.charaRanks[charaId] = next["chara_rank"].GetInt32();
				foreach (var reward in MasterRows("m_chara_rankup_reward").Where(w => w["rankup_reward_group_id"].GetInt32() == next["rankup_reward_group_id"].GetInt32() && w["reward_type"].GetInt32() == 1))
					Give(user, reward["target_id"].GetInt32(), reward["num"].GetInt32());
			}
		}

		Dictionary<string, JsonElement> CharaRankRow(int charaId, int rank)
		{
			return MasterRows("m_chara_rank").FirstOrDefault(r => r["chara_id"].GetInt32() == charaId && r["chara_rank"].GetInt32() == rank);
		}

		/// <summary>Each card's character's rank bonus (attr_*_chara).</summary>
		[UserData]
		void CharaRankUserData(Dictionary<string, object> userData, User user)
		{
			foreach (Dictionary<string, object> row in (List<object>)userData["user_card"])
			{
				int charaId = CardRow((int)row["item_id"])["chara_id"].GetInt32();
				var rank = CharaRankRow(charaId, CharaRank(user, charaId));
				foreach (string colour in new[] { "red", "yellow", "blue" }) row["attr_" + colour + "_chara"] = rank == null ? 0 : rank["attr_" + colour].GetInt32();
			}
		}

		/// <summary>chara/profile (chara_id): the character's secrets and voices as the user has them; readprofile and readvoice keep its released ones read.</summary>
		[Answers("chara/profile", "chara/profile/readprofile", "chara/profile/readvoice")]
		string CharaProfile(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int charaId = Number(action, "chara_id");
			if (!MasterRows("m_chara").Any(r => r["chara_id"].GetInt32() == charaId)) return Error(STATUS_ERROR, "CHARA_NOT_FOUND", "1");
			bool released = MasterRows("m_card").Any(r => r["chara_id"].GetInt32() == charaId && user.cards.Contains(r["item_id"].GetInt32()));
			int card = MasterRows("m_card").Where(r => r["chara_id"].GetInt32() == charaId).Select(r => r["item_id"].GetInt32()).FirstOrDefault();
			// A held character's rank, as user_chara sends it.
			int rank = Apartment(user).charas.ContainsKey(charaId) ? CharaRank(user, charaId) : 0;
			var secrets = MasterRows("ms_chara_profile")
				.Where(r => r["chara_id"].GetInt32() == charaId && r["type"].GetInt32() == 1 && !r["is_default_released"].GetBoolean())
				.Select(r => r["profile_id"].GetInt32()).ToList();
			// The rank whose rank-up reward releases a secret (0: none).
			Func<int, int> rankOf = id => MasterRows("m_chara_rank").Where(r => r["chara_id"].GetInt32() == charaId)
				.Where(r => MasterRows("m_chara_rankup_reward").Any(w => w["rankup_reward_group_id"].GetInt32() == r["rankup_reward_group_id"].GetInt32() && w["reward_type"].GetInt32() == 102 && w["target_id"].GetInt32() == id))
				.Select(r => r["chara_rank"].GetInt32()).FirstOrDefault();
			Func<int, bool> isReleased = id => rankOf(id) > 0 ? rank >= rankOf(id) : released;
			var voices = released
				? MasterRows("ms_voice").Where(r => r["chara_id"].GetInt32() == charaId && r["register_album"].GetInt32() == 1).Select(r => r["voice_id"].GetInt32()).ToList()
				: new List<int>();
			switch (command)
			{
			case "chara/profile/readprofile":
				user.profilesRead.UnionWith(secrets.Where(isReleased));
				return Answer(user, result);
			case "chara/profile/readvoice":
				user.voicesHeard.UnionWith(voices);
				return Answer(user, result);
			}
			// Only the condition that holds is sent: the client takes a condition's key as its flag.
			result["profile_info"] = secrets.Select(id => (object)new Dictionary<string, object>
			{
				{ "profile_id", id }, { "is_released", isReleased(id) }, { "is_new", isReleased(id) && !user.profilesRead.Contains(id) },
				{ "is_chara_rank_condition", rankOf(id) > 0 }, { "is_growth_borad_condition", rankOf(id) == 0 },
				{ rankOf(id) > 0 ? "condition_chara_rank" : "condition_growth_bord", rankOf(id) > 0 ? rankOf(id) : card },
			}).ToList();
			result["new_profile_ids"] = secrets.Where(id => isReleased(id) && !user.profilesRead.Contains(id)).ToList();
			result["release_voice_ids"] = voices;
			result["new_voice_ids"] = voices.Where(id => !user.voicesHeard.Contains(id)).ToList();
			return Answer(user, result);
		}
	}
}
