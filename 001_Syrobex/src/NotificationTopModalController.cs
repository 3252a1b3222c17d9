/*
 * Shows the news list as a tabbed modal. During preparation it calls the "news/list" API. The
 * success handler turns each entry into NotificationData, records which categories have new
 * entries for the badges, and marks the view prepared. Give-up and error also mark it prepared,
 * without adding entries. The list opens on the topics tab and tab presses refilter the stored
 * list. Tapping an item hides this modal and opens a detail modal; closing that modal runs
 * reloadAction or reopens this one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
	
/// <summary>
/// お知らせモーダルコントローラー.
/// </summary>
public class NotificationTopModalController : ModalController
{
	//タブカテゴリー
	private enum TabCategory
	{
		/// <summary>
		/// Values match the numeric prefix of the tab button names and the category numbers in
		/// NotificationData, and they also index gmoBadgeArray. Max is only the loop bound.
		/// </summary>
		None = 0,
		Topis,
		Important,
		Event,
		Gasha,
		Bug,
		Max,
	}

	[SerializeField, DisplayName("タブボタン")]
	private GameObject gmoTabButton;

	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;

	[SerializeField, DisplayName("リスト空時の表示")]
	private GameObject gmoEmpty;

	/// <summary>
	/// Indexed by category number from 0 to Max - 1, so it needs at least six entries, including
	/// one for None.
	/// </summary>
	[SerializeField]
	private GameObject[] gmoBadgeArray;

	/// <summary>
	/// Item chosen in OnItemButton, kept so ReceiveLoadModal can hand it to the detail modal after
	/// this modal hides.
	/// </summary>
	private NotificationData selData;

	private TabCategory currentCategory = TabCategory.None;
	private List<NotificationData> notificationList = new List<NotificationData>();

	/// <summary>
	/// Filled in Awake from the tab buttons. Two buttons with the same category prefix make
	/// Dictionary.Add throw.
	/// </summary>
	private Dictionary<TabCategory, ButtonComponent> dicTabButton = new Dictionary<TabCategory, ButtonComponent>();

	private System.Action reloadAction;
	private System.Action closeAction;

	//-----------------------------------
	protected override void Awake()
	{
		base.Awake();

		ButtonComponent[] btnCompo = this.gmoTabButton.GetComponentsInChildren<ButtonComponent>();
		foreach(ButtonComponent tabButton in btnCompo)
		{
			string btnName = tabButton.name;
			string[] splitName = btnName.Split('_');

			// Button names must start with a category number followed by '_'. For example, a name
			// starting "3_" maps to Event and takes its label from Home text 1203. A name without
			// a leading number makes int.Parse throw.
			int category = int.Parse(splitName[0]);
			string btnText = AppTextData.GetText("Home", 1200 + category);

			tabButton.BtnInit(new BtnOption(btnText, 1, (TabCategory)category, OnTabButton));
			this.dicTabButton.Add((TabCategory)category, tabButton);
		}

		foreach(GameObject obj in this.gmoBadgeArray)
		{
			GameObjectExtension.SafeActive(obj, false);
		}
	}

	/// <summary>
	/// 閉じた時のアクションを設定
	/// </summary>
	/// <param name="endAction"></param>
	public void SetData(System.Action endAction)
	{
		this.closeAction = endAction;
	}

	protected override void ViewActionPrep()
	{
		this.Request();
	}

	protected override void ViewActionInstantiate()
	{
		//リストの初期化
		currentCategory = TabCategory.Topis;
		// Opens on the topics tab, filtering the entries collected by the API response.
		this.MakeItemViewList(FilterCategory((int)this.currentCategory, notificationList));

		//選択中カテゴリー
		SwitchTabButton(this.currentCategory);

		this.ViewInstantiated();
	}

	/// <summary>
	/// 指定カテゴリーの絞込み
	/// </summary>
	/// <param name="category"></param>
	/// <param name="srcList"></param>
	/// <returns></returns>
	private List<NotificationData> FilterCategory(int category, List<NotificationData> srcList)
	{
		List<NotificationData> list = new List<NotificationData>();

		foreach(NotificationData data in srcList)
		{
			// The topics tab gathers every entry flagged as a topic, whatever its category. Other
			// tabs match the category number exactly, so a topic entry appears both in the topics
			// tab and in its own category tab.
			if(category == (int)TabCategory.Topis && data.topic)
			{
				list.Add(data);
			}
			else if(category == data.category)
			{
				list.Add(data);
			}
		}

		//リストのカウント0ならエンプティ
		GameObjectExtension.SafeActive(gmoEmpty, (0 >= list.Count));

		// Filtering also toggles the empty placeholder, so its visibility follows the most
		// recently filtered tab.
		return list;
	}

	/// <summary>
	/// タブボタン制御
	/// </summary>
	private void SwitchTabButton(TabCategory category)
	{
		foreach(KeyValuePair<TabCategory, ButtonComponent> tabButton in dicTabButton)
		{
			if(tabButton.Key == category)
			{
				tabButton.Value.State = true;
			}
			else
			{
				tabButton.Value.State = false;
			}
		}
	}

	/// <summary>
	/// リスト作成
	/// </summary>
	protected void MakeItemViewList<T> (List<T> list)where T : class
	{
		if(this.itemDataViewList != null)
		{
			this.itemDataViewList.SetVertialcalScrollPosition(1);

			string prefabPath = "Prefabs/Home/Parts/NotificationItemView";
			this.itemDataViewList.InitData(list, prefabPath, InitItemDataView);
		}
	}

	/// <summary>
	/// リスト初期化
	/// </summary>
	protected void InitItemDataView(PrefabBehaviour prefabComponent, object data)
	{
		NotificationItemDataView dataView = prefabComponent as NotificationItemDataView;
		dataView.SetData(data as NotificationData, OnItemButton);
		dataView.ViewWillApper();
	}
	

	//--------------------------------
	//コールバック
	//--------------------------------
	/// <summary>
	/// タブボタン押下
	/// </summary>
	/// <param name="value"></param>
	private void OnTabButton(object value)
	{
		TabCategory category = (TabCategory)value;

		AppDebug.Log(category);

		//カテゴリー変更ならリスト初期化
		if(category != currentCategory)
		{
			this.currentCategory = category;
			// The list is rebuilt only when the tab changes; pressing the tab that is already
			// selected just refreshes the button states.
			this.MakeItemViewList(FilterCategory((int)category, notificationList));

		}

		//選択中カテゴリー
		SwitchTabButton(category);

	}

	/// <summary>
	/// 項目ボタン
	/// </summary>
	/// <param name="view"></param>
	private void OnItemButton(NotificationItemDataView view)
	{
		AppDebug.Log("OnButton "+view.name);

		selData = view.myData;

		HideModal(()=>
			{
				// The detail modal opens only after this modal has finished hiding;
				// ReceiveLoadModal then fills it with selData.
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/NotificationModal"), true, ReceiveLoadModal);
			});
	}

	/// <summary>
	/// 通知モーダルからリターン
	/// </summary>
	/// <param name="modal"></param>
	private void ReceiveLoadModal(ModalController modal)
	{
		AppDebug.Log("ReceiveLoadModal");

		NotificationModalController contoller = (modal as NotificationModalController);
		if(null != contoller)
		{
			contoller.SetData(selData,
				()=>{
					// With no reload action set, closing the detail modal reopens this modal from
					// its prefab path.
					if(reloadAction != null)
					{
						reloadAction();
					}
					else
					{
						ContentsBehaviour<ModalMonoManager>.Instance.ShowModal(new DisplayOption("Prefabs/Modal/Home/NotificationTopModal"), true, null);
					}
				});

		}
	}

	/// <summary>
	/// モーダルを開くアクションを設定
	/// </summary>
	/// <param name="action"></param>
	public void SetReloadAction(Action action)
	{
		this.reloadAction = action;
	}

	public override void OnDecideButton()
	{
		// Decide and cancel both hide with closeAction as the completion, which is supplied
		// through SetData.
		HideModal(this.closeAction);
	}

	public override void OnCancelButton()
	{
		HideModal(this.closeAction);
	}

	//--------------------------------
	//API
	//--------------------------------
	private void Request()
	{
		ApiAccessRapper apiAccessRapper = new ApiAccessRapper();

		ApiAccess apiAccess = new ApiAccess("news/list",
			null,
			ResponseSuccess, true, ResponseGiveup, ResponseError);

		// Base network errors open a system modal. Its retry button calls access.Retry and its
		// cancel button cancels the access.
		apiAccess.errorCallback = ResponceBaseError;

		apiAccessRapper.RequestApiAccess(apiAccess,
			ResponseSuccess, ResponseGiveup, ResponseError);
	}

	/// <summary>
	/// レスポンス受信
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="data">Data.</param>
	private void ResponseSuccess(ServerAccess access = null, AppData data = null)
	{
		// Collects the category numbers that have at least one new entry. A new topic entry also
		// badges the topics tab.
		HashSet<int> badgeSet = new HashSet<int>();

		if(data != null && data.ContainsKey("action"))
		{
			AppData rx = data["action"];

			//セット
			foreach(AppData aData in rx.getArray)
			{
				NotificationData nData = new NotificationData(aData);

				//バッジの付いてるカテゴリーを記憶
				if(nData.isNew)
				{
					badgeSet.Add(nData.category);

					//トピック
					if(nData.topic && !badgeSet.Contains((int)TabCategory.Topis))
					{
						badgeSet.Add((int)TabCategory.Topis);
					}
				}

				// Each entry is appended to notificationList whether new or not; this class only
				// adds to that list.
				this.notificationList.Add(nData);
			}
		}

		//カテゴリーごとのバッジ表示
		for(int i = 0; i < (int)TabCategory.Max; i++)
		{
			// A badge is shown only for categories in badgeSet. Index 0 (None) gets one only if a
			// new entry has category 0.
			GameObjectExtension.SafeActive(gmoBadgeArray[i], badgeSet.Contains(i));
		}

		this.ViewPreped();
	}

	private void ResponseGiveup(Access access)
	{
		// Give-up cancels the access and still marks the view prepared, so the modal opens with no
		// entries from this request.
		access.AccessCancel(true);
		
		this.ViewPreped();
	}

	private void ResponseError(ServerAccess access, AppData data)
	{
		this.ViewPreped();
	}

	private void ResponceBaseError(Access access)
	{
		ModalMonoManager.OpenSystemMessageModal(access.networkErrorTitle, access.errorMessage
			, BTN_TYPE.BOTH
			, new BtnOption("リトライ", 1, () =>{access.Retry();})
			, new BtnOption(access.cancelBtnName, 2, () =>{access.AccessCancel(true);})
			, TextAnchor.MiddleCenter
			, 4
		);
	}
}
