/*
 * Panel display option for the other-top screen; both constructors only defer to the base, and the
 * second passes its AppData on.
 */
using UnityEngine;
using Syrobex;

/// <summary>
/// その他トップ画面
/// </summary>
public class OtherTopPanelDisplayOption : PanelDisplayOption
{
	public OtherTopPanelDisplayOption()
	{
	}
	public OtherTopPanelDisplayOption(AppData param) : base(param)
	{
	}
}
