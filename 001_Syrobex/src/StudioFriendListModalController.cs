/*
 * Shows the user's friends in a scrolling list ordered for studio visits, with an empty-state text
 * that the caller can override through DisplaySetting. Choosing a friend closes the modal and then
 * hands that friend to the decideVisit callback given in SetData. The request button on a row
 * hides the modal and sends a request through the friend access wrapper. On success the list is
 * rebuilt before the modal is shown again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class StudioFriendListModalController : ModalController
{
    #region インスペクター

    [SerializeField]
    private DataViewListScrollComponent dataList;

    #endregion
    private List<FriendParamData> friendList;
    private FriendAccessRapper frapper = new FriendAccessRapper();

    [SerializeField]
    private GameObject gmoEmpty;

    [SerializeField]
    private Text txtEmpty;

    private Action<FriendParamData> decideVisit;

    public override void DisplaySetting(AppData data)
    {
        base.DisplaySetting(data);

        // The empty-state text is replaced only when the display data carries empty_text;
        // otherwise the prefab's own text stays.
        if (data.ContainsKey("empty_text"))
        {
            var text = (string)data["empty_text"];
            txtEmpty.SetLabel(text);
        }
    }

    public void SetData(List<FriendParamData> _friendList, Action<FriendParamData> _decideVisit)
    {
        // The caller's list object is kept and sorted in place, so later removals change the
        // caller's list too.
        friendList = _friendList;

        // 最終ログイン順のソート（最終訪問順）
        friendList.Sort(
            (x, y) =>
            {
                // Friends not yet gooded come first, and within each group the latest lastLogin
                // comes first; for example, comparing two ungooded friends with lastLogin 200 and
                // 100 returns -1, putting 200 ahead.
                if (x.isAlreadyGooded == y.isAlreadyGooded)
                {
                    if (x.lastLogin <= y.lastLogin)
                    {
                        return 1;
                    }

                    return -1;
                }
                else
                {
                    if (x.isAlreadyGooded)
                    {
                        return 1;
                    }

                    return -1;
                }
            });

        gmoEmpty.SafeActive(friendList.Count == 0);

        decideVisit = _decideVisit;

        dataList.InitData(friendList, "Prefabs/Studio/Parts/StudioFriendListView", InitStudioFriendListView);
    }

    private void InitStudioFriendListView(PrefabBehaviour obj, object data)
    {
        var _studioFriendListView = obj as StudioFriendListView;

        // Each row receives a random int from 0 to 99, because the int overload of Random.Range
        // excludes its upper bound.
        _studioFriendListView.InitFriendList(data as FriendParamData, UnityEngine.Random.Range(0, 100) , OnSelectFriend, OnSelectFriendRequest);
        _studioFriendListView.ViewWillApper();
    }

    private void OnSelectFriend(FriendParamData friendData)
    {
        HideModal(() =>
            {
                // The callback runs only after the hide completes, so the visit starts with this
                // modal gone.
                if (decideVisit != null)
                {
                    decideVisit(friendData);
                }
            });
    }

    private void OnSelectFriendRequest(FriendParamData friendData)
    {
        ViewWillDisappear((_obj) =>
        	{
                frapper.FriendRequestByStatus(friendData,
                                              (_friend) =>
                                                 {
                                                      // When the friend's state after the request is
                                                      // anything other than FRIEND, the first list entry
                                                      // equal to the returned object is removed; in either
                                                      // case the list is then rebuilt and the modal shown
                                                      // again.
                                                      if (_friend.userState != AppDefine.USER_PRAM_STATE.FRIEND)
                                                      {
                                                          for (int i = 0; i < friendList.Count; i++)
                                                          {
                                                              if (friendList[i] == _friend)
                                                              {
                                                                  friendList.RemoveAt(i);
                                                                  break;        
                                                              }
                                                        }
                                                    }
                                                     dataList.ResetData();
                                                     dataList.InitData(friendList, "Prefabs/Studio/Parts/StudioFriendListView", InitStudioFriendListView);
                                                     ViewWillApper();
                                              },
                                              () =>
                                                {
                                                     // On failure the list is left unchanged and the
                                                     // modal is simply shown again.
                                                     ViewWillApper();
                        }
                );
        	});

    }
}
