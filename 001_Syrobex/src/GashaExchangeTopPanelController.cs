/*
 * Drives the gasha exchange top page. Each preparation requests the exchange top API, merges the
 * returned point balances into Cache.user, rebuilds the point buttons from master point data and
 * then calls ViewPreped. The page switches between a Top view of point buttons and a List view;
 * the no-limit point opens the List view, while limited points open a separate exchange list page.
 * Exchanges chosen in the list view go through RequestExchange, whose response updates cached
 * points, shows the obtained items and refreshes the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

//■""ガシャ交換所TOPパネルコントローラー""
public class GashaExchangeTopPanelController : PanelController
{
	/// <summary>
	/// Top shows gmoTop and refreshes the no-limit button; List hides gmoTop and shows listView.
	/// OnBack branches on the current mode.
	/// </summary>
	private enum DisplayMode
	{
		Top,
		List,
	}

	#region インスペクタアタッチ
	[Header("TOP")]

	[SerializeField][DisplayName("Top View")] private GameObject gmoTop;

	[SerializeField][DisplayName("履歴ボタン")] private ButtonComponent historyButton;

	[SerializeField][DisplayName("ヘルプボタン")] private ButtonComponent helpButton;

	[SerializeField][DisplayName("ナビウサの台詞")] private Text wardText;

	[SerializeField][DisplayName("ナビウサの表示位置")] private Transform naviusRoot;

	[SerializeField][DisplayName("注意文言")] private Text cautionText;

	[SerializeField][DisplayName("期限ありprefab")] private GashaExchangePointButton limitPointButtonPrefab;

	[SerializeField][DisplayName("期限ありroot")] private Transform trnLimitPoint;

	[SerializeField][DisplayName("期限なし")] private GashaExchangePointButton noLimitPointButton;

	[Header("LIST")]
	[SerializeField] [DisplayName("List View")] private GashaExchangeTopListDataView listView;
	#endregion

	private DisplayMode displayMode;
	/// <summary>
	/// Limited-point buttons created by SetData; they are destroyed and the list cleared before
	/// every rebuild, so buttons do not pile up under trnLimitPoint.
	/// </summary>
	private List<GashaExchangePointButton> limitPointButtonList = new List<GashaExchangePointButton>();
	private MstGashaData selectedGashaData;
	/// <summary>
	/// Set when the page opens with a MstGashaPointData argument; Back from the List view then
	/// opens SHOP_TOP instead of returning to Top.
	/// </summary>
	private bool isFromShopTransration;

	void Awake()
	{
		this.historyButton.SetBtnInit(OnHistoryButton);
		this.helpButton.SetBtnInit(OnHelpButton);

		if(null != this.listView)
		{
			// The list view receives RequestExchange, so exchanges chosen in it are sent from this
			// panel.
			this.listView.Init(this.RequestExchange);
		}

		ChangeDisplay(DisplayMode.Top);

		wardText.SetLabel(AppTextData.GetText("Gasha", 1501));
		cautionText.SetLabel(AppTextData.GetText("Gasha", 1502));
	}

	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		downloader.AddImage("gasha/background/background_default.png");
	}

	protected override void ViewActionPrep()
	{
		// Arguments are read only before the first display; RequestTop runs on every preparation,
		// and the view is marked prepared only when its response arrives.
		if(!displayed)
		{
			if(this.GetArgument<MstGashaData>() != null)
			{
				this.selectedGashaData = this.GetArgument<MstGashaData>();
			}

			if(this.GetArgument<MstGashaPointData>() != null)
			{
				this.isFromShopTransration = true;

				ChangeDisplay(DisplayMode.List);
			}
		}

		this.RequestTop();
	}

	protected override void ViewActionInstantiate()
	{
		base.ViewActionInstantiate();
	}

	protected override void ViewActionWillApper()
	{
		ContentsBehaviour<PageManager>.Instance.ChangeBackGround("gasha/background/background_default.png");
		
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		base.ViewActionWillDisappear();
	}

	private void ChangeDisplay(DisplayMode mode)
	{
		this.displayMode = mode;

		GameObject topViewObject = gmoTop;

		switch (this.displayMode)
		{

		case DisplayMode.Top:

			topViewObject.SafeActive(true);

			if(null != this.listView)
			{
				this.listView.ViewWillDisappear();
			}

			if(null != this.noLimitPointButton)
			{
				this.noLimitPointButton.ViewUpdate();
			}

			break;

		case DisplayMode.List:

			topViewObject.SafeActive(false);

			if(null != this.listView)
			{
				this.listView.ViewWillApper();
			}

			break;
		}
	}

	/// <summary>
	/// Rebuilds the point buttons. In-session limited points get one instantiated button each,
	/// sorted by ascending orderNo (orderNo 3, 1, 2 gives 1, 2, 3). Each non-limited point is
	/// passed to the single noLimitPointButton.
	/// </summary>
	private void SetData()
	{
		foreach(var point in this.limitPointButtonList)
		{
			if(point != null)
			{
				Destroy(point.gameObject);
			}
		}

		this.limitPointButtonList.Clear();

		List<MstGashaPointData> limitPointlist = new List<MstGashaPointData>();

		foreach(var point in Cache.mst.gashaPoint)
		{
			MstGashaPointData pointData = point.Value;

			if(pointData.isLimit)
			{
				if(pointData.inSession)
				{
					limitPointlist.Add(pointData);
				}
			}else{
				this.noLimitPointButton.SetData(pointData, this.OnExchangeButton);
			}
		}

		if(0 < limitPointlist.Count)
		{
			limitPointlist.Sort((x, y) => x.orderNo - y.orderNo);
		}

		foreach(var point in limitPointlist)
		{
			GashaExchangePointButton pointButton = Instantiate(this.limitPointButtonPrefab, this.trnLimitPoint);
			pointButton.ViewWillApper();

			pointButton.SetData(point, this.OnExchangeButton);

			this.limitPointButtonList.Add(pointButton);
		}
	}

	/// <summary>
	/// From Top, returns to GASHA_TOP with the gasha given on entry; from List, goes to SHOP_TOP if
	/// the page was opened from the shop, otherwise switches back to Top.
	/// </summary>
	public override void OnBack()
	{
		switch (this.displayMode)
		{
		case DisplayMode.Top:

			PageManager.Back("GASHA_TOP", true, this.selectedGashaData);
			break;

		case DisplayMode.List:

			if(this.isFromShopTransration)
			{
				PageManager.NewOpen("SHOP_TOP", true, true);
			}
			else
			{
				ChangeDisplay(DisplayMode.Top);
			}

			break;
		}
	}

	/// <summary>
	/// Passed to every point button: a limited point opens GASHA_EXCHANGE_LIST with that point as
	/// argument, and the non-limited point switches this page to the List view.
	/// </summary>
	private void OnExchangeButton(MstGashaPointData data)
	{
		if(data.isLimit)
		{
			PageManager.AddOpen("GASHA_EXCHANGE_LIST", true, data);
		}
		else
		{
			ChangeDisplay(DisplayMode.List);
		}
	}

	private void OnHelpButton()
	{
		this.OpenSubTutorialDialog();
	}

	private void OnHistoryButton()
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaExchangeHistoryModal"), true, (modal) => {
		});
	}

	private void RequestTop()
	{
		this.RequestApiAccess
		(
			"gacha/exchange/top",
			null,
			ResponseSuccessTop
		);
	}

	/// <summary>
	/// Upserts each point_array entry into Cache.user.userGashaPoint by pointId, replacing any
	/// existing object, before SetData rebuilds the buttons and ViewPreped completes preparation.
	/// </summary>
	private void ResponseSuccessTop(ServerAccess access, AppData data)
	{
		AppData action = data["action"];

		if(action.ContainsKey("point_array"))
		{
			foreach(AppData point in action["point_array"].getArray)
			{
				UserGashaPointData pointData = new UserGashaPointData(point);

				if(Cache.user.userGashaPoint.ContainsKey(pointData.pointId))
				{
					Cache.user.userGashaPoint[pointData.pointId] = pointData;
				}
				else
				{
					Cache.user.userGashaPoint.Add(pointData.pointId, pointData);
				}
			}
		}

		this.SetData();

		this.ViewPreped();
	}

	private void RequestExchange(int id, int no, int num)
	{
		IDictionary<object, object> query = new Dictionary<object, object>()
		{
			{"gacha_exchange_id", id},
			{"list_no", no},
			{"num", num}
		};

		this.RequestApiAccess
		(
			"gacha/exchange",
			query,
			ResponseSuccessExchange
		);
	}
	
	private void ResponseSuccessExchange(ServerAccess access, AppData data)
	{
		AppData action = data["action"];

		if(action.ContainsKey("gacha_items"))
		{

		}

		if(action.ContainsKey("gacha_points"))
		{
			// An unknown gacha_point_id adds a new entry; a known one is updated in place with
			// UpdateData.
			foreach(AppData ap in action["gacha_points"])
			{
				int pointId = (int)ap["gacha_point_id"];

				UserGashaPointData pointData = Cache.user.GetGashaPointData(pointId);

				if(null == pointData)
				{
					Cache.user.userGashaPoint.Add(pointId, new UserGashaPointData(ap));
				}
				else
				{
					pointData.UpdateData(ap);
				}
			}
		}

		List<GetItemData> getItemList = new List<GetItemData>();

		if(action.ContainsKey("get_items"))
		{
			AppData get_itemsData = action["get_items"];
		
			if(get_itemsData.ContainsKey("item"))
			{
				AppData itemData = get_itemsData["item"];

				foreach(AppData data_item in itemData.getArray)
				{
					getItemList.Add(new GetItemData(data_item));
				}
			}
		}

		// The result modal opens after every successful exchange, even when get_items holds no
		// items, and the list view is refreshed right after the modal is requested.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, (modal) => {
			GetItemListModalController getItemListModal = modal as GetItemListModalController;

			if(null != getItemListModal)
			{
				getItemListModal.title = AppTextData.GetText("Gasha", 1302);

				getItemListModal.SetData(getItemList);
			}
		});

		if(null != this.listView)
		{
			this.listView.ViewUpdate();
		}
	}
}
