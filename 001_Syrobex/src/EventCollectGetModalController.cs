/*
 * Shows the outcome of a sugoroku event live: the collected item's name and image, the points from
 * live clear and mission clear (each with an optional bonus), the overall total and the amount the
 * user now holds. SetData reads the event's master entry by eventId, writes every label and
 * switches the bonus markers on or off. SetCancelButton intercepts the caller's cancel action so
 * that OnCancelButton can hide the modal and hand that saved action to HideModal.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EventCollectGetModalController : ModalController {
	//--- Inspector変数 ---

	[SerializeField, DisplayName("収集アイテムイメージ")]
	private GameImageView imgEventCollect;

	[SerializeField, DisplayName("LIVEクリア入手数")]
	private Text txtLiveClearNum;

	[SerializeField, DisplayName("LIVEクリアボーナス")]
	private Text txtLiveClearBonus;

	[SerializeField, DisplayName("MISSIONクリア入手数")]
	private Text txtMissionClearNum;

	[SerializeField, DisplayName("MISSIONクリアボーナス")]
	private Text txtMissionClearBonus;

	[SerializeField, DisplayName("獲得累計名")]
	private Text txtTotalGetName;

	[SerializeField, DisplayName("獲得合計数")]
	private Text txtTotalGetNum;

	[SerializeField, DisplayName("獲得合計ボーナス")]
	private Text txtTotalGetBonus;

	[SerializeField, DisplayName("累計所持名")]
	private Text txtTotalHaveName;
	
	[SerializeField, DisplayName("累計所持数")]
	private Text txtTotalHaveNum;

	[SerializeField, DisplayName("LIVEクリア特効")]
	private GameObject gmoLiveClearSpecific;

	[SerializeField, DisplayName("MISSIONクリア特効")]
	private GameObject gmoMissionClearSpecific;

	[SerializeField, DisplayName("獲得合計特効")]
	private GameObject gmoTotalGetSpecific;

	//--- Private変数 ---

	private Action cancelAction;

	#region 初期化

	/// <summary>
	/// Saves the option's own action and swaps in OnCancelButton before the base registers the
	/// option, so a cancel press goes through HideModal(cancelAction); with a null option nothing
	/// is swapped and cancelAction keeps its old value.
	/// </summary>
	public override void SetCancelButton(BtnOption option) {
		if (option != null) {
			cancelAction = option.action;
			option.action = OnCancelButton;
		}
		base.SetCancelButton(option);
	}


	/// <summary> 初期化 </summary>
	public void SetData(int eventId ,SugorokuLiveResultApiData result) {

		// マスター情報取得
		MstEventSugorokuData mstData = Cache.mst.GetSugorokuData(eventId);
		// mstData is used without a null check, so eventId must have a sugoroku master entry.
		MstItemData mstItemData = mstData.item;
		string titleText = mstItemData.itemName;

		//--- タイトル ---
		// 獲得しました！
		this.title = titleText + "を獲得しました！";

		// アイテム
		this.imgEventCollect.LoadImageName(mstItemData.imageName);

		//--- LIVEクリア ---
		
		// LIVEクリアボーナス
		if (0 < result.clearBonus) {
			// Bonus text is written only when the bonus is positive; otherwise the text label is
			// left untouched and only its marker object is hidden.
			string clearBonusText = AppUtility.GetEventSpecificValue(AppDefine.EVENT_SPECIFIC_TYPE.CLEAR_BOOST, result.clearBonus);
			this.txtLiveClearBonus.SetLabel(string.Format("({0})", clearBonusText));

			this.gmoLiveClearSpecific.SafeActive(true);
		} else {
			// The count below adds the bonus to the base points, e.g. clearPt 100 and clearBonus
			// 20 show 120.
			this.gmoLiveClearSpecific.SafeActive(false);
		}

		// LIVEクリア入手数		
		this.txtLiveClearNum.SetLabel(result.clearPt + result.clearBonus);

		//--- MISSIONクリア ---

		// MISSIONクリアボーナス
		if (0 < result.missionBonus) {
			string missionClearBonusText = AppUtility.GetEventSpecificValue(AppDefine.EVENT_SPECIFIC_TYPE.CLEAR_BOOST, result.missionBonus);
			this.txtMissionClearBonus.SetLabel(string.Format("({0})", missionClearBonusText));

			this.gmoMissionClearSpecific.SafeActive(true);
		} else {
			this.gmoMissionClearSpecific.SafeActive(false);
		}

		// MISSIONクリア入手数
		this.txtMissionClearNum.SetLabel(result.missionPt + result.missionBonus);
	
		//--- 獲得合計 ---
		// 獲得合計ボーナス
		if (0 < result.resultBonus) {
			// Unlike the live and mission bonuses, the total bonus is shown as a raw number with a
			// "+" prefix rather than through GetEventSpecificValue.
			this.txtTotalGetBonus.SetLabel(string.Format("(+{0})", result.resultBonus));
			this.gmoTotalGetSpecific.SafeActive(true);
		} else {
			this.gmoTotalGetSpecific.SafeActive(false);
		}

		// 累計合計XXXX
		this.txtTotalGetName.SetLabel("累計合計" + titleText);

		// 累計値
		this.txtTotalGetNum.SetLabel(result.totalPt);

		// 累計所持XXXX
		this.txtTotalHaveName.SetLabel("累計所持" + titleText);

		// 累計所持数
		UserSugorokuData sugorokuData = Cache.user.GetSugorokuData(eventId);
		// Uses the user cache's point when it has an entry for this event, and falls back to the
		// result's totalPt otherwise.
		this.txtTotalHaveNum.SetLabel((sugorokuData != null) ? sugorokuData.point : result.totalPt);
	}
	#endregion

	//--- Override function ---

	/// <summary> [ボタンの実装用メソッド] キャンセルボタンを押した時の処理 </summary>
	public override void OnCancelButton() {
		// Reached through the swapped button action; the caller's original cancel action is passed
		// on to HideModal.
		HideModal(cancelAction);
	}


}
