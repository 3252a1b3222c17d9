/*
 * Lets the player pick the area and spot for an outing of the two characters chosen on the
 * apartment selection panel, then sends the outing request. The selection panel opens this page
 * with a CharaData argument, which ViewActionInstantiate stores in selChara and shows in the
 * friendship view. MakeAreaList and MakeSpotList fill the area and spot lists from the master
 * cache, counting only entries that have outing data. MakeAreaList also sets
 * displayedNewOpenLimitedArea, which ViewActionWillApper reads. Deciding opens a confirm modal
 * whose decide button posts "outing/go". The response updates the user cache, plays the modal's
 * animation if it is still shown and then returns to the apartment top page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ApartmentOutingMapPanelController : MapTopPanelController
{
	/// <summary>
	/// Holds the pair of character ids passed as the page argument. The selection panel builds it
	/// from the first and second rooms the player picked.
	/// </summary>
	public class CharaData
	{
		public int charaId1;

		public int charaId2;

		public CharaData(int _charaId1, int _charaId2)
		{
			charaId1 = _charaId1;
			charaId2 = _charaId2;
		}
	}

	[SerializeField]
	private Transform rootFriendship;

	protected FriendshipView friendshipView;

	private CharaData selChara;

	private OutingConfirmModalController dialog;

	private bool displayedNewOpenLimitedArea;

	/// <summary>
	/// Returns the outing spot with the lowest orderNo, with num 0 meaning nothing picked yet. For
	/// orderNo values 3, 1, 2 it returns the spot with 1. It expects at least one entry in
	/// spotOutingData.
	/// </summary>
	protected override MstMapSpotData GetDefaultSpotData()
	{
		MstMapSpotOutingData mstMapSpotOutingData = null;
		int num = 0;
		foreach (KeyValuePair<int, MstMapSpotOutingData> spotOutingDatum in Cache.mst.spotOutingData)
		{
			if (num == 0 || num > spotOutingDatum.Value.orderNo)
			{
				num = spotOutingDatum.Value.orderNo;
				mstMapSpotOutingData = spotOutingDatum.Value;
			}
		}
		return Cache.mst.GetSpot(mstMapSpotOutingData.spotId);
	}

	protected override void Awake()
	{
		base.Awake();
		dropItemHelpButton.SetBtnInit(OnDropItemHelpButton);
	}

	protected override void ViewActionPrep()
	{
		// Disables the apartment camera and hides the game clock while the map is shown.
		// ViewActionWillDisappear turns both back on.
		ContentsBehaviour<ApartmentManager>.Instance.DisableCamera();
		GameTimeManager.ShowGameTime(false);
		// ViewPreped runs only once friendshipView is loaded, so it is set when
		// ViewActionInstantiate runs.
		if (null == friendshipView)
		{
			PrefabBehaviour.Load<FriendshipView>("Prefabs/Common/Parts/FriendshipView", rootFriendship, delegate(FriendshipView _view)
			{
				friendshipView = _view;
				ViewPreped();
			});
		}
		else
		{
			ViewPreped();
		}
	}

	protected override void ViewActionInstantiate()
	{
		// The argument may be null, and the friendship view is then left as it was.
		selChara = GetArgument<CharaData>();
		if (selChara != null && null != friendshipView)
		{
			friendshipView.SetData(selChara.charaId1, selChara.charaId2);
			friendshipView.ViewWillApper();
		}
		// The welcome voice plays only on the first display of the panel.
		if (!base.displayed)
		{
			AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, AppDefine.VOICE_TYPE.SPOT_SELECT);
		}
		base.ViewActionInstantiate();
	}

	protected override void ViewActionWillApper()
	{
		// The flag comes from the last MakeAreaList. If the message text is empty, no modal opens.
		if (displayedNewOpenLimitedArea)
		{
			string text = AppTextData.GetText("Apartment", 3020);
			if (!string.IsNullOrEmpty(text))
			{
				ModalMonoManager.OpenMessageModal(string.Empty, text, BTN_TYPE.DONE);
			}
		}
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		ContentsBehaviour<ApartmentManager>.Instance.EnableCamera();
		GameTimeManager.ShowGameTime(true);
		ContentsBehaviour<Syrobex.PageManager>.Instance.ResetAllBackGround();
		base.ViewActionWillDisappear();
	}

	protected override void MakeAreaList(MstMapSpotData defaultSpotData)
	{
		int id = defaultSpotData.areaId;
		// Uses Unity's overloaded comparison, so a destroyed list view also counts as null and
		// nothing is built.
		if (!(areaSelectViewList != null))
		{
			return;
		}
		List<MstMapAreaData> list = new List<MstMapAreaData>();
		int num = 0;
		MstMapAreaData mstMapAreaData = null;
		foreach (KeyValuePair<int, MstMapAreaData> item in Cache.mst.areaData)
		{
			if (!item.Value.isDisplayable)
			{
				continue;
			}
			// An area is listed only if at least one of its spots has outing data. Areas with
			// isDisplayable false are skipped before this check.
			bool flag = false;
			List<MstMapSpotData> spotList = Cache.mst.GetSpotList(item.Value.id);
			foreach (MstMapSpotData item2 in spotList)
			{
				MstMapSpotOutingData outingSpot = Cache.mst.GetOutingSpot(item2.spotId);
				if (outingSpot != null)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				list.Add(item.Value);
				if (item.Value.isLimitedSession)
				{
					num++;
				}
				// The first listed area becomes the fallback, and the area holding the default
				// spot replaces it when it is reached. With default area 4 and listed areas 2, 4,
				// 6, area 2 is taken first and then replaced by 4.
				if (item.Key == id || mstMapAreaData == null)
				{
					mstMapAreaData = item.Value;
				}
			}
		}
		// Sorts ascending by orderNo for display. The chosen default area does not depend on this
		// order.
		list.Sort((MstMapAreaData x, MstMapAreaData y) => x.orderNo - y.orderNo);
		areaSelectViewList.InitData(list, "Prefabs/Map/Parts/AreaDataView", InitAreaDataView, CenterAreaChanged, mstMapAreaData);
		if (selAreaDataView != null)
		{
			selAreaDataView.Init(mstMapAreaData);
		}
		displayedNewOpenLimitedArea = false;
		// Flags a new limited area only when the count changed and is above zero. Stored 1, now 2
		// shows the message and stores 2. Stored 2, now 0 stores 0 silently, so a later rise
		// counts as new again.
		if (num != Cache.kvsLocal.LastLimitedNormalOutingAreaCount)
		{
			if (num > 0)
			{
				displayedNewOpenLimitedArea = true;
			}
			Cache.kvsLocal.LastLimitedNormalOutingAreaCount = num;
		}
	}

	/// <summary>
	/// Spot choice: a spot matching defaultSpotId is chosen, otherwise the lowest orderNo. An exact
	/// match is kept even when a later spot has a lower orderNo.
	/// </summary>
	protected override void MakeSpotList(MstMapAreaData areaData, int defaultSpotId = 0)
	{
		if (null == spotDataViewList)
		{
			return;
		}
		MstMapSpotOutingData mstMapSpotOutingData = null;
		bool foundDefault = false;
		List<MstMapSpotOutingData> list = new List<MstMapSpotOutingData>();
		foreach (KeyValuePair<int, MstMapSpotData> spotDatum in Cache.mst.spotData)
		{
			if (spotDatum.Value.areaId != areaData.id)
			{
				continue;
			}
			MstMapSpotOutingData outingSpot = Cache.mst.GetOutingSpot(spotDatum.Value.spotId);
			if (outingSpot != null)
			{
				list.Add(outingSpot);
				if (spotDatum.Key == defaultSpotId)
				{
					mstMapSpotOutingData = outingSpot;
					foundDefault = true;
				}
				else if (!foundDefault && (mstMapSpotOutingData == null || (mstMapSpotOutingData != null && mstMapSpotOutingData.orderNo > outingSpot.orderNo)))
				{
					mstMapSpotOutingData = outingSpot;
				}
			}
		}
		// Only the displayed order changes here. The default spot was already picked in the loop
		// above.
		list.Sort((MstMapSpotOutingData a, MstMapSpotOutingData b) => a.orderNo - b.orderNo);
		spotDataViewList.InitData(list, "Prefabs/Map/Parts/SpotDataView", InitSpotDataView);
		// Needs at least one outing spot in the area, because the chosen outing entry is
		// dereferenced here.
		selSpot = Cache.mst.GetSpot(mstMapSpotOutingData.spotId);
		isFirst = true;
		SelectSpot(selSpot);
	}

	protected override void InitSpotDataView(PrefabBehaviour prefabComponent, object data)
	{
		SpotDataView spotDataView = prefabComponent as SpotDataView;
		MstMapSpotOutingData mstMapSpotOutingData = data as MstMapSpotOutingData;
		// A data object without outing info looks up spot id 0.
		MstMapSpotData spot = Cache.mst.GetSpot((mstMapSpotOutingData != null) ? mstMapSpotOutingData.spotId : 0);
		spotDataView.Init(spot, OnSpotButton);
		// Each cell is marked selected or not by comparing with the current spot's id. With no
		// current spot, every cell shows unselected.
		if (selSpot != null)
		{
			spotDataView.OnSelected(selSpot.spotId);
		}
		else
		{
			spotDataView.OnSelected(false);
		}
		spotDataView.ViewWillApper();
	}

	protected override void MakeDropItemList(int spotId)
	{
		if (null == dropItemList)
		{
			return;
		}
		MstMapSpotOutingData outingSpot = Cache.mst.GetOutingSpot(spotId);
		List<MstMapSpotOutingRewardData> outingRewardList = (outingSpot != null) ? Cache.mst.GetOutingRewardList(outingSpot.rewardId) : null;
		List<int> list = new List<int>();
		List<MstMapSpotOutingRewardData> list2 = new List<MstMapSpotOutingRewardData>();
		if (outingRewardList != null)
		{
			// Keeps only the first reward entry for each itemId. Rewards for items 5, 7, 5 produce
			// views for 5 and 7.
			foreach (MstMapSpotOutingRewardData item in outingRewardList)
			{
				if (!list.Contains(item.itemId))
				{
					list2.Add(item);
					list.Add(item.itemId);
				}
			}
		}
		// The list is disabled only when there is no outing data or no reward list. An empty
		// reward list still enables it with no entries.
		if (outingRewardList != null)
		{
			dropItemList.Enable();
			dropItemList.InitData(list2, "Prefabs/Map/Parts/DropItemView", InitDropItemListDataView);
		}
		else
		{
			dropItemList.Disable();
		}
	}

	protected override void InitDropItemListDataView(PrefabBehaviour component, object data)
	{
		LiveSpotDropItemView liveSpotDropItemView = component as LiveSpotDropItemView;
		MstMapSpotOutingRewardData mstMapSpotOutingRewardData = data as MstMapSpotOutingRewardData;
		liveSpotDropItemView.InitOutingReward(mstMapSpotOutingRewardData.itemData, OnDropItemButton);
		liveSpotDropItemView.ViewWillApper();
	}

	private void OnDropItemButton(ItemDataView view)
	{
		MstItemData item = view.mstItem;
		ModalMonoManager.OpenItemInfoModal(item);
	}

	public override void OnDropItemHelpButton()
	{
		OpenSubTutorialImageView("HELP_OUTING_MAP");
	}

	public override void OnDecideButton()
	{
		// A spot whose area is no longer displayable cannot be sent to. The message's close button
		// opens the home page instead of the confirm modal.
		if (selSpot != null && false == selSpot.isDisplayableArea)
		{
			BtnOption btnP = new BtnOption("閉じる", 2, delegate
			{
				Syrobex.PageManager.NewOpen("HOME_TOP");
			});
			string text = AppTextData.GetText("Map", 6);
			ModalMonoManager.OpenMessageModal(string.Empty, text, BTN_TYPE.CLOSE, null, btnP);
		}
		else
		{
			DisplayOption display = new DisplayOption("Prefabs/Modal/Apartment/OutingConfirmModal");
			ModalMonoManager.Open(display, true, ReceiveLoadModal);
		}
	}

	private void ReceiveLoadModal(ModalController modal)
	{
		// The modal is kept so ResponseSuccessOuting can play its animation before leaving.
		dialog = modal as OutingConfirmModalController;
		if (null != dialog)
		{
			dialog.SetData(selSpot, selChara.charaId1, selChara.charaId2, OnModalDecideButton, false);
		}
	}

	public void OnModalDecideButton()
	{
		// The area is checked again at confirm time. All modals are hidden before the message
		// opens.
		if (selSpot != null && !selSpot.isDisplayableArea)
		{
			ContentsBehaviour<ModalMonoManager>.Instance.HideModalAll(delegate
			{
				BtnOption btnP = new BtnOption("閉じる", 2, delegate
				{
					Syrobex.PageManager.NewOpen("HOME_TOP");
				});
				string text = AppTextData.GetText("Map", 6);
				ModalMonoManager.OpenMessageModal(string.Empty, text, BTN_TYPE.CLOSE, null, btnP);
			});
		}
		else
		{
			RequestOuting(selChara.charaId1, selChara.charaId2);
		}
	}

	private void Finish()
	{
		ContentsBehaviour<ApartmentManager>.Instance.ResetScrollPosition();
		Syrobex.PageManager.Back("APARTMENT_TOP");
	}

	protected override void SetBackGroundImage(MstMapSpotData spotData)
	{
		// The background is changed only when moving from one spot to a different one. The first
		// set (currentSpotId 0) or the same spot sets the image directly. The check reads
		// currentSpotId before the base call.
		if (currentSpotId != 0 && currentSpotId != spotData.spotId)
		{
			ContentsBehaviour<Syrobex.PageManager>.Instance.ChangeBackGround(spotData.BGImageResource, true);
		}
		else
		{
			ContentsBehaviour<Syrobex.PageManager>.Instance.SetBackGroundImage(spotData.BGImageResource);
		}
		base.SetBackGroundImage(spotData);
	}

	private void RequestOuting(int charaId1, int charaId2)
	{
		IDictionary<object, object> dictionary = new Dictionary<object, object>
		{
			{
				"area_id",
				selSpot.areaId
			},
			{
				"spot_id",
				selSpot.spotId
			},
			{
				"chara_id_1",
				charaId1
			},
			{
				"chara_id_2",
				charaId2
			}
		};
		RequestApiAccess("outing/go", dictionary, ResponseSuccessOuting);
	}

	private void ResponseSuccessOuting(ServerAccess access = null, AppData data = null)
	{
		// Outing and glitter data are updated only when present in the "action" block. A response
		// without them leaves the cache unchanged.
		if (data != null && data.ContainsKey("action"))
		{
			AppData appData = data["action"];
			if (appData.ContainsKey("outing_data"))
			{
				Cache.user.Update_outing_data(appData["outing_data"]);
			}
			if (appData.ContainsKey("glitter_data"))
			{
				Cache.user.Update_glitter(appData["glitter_data"]);
			}
		}
		// If the confirm modal is still shown, Finish runs after its animation. Otherwise it runs
		// immediately.
		if (null != dialog && dialog.isShow)
		{
			dialog.Play(Finish);
		}
		else
		{
			Finish();
		}
	}
}
