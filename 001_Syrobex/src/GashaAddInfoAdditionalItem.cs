/*
 * Fills the bonus-item part of a step's appeal: it resolves the step's bonus id from master data,
 * then either shows the single bonus item's image and count, or hides the item image, mark and
 * count so only the bonus icon remains.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GashaAddInfoAdditionalItem : GashaStepAdditionalInformation
{
	[SerializeField]
	private GameImageView itemIcon;

	[SerializeField]
	private Text itemNum;

	[SerializeField]
	private GameObject mark;

	public override void InitializeAddInfo(int stepIndex, GashaData data, MstGashaStepUpStepAppeal appeal)
	{
		GashaData.RollInfo rollInfo = data.rollInfoTable[stepIndex];
		int gashaBonusId = Cache.mst.GetStepGashaBonusId(data.gashaId, rollInfo.stepNo);
		List<MstGashaBonusData> bonusDataList = Cache.mst.GetGashaBonusData(gashaBonusId);

		// ボーナスアイテムが複数、またはレア確定が1a1dなどのアイテムボーナスだったとき
		if (bonusDataList.Count >= 2)
		{
			ShowBonusIconOnly();
			return;
		}

		// 100以上の場合はレア確定のアイテム
		int addItemCount = bonusDataList[0].num;
		// A single entry with num 50 shows its item with 50; num 100 or more falls back to the
		// icon-only layout.
		if (addItemCount >= 100)
		{
			ShowBonusIconOnly();
			return;
		}
		MstItemData bonusMstItem = Cache.mst.GetItemData(bonusDataList[0].itemId);
		itemIcon.LoadImageName(bonusMstItem.imageName);
		itemNum.SetLabel(addItemCount);
	}

	/// <summary>
	/// 特別表示がいらないものはアイテム画像と数を隠しボーナスアイコンのみ表示
	/// </summary>
	void ShowBonusIconOnly()
	{
		this.itemIcon.gameObject.SetActive(false);
		this.mark.gameObject.SetActive(false);
		this.itemNum.gameObject.SetActive(false);
	}
}
