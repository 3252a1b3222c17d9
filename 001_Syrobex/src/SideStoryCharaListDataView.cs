/*
 * Shows a horizontally scrolled list of characters for side stories, built from master character
 * data and filtered by a group list kept in user settings. SetData stores a callback and builds
 * the list. Each item view forwards its taps through OnSelectItem to that callback, and the share
 * button calls it with null. The sort button opens a modal set up with only the group filter; its
 * decision saves the group list and rebuilds the list through the same FilterSorting and
 * CreateList path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 汎用フィルターを使用した
/// </summary>
public class SideStoryCharaListDataView : PrefabBehaviour
{
	[SerializeField] [DisplayName("アイテムビュー管理")]
	private DataViewListScrollComponent scroll;

	[SerializeField] [DisplayName("スクロールボタン")]
	private ScrollButtonComponent scrollButton;

	[SerializeField] [DisplayName("リスト空時の表示")]
	private GameObject			   gmoEmpty;

	[SerializeField] [DisplayName("フィルターボタン")]
	private ButtonComponent        sortButton;

	[SerializeField] [DisplayName("共有ルームボタン")]
	private ButtonComponent        shareButton;

	private Action<MstCharaData>		doAction = null;

	private List<MstCharaData>			dispList = new List<MstCharaData>();

	private void Awake ()
	{
		Initialize();

		ButtonComponentExtension.SetBtnInit(sortButton, OnSortButton, true);
		ButtonComponentExtension.SetBtnInit(shareButton, OnShareButton, true);
	}

	public override void Initialize()
	{
		isAutoInActive = true;
		isDestory = false;
	}

	protected override void ViewActionPrep()
	{
		base.ViewActionPrep();
	}

	protected override void ViewActionInstantiate()
	{
		base.ViewActionInstantiate();
	}

	protected override void ViewActionWillApper()
	{
		ViewUpdate();

		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		base.ViewActionWillDisappear();
	}

	/// <summary>
	/// The list is built only here and in OnDecideModalButton, because ViewUpdate is empty and
	/// appearing does not rebuild it.
	/// </summary>
	public void SetData(Action<MstCharaData> callback)
	{
		doAction = callback;

		dispList.Clear();

		// ソート/フィルター
		dispList = FilterSorting ( AppKvsManager.user.SideStoyrGroupFilter );

		CreateList ( dispList );
	}

	public override void ViewUpdate ()
	{
	}

	/// <summary>
	/// リストビューを生成
	/// </summary>
	private void CreateList(List<MstCharaData> list)
	{
		// The empty-state object is shown when the filtered list has zero entries.
		gmoEmpty.SafeActive(0 >= list.Count);

		scroll.InitData(list, "Prefabs/Drama/Parts/SideStoryCharaListItemDataView", InitItemDataView);
		// Every rebuild scrolls back to the start.
		scroll.SetHorizontalScrollPosition(0.0f);
	}

	/// <summary>
	/// ソート/フィルタリング
	/// @@sampleに合わせて組んでいる
	/// こちらもリストアイテム側も[PlayerCharaListItemDataView]が参考になると思われる
	/// </summary>
	/// <returns>The sorting.</returns>
	private List<MstCharaData> FilterSorting ( List<int> groupList )
	{
		// A character is kept only when its main group exists, has profileFlg 1, is not in
		// groupList, and the character has isEnterApartment set; the saved list therefore holds
		// excluded groups, and a null groupList yields an empty list.
		var list = new List<MstCharaData>();
		foreach (var data in Cache.mst.chara.Values)
		{
			var group = Cache.mst.GetCharaGroup(data.mainGroupId);
			if (null != group)
			{
				if (1 == group.profileFlg)
				{
					if (null != groupList)
					{
						if (false == groupList.Contains(data.mainGroupId))
						{
							// マンガ用除外
							if (false == data.isEnterApartment){
								continue;
							}
							
							list.Add(data);
						}
					}
				}
			}
		}
		
		// Orders by group orderNo, then by character orderNo; with group orders 2 and 1 the
		// comparer returns 1, so b comes first. Every entry passed the non-null group check above.
		list.Sort((MstCharaData a, MstCharaData b) => {
			var ga = Cache.mst.GetCharaGroup(a.mainGroupId);
			var gb = Cache.mst.GetCharaGroup(b.mainGroupId);
			if (ga.orderNo == gb.orderNo)
			{
				return a.orderNo - b.orderNo;
			}
			else
			{
				return ga.orderNo - gb.orderNo;
			}
		});
		
		return list;
	}

	/// <summary>
	/// アイテムビュー初期化
	/// </summary>
	/// <param name="prefabComponent">Prefab component.</param>
	/// <param name="data">Data.</param>
	private void InitItemDataView(PrefabBehaviour prefabComponent, System.Object data)
	{
		var view = prefabComponent as SideStoryCharaListItemDataView;

		// OnSelectItem is the tap action, so every item tap reaches the callback given to SetData.
		view.SetData(data as MstCharaData, OnSelectItem ); //クリック時にアクションを割り当てたい場合
		view.ViewWillApper();

		if (null != scrollButton)
		{
			// The scroll button is flagged for reset after each item is set up.
			scrollButton.isReset = true;
		}
	}

	private void OnSelectItem(MstCharaData data)
	{
		if (null != doAction)
		{
			doAction(data);
		}
	}

	#region Button Methods	
	private void OnSortButton()
	{
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/SortFilterModal"),
							  true,
							  (ModalController modal) => {
								  ReceiveLoadSortModal(modal);
							  });
	}

	private void OnDecideModalButton(AppDefine.SortFilter.Card		sortFilterStruct)
	{
		// フィルター保存
		AppKvsManager.user.SideStoyrGroupFilter = sortFilterStruct.group;
		
		dispList.Clear();
		// ソート/フィルター
		dispList = FilterSorting ( sortFilterStruct.group );		
		CreateList ( dispList );
	}

	private void OnShareButton()
	{
		if (null != doAction)
		{
			// Unlike item taps, which pass a character, this button hands the SetData callback a
			// null value.
			doAction(null);
		}
	}
	#endregion

	#region ModalLoadCallback
	private void ReceiveLoadSortModal(ModalController modal)
	{
		// With a null sort menu and a single Group element, the modal offers only group filtering.
		AppDefine.CARD_SORT[] sortMenu = null;

		CardFilterGroup.Element[] filterMenu = new CardFilterGroup.Element[]{ CardFilterGroup.Element.Group, };

		var cardSortFilterModal = modal as CardSortFilterModalController;
		if (null != cardSortFilterModal)
		{
			cardSortFilterModal.ButtonSetting(sortMenu, filterMenu);

			AppDefine.SortFilter.Card sortFilterStruct;
			sortFilterStruct = new AppDefine.SortFilter.Card();
			sortFilterStruct.group = AppKvsManager.user.SideStoyrGroupFilter;

			// ドラマのキャラ側を識別するためのフィルタ種別を渡しておきます
			cardSortFilterModal.SetData(sortFilterStruct, OnDecideModalButton, 1, false, false);
		}
	}
	
	#endregion
}
