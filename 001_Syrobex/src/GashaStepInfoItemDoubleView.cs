/*
 * Adds a bottom row to the step item: after the base view places appealList[0] in the top slot,
 * each further appeal is created under addInfoBottomContent using the bottom font size.
 */
using UnityEngine;
using System.Collections.Generic;

public class GashaStepInfoItemDoubleView : GashaStepInfoItemView
{
	[SerializeField]
	protected RectTransform addInfoBottomContent;

	/// <summary>
	/// ステップ表示
	/// </summary>
	/// <param name="stepIndex"></param>
	/// <param name="data"></param>
	override public void SetStepListItemView(int stepIndex, GashaData data, List<MstGashaStepUpStepAppeal> appealList, bool isFreeGashaMode)
	{
		base.SetStepListItemView(stepIndex, data, appealList, isFreeGashaMode);

		if (appealList != null && appealList.Count > 1)
		{
			for (int i = 1, iMax = appealList.Count; i < iMax; i++)
			{
				// passで取得した情報を参照しフォントサイズを指定.下段はデフォルトが大サイズ
				this.freeTextFontSize = -1;
				this.SetTextFontSize(appealList[i].resource_type, this.GetBottomFontSize());

				string prefabPath = this.GetAdditionalInformationPrefabPath(appealList[i].resource_type);
				this.CreateAddInfoItem(data, prefabPath, addInfoBottomContent, appealList[i], stepIndex);
			}
		}
	}

	/// <summary>
	/// 下部テキストのフォントサイズ取得
	/// </summary>
	/// <returns></returns>
	virtual protected int GetBottomFontSize()
	{
		return 17;
	}
}
