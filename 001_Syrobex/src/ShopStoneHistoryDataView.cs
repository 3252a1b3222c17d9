/*
 * Shows one stone-history entry by writing its date, reason and stone count into three labels.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ShopStoneHistoryDataView : PrefabBehaviour
{
	[SerializeField] private Text		txtUpdateDate = null;		// 更新日
	[SerializeField] private Text		txtUpdateDescription = null;// 説明文章
	[SerializeField] private Text		txtGetItemNum = null;		// 入手石数

	public void InitShopStoneHistory(ShopStoneHistoryApiData historyData)
	{
		// The invariant culture keeps the year/month/day pattern with slashes whatever the device
		// locale is.
		uGUITextExtension.SetLabel( txtUpdateDate, historyData.datetime.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) );
		uGUITextExtension.SetLabel( txtUpdateDescription, historyData.reason );
		uGUITextExtension.SetLabel( txtGetItemNum, historyData.num );
	}
}
