/*
 * A double step view whose only differences are larger free-text font sizes, 18 on the top row and
 * 20 on the bottom; the SetStepListItemView override just forwards to the base.
 */
using System.Collections.Generic;

public class GashaStepInfoItemSpecialView : GashaStepInfoItemDoubleView
{
	override public void SetStepListItemView(int index, GashaData data, List<MstGashaStepUpStepAppeal> appealList, bool isFreeGashaMode)
	{
		base.SetStepListItemView(index, data, appealList, isFreeGashaMode);
	}

	/// <summary>
	/// 上部テキストのフォントサイズ取得.ドリフェス固有の太字を想定し若干サイズ変更
	/// </summary>
	/// <returns></returns>
	override protected int GetTopFontSize()
	{
		return 18;
	}

	/// <summary>
	/// 下部テキストのフォントサイズ取得.ドリフェス固有の太字を想定し若干サイズ変更
	/// </summary>
	/// <returns></returns>
	override protected int GetBottomFontSize()
	{
		return 20;
	}
}
