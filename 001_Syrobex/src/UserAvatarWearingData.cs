/*
 * Holds one worn-item slot, a wearing number and an item id, read from an AppData map and rebuilt
 * as a new map on each appData read.
 */
using UnityEngine;

public class UserAvatarWearingData
{
	public int wearingNo;
	public int itemId;

	public UserAvatarWearingData(AppData appData)
	{
		UpdateData(appData);
	}

	public void UpdateData(AppData appData)
	{
		// A null map leaves both fields at 0.
		if (appData == null)
		{
			return;
		}

		wearingNo = (int)appData["wearing_no"];
		itemId = (int)appData["item_id"];
	}

	public AppData appData
	{
		get
		{
			var d = (AppData)TreeData.Map;

			d ["wearing_no"] = (TreeData)wearingNo;
			d ["item_id"] = (TreeData)itemId;

			return d;
		}
	}
}
