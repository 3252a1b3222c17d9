using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Like history: today's likes received and given and the total received, over two lists (likes
/// received, likes given). Picking a player closes the modal and visits that player's studio; a
/// friend request from a row updates that player's rows.
/// </summary>
public class StudioGoodHitoryModalController : ModalController
{
	[SerializeField, DisplayName("今日もらったいいね数")]
	private Text txtGoodedToday = null;
	[SerializeField, DisplayName("今日送ったいいね数")]
	private Text txtGoodToday = null;
	[SerializeField, DisplayName("もらったいいね総数")]
	private Text txtGoodedTotal = null;
	[SerializeField, DisplayName("もらった履歴タブ")]
	private ButtonComponent btnReceiveTab = null;
	[SerializeField, DisplayName("送った履歴タブ")]
	private ButtonComponent btnSendTab = null;
	[SerializeField, DisplayName("もらった履歴")]
	private StudioGoodHistoryList receiveList = null;
	[SerializeField, DisplayName("送った履歴")]
	private StudioGoodHistoryList sendList = null;

	private FriendAccessRapper friendAccessRapper = new FriendAccessRapper();
	private Action<FriendParamData> visitAction;

	protected override void Awake()
	{
		base.Awake();
		btnReceiveTab.SetBtnInit(() => ShowList(true));
		btnSendTab.SetBtnInit(() => ShowList(false));
	}

	public void SetData(int goodedCountToday, int goodCountToday, int goodedCountTotal, Action<FriendParamData> _visitAction)
	{
		visitAction = _visitAction;
		txtGoodedToday.SetLabel(goodedCountToday);
		txtGoodToday.SetLabel(goodCountToday);
		txtGoodedTotal.SetLabel(goodedCountTotal);
		ShowList(true);
	}

	private void ShowList(bool isReceive)
	{
		btnReceiveTab.State = isReceive;
		btnSendTab.State = !isReceive;
		receiveList.SafeActive(isReceive);
		sendList.SafeActive(!isReceive);
		StudioGoodHistoryList list = isReceive ? receiveList : sendList;
		list.InitHistoryList(isReceive, OnSelectFriend, friend => OnFriendRequest(list, friend));
	}

	private void OnSelectFriend(FriendParamData friend)
	{
		HideModal(() =>
		{
			if (visitAction != null)
			{
				visitAction(friend);
			}
		});
	}

	private void OnFriendRequest(StudioGoodHistoryList list, FriendParamData friend)
	{
		friendAccessRapper.FriendRequestByStatus(friend, list.UpdateFriendData);
	}
}
