/*
 * Holds the avatar's worn items as a list that is rebuilt from an array map. UpdateData returns
 * early on null, empties the list, then wraps each array element in its own UserAvatarWearingData.
 */
using System.Collections.Generic;

public class UserAvatarData : BaseUserData
{
	public List<UserAvatarWearingData> wearingDataList = new List<UserAvatarWearingData>();
	
	public UserAvatarData()
	{

	}

	public UserAvatarData(AppData appData)
	{
		UpdateData(appData);
	}

	public override void UpdateData(AppData appData)
	{
		if (appData == null) return;

		// The list is cleared before it is refilled, so each update replaces the worn items
		// instead of adding to them.
		wearingDataList.Clear();

		foreach (AppData item in appData.getArray)
		{
			UserAvatarWearingData dt = new UserAvatarWearingData(item);
			wearingDataList.Add(dt);
		}
	}
}
