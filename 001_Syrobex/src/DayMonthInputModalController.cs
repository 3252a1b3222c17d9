using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 誕生日入力モーダル
/// </summary>
public class DayMonthInputModalController : ModalController {

	/// <summary>
	/// 日付スクロール表示
	/// </summary>
	[SerializeField, DisplayName("date view scroll content")]
	private RectTransform DateViewContent;

	/// <summary>
	/// 月スクロールビュー
	/// </summary>
	private DrumRollView monthScrollView;

	/// <summary>
	/// 日スクロールビュー
	/// </summary>
	private DrumRollView dayScrollView;

	/// <summary>
	/// 日スクロールビューの生成に使った月
	/// </summary>
	private int dayViewMonth;

	/// <summary>
	/// 入力後のアクション
	/// </summary>
	private Action<string, string> enterAction;

	/// <summary>
	/// キャンセルアクション
	/// </summary>
	private Action cancelAction;

	/// <summary>
	/// ユーザーの誕生月
	/// </summary>
	private int userMonth {
		// Reads and writes go straight to the user key-value store, so every set persists
		// immediately rather than waiting for the decide button.
		get { return AppKvsManager.user.GetUserBirthMonth(); }
		set { AppKvsManager.user.SetUserBirthMonth(value); }
	}

	/// <summary>
	/// ユーザーの誕生日
	/// </summary>
	private int userDay {
		get { return AppKvsManager.user.GetUserBirthDay(); }
		set { AppKvsManager.user.SetUserBirthDay(value); }
	}

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="_enterAction"></param>
	/// <param name="_cancelAction"></param>
	public void SetData(Action<string, string> _enterAction, Action _cancelAction) {
		this.enterAction = _enterAction;
		this.cancelAction = _cancelAction;
	}

	/// <summary>
	/// 表示直前の処理
	/// </summary>
	protected override void ViewActionWillApper() {
		//月
		PrefabBehaviour.Load<DrumRollView>("Prefabs/Common/Parts/DrumRollView", DateViewContent, delegate (DrumRollView view) {
			this.monthScrollView = view;

			if(null != this.monthScrollView) {
				// The month drum starts centred on the stored month and reports each centre change
				// to OnMonthCenterChanged, which rebuilds the day drum.
				this.monthScrollView.InitViewFrom1ToN(12, this.userMonth.ToString(), this.OnMonthCenterChanged);
				this.monthScrollView.ViewWillApper();
			}

		}, Cache.CACHE_TYPE.PANEL);

		//日(月ビュー読み込みと同時に作成すると表示がずれるので分けてます)
		this.CreateDaysScrollView(this.userMonth, this.userDay);

		base.ViewActionWillApper();
	}

	/// <summary>
	/// 日リストビュー生成
	/// </summary>
	private void CreateDaysScrollView(int month, int day) {
		this.dayViewMonth = month;
		// The day view is loaded once and then reinitialised in place, so a month change never
		// stacks a second drum under DateViewContent.
		if (null != this.dayScrollView) {
			InitScrollView(this.dayScrollView, month, day);
		} else {
			PrefabBehaviour.Load<DrumRollView>("Prefabs/Common/Parts/DrumRollView", DateViewContent, delegate (DrumRollView view) {
				this.dayScrollView = view;
				InitScrollView(this.dayScrollView, month, day);
			}, Cache.CACHE_TYPE.PANEL);
		}
	}

	private void InitScrollView(DrumRollView view, int month, int day) {
		if (null != view) {
			// The day count follows the month, so month 2 gives a shorter list than month 1 and
			// the stored day must fit inside it.
			view.InitViewFrom1ToN(AppUtilityCalculate.GetDaysByMonth(month), day.ToString(), null);
			view.ViewWillApper();
		}
	}

	/// <summary>
	/// 月スクロールビューの真ん中が更新されたら
	/// </summary>
	private void OnMonthCenterChanged(string num) {
		int month = 0;
		int.TryParse(num, out month);

		//前回と値が違ったら
		int day = 0;
		// This assumes the day view has already finished loading; the month callback can only fire
		// after the month view exists.
		int.TryParse(this.dayScrollView.selectedStr, out day);
		// Nothing is rebuilt when both drums still match the stored values and the day drum was built for that month.
		if (month == this.userMonth && day == this.userDay && month == this.dayViewMonth) {
			return;
		}

		//その月に設定されている日数より、大きかったら最大値に設定する。
		if (!AppUtilityCalculate.CheckDateCorrect(month, day)) {
			// A day past the month's end is clamped to the last day, for example day 31 moving to
			// a 30-day month becomes 30.
			day = AppUtilityCalculate.GetDaysByMonth(month);
		}

		this.CreateDaysScrollView(month, day);
	}


	/// <summary>
	/// 決定ボタン
	/// </summary>
	public override void OnDecideButton() {
		if (null != this.enterAction) {
			// Both values are passed as the drums' selected strings, not as parsed integers.
			this.enterAction(this.monthScrollView.selectedStr, this.dayScrollView.selectedStr);
		}
		ModalClose();
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public override void OnCancelButton() {
		if (null != this.cancelAction) {
			this.cancelAction();
		}
		ModalClose();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	private void ModalClose() {
		this.HideModal();
	}

}
