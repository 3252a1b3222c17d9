/// <summary>
/// Holds one chara profile entry: whether it is released, its new flag, and optional chara rank and
/// growth board unlock conditions. UpdateData reads a server map and then forces each condition
/// flag true when its value key is present. The appData getter writes a condition value only when
/// its flag is set, so a map built here reads back with the same flags. The master entry is looked
/// up by profileId when it is needed.
/// </summary>
public class UserCharaProfile : BaseUserData
{

	public UserCharaProfile()
	{

	}

	public UserCharaProfile(AppData appData)
	{
		UpdateData(appData);
	}

	public UserCharaProfile(MstCharaProfileData data)
	{
		profileId = data.profileId;
		// From master data, the release state follows isDefaultReleased and the conditions stay 0
		// and false.
		isReleased = data.isDefaultReleased;
		isNew = false;
	}

	public int profileId { get; private set; }

	public bool isReleased { get; private set; }

	public int condiCharaRank { get; private set; }

	public int condiGrowthBoard { get; private set; }

	public bool isCharaRankCondi { get; private set; }

	public bool isGrowthBoardCondi { get; private set; }

	public bool isNew { get; set; }

	public MstCharaProfileData profileData
	{
		get
		{
			return Cache.mst.GetCharaProfileById(profileId);
		}
	}


	public override void UpdateData(AppData appData)
	{
		appData.GetData("profile_id", delegate (AppData val) { profileId = (int)val; });
		appData.GetData("is_released", delegate (AppData val) { isReleased = (bool)val; });
		appData.GetData("condition_chara_rank", delegate (AppData val) { condiCharaRank = (int)val; });
		// The key spellings here must stay exactly as they are, because the appData getter writes
		// the same strings.
		appData.GetData("condition_growth_bord", delegate (AppData val) { condiGrowthBoard = (int)val; });
		appData.GetData("is_chara_rank_condition", delegate (AppData val) { isCharaRankCondi = (bool)val; });
		appData.GetData("is_growth_borad_condition", delegate (AppData val) { isGrowthBoardCondi = (bool)val; });
		appData.GetData("is_new", delegate (AppData val) { isNew = (bool)val; });

		// The presence of a value key overrides the flag read above. A map with
		// condition_chara_rank 5 and is_chara_rank_condition false still gives true, which is why
		// this runs after the GetData calls.
		if (appData.ContainsKey("condition_chara_rank"))
		{
			isCharaRankCondi = true;
		}
		if (appData.ContainsKey("condition_growth_bord"))
		{
			isGrowthBoardCondi = true;
		}
	}

	public override AppData appData
	{
		get
		{
			AppData appData = TreeData.Map;
			appData["profile_id"] = (TreeData)profileId;
			appData["is_released"] = (TreeData)isReleased;
			// A condition value is written only when its flag is set. UpdateData then sets the
			// flag again from the key's presence.
			if (isCharaRankCondi)
			{
				appData["condition_chara_rank"] = (TreeData)condiCharaRank;
			}
			if (isGrowthBoardCondi)
			{
				appData["condition_growth_bord"] = (TreeData)condiGrowthBoard;
			}
			appData["is_chara_rank_condition"] = (TreeData)isCharaRankCondi;
			appData["is_growth_borad_condition"] = (TreeData)isGrowthBoardCondi;
			appData["is_new"] = (TreeData)isNew;
			return appData;
		}
	}
}
