// Stand-in for the game's server, the studio characters' motions (STUDIO_TOP, STUDIO_CHARA_DETAIL):
// which photo motions (ms_motion, ms_studio_motion) the user may play. A studio motion row of no
// character and no costume is every character's (common_motion_list); a row of a character's
// costume is released for that costume while the user holds it; rows of a character alone or not
// default are released by conditions this stand-in does not keep (none released).
// release_info_list sends each of the user's characters with each costume it holds of it and the
// motions released for that costume (the common ones, then the costume's own), as studio/top,
// studio/chara/edit/member and studio/chara/set/load answer them; studio/chara/edit/motion and the
// character sets refuse a motion that is not released for the costume the character wears.
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>The motion ids released for a costume of a character (chara 0, costume 0: the common ones), in the rows' order.</summary>
		List<int> ReleasedMotions(User user, int chara, int costume)
		{
			var motionOfItem = MasterRows("ms_motion").ToDictionary(row => row["item_id"].GetInt32(), row => row["motion_id"].GetInt32());
			var released = new List<int>();
			foreach (var row in MasterRows("ms_studio_motion").OrderBy(row => row["order_no"].GetInt32()))
			{
				if (row["is_default"].GetInt32() != 1 || !motionOfItem.TryGetValue(row["motion_item_id"].GetInt32(), out int motion)) continue;
				int rowChara = row["chara_id"].GetInt32(), rowCostume = row["costume_item_id"].GetInt32();
				bool common = rowChara == 0 && rowCostume == 0;
				bool ofCostume = rowChara > 0 && rowCostume > 0 && rowChara == chara && rowCostume == costume && user.costumes.Contains(costume);
				if ((common || ofCostume) && !released.Contains(motion)) released.Add(motion);
			}
			return released;
		}

		/// <summary>Adds the motions released to the user (common_motion_list, release_info_list) to an answer.</summary>
		void MotionRelease(User user, Dictionary<string, object> result)
		{
			var costumes = MasterRows("ms_costume").Select(row => (item: row["item_id"].GetInt32(), chara: row["chara_id"].GetInt32())).ToList();
			result["common_motion_list"] = ReleasedMotions(user, 0, 0);
			result["release_info_list"] = Apartment(user).charas.Keys.Select(chara => (object)new Dictionary<string, object>
			{
				{ "chara_id", chara },
				{ "costume_list", costumes.Where(c => c.chara == chara && user.costumes.Contains(c.item)).Select(c => (object)new Dictionary<string, object> { { "costume_id", c.item }, { "motion_list", ReleasedMotions(user, chara, c.item) } }).ToList() },
			}).ToList();
		}
	}
}
