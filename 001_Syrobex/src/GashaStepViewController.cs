/*
 * Builds the step gasha panel for a GashaData. CreateStepView rebuilds the gasha-specific parts
 * only when the gasha id changes: the layout padding, the check for a free last step, the step
 * detail button and the appeal image download. On every call it stores the selected data, sets the
 * round label and creates the link prefab. The link prefab callback, OnCreateLinkPrefab, then
 * fills the roll button and stone window, builds the step list and shows the bonus balloon. The
 * shared fields prevGashaId, isLastStepFreeGasha and selectedGashaData carry state from
 * CreateStepView into these callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステップガシャの選択Viewを扱う
/// </summary>
public class GashaStepViewController : PrefabBehaviour
{
	// ガシャ名
	private const string SINGLE_GASHA_STR = "シングルガシャ";
	private const string DEFAULT_UNIT_STR = "連ガシャ";

	// 回数ボタンのサブラベル名前
	private const string BUTTON_LABEL_CHARGE = "有償";
	private const string BUTTON_LABEL_NORMAL = "消費";
	// ステップ表示用ラベル
	private const string STEP_LABEL_SINGLE = "1週限定";
	/// <summary>
	/// The slots are the 1-based round and the round total. roundCount 0 with a total of 3 gives
	/// "1/3週目".
	/// </summary>
	private const string STEP_LABEL_PLURAL = "{0}/{1}週目";

	// ステップ数による中段の余白
	private const int MAX_STEP = 5;
	/// <summary>
	/// Top padding of the middle layout: 5 or more steps use 8, and fewer steps use 28.
	/// </summary>
	private const int DEFAULT_TOP_PADDING = 28;
	private const int MAX_STEP_TOP_PADDING = 8;

	// 回数ボタンのINDICATOR背景
	[SerializeField]
	private Sprite[] buttonBackgroundSprite;

	// ステップアップ情報
	[SerializeField]
	private RectTransform stepListContent;

	// 石表示窓
	[SerializeField]
	private GameObject stoneInfoWindow;
	[SerializeField]
	private Text freeStoneText;
	[SerializeField]
	private Text chargeStoneText;

	// Button関連
	// メインのボタンオブジェクト
	[SerializeField]
    private GameObject buttonTopObject;
	// 回数文言
	[SerializeField]
    private Text buttonRollNumText;
	// ○回
	[SerializeField]
    private Text buttonRollUnitText;
	// 消費/有償
	[SerializeField]
    private Text buttonSubLabel;
	// 石マーク付きの必要数
	[SerializeField]
    private Text buttonSubText;
	// ボタン背景色
	[SerializeField]
	private Image buttonBackGroundImage;
	// ボタンのアイコン
	[SerializeField]
	private GameImageView buttonIcon;
	// 出現率背景のView
	[SerializeField]
	private Syrobex.LinkPrefab linkPrefab;

	// 表示ステップ
	[SerializeField]
	private GameObject currentStepPrefab;
	[SerializeField]
	private Text stepLabel;
	[SerializeField]
	private GameObject stepObject;
	[SerializeField]
	private ButtonComponent stepDetailButton;
	[SerializeField]
	private GashaStepBonusInfoBalloon balloonView;

	[SerializeField]
	private GameImageView stepTextImage;

	[SerializeField]
	private VerticalLayoutGroup layoutGroup;

	private GashaData selectedGashaData		= null;
	private LayoutElement buttonElement			= null;
	private RarityView rarityView				= null;
	private ResultGashaData resultData			= null;

	private int selectedRollCount				= 0;
	private bool isLastStepFreeGasha			= false;

	// ガシャボタンタイプ
	private readonly Vector2 BUTTON_STR_SINGLE_POS	 = new Vector2(0, -27);
	private readonly Vector2 BUTTON_STR_MULTIPLE_POS = new Vector2(20, -32);
	/// <summary>
	/// Preferred width and height applied to the roll button's LayoutElement.
	/// </summary>
	private readonly Vector2 BUTTON_SIZE			 = new Vector2(240, 100);

	/// <summary>
	/// Starts at -1 so the first call rebuilds, unless a gasha id is itself -1.
	/// </summary>
	private int prevGashaId = -1;
	private string stepAppealTextImagePath = string.Empty;
	private List<GashaStepInfoItemView> stepListItem = new List<GashaStepInfoItemView>();

	/// <summary>
	/// ステップ表示の共通処理
	/// </summary>
	public void CreateStepView(GashaData data)
	{
		var stepUp = Cache.mst.gashaStepUp[data.gashaId];
		// Gasha-specific setup runs only when the id differs from the last call. Repeated calls
		// for the same gasha reuse it.
		if (prevGashaId != data.gashaId) // ガシャID切り替えで再生成
		{
			// 開始中のガシャ番号を取得
			prevGashaId = data.gashaId;
			var stepCount = Cache.mst.gashaStepUpStep[data.gashaId].Count;
			isLastStepFreeGasha = false;

			// ステップ数によって中段の余白を変更する
			layoutGroup.padding.top = (stepCount >= MAX_STEP ? MAX_STEP_TOP_PADDING : DEFAULT_TOP_PADDING);
			// 補填ガシャは一つ前の情報を持たれているので、それを判定する
			for (int cnt = stepCount - 1; cnt > 0; cnt--)
			{
				var rollInfo = data.GetRollInfo(cnt);
				var pay = rollInfo.First();
				var paymentData = Cache.mst.gashaPayment[pay.Value];
				if (paymentData.num == 0)
				{
					isLastStepFreeGasha = true;
					break;
				}
			}

			// ステップを表示するかしないか
			if (stepCount <= 1 || isLastStepFreeGasha)
			{
				stepDetailButton.SafeActive(false);
			}
			else
			{
				stepDetailButton.SafeActive(true);
				stepDetailButton.BtnInit(() =>
				{
					// モーダル表示
					ModalMonoManager.Open(
						"Prefabs/Modal/Gasha/GashaStepDetailModal",
						true,
						(ModalController _modal) =>
						{
							var tempModal = _modal as GashaStepDetailModalController;
							tempModal.SetMainImage(Cache.mst.gashaStepUp[data.gashaId]);
							tempModal.ViewWillApper();
						}
					);
				});
			}
			// ステップガシャのメインに置くアピール
			ResourceDownLoad ac = new ResourceDownLoad((AccessKeeper _keeper) =>
			{
				stepTextImage.LoadImageName(stepAppealTextImagePath);
				var image = stepTextImage.GetComponent<Image>();
				image.SetNativeSize();
				stepTextImage.SafeActive(true);
			});

			// The appeal image stays hidden until its download callback shows it at native size.
			stepTextImage.SafeActive(false);
			stepAppealTextImagePath = stepUp.stepTextResources;
			ac.AddImage(stepAppealTextImagePath);
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(ac, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
		}
		// Must be set before CreateLinkPrefabs, because OnCreateLinkPrefab reads it.
		selectedGashaData = data;

		// ボタン情報作成
		buttonElement = buttonTopObject.GetComponent<LayoutElement>();

		// ステップ表示
		stepObject.SetActive(true);
		balloonView.gameObject.SetActive(false);
		// A roundCountMax of 0 hides the round label, 1 shows the one-week label, and any larger
		// value shows the current round out of the total.
		if (stepUp.roundCountMax == 0)
		{
			stepObject.SetActive(false);
		}
		else if (stepUp.roundCountMax == 1)
		{
			stepLabel.text = STEP_LABEL_SINGLE;
		}
		else
		{
			stepLabel.text = string.Format(STEP_LABEL_PLURAL, (data.roundCount + 1), stepUp.roundCountMax);
		}
		// Triggers OnCreateLinkPrefab, which finishes the button, the list and the balloon.
		CreateLinkPrefabs();
	}

	public void DestroyStepView()
	{
		// Removes every generated list item. Destroy takes effect at the end of the frame, so the
		// children still exist until then.
		foreach (Transform child in stepListContent)
		{
			Destroy(child.gameObject);
		}
		stepListItem.Clear();
	}

	// 回数ボタンリンクプレハブ生成
	private void CreateLinkPrefabs()
	{
		linkPrefab.Create(OnCreateLinkPrefab);
	}

	private void OnCreateLinkPrefab(Syrobex.LinkPrefab linkPrefab, GameObject gmo)
	{
		// The rarity view comes from the instantiated link prefab object.
		rarityView			= gmo.GetComponent<RarityView>();

		var data			= Cache.mst.GetGashaData(selectedGashaData.gashaId);
		// Each entry maps a roll count to a key in the gasha payment table.
		var rollInfo		= selectedGashaData.GetRollInfo(-1);
        // ガシャを引ける情報数だけ回る
		foreach (var kvp in rollInfo)
		{
			var roll		    = kvp.Key;
			var key			    = kvp.Value;

			MstGashaPaymentData paymentData = null;
			MstItemData itemData            = null;
			int userStone                   = 0;

            // ガシャ料金の取得
            paymentData     = Cache.mst.gashaPayment[key];
            userStone       = paymentData.num;
            itemData        = Cache.mst.GetItemData(paymentData.itemId);

            // ボタン設定
            buttonIcon.LoadImageName(itemData.imageName);

            rarityView.Initialize(selectedGashaData, roll);

            buttonSubText.SetLabel(userStone);
            buttonElement.preferredWidth = BUTTON_SIZE.x;
            buttonElement.preferredHeight = BUTTON_SIZE.y;

            // Paid currency shows the stone window with the free and paid balances and uses
            // background sprite 1. Anything else hides the window and uses sprite 0, so the array
            // needs at least two sprites.
            if (itemData.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE)
            {
                // 有償のストーン
                stoneInfoWindow.SetActive(true);
                freeStoneText.SetLabel(string.Format("{0}", Cache.user.param.freeStone));
                chargeStoneText.SetLabel(string.Format("{0}", Cache.user.param.chargedStone));
                buttonSubLabel.text     = BUTTON_LABEL_CHARGE;
                buttonBackGroundImage.sprite = buttonBackgroundSprite[1];
            }
            else
            {
                // （フリー）ストーン
                stoneInfoWindow.SetActive(false);
                buttonSubLabel.text  = BUTTON_LABEL_NORMAL;
                buttonBackGroundImage.sprite = buttonBackgroundSprite[0];
            }

            // One roll shows only the single gasha text. More rolls show the count plus the unit
            // text at a shifted position.
            if (roll == 1)
            {
                // 1回のボタン
                buttonRollNumText.gameObject.SetActive(false);
                buttonRollUnitText.text						= SINGLE_GASHA_STR;
                buttonRollUnitText.rectTransform.anchoredPosition = BUTTON_STR_SINGLE_POS;
            }
            else
            {
                // 複数回のボタン
                buttonRollNumText.gameObject.SetActive(true);
                buttonRollNumText.SetLabel(roll);
                buttonRollUnitText.text						= DEFAULT_UNIT_STR;
                buttonRollUnitText.rectTransform.anchoredPosition = BUTTON_STR_MULTIPLE_POS;
            }
		}

		// ステップガシャ回数情報を生成
		var stepCount = Cache.mst.gashaStepUpStep[selectedGashaData.gashaId].Count;
		// Only gashas with more than one step get a list. stepNum is 1-based, so stepNum 2 marks
		// list index 1 as current.
		if (stepCount > 1)
		{
			CreateListItem(stepCount, selectedGashaData.stepNum - 1);
		}
		else
		{
			this.stepListItem.Clear();
			DestroyStepView();
		}
		// The balloon was hidden in CreateStepView and is shown here only if the current step has
		// a qualifying appeal.
		if (IsShowBonusItemBalloon(selectedGashaData.gashaId, selectedGashaData.stepNum))
		{
			balloonView.SetBonusItemBalloon(selectedGashaData.gashaId, selectedGashaData.stepNum);
		}
	}

	// ステップ一覧を作成する
	// listNum -> ステップガシャ1回商品のように一つのステップが複数に分かれている場合に増える
	private void CreateListItem(int listNum, int currentStep)
	{
		stepListItem.Clear();
		// Clears the old items first so that repeated calls do not stack lists.
		this.DestroyStepView();
		string stepListModePath = GashaConstants.STEP_LIST_ITEM_SINGLE;
		// ステップリストのマスタ情報から必要情報を収集する
		for (var i = 0; i < listNum; i++)
		{
			var gashaId								= selectedGashaData.gashaId;
			// The step number comes from rollInfoTable by position, so the table needs at least
			// listNum entries.
			var stepNo								= selectedGashaData.rollInfoTable[i].stepNo;
			var appealList							= Cache.mst.GetAppealList(gashaId, stepNo);
			// MstGashaStepUpStepAppealに登録された商品は、登録数が二件以上あるかどうか
			// 一件なら表示は1枠:"Prefabs/Gasha/Parts/StepGasha/StepListItemView_Single"
			// 二件以上あるなら2枠表示:"Prefabs/Gasha/Parts/StepGasha/StepListItemView_Double"
			// リストの一番最後だけは特別な表示:"Prefabs/Gasha/Parts/StepGasha/StepListItemView_Special"
			if (i == listNum - 1)
			{
				stepListModePath = GashaConstants.STEP_LIST_ITEM_SPECIAL;
			}
			else if (appealList.Count >= 2)
			{
				stepListModePath = GashaConstants.STEP_LIST_ITEM_DOUBLE;
			}
			else
			{
				stepListModePath = GashaConstants.STEP_LIST_ITEM_SINGLE;
			}
			// A per-iteration copy, because the load callback may run after the loop has moved i
			// on.
			var index = i;
			Load<GashaStepInfoItemView>(
				stepListModePath,
				stepListContent,
				(GashaStepInfoItemView btnObj) =>
				{
					// このボタンコントローラーに必要な情報をセットする
					btnObj.SetStepListItemView(index, selectedGashaData, appealList, isLastStepFreeGasha);
					btnObj.ViewWillApper();
					if (currentStep == index)
					{
						// Adds the current-step marker as a child of the matching item, centered
						// on it.
						var currentGmo = Syrobex.ObjectManager.Instantiate(currentStepPrefab, btnObj.transform);
						var rectTransform = (RectTransform)currentGmo.transform;
						rectTransform.localPosition = Vector3.zero;
					}
					// Items are added in the order their loads complete.
					stepListItem.Add(btnObj);

				});
		}
	}

	/// <summary>
	/// バルーン情報を出力するかしないか
	/// </summary>
	bool IsShowBonusItemBalloon(int gashaId, int stepNo)
	{
		List<MstGashaStepUpStepAppeal> paramList = Cache.mst.GetAppealList(gashaId, stepNo);
		// Without an appeal list for the step, no balloon is shown.
		if (paramList == null)
		{
			return false;
		}

		int paramCount = paramList.Count;

		for (var i = 0; i < paramCount; i++)
		{
			// Returns true at the first appeal whose resource_type is 2.
			if (paramList[i].resource_type == 2)
			{
				return true;
			}
		}
		return false;
	}
}
