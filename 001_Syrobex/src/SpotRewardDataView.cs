/*
 * Item view for a spot reward that also shows owned count over maximum, with the owned count
 * coloured.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpotRewardDataView : ItemDataView
{

	[SerializeField]
	[DisplayName("獲得数/最大数")]
	private Text txtGetPerMaxItemCount;
	private string strFormatGetPerMaxCount = "<color=#e91b61ff>{0:D}</color>/{1:D}";

	public void InitSpotRewardData(MstLiveSpotRewardData spotRewardData,int userHavingCount = 0)
	{

		// Example: owning 2 of 5 shows "2/5" with the 2 coloured.
		txtGetPerMaxItemCount.SetLabel(string.Format(strFormatGetPerMaxCount, userHavingCount, spotRewardData.itemNum));

		InitItemData(spotRewardData);
	}

}
