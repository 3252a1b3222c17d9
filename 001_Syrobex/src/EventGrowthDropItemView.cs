/*
 * Shows the main items a growth-event spot can drop in a fixed row of item slots. SetData adds up
 * the drop rates of the spot's reward rows per item. It keeps items whose combined rate is at
 * least 20 percent of the total and sums their quantities. It then fills slots in order and
 * disables any unused slots. The live id is only logged.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// イベント成長期のスポット獲得アイテムビュー.
/// </summary>
public class EventGrowthDropItemView : PrefabBehaviour
{
	[SerializeField]
	ItemDataView[] viewArray;

	int spotId;
	bool hasSpot;

	public bool isActive { get { return this.gameObject.activeSelf; } }


	protected override void ViewActionPrep()
	{
		ViewPreped();
	}
	

	protected override void ViewActionInstantiate()
	{
		ViewInstantiated();
	}
	

	protected override void ViewActionWillApper()
	{
		ViewDidApper();
	}
	

	/// <summary>
	/// スポットで獲得できる主なアイテムを表示する.
	/// </summary>
	public void SetData(int _liveId,int _spotId)
	{
		AppDebug.Log("SetEventGrowthDropItemView:" + _liveId + ":" + _spotId, "Develop");

		// The view is rebuilt only when the spot changes, so calling again with the same spot
		// leaves it as it is. The first call always rebuilds the view.
		if(!hasSpot || spotId != _spotId)
		{
			hasSpot = true;
			spotId = _spotId;

			Dictionary<int, int> dictionary = new Dictionary<int, int>();

			List<MstLiveSpotRewardData> spotRewardList = Cache.mst.GetSpotRewardList(spotId);

			if(spotRewardList != null && spotRewardList.Count > 0)
			{
				int totalRate = 0;
				Dictionary<int, float> itemRatesDictionary = new Dictionary<int, float>();

				foreach(MstLiveSpotRewardData data in spotRewardList)
				{
					// Rows for the same item add to one rate. For example, rows A 30, B 50 and A
					// 20 give a total of 100, with A at 50 and B at 50.
					totalRate += data.rate;

					if(!itemRatesDictionary.ContainsKey(data.itemId))	itemRatesDictionary.Add(data.itemId, (float)data.rate);
					else												itemRatesDictionary[data.itemId] += data.rate;
				}

				// Sorting by orderNo before the second pass means qualifying items are added to
				// the dictionary in orderNo order.
				spotRewardList.Sort((MstLiveSpotRewardData a, MstLiveSpotRewardData b)=> { return (a.orderNo - b.orderNo); } );

				List<MstLiveSpotRewardData> gashaItemList = new List<MstLiveSpotRewardData>();

				foreach(MstLiveSpotRewardData data in spotRewardList)
				{
					int itemId = data.itemId;

					if(itemRatesDictionary.ContainsKey(itemId))
					{
						float totalItemRate = itemRatesDictionary[itemId];
						// This is the item's share in percent. 15 out of 60 gives 25 and is kept,
						// while 10 out of 60 gives about 16.7 and is dropped. A kept item with
						// several rows adds the itemNum of each row.
						float rate = totalItemRate * 100.0f / (float)totalRate;

						AppDebug.Log(itemId + ": 確率=" + rate, "Develop");

						if(20.0f <= rate)
						{
							if(dictionary.ContainsKey(data.itemId))
							{
								dictionary[itemId] += data.itemNum;
							}
							else
							{
								dictionary.Add(itemId, data.itemNum);
							}
						}
					}
				}
			}

			int idx = 0;
			int maxCount = viewArray.Length;

			foreach(KeyValuePair<int, int> kvp in dictionary)
			{
				int itemId = kvp.Key;
				int itemNum = kvp.Value;

				if(idx < maxCount)
				{
					AppDebug.Log(idx + ":" + itemId + " enable", "Develop");

					viewArray[idx].Enable();
					viewArray[idx].InitItemData(Cache.mst.GetItemData(itemId), itemNum);
				}
				else
				{
					// Qualifying items beyond the number of slots are not shown.
					break;
				}

				idx++;
			}

			// Leftover slots are disabled. For example, 2 items and 4 slots disables slots 2 and
			// 3.
			if(idx < maxCount)
			{
				for(; idx<maxCount; idx++)
				{
					AppDebug.Log(idx + ": disable", "Develop");

					viewArray[idx].Disable();
				}
			}
		}
	}
}
