/*
 * Shows the player's communication items for one apartment room as a draggable list and applies an
 * item when it is dropped on that same room. ViewActionPrep reads the room from the page
 * arguments, pauses game time and builds useItemHash, the set of item ids that the item views are
 * flagged with, that sort first and that the filter keeps. Dropping an item runs UseItem, which
 * tries CheckItemEffect (summon, state change, side-story gathering) and otherwise falls back to a
 * side-story lottery, a spend request or a visitor story. Summons and gatherings queue commands on
 * the panel's own SkitManager and play them through RunSkit and WaitSkit, while side stories go
 * through ApartmentManager's skit queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//======================================================================
/// <summary>
/// アパート用アイテム選択画面
/// </summary>
///======================================================================
public class ApartmentUseItemPanelController : DragListItemPanelController, Syrobex.IAwakeLinkPrefabListener
{
	[SerializeField] private GameObject gmoRoot = null;
	[SerializeField, DisplayName("キャンセルボタン")] private ButtonComponent cancelButton = null;
	[SerializeField, DisplayName("ソートボタン")] private ButtonComponent sortButton = null;
	[SerializeField, DisplayName("ソート名称")] private UnityEngine.UI.Text sortText = null;
	[SerializeField, DisplayName("アイテム表示切り替えボタン")] private ButtonComponent filterButton = null;
	[SerializeField, DisplayName("アイテム使用時エフェクト")] private GameObject useItemEffectPrefab = null;
	[SerializeField, DisplayName("Info")] private GameObject gmoInfo = null;

	/// <summary>
	/// Item ids that are flagged on each view in InitItemDataView, moved to the front by
	/// CompareItem and kept by the filter in MakeCategoryItemList; it is rebuilt on every
	/// ViewActionPrep and SummonResident adds to it.
	/// </summary>
	private HashSet<int> useItemHash = null;
	/// <summary>
	/// Set from the page argument in ViewActionPrep; it may hold an ApartmentShareRoomView, and the
	/// code tests for that type to choose the share-room rules.
	/// </summary>
	private ApartmentRoomView roomView = null;
	private int roomNumber = 0;
	/// <summary>
	/// Created on the first drop in UseItem and reused after that; SummonResident and
	/// SummonShareRoom add commands to it and WaitSkit runs it, so those paths rely on UseItem
	/// having created it.
	/// </summary>
	private SkitManager skit = null;

	private MstCommunicationItemData.Category selCategory = MstCommunicationItemData.Category.Event;
	/// <summary>
	/// Toggled by OnFilterButton; when true, MakeCategoryItemList keeps only items whose ids are in
	/// useItemHash.
	/// </summary>
	private bool isFilter = false;

	/// <summary>
	/// Assigned when the linked help prefab is created; MakeCategoryItemList writes its text, so it
	/// must exist before the first list build.
	/// </summary>
	private ApartmentHelpView helpView = null;
	/// <summary>
	/// Time.timeScale saved by RunSkit and restored by WaitSkit after the skit, so any change to
	/// the time scale while the skit plays is undone.
	/// </summary>
	private float preTimeScale;
	private ApartmentPageController page;
	private Action successAction;          // リクエスト成功時

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテムプレハブのパス
	/// </summary>
	///----------------------------------------------------------------------
	protected override string itemPrefabPath { get { return "Prefabs/Apartment/Parts/CcnItemDataView"; } }

	//----------------------------------------------------------------------
	/// <summary>
	/// 投げアイテム使用ターゲットのエリア名称
	/// </summary>
	///----------------------------------------------------------------------
	protected override string targetTagName { get { return "Room"; } }	// このタグのオブジェクトの上にドロップ可能

	//----------------------------------------------------------------------
	/// <summary>
	/// ソートカテゴリ
	/// </summary>
	///----------------------------------------------------------------------
	private MstCommunicationItemData.Category SelCategory
	{
		get { return selCategory; }
		// Every assignment also refreshes the sort label, which is why OnSortButton and
		// ViewActionPrep assign through this property instead of the field.
		set {
			selCategory = value;
			uGUITextExtension.SetLabel(sortText, AppTextData.GetText("Apartment", 7200 + (int)selCategory));
		}
	}

    void Syrobex.IAwakeLinkPrefabListener.OnAwakeLinkPrefab(Syrobex.LinkPrefab linkPrefab)
    {   // プレハブが生成された
        // Routes the prefab creation callback to OnCreateLinkPrefab, which is the only place
        // helpView gets set.
        linkPrefab.createCallback = OnCreateLinkPrefab;
    }

	private void OnCreateLinkPrefab(Syrobex.LinkPrefab linkPrefab, GameObject gmo)
	{   // プレハブが生成された
		helpView = gmo.GetComponent<ApartmentHelpView>();
	}

	//----------------------------------------------------------------------
	//! 初回アクティブ時の一度だけ呼ばれます.
	//----------------------------------------------------------------------
	void Awake()
	{
		cancelButton.SetBtnInit(OnCancelButton);
		sortButton.SetBtnInit(OnSortButton);
		filterButton.SetBtnInit(OnFilterButton);

		gmoInfo.SafeActive(false);
	}

	protected override void Update()
	{
		// While a skit is running, the base drag-list update is skipped entirely.
		if (ApartmentManager.isRunSkit)
		{
			return;
		}
		base.Update();
	}

	//----------------------------------------------------------------------
	//! 画面開始時処理
	//----------------------------------------------------------------------
	protected override void ViewActionPrep()
	{
		isAutoInActive = true;
		roomView = GetArgument<ApartmentRoomView>();
		// The argument can be a plain room view or a share room view; with neither, the method
		// returns before base.ViewActionPrep runs.
		if(roomView == null){
			roomView = GetArgument<ApartmentShareRoomView>();
		}
		if(roomView == null){
			AppDebug.LogError("指定した部屋がありません", "Develop");
			return;
		}
		page = Syrobex.PageManager.GetCurrentPage<ApartmentPageController>();
		// Time is paused only if it is not already stopped; ViewActionWillDisappear calls
		// GameTimeManager.Play to resume it.
		if(!GameTimeManager.isStop){
			GameTimeManager.Stop();
		}
		roomNumber = roomView.RoomNumber;
		roomView.tapAction = null;

		// Share room: start from the costume side-story set with no resident, then add each
		// side-story item (effect type 300) whose main character and every partner are current
		// residents.
		if (roomView is ApartmentShareRoomView){
			// アイテムの使用制限
			useItemHash = ContentsBehaviour<ApartmentManager>.Instance.GetCharaCostumeSideStory(roomView, null);
			// サイドストーリーアイテムの使用制限チェック
			foreach (var userItem in Cache.user.itemCommunication)
			{
				MstItemEffectData mstItemEffect = Cache.mst.GetItemEffectData(userItem.Value.itemData);
				if (mstItemEffect != null && mstItemEffect.effectType == 300)
				{
					List<MstSideStoryDormitoryData> dormitoryList = Cache.mst.GetSideStoryDormitoryListFromItemId(userItem.Value.itemId);
					if (dormitoryList.Count > 0)
					{
						// メインキャラと共同居住キャラ全員が居る場合のみ使用可能
						Dictionary<int, Resident> charaTable = new Dictionary<int, Resident>();
						Resident visitor = ContentsBehaviour<ApartmentManager>.Instance.GetResident(dormitoryList[0].charaId);
						if(visitor != null){
							charaTable.Add(visitor.charaId, visitor);
							List<MstSideStoryPartnerGroupData> subList = Cache.mst.GetSideStoryPartnerList(dormitoryList[0].partnerGroupId, visitor.charaId);
							foreach(var sub in subList){
								visitor = ContentsBehaviour<ApartmentManager>.Instance.GetResident(sub.charaId);
								if(visitor != null && !charaTable.ContainsKey(visitor.charaId)){
									charaTable.Add(visitor.charaId, visitor);
								}
							}
							// Only the first dormitory entry decides. Example: a partner list of
							// two needs a count of 3, which is met only when the main character
							// and both partners resolve to distinct residents.
							if(charaTable.Count == subList.Count + 1){
								// 居住者が揃っている
								useItemHash.Add(userItem.Value.itemId);
							}
						}
					}
				}
			}
		}else{
			// アイテムの使用制限(コスチュームの表示制限状況から制限)
			useItemHash = ContentsBehaviour<ApartmentManager>.Instance.GetCharaCostumeSideStory(roomView, roomView.CurrentResident);
			// 訪問が存在する場合は、訪問アイテムを使用不可
			if(roomView.isVisitor && !useItemHash.Contains(AppDefine.VIEW_SIDE_STORY_ITEM_ID))
			{
				useItemHash.Add(AppDefine.VIEW_SIDE_STORY_ITEM_ID);
			}
			// Items with a count above zero are added unless their communication category is 1 or
			// they are summon items with nobody to summon.
			foreach(var userItem in Cache.user.itemCommunication){
				if(userItem.Value.itemCount > 0)
				{
					MstCommunicationItemData mstCommunicationItem = Cache.mst.GetCommuninationItemData(userItem.Value.itemId);
					if(mstCommunicationItem != null){
						// 移動アイテム以外
						if(mstCommunicationItem.categoryId != 1){
							bool isValid = true;
							MstItemData mstItem = Cache.mst.GetItemData(mstCommunicationItem.itemId);
							MstItemEffectData mstItemEffect = mstItem.effectData;
							if(mstItemEffect != null && mstItemEffect.effectType == 100){
								// Summon items (effect 100) count as usable only when the resident
								// named by effectValue exists; an effectValue of 0 means any
								// resident, so it passes when the candidate list is not empty.
								bool noTarget = mstItemEffect.effectValue == 0
									? ContentsBehaviour<ApartmentManager>.Instance.GetResidentList(roomView.CurrentResident != null ? roomView.CurrentResident.charaId : 0).Count == 0
									: ContentsBehaviour<ApartmentManager>.Instance.GetResident(mstItemEffect.effectValue) == null;
								if(noTarget){
									// 召喚対象がいない
									isValid = false;
								}
							}
							if(isValid){
								useItemHash.Add(userItem.Value.itemId);
							}
						}
					}
				}
			}
		}

		// 表示アイテムの作成
		SelCategory = MstCommunicationItemData.Category.Event;
		// The list always opens on the Event category, sorted so that flagged items come first.
		List<UserItemDataBase> itemList = MakeCategoryItemList((int)SelCategory);
		itemList.Sort(this.CompareItem);
		this.MakeItemViewList(itemList);
		
		page.ActiveSpeedButton(false);
		page.ActiveWaitScreenWithChara(false, string.Empty, -1);

		base.ViewActionPrep();
	}

	//----------------------------------------------------------------------
	//! 比較
	//----------------------------------------------------------------------
	private int CompareItem(UserItemDataBase a, UserItemDataBase b)
	{
		// With no useItemHash, items are ordered by itemId. Otherwise a flagged item gets key 0
		// against an unflagged item's key 1, so flagged items sort first. Example: a flagged and b
		// not gives aKey 0, bKey 1, result -1; both flagged gives 1 - 1 = 0.
		int aKey = 0;
		int bKey = 0;
		if(useItemHash == null)
		{
			aKey = a.itemId;
			bKey = b.itemId;
		}
		else
		{
			if(useItemHash.Contains(a.itemId))
			{
				bKey = 1;
			}
			if(useItemHash.Contains(b.itemId))
			{
				aKey = 1;
			}
		}
		return aKey - bKey;
	}

	//----------------------------------------------------------------------
	//! 見える直前処理
	//----------------------------------------------------------------------
	protected override void ViewActionWillApper()
	{
		// Scrolling of the apartment is locked while the panel is shown and unlocked again in
		// ViewActionWillDisappear.
		ContentsBehaviour<ApartmentManager>.Instance.LockScroll(true);

		ViewDidApper();
	}

	//----------------------------------------------------------------------
	//! 隠れる直前処理
	//----------------------------------------------------------------------
	protected override void ViewActionWillDisappear()
	{
		ContentsBehaviour<ApartmentManager>.Instance.LockScroll(false);

		// Resumes the game time paused in ViewActionPrep.
		GameTimeManager.Play();

		base.ViewActionWillDisappear();
	}

	//----------------------------------------------------------------------
	//! アイテムの生成直後に実行される処理を継承するクラスで記述
	//----------------------------------------------------------------------
	protected override void InitItemDataView(PrefabBehaviour prefabComponent, object data)
	{
		CcnItemDataView view = prefabComponent as CcnItemDataView;
		UserItemDataBase item = data as UserItemDataBase;
		// The flag passed to the view is whether the item id is in useItemHash; it is false when
		// the set was never built.
		view.Init(item, useItemHash != null ? useItemHash.Contains(item.itemId) : false, roomNumber, OnItemButton, OnItemLongHold);

		view.ViewWillApper(null);
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// カテゴリに一致したアイテムリストを作成
	/// </summary>
	/// <returns></returns>
	///----------------------------------------------------------------------
	private List<UserItemDataBase> MakeCategoryItemList(int category)
	{
		// isSetHelp becomes true only when the filter is on and some item matched the category. So
		// the filtered-empty text appears only if matching items existed but were all filtered
		// out, and an empty category shows the general empty text.
		bool isSetHelp = false;
		// User側に保持しているアイテムのリスト
		List<UserItemDataBase> result = new List<UserItemDataBase>();
		foreach(var userItem in Cache.user.itemCommunication){
			// allの場合か一致するカテゴリーIDの場合はリストに含める
			MstCommunicationItemData mstCommuninationItem = Cache.mst.GetCommuninationItemData(userItem.Value.itemId);
			if(mstCommuninationItem != null){
				// Category 0 takes every item.
				if(category == 0 || mstCommuninationItem.categoryId == category){
					bool isAdd = true;
					if(isFilter){
						isSetHelp = true;
						if(useItemHash != null){
							isAdd = useItemHash != null ? useItemHash.Contains(userItem.Value.itemId) : false;
						}
					}
					if(isAdd){
						result.Add(userItem.Value);
					}
				}
			}
		}
		if(result.Count > 0){
			helpView.text = AppTextData.GetText("Apartment", 1402);
		}else{
			if(isSetHelp){
				helpView.text = AppTextData.GetText("Apartment", 1403);
			}else{
				helpView.text = AppTextData.GetText("Apartment", 1401);
			}
		}
		return result;
	}

	//----------------------------------------------------------------------
	//! 戻る
	//----------------------------------------------------------------------
	public override void OnBack()
	{
		// Ignored while isProcess is set, and the page is not left while a modal is open.
		if (isProcess){return;}

		if(!ModalMonoManager.IsExist)
		{
			Syrobex.PageManager.Back(false);
		}
	}

	//----------------------------------------------------------------------
	//! キャンセルボタン
	//----------------------------------------------------------------------
	private void OnCancelButton()
	{
		OnBack();
	}

	//----------------------------------------------------------------------
	//! ソートボタン
	//----------------------------------------------------------------------
	private void OnSortButton()
	{
		// Cycles Event, Summon, Motion and back to Event; any other value is left unchanged and
		// the list is rebuilt for it.
		switch(SelCategory)
		{
			case MstCommunicationItemData.Category.Event:
				SelCategory = MstCommunicationItemData.Category.Summon;
				break;
			case MstCommunicationItemData.Category.Summon:
				SelCategory = MstCommunicationItemData.Category.Motion;
				break;
			case MstCommunicationItemData.Category.Motion:
				SelCategory = MstCommunicationItemData.Category.Event;
				break;
		}
		List<UserItemDataBase> itemList = MakeCategoryItemList((int)SelCategory);
		itemList.Sort(this.CompareItem);
		this.MakeItemViewList(itemList);
	}

	//----------------------------------------------------------------------
	//! フィルターボタン
	//----------------------------------------------------------------------
	private void OnFilterButton()
	{
		// The button state mirrors the flag, and the list is rebuilt so the filter applies at
		// once.
		isFilter = !isFilter;
		filterButton.State = isFilter;

		List<UserItemDataBase> itemList = MakeCategoryItemList((int)SelCategory);
		itemList.Sort(this.CompareItem);
		this.MakeItemViewList(itemList);
	}

	//----------------------------------------------------------------------
	//! アイテム上をタップした時
	//----------------------------------------------------------------------
	void OnItemButton(CcnItemDataView view)
	{
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテムを長押しした場合
	/// </summary>
	/// <param name="view"></param>
	///----------------------------------------------------------------------
	void OnItemLongHold(CcnItemDataView view)
	{
		// 0 stands for no current resident.
		int charaId = roomView.CurrentResident != null ? roomView.CurrentResident.charaId : 0;

		// The modal prefab depends on the item's effect data; isDrag is true only while the base
		// class holds a drag selection.
		ModalMonoManager.Open(new DisplayOption(ItemDetailModalController.GetPrefabPath(view.item.itemData.effectData)), true,
			(ModalController modal)=>{

			ItemDetailModalController itemModal = modal as ItemDetailModalController;
			if(itemModal!=null){
				itemModal.SetData(view.item, view.isDrag, charaId);
			}

		});
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// ドラッグ状態開始時
	/// </summary>
	/// <param name="eventData"></param>
	///----------------------------------------------------------------------
	protected override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (ApartmentManager.isRunSkit)
		{
			return;
		}
		base.OnBeginDrag(eventData);
	}

	//----------------------------------------------------------------------
	//! アイテム使用
	//----------------------------------------------------------------------
	protected override void UseItem(GameObject target)
	{
		// Drops made while a skit runs do nothing.
		if (ApartmentManager.isRunSkit)
		{
			return;
		}
		// 部屋移動アイテムのターゲットチェック
    	ApartmentRoomView targetRoomView = target.transform.FindParentComponent<ApartmentRoomView>();
    	// The drop counts only inside the room the panel was opened for, and only if its resident
    	// is in the room or it is a share room.
    	if(targetRoomView != null && roomNumber == targetRoomView.RoomNumber && (targetRoomView.isInRoom || targetRoomView is ApartmentShareRoomView)){
			// selItem is still set here because the base OnEndDrag calls UseItem before clearing
			// it.
			CcnItemDataView itemView = selItem.GetComponent<CcnItemDataView>();
			if(itemView != null){
				if(skit == null){
					skit = new SkitManager();
				}

				ApartmentManager.CreateEffect(useItemEffectPrefab, cacheTransform, Vector3.zero, Quaternion.identity, 0, -1);

				// ドラッグドロップで使用
				int itemId = itemView.item.itemId;
				// When CheckItemEffect returns true, the drop is finished; on false, the item goes
				// on to the side-story lottery. A state-change item (200) whose motion was
				// actually changed returns false, so it reaches the lottery and, without a story,
				// the spend request below.
				MstItemData mstItemData = Cache.mst.GetItemData(itemId);
				// 効果のチェック
				// 基本的には使用アイテムごとに発動するメソッドを一つずつ(スキットありの場合はスキットを呼び出すところまでを同メソッド内に記述, 使用条件は各メソッドに記述)
				if(CheckItemEffect(mstItemData, targetRoomView))
				{
					// 使用された
					return;
				}

				// サイドストーリーを計算
				MstSideStoryDormitoryData sideStory = ContentsBehaviour<ApartmentManager>.Instance.LotterySideStory(targetRoomView, itemId);
				// A drawn side story is queued on ApartmentManager's skit queue and refreshes the
				// list when it is done.
				if(sideStory != null){
					ApartmentManager.AddSkitCommand(new SkitADVPlayCommand(sideStory, itemId, targetRoomView, ()=>{
						itemDataViewList.ViewUpdate();
					}));
					ApartmentManager.RunSkit();
				}else if(mstItemData != null && mstItemData.effectData != null && mstItemData.effectData.effectType == 200){
					// 所持数が減る影響を与えるリクエストを最後に処理する
					RequestSpendItem(itemId, 1, targetRoomView.CurrentResident.charaId, targetRoomView.RoomNumber,() => {
						itemDataViewList.ViewUpdate();
					});
				}else if(roomView.isVisitor){
					// 訪問者がいる場合に部屋移動アイテムを特殊訪問アイテムとして使用
					List<MstSideStoryDormitoryData> dormitoryList = ContentsBehaviour<ApartmentManager>.Instance.LotteryGeneralVisitoSideStory(roomView, AppDefine.VIEW_SIDE_STORY_ITEM_ID);
					// If no visitor story is drawn, nothing happens for this drop.
					if(dormitoryList.Count > 0){
						ApartmentManager.AddSkitCommand(new SkitADVGeneralVisitorCommand(dormitoryList, AppDefine.VIEW_SIDE_STORY_ITEM_ID, roomView, ()=>{
							itemDataViewList.ViewUpdate();
						}));
						ApartmentManager.RunSkit();
					}
				}else
				{
					AppDebug.Log("効果がないアイテムが使用されました", "Develop");
				}
			}
		}
    }

	//----------------------------------------------------------------------
	/// <summary>
	/// スキットを実行
	/// </summary>
	/// <param name="callback"></param>
	///----------------------------------------------------------------------
	private void RunSkit(Action callback = null)
	{
		// Hides the panel root and header, saves the time scale and shows the speed button, then
		// plays the panel's own skit; WaitSkit undoes each of these once the skit ends.
		gmoRoot.SafeActive(false);
		AppScene apartmentScene = AppSceneManager.CurrentScene<AppScene>();
		apartmentScene.headerCtrl.ActivateHeader(false);
		apartmentScene.headerCtrl.ActivateBackButton(false);
		preTimeScale = Time.timeScale;

		page.ActiveSpeedButton(true);

		StartCoroutine(WaitSkit(callback));
	}
	
	//----------------------------------------------------------------------
	/// <summary>
	/// スキット再生が完了するまで待つ
	/// </summary>
	/// <returns></returns>
	///----------------------------------------------------------------------
	public IEnumerator WaitSkit(Action callback = null)
	{
		// Commands must already be on skit before this runs, since it plays the queue as it stands
		// and only afterwards restores the UI and calls callback.
		skit.isRun = true;
		yield return StartCoroutine(skit.Run());
		gmoRoot.SafeActive(true);
		page.ActiveSpeedButton(false);
		Time.timeScale = preTimeScale;
		AppScene apartmentScene = AppSceneManager.CurrentScene<AppScene>();
		apartmentScene.headerCtrl.ActivateHeader(true);
		apartmentScene.headerCtrl.ActivateBackButton(true);

		if(callback != null)
		{
			callback.Invoke();
		}
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテムの効果を実行
	/// </summary>
	/// <param name="item"></param>
	/// <param name="room"></param>
	/// <returns></returns>
	///----------------------------------------------------------------------
	private bool CheckItemEffect(MstItemData item, ApartmentRoomView room)
	{
		// A null item, or one without effect data, is not handled here, so UseItem goes on to its
		// fallbacks; effect types other than 100, 200 and 300 take the same path.
		if(item == null)
		{
			return false;
		}

		MstItemEffectData itemEffect = item.effectData;
		if(itemEffect != null)
		{
			switch(itemEffect.effectType)
			{
				case 100:// 指定した住居者を強制的に呼び出す(0=全員いずれか)
					return SummonResident(item.itemId, room, itemEffect.effectValue);

				case 200:// キャラクターの状態を変える
					return ChangeResidentState(room, itemEffect.effectValue);

				case 300:// サイドストーリーを解放
					return SummonShareRoom(room, item.itemId);
			}
		}
		return false;
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// キャラの召喚を行う(残りの使用可能回数を一つ消費)
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="room"></param>
	/// <returns></returns>
	///----------------------------------------------------------------------
	private bool SummonResident(int itemId, ApartmentRoomView room, int summonCharaId)
	{
		// room.CurrentResident is dereferenced, so this path expects the room to have a resident.
		// When no one can be summoned, the method still returns true, so UseItem stops without
		// spending the item.
		Resident actor = GetSummonResident(summonCharaId, room.CurrentResident.charaId);
		if(actor == null)
		{
			return true;
		}

		//使用後は、再召喚不可とする
		if(!useItemHash.Contains(AppDefine.VIEW_SIDE_STORY_ITEM_ID)){
			useItemHash.Add(AppDefine.VIEW_SIDE_STORY_ITEM_ID);
		}

		// 所持数が減る影響を与えるリクエストを最後に処理する
		RequestSpendItem(itemId, 1, room.CurrentResident.charaId, room.RoomNumber,() => {
			itemDataViewList.ViewUpdate();

			if(room.isVisitor)
			{
				skit.AddCommand(new SkitBackRoomCommand(room));
			}

			// 移動対象が召喚キャラを招待するのは不可
			if(!actor.isInRoom)
			{
				// A summoned character who is out of their room is first sent back from the room
				// they are staying in.
				skit.AddCommand(new SkitBackRoomCommand(ApartmentManager.GetRoom(actor.stayRoomNo)));
			}

			// 招待された住居者
			skit.AddCommand(new SkitVisitRoomCommand(actor, room));

			// 回り込み防止で状態が初期化されていない場合、再度実行状態にする
			if(string.IsNullOrEmpty(room.CurrentResident.State))
			{
				room.CurrentResident.Execute();
			}

			// 画面ロック開始
			page.ActiveWaitScreenWithChara(true, AppTextData.GetText("Apartment", 1430, actor.charaName), actor.charaId);

			// スキットの条件を達成していれば開催する
			RunSkit(()=>{
				// 画面ロック解除
				page.ActiveWaitScreenWithChara(false, string.Empty, -1);
			});
		});

		return true;
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// 使用アイテムから住民を取得する
	/// </summary>
	/// <returns></returns>
	///----------------------------------------------------------------------
	private Resident GetSummonResident(int summonCharaId, int charaId)
	{
		// With id 0, a random candidate is picked. Random.Range with int bounds excludes the upper
		// bound, so three candidates give index 0, 1 or 2.
		Resident result = null;
		// 訪問対象が未指定の場合はランダム
		if(summonCharaId == 0)
		{
			// 自分以外の部屋移動アイテム使用可能なキャラのみ訪問可能
			List<Resident> resident = ContentsBehaviour<ApartmentManager>.Instance.GetResidentList(charaId);
			if(resident.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, resident.Count);
				result = resident[index];
			}
		}else
		{
			// Naming the current room's own resident returns null.
			if(summonCharaId == charaId){
				AppDebug.Log("現在の部屋に居住しているキャラは召喚できません", "Develop");
				return null;
			}
			result = ContentsBehaviour<ApartmentManager>.Instance.GetResident(summonCharaId);
			if(result == null){
				AppDebug.Log("指定されたキャラが居住していません", "Develop");
			}
		}
		return result;
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// 共有部屋召喚
	/// </summary>
	/// <param name="room"></param>
	/// <param name="itemId"></param>
	/// <returns></returns>
	///----------------------------------------------------------------------
	private bool SummonShareRoom(ApartmentRoomView room, int itemId)
	{
		Resident visitor = null;
		if(room is ApartmentShareRoomView){
			// Only the first dormitory entry for the item is used; a missing main character
			// returns false, so UseItem falls back to the lottery.
			List<MstSideStoryDormitoryData> dormitoryList = Cache.mst.GetSideStoryDormitoryListFromItemId(itemId);
			if(dormitoryList.Count > 0){
				MstSideStoryDormitoryData story = dormitoryList[0];
				// メインキャラと関連キャラ全員が居る場合のみ発動
				Dictionary<int, Resident> charaTable = new Dictionary<int, Resident>();
				visitor = ContentsBehaviour<ApartmentManager>.Instance.GetResident(story.charaId);
				if(visitor != null){
					charaTable.Add(visitor.charaId, visitor);
				}else{
					return false;
				}
				List<MstSideStoryPartnerGroupData> subList = Cache.mst.GetSideStoryPartnerList(story.partnerGroupId, story.charaId);
				foreach(var sub in subList){
					visitor = ContentsBehaviour<ApartmentManager>.Instance.GetResident(sub.charaId);
					if(visitor != null){
						charaTable.Add(visitor.charaId, visitor);
					}
				}
				// Example: two partners need three table entries. If any partner is not a
				// resident, the count falls short and the method returns false without queuing
				// anything.
				if(charaTable.Count == subList.Count + 1){
					// The visitor list is copied before iterating, and visitors outside the group
					// are sent home.
					List<Resident> residentList = new List<Resident>(room.visitorList);
					foreach(var resident in residentList){
						// 強制帰宅
						if(!charaTable.ContainsKey(resident.charaId)){
							skit.AddCommand(new SkitBackRoomCommand(resident));
						}
					}
					foreach(var resident in charaTable){
						// 部屋に移動
						if(resident.Value.isInRoom)	// 在室
						{
							// A group member who is in their own room first clears any visitor
							// from that room, then walks to the share room.
							ApartmentRoomView backroom = ApartmentManager.GetRoom(resident.Value.livingRoomNo);
							if(backroom.isVisitor){
								skit.AddCommand(new SkitBackRoomCommand(backroom));
							}
							skit.AddCommand(new SkitVisitRoomCommand(resident.Value, room));
						}
						else if(!room.CheckVisitor(resident.Value.charaId))	// 共有部屋に遊びに来ているかどうか
						{
							// A member staying elsewhere who is not already visiting the share
							// room is sent back first and then walks over; members already
							// visiting get no command.
							skit.AddCommand(new SkitBackRoomCommand(ApartmentManager.GetRoom(resident.Value.stayRoomNo)));
							skit.AddCommand(new SkitVisitRoomCommand(resident.Value, room));
						}
					}
					// The side story is queued on ApartmentManager only after the panel's own skit
					// has finished, and it plays against the share room view that ApartmentManager
					// returns.
					RunSkit(()=>{
						// 連続再生不可
						ApartmentManager.AddSkitCommand(new SkitADVPlayCommand(story, itemId, (ApartmentRoomView)ContentsBehaviour<ApartmentManager>.Instance.GetShareRoomView(), () =>{
							itemDataViewList.ViewUpdate();
						}));
						ApartmentManager.RunSkit();
					});
					return true;
				}
			}
		}
		return false;
	}
	
	//----------------------------------------------------------------------
	/// <summary>
	/// 今いる住民のモーションを切り替える
	/// </summary>
	/// <param name="room">対象部屋</param>
	/// <param name="stateId">モーション</param>
	/// <returns></returns>
	///----------------------------------------------------------------------
	private bool ChangeResidentState(ApartmentRoomView room, int stateId)
	{
		// Returns true, changing no one, when the resident is already in that state or is mid
		// motion change. Otherwise the resident and every visitor switch state and false is
		// returned, so UseItem continues. With no resident, only the visitors change.
		Resident resident = room.CurrentResident;
		if (resident != null)
		{
			if (resident.CheckState(stateId) || resident.isChangeMotion)
			{
				return true;
			}
			resident.ChangeState(stateId);
		}
		foreach(var visitor in room.visitorList){
			visitor.ChangeState(stateId);
		}

		return false;
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテム使用リクエストを送信
	/// </summary>
	/// <param name="num"></param>
	///----------------------------------------------------------------------
	private void RequestSpendItem(int itemId, int num, int charaId, int roomNo, Action success)
	{
		// Only one pending callback is held, and each call replaces successAction, so a second
		// request before the first response overwrites the first callback.
		successAction = success;
		IDictionary<object, object> param = new Dictionary<object, object>{
			{ "item_id", itemId }, 
			{ "num", num },
			{ "charaId", charaId },
			{ "room_no", roomNo },
		};
		// Only a success handler is passed; on other outcomes successAction is not invoked here.
		RequestApiAccess("item/commItem/spend", param, ResponseSuccessSpendItem, null, null);
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテム使用成功
	/// </summary>
	/// <param name="data"></param>
	///----------------------------------------------------------------------
	private void ResponseSuccessSpendItem(ServerAccess access = null, AppData data = null)
	{
		if(successAction != null)
		{
			successAction.Invoke();
		}
	}
}
