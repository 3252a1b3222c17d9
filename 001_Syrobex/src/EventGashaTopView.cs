/*
 * Shows a box-style gasha screen with these parts: the current box number, the remaining stock,
 * single-roll and multi-roll buttons priced from the first roll entry, a lineup reset button and a
 * scrolling lineup list. SetData must run before the view appears. It stores the ticket item, the
 * user box data, the roll list and both callbacks, takes the last box number from the master box
 * list, and then calls ViewUpdate. ViewUpdate also runs just before display. It reads the user's
 * ticket count, works out the multi-roll count and which buttons are enabled, loads the reset set,
 * and rebuilds the list. Button presses only pass a payment id and count, or a confirmed reset, on
 * to the callbacks from SetData.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ガシャ画面.
/// </summary>
public class EventGashaTopView : PrefabBehaviour
{
	/// <summary>単発ボタン</summary>
	[SerializeField, DisplayName("単発ボタン")]
	private ButtonComponent oneButton = null;

	/// <summary>単発ボタン文言</summary>
	[SerializeField, DisplayName("単発ボタン文言")]
	private Text oneButtonText = null;

	/// <summary>単発ボタンアイコン</summary>
	[SerializeField, DisplayName("単発ボタンアイコン")]
	private GameImageView oneButtonIcon = null;

	/// <summary>複数ボタン</summary>
	[SerializeField, DisplayName("複数ボタン")]
	private ButtonComponent multipulButton = null;

	/// <summary>複数ボタン文言</summary>
	[SerializeField, DisplayName("複数ボタン文言")]
	private Text multipulButtonText = null;

	/// <summary>複数ボタンアイコン</summary>
	[SerializeField, DisplayName("複数ボタンアイコン")]
	private GameImageView multipulButtonIcon = null;

	/// <summary>ラインナップ回数</summary>
	[SerializeField, DisplayName("ラインナップ回数")]
	private Text lineupCountText = null;

	/// <summary>リセットボタン</summary>
	[SerializeField, DisplayName("リセットボタン")]
	private ButtonComponent resetButton = null;

	/// <summary>残り商品数</summary>
	[SerializeField, DisplayName("残り商品数")]
	private Text totalStockText = null;

	/// <summary>リスト</summary>
	[SerializeField, DisplayName("リスト")]
	private DataViewListScrollComponent scroll = null;


	/// <summary>ListView-Prefabのリソースパス</summary>
	const string LISTVIEW_PREFAB_PATH = "Prefabs/Event/Parts/EventGashaListDataView";

	/// <summary>ガシャ券マスタデータ</summary>
	MstItemData mstGashaItemData = null;

	/// <summary>最終ボックスマスタデータ</summary>
	MstGashaBoxData mstGashaBoxData = null;

	/// <summary>ユーザガシャボックスデータ</summary>
	UserGashaBoxData userData = null;

	/// <summary>ガシャ購入リスト</summary>
	List<GashaRollData> rollList = null;

	/// <summary>ガシャ実行アクション[支払定義ID,回数]</summary>
	Action<int, int> doAction;

	/// <summary>リセットアクション</summary>
	Action resetAction;

	/// <summary>リセットハッシュ</summary>
	HashSet<int> hash;


	/// <summary>ガシャデータ</summary>
	GashaRollData rollData = null;

	/// <summary>複数ロール回数</summary>
	int multipulRollCount = 0;

	/// <summary>最大ボックス番号</summary>
	int maxBoxNo = 0;

	/// <summary>初期化</summary>
	public override void Initialize()
	{
		isAutoInActive = true;
		isDestory = false;
	}


	/// <summary>
	/// 起動時にコンポーネント設定を行う.
	/// </summary>
	void Awake()
	{
		// The buttons are wired once here, and their handlers read rollData and multipulRollCount
		// as the latest ViewUpdate left them.
		Initialize();

		oneButton.SetBtnInit(OnOneButton);
		multipulButton.SetBtnInit(OnMultipulButton);
		resetButton.SetBtnInit(OnResetButton);
	}

	/// <summary>
	/// プレハブが生成された時の処理.
	/// </summary>
	protected override void ViewActionPrep()
	{
		ViewPreped();
	}


	/// <summary>
	/// Prefabから復元された際のインスタンス生成時.
	/// </summary>
	protected override void ViewActionInstantiate()
	{
		ViewInstantiated();
	}


	/// <summary>
	/// 画面表示の直前の処理.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		ViewUpdate();

		ViewDidApper();
	}

	/// <summary>
	/// 表示更新.
	/// </summary>
	public override void ViewUpdate()
	{
		// maxBoxNo is the number of master boxes, so text 2002 marks the last box. Every other box
		// shows text 2001 with its own box number.
		if (maxBoxNo == userData.boxNo)
		{
			lineupCountText.SetLabel(AppTextData.GetText("Event", 2002, maxBoxNo));
		}
		else
		{
			lineupCountText.SetLabel(AppTextData.GetText("Event", 2001, userData.boxNo));
		}
		// Shows remaining out of total, e.g. "37/50".
		totalStockText.SetLabel(string.Format("{0}/{1}", userData.remainCount, userData.totalCount));

		// 所持アイテム数
		UserItemDataBase item = Cache.user.GetEventItem(mstGashaItemData.itemId);
		// A missing item record counts as zero tickets, so any positive roll cost disables both
		// roll buttons.
		int itemCount = item != null ? item.itemCount : 0;


		MstGashaPaymentData pData = null;
		int rollListCount = rollList.Count;
		if (0 < rollListCount)
		{
			// Only the first roll entry is used, and its paymentId is what both roll handlers
			// send.
			rollData = rollList[0];
			oneButton.SetLabel(AppTextData.GetText("Event", 2003, rollData.rollCount));
			pData = Cache.mst.GetGashaPayment(rollData.paymentId);
			if (pData == null)
			{
				// If the payment master is not found, both costs show 0, no icons load and
				// multipulRollCount keeps its previous value. needCount then becomes 0.
				oneButtonText.SetLabel(0);
				multipulButtonText.SetLabel(0);
			}
			else
			{
				oneButtonText.SetLabel(pData.num);
				oneButtonIcon.LoadImageName(pData.itemData.imageName);

				// The multi count is the number of rolls the tickets can pay for, capped at 10 and
				// at the remaining stock, and never below 1. For example, 35 tickets at cost 3
				// with 50 left gives min(11, 10) = 10. 35 at cost 5 with 4 left gives 4. 2 at cost
				// 3 gives 0, which is raised to 1.
				multipulRollCount = Mathf.Max(1, Mathf.Min(itemCount / pData.num, Mathf.Min(10, userData.remainCount)));
				multipulButton.SetLabel(AppTextData.GetText("Event", 2003, multipulRollCount));
				multipulButtonText.SetLabel(pData.num * multipulRollCount);
				multipulButtonIcon.LoadImageName(pData.itemData.imageName);
			}
		}

		// ガシャ実行可能
		int needCount = pData != null ? pData.num : 0;
		// Both buttons share one check: a roll entry exists, stock remains, and the tickets cover
		// one roll. Turning off the raycast target also stops taps from reaching a disabled
		// button.
		bool isGasyaEnable = (0 < rollListCount) && (0 < userData.remainCount) && !((itemCount < needCount));
		oneButton.State		= isGasyaEnable;
		oneButton.SetRaycastTarget(isGasyaEnable);
		multipulButton.State	= isGasyaEnable;
		multipulButton.SetRaycastTarget(isGasyaEnable);

		// ラインナップリセット可能
		if (userData.isEnableReset)
		{
			resetButton.State	= true;
		}
		else
		{
			resetButton.State = false;
		}

		mstGashaBoxData = userData.gashaBoxData;
		// The reset set lists the lineup numbers tied to this box's resetId, and each list row is
		// flagged by membership in it.
		hash = Cache.mst.GetGashaBoxResetHash(mstGashaBoxData.resetId);

		CreateList();
	}

	/// <summary>
	/// ユーザデータ設定.
	/// </summary>
	/// <param name="_gashaItemData">ガシャ券マスタデータ</param>
	/// <param name="_userdata">ユーザデータ</param>
	/// <param name="_rollList">ガシャ購入リスト</param>
	/// <param name="_doAction">ガシャ実行アクション</param>
	/// <param name="_resetAction">リセットアクション</param>
	public void SetData(MstItemData _gashaItemData, UserGashaBoxData _userdata, List<GashaRollData> _rollList, Action<int, int> _doAction, Action _resetAction)
	{
		mstGashaItemData	= _gashaItemData;
		userData			= _userdata;
		rollList			= _rollList;
		doAction			= _doAction;
		resetAction			= _resetAction;

		// 現在のガシャの最終ボックスマスタデータを取得
		List<MstGashaBoxData> mstList = Cache.mst.GetGashaBoxList(_userdata.gashaId);
		// When no master list is found, int.MaxValue keeps the last-box text from being chosen.
		maxBoxNo = mstList != null ? mstList.Count : int.MaxValue;

		ViewUpdate();
	}

	/// <summary>
	/// リストデータ.
	/// </summary>
	/// <param name="data">マスタデータ</param>
	public void ResetData(MstEventData data)
	{
		// The argument is not read; the list is rebuilt from the current userData.
		CreateList();
	}

	/// <summary>
	/// リストビュー生成.
	/// </summary>
	void CreateList()
	{
		scroll.SetVertialcalScrollPosition(1.0f);
		// Rows come from the dictionary's values in enumeration order, and no sort is applied.
		List<UserGashaBoxLineUpData> listData = new List<UserGashaBoxLineUpData>(userData.dicContentsInfo.Values);
		scroll.InitData<UserGashaBoxLineUpData>(listData, LISTVIEW_PREFAB_PATH, InitItemDataView);
	}

	/// <summary>
	/// リストデータ生成.
	/// </summary>
	/// <param name="prefabComponent">プレハブインスタンス</param>
	/// <param name="data">リストデータ</param>
	void InitItemDataView(PrefabBehaviour prefabComponent, object data)
	{
		var castData = data as UserGashaBoxLineUpData;
		var castPrefabComponent = prefabComponent as EventGashaListDataView;
		// The second argument marks rows whose lineupNo is in the reset set. OnListButton does
		// nothing on tap.
		castPrefabComponent.SetData(castData, hash.Contains(castData.lineupNo), true, OnListButton);
		castPrefabComponent.ViewWillApper();
	}

	/// <summary>
	/// 1回ガシャを回すボタン.
	/// </summary>
	void OnOneButton()
	{
		// A single roll always requests a count of 1.
		if(doAction != null)	doAction(rollData.paymentId, 1);
	}

	/// <summary>
	/// 複数回ガシャを回すボタン.
	/// </summary>
	void OnMultipulButton()
	{
		// Sends the count that the last ViewUpdate computed, e.g. 10 or fewer when tickets or
		// stock are short.
		if(doAction != null)	doAction(rollData.paymentId, multipulRollCount);
	}

	/// <summary>
	/// ガシャ回数をリセット.
	/// </summary>
	void OnResetButton()
	{
		List<MstGashaBoxData> mstList = Cache.mst.GetGashaBoxList(userData.gashaId);

		// The message includes the number of master boxes. Option 1 runs resetAction, and "閉じる"
		// closes with no action.
		ModalMonoManager.OpenMessageModal(
			AppTextData.GetText("Event", 2101),
			AppTextData.GetText("Event", 2102, mstList.Count),
			BTN_TYPE.BOTH,
			new BtnOption(AppTextData.GetText("Event", 2103), 1, resetAction),
			new BtnOption("閉じる", 2, () => {}));
	}

	/// <summary>
	/// リストをタップしたとき.
	/// </summary>
	/// <param name="view">タップしたアイテムビュー</param>
	void OnListButton(EventGashaListDataView view)
	{
	}

	/// <summary>
	/// ソートコンペアファンクション.
	/// </summary>
	/// <param name="x">X</param>
	/// <param name="y">Y</param>
	int CompareUserExchangeData(UserExchangeData x, UserExchangeData y)
	{
		// Items with remnant above 0 sort before sold-out ones, then by ascending orderNo. For
		// example, x with remnant 0 and y with remnant 3 returns 1, so x goes after y.
		if((0 >= x.remnant) && (0 < y.remnant))	return 1;
		if((0 < x.remnant) && (0 >= y.remnant))	return -1;
		return (x.mstData.orderNo - y.mstData.orderNo);
	}
}
