/*
 * Event page that turns a configured group of objects on or off together and, when destroyed after
 * an error was reported, reopens the home top page.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventPageController : LivePageController
{
	/// <summary>表示切り替え対象</summary>
	[DisplayName("表示切り替え対象")][SerializeField] private List<GameObject> dispChangeList;

	protected override void OnDestroy()
    {
		// isError is raised by ViewErrorApper; the forced return home happens only at destruction.
		if(isError)	Syrobex.PageManager.ForceOpen("HOME_TOP", true);
		
	}
	
	public override void ViewErrorApper()
	{
		isError = true;
	}
	
	/// <summary>表示切り替え処理</summary>
	public void SetActive( bool isActive ){
		foreach( GameObject obj in dispChangeList ){
			obj.SafeActive( isActive );
		}
	}
}
