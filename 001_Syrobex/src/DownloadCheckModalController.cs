/*
 * Shows a download confirmation modal whose buttons, wifi hint and message wrapping come from the
 * AppData given to DisplaySetting and the options given to SetDecideButton and SetCancelButton.
 * Awake restores the saved mini-size toggle state and wires later changes back to user storage.
 * DisplaySetting reads the button type, and ViewActionWillApper then enables or disables the two
 * buttons from it and rewraps the message to the main group's width. Each Set*Button call keeps
 * the caller's action and routes the press through this class, so the modal is hidden with that
 * action.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// ダウンロード確認モーダル
/// </summary>
public class DownloadCheckModalController : ModalController {

	/// <summary>
	/// MainGroupのRectTransform
	/// </summary>
	[SerializeField]
	RectTransform mainGroup;

	/// <summary>
	/// wifiに変更を勧めるテキスト
	/// </summary>
	[SerializeField]
	GameObject gmoWifiRecommend;

	/// <summary>
	/// ミニサイズを除外するトグル
	/// </summary>
	[SerializeField]
	Toggle toggleNotContainMiniSize;

	/// <summary>
	/// トグルの表示切替を加味したサイズの変更をするためのオブジェクト
	/// 一応分けておいて、視認性を少し上げておこう
	/// </summary>
	[SerializeField]
	RectTransform trnSizeChangeObj;

	/// <summary>
	/// These heights are used for trnSizeChangeObj's vertical size, picked by whether the toggle is
	/// active, and can be changed in the inspector.
	/// </summary>
	[SerializeField]
	int inToggleHeight = 280;

	[SerializeField]
	int noToggleHeight = 230;

	/// <summary>
	/// 決定ボタン
	/// </summary>
	Action _decideAct;

	/// <summary>
	/// キャンセルボタン
	/// </summary>
	Action _cancelAct;

	/// <summary>
	/// ボタンタイプ:初期設定でBOTH
	/// </summary>
	BTN_TYPE buttonType = BTN_TYPE.BOTH;

    protected override void Awake() {
        base.Awake();
		
		// トグルは初期値を設定して非表示にする
        if (toggleNotContainMiniSize != null) {
			// The stored value is set before the listener is added, so setting it does not write
			// back through OnChangedDLToggle.
			toggleNotContainMiniSize.isOn = AppKvsManager.user.isNotCheckMiniSizeDL;
			toggleNotContainMiniSize.onValueChanged.AddListener(this.OnChangedDLToggle);
			
			toggleNotContainMiniSize.gameObject.SetActive(false);
			if (trnSizeChangeObj != null) {
				// 横幅はそのまま、縦幅だけ変更する
				Vector2 setSize = trnSizeChangeObj.sizeDelta;
				// The toggle was deactivated just above, so activeSelf is false here and
				// noToggleHeight, 230 by default, is applied.
				setSize.y = toggleNotContainMiniSize.gameObject.activeSelf ? this.inToggleHeight : this.noToggleHeight;
				trnSizeChangeObj.sizeDelta = setSize;
			}
        }
    }

    private void OnChangedDLToggle(bool isOn){
		AppKvsManager.user.isNotCheckMiniSizeDL = isOn;
    }

    /// <summary>
    /// 表示設定
    /// </summary>
    /// <param name="data"></param>
    public override void DisplaySetting(AppData data) {

		base.DisplaySetting(data);

		//ボタンタイプをアッパーキャスト
		if (data.ContainsKey("button_type")) {
			// The value is unboxed as int before the enum cast, so it must be stored as an int;
			// without the key the BOTH default stays.
			this.buttonType = (BTN_TYPE)(int)data["button_type"];
		}

		//wifi表示
		this.gmoWifiRecommend.SafeActive(data.ContainsKey("disp_wifi"));

	}

	/// <summary>表示直前の処理</summary>
	protected override void ViewActionWillApper() {

		base.ViewActionWillApper();

		//ボタンタイプ設定
		switch (this.buttonType) {
		//OKボタンのみ
		case BTN_TYPE.DONE:
			// DONE shows only decide, CLOSE only cancel, and BOTH both; a value outside these
			// three leaves the buttons as they were.
			if (this.decideButton != null) {
				this.decideButton.Enable();
			}
			if (this.cancelButton != null) {
				this.cancelButton.Disable();
			}
			break;
		//OKとキャンセルボタン
		case BTN_TYPE.BOTH:
			if (this.decideButton != null) {
				this.decideButton.Enable();
			}
			if (this.cancelButton != null) {
				this.cancelButton.Enable();
			}
			break;
		//キャンセルボタンのみ
		case BTN_TYPE.CLOSE:
			if (this.decideButton != null) {
				this.decideButton.Disable();
			}
			if (this.cancelButton != null) {
				this.cancelButton.Enable();
			}
			break;
		}

		//panelのサイズ変更
		if (null != this.mainGroup) {
			// 合計の縦幅を取得する
			int additionHeight = 0;
			if (this.toggleNotContainMiniSize != null) {
				RectTransform transRect = this.toggleNotContainMiniSize.transform as RectTransform;
				additionHeight = (int)transRect.sizeDelta.y;
			}

			Vector2 sizeDelta = this.mainGroup.sizeDelta;

			// テキストの文頭禁則処理を呼び出して、擬似的に「、」などを前の行に戻す
			// イベント画面ログインボーナスからコピー。。
			if (!string.IsNullOrEmpty(this.txtMessage.text))
			{
				string labelText = this.txtMessage.text;
				// The wrap width is the group width, and it is used for Japanese line-start kinsoku
				// handling.
				float resolutionWidth = sizeDelta.x;
				// The formatter gets the text component, its current text and the group width, and
				// its result replaces the label.
				labelText = Syrobex.HyphenationJpnUtility.GetFormatedText(this.txtMessage, labelText, resolutionWidth);
				this.txtMessage.SetLabel(labelText);
			}

		}

	}
	/// <summary>
	/// 決定ボタン初期化
	/// </summary>
	/// <param name="option"></param>
	public override void SetDecideButton(BtnOption option) {
		// The caller's action is kept, and the option's action is replaced by OnDecideButton
		// before it reaches the button, so a press always goes through HideModal; the option
		// object passed in is changed in place.
		this._decideAct = option.action;
		option.action = this.OnDecideButton;
		this.decideButton.SetBtnInit(option);
	}

	/// <summary>
	/// 決定ボタン処理
	/// </summary>
	public override void OnDecideButton() {
		this.HideModal(this._decideAct);
	}

	/// <summary>
	/// キャンセルボタン初期化
	/// </summary>
	/// <param name="option"></param>
	public override void SetCancelButton(BtnOption option) {
		// Same swap as SetDecideButton, for the cancel side, with the kept action handed to
		// HideModal by OnCancelButton.
		this._cancelAct = option.action;
		option.action = this.OnCancelButton;
		this.cancelButton.SetBtnInit(option);
	}

	/// <summary>
	/// キャンセルボタン処理
	/// </summary>
	public override void OnCancelButton() {
		this.HideModal(this._cancelAct);
	}

}
