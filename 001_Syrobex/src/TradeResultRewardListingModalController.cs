/*
 * Lists event point rewards in a modal. SetData stores the rewards and a close callback, and
 * ViewActionWillApper, after the base, builds one cell per reward, so SetData must come first.
 * Each EventResultItemListDataView looks up the reward's detail list and shows its first entry as
 * an item with a count or as a story release. Cancel hides the modal and then runs the close
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

//--- 入手アイテム一覧 ---
public class EventResultItemListDataView : RewardListBaseDataView {
	
	private MstEventPtReward ptReward;
	private Action<int> RewardGetCallBack;
	
	public void InitDataView(MstEventPtReward ptReward, Action<int> RewardGetCallBack) {
		
		this.ptReward = ptReward;
		this.RewardGetCallBack = RewardGetCallBack;
		
		//報酬アイテムの詳細リストを作る
		int rewardDetailId = ptReward.rewardDetailId;
		// Only the first detail entry is shown, so the list must hold at least one; reward types
		// other than these two leave the cell unfilled.
		List<MstEventRewardDetail> list = Cache.mst.GetEventRewardDetail(rewardDetailId);
		
		switch (list[0].rewardType) {
		case AppDefine.REWARD_TYPE.GET_ITEM:
			InitDataView(Cache.mst.item[list[0].targetId], list[0].num, true);
			break;
		case AppDefine.REWARD_TYPE.STORY_RELEASE:
			this.InitDataView(ptReward.eventId, Cache.mst.MainStoryData[list[0].targetId]);
			break;
		}
	}
	
	//--- イベントハンドラ ---
	
	/// <summary> 報酬ゲットボタンが押された時の処理 </summary>
	private void OnRewardGetButton() {
		// Reports this reward's id to the callback given to InitDataView.
		this.RewardGetCallBack.Invoke(this.ptReward.id);
	}
}

public class EventResultItemListModalController : ModalController {
	
	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;
	
	[SerializeField]
	private GameObject gmoNotice;
	
	
	private Action closeAction;
	
	private List<MstEventPtReward> dispList = new List<MstEventPtReward>();
	
	protected override void ViewActionWillApper() {
		base.ViewActionWillApper();
		
		this.MakeItemViewList(dispList);
	}
	
	public void SetData(List<MstEventPtReward> itemList, Action callback) {
		this.closeAction = callback;

		// Hides the message object when its text is empty.
		GameObjectExtension.SafeActive(txtMessage, txtMessage.text != string.Empty);

		dispList = itemList;
	}
	
	public void SetNoticeImage(bool isNotice) {
		this.gmoNotice.SafeActive(isNotice);
	}
	
	/// <summary> 入手アイテム一覧のセルを作る </summary>
	protected void MakeItemViewList<T>(List<T> list) where T : class {
		if (this.itemDataViewList != null) {
			this.itemDataViewList.InitData<T>(
				list
				, "Prefabs/Event/Parts/EventResultItemListDataView"
				, this.InitItemDataView);
		}
	}
	
	protected void InitItemDataView(PrefabBehaviour prefabComponent, object data) {
		EventResultItemListDataView itemDataView = prefabComponent as EventResultItemListDataView;
		MstEventPtReward itemData = data as MstEventPtReward;

		// Cells are given no reward callback.
		itemDataView.InitDataView(itemData, null);
		
		itemDataView.ViewWillApper();
	}
	
	//--- イベントハンドラ ---
	
	/// <summary> [ボタンの実装用メソッド] キャンセルボタンを押した時の処理 </summary>
	public override void OnCancelButton() {
		// Unlike modals that pass their action to HideModal, this calls closeAction directly right
		// after starting to hide.
		HideModal();
		if (this.closeAction != null) {
			this.closeAction();
		}
	}
}
