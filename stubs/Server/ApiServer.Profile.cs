// Stand-in for the game's server, the character profile's part (APARTMENT_PROFILE, the page that
// the apartment's focus room, a card's detail and the group lists open): what the user has read of
// a character's secrets (ms_chara_profile rows of type 1) and heard of its profile voices (ms_voice
// rows with register_album). A character's secrets not released by default and its profile voices
// are released once the user holds a card of that character (m_card chara_id); released and not yet
// read or heard, they are new. chara/profile answers the character's secrets not released by
// default (profile_info: released, new), the new ones (new_profile_ids), its released voices
// (release_voice_ids) and the new ones (new_voice_ids); chara/profile/readprofile and
// chara/profile/readvoice keep the character's released secrets read and voices heard.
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
			var secrets = MasterRows("ms_chara_profile")
				.Where(r => r["chara_id"].GetInt32() == charaId && r["type"].GetInt32() == 1 && !r["is_default_released"].GetBoolean())
				.Select(r => r["profile_id"].GetInt32()).ToList();
			var voices = released
				? MasterRows("ms_voice").Where(r => r["chara_id"].GetInt32() == charaId && r["register_album"].GetInt32() == 1).Select(r => r["voice_id"].GetInt32()).ToList()
				: new List<int>();
			switch (command)
			{
			case "chara/profile/readprofile":
				if (released) user.profilesRead.UnionWith(secrets);
				return Answer(user, result);
			case "chara/profile/readvoice":
				user.voicesHeard.UnionWith(voices);
				return Answer(user, result);
			}
			result["profile_info"] = secrets.Select(id => (object)new Dictionary<string, object>
			{
				{ "profile_id", id }, { "is_released", released }, { "is_new", released && !user.profilesRead.Contains(id) },
				{ "is_chara_rank_condition", false }, { "is_growth_borad_condition", false },
			}).ToList();
			result["new_profile_ids"] = released ? secrets.Where(id => !user.profilesRead.Contains(id)).ToList() : new List<int>();
			result["release_voice_ids"] = voices;
			result["new_voice_ids"] = voices.Where(id => !user.voicesHeard.Contains(id)).ToList();
			return Answer(user, result);
		}
	}
}
