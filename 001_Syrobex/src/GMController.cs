/*
 * Prefab view whose view-action overrides only forward to the base class; Init writes an
 * error-level log on the "Develop" channel.
 */
using UnityEngine;
using Syrobex;

public class GMController : PrefabBehaviour
{
	public virtual void Init()
	{
		AppDebug.LogError("GMController.Init", "Develop");
	}

	override protected void ViewActionPrep()
	{
		base.ViewActionPrep();
	}

	override protected void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	override protected void ViewActionDidApper()
	{
		base.ViewActionDidApper();
	}

	override protected void ViewActionWillDisappear()
	{
		base.ViewActionWillDisappear();
	}
}
