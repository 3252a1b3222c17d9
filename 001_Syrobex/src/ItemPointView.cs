/*
 * Stores an optional callback and calls it with null whenever the button is pressed.
 */
using System;
using UnityEngine;

public class ItemPointView : PrefabBehaviour
{
	private System.Action<MstCcnItemData> tapAction;

	public void Init(System.Action<MstCcnItemData> _tapAction = null)
	{
		tapAction = _tapAction;
	}

	public void OnButton()
	{
		if (tapAction != null)
		{
			tapAction(null);
		}
	}
}
