/*
 * Fills one gasha button for a single roll option. SetGashaButton sets the roll count and its
 * caption, the payment amount, the item icon, the bonus ticket view and the rarity view from its
 * arguments, and finally activates the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GashaButton : PrefabBehaviour
{
	private const string SINGLE_GASHA_TEXT = "シングルガシャ";
	private const string DEFAULT_SUB_TEXT  = "連ガシャ";

	[SerializeField] GameImageView imgGashaIcon = null;
	[SerializeField] ButtonComponent gashaButton = null;
	[SerializeField] Text rollNumText = null;
	[SerializeField] Text subText = null;
	[SerializeField] Text paymentNumText = null;

	/// <summary>
	/// Not set from the inspector; it must be assigned before SetGashaButton runs, because that
	/// method calls it without a null check.
	/// </summary>
	[HideInInspector] public RarityView gashaRarityView = null;//URレア以上のカードを最大3つ表示するView
	
	[SerializeField] GashaBonusTicketDataView gashaBonusView = null;
	
	private readonly Vector2 ROLLCOUNT_POS = new Vector2(-41f, -31f); //ROLLCOUNTのポジション
	private readonly Vector2 SUB_TEXT_POS = new Vector2(23f, -32f);   //連ガシャ用ポジション
	private readonly Vector2 SINGLE_GASHA_TEXT_POS = new Vector2(0f, -31f); //シングルガシャ用ポジション
	
	/// <summary>
	/// ガチャのボタン.
	/// 説明画面を開いたときにチュートリアルのシナリオタッチトリガーを再セットする為に用意
	/// </summary>
	public ButtonComponent Button{ get { return gashaButton; } }
	
	/// <summary>
	/// ガシャのボタン一つの情報をセット
	/// </summary>
	/// <param name="rollCount">ガシャの回数--ボタンの表示名に影響する</param>
	/// <param name="paymentNum">ガシャに必要なコインの値--ボタンの下部に表示するコインの支払い枚数の値に影響する</param>
	/// <param name="targetGashaData">各ガシャの詳細データ</param>
	/// <param name="gashaData">ガシャのマスタデータ</param>
	/// <param name="itemData">ガシャボタンの値段表示に利用するアイテムマスタデータ</param>
	public void SetGashaButton(int rollCount, int paymentNum, GashaData targetGashaData, MstGashaData gashaData, MstItemData itemData)
	{
		//回転数に応じて変わるパラメーター
		rollNumText.gameObject.SetActive(rollCount != 1);
		// A roll count of 1 hides the number and shows the single caption at the centered
		// position; any other count shows the number with the multi-roll caption offset to its
		// right.
		rollNumText.SetLabel(rollCount);

		rollNumText.rectTransform.anchoredPosition = ROLLCOUNT_POS;

		subText.SetLabel(rollCount != 1? DEFAULT_SUB_TEXT : SINGLE_GASHA_TEXT);
		subText.rectTransform.anchoredPosition = rollCount != 1? SUB_TEXT_POS : SINGLE_GASHA_TEXT_POS;
		
		paymentNumText.SetLabel(paymentNum);
		// The icon is loaded only when both the image view and the item master are present.
		if ( imgGashaIcon != null && itemData != null )
		{
			imgGashaIcon.LoadImageName(itemData.imageName);
		}

		//特別なアイテムが出てくるガチャのみおまけ枚数の記載を行う。
		gashaBonusView.SetData(gashaData, rollCount);

		//URレア以上のカードを最大3つ表示
		gashaRarityView.Initialize(targetGashaData, rollCount);

		this.SafeActive(true);
	}
}
