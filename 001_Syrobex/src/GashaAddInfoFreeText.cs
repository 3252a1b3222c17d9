using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Step extra info that shows free text, optionally with a font size passed in.
/// </summary>
public class GashaAddInfoFreeText : GashaStepAdditionalInformation
{
	[SerializeField]
	private Text freeText;

	private const int FONT_SIZE_IDX = 0;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="stepIndex"></param>
	/// <param name="data"></param>
	/// <param name="appeal"></param>
	override public void InitializeAddInfo(int stepIndex, GashaData data, MstGashaStepUpStepAppeal appeal)
	{
		// テキスト表示
		freeText.text = appeal.text;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="stepIndex"></param>
	/// <param name="data"></param>
	/// <param name="appeal"></param>
	/// <param name="args">フォントサイズ</param>
	override public void InitializeAddInfo(int stepIndex, GashaData data, MstGashaStepUpStepAppeal appeal, params object[] args)
	{
		// フォントサイズが指定されている場合.現状は固定情報
		if (args.Length <= 0) return;

		// Throws if the first argument is not a boxed int.
		freeText.fontSize = (int)args[FONT_SIZE_IDX];

		// テキスト表示
		freeText.text = appeal.text;
	}
}
