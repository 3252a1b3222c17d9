/*
 * Lets the player pick an AP boost level with toggles. SetData stores the decision callback,
 * preselects the toggle for the current level, restores the "don't show again" toggle from local
 * storage and sets the message with the event item name. Pressing decide hides the modal and
 * passes the 1-based level of the first toggle that is on, plus that flag, to the callback.
 */
using UnityEngine;

/// <summary>
/// ライブAPブーストモーダル
/// </summary>
public class LiveApBoostModalController : LiveBoostModalController
{
	//===========================================================================
	//定数
	//===========================================================================
	public const string PREFAB_PATH = "Prefabs/Modal/Live/LiveApBoostModal";

	//===========================================================================
	//参照
	//===========================================================================
	[SerializeField]
	private LiveApBoostToggle[] toggleArray = null; // 選択肢

	//===========================================================================
	//ビュー
	//===========================================================================
	/// <summary>
	/// View作成前の処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		decideButton.SetBtnInit(OnDecideButton);
		cancelButton.SetBtnInit(OnCancelButton);
	}

	/// <summary>
	/// 表示時のアクション
	/// </summary>
	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	//===========================================================================
	// セット関連
	//===========================================================================
	/// <summary>
	/// モーダルのデータ設定
	/// </summary>
	public void SetData(int selectPt, System.Action<int, bool> decide, string eventItemName)
	{
		this.decideAction = decide;

		// 指定のアイテムブーストを選択状態にしておく
		int idx = selectPt - 1;
		// selectPt is 1-based and the index is clamped into the toggle array. For example,
		// selectPt 0 selects the first toggle, and selectPt 7 with five toggles selects the last
		// one.
		if(idx < 0)
			idx = 0;
		else if(idx >= this.toggleArray.Length)
			idx = this.toggleArray.Length - 1;

		this.toggleArray[idx].GetToggle().isOn = true;

		// 再表示を行っていないかセットしておく
		this.redispToggle.isOn = Cache.kvsLocal.LiveApBoostNotRedisp;

		//--------------------
		//文言取得
		//--------------------
		this.txtMessage.SetLabel(AppTextData.GetText("Event", 1104, eventItemName));
	}

	//===========================================================================
	// コールバック
	//===========================================================================
	/// <summary>
	/// 決定ボタンが押されたときの処理
	/// </summary>
	public override void OnDecideButton()
	{
		this.HideModal(null);

		// Stays 0 when no toggle is on, so the callback then receives level 1.
		int selectId = 0;
		for(int i = 0, length = toggleArray.Length; i < length; i ++)
		{
			if(toggleArray[i].GetToggle().isOn)
			{
				selectId = i;
				break;
			}
		}

		// ブーストを行うデータのIDを返す
		if(null != this.decideAction && null != this.redispToggle)
		{
			// Adds 1 back, so the callback gets the same 1-based level that SetData accepts.
			this.decideAction(selectId + 1, this.redispToggle.isOn);
		}
	}
}
