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
		}

		/// <summary>chara/profile (chara_id): the character's secrets and voices as the user has them; readprofile and readvoice keep its released ones read.</summary>
		[Answers("chara/profile", "chara/profile/readprofile", "chara/profile/readvoice")]
		string CharaProfile(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int charaId = Number(action, "chara_id");
			if (!MasterRows("m_chara").Any(r => r["chara_id"].GetInt32() == charaId)) return Error(STATUS_ERROR, "CHARA_NOT_FOUND", "1");
			bool released = MasterRows("m_card").Any(r => r["chara_id"].GetInt32() == charaId && user.cards.Contains(r["item_id"].GetInt32()));
			int card = MasterRows("m_card").Where(r => r["chara_id"].GetInt32() == charaId).Select(r => r["item_id"].GetInt32()).FirstOrDefault();
			// A held character's rank is 1, as user_chara sends it.
			int rank = Apartment(user).charas.ContainsKey(charaId) ? 1 : 0;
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
