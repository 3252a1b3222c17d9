/*
 * Collects one response's drops: items other than magical hats, closeness gains, and friendship
 * records. When earlier results are passed in, each new item or closeness entry is credited with
 * the getCount of every earlier entry with the same itemId. Repeated drops of one item therefore
 * build on the earlier counts.
 */
using System.Collections.Generic;

public class GetItemListApiData{

	public List<GetItemData> items = new List<GetItemData>();
	public List<GetItemData> closeness = new List<GetItemData>();
	public List<UserCharaFriendship> friendShip = new List<UserCharaFriendship>();

	public GetItemListApiData (AppData dropData, List<GetItemListApiData> alreadyAddedItemList = null){
		if (dropData.ContainsKey ("item")) {
			int count = 0;
			foreach (AppData data in dropData ["item"].getArray) {
				GetItemData item = new GetItemData (data);
				if (item.itemType != AppDefine.ITEM_TYPE.MAGICAL_HAT) {
					items.Add (item);
					count++;
				}
			}
		}

		if (dropData.ContainsKey ("closeness")) {
			foreach (AppData data in dropData ["closeness"].getArray) {
				closeness.Add (new GetItemData (data));
			}
		}

		if (dropData.ContainsKey ("friendship")) {
			foreach(AppData data in dropData["friendship"].getArray){
				GetItemData getItemData = new GetItemData (data);
				int targetId = getItemData.targetId;
				int partnerId = getItemData.partnerId;
				// Reuses the cached friendship object for this pair when one exists. Otherwise it
				// creates one from afterNum.
				if (Cache.user.friendShip.ContainsKey (targetId) && Cache.user.friendShip [targetId].ContainsKey (partnerId)) {
					friendShip.Add (Cache.user.friendShip [targetId] [partnerId]);
				} else {
					friendShip.Add (new UserCharaFriendship(targetId,partnerId,getItemData.afterNum));
				}
			}
		}

		if (alreadyAddedItemList == null)
			alreadyAddedItemList = new List<GetItemListApiData> ();
		
		// Example: two earlier lists holding item 10 with getCount 2 and 3 cause two
		// AddAlreadyGetItemCount calls, 2 then 3, on the new item 10. Friendship entries are not
		// adjusted.
		foreach (GetItemListApiData data in alreadyAddedItemList) {
			foreach (GetItemData item in items) {
				foreach (GetItemData alreadyItem in data.items) {
					if (item.itemId == alreadyItem.itemId) {
						item.AddAlreadyGetItemCount (alreadyItem.getCount);
					}
				}
			}
				
			foreach (GetItemData item in closeness) {
				foreach (GetItemData alreadyItem in data.closeness) {
					if (item.itemId == alreadyItem.itemId) {
						item.AddAlreadyGetItemCount (alreadyItem.getCount);
					}
				}
			}
		}
	}
}
