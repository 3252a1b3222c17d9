/*
 * Shows paged draw history. currentPageNo, starting at 1, is sent as page_no. The prev and next
 * buttons change it and request again, and are ignored while an access is in progress. Each
 * response goes to SetData, which runs the deferred base preparation once, sets button visibility
 * and rebuilds the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaHistoryModalController : ModalController
{
	[SerializeField]
	private Transform trRoot;
	
	[SerializeField]
	private ButtonComponent btnPrev;
	
	[SerializeField]
	private ButtonComponent btnNext;
	
	[SerializeField]
	private GameObject gmoNodata;
	
	[SerializeField]
	private DataViewListScrollComponent dataListView;

	/// <summary>
	/// 現在のページ位置
	/// </summary>
	private int currentPageNo = 1;
	
	/// <summary>
	/// The base preparation is not called here; SetData runs it once the first page arrives.
	/// </summary>
	protected override void ViewActionPrep ()
	{
		// アクセス
		ApiAccessPage();
	}
	
	/// <summary>
	/// ガシャ履歴APIのアクセス
	/// </summary>
	private void ApiAccessPage()
	{
		IDictionary<object, object> sendData = new Dictionary<object, object>()
		{
			{"page_no", currentPageNo},
		};
		
		ApiAccessRapper apiRapper = new ApiAccessRapper();
		apiRapper.RequestApiAccess("gacha/history", sendData, SuccessedGashaHistoryApi);
	}
	
	/// <summary>
	/// ガシャ履歴APIの実行
	/// </summary>
	private void SuccessedGashaHistoryApi(ServerAccess access, AppData data)
	{
		AppData appGashaHistoryData = data["action"]["gacha_history"];
		SetData(appGashaHistoryData);
	}
	
	/// <summary>
	/// 表示する直前
	/// </summary>
	protected override void ViewActionWillApper ()
	{
		if(btnPrev != null)
		{
			btnPrev.BtnInit(OnPrev);
		}
		
		if(btnNext != null)
		{
			btnNext.BtnInit(OnNext);
		}
		
		base.ViewActionWillApper();
	}
	
	/// <summary>
	/// 前へのボタンが押された
	/// </summary>
	private void OnPrev()
	{
		// Ignoring taps during an access stops the page number from moving while a request is
		// pending.
		if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess)
		{
			return;
		}
		// No lower bound is checked here; SetData hides the prev button on page 1.
		currentPageNo--;
		ApiAccessPage();
	}
	
	/// <summary>
	/// 次へのボタンが押された
	/// </summary>
	private void OnNext()
	{
		if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess)
		{
			return;
		}
		currentPageNo++;
		ApiAccessPage();
	}
	
	/// <summary>
	/// ガシャ履歴データをセットする
	/// </summary>
	/// <param name="AppGashaHistoryData">App gasha history data.</param>
	public void SetData(AppData AppGashaHistoryData)
	{
		// Finishes the base preparation that ViewActionPrep skipped, only before the modal is
		// displayed.
		if(!displayed) base.ViewActionPrep();

		int dataCount = AppGashaHistoryData.Count.HasValue ? AppGashaHistoryData.Count.Value : 0;

		// Prev shows above page 1. Next shows only below page 10 when exactly 100 entries came
		// back. For example, page 3 with 100 shows next, but 99 entries or page 10 hides it.
		btnPrev.SafeActive(1 < currentPageNo);
		btnNext.SafeActive(currentPageNo < 10 && dataCount == 100);
		
		if(null != dataListView)
		{
			// Resets the scroll position before the rows are replaced.
			dataListView.SetVertialcalScrollPosition(1f);

			if(dataCount > 0)
			{
				gmoNodata.SafeActive(false);

				List<GashaHistoryData> history = new List<GashaHistoryData>(dataCount);
				foreach(AppData data in AppGashaHistoryData)
				{
					GashaHistoryData historyData = new GashaHistoryData(data);
					history.Add(historyData);
				}
				
				dataListView.InitData<GashaHistoryData>(history, "Prefabs/Modal/Gasha/GashaHistoryDataView", InitDataView);
			}
			else
			{
				gmoNodata.SafeActive(true);
				// An empty page shows the no-data object and clears the previous page's rows.
				dataListView.ResetData();
			}
		}
	}
	
	private void InitDataView(PrefabBehaviour preb, object data)
	{
		// The cast relies on the prefab carrying GashaHistoryDataView.
		GashaHistoryDataView currentData = preb as GashaHistoryDataView;
		
		currentData.InitView(data as GashaHistoryData);
		currentData.ViewWillApper();
	}
}
