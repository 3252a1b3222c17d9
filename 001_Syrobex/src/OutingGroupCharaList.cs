/*
 * Builds one character group's row of outing icons by loading an icon prefab for each eligible
 * member and recording each loaded icon in a list. Icon taps go through the shared number checker
 * first and then to the optional callback. The badge setters walk that list, so they only reach
 * icons whose load callback has already run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class OutingGroupCharaList : PrefabBehaviour
{
	[SerializeField]
	private Text txtGroupName;
	[SerializeField]
	private Transform trnCharaRoot;


	private Action callback;
	private SelectIconNumber.NumberChecker numberChecker;

	public bool isView{ get; private set; }

	private List<OutingCharaIconView> _charaList = new List<OutingCharaIconView>();

	public List<OutingCharaIconView> CharaList
	{
		get{ return _charaList; }
	}


	/// <summary>
	/// Turns the badge on for every icon whose charaId is in list and off for all the others.
	/// </summary>
	public void SetSpecialStoryBadge(List<int> list)
	{
		foreach (var c in _charaList) {
			if (list.Contains (c.mCharaData.charaId)) {
				c.SetSpecialStoryBadge (true);
			} else {
				c.SetSpecialStoryBadge (false);
			}
		}
	}

	public void ResetSpecialStoryBadge()
	{
		foreach (var c in _charaList) {
			c.SetSpecialStoryBadge (false);
		}
	}


	public void InitCharaGroup(MstCharaGroupData groupData, SelectIconNumber.NumberChecker numberChecker)
	{
		txtGroupName.SetLabel (groupData.groupName);
		this.numberChecker = numberChecker;

		List<MstCharaGroupMemberData> charaGroupMemberList = Cache.mst.GetCharaGroupMemberByGroup(groupData.groupId);
		bool hasIcon = false;
		foreach (var member in charaGroupMemberList) {
			MstCharaData charaData = Cache.mst.GetCharaData (member.charaId);
			if (charaData != null) {
				UserCharaData uChara = Cache.user.GetUserChara (member.charaId);
				// Only members flagged isEnterApartment get an icon. An icon is selectable only if
				// the user has the character, and only then is its residence badge set from
				// isLiving.
				if (charaData.isEnterApartment == true) {
					hasIcon = true;
					PrefabBehaviour.Load<OutingCharaIconView> ("Prefabs/Outing/Parts/OutingCharaIconView", trnCharaRoot, (OutingCharaIconView _view) => {
						_charaList.Add (_view);
						SelectIconNumber.SelectData data = new SelectIconNumber.SelectData (charaData);
						data.selectable = (uChara != null);
						_view.InitIconView (data, BtnAction);
						if (uChara != null) {
							_view.SetInResidenceBadge (uChara.isLiving);
						}
						_view.ViewWillApper ();
					});
				}
			}
		}

		// isView is false when no icon was added, so callers can hide an empty group; it also
		// counts icons whose load has been requested but whose callback has not run yet.
		isView = hasIcon || (_charaList != null && _charaList.Count > 0);
	}


	/// <summary>
	/// Unlike SetSpecialStoryBadge, this only switches badges on; icons whose id is not in list
	/// keep their current state.
	/// </summary>
	public void SetInResidenceBadge(List<int> list)
	{
		foreach (var chara in _charaList) {
			if (list.Contains (chara.mCharaData.charaId)) {
				chara.SetInResidenceBadge (true);
			}
		}
	}

	public void SetCallback (Action callback)
	{
		this.callback = callback;
	}

	/// <summary>
	/// The selection goes to the number checker first, and then the callback runs if one was set.
	/// </summary>
	private void BtnAction(SelectIconView view)
	{
		numberChecker.SelectIcon (view);

		if (callback != null) {
			callback ();
		}
	}
}
