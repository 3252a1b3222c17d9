/*
 * A debug modal that wires six buttons to different input triggers. It shows the name of whichever
 * trigger fired last and also writes it to the debug log. Each handler only passes its own text to
 * SetLog.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class DebugButtonTestModalController : ModalController
{
	[SerializeField]
	private ButtonComponentPlual btnClick = null;

	[SerializeField]
	private ButtonComponentPlual btnOverOut = null;

	[SerializeField]
	private ButtonComponentPlual btnLongHold = null;

	[SerializeField]
	private ButtonComponentPlual btnButtonDown = null;

	[SerializeField]
	private ButtonComponentPlual btnButtonRelease = null;

	[SerializeField]
	private ButtonComponentPlual btnDoubleClick = null;


	[SerializeField]
	private Text logText = null;


	protected override void ViewActionWillApper()
	{
		// Each button is optional, and an unassigned one is skipped.
		if( btnClick != null)
		{
			btnClick.BtnInit( OnClick);
		}
		if( btnOverOut != null)
		{
			// btnOverOut gets two handlers, one for the over trigger and one for the out trigger.
			btnOverOut.BtnInit( OnMouseOver, ButtonComponent.Trigger.OnMouseOver);
		}
		if( btnOverOut != null)
		{
			btnOverOut.BtnInit( OnMouseOut, ButtonComponent.Trigger.OnMouseOut);
		}
		if( btnLongHold != null)
		{
			btnLongHold.BtnInit( OnLongHold, ButtonComponent.Trigger.OnLongHold);
		}
		if( btnButtonDown != null)
		{
			btnButtonDown.BtnInit( OnButtonDown, ButtonComponent.Trigger.OnButtonDown);
		}
		if( btnButtonRelease != null)
		{
			btnButtonRelease.BtnInit( OnButtonRelease, ButtonComponent.Trigger.OnRelease);
		}
		if( btnDoubleClick != null)
		{
			btnDoubleClick.BtnInit( OnDoubleClick, ButtonComponent.Trigger.OnDoubleClick);
		}

		// Base is called only after all the buttons are set up.
		base.ViewActionWillApper();
	}


	private void OnClick()
	{
		SetLog( "OnClick");
	}

	private void OnMouseOver()
	{
		SetLog( "btnMouseOver");
	}

	private void OnMouseOut()
	{
		SetLog( "btnMouseOut");
	}

	private void OnLongHold()
	{
		SetLog( "btnLongHold");
	}

	private void OnButtonDown()
	{
		SetLog( "btnButtonDown");
	}

	private void OnButtonRelease()
	{
		SetLog( "btnButtonRelease");
	}

	private void OnDoubleClick()
	{
		SetLog( "btnDoubleClick");
	}


	private void SetLog( string text)
	{
		// The label is blanked first and the text is set 0.1 seconds later, so the same message
		// fired twice still shows as a visible change.
		logText.SetLabel( string.Empty);
		CallbackWaitForSeconds( ()=>logText.SetLabel( text), 0.1f);
		AppDebug.Log( text, "Develop");
	}
}
