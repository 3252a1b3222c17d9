using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// イベント成長期の持ち物ビュー.
/// </summary>
public class EventGrowthItemView : PrefabBehaviour
{
	[SerializeField]
	ItemDataView[] viewArray;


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
	/// イベントの持ち物と所持数を表示する.
	/// </summary>
	public void SetData(int eventId)
	{
		var growthItemList = Cache.mst.GetEventGrowthItemList(eventId);
		var totalItemCount = growthItemList.Count;

		// Slots past the number of items are hidden. Items past the number
		// of slots are not shown.
		for(int idx = 0, maxCount = viewArray.Length; idx<maxCount; idx++)
		{
			viewArray[idx].gameObject.SetActive(idx < totalItemCount);
			if(idx < totalItemCount)
			{
				var userItemData = Cache.user.GetGrowthItem(growthItemList[idx].itemId);

				// An item the user does not own is shown with a count of 0 using its master data.
				if(userItemData == null)	viewArray[idx].InitItemData(growthItemList[idx].itemData, 0);
				else						viewArray[idx].InitItemData(userItemData);
			}
		}
	}
}
