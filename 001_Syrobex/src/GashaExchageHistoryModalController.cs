/*
 * Shows the point-exchange history. The ViewActionPrep override only sends an empty request, and
 * the success handler passes the response's action.history node to SetData. SetData runs the base
 * preparation on the first call, then either builds list rows from a prefab or shows the no-data
 * object. ViewActionInstantiate fills the three held-item views with user items 701, 702 and 703.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaExchageHistoryModalController : ModalController
{
	[SerializeField]
	private Transform trRoot;

	[SerializeField]
	private GameObject gmoNodata;

	[SerializeField]
	private DataViewListScrollComponent dataListView;
	
	[SerializeField]
	private ItemDataView itemDataViewKuroda;
	
	[SerializeField]
	private ItemDataView itemDataViewShirota;
	
	[SerializeField]
	private ItemDataView itemDataViewHappy;
	
	/// <summary>
	/// The base preparation is not called here; it is deferred to SetData, so it runs after the
	/// response arrives.
	/// </summary>
	protected override void ViewActionPrep ()
	{
		// アクセス
		ApiAccessPage();
	}
	
	/// <summary>
	/// ポイント交換履歴APIのアクセス
	/// </summary>
	private void ApiAccessPage()
	{
		IDictionary<object, object> sendData = new Dictionary<object, object>()
		{
		};
		
		ApiAccessRapper apiRapper = new ApiAccessRapper();
		apiRapper.RequestApiAccess("gacha/exchange/history", sendData, SuccessedGashaExchangeHistoryApi);
	}
	
	/// <summary>
	/// ポイント交換履歴APIの実行
	/// </summary>
	private void SuccessedGashaExchangeHistoryApi(ServerAccess access, AppData data)
	{
		// The history entries sit under action and then history in the response.
		AppData appHistoryData = data["action"]["history"];

		SetData(appHistoryData);
	}
	
	protected override void ViewActionInstantiate()
	{
		// Each view gets the user's item for the fixed id shown.
		itemDataViewKuroda.InitItemData(Cache.user.GetUserItem(701));
		itemDataViewShirota.InitItemData(Cache.user.GetUserItem(702));
        itemDataViewHappy.InitItemData(Cache.user.GetUserItem(703));
		base.ViewActionInstantiate();
	}
	protected override void ViewActionWillApper ()
	{
		base.ViewActionWillApper ();
	}
	
	/// <summary>
	/// ポイント交換履歴データをセットする
	/// </summary>
	/// <param name="AppHistoryData">App history data.</param>
	public void SetData(AppData AppHistoryData)
	{
		// On the first response, while not yet displayed, this finishes the base preparation that
		// ViewActionPrep skipped.
		if(!displayed) base.ViewActionPrep();
		
		// A null Count is treated as zero and takes the no-data path.
		int historyDataCount = AppHistoryData.Count.HasValue ? AppHistoryData.Count.Value : 0;
		
		if( null != dataListView)
		{
			dataListView.SetVertialcalScrollPosition(1f);
			
			if(historyDataCount > 0)
			{
				gmoNodata.SafeActive(false);
				
				// Each response entry is wrapped as a GashaExchangeHistoryData; capacity matches
				// the count.
				List<GashaExchangeHistoryData> history = new List<GashaExchangeHistoryData>(historyDataCount);
				
				foreach(AppData data in AppHistoryData)
				{
					GashaExchangeHistoryData historyData = new GashaExchangeHistoryData(data);
					history.Add(historyData);
				}

				// Rows are made from this prefab, and InitDataView is called for each row with its
				// entry.
				dataListView.InitData<GashaExchangeHistoryData>(history, "Prefabs/Modal/Gasha/GashaExchangeHistoryDataView", InitDataView);
			}
			else
			{
				gmoNodata.SafeActive(true);
				// No entries: shows the no-data object and clears any earlier rows.
				dataListView.ResetData();
			}
		}
	}
	
	private void InitDataView(PrefabBehaviour preb, object data)
	{
		// The cast relies on the prefab's component being GashaExchageHistoryDataView.
		GashaExchageHistoryDataView currentData = preb as GashaExchageHistoryDataView;
		
		currentData.InitView(data as GashaExchangeHistoryData);
		currentData.ViewWillApper();
	}
}
