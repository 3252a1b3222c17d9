/*
 * Lists the reward items of a map spot with how many of each have been obtained, and offers a
 * refresh of the spot's drop state paid with an item or with money. SetData stores the spot and
 * the refresh source and marks that counts must be fetched. ViewActionPrep then requests the
 * counts when needed and downloads the item icons, and ViewActionWillApper builds one view per
 * reward. A refresh closes this modal, opens a confirmation modal, and after a successful request
 * reopens a new list modal. A tutorial path drives the view steps by hand and points the player to
 * the close button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpotRewardListModalController : ModalController, ITutorial
{
	[SerializeField]
	private Transform		gridRoot	= null;
	[SerializeField]
	private Text			spotName	= null;
	[SerializeField]
	private ButtonComponent refreshButton = null;

	//リフレッシュに使うアイテム描画用
	public bool				refreshEnable;
	public MstShopData		refreshShopData;
	public int				refreshItemId;

	/// <summary>
	/// Stored by SetData and copied into tutorialCallback during ViewActionPrep; that copy is what
	/// OnTutorialDecideButton runs.
	/// </summary>
	public Action			tutorialCb;

	public MstMapSpotData	targetSpotData { get; private set; }
	/// <summary>
	/// Kept so the cancel and refresh paths can reopen the list with the same refresh source.
	/// </summary>
	private UseShopItemApiData useShopItemData = null;
	private Dictionary<int, GetItemData> dropItemData = new Dictionary<int, GetItemData>();
	private Action cancelAction = null;			// キャンセルボタンを押した時に呼ばれるデリゲート
	/// <summary>
	/// True when counts must be fetched from the server during preparation; SetDataWithApiData
	/// clears it after filling the counts itself.
	/// </summary>
	private bool apiFlg = false;

	public Action tutorialCallback = null;

	/// <summary>
	/// These wrappers expose the protected view steps so the tutorial can call them in order; only
	/// TutorialViewActionDidApper also starts the tutorial step.
	/// </summary>
	public void TutorialViewActionPrep()
	{
		this.ViewActionPrep();
	}

	public void TutorialViewActionInstantiate()
	{
		this.ViewActionInstantiate();
	}

	public void TutorialViewActionWillApper()
	{
		this.ViewActionWillApper();
	}

	public void TutorialViewActionDidApper()
	{
		this.ViewActionDidApper();
		this.PlayTutorialStep();
	}

	public void TutorialViewActionWillDisappear()
	{
		this.ViewActionWillDisappear();
	}

	private void PlayTutorialStep()
	{
		AppDebug.Log("Modal NowTutorialStep=" + TutorialManager.tutorialStep, "Develop");

		StartCoroutine(this.IPlayTutorialLiveSpotSelectText());
	}

	private IEnumerator IPlayTutorialLiveSpotSelectText()
	{
		// Shows the white shadow, waits half a second, and waits until the navigation message is
		// closed. It then marks a copy of the cancel button with an arrow and wires that copy's
		// button to close the modal.
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
		yield return new WaitForSeconds(0.5f);

		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 5103), new Vector2(0.8f, 0.7f)));

		GameObject copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(this.cancelButton, TutorialManager.MARKER_TYPE.LEFT_ARROW, 150f, true, AppSceneManager.CurrentScene<AppScene>().modalCamera, TutorialManager.SHADOW_TYPE.WHITE);

		this.TutorialCreateCloseButton(copy);
	}

	private void TutorialCreateCloseButton(GameObject copy)
	{
		// The marker copy is expected to contain a ButtonComponent in its children.
		ButtonComponent btn = copy.transform.GetComponentInChildren<ButtonComponent>();
		btn.SetBtnInit( this.OnTutorialDecideButton );
	}

	private void OnTutorialDecideButton()
	{
		// The modal is hidden first, then the tutorial callback runs and the cover is removed.
		this.HideModal();
		if (tutorialCallback != null )
		{
			tutorialCallback();
		}
		ContentsBehaviour<TutorialManager>.Instance.HideCover(true);
	}

	protected IEnumerator PlayTutorialNaviMessage(string text, Vector2 anchorPos)
	{
		// The navigation's close callback clears this flag; until then the loop yields one frame
		// at a time.
		bool naviTalking = true;

		ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(text, anchorPos, () => {
			naviTalking = false;
		});

		while (naviTalking)
		{
			yield return null;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		// Bound once in Awake, so the refresh handler is in place whichever SetData variant is
		// used.
		refreshButton.SetBtnInit (OnPushRefresh);
	}

	//スポット設定
	public void SetData(MstMapSpotData targetSpot, UseShopItemApiData useShopItemData = null, Action tcb = null)
	{
		this.targetSpotData = targetSpot;

		this.useShopItemData = useShopItemData;
		tutorialCb = tcb;

		apiFlg = true;

		// The refresh button is shown whenever shop item data is given, even if its item list is
		// empty, in which case refreshItemId stays 0 and refreshShopData still comes from the shop data.
		refreshEnable = (useShopItemData != null);
		if (useShopItemData != null && useShopItemData.itemIds.Count > 0)
		{
			// Only the first item id in the list is used as the refresh item.
			refreshItemId = useShopItemData.itemIds[0];
			refreshShopData = useShopItemData.shopData;
		}
		else
		{
			refreshItemId = 0;
			refreshShopData = (useShopItemData != null) ? useShopItemData.shopData : null;
		}
	}

	public void SetDataWithApiData(AppData appData, MstMapSpotData targetSpot, UseShopItemApiData useShopItemData = null, Action tcb = null)
	{
		// Counts come from the caller's AppData here, so the server request is skipped; apiFlg
		// is cleared after SetData because SetData sets apiFlg back to true.
		SuccessedGetItem(appData, null);
		SetData(targetSpot, useShopItemData, tcb);
		apiFlg = false;
	}

	private void RequestGetListApi(Action endAction)
	{
		Dictionary<object, object> IN_DATA = new Dictionary<object, object>() {
			{ "spot_id", this.targetSpotData.spotId}
		};

		//通信
		ApiAccessRapper apiRapper = new ApiAccessRapper();
		// endAction is passed through so preparation continues only after the counts have arrived.
		apiRapper.RequestApiAccess("live/spot/showBoxItems", IN_DATA, delegate(ServerAccess _access, AppData _data) {			
			SuccessedGetItem(_data, endAction);
		});
	}

	private void SuccessedGetItem(AppData appData, Action endAction)
	{
		// Reads action.items from the response and indexes each entry by itemId in a new
		// dictionary; Dictionary.Add throws if two entries share an item id.
		AppData action = appData["action"];
		dropItemData = new Dictionary<int, GetItemData>();
		foreach (AppData item in action["items"].getArray)
		{
			GetItemData getItemArray = new GetItemData(item);
			dropItemData.Add(getItemArray.itemId, getItemArray);
		}

		if (endAction != null) endAction();
	}

	protected override void ViewActionPrep()
	{
		if (apiFlg)
		{
			// With apiFlg, the counts are fetched first and the icons downloaded afterwards, so
			// ViewPreped runs only once both are done.
			this.RequestGetListApi(() => {
				this.DownloadImage(this.ViewPreped);
			});
		}
		else 
		{
			this.DownloadImage(this.ViewPreped);
		}
		tutorialCallback = tutorialCb;
	}

	private void DownloadImage(Action endAction)
	{
		// endAction runs from the download callback and may be null.
		ResourceDownLoad rd = new ResourceDownLoad((AccessKeeper _keeper) => { if (endAction != null) endAction(); });
		// With no spot, no icons are queued, but the downloader is still passed to
		// AccessKeeperSet.
		if (this.targetSpotData != null) {
			//アイテムアイコンの設定
			foreach (MstLiveSpotRewardData reward in Cache.mst.GetSpotRewardBoxList(this.targetSpotData.spotId))
			{
				rd.AddItemIcon(reward.itemData);
			}
		}
		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(rd, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
	}

	protected override void ViewActionWillApper()
	{
		MstMapSpotData spot = this.targetSpotData;
		//更新ボタンの表示
		if (this.refreshButton != null)
		{
			this.refreshButton.gameObject.SetActive(this.refreshEnable);
		}
		//スポット名
		this.spotName.SetLabel(AppTextData.GetText("Live", 1001, spot.name));

		//データ
		this.InitSpotRewardData(spot);

		base.ViewActionWillApper();
	}

	private void InitSpotRewardData(MstMapSpotData spotData)
	{
		List<MstLiveSpotRewardData> rewardList = Cache.mst.GetSpotRewardBoxList(spotData.spotId);
		foreach (MstLiveSpotRewardData reward in rewardList)
		{
			PrefabBehaviour.Load<SpotRewardDataView>("Prefabs/Live/Parts/SpotRewardView", 
				gridRoot, view => { 
					// A reward with no entry in dropItemData shows a count of 0.
					int have = 0;

					if (this.dropItemData.ContainsKey(reward.itemId))
					{
						have = this.dropItemData[reward.itemId].getCount;
					}
					view.InitSpotRewardData(reward,have);
					view.ViewWillApper();
				},
				Cache.CACHE_TYPE.PANEL);
		}
	}

	//リフレッシュ画面に遷移する
	private void OnPushRefresh()
	{
		// The count is read before hiding so the confirmation modal knows whether the item can
		// pay; with no such item the count is 0 and the decide button takes the money path.
		int itemHavingCount = 0;	//所持アイテム数
		if (Cache.user.consumableItem.ContainsKey(this.refreshItemId))
		{
			itemHavingCount = Cache.user.consumableItem[refreshItemId].itemCount;
		}
		
		// The confirmation modal opens only once this modal has finished hiding.
		this.HideModal(() => {
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/SpotItemRefreshConsumeModal"), true, (ModalController modal) => { 
				SpotRefreshCheckModalController ctrl = modal as SpotRefreshCheckModalController;
				if (null != ctrl)
				{
					ctrl.SetData(this.targetSpotData, this.refreshShopData, this.refreshItemId, itemHavingCount);
					if (itemHavingCount > 0)
					{
						ctrl.SetDecideButton(new BtnOption("決定", (int)BtnOption.BTNTAG.POSITIVE, () => {
							this.OnDecideRefreshWithItem();
							ctrl.HideModal();
						}));
					}
					else
					{
						ctrl.SetDecideButton(new BtnOption("決定", (int)BtnOption.BTNTAG.POSITIVE, () => {
							this.OnDecideRefreshWithMoney();
							ctrl.HideModal();
						}));
					}
					// Cancelling reopens a new list modal with the same spot and shop item data;
					// its SetData sets apiFlg, so the counts are fetched again.
					ctrl.SetCancelButton(new BtnOption("キャンセル", (int)BtnOption.BTNTAG.NEGATIVE, () => {
						ctrl.HideModal();
						ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/SpotItemListModal"), true, (ModalController mdl) => {
							SpotRewardListModalController ctrl2 = mdl as SpotRewardListModalController;
							if (null != ctrl2)
							{
								ctrl2.SetData(this.targetSpotData, this.useShopItemData);
							}
						});
					}));
				}
			});
		});
	}

	//リフレッシュ確認OK
	private void OnDecideRefreshWithMoney()
	{
		AppDebug.Log("OnDecideRefreshWithMoney", "Develop");
		Dictionary<object, object> IN_DATA = new Dictionary<object, object>() {
			{ "shop_id", this.refreshShopData.shopId},
			{ "spot_id", this.targetSpotData.spotId}
		};
		
		//通信
		ApiAccessRapper apiRapper = new ApiAccessRapper();
		// Both refresh paths share SuccessedRefreshApi; they differ only in the endpoint and in
		// sending shop_id or item_id.
		apiRapper.RequestApiAccess("shop/refleshBox/purchase", IN_DATA, new Action<ServerAccess, AppData>( SuccessedRefreshApi));
	}

	//リフレッシュ確認OK
	private void OnDecideRefreshWithItem()
	{
		AppDebug.Log("OnDecideRefreshWithItem", "Develop");
		Dictionary<object, object> IN_DATA = new Dictionary<object, object>() {
			{ "item_id", this.refreshItemId},
			{ "spot_id", this.targetSpotData.spotId}
		};
		
		//通信
		ApiAccessRapper apiRapper = new ApiAccessRapper();
		apiRapper.RequestApiAccess("item/refleshBox/use", IN_DATA, new Action<ServerAccess, AppData>( SuccessedRefreshApi));
	}

	//リフレッシュ成功
	private void SuccessedRefreshApi(ServerAccess access, AppData appData)
	{	
		// The counts are dropped and this modal is hidden; the reopened modal loads fresh counts
		// because its SetData sets apiFlg.
		this.dropItemData.Clear();
		
		ContentsBehaviour<ModalMonoManager>.Instance.HideModal(this, null);
		
		ModalMonoManager.OpenMessageModal(
			string.Empty, 
			"スポットのドロップ状況をリフレッシュしました。"	,
			BTN_TYPE.CLOSE, null, 
			new BtnOption("閉じる", (int)BtnOption.BTNTAG.POSITIVE, () => {
				// The list reopens only after the success message is closed.
				this.ReopenSpotReward(targetSpotData, useShopItemData);
			})
		);
	}

	//リフレッシュ成功後のリオープン
	private void ReopenSpotReward(MstMapSpotData spot, UseShopItemApiData useShopItemData)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/SpotItemListModal"), true, (ModalController modal) => { 
			SpotRewardListModalController ctrl = modal as SpotRewardListModalController;
			if (null != ctrl)
			{
				ctrl.SetData(spot, useShopItemData);
			}
		});
	}

	//キャンセルボタンを押した時に呼ばれるアクションの登録
	public override void SetCancelButton(BtnOption option)
	{
		// The caller's action is kept and replaced by OnCancelButton, so every cancel goes through
		// the checks below; a null option is passed on unchanged.
		if (option != null)
		{
			this.cancelAction = option.action;
			option.action = this.OnCancelButton;
		}
		base.SetCancelButton(option);
	}

	//キャンセルボタンを押した時ベースクラスでも呼んでるが
	//API通信中はモーダルを閉じないようにしとく
	public override void OnCancelButton()
	{
		if (TutorialManager.isTutorial) { return; }	//TUTORIALChipModalで管理する

		if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess) { return; }
		// cancelAction is null unless SetCancelButton was given an option.
		this.HideModal(this.cancelAction);
	}
}
