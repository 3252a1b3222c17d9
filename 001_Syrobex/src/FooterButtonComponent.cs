/*
 * Holds a page id for a footer button whose push handler does nothing.
 */
using UnityEngine;
using Syrobex;

/// <summary>
/// フッターボタンコンポーネント
/// </summary>
public class FooterButtonComponent : ContentsBehaviour
{
	public int pageId;

	public void OnPushFooterButton()
	{
	}
}
