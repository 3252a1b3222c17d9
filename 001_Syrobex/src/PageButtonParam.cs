/*
 * Holds a button's page name. The attribute on the field refers to the DrawPageList method by
 * name.
 */
#region Namespace

using UnityEngine;
using Syrobex;

#endregion // Namespae

public class	PageButtonParam : ContentsBehaviour, IButtonParam
{
	[CallFunctionAttribute("DrawPageList", false)]
	public string  pageName = string.Empty;

	protected void DrawPageList( Rect position )
	{
	}
}
