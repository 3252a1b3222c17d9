/*
 * Shows a modal announcing that a character's closeness scenario has been unlocked. SetData fills
 * the labels, stores the page parameter and close callback, and hides the decide button when the
 * commu button is active. It must run before either button handler, since both read those stored
 * fields.
 */
using System;

/// <summary>
/// 親密度 獲得モーダル
/// サイドストーリー一部開放のためのクラス
/// </summary>
public class ClosenessSideStoryReciveModalController : ModalController
{
	// タイトル(親密度)表示文字列
	const string titleBase = "親密度[{0}]達成！";
	// メッセージ(キャラ名)表示文字列
	const string messageBase = "{0}の\n親密度シナリオが解放されました。\nツキノ寮のトップにある\n「コミュ」から見に行ってみよう。";

	/// <summary>モーダルを閉じた後に呼ぶコールバック</summary>
	private Action closed;
	/// <summary>遷移先判断のためのパラメータ</summary>
	private ClosenessRewardModalManager.ChangePageParam param;

	//------------------------
	// Publics
	//------------------------
	/// <summary>
	/// 報酬データの設定
	/// </summary>
	public void SetData(ClosenessRewardModel.Reward reward, ClosenessRewardModalManager.ChangePageParam param, bool isActiveCommuButton , Action closed = null)
	{
		txtTitle.SetLabel(string.Format(titleBase, reward.displayCloseness));
		txtMessage.SetLabel(string.Format(messageBase, reward.charaData.charaName));

		// 遷移データを退避
		this.param = param;
		// 閉じるボタンが押された時に呼ぶコールバックを設定
		this.closed = closed;

		// 決定ボタンの表示切り替え
		decideButton.gameObject.SetActive(!isActiveCommuButton);
	}

	/// <summary>
	/// 決定ボタンの処理
	/// </summary>
	public override void OnDecideButton()
	{
		// The callback runs inside the hide completion, so it fires before the side story page
		// opens.
		HideModal(() => {
			// OKボタンを押した時点で呼んでおく
			if (this.closed != null) {
				this.closed();
			}

			// サイドストーリートップへ画面遷移
			Syrobex.PageManager.Open("SIDE_STORY_TOP",
				true,
				param.charaId,
				param.isApartment);
			return;
		});
	}

	public override void OnCancelButton() {
		// クローズのコールバックでOKとキャンセルの処理を分けておく
		if( this.closed != null) {
			HideModal( () => {
				this.closed(); 
			});
		}else {
			// Calling the base version directly skips this class's override, so no side story
			// transition happens here.
			base.OnDecideButton();
		}
	}
}
