/// <summary>
/// Rebuilds the shared friend list from a server response and binds each row to a friend list view.
/// SuccessedApi replaces the list contents with one FriendParamData per array entry, tagged
/// FRIEND_PENDING, then re-sorts and redisplays through the base class. Each row gets the info and
/// cancel callbacks but no OK callback.
/// </summary>
public class FriendApplyingListSubController : FriendSystemSubController
{
	public FriendApplyingListSubController()
	{
		
	}
	public override void FriendSystemListCreate()
	{
	
	}

	public void SuccessedApi(AppData data)
	{
		if (this.friendSystemList != null)
		{
			this.friendSystemList.Clear();
		}

		foreach (AppData friendInfo in data.getArray)
		{
			this.friendSystemList.Add(new FriendParamData(friendInfo, AppDefine.USER_PRAM_STATE.FRIEND_PENDING));
		}

		FriendSortDataViewInit(isSortAsc);
	}

	public override void FriendSystemListSetting(PrefabBehaviour prefabComponent, object data)
	{
		FriendListDataView friendListData = prefabComponent as FriendListDataView;
		FriendParamData userFriendData = data as FriendParamData;

		friendListData.InitFriendListData(userFriendData, OtherPlayerInfoCallBack, CancelCallBack, null);

		friendListData.ViewWillApper();
	}
}
