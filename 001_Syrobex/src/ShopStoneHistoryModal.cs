/*
 * Shows a player's money record history, in either its use or its acquisition form. SetData stores
 * the mode, title and no-data text, and it must run before ViewActionPrep, which reads the mode.
 * The prep step shows the objects for the chosen mode and hides the others, then requests the
 * matching "lost" or "get" API. The success handler fills the scroll list, or shows the no-data
 * state when the record array is empty, and then calls ViewPreped.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopStoneHistoryModal : ModalController
{
	[SerializeField]
	private GameObject[] useHistoryObjects;

	[SerializeField]
	private GameObject[] getHistoryObjects;

	[SerializeField]
	private DataViewListScrollComponent dataListComponent;

	[SerializeField]
	private GameObject noDataObjRoot;

	[SerializeField]
	private Text noDataText;

	[SerializeField]
	private List<GameObject> hiddenListIfNoData;

	private bool isUseHistory;

	private ApiAccessRapper rapper = new ApiAccessRapper();

	public void SetData(bool isUseHistory, string titleText, string noDataText)
	{
		this.isUseHistory = isUseHistory;
		this.txtTitle.SetLabel(titleText);
		this.noDataText.SetLabel(noDataText);
	}

	protected override void ViewActionPrep()
	{
		foreach (var obj in useHistoryObjects)
		{
			obj.SafeActive(isUseHistory);
		}
		foreach (var obj in getHistoryObjects)
		{
			obj.SafeActive(!isUseHistory);
		}
		var api = isUseHistory ? "money/record/lost" : "money/record/get";
		this.rapper.RequestApiAccess(api, null, SuccessedMoneyRecordApi, true, null, null, Access.LOADER_TYPE.Normal);
	}

	void SuccessedMoneyRecordApi(ServerAccess access, AppData appData)
	{
		// Without a "records" key, neither the list nor the no-data view changes, but ViewPreped
		// below still runs.
		if (appData["action"].ContainsKey("records"))
		{
			var recordData = appData["action"]["records"];
			if (recordData.getArray.Count > 0)
			{
				this.noDataObjRoot.SetActive(false);
				var list = new List<ShopStoneHistoryApiData>();
				foreach (var obj in recordData.getArray)
				{
					var data = new ShopStoneHistoryApiData(obj as AppData);
					list.Add(data);
				}
				this.dataListComponent.InitData<ShopStoneHistoryApiData>(list, "Prefabs/Shop/Pages/ShopStoneHistoryView", InitHistoryData);
			}
			else
			{
				this.noDataObjRoot.SetActive(true);
				this.hiddenListIfNoData.ForEach((obj) =>
				{
					obj.SetActive(false);
				});
			}
		}
		this.ViewPreped();
	}

	/// <summary>
	/// The list component calls this for each row, binding one ShopStoneHistoryApiData to its view.
	/// </summary>
	private void InitHistoryData(PrefabBehaviour gmo, object dat)
	{
		var view = gmo as ShopStoneHistoryDataView;
		view.InitShopStoneHistory(dat as ShopStoneHistoryApiData);
		view.ViewWillApper();
	}
}
