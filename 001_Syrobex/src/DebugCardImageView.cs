/*
 * A card image with a button. SetData draws the card, keeps its master record in mstItem and
 * stores the action; the button passes this view to that action.
 */
using System;
using UnityEngine;

public class DebugCardImageView : CardImageView
{
	[SerializeField]
	private ButtonComponent button;

	private Action<DebugCardImageView> buttonAction;


	public MstCardData mstItem;


	private void Awake()
	{
		button.SetBtnInit( OnButton);
	}

	void OnButton()
	{
		if( buttonAction != null)
		{
			buttonAction( this);
		}
	}

	public void SetData( MstCardData data, Action<DebugCardImageView> action)
	{
		mstItem = data;
		InitCardImage( data);
		buttonAction = action;
	}
}
