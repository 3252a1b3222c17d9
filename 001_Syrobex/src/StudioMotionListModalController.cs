using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The costume motions of the studio, one row a costume in the motions' order. A row is usable when
/// its motion is released for that costume; picking a usable row closes the modal and hands it to
/// the callback. A row of a character standing in the studio tells whether the costume is worn.
/// </summary>
public class StudioMotionListModalController : ModalController
{
	[SerializeField, DisplayName("モーション一覧")]
	private DataViewListScrollComponent scrollView = null;

	private Action<MstStudioMotionData> selectAction;

	public void SetData(Action<MstStudioMotionData> _selectAction)
	{
		selectAction = _selectAction;
		List<MstStudioMotionData> list = Cache.mst.GetStudioMotion().FindAll(motion => motion.isCostumeMotion && motion.motionData != null);
		list.Sort((x, y) => x.orderNo - y.orderNo);
		scrollView.InitData(list, "Prefabs/Studio/Parts/StudioMotionCostumeView", InitMotionCostumeView);
	}

	private void InitMotionCostumeView(PrefabBehaviour prefab, object data)
	{
		MstStudioMotionData motion = data as MstStudioMotionData;
		List<int> released = Cache.user.GetReleasedMotionList(Cache.mst.GetCostumeData(motion.costumeId));
		bool isActive = released != null && released.Contains(motion.motionId);
		StudioChara studioChara = StudioManager.instance.GetStudioCharaList().Find(chara => chara.mCostume != null && chara.mCostume.charaId == motion.charaId);
		StudioMotionCostumeView view = prefab as StudioMotionCostumeView;
		view.SetData(motion, isActive, isActive ? OnSelectMotion : (Action<MstStudioMotionData>)null, studioChara);
		view.ViewWillApper();
	}

	private void OnSelectMotion(MstStudioMotionData motion)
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
