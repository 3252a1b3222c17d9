/*
 * Page display option for the other-contents screen; both constructors have empty bodies.
 */
using UnityEngine;
using Syrobex;

/// <summary>
/// その他コンテンツ画面に遷移する際に必要な情報を管理
/// </summary>
public class OtherPageDisplayOption : PageDisplayOption
{
	public OtherPageDisplayOption()
	{
	}
	public OtherPageDisplayOption(AppData appData)
	{
	}

}
