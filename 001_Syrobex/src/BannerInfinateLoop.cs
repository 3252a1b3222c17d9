/*
 * Feeds banner data to the items of a sibling InfiniteScroll. SetBannerLoopData sets the list and
 * item count, OnUpdateItem wraps the item index onto the list, and OnPostSetupItems makes the
 * parent scroll rect unrestricted so it can loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// BannerList
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class BannerInfinateLoop : UIBehaviour, IInfiniteScrollSetup
{
	/// <summary>
	/// バナーリスト設定
	/// </summary>
	public void SetBannerLoopData(List<BannerData> bannerList, Action<BannerDataView> selectAction) {
		// The InfiniteScroll is fetched on first use, so this may be called before Awake-time
		// setup elsewhere.
		if (this.inifiniteScroll == null){
			this.inifiniteScroll = this.GetComponent<InfiniteScroll>();
		}

		this.bannerList = bannerList;
		this.selectAction = selectAction;

		// One scroll item is created per banner. A null list throws here.
		this.inifiniteScroll.instantateItemCount = this.bannerList.Count;
	}

	public void OnPostSetupItems()
	{
		UniScrollRect scrollRect = this.GetComponentInParent<UniScrollRect>();
		// Unrestricted movement lets the scroll run past the content edges. Once this is set,
		// isSetuped stops further item updates.
		scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		this.isSetuped = true;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// After OnPostSetupItems has run, items are no longer re-initialized. Only updates made
		// during setup assign banner data.
		if (this.isSetuped) return;

		// An empty list returns here, which also keeps the modulo below from dividing by zero.
		if (0 >= this.bannerList.Count) return;	// リストが有効ではない

		// Wraps any item number onto the list. With 3 banners, 4 % 3 gives 1. For -1, -1 % 3 gives
		// -1, and adding 3 gives 2.
		int index = itemCount % this.bannerList.Count;
		if (index < 0) {
			index = this.bannerList.Count + index;
		}
		BannerData data = this.bannerList[index];
		var dataView = obj.GetComponentInChildren<BannerDataView>();
		dataView.InitView(data, selectAction);
	}

	private bool isSetuped = false;

    private InfiniteScroll			inifiniteScroll	= null;
	private Action<BannerDataView>	selectAction	= null;
	private List<BannerData>		bannerList		= new List<BannerData>();
}
