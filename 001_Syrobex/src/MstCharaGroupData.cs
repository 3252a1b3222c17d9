/*
 * Copies one group row from AppData into read-only properties at construction and derives logo,
 * name, button and background image paths from the group id. isProfileReleased checks the release
 * time through AppDateTime on every read.
 */
using System;

public class MstCharaGroupData
{
	public int groupId
	{
		get;
		private set;
	}

	public string groupName
	{
		get;
		private set;
	}

	public string description
	{
		get;
		private set;
	}

	public int teamId
	{
		get;
		private set;
	}

	public int orderNo
	{
		get;
		private set;
	}

	public int profileFlg
	{
		get;
		private set;
	}

	public DateTime profileReleaseFrom
	{
		get;
		private set;
	}

	public bool isProfileReleased => AppDateTime.IsPast(profileReleaseFrom);

	/// <summary>
	/// D6 zero-pads the id to six digits, so group 42 gives chara_group/logo/logo_000042.png.
	/// </summary>
	public string logoResource => $"chara_group/logo/logo_{groupId:D6}.png";

	public string logoWhiteResource => $"live_bonus_group/logo_{groupId:D6}.png";

	public string nameImgResource => $"chara_group/group_name/name_{groupId:D6}.png";

	public string btnResource => $"chara_group/group_button/btn_{groupId:D6}.png";

	public string BgResource => $"chara_group/background/background_{groupId:D6}.png";

	public MstCharaGroupData(AppData appData)
	{
		groupId = (int)appData["group_id"];
		groupName = (string)appData["group_name"];
		description = (string)appData["description"];
		teamId = (int)appData["team_id"];
		orderNo = (int)appData["order_no"];
		profileFlg = (int)appData["profile_flg"];
		// When profile_release_from is missing, the release time falls back to DateTime.MinValue,
		// the earliest possible date.
		profileReleaseFrom = ((!appData.ContainsKey("profile_release_from")) ? DateTime.MinValue : ((DateTime)appData["profile_release_from"]));
	}
}
