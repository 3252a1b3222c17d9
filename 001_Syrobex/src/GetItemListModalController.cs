/*
 * Shows a modal that lists rewards of one of several kinds. The caller picks the kind through the
 * SetData overload it calls, which records the kind, the list and the close callback. When the
 * view is about to appear, ViewActionWillApper passes the matching list to the scroll component,
 * which builds one GetItemListDataView row per entry and hands each row to InitItemDataView to be
 * filled according to the entry's runtime type. For ITEM lists, the notice object is shown when
 * any entry was sent by mail. Closing passes the stored callback to HideModal.
 */
#pragma warning disable 0108
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class GetItemListModalController : ModalController
{
	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;

	[SerializeField]
	private GameObject gmoNotice;

    //callback処理を保持
    System.Action closeAction;

    public enum MODAL_ITEM_TYPE
    {
        ITEM,
        PRESENT,
        EVENT,
		GROWTH_BOARD,
		EVENT_RAID,
	}

	/// <summary>
	/// Chooses which list ViewActionWillApper shows; each SetData overload sets it, and it stays
	/// ITEM until one is called.
	/// </summary>
	MODAL_ITEM_TYPE targetModalItemType = MODAL_ITEM_TYPE.ITEM;

	List<GetItemData> getItemList = new List<GetItemData>();

	List<MstEventPtReward> eventRewardList = new List<MstEventPtReward>();
	List<MstGrowthBoardCompleteRewardData> growthBoadCompleteRewardList = new List<MstGrowthBoardCompleteRewardData>();
	List<MstEventTotalPtReward> eventTotalRewardList = new List<MstEventTotalPtReward>();
	
	int unrecivedNum { get; set; }

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();

		// ITEM and any unmatched value fall back to getItemList, the same list that PRESENT uses.
		switch(targetModalItemType)
		{
		case MODAL_ITEM_TYPE.PRESENT:
			this.MakeItemViewList(getItemList);
			break;
		case MODAL_ITEM_TYPE.EVENT:
			this.MakeItemViewList(eventRewardList);
			break;
		case MODAL_ITEM_TYPE.GROWTH_BOARD:
			this.MakeItemViewList(growthBoadCompleteRewardList);
			break;
		case MODAL_ITEM_TYPE.EVENT_RAID:
			this.MakeItemViewList(eventTotalRewardList);
			break;
		default:
			this.MakeItemViewList(getItemList);
			break;
		}
	}

	/// <summary>
	/// Merges entries that share a resolved id, an exactness flag and a mail flag; the first entry
	/// seen is kept and later counts go into it through AddGetCount. Example: three entries with
	/// targetId 0 and itemId 5 and mail flags false, false, true give two results, one holding the
	/// first two counts and one for the mailed entry.
	/// </summary>
	private List<GetItemData> GetSummaryData(List<GetItemData> getList)
	{
		List<GetItemData> getItemDataList = new List<GetItemData>();

		var getDic = new Dictionary<int, Dictionary<bool, Dictionary<bool, GetItemData>>>();

		foreach(var getItem in getList)
		{
			int targetId = getItem.targetId;
			// A targetId of 0 means the entry's own itemId is the key.
			if(targetId == 0)
			{
				targetId = getItem.itemId;
			}

			MstItemData mstItemData = Cache.mst.GetItemData(targetId);
			// Entries whose key has no master item data are dropped from the result.
			if(mstItemData != null)
			{
				if(!getDic.ContainsKey(targetId))
				{
					getDic.Add(targetId, new Dictionary<bool, Dictionary<bool, GetItemData>>());
				}

				// This is true when targetId was 0 or equals itemId, so an entry that targets
				// another item stays apart from a direct entry with the same id.
				bool isPerfectSame = targetId == getItem.itemId;

				if(!getDic[targetId].ContainsKey(isPerfectSame))
				{
					getDic[targetId].Add(isPerfectSame, new Dictionary<bool, GetItemData>());
				}

				if(!getDic[targetId][isPerfectSame].ContainsKey(getItem.isSendMail))
				{
					getDic[targetId][isPerfectSame].Add(getItem.isSendMail, getItem);
				}
				else
				{
					getDic[targetId][isPerfectSame][getItem.isSendMail].AddGetCount(getItem.getCount);
				}
			}
		}

		// The result is grouped by key, then exactness, then mail flag, in dictionary enumeration
		// order rather than input order.
		foreach(var outer in getDic.Values)
		{
			foreach(var middle in outer.Values)
			{
				foreach(var inner in middle.Values)
				{
					getItemDataList.Add(inner);
				}
			}
		}

		return getItemDataList;
	}

    //API通信などで受け取るList<GetItemData>
	public void SetData(List<GetItemData> itemList, System.Action callback, bool isSummary = false)
	{
		// Without summary, the loop runs from the end, so entries are added in reverse order.
		// Entries with no master data or with a parameter-type item are skipped. They are appended
		// to the existing getItemList instead of replacing it; the summary path replaces it.
		targetModalItemType = MODAL_ITEM_TYPE.ITEM;
		closeAction = callback;

		// メッセージがあれば表示するように、ここで処理しないと他の画面でのセット処理がややこしい
		txtMessage.SafeActive(txtMessage.text != string.Empty);

		if(isSummary)
		{
			getItemList = GetSummaryData(itemList);
		}
		else
		{
			// 逆順でスキャンして数値型だったら捨てる
			for(int idx = itemList.Count - 1; idx >= 0; idx--)
			{
				MstItemData mstItemData = Cache.mst.GetItemData(itemList[idx].itemId);
				if(mstItemData != null && !mstItemData.isItemTypeParameter)
				{
					getItemList.Add(itemList[idx]);
				}
			}
		}
	}

	//今回作った報酬受け取りのリスト
	public void SetData(List<GetItemData> itemList, int unrecivedNum = 0, System.Action callback = null, bool isSummary = false)
	{
		// PRESENT lists are shown as given, or merged when isSummary is set, with no item-type
		// filtering; unrecivedNum is only stored here.
		this.targetModalItemType = MODAL_ITEM_TYPE.PRESENT;

		// メッセージがあれば表示するように、ここで処理しないと他の画面でのセット処理がややこしい
		txtMessage.SafeActive(txtMessage.text != string.Empty);

		this.unrecivedNum = unrecivedNum;

		if(isSummary)
		{
			getItemList = GetSummaryData(itemList);
		}
		else
		{
			getItemList = itemList;
		}
		closeAction = callback;
	}

	public void SetData(List<MstEventPtReward> itemList, System.Action callback = null)
	{
		// Event point rewards are kept as master rows and turned into display data per row in
		// InitItemDataView.
		targetModalItemType = MODAL_ITEM_TYPE.EVENT;
		eventRewardList = itemList;
		closeAction = callback;

		// メッセージがあれば表示するように、ここで処理しないと他の画面でのセット処理がややこしい
		txtMessage.SafeActive(txtMessage.text != string.Empty);
	}

	public void SetData(List<MstEventTotalPtReward> itemList, System.Action callback)
	{
		targetModalItemType = MODAL_ITEM_TYPE.EVENT_RAID;
		eventTotalRewardList = itemList;
		closeAction = callback;

		// メッセージがあれば表示するように、ここで処理しないと他の画面でのセット処理がややこしい
		txtMessage.SafeActive(txtMessage.text != string.Empty);
	}

	/// <summary>
	/// Unlike the other overloads, this one leaves txtMessage visibility as it was.
	/// </summary>
	public void SetData(List<MstGrowthBoardCompleteRewardData> itemList, System.Action callback = null)
	{
		targetModalItemType = MODAL_ITEM_TYPE.GROWTH_BOARD;
		growthBoadCompleteRewardList = itemList;
		closeAction = callback;
	}

	protected void MakeItemViewList<T>(List<T> list) where T : class
	{
		// Nothing is built when no scroll component is assigned. Otherwise the component gets the
		// list, the row prefab path and InitItemDataView as the per-row setup callback.
		if(itemDataViewList != null)
		{
			itemDataViewList.InitData(
				list,
				"Prefabs/Common/Parts/GetItemListDataView",
				InitItemDataView);
		}
	}

	protected void InitItemDataView(PrefabBehaviour  prefabComponent, object data)
	{
		// The shared row prefab handles each data kind through a different SetData overload.
		GetItemListDataView view = prefabComponent as GetItemListDataView;

		if(data is GetItemData)
		{
			var info = data as GetItemData;
			view.SetData(info);

			// The notice is recomputed from the whole list each time an ITEM row is set up;
			// PRESENT rows leave it to SetNoticeImage.
			if(targetModalItemType == MODAL_ITEM_TYPE.ITEM)
			{
				SetCautionText(getItemList);
			}
		}
		else if(data is MstEventPtReward)
		{
            var info = data as MstEventPtReward;
            var rewardDetail = Cache.mst.GetEventRewardDetail(info.rewardDetailId);
            // An empty detail list (null from the master) is routed to the GET_ITEM case below, where
            // the check reaches the error log.
            switch(null != rewardDetail && 0 < rewardDetail.Count ? rewardDetail[0].rewardType : AppDefine.REWARD_TYPE.GET_ITEM)
            {
                case AppDefine.REWARD_TYPE.GET_ITEM:
                    if (null != rewardDetail && 0 < rewardDetail.Count)
                    {
                        view.SetData(rewardDetail[0].targetId, rewardDetail[0].num);
                    } else
                    {
                        AppDebug.LogError("報酬データ参照に失敗しました。","Develop");
                    }
                    break;
                // Shows the event id together with the main story entry keyed by the first
                // detail's targetId.
                case AppDefine.REWARD_TYPE.STORY_RELEASE:
                    view.SetData(info.eventId, Cache.mst.MainStoryData[rewardDetail[0].targetId]);
                    break;
            }
        }
        else if(data is MstEventTotalPtReward)
		{
			var info = data as MstEventTotalPtReward;
			var rewardDetail = Cache.mst.GetEventRewardDetail(info.rewardDetailId);
			// Same routing as the event point case: a null or empty detail list falls through to
			// GET_ITEM and logs the error.
			switch(null != rewardDetail && 0 < rewardDetail.Count ? rewardDetail[0].rewardType : AppDefine.REWARD_TYPE.GET_ITEM)
			{
				case AppDefine.REWARD_TYPE.GET_ITEM:
					if (null != rewardDetail && 0 < rewardDetail.Count)
					{
						view.SetData(rewardDetail[0].targetId, rewardDetail[0].num);
					} else
					{
						AppDebug.LogError("報酬データ参照に失敗しました。","Develop");
					}
					break;
				case AppDefine.REWARD_TYPE.STORY_RELEASE:
					view.SetData(info.eventId, Cache.mst.MainStoryData[rewardDetail[0].targetId]);
					break;
			}
		}
		else if(data is MstGrowthBoardCompleteRewardData)
		{
			var info = data as MstGrowthBoardCompleteRewardData;
			// Growth board rewards are passed whole to the row view.
			view.SetData(info);
		}
		
		// Runs for every row, including data that matched none of the branches.
		view.ViewWillApper();
	}

	/// <summary>
	/// A null list or null entries count as not mailed. The notice turns on at the first entry with
	/// isSendMail and stays off otherwise.
	/// </summary>
	void SetCautionText(List<GetItemData> list)
	{
		bool isMail = false;

		if(list != null)
		{
			foreach(var data in list)
			{
				if(data == null) continue;
				
				if(data.isSendMail)
				{
					isMail = true;
					break;
				}
			}
		}

		gmoNotice.SafeActive(isMail);
	}

	/// <summary>
	/// Sets the notice directly. In ITEM mode, row setup later recomputes it from getItemList.
	/// </summary>
	public void SetNoticeImage(bool isNotice)
	{
		gmoNotice.SafeActive(isNotice);
	}

	public override void OnCancelButton()
	{
		HideModal(closeAction);
	}
}
