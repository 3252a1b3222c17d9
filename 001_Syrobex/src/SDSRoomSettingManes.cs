/*
 * A room variant that, each time the view is about to appear, hides two character groups and then
 * randomly shows one of them or neither. SetSDCharaGroup shows group 2 for 0, group 1 for 1, and
 * nothing for any other value.
 */
#region Namespace

using System;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

#endregion // Namespace

public class SDSRoomSettingManes :SDRoomView
{

	[SerializeField]
	[DisplayNameAttribute("グループ１")]
	private GameObject gmoGroup1;

	[SerializeField]
	[DisplayNameAttribute("グループ２")]
	private GameObject gmoGroup2;

	protected override void ViewActionWillApper()
	{
		gmoGroup1.SetActive(false);
		gmoGroup2.SetActive(false);

		// Random.Range with ints gives 0 through 8. So group 2 shows on 1 in 9 appearances, group
		// 1 on 1 in 9, and neither group on 7 in 9.
		SetSDCharaGroup(UnityEngine.Random.Range(0,9));

		base.ViewActionWillApper();
	}

	//イベント用配置の時に呼び出す
	public void SetSDCharaGroup(int num)
	{
		// This only activates a group and never hides the other one, so calling it with 0 and then
		// with 1 leaves both groups shown.
		switch(num)
		{
			case 0:
			{
				gmoGroup2.SetActive(true);
				break;
			}
			case 1:
			{
				gmoGroup1.SetActive(true);
				break;
			}
			default:
				break;

		}

	}
}
