/*
 * Fills one month entry in a birthday list: it shows the item, a selection mark and a month label,
 * and routes the button press to the caller's callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BirthdaySelectView : PrefabBehaviour
{
	[SerializeField]
	ItemDataView	itemDataView;

	[SerializeField]
	GameObject		objSelectMark;

	[SerializeField]
	ButtonComponent	btnSelect;

	[SerializeField]
	Text month;

	Action	clicked;

	//----------------------------------------------------------------
	/// <summary>
	/// データのセット
	/// </summary>
	/// <param name="itemData">アイテムのデータ</param>
	/// <param name="cateogryId">月のID</param>
	public void	SetData(MstItemData itemData, int cateogryId, bool	isSelect, Action onClick)
	{
		itemDataView.InitItemData(itemData, null, null);

		objSelectMark.SetActive(isSelect);
		// The month number is shown as is before the suffix, so cateogryId 4 shows "4月".
		month.text = string.Format("{0}月", cateogryId);

		clicked = onClick;

		btnSelect.SetBtnInit(new BtnOption("決定", 1, OnClick));
	}

	void	OnClick()
	{
		// onClick may be null, in which case the button press does nothing.
		if(clicked != null)
		{
			clicked();
		}
	}
}
