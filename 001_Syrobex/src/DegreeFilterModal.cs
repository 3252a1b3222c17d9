/*
 * Builds and runs the filter modal for the title list, turning a copied filter struct into toggles
 * and back. SetData copies the incoming filter, keeps the callback and creates one group toggle
 * per master group entry, so it must run before ViewActionInstantiate, which needs groupFilter to
 * choose characters. ViewActionInstantiate then applies the stored filter to the status buttons,
 * group toggles and one loaded character toggle per master character whose main group has a
 * toggle. Group and character id lists hold excluded ids: an unchecked toggle adds its id on
 * decide, and the updated struct goes to the callback before the modal hides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 称号リストの並び替えモーダル
/// </summary>
public class DegreeFilterModal : SortFilterModalControllerBase {
	/// <summary> 表示状態のフラグ定義 </summary>
	const int ALL = 0, GET = 1, NOT_GET = 2;

	[Header("所持状態")]
	[SerializeField	, DisplayName("所持状態ボタングループ")]
	private ButtonComponent[] btnStatus;

	[Header("グループ関連")]
	[SerializeField, DisplayName("グループボタン")]
	public GameObject groupToggle;
	[SerializeField, DisplayName("グループの親")]
	public Transform rootGroupList;
	[SerializeField, DisplayName("CharaView親")]
	private Transform gmoCharaViewParent;
	[Header("フィルターグループ")]
	[SerializeField]
	private UnityEngine.UI.Toggle togEvent;
	[SerializeField]
	private UnityEngine.UI.Toggle togOther;

	/// <summary>
	/// Keyed by group id and filled by CreateGroupList; Dictionary.Add throws on a duplicate key,
	/// so the list is meant to be built once per instance.
	/// </summary>
	protected Dictionary<int, CharaGroupDataView> groupFilter = new Dictionary<int, CharaGroupDataView>();
	private Dictionary<int,MstTalentSortFilterData> groupFilterData = new Dictionary<int, MstTalentSortFilterData>();
	private List<CharaToggleDataView> charaToggleList;
	/// <summary>
	/// Receives the updated filter struct from OnDecideButton; if it is null, decide only closes
	/// the modal.
	/// </summary>
	private Action<AppDefine.SortFilter.Degree> sortAction;
	private AppDefine.SortFilter.Degree sortFilterStruct = new AppDefine.SortFilter.Degree();

	public void SetData(AppDefine.SortFilter.Degree workFilterStruct, Action<AppDefine.SortFilter.Degree> action) {
		sortFilterStruct.Copy(workFilterStruct);
		sortAction = action;
		CreateGroupList(sortFilterStruct.groupIds);
		return;
	}

	protected override void ViewActionInstantiate() {
		btnAllSelect.BtnInit(AllSelectButtonAction);
		//フィルタを反映
		if(sortFilterStruct.groupIds == null || sortFilterStruct.groupIds.Count == 0) {
			if(sortFilterStruct.charaIds == null || sortFilterStruct.charaIds.Count == 0) {
				isAllSelectFilter = false;
			} else {
				isAllSelectFilter = true;
			}
		} else {
			isAllSelectFilter = true;
		}
		SettingAllSelectButton(isAllSelectFilter);

		//フィルターグループ
		this.togEvent.isOn	= !sortFilterStruct.isEvent;
		this.togOther.isOn	= !sortFilterStruct.isOther;
		
		//所持状態
		btnStatus[ALL].State = sortFilterStruct.isAll;
		btnStatus[GET].State = sortFilterStruct.isGet;
		btnStatus[NOT_GET].State = sortFilterStruct.isNotGet;

		// The index is copied into idx so each lambda keeps its own value instead of sharing the
		// loop variable.
		for (int i=0; i<btnStatus.Length; i++) {
			int idx = i;
			btnStatus[i].BtnInit(()=>OnStatusButtonClick(idx));
		}
		GroupFilterInit(sortFilterStruct.groupIds);

		List<MstCharaData> charaDataList = new List<MstCharaData>();
		charaToggleList = new List<CharaToggleDataView>();
		foreach(var v in Cache.mst.chara.Values) {
			// Only characters whose main group got a toggle in CreateGroupList are listed.
			if(groupFilter.ContainsKey(v.mainGroupId)) {
				charaDataList.Add(v);
			}
		}
		// Sorted by ascending orderNo, so toggle load requests are made in that order.
		charaDataList.Sort((a,b)=>{return a.orderNo - b.orderNo;});
		foreach(var charaData in charaDataList) {
			PrefabBehaviour.Load<CharaToggleDataView>("Prefabs/Common/Parts/CharaToggleDataView", gmoCharaViewParent, (charaView)=>{
				charaView.InitDataView(charaData);
				charaView.ViewWillApper();
				// A null or empty exclusion list checks every character; otherwise a character is
				// checked unless its id is listed.
				charaView.ToggleCheck((sortFilterStruct.charaIds == null || sortFilterStruct.charaIds.Count == 0) ? true : !sortFilterStruct.charaIds.Contains(charaData.charaId));
				// charaToggleList grows only as each load callback runs, so it holds just the
				// views loaded so far.
				charaToggleList.Add(charaView);
			});
		}
		base.ViewActionInstantiate();
	}
	/// <summary>
	/// Radio-style selection: the clicked index becomes the only true state among the three
	/// buttons.
	/// </summary>
	private void OnStatusButtonClick(int status) {
		btnStatus[ALL].State = status == ALL;
		btnStatus[GET].State = status == GET;
		btnStatus[NOT_GET].State = status == NOT_GET;
	}
	/// <summary>
	/// Rebuilds every character toggle from its group: on only when that group has a toggle and it
	/// is on, so individual character choices are dropped.
	/// </summary>
	protected void ChangedGroupFilter() {
		//グループのフィルターが変更された時にキャラのフィルターを更新
		if (charaToggleList != null)
		{
			foreach (var v in charaToggleList)
			{
				int id = v.groupId;
				v.ToggleCheck(false);
				if (groupFilter.ContainsKey(id) && groupFilter[id].isOn)
				{
					v.ToggleCheck(true);
				}
			}
		}
	}
	protected void CreateGroupList(List<int> group) {
		if(rootGroupList != null) {
			// Each entry in the returned dictionary yields one group toggle, keyed by the entry's
			// key.
			groupFilterData = Cache.mst.GetTalentSortFilterList(5);
			foreach (var v in groupFilterData) {
				GameObject gmo	= Syrobex.ObjectManager.Instantiate(groupToggle, rootGroupList);
				CharaGroupDataView groupView = gmo.GetComponent<CharaGroupDataView>();
				if(null != groupView) {
					// With a null or empty list every group starts on; GroupFilterInit later sets
					// isOn again from the same list.
					bool isFilter = (group == null || group.Count == 0) ? true : group.Contains(v.Key);
					groupView.SetData(Cache.mst.GetCharaGroup(v.Key), isFilter, ChangedGroupFilter);
					groupFilter.Add(v.Key, groupView);
					// The group toggle also joins the base class's togAllList.
					togAllList.Add(groupView.toggle);
				}
			}
		}
	}
	/// <summary>
	/// groupList holds excluded ids, so a listed id turns its toggle off; a null list turns every
	/// toggle on, as an empty list does.
	/// </summary>
	protected void GroupFilterInit(List<int> groupList) {
		foreach(CharaGroupDataView view in groupFilter.Values) {
			int id = view.groupId;
			if(groupFilter.ContainsKey(id)) {
				if(groupList == null || !groupList.Contains(id)) {
					groupFilter[id].isOn = true;
				} else {
					groupFilter[id].isOn = false;
				}
			}
		}
	}
	/// <summary>
	/// Any unchecked character or group toggle becomes an excluded id, so all-checked toggles
	/// produce empty lists.
	/// </summary>
	public override void OnDecideButton() {
		List<int> charaIds = new List<int>();
		foreach(var v in charaToggleList) {
			if(!v.togChara.isOn) {
				charaIds.Add(v.chara.charaId);
			}
		}
		List<int> groupIds = new List<int>();
		foreach(var v in groupFilter) {
			if(!v.Value.isOn) {
				groupIds.Add(v.Key);
			}
		}
		if(sortAction != null) {
			sortFilterStruct.charaIds = charaIds;
			sortFilterStruct.groupIds = groupIds;
			sortFilterStruct.isEvent = !togEvent.isOn;
			sortFilterStruct.isOther = !togOther.isOn;
			sortFilterStruct.isAll		= btnStatus[ALL].State;
			sortFilterStruct.isGet		= btnStatus[GET].State;
			sortFilterStruct.isNotGet 	= btnStatus[NOT_GET].State;
			sortAction(sortFilterStruct);
		}
		base.HideModal();
	}
	public override void OnCancelButton() {
		base.HideModal();
	}
	/// <summary>
	/// After the base class sets all toggles, the character toggles are rebuilt to match the
	/// groups.
	/// </summary>
	protected override void SetAllSelectButton(bool isSelect)
	{
		base.SetAllSelectButton(isSelect);
		ChangedGroupFilter();
	}
}
