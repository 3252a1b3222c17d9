/*
 * Shows one or more items in a single ItemDataView. One item is shown statically. Two or more are
 * rotated by SwitchFadeView, which calls OnFadeOutView at each invisible point to advance to the
 * next item in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 複数アイテムを表示する
/// 一定時間毎に切り替わり表示される
/// </summary>
public class SwitchItemDataView : ContentsBehaviour
{
	[SerializeField]
	private ItemDataView itemView;
	[SerializeField]
	private SwitchFadeView switchView;

	private int nowIdx;
	List<Data> dispDataList;

	public class Data
	{
		public MstItemData mstItemData;
		public int itemCnt;

		public Data (MstItemData item, int cnt)
		{
			mstItemData = item;
			itemCnt = cnt;
		}
	}

	/// <summary>
	/// 報酬データをもとに設定
	/// </summary>
	public void SetData (List<Data> dispList)
	{
		//データ量残ってなければ非表示
		if (null == dispList || dispList.Count == 0) {
			// An empty or null list stops any rotation and hides the view.
			switchView.Stop ();
			Disable ();
		} else {
			Enable ();
		}
		
		// The list is stored even when null, so a pending fade callback finds no data and does
		// nothing.
		dispDataList = dispList;
		if (null == dispList) {
			return;
		}

		//２つ以上ある場合は切り替わり表示
		if (dispList.Count == 1) {
			switchView.Stop ();
			DisplayItem (dispList [0]);
		} else if (dispList.Count > 1) {
			DisplayItem (dispList [0]);
			nowIdx = 0;
			switchView.Play (OnFadeOutView);
		}
	}

	/// <summary>
	/// アイテム表示
	/// </summary>
	private void DisplayItem (Data data)
	{
		itemView.InitItemData (data.mstItemData, data.itemCnt);
	}

	/// <summary>
	/// フェードアウトが終わったときに呼ばれるCallback
	/// </summary>
	private void OnFadeOutView ()
	{
		if (null == dispDataList || dispDataList.Count == 0) {
			return;
		}

		// The index wraps to 0 after the last item, so the list repeats; with three items it goes
		// 0, 1, 2, 0.
		nowIdx++;
		if (nowIdx >= dispDataList.Count) {
			nowIdx = 0;
		}

		DisplayItem (dispDataList [nowIdx]);
	}
}
