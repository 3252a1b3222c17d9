/*
 * Fills one group's section of the character list. It sets the group name, then loads an icon view
 * for each group member whose master data allows entering the apartment, giving each the room map
 * and the tap callback. The loaded icons are collected in charaIconViewList, and isView tells
 * whether the list holds any.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// グループ別キャラ一覧プレハブ
/// </summary>
public class ApartmentSettingGroupCharaList : PrefabBehaviour
{
	[SerializeField]
	private Text txtGroupName;
	[SerializeField]
	private Transform trnCharaRoot;

	public List<ApartmentSettingCharaIconView> charaIconViewList = new List<ApartmentSettingCharaIconView>();
	public bool isView { get; private set; }

	public void SetCharaData(MstCharaGroupData groupData, Dictionary<int, MapRoomDataView> dicMapRoomCharaData, System.Action<UserCharaData> OnClickCharaIconView)
	{
		txtGroupName.SetLabel(groupData.groupName);

		charaIconViewList.Clear();
		var mstCharaList = Cache.mst.GetCharaGroupMemberByGroup(groupData.groupId);
		foreach (var data in mstCharaList)
		{
			var chara = Cache.mst.GetCharaData(data.charaId);
			var path = "Prefabs/Apartment/Parts/ApartmentSettingCharaIconView";
			// Members whose master data does not allow entering the apartment get no icon.
			if (chara.isEnterApartment)
			{
				PrefabBehaviour.Load<ApartmentSettingCharaIconView>(path, trnCharaRoot,
				(ApartmentSettingCharaIconView _view) =>
				{
					_view.SetData(chara, dicMapRoomCharaData, OnClickCharaIconView);
					_view.ViewWillApper();
					// Each icon is added to the list in the load callback, after SetData has set
					// it up.
					charaIconViewList.Add(_view);
				},
				Cache.CACHE_TYPE.PANEL);
			}
		}

		// False when no icon has been added to the list, for example for a group with no members
		// allowed in the apartment.
		isView = charaIconViewList != null && 0 < charaIconViewList.Count;
	}
}
