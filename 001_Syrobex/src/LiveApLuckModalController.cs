/*
 * Acts as a hub before an AP-consuming play. It shows the chosen AP cost and the player's current
 * AP. Each of its three buttons hands control to an action supplied by the caller and then hides
 * this modal. SetData must be called before any button is pressed, because the handlers invoke the
 * stored actions directly.
 */
using UnityEngine;

/// <summary>
/// 幸運モーダルコントローラー
/// </summary>
public class LiveApLuckModalController : ModalController
{
	//===========================================================================
	//参照
	//===========================================================================
	[SerializeField, DisplayName("設定消費AP数")]
	private UnityEngine.UI.Text txtConfigAp = null; // AP消費数

	[SerializeField, DisplayName("AP消費数選択")]
	private ButtonComponent btnConsumAPSelect = null; // 選択

	[SerializeField, DisplayName("所持AP数")]
	private UnityEngine.UI.Text txtNumAp = null; // 所持AP数

	[SerializeField, DisplayName("AP回復")]
	private ButtonComponent btnRecoveryAp = null; // 回復

	//===========================================================================
	//
	//===========================================================================
	/// <summary>AP消費数を選択</summary>
	private System.Action boostApSelectModalAction;

	/// <summary>AP回復</summary>
	private System.Action recoveryApAction;

	/// <summary>このボタンを押して続ければええんやで</summary>
	private System.Action decideContinueAction;

	/// <summary>
	/// ビューが作成された時に一度だけ呼ばれます
	/// </summary>
	protected override void Awake()
	{
		// 消費AP数選択
		btnConsumAPSelect.SetBtnInit(this.OnBoostApSelect);
		// AP回復ボタン
		btnRecoveryAp.SetBtnInit(this.OnRecoveryApModal);
		// 次へボタン
		decideButton.SetBtnInit(new BtnOption("NEXT", 1, OnNextButton));
		// キャンセルボタン
		cancelButton.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), 2, OnCancelButton));
	}

	/// <summary>
	/// モーダルに渡すデータを設定する
	/// </summary>
	public void SetData(int selectBoost, System.Action boostApSelectModal, System.Action recoveryAp, System.Action decideContinue)
	{
		// AP消費数を選択(AP選択モーダルに飛ぶ)
		this.boostApSelectModalAction = boostApSelectModal;

		// AP回復機能(ガチャ更に引くか聞くモーダルに飛ぶ)
		this.recoveryApAction = recoveryAp;

		// ガチャ更に引くか聞くモーダルから遷移した場合
		this.decideContinueAction = decideContinue;

		//--------------------------------------
		// モーダルの初期表示情報等を設定
		//--------------------------------------

		// AP消費数
		this.txtConfigAp.SetLabel(selectBoost);

		// 所持AP数を表示する
		this.txtNumAp.SetLabel(Cache.user.param.nowActionPt);
	}

	/// <summary>
	/// AP消費数選択
	/// </summary>
	private void OnBoostApSelect()
	{
		// The next modal's action is started before this modal is asked to hide.
		boostApSelectModalAction();	// 消費数選択モーダルに飛ばす
		this.HideModal(null);	// このモーダルは閉じる
	}

	/// <summary>
	/// AP回復
	/// </summary>
	private void OnRecoveryApModal()
	{
		// Same order as OnBoostApSelect: the recovery action is started before this modal hides.
		recoveryApAction();	// AP回復モーダルに飛ばす
		this.HideModal(null);	// このモーダルは閉じる
	}

	/// <summary>
	/// 次へボタン
	/// </summary>
	private void OnNextButton()
	{
		// Continues with the action passed as decideContinue in SetData; it must be non-null here.
		decideContinueAction();	// そのままガチャを引くモーダルに飛ばす

		this.HideModal(null);	// このモーダルは閉じる
	}
}
