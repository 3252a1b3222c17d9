/*
 * Fills one row of a board list: the order number, the current and complete marks, and at most one
 * of two buttons. An open board that is not the current one gets a move button that passes its
 * releaseOrderNum. An unopened board gets a release button that passes the board together with the
 * item id and count set on the prefab. The current board shows neither button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボード一覧の一行. ボードの順番、表示中・完成の印を出し、開いているボードには移動ボタン（表示中のボードを除く）、
/// まだ開いていないボードには解放ボタンを出す. ボードを開くアイテムとその数はプレハブに設定する.
/// </summary>
public class ReleaseBoardItemView : PrefabBehaviour
{
	[SerializeField, DisplayName("ボードの順番")]
	private Text txtOrder = null;

	[SerializeField, DisplayName("表示中の印")]
	private GameObject gmoCurrent = null;

	[SerializeField, DisplayName("完成の印")]
	private GameObject gmoComplete = null;

	[SerializeField, DisplayName("移動ボタン")]
	private ButtonComponent btnMove = null;

	[SerializeField, DisplayName("解放ボタン")]
	private ButtonComponent btnRelease = null;

	[SerializeField, DisplayName("ボードを開くアイテムID")]
	private int releaseItemId = 0;

	[SerializeField, DisplayName("ボードを開くアイテムの数")]
	private int releaseItemNum = 1;

	/// <summary>
	/// board を表示する. 移動は moveAction(ボードの順番)、解放は releaseAction(ボード, アイテムID, 必要数) に渡す.
	/// </summary>
	public void InitDataView(MstGrowthBoardData board, GrowthBoardDataManager dataMgr, int currentBoardId, Action<int> moveAction, Action<MstGrowthBoardData, int, int> releaseAction, bool isComplete)
	{
		bool isOpen = dataMgr.IsOpenBoard(board.boardId);
		bool isCurrent = board.boardId == currentBoardId;
		txtOrder.SetLabel(board.releaseOrderNum);
		gmoCurrent.SafeActive(isCurrent);
		gmoComplete.SafeActive(isComplete);
		btnMove.SafeActive(isOpen && !isCurrent);
		btnRelease.SafeActive(!isOpen);
		// Visibility is already set above; a missing button or callback only leaves the button
		// without an action.
		if (isOpen && !isCurrent && null != btnMove && null != moveAction)
		{
			btnMove.SetBtnInit(() => moveAction(board.releaseOrderNum));
		}
		if (!isOpen && null != btnRelease && null != releaseAction)
		{
			btnRelease.SetBtnInit(() => releaseAction(board, releaseItemId, releaseItemNum));
		}
	}
}
