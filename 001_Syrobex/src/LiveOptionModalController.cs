/*
 * Wraps a LiveOptionView in a modal. Awake initializes the view and marks it as being inside a
 * modal, and each opening refreshes its option values. Decide saves the options, while cancel
 * resets the timing value without saving. Both paths end in Close, which asks the view to stop
 * music and hands that result to closeAction once hiding completes.
 */
using UnityEngine;

/// <summary>
/// ライブオプション
/// </summary>
public class LiveOptionModalController : ModalController
{
	//===========================================================================
	//参照
	//==========================================================
	[SerializeField, DisplayName("live option view")]
	private LiveOptionView liveOptionView;

	//===========================================================================
	//変数
	//===========================================================================
	public System.Action<bool> closeAction;

	//===========================================================================
	//
	//===========================================================================
	/// <summary>
	/// ビューが作成された時に一度だけ呼ばれます
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if(liveOptionView != null)
		{
			this.liveOptionView.InitLiveOptionView();
			// Set right after initialization so the view knows it is hosted inside this modal.
			this.liveOptionView.isInModal = true;
		}
	}

	/// <summary>
	/// 開かれる
	/// </summary>
	protected override void ViewActionWillApper()
	{
		if(liveOptionView != null)
		{
			this.liveOptionView.SetLiveOption(true);
		}

		base.ViewActionWillApper();
	}

	/// <summary>
	/// 補正で使用している情報を設定する
	/// </summary>
	/// <param name="currentPanelName">Current panel name.</param>
	/// <param name="backPanelName">Back panel name.</param>
	public void SetCalivrationInfo(string currentPanelName, string backPanelName)
	{
		if(liveOptionView != null)
		{
			// Passes the current and return panel names through to the view; does nothing when no
			// view is assigned.
			this.liveOptionView.SetCalivrationInfo(currentPanelName, backPanelName);
		}
	}

	//===========================================================================
	// コールバック
	//===========================================================================
	/// <summary>
	/// 決定ボタンが押された時のイベント
	/// </summary>
	public override void OnDecideButton()
	{
		// オプションを登録する
		this.liveOptionView.RegistOptions();

		// 閉じる
		this.Close();
	}

	/// <summary>
	/// キャンセルボタンが押された時のイベント
	/// </summary>
	public override void OnCancelButton()
	{
		// 変更した値をリセット（登録はしない）
		this.liveOptionView.ResetTimingValue();

		// 閉じる
		this.Close();
	}

	/// <summary>
	/// モーダルを閉じる
	/// </summary>
	private void Close()
	{
		//----------------
		//音を止める
		//----------------
		bool stop = false;

		// 補正から移動したかどうか
		if(liveOptionView != null)
		{
			// The bool returned by StopMusic is captured before hiding and passed to closeAction.
			// It stays false when no view is assigned.
			stop = liveOptionView.StopMusic();
		}

		// closeAction runs in the hide completion callback, and only if one was set.
		this.HideModal(()=>{
			if(null != closeAction)
				closeAction(stop);
		});
	}
}
