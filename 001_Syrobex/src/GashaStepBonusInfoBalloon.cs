/*
 * Shows the bonus balloon for a gasha step: it resolves the step's bonus list from master data and
 * shows the single bonus item's image and count, or, for several bonuses or a count of 100 or
 * more, shows only the bonus icon moved to the local origin.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GashaStepBonusInfoBalloon : PrefabBehaviour
{
	[SerializeField]
	private GameImageView itemImage;

	[SerializeField]
	private GameObject markText;

	[SerializeField]
	private Text numberText;

	// ボーナスアイテム情報拡張のため
	[SerializeField]
	private RectTransform bonusIconImage;

	/// <summary>
	/// Icon position restored whenever an item is shown, undoing the move to the origin made by
	/// ShowBonusIconOnly.
	/// </summary>
	readonly Vector2 DEFAULT_BONUS_ICON_POS = new Vector2(6f, -14f);

	public void SetBonusItemBalloon(int gashaId, int stepNo)
	{
		this.gameObject.SetActive(true);

		int gashaBonusId = Cache.mst.GetStepGashaBonusId(gashaId, stepNo);
		List<MstGashaBonusData> bonusDataList = Cache.mst.GetGashaBonusData(gashaBonusId);

		// ボーナスアイテムが複数、またはレア確定が1a1dなどのアイテムボーナスだったとき
		if (bonusDataList.Count >= 2)
		{
			ShowBonusIconOnly();
			return;
		}

		// 100以上の場合はレア確定のアイテム
		int addItemCount = bonusDataList[0].num;
		if (addItemCount >= 100)
		{
			ShowBonusIconOnly();
			return;
		}

		// アイテムボーナスの場合は、デフォルト設定を反映しボーナスアイコンの位置もリセットする
		MstItemData bonusMstItem = Cache.mst.GetItemData(bonusDataList[0].itemId);
		// The item parts are reactivated here because an earlier call on this balloon may have
		// hidden them.
		this.itemImage.gameObject.SetActive(true);
		this.markText.gameObject.SetActive(true);
		this.numberText.gameObject.SetActive(true);
		this.itemImage.LoadImageName(bonusMstItem.imageName);
		this.numberText.SetLabel(addItemCount);

		this.bonusIconImage.localPosition = DEFAULT_BONUS_ICON_POS;
	}

	/// <summary>
	/// 特別表示がいらないものはアイテム画像と数を隠しボーナスアイコンのみ表示
	/// </summary>
	void ShowBonusIconOnly()
	{
		this.itemImage.gameObject.SetActive(false);
		this.markText.gameObject.SetActive(false);
		this.numberText.gameObject.SetActive(false);

		// グリッド化するときにpositionが移動していると考えられる
		this.bonusIconImage.localPosition = Vector3.zero;
	}
}
