/*
 * Lists the other items of a gasha result as one loaded view each under trParent, sets the title
 * and message texts, and closes with the cancel action captured by SetCancelButton. SetData must
 * run before the view appears, since ViewActionWillApper reads the stored result.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Costume獲得表示用モーダル
/// </summary>
public class GetCostumeModalController : ModalController {
	/// <summary>
	/// 獲得Avatar表示親
	/// </summary>
	[SerializeField]
	private Transform trParent;

	/// <summary>
	/// 1パンドラ分のデータ
	/// </summary>
	private ResultGashaData result;
	private Action cancelAction;
	
	/// <summary>
	/// カード登録処理
	/// </summary>
	/// <param name="resultGashaData"></param>
	public void SetData(ResultGashaData resultGashaData) {
		//カードデータ取得
		this.result = resultGashaData;
	}

	protected override void ViewActionWillApper(){
		//Cardを獲得数分作成
		foreach (var getItem in result.getOtherItems) {
			// Each load callback initializes its own view with the item of that iteration.
			PrefabBehaviour.Load<GetCostumeDataView>("Prefabs/Modal/Common/GetCostumeDataView", this.trParent,
			 (GetCostumeDataView dataView) => {
					dataView.InitView(getItem);
					dataView.ViewWillApper();
			}, Cache.CACHE_TYPE.PANEL);
		}
		base.ViewActionWillApper();

		this.txtTitle.SetLabel(AppTextData.GetText("Gasha", 1100));
		this.txtMessage.SetLabel(AppTextData.GetText("Gasha", 1101));
	}

	public override void SetCancelButton(BtnOption option) {
		if (option != null) {
			// The caller's action is kept and replaced with OnCancelButton; a null option goes to
			// the base unchanged.
			cancelAction = option.action;
			option.action = this.OnCancelButton;
		}
		base.SetCancelButton(option);
	}

	/// <summary>
	/// modalキャンセルボタン押下時
	/// </summary>
	public override void OnCancelButton() {
		this.HideModal(cancelAction);
	}
}
