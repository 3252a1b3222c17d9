/*
 * Sort and filter modal for card lists. SetData copies the caller's settings, stores the callback
 * and builds one group toggle per entry of talent sort filter list 1. ViewActionInstantiate
 * restores the sort, card scope, attribute/rarity and group state, then loads one character toggle
 * per character whose main group has a toggle. Changing a group re-derives every character toggle,
 * and OnDecideButton packs the UI back into sortFilterStruct for the callback. SetData must run
 * first, or groupFilter is empty and no character toggles are made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class SortFilterModalController : ModalController
{

	#region declarations

	/// <summary>
	/// 並び替えボタン
	/// </summary>
	[SerializeField] [DisplayName("並び替えボタン")] CardSortButton[] arraySortButton;

	/// <summary>
	/// フィルター並び替えグループ
	/// </summary>
	[SerializeField] [DisplayName("フィルターグループ")] CardFilterGroup[] arrayFilterGroup;

	/// <summary>
	/// 非選択イメージ
	/// </summary>
	[SerializeField] [DisplayName("非選択イメージ")] Sprite sprNotSelect;

	/// <summary>
	/// 選択中イメージ
	/// </summary>
	[SerializeField] [DisplayName("選択中イメージ")] Sprite sprSelect;

	/// <summary>
	/// CharaViewを格納するオブジェクト.
	/// </summary>
	[SerializeField] [DisplayName("CharaView親")] Transform gmoCharaViewParent;

	/// <summary>
	/// 全て選択クリアボタン
	/// </summary>
	[SerializeField] [DisplayName("全て選択ボタン")] ButtonComponent btnAllSelect;

	/// <summary>
	/// 全て選択クリアボタンのイメージ
	/// </summary>
	[SerializeField] [DisplayName("全て選択イメージ")] Image imgAllSelect;

	/// <summary>
	/// 全て選択クリアボタンのテキスト
	/// </summary>
	[SerializeField] [DisplayName("全て選択テキスト")] Text txtAllSelect;

	/// <summary>
	/// 全て選択のリソースファイル
	/// </summary>
	[SerializeField] [DisplayName("全て選択リソース")] Sprite sprAllSelect;

	/// <summary>
	/// 全てクリアのリソースファイル
	/// </summary>
	[SerializeField] [DisplayName("全てクリアリソース")] Sprite sprAllCancel;

	/// <summary>
	/// グループボタンのPtefab.
	/// </summary>
	[SerializeField][DisplayName("グループボタン")]public GameObject groupToggle;

	/// <summary>
	/// グループボタン作成する際の親
	/// </summary>
	[SerializeField][DisplayName("グループの親")]public Transform rootGroupList;

	/// <summary>
	/// 全てのカードを表示するボタン.
	/// </summary>
	[SerializeField] [DisplayName("全てのカード表示ボタン")] public ButtonComponent btnAllCard;

	/// <summary>
	/// 所持しているカードのみ表示するボタン.
	/// </summary>
	[SerializeField] [DisplayName("所持しているカード表示ボタン")] public ButtonComponent btnGetCard;

	/// <summary>
	/// 全てのカードを表示するトグル.
	/// </summary>
	[SerializeField] [Header ("フィルターグループ")] Toggle togAllCard;

	/// <summary>
	/// 所持しているカードのみ表示するトグル.
	/// </summary>
	[SerializeField] Toggle togGetCard;

	[SerializeField] Toggle togLove;
	[SerializeField] Toggle togPower;
	[SerializeField] Toggle togCool;
	[SerializeField] Toggle togRare1;
	[SerializeField] Toggle togRare2;
	[SerializeField] Toggle togRare3;
	[SerializeField] Toggle togRare4;
	[SerializeField] Toggle togArousal;

	/// <summary>
	/// 全て選択するときにリストの中にあるToggleのリスト.
	/// </summary>
	[SerializeField] List<Toggle> togAllList;


	/// <summary>
	/// 選択してあるボタン
	/// </summary>
	private SortButton selectSort = null;

	/// <summary>
	/// グループのToggleController
	/// </summary>
	private List<CharaToggleDataViewController> charaToggleList = null;

	/// <summary>
	/// グループIDごとのグループトグル
	/// </summary>
	private Dictionary<int, CharaGroupDataView> groupFilter = new Dictionary<int, CharaGroupDataView>();


	#endregion


	/// <summary>
	/// True means the next all-select press clears everything; each press flips it.
	/// </summary>
	bool isAllSelectFilter = true;
	AppDefine.SortFilter.Card sortFilterStruct = new AppDefine.SortFilter.Card ();
	Action<AppDefine.SortFilter.Card> sortAction = null;

	// ボタン連結処理
	public void ButtonSetting(AppDefine.CARD_SORT[] sorts, CardFilterGroup.Element[] filters)
	{
		if (sorts != null && sorts.Length > 0) {
			HashSet<AppDefine.CARD_SORT> sortsSet = new HashSet<AppDefine.CARD_SORT> (sorts);
			foreach (var obj in this.arraySortButton) {
				obj.State = sortsSet.Contains (obj.cardSortId) ? true : false;
			}
		}

		// A null filters array becomes an empty set so the Gallery check below can still run;
		// group states change only when at least one filter is passed.
		HashSet<CardFilterGroup.Element> filtersSet = new HashSet<CardFilterGroup.Element> (filters ?? new CardFilterGroup.Element[0]);
		if (filters != null && filters.Length > 0) {
			foreach (var obj in this.arrayFilterGroup) {
				obj.State = filtersSet.Contains (obj.GroupElement) ? true : false;
			}
		}
		// When the only filter is Gallery, the all-select button is switched off.
		if (filters != null && filters.Length == 1 && filtersSet.Contains (CardFilterGroup.Element.Gallery)) {
			btnAllSelect.SafeActive (false);
		}
	}

	#region EnhanceComposeListController

	public void SetData(AppDefine.SortFilter.Card workFilterStruct , Action<AppDefine.SortFilter.Card> action)
	{
		sortFilterStruct.sortId          = workFilterStruct.sortId;
		sortFilterStruct.attrRare         = workFilterStruct.attrRare;
		sortFilterStruct.group           = workFilterStruct.group;
		// The lists are shared by reference; OnDecideButton replaces them with new lists rather
		// than editing them.
		sortFilterStruct.charaList       = workFilterStruct.charaList;
		sortFilterStruct.isAllCard       = workFilterStruct.isAllCard;
		sortAction = action;
		btnAllSelect.BtnInit(AllSelectButtonAction);

		Dictionary<int, MstTalentSortFilterData> filterList = Cache.mst.GetTalentSortFilterList(1);
		foreach(var workFilter in filterList)
		{
			GameObject groupObject = ObjectManager.Instantiate(groupToggle, rootGroupList);
			CharaGroupDataView charaGroupDataView = groupObject.GetComponent<CharaGroupDataView>();
			if(charaGroupDataView != null)
			{
				// An empty or null group list turns every toggle on. GroupFilterInit later
				// overwrites this, treating listed ids as off.
				bool isOn = sortFilterStruct.group == null || sortFilterStruct.group.Count == 0 ? true : sortFilterStruct.group.Contains(workFilter.Key);
				charaGroupDataView.SetData(Cache.mst.GetCharaGroup(workFilter.Key), isOn,OnToggleButton);
				groupFilter.Add(workFilter.Key, charaGroupDataView);
			}
		}
	}

	/// <summary>
	/// ビューが初期化された時に呼ばれます.
	/// </summary>
	override protected void ViewActionInstantiate()
	{
		if (btnAllCard != null) { btnAllCard.BtnInit (OnAllCardButton); }
		if (btnGetCard != null) { btnGetCard.BtnInit (OnGetCardButton); }
		// Restores the all-cards or owned-only scope; both the toggles and the buttons are kept in
		// step.
		if (sortFilterStruct.isAllCard)
			OnAllCardButton();
		else
			OnGetCardButton();

		// ソートボタン
		foreach (var obj in this.arraySortButton) {
			// The button whose sortId matches the stored one is highlighted and becomes selectSort
			// before every button gets the selection callback.
			if(obj.sortId == sortFilterStruct.sortId)
				SelectStateAction(obj);
			obj.SetData (this.SelectStateAction);
		}

		// 属性レアボタン
		AttriRareFilterInit(sortFilterStruct.attrRare);

		//グループ
		GroupFilterInit(sortFilterStruct.group);

		charaToggleList = new List<CharaToggleDataViewController>();
		foreach (var obj in Cache.mst.chara.Values)
		{
			MstCharaData mChara = obj;
			// Characters whose main group has no toggle are skipped, so they cannot be filtered
			// here.
			if(!groupFilter.ContainsKey(mChara.mainGroupId)) continue;
			PrefabBehaviour.Load<CharaToggleDataViewController> ("Prefabs/Common/Parts/CharaToggleDataView", this.gmoCharaViewParent,(CharaToggleDataViewController charaView)=>{
				charaView.InitDataView(mChara);
				charaView.ViewWillApper();

				// charaList holds excluded ids: a null or empty list checks every character,
				// otherwise only those not listed are checked.
				charaView.ToggleCheck((sortFilterStruct.charaList == null || sortFilterStruct.charaList.Count == 0) ? true : !sortFilterStruct.charaList.Contains(mChara.charaId));
				charaToggleList.Add(charaView);
			});
		}
		this.ViewInstantiated ();
	}
	#endregion

	void OnAllCardButton ()
	{
		togAllCard.isOn = true;
		togGetCard.isOn = false;
		sortFilterStruct.isAllCard = true;
		btnAllCard.State = true;
		btnGetCard.State = false;
	}

	void OnGetCardButton ()
	{
		togAllCard.isOn = false;
		togGetCard.isOn = true;
		sortFilterStruct.isAllCard = false;
		btnAllCard.State = false;
		btnGetCard.State = true;
	}

	/// <summary>
	/// Passed to every group toggle as its change callback.
	/// </summary>
	void OnToggleButton ()
	{
		GroupFilterChecker();
	}

	IEnumerator listRemake()
	{
		yield return new WaitForSeconds(0.1f);
		GroupFilterChecker();
	}

	/// <summary>
	/// Overrides individual choices: each character is checked exactly when its group toggle is on,
	/// so one with no group toggle ends unchecked.
	/// </summary>
	void GroupFilterChecker()
	{
		if(charaToggleList != null)
		{
			foreach(var obj in charaToggleList)
			{
				int groupId = obj.groupId;
				obj.ToggleCheck(false);
				if(groupFilter.ContainsKey(groupId))
					if(groupFilter[groupId].isOn)
					{
						obj.ToggleCheck(true);
					}
			}
		}
	}

	/// <summary>
	/// Bits 1 through 128 map in order to Love, Power, Cool, Rare1 to Rare4 and Arousal; for
	/// example, 5 turns on Love and Cool, and 136 turns on Rare1 and Arousal.
	/// </summary>
	void AttriRareFilterInit(int localBit)
	{
		int bit = 0;
		bit = localBit & 1;
		togLove.isOn = bit == 1 ? true : false;
		bit = localBit & 2;
		togPower.isOn = bit == 2 ? true : false;
		bit = localBit & 4;
		togCool.isOn = bit == 4 ? true : false;
		bit = localBit & 8;
		togRare1.isOn = bit == 8 ? true : false;
		bit = localBit & 16;
		togRare2.isOn = bit == 16 ? true : false;
		bit = localBit & 32;
		togRare3.isOn = bit == 32 ? true : false;
		bit = localBit & 64;
		togRare4.isOn = bit == 64 ? true : false;
		bit = localBit & 128;
		togArousal.isOn = bit == 128 ? true : false;
	}

	/// <summary>
	/// The inverse of AttriRareFilterInit, so a mask read and written back is unchanged.
	/// </summary>
	int AttriRareFilterSetting()
	{
		int bit = 0;
		if(togLove.isOn) {bit +=1;}
		if(togPower.isOn) {bit +=2;}
		if(togCool.isOn){bit +=4;}
		if(togRare1.isOn){bit +=8;}
		if(togRare2.isOn){bit +=16;}
		if(togRare3.isOn){bit +=32;}
		if(togRare4.isOn){bit +=64;}
		if(togArousal.isOn){bit +=128;}

		return bit;
	}

	/// <summary>
	/// The stored list holds excluded groups: listed ids are switched off, and a null list switches
	/// all on.
	/// </summary>
	void GroupFilterInit(List<int> groupList)
	{
		foreach(var work in groupFilter.Values)
		{
			int id = work.groupId;
			if(groupList == null || !groupList.Contains(id))
			{groupFilter[id].isOn = true;}
			else
			{groupFilter[id].isOn = false;}
		}
	}
	/// <summary>
	/// DecideButtonを押した時に呼ばれます
	/// </summary>
	public override void OnDecideButton()
	{
		List<int> charaIdList = new List<int>();
		foreach(var obj in charaToggleList)
		{
			// Unchecked characters are collected, which keeps the exclusion meaning used when the
			// toggles were restored.
			if(!obj.togChara.isOn)
			{
				charaIdList.Add(obj.chara.charaId);
			}
		}
		
		List<int> groupIdList = new List<int>();
		foreach(KeyValuePair<int, CharaGroupDataView> IdList in groupFilter)
		{
			if(!IdList.Value.isOn)
			{
				groupIdList.Add(IdList.Key);
			}
		}

		int retMask = AttriRareFilterSetting ();

		// Without a callback nothing is written back, but the modal still closes.
		if (this.sortAction != null) {
			this.sortFilterStruct.sortId   = this.selectSort.sortId;
			this.sortFilterStruct.attrRare = retMask;
			this.sortFilterStruct.charaList = charaIdList;
			this.sortFilterStruct.group    = groupIdList;
			this.sortAction (this.sortFilterStruct);
		}
		this.HideModal ();
	}

	/// <summary>
	/// CancelButtonを押した時に呼ばれます
	/// </summary>
	public override void OnCancelButton()
	{
		this.HideModal ();
	}

	private void SelectStateAction(SortButton button)
	{
		// Single selection: the previous button goes back to the unselected sprite before the new
		// one is marked.
		if (null != this.selectSort) {
			this.selectSort.ChangeImage (this.sprNotSelect);
		}
		this.selectSort = button;
		button.ChangeImage (this.sprSelect);
	}

	public void AllSelectButtonAction()
	{
		if (isAllSelectFilter)
		{
			// Clearing switches off every group and listed toggle and relabels the button to
			// select all.
			foreach(var work in groupFilter.Values)
			{
				work.isOn = false;
			}

			foreach(Toggle obj in togAllList)
			{
				obj.isOn = false;
			}
			imgAllSelect.sprite = sprAllSelect;
			txtAllSelect.SetLabel(AppTextData.GetText("Common", 3001));
		}
		else
		{
			foreach(var work in groupFilter.Values)
			{
				work.isOn = true;
			}

			foreach(Toggle obj in togAllList)
			{
				obj.isOn = true;
			}
			imgAllSelect.sprite = sprAllCancel;
			txtAllSelect.SetLabel(AppTextData.GetText("Common", 3002));
		}

		// Character toggles are re-derived from the new group states before the mode flips.
		GroupFilterChecker();
		isAllSelectFilter = !isAllSelectFilter;
	}
}
