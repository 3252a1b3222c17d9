/*
 * Drives the outing map page. It picks a default spot, builds the area and spot lists from spots
 * that have outing data, lists each spot's possible rewards for the chosen character pair, and
 * sends the outing request. The pair arrives as a CharaData argument and is read again for drop
 * items and on confirm. Confirming opens a modal whose Yes button posts "outing/go". The response
 * updates the user cache and then opens the apartment page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;


public class OutingMapPanelController : MapTopPanelController
{
	[SerializeField]
	private Transform rootFriendship;

	protected FriendshipView friendshipView;

	private CharaData selChara;
	private OutingConfirmModalController dialog;

	// グループ限定エリアを新しく開いた時trueになる
	private bool displayedNewOpenLimitedArea = false;


	/// <summary>
	/// Picks the outing entry with the lowest orderNo, using order 0 to mean none picked yet. For
	/// orderNo values 3, 1, 2 it settles on 1 and returns that entry's general spot data.
	/// </summary>
	protected override MstMapSpotData GetDefaultSpotData ()
	{
		MstMapSpotOutingData defaultData = null;
		int order = 0;
		foreach (var item in Cache.mst.spotOutingData) {
			if (order == 0 || order > item.Value.orderNo) {
				order = item.Value.orderNo;
				defaultData = item.Value;
			}
		}
		return Cache.mst.GetSpot (defaultData.spotId);
	}

	protected override void Awake ()
	{
		base.Awake ();
		dropItemHelpButton.SetBtnInit (OnDropItemHelpButton);
	}

	protected override void ViewActionPrep ()
	{
		// ViewPreped runs only once friendshipView is loaded, so it is set when
		// ViewActionInstantiate runs.
		if (null == friendshipView) {
			PrefabBehaviour.Load<FriendshipView> ("Prefabs/Common/Parts/FriendshipView", rootFriendship, (FriendshipView _view) => {
				_view.cacheTransform.AddLocalPositionY(-6f);
				this.friendshipView = _view;
				ViewPreped ();
			});
		} else {
			ViewPreped ();
		}
	}

	protected override void ViewActionInstantiate ()
	{
		// The argument is the pair of characters going out. The friendship view is given both ids
		// only when both the pair and the view exist.
		this.selChara = GetArgument<CharaData>();
		if (selChara != null && null != friendshipView) {
			friendshipView.SetData (selChara.charaId1, selChara.charaId2);
			friendshipView.ViewWillApper ();
		}

		// The welcome voice plays only while displayed is still false.
		if (!displayed) {
			AppAudioManager.PlayRandomVoiceByType (Cache.user.param.welcomeChara, 1302);
		}

		base.ViewActionInstantiate ();
	}

	protected override void ViewActionWillApper ()
	{
		// 新しくグループ限定エリアが解放されたらダイアログ表示
		if (displayedNewOpenLimitedArea) {
			// The dialog is skipped when the text entry is empty. The flag itself is cleared only
			// by MakeAreaList.
			string text = AppTextData.GetText ("Apartment", 3020);
			if (!string.IsNullOrEmpty (text)) {
				ModalMonoManager.OpenMessageModal (string.Empty, text, BTN_TYPE.DONE);
			}
		}

		base.ViewActionWillApper ();
	}

	protected override void ViewActionWillDisappear ()
	{
		ContentsBehaviour<Syrobex.PageManager>.Instance.ResetAllBackGround ();
		base.ViewActionWillDisappear ();
	}

	/// <summary>
	/// Holds the pair of characters for an outing. Each character's growth item category is looked
	/// up once at construction and later used by MakeDropItemList.
	/// </summary>
	public class CharaData
	{
		public int charaId1;
		public int charaId2;
		public int growthCategory1;
		public int growthCategory2;

		public CharaData(int _charaId1, int _charaId2)
		{
			charaId1 = _charaId1;
			charaId2 = _charaId2;
			growthCategory1 = Cache.mst.GetGrowthItemCategoryNum (charaId1);
			growthCategory2 = Cache.mst.GetGrowthItemCategoryNum (charaId2);
		}
	}

	protected override void MakeAreaList (MstMapSpotData defaultSpotData)
	{
		int selectAreaId = defaultSpotData.areaId;

		if (areaSelectViewList != null) {
			List<MstMapAreaData> areaList = new List<MstMapAreaData>();
			int cntLimitedArea = 0;
			MstMapAreaData defaultAreaData = null;

			foreach (var data in Cache.mst.areaData) {
				MstMapAreaData item = data.Value;

				// An area is listed only if it is displayable and at least one of its spots has
				// outing data.
				if (data.Value.isDisplayable) {
					bool flg = false;
					var spotListOnArea = Cache.mst.GetSpotList (item.id);
					foreach (var spotOnArea in spotListOnArea) {
						MstMapSpotOutingData spotData = Cache.mst.GetOutingSpot (spotOnArea.spotId);
						if (spotData != null) {
							flg = true;
							break;
						}
					}

					if (flg) {
						areaList.Add (item);
						if (item.isLimitedSession) {
							cntLimitedArea++;
						}

						// Keeps the first listed area unless the area whose key equals the default
						// spot's areaId is listed, in which case that one wins. For example,
						// listed keys 4 then 7 give 7 when areaId is 7, and give 4 when areaId is
						// 9.
						if (data.Key == selectAreaId || defaultAreaData == null) {
							defaultAreaData = item;
						}
					}
				}
			}

			areaList.Sort (delegate(MstMapAreaData x, MstMapAreaData y) {
				return x.orderNo - y.orderNo;
			});
			areaSelectViewList.InitData (areaList, "Prefabs/Map/Parts/AreaDataView", InitAreaDataView, CenterAreaChanged, defaultAreaData);

			selectAreaId = defaultAreaData.id;

			if (selAreaDataView != null) {
				selAreaDataView.Init (defaultAreaData);
			}

			displayedNewOpenLimitedArea = false;
			// The dialog flag is raised only when the number of listed limited-session areas
			// differs from the stored number and is above zero. The stored number follows any
			// change, so going from 1 to 2 shows the dialog, while dropping from 2 to 0 only
			// updates the store.
			if (cntLimitedArea != Cache.kvsLocal.LastLimitedNormalOutingAreaCount) {
				if (cntLimitedArea > 0) {
					displayedNewOpenLimitedArea = true;
				}
				Cache.kvsLocal.LastLimitedNormalOutingAreaCount = cntLimitedArea;
			}
		}
	}

	protected override void MakeSpotList (MstMapAreaData areaData, int defaultSpotId = 0)
	{
		if (spotDataViewList == null) {
			return;
		}

		MstMapSpotOutingData currentSpotData = null;
		List<MstMapSpotOutingData> list = new List<MstMapSpotOutingData> ();
		foreach (var item in Cache.mst.spotData) {
			if (item.Value.areaId == areaData.id) {
				MstMapSpotOutingData s = Cache.mst.GetOutingSpot (item.Value.spotId);
				if (s != null) {
					list.Add (s);
					// The spot matching defaultSpotId is kept once found; otherwise the spot with
					// the lowest orderNo is picked.
					if (item.Key == defaultSpotId) {
						currentSpotData = s;
					} else if (currentSpotData == null || (currentSpotData.spotId != defaultSpotId && currentSpotData.orderNo > s.orderNo)) {
						currentSpotData = s;
					}
				}
			}
		}
		list.Sort (delegate(MstMapSpotOutingData a, MstMapSpotOutingData b) {
			return a.orderNo - b.orderNo;
		});
		spotDataViewList.InitData (list, "Prefabs/Map/Parts/SpotDataView", InitSpotDataView);

		selSpot = Cache.mst.GetSpot (currentSpotData.spotId);
		isFirst = true;
		SelectSpot (selSpot);
	}

	protected override void InitSpotDataView(PrefabBehaviour prefabComponent, object data)
	{
		SpotDataView component = prefabComponent as SpotDataView;
		MstMapSpotOutingData spotOutingData = data as MstMapSpotOutingData;
		// A null outing entry falls back to GetSpot(0).
		MstMapSpotData spot = Cache.mst.GetSpot (spotOutingData != null ? spotOutingData.spotId : 0);
		component.Init (spot, OnSpotButton);
		if (selSpot != null) {
			component.OnSelected (selSpot.spotId);
		} else {
			component.OnSelected (false);
		}
		component.ViewWillApper ();

	}



	protected override void MakeDropItemList (int spotId)
	{
		if (dropItemList == null) {
			return;
		}

		//selectされたspotの別タイプのマスタ返すから大丈夫
		MstMapSpotOutingData mstOutingSpotData = Cache.mst.GetOutingSpot (spotId);

		// Reward data is fetched only when the spot has outing master data. A null list later
		// disables the drop list, while an empty list still enables it with no items.
		List<MstOutingSpotRewardData> rewardDataList = mstOutingSpotData != null ? Cache.mst.GetOutingSpotRewardList (spotId) : null;
		// 二重に表示するのを回避
		List<int> itemIdList = new List<int> ();
		// 成長アイテムをランダムで入れないと決まってるので、別でリストを保持し後から足す
		List<MstItemData> itemDataGrowthList = new List<MstItemData>();
		List<MstItemData> itemDataList = new List<MstItemData>();

		if (rewardDataList != null) {
			foreach (MstOutingSpotRewardData rewardData in rewardDataList) {
				if (rewardData.drawingItemList != null) {
					foreach (MstDrawingItemData drawingItem in rewardData.drawingItemList) {
						if (!itemIdList.Contains (drawingItem.itemId)) {
							// Ordinary items are de-duplicated by itemId. An entry with a
							// drawingGrowthItemId instead replaces the growth list with items from
							// both characters' growth categories for its size list.
							if (drawingItem.drawingGrowthItemId == 0) {
								itemDataList.Add (drawingItem.itemData);
								itemIdList.Add (drawingItem.itemId);
							} else {
								itemDataGrowthList = Cache.mst.GetGrowthItemDatas(selChara.growthCategory1,drawingItem.growthItemSizeList);
								itemDataGrowthList.AddRange(Cache.mst.GetGrowthItemDatas(selChara.growthCategory2,drawingItem.growthItemSizeList));
							}
						}
					}
				}
			}
			// Growth items are placed after the ordinary ones.
			itemDataList.AddRange (itemDataGrowthList);
		}

		if (rewardDataList != null) {
			dropItemList.Enable ();
			dropItemList.InitData (itemDataList, "Prefabs/Map/Parts/DropItemView", InitDropItemListDataView);
		} else {
			dropItemList.Disable ();
		}
	}

	protected override void InitDropItemListDataView (PrefabBehaviour component, object data)
	{
		LiveSpotDropItemView item = component as LiveSpotDropItemView;
		MstItemData itemData = data as MstItemData;

		item.InitOutingReward (itemData, OnDropItemButton);
		item.ViewWillApper ();
	}

	void OnDropItemButton (ItemDataView view)
	{
		MstItemData data = view.mstItem;
		ModalMonoManager.OpenItemInfoModal (data);
	}

	public override void OnDropItemHelpButton()
	{
		OpenSubTutorialImageView("HELP_OUTING_MAP");
	}

	public override void OnDecideButton()
	{
		// When the selected spot's area is not displayable, a message with a close button that
		// opens HOME_TOP is shown instead of the confirm modal.
		if (selSpot != null && !selSpot.isDisplayableArea) {
			// 閉まるボタン表示専用のdialog表示（ホームボタンと同じ挙動）
			BtnOption btnRight = new BtnOption ("閉じる", 2, delegate() {
				Syrobex.PageManager.NewOpen ("HOME_TOP", true);
			});
			string text = AppTextData.GetText ("Map", 6);
			ModalMonoManager.OpenMessageModal(string.Empty, text, BTN_TYPE.CLOSE, null, btnRight);
			return;
		}

		DisplayOption option = new DisplayOption ("Prefabs/Modal/Apartment/OutingConfirmModal");
		ModalMonoManager.Open (option, true, ReceiveLoadModal);
	}

	void ReceiveLoadModal (ModalController modal)
	{
		// The modal is kept so ResponseSuccessOuting can play it before leaving. Its Yes button
		// calls OnModalDecideButton.
		this.dialog = modal as OutingConfirmModalController;
		if (null != this.dialog) {
			this.dialog.SetData(selSpot, this.selChara.charaId1, this.selChara.charaId2, OnModalDecideButton);
		}
	}

	// OutingConfimModal Yesの時
	public void OnModalDecideButton ()
	{
		// The same area check is repeated here, but any open modals are hidden first, and the
		// message opens once hiding finishes.
		if (selSpot != null && !selSpot.isDisplayableArea) {
			ContentsBehaviour<ModalMonoManager>.Instance.HideModalAll (delegate() {
				// 閉まるボタン表示専用のdialog表示（ホームボタンと同じ挙動）
				BtnOption btnRight = new BtnOption ("閉じる", 2, delegate() {
					Syrobex.PageManager.NewOpen ("HOME_TOP", true);
				});
				string text = AppTextData.GetText ("Map", 6);
				ModalMonoManager.OpenMessageModal(string.Empty, text, BTN_TYPE.CLOSE, null, btnRight);
			});
			return;
		}
		RequestOuting(this.selChara.charaId1, this.selChara.charaId2);
	}

	void Finish ()
	{
		Syrobex.PageManager.NewOpen ("APARTMENT_TOP", true);
	}


	protected override void SetBackGroundImage (MstMapSpotData spotData)
	{
		// Moving from one nonzero spot to a different one uses ChangeBackGround. The first spot,
		// or the same spot again, gets SetBackGroundImage instead.
		if (currentSpotId != 0 && currentSpotId != spotData.spotId) {
			ContentsBehaviour<Syrobex.PageManager>.Instance.ChangeBackGround (spotData.BGImageResource);
		} else {
			ContentsBehaviour<Syrobex.PageManager>.Instance.SetBackGroundImage (spotData.BGImageResource);
		}
		base.SetBackGroundImage(spotData);
	}

	void RequestOuting (int charaId1, int charaId2)
	{
		Dictionary<object, object> postData = new Dictionary<object, object>();
		postData.Add ("spot_id", selSpot.spotId);
		postData.Add ("chara_id_1", charaId1);
		postData.Add ("chara_id_2", charaId2);

		RequestApiAccess ("outing/go", postData, ResponseSuccessOuting);
	}

	void ResponseSuccessOuting(ServerAccess access = null, AppData data = null)
	{
		// Outing data and glitter data are each applied only when present under "action". A
		// missing or null payload still leads to Finish.
		if (data != null && data.ContainsKey ("action")) {
			AppData dat = data ["action"];
			if (dat.ContainsKey ("outing_data")) {
				Cache.user.Update_outing_data (dat ["outing_data"]);
			}

			if (dat.ContainsKey ("glitter_data")) {
				Cache.user.Update_glitter (dat ["glitter_data"]);
			}
		}

		// If the confirm dialog is still shown, its Play runs first and is given Finish as its
		// callback.
		if (null != this.dialog && this.dialog.isShow) {
			dialog.Play (Finish);
		} else {
			Finish ();
		}
	}
}
