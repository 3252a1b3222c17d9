/*
 * Writes the appeal text as the discount value; on the step at index data.stepNum - 1 the text
 * turns white and its outline is switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;


public class GashaAddInfoDiscountStone : GashaStepAdditionalInformation
{
	[SerializeField]
	private Text discountNum;

	[SerializeField]
	private UguiRichOutline outline;

	public override void InitializeAddInfo(int stepIndex, GashaData data, MstGashaStepUpStepAppeal appeal)
	{
		// 数値を表示
		discountNum.text = appeal.text;

		if (stepIndex == data.stepNum - 1)
		{
			this.discountNum.color = Color.white;
			this.outline.enabled = false;
		}
	}
}
