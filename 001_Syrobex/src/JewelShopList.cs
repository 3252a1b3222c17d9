/*
 * Lists jewel shop lineup entries in a scroll view and drives their purchase. Init loads the ids
 * the user has already seen from the key-value store and requests shop/lineup; the reply is sorted
 * and bound to row views, which report buy and detail taps back here. A purchase goes through a
 * confirm modal to shop/buy, and the reply either refreshes the matching rows and re-sorts or, on
 * failure, reloads the whole lineup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class JewelShopList : ContentsBehaviour
{
	[SerializeField, DisplayName("アイテムビュー管理")]
	DataViewListScrollComponent scroll;
	[SerializeField, DisplayName("リスト空時の表示")]
	GameObject gmoEmpty;
	[SerializeField]
	ButtonComponent btnHistory = null;
	[SerializeField]
	ButtonComponent btnChangeOrder = null;
	[SerializeField, DisplayName("昇順降順矢印")]
	GameObject objAscDescArrow = null;

	ApiAccessRapper rapper = new ApiAccessRapper();
	/// <summary>
	/// Ids of entries the user has tapped; rows whose id is absent show the new icon. Written back
	/// to AppKvsManager.user whenever an id is added.
	/// </summary>
	List<int> checkedJewelShopIdList = new List<int>();
	bool _isAscOrder = false;
    /// <summary>
    /// Setting the flag also turns the arrow, 180 degrees when true and 0 when false, so the icon
    /// follows the flag.
    /// </summary>
    private bool isAscOrder
    {
        set
        {
			if(objAscDescArrow != null)
			{
				objAscDescArrow.transform.rotation = value ? Quaternion.Euler(0f, 0f, 180f) : Quaternion.Euler(0f, 0f, 0f);
			}
			
			_isAscOrder = value;
        }
        get => _isAscOrder;
    }

    /// <summary>
    /// Callback given to Init and run after each successful lineup load; kept so a failed buy can
    /// reload with the same callback.
    /// </summary>
    Action endInitAction = null;
	/// <summary>
	/// Sorted list bound to the scroll view; reused when the order is toggled or a bought entry is
	/// updated.
	/// </summary>
	List<UserJewelShopData> dispList = null;
	/// <summary>
	/// Entry chosen in OnDecideItem; OnDecideBuy and the result modal read it.
	/// </summary>
	UserJewelShopData targetShopData = null;

	#region Unity
	void Awake()
	{
		this.btnHistory.SetBtnInit(OnPushHistory);
		this.btnChangeOrder.SetBtnInit(OnPushChangeOrder);
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion


	public void Init(Action endInit = null)
	{
        checkedJewelShopIdList = AppKvsManager.user.checkedJewelShopIdList;
		this.endInitAction = endInit;
		this.rapper.RequestApiAccess("shop/lineup", null, this.SuccessedGetShopLineup, true);
	}

	void SuccessedGetShopLineup(ServerAccess access, AppData appData)
	{
		var createList = new List<UserJewelShopData>();

		AppData addData = appData["action"];

		if (addData.ContainsKey("lineup"))
		{
			// Each lineup element becomes one entry; a missing lineup key yields an empty list and
			// shows the empty placeholder.
			foreach (AppData data in addData["lineup"])
			{
				var jewelData = new UserJewelShopData(data);
				createList.Add(jewelData);
			}
		}
		gmoEmpty.SafeActive(createList.Count == 0);
		this.CreateDataList(createList);
		// Runs only after the list has been built, so the caller sees the filled view.
		if (endInitAction != null)
		{
			endInitAction();
		}
	}

	void CreateDataList(List<UserJewelShopData> createList)
	{
		this.dispList = this.GetSortList(createList);

		scroll.ResetData();
		scroll.InitData<UserJewelShopData>(dispList, "Prefabs/Shop/Parts/JewelShopListView", InitJewelShopItem);
	}

	List<UserJewelShopData> GetSortList(List<UserJewelShopData> dataList)
	{
		// Sorts in place and returns the same list. Available entries come before unavailable
		// ones; within each group orderNo ascends, or descends when isAscOrder is true. E.g. two
		// available entries with orderNo 3 and 5 and isAscOrder false give 3 - 5 = -2, so 3 comes
		// first; with it true the result is 2 and 5 comes first.
		dataList.Sort(delegate (UserJewelShopData x, UserJewelShopData y)
		{
			if (x.isAvaiable == y.isAvaiable)
			{
				if (isAscOrder)
				{
					return -(x.mstJewel.orderNo - y.mstJewel.orderNo);
				}
				else
				{
					return x.mstJewel.orderNo - y.mstJewel.orderNo;
				}
			}
			else if (x.isAvaiable)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		});
		return dataList;
	}

	void InitJewelShopItem(PrefabBehaviour obj, object data)
	{
		UserJewelShopData itemData = data as UserJewelShopData;
		JewelShopListDataView dataView = obj as JewelShopListDataView;
		if (dataView != null)
		{
			// A row counts as new when its id has not been tapped yet.
			var isNew = !this.checkedJewelShopIdList.Contains(itemData.jewelShopId);
			dataView.InitData(itemData, isNew, OnDecideItem, OnDetailItem);
			dataView.ViewWillApper();
		}
	}

    void OnDecideItem(UserJewelShopData userJewel)
    {
        var id = userJewel.jewelShopId;
        // Adding only when absent keeps the stored list free of duplicates; writing it back
        // persists the seen state.
        if (!this.checkedJewelShopIdList.Contains(id))
        {
            this.checkedJewelShopIdList.Add(id);
            AppKvsManager.user.checkedJewelShopIdList = this.checkedJewelShopIdList;
        }

        AppDebug.Log("OnSelectJewelItem", "Develop");
        // Stored so the confirm button's callback knows which entry to buy.
        this.targetShopData = userJewel;
        var param = TreeData.Map;
        // The shop item id travels with the modal as a parameter tree.
        param["shop_item_id"] = (TreeData)userJewel.mstJewel.shopItemId;

        StoneConsumptionModalController.OpenModal(
            AppDefine.STONE_MODAL_PATTERN.JEWEL_SHOP,
            userJewel.mstJewel.paymentItemNum,
            Cache.mst.GetItemData(userJewel.mstJewel.paymentItemId),
            0,
            new BtnOption("決定", BtnOption.BTNTAG.CENTER, this.OnDecideBuy),
            new BtnOption("キャンセル", BtnOption.BTNTAG.CLOSE, this.OnCancelBuy),
            param);
    }

	void OnDetailItem(UserJewelShopData userJewel)
	{
		var id = userJewel.jewelShopId;
		if (!this.checkedJewelShopIdList.Contains(id))
		{
            this.checkedJewelShopIdList.Add(id);
			AppKvsManager.user.checkedJewelShopIdList = this.checkedJewelShopIdList;
		}

		ModalMonoManager.Open("Prefabs/Modal/Shop/JewelShopRewardListModal", true, (ModalController _modal) => {
			JewelShopItemListModalController modal = _modal as JewelShopItemListModalController;
			if (modal != null)
			{
				modal.SetData(userJewel.mstJewel);
			}
		});
	}

	void OnDecideBuy()
	{
		// With no entry chosen nothing is sent; each purchase requests a single unit.
		if (targetShopData != null)
		{
			AppDebug.Log("Exec Buy!!", "Develop");
			Dictionary<object, object> parameters = new Dictionary<object, object>
			{
				{"shop_id", targetShopData.jewelShopId},
				{"buy_count", 1}
			};

			rapper.RequestApiAccess("shop/buy", parameters, SuccessedRequestBuy, true, null, FailedRequestBuy);
		}
	}
	void SuccessedRequestBuy(ServerAccess access, AppData appData)
	{
		AppData addData = appData["action"];
		{
			// The result modal opens only when the reply reports received items and shows the
			// entry stored at selection time.
			if (addData.ContainsKey("get_items"))
			{
				ModalMonoManager.Open("Prefabs/Modal/Shop/JewelShopResultListModal", true, (ModalController _modal) => {
					JewelShopResultModalController modal = _modal as JewelShopResultModalController;
					if (modal != null)
					{
						modal.SetData(targetShopData.mstJewel);
					}
				});
			}
		}

		var updateData = new List<UserJewelShopData>();

		// The reply's lineup holds the bought entry's new state; rows with the same id take it
		// over, then the list is re-sorted and rebound, so an entry that became unavailable moves
		// behind the available ones.
		if (addData.ContainsKey("lineup"))
		{
			var userJewel = new UserJewelShopData(addData["lineup"]);

			foreach (var data in this.dispList)
			{
				if (data.jewelShopId == userJewel.jewelShopId)
				{
					data.UpdateData(userJewel);
				}
			}

			this.CreateDataList(this.dispList);
		}
	}

	void FailedRequestBuy(ServerAccess access, AppData appData)
	{
		access.DoneStatusErrorDefault();
		// After the default error handling the lineup is requested again so the rows match the
		// server's state.
		Init(this.endInitAction);
	}
	void OnCancelBuy()
	{

	}


	void OnPushHistory()
	{
		ModalMonoManager.Open("Prefabs/Modal/Shop/JewelShopHistoryModal", true);
	}

	public void OnPushChangeOrder()
	{
		// Flipping the flag also turns the arrow; the current list is then re-sorted and rebound.
		isAscOrder = !isAscOrder;
		this.CreateDataList(this.dispList);
	}
}
