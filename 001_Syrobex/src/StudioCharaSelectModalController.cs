using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the characters shown in the studio, group by group in the groups' order: up to the
/// studio's number, characters the player does not have shown but not selectable, the ones shown
/// now selected at the start. Decide hands the selection, in the order picked, to the callback.
/// </summary>
public class StudioCharaSelectModalController : ModalController
{
	[SerializeField, DisplayName("グループ配置親")]
	private Transform trnGroupRoot = null;
	[SerializeField, DisplayName("選択数")]
	private Text txtSelectNum = null;

	private SelectIconNumber.NumberChecker numberChecker = new SelectIconNumber.NumberChecker();
	private Action<List<MstCharaData>> decideAction;

	public void InitStudioCharaSelectModal(int maxNum, List<MstCharaData> nowSelectCharas, Action<List<MstCharaData>> _decideAction)
	{
		decideAction = _decideAction;
		numberChecker.maxNum = maxNum;
		numberChecker.isRemoveOldItem = false;
		txtSelectNum.SetLabel(maxNum);

		List<MstCharaGroupData> groupDataList = new List<MstCharaGroupData>(Cache.mst.charaGroup.Values);
		groupDataList.Sort((x, y) => x.orderNo - y.orderNo);
		foreach (MstCharaGroupData group in groupDataList)
		{
			PrefabBehaviour.Load<StudioCharaGroupList>("Prefabs/Studio/Parts/StudioCharaGroupList", trnGroupRoot, (StudioCharaGroupList _view) =>
			{
				_view.InitCharaGroup(group, nowSelectCharas, numberChecker);
				_view.ViewWillApper();
			});
		}
	}

	public override void OnDecideButton()
	{
		List<MstCharaData> charaList = new List<MstCharaData>();
		foreach (object data in numberChecker.GetSelectDataList())
		{
			charaList.Add(data as MstCharaData);
		}
		if (decideAction != null)
		{
			decideAction(charaList);
		}
		base.OnDecideButton();
	}
}
