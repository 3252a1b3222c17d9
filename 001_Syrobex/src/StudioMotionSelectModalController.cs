using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks a motion: the motions released for the costume (for every character when no costume is
/// given), in the motions' order, the current one marked. Picking one closes the modal and hands
/// it to the callback. isGoRoomEdit shows the notice that no character stands in the studio yet.
/// </summary>
public class StudioMotionSelectModalController : ModalController
{
	[SerializeField, DisplayName("モーション一覧")]
	private DataViewListScrollComponent scrollView = null;
	[SerializeField, DisplayName("キャラ未配置の案内")]
	private GameObject gmoGoRoomEdit = null;

	private int nowMotionId;
	private Action<MstMotionData> selectAction;

	public void InitMotionSelect(MstCostumeData costume, int _nowMotionId, Action<MstMotionData> _selectAction, bool isGoRoomEdit = false)
	{
		nowMotionId = _nowMotionId;
		selectAction = _selectAction;
		gmoGoRoomEdit.SafeActive(isGoRoomEdit);

		List<MstMotionData> motionList = new List<MstMotionData>();
		List<int> released = Cache.user.GetReleasedMotionList(costume);
		if (released != null)
		{
			foreach (int motionId in released)
			{
				MstMotionData motion = Cache.mst.GetMotionData(motionId);
				if (motion != null)
				{
					motionList.Add(motion);
				}
			}
		}
		motionList.Sort((x, y) => Cache.mst.GetMotionOrder(x.motionId) - Cache.mst.GetMotionOrder(y.motionId));
		scrollView.InitData(motionList, "Prefabs/Studio/Parts/StudioMotionIconView", InitMotionIconView);
	}

	private void InitMotionIconView(PrefabBehaviour prefab, object data)
	{
		MstMotionData motion = data as MstMotionData;
		StudioMotionIconView view = prefab as StudioMotionIconView;
		view.InitMotion(motion, motion.motionId != nowMotionId, OnSelectMotion);
		view.ViewWillApper();
	}

	private void OnSelectMotion(MstMotionData motion)
	{
		HideModal(() =>
		{
			if (selectAction != null)
			{
				selectAction(motion);
			}
		});
	}
}
