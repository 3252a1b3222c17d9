/*
 * Shows a gacha box's lineup page by page, where each page is one box in itemList and box numbers
 * start at 1. SetData stores the list, the starting box, optional user box data and the decide
 * callback. When the modal opens, ViewActionPrep calls ChangePage, which clamps the box number,
 * updates the counter text and pager, loads that box's guaranteed-hit set and rebuilds the scroll
 * list. If the shown box is the user's current box, the user's lineup data is listed instead of
 * the master lineup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class EventGashaLineUpListModalController : ModalController {
	public const string PREFAB_PATH = "Prefabs/Modal/Event/EventGashaLineUpListModal";
	
	//--- Inspector変数 ---
	[SerializeField]
	private DataViewListScrollComponent dataViewList;
	
	[SerializeField]
	private Pager pager;

	[SerializeField, DisplayName("左ボタン")]
	private ButtonComponent leftButton;

	[SerializeField, DisplayName("右ボタン")]
	private ButtonComponent rightButton;

	[SerializeField, DisplayName("空リスト時表示")]
	private GameObject gmoEmpty;

	[SerializeField, DisplayName("空リスト文言")]
	private Text emptyText;

	[SerializeField, DisplayName("ラインナップ回数")]
	private Text lineupCountText;

	//--- Private変数 ---

	private MstGashaBoxData mstData;
	private List<MstGashaBoxData> itemList;

	private int boxNo;						// ガシャBOXナンバー
	private Action itemAction;				// 決定ボタンを押した時のコールバック

	/// <summary>
	/// Lineup numbers that are guaranteed for the shown box; filled by ChangePage, so
	/// InitItemDataView relies on ChangePage having run first.
	/// </summary>
	private HashSet<int> hash;				// 必ずでるやつ判別

	private UserGashaBoxData userGashaBoxData;				// ユーザーガシャ情報

	#region Unity functions

	protected override void Awake() {
		base.Awake();

		// 初期状態ではじめる
		leftButton.SafeActive(false);
		rightButton.SafeActive(false);
	}
	#endregion

	#region 初期化
	/// <summary> 初期化 </summary>
	public void SetData(int boxNo ,List<MstGashaBoxData> list , UserGashaBoxData userGashaBoxData ,string empty="", Action callback = null) {
		// list must be non-null; pager.Init takes its count and ChangePage indexes into it.
		this.itemList = list;
		this.boxNo = boxNo;
		this.itemAction = callback;
		this.userGashaBoxData = userGashaBoxData;

		if (null != pager) {
			pager.Init(itemList.Count);
		}
		
		// A null or empty string keeps the empty-list text already set on the prefab.
		if(!string.IsNullOrEmpty(empty)) {
			this.emptyText.SetLabel(empty);
		}
	}
	#endregion

	/// <summary> モーダルが開き始めて、見えるようになった時に発生するイベント </summary>
	protected override void ViewActionPrep() {
		// Opens on the box given to SetData; ChangePage clamps it, so an out-of-range start lands
		// on the first or last box.
		ChangePage(boxNo);
		base.ViewActionPrep();
	}

	#region リスト作成

	private void CreateItemList( List<MstGashaBoxLineUpData> list ) {
		
		
		// The scroll position is reset before every rebuild so a new page does not inherit the
		// previous page's offset.
		dataViewList.SetVertialcalScrollPosition(1f);
		
		// With an empty list InitData is skipped and only the empty notice is shown.
		if (0 < list.Count) {
			dataViewList.InitData<MstGashaBoxLineUpData>(
				list
				, "Prefabs/Event/Parts/EventGashaListDataView"
				, this.InitItemDataView);
		}

		this.gmoEmpty.SafeActive(0 >= list.Count);
	}

	/// <summary>
	/// Same as the master overload, but for the user's own lineup entries.
	/// </summary>
	private void CreateItemList( List<UserGashaBoxLineUpData> list ) {


		dataViewList.SetVertialcalScrollPosition(1f);
		
		if (0 < list.Count) {
			dataViewList.InitData<UserGashaBoxLineUpData>(
				list
				, "Prefabs/Event/Parts/EventGashaListDataView"
				, this.InitItemDataView);
		}
		
		this.gmoEmpty.SafeActive(0 >= list.Count);
	}

	/// <summary>
	/// Both list types share this callback, so it branches on the runtime type; anything that is
	/// not user data is treated as master data.
	/// </summary>
	private void InitItemDataView(PrefabBehaviour prefabComponent ,object data) {
		
		// 親オブジェクト取得
		EventGashaListDataView itemDataView = prefabComponent as EventGashaListDataView;

		if (data is UserGashaBoxLineUpData) {
			UserGashaBoxLineUpData listData = data as UserGashaBoxLineUpData;

			itemDataView.SetData(listData
			                     , hash.Contains(listData.lineupNo)
			                     , false);
		}
		else {
			MstGashaBoxLineUpData listData = data as MstGashaBoxLineUpData;

			itemDataView.SetData(listData
			                     , hash.Contains(listData.lineupNo)
			                     , false);
		}
		 
		itemDataView.ViewWillApper();
	}
	#endregion

	#region オーバーライドメソッド
	/// <summary> [ボタンの実装用メソッド] 決定ボタンを押した時の処理 </summary>
	public override void OnDecideButton() {
		HideModal(this.itemAction);
	}

	/// <summary> [ボタンの実装用メソッド] キャンセルボタンを押した時の処理 </summary>
	public override void OnCancelButton() {
		HideModal();
	}
	#endregion

	private void OnLeftButton() {
		// ChangePage clamps the result, so pressing at the first or last box keeps it there.
		ChangePage(boxNo -1);
	}

	private void OnRightButton() {
		ChangePage(boxNo + 1);
	}

	private void ChangePage(int no) {

		// With zero items boxNo becomes 0 and index -1, so the list must not be empty.
		int MaxBoxNo = itemList.Count;

		// Clamps to 1..count, e.g. with 3 boxes: 0 becomes 1, 5 becomes 3.
		boxNo = Mathf.Min (MaxBoxNo, Mathf.Max(1,no));

		//ラインナップ回数
		if (MaxBoxNo == boxNo) {
			// The last box uses text 2002, every other box text 2001, both formatted with the box
			// number.
			lineupCountText.SetLabel(AppTextData.GetText("Event",2002,boxNo));
		} else {
			lineupCountText.SetLabel(AppTextData.GetText("Event",2001,boxNo));
		}

		int index = boxNo -1;

		//ページ
		pager.index = index;

		//データ
		mstData = itemList[index];
		
		//必ずHITセット
		hash = Cache.mst.GetGashaBoxResetHash(mstData.resetId);

		// 獲得一覧を選択なしで再表示
		if (null != this.userGashaBoxData && boxNo == userGashaBoxData.boxNo) {
			// Returns early so the master lineup is not drawn over the user's data.
			CreateItemList(userGashaBoxData.lineUpList);
			return;
		}

		CreateItemList(mstData.mstLinUpList);
	}

}
