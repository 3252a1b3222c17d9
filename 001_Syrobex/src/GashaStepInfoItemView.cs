/*
 * Renders one row of a step gasha list. SetStepListItemView reads the step's roll count and
 * payment from GashaData and master data, sets the step label, cost and roll mark, loads a
 * free-gasha object for zero-cost free steps, and creates the first appeal's
 * additional-information prefab in the top slot. The prefab path, and whether a free-text font
 * size is passed, both come from the appeal's resource_type, with freeTextFontSize carrying the
 * size from SetTextFontSize to CreateAddInfoItem. Subclasses add more appeals and change font
 * sizes through the virtual getters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GashaStepInfoItemView : PrefabBehaviour
{
	#region InspectorAttachments
	[SerializeField]
	private Image stepLabelBG;

	[SerializeField]
	private Text stepLabel;

	[SerializeField]
	private Text stepRollStoneNum;

	[SerializeField]
	private GameObject rollMarkSingle;

	[SerializeField]
	private GameObject rollMarkPlural;

	[SerializeField]
	private Text rollMarkLabel;

	[SerializeField]
	private Image rollMarkBG;

	[SerializeField]
	private RectTransform addInfoTopContent;

	[SerializeField]
	private Image backgroundImage;

	[SerializeField]
	protected RectTransform freeGashaObjectContent;

	#endregion

	private const string NORMAL_LABEL = "Step{0}";

	private const string FREE_GASHA_LABEL = "{0}回目";

	protected const int ADD_INFOMATION_ITEM_MAX = 3;

	protected List<MstGashaStepUpStepAppeal> stepAppealList;

	/// <summary>
	/// Font size for free-text appeals; -1 or any value of 0 or less means none, and it is read
	/// when CreateAddInfoItem's load callback runs.
	/// </summary>
	protected int freeTextFontSize;

	/// <summary>
	/// 追加情報のタイプ
	/// </summary>
	public enum AddInfoPartType
	{
		/// <summary>
		/// Values match an appeal's resource_type starting at 1; PROBABILITY_MUL and FREE_TEXT load
		/// the same free-text prefab.
		/// </summary>
		DISCOUNT_STONE = 1,
		BONUS_ITEM,
		RARE_DECIDE,
		PROBABILITY_MUL,
		FREE_TEXT
	}

	/// <summary>
	/// ステップ表示
	/// </summary>
	/// <param name="stepIndex"></param>
	/// <param name="data"></param>
	virtual public void SetStepListItemView(int stepIndex, GashaData data, List<MstGashaStepUpStepAppeal> appealList, bool isFreeGashaMode)
	{
		GashaData.RollInfo roll = data.rollInfoTable[stepIndex];
		// E.g. stepNo 2 gives "Step2" normally and "2回目" in free-gasha mode.
		this.stepLabel.text = string.Format(isFreeGashaMode ? FREE_GASHA_LABEL : NORMAL_LABEL, roll.stepNo);

		// rollInfoは抽選回数、ポイント消費数の組み合わせなので、foreachになっているが常に1つしか値が入らない
		foreach (var pair in roll.rollInfo)
		{
			MstGashaPaymentData payment = Cache.mst.gashaPayment[pair.Value];

			this.stepRollStoneNum.SetLabel(payment.num);

			// rollCount順番に1から入っている前提
			int rollCount = pair.Key;
			this.rollMarkSingle.SetActive(rollCount == 1);
			this.rollMarkPlural.SetActive(rollCount != 1);
			this.rollMarkLabel.SetLabel(rollCount);

			// 抽選回数に応じてBGカラーを変更
			for (int i = 0, max = GashaConstants.ROLL_MARK_COLOR.Count; i < max; i++)
			{
				// The loop never breaks, so every threshold the count reaches overwrites the
				// color; with thresholds listed ascending, e.g. 1 and 10, a count of 10 ends with
				// the second color, and if none is reached the color is left unchanged.
				if (rollCount >= GashaConstants.ROLL_MARK_COLOR[i].threshold)
				{
					this.rollMarkBG.color = GashaConstants.ROLL_MARK_COLOR[i].color;
				}
			}

			// フリー枠の場合.初期状態で0消費を許容しているのでニコイチ
			if (isFreeGashaMode && payment.num == 0)
			{
				string path = "Prefabs/Gasha/Parts/StepGasha/FreeGashaObject";
				PrefabBehaviour.Load(path, freeGashaObjectContent, (GashaFreeGashaObject obj) =>
				{
					obj.InitializeFreeGashaObject(stepIndex, data);
					obj.ViewWillApper();
				});
			}
		}

		// Only the first appeal is shown here; GashaStepInfoItemDoubleView places the rest.
		if (appealList != null && appealList.Count > 0)
		{
			// passで取得した情報を参照しフォントサイズを指定.上段はデフォルトが小サイズ
			this.freeTextFontSize = -1;
			this.SetTextFontSize(appealList[0].resource_type, GetTopFontSize());

			// mitの定義に渡されたparamを参照してPrefabを取得する
			string prefabPath = this.GetAdditionalInformationPrefabPath(appealList[0].resource_type);

			this.CreateAddInfoItem(data, prefabPath, addInfoTopContent, appealList[0], stepIndex);
		}

		// 現在のステップ有利背景色と、一般背景色の処理
		this.SetBGColor(stepIndex == data.stepNum - 1);

		Color stepLabelBgColor = isFreeGashaMode ? GashaConstants.STEP_LABEL_FREE_GASHA_BG_COLOR : GashaConstants.STEP_LABEL_DEFAULT_BG_COLOR;
		this.stepLabelBG.color = stepLabelBgColor;
		this.stepLabel.color = isFreeGashaMode ? Color.white : Color.black;
		this.stepLabel.fontStyle = isFreeGashaMode ? FontStyle.Normal : FontStyle.BoldAndItalic;
	}

	/// <summary>
	/// 追加情報コンテンツ生成
	/// </summary>
	/// <param name="path"></param>
	/// <param name="parent"></param>
	/// <param name="appeal"></param>
	/// <param name="stepIndex"></param>
	protected void CreateAddInfoItem(GashaData data, string path, RectTransform parent, MstGashaStepUpStepAppeal appeal, int stepIndex)
	{
		// Passes the font size only when one was set, so free-text prefabs receive it through the
		// params overload, which GashaAddInfoFreeText reads as args[0]; other appeals use the
		// plain overload.
		PrefabBehaviour.Load(path, parent, (GashaStepAdditionalInformation addInfo) =>
			{
				// フリーテキストの場合かつフォントサイズ指定がある場合は別途引数付きで設定する
				// true, false的なフラグで管理は見通しが悪くなるのと、この公開パラメータでしか分岐が発生しないため
				if (this.freeTextFontSize <= 0)
				{
					addInfo.InitializeAddInfo(stepIndex, data, appeal);
				}
				else
				{
					addInfo.InitializeAddInfo(stepIndex, data, appeal, this.freeTextFontSize);
				}

				// 初期化後表示処理
				addInfo.ViewWillApper();
			});
	}

	/// <summary>
	/// 追加情報prefab取得
	/// </summary>
	/// <param name="typeId"></param>
	/// <returns></returns>
	protected string GetAdditionalInformationPrefabPath(int typeId)
	{
		// Enum.ToObject accepts any integer, so an id outside 1 to 5 matches no case and yields
		// string.Empty.
		var type = (AddInfoPartType)System.Enum.ToObject(typeof(AddInfoPartType), typeId);

		switch (type)
		{
			case AddInfoPartType.DISCOUNT_STONE: return "Prefabs/Gasha/Parts/StepGasha/DiscountStoneObject";
			case AddInfoPartType.BONUS_ITEM: return "Prefabs/Gasha/Parts/StepGasha/AddtionalItemInfoObject";
			case AddInfoPartType.RARE_DECIDE: return "Prefabs/Gasha/Parts/StepGasha/RareDecideObject";
			case AddInfoPartType.PROBABILITY_MUL: return "Prefabs/Gasha/Parts/StepGasha/FreeTextObjectNormal";
			case AddInfoPartType.FREE_TEXT: return "Prefabs/Gasha/Parts/StepGasha/FreeTextObjectNormal";
		}
		return string.Empty;
	}

	/// <summary>
	/// フォントサイズ指定ありなら同サイズをもつ
	/// </summary>
	/// <param name="typeId"></param>
	/// <param name="fontSize"></param>
	protected void SetTextFontSize(int typeId, int fontSize)
	{
		// Only the discount, bonus item and rare-decide types return early; every other id,
		// including ones outside the enum, sets freeTextFontSize.
		var type = (AddInfoPartType)System.Enum.ToObject(typeof(AddInfoPartType), typeId);

		// フリーテキスト以外は設定不要
		switch (type)
		{
			case AddInfoPartType.DISCOUNT_STONE: return;
			case AddInfoPartType.BONUS_ITEM: return;
			case AddInfoPartType.RARE_DECIDE: return;
		}

		// 上記以外ははフリーテキストとして同サイズを設定
		this.freeTextFontSize = fontSize;
	}

	/// <summary>
	/// 上部テキストのフォントサイズ取得
	/// </summary>
	/// <returns></returns>
	virtual protected int GetTopFontSize()
	{
		return 16;
	}

	protected void SetBGColor(bool isCurrentStep)
	{
		// 単独使用のメソッドなので、NULLチェックを保有する
		if (this.backgroundImage == null) return;

		this.backgroundImage.color = isCurrentStep ? GashaConstants.STEP_SELECT_BG_COLOR : GashaConstants.STEP_DEFAULT_BG_COLOR;
	}
}
