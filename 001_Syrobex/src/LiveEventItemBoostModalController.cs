/*
 * Lets the player choose how many event items to spend on a boosted play. SetEventItemData stores
 * the base cost, labels the texts with the event item's name, shows the owned count and preselects
 * the toggle for the given rate. Pressing any boost button recomputes the displayed cost from the
 * first toggle that is on. Decide hides the modal and passes the 1-based rate and the "don't show
 * again" flag to the callback. The displayed cost is always normalRequired times the rate.
 */
using UnityEngine;

/// <summary>
/// イベントブーストモーダル
/// </summary>
public class LiveEventItemBoostModalController : LiveBoostModalController
{
	//===========================================================================
	//定数
	//===========================================================================
	public const string PREFAB_PATH = "Prefabs/Modal/Live/LiveEventItemBoostModal";

	//===========================================================================
	//参照
	//===========================================================================
	[SerializeField, DisplayName("所持数")]
	private UnityEngine.UI.Text haveText = null; // 所持数

	[SerializeField, DisplayName("消費数")]
	private UnityEngine.UI.Text useText = null; // 消費数

	[SerializeField, DisplayName("ダイアログメッセージ")]
	private UnityEngine.UI.Text txtComment = null; // コメント

	[SerializeField, DisplayName("消費アイテム名")]
	private UnityEngine.UI.Text txtConsItem = null; // 消費アイテム名

	[SerializeField, DisplayName("所持アイテム名")]
	private UnityEngine.UI.Text txtHaveItem = null; // 所持アイテム名

	[SerializeField]
	private UnityEngine.UI.Toggle[] toggleArray = null; // トグル

	[SerializeField]
	private GameImageView[] imgEventItems = null; // 複数使うためこのままでOK

	[SerializeField]
	private ButtonComponent[] btnBoosts = null; // ブーストボタンの値は全部一致させておくこと

	//===========================================================================
	//
	//===========================================================================
	// 等倍値
	private int normalRequired;

	// ユーザーの情報
	private UserEventData userEvent;

	//===========================================================================
	//ビュー
	//===========================================================================
	/// <summary>
	/// View作成前の処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		decideButton.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), 1, OnDecideButton));
		cancelButton.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), 2, OnCancelButton));

		// Every boost button shares one handler, which reads the toggle states instead of which
		// button was pressed.
		foreach (var v in this.btnBoosts) v.SetBtnInit(this.SelectBoostChange);
	}

	/// <summary>
	/// 表示時のアクション
	/// </summary>
	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	/// <summary>
	/// 指定ブーストを選択状態にする
	/// </summary>
	/// <param name="boostRate"></param>
	public void SetEventItemData(int boostRate, int normalRequired, UserEventData userEvent, System.Action<int, bool> decide)
	{
		this.decideAction = decide;
		this.normalRequired = normalRequired;
		this.userEvent = userEvent;

		// Looks up the event's master data to find its token item. When no item is found, the name
		// is empty and the texts are still formatted with it.
		MstEventData events = Cache.mst.GetEventData(userEvent.eventId);
		MstItemData item = Cache.mst.GetEventItemData(events);
		string name = item != null ? item.itemName : string.Empty;

		this.txtComment.SetLabel(AppTextData.GetText("Event", 1101, name));
		this.txtConsItem.SetLabel(AppTextData.GetText("Event", 1102, name));
		this.txtHaveItem.SetLabel(AppTextData.GetText("Event", 1103, name));
		this.txtTitle.SetLabel(AppTextData.GetText("Event", 1105, name));

		// 使用数
		this.useText.SetLabel(this.normalRequired * boostRate);
		// 所持数
		this.haveText.SetLabel(userEvent.tokenItemNum);

		// イベントのアイテムイメージ
		foreach (var v in this.imgEventItems)
			v.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, userEvent.eventId));

		//-----------------------
		// トグルのセット
		//-----------------------
		int idx = boostRate - 1;
		// boostRate is 1-based and clamped into the toggle array. For example, boostRate 3 selects
		// index 2 and boostRate 0 selects index 0.
		if(idx < 0)
			idx = 0;
		else if(idx >= this.toggleArray.Length)
			idx = this.toggleArray.Length - 1;

		// Toggles are only turned on here, so any other toggle state comes from the prefab or the
		// toggle group.
		this.toggleArray[idx].isOn = true;

		// 再表示を行っていないかセットしておく
		this.redispToggle.isOn = Cache.kvsLocal.LiveEventItemBoostNotRedisp;
	}

	/// <summary>
	/// ボタンを押したら表示の消費イベント変更
	/// </summary>
	private void SelectBoostChange()
	{
		int id = 0;
		for(int i = 0, ii = this.toggleArray.Length; i < ii; i++)
		{
			if(this.toggleArray[i].isOn)
			{
				id = i;
				break;
			}
		}

		// Example: normalRequired 20 with the third toggle on gives id 2 and a displayed cost of
		// 20 * 3 = 60. With no toggle on, the cost falls back to one times normalRequired.
		this.useText.SetLabel(this.normalRequired * (id + 1));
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

		// Same first-on scan as SelectBoostChange; the index stays 0 when nothing is on.
		int selectId = 0;
		for(int i = 0, length = toggleArray.Length; i < length; i ++)
		{
			if(toggleArray[i].isOn)
			{
				selectId = i;
				break;
			}
		}

		// ブーストを行うデータのIDを返す
		if(null != this.decideAction && null != this.redispToggle)
		{
			// Sends the 1-based rate, matching the boostRate format that SetEventItemData takes.
			this.decideAction(selectId + 1, this.redispToggle.isOn);
		}
	}
}
