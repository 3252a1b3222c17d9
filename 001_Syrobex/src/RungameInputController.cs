/*
 * Turns touches into a six-slot input state for the run game and raises a tap event on button
 * presses. Awake creates the input source and the slot array and sets up the tap buttons with the
 * main camera. Each UpdateInputState call then clears the slots and tests every active input's
 * world position against the down and up buttons. Callers read the slots through GetRungameInput
 * after updating.
 */
using System;
using UnityEngine;

public class RungameInputController : MonoBehaviour
{
	public enum TOUCH_BUTTON
	{
		NONE,
		BTN_UP,
		BTN_DOWN
	}

	public enum TYPE
	{
		IDLE,
		PRESS,
		HOLDING
	}

	public enum FLICK
	{
		NONE,
		LEFT,
		RIGHT,
		UP,
		DOWN
	}

	[SerializeField]
	private RungameTapButton[] downButtons;

	[SerializeField]
	private RungameTapButton[] upButtons;

	private const float FLICK_TRESHOLD = 0.02f;

	private IRungameInput inputInstance;

	private RungameInputController.TYPE inputType;

	private Vector3 prevPos;

	private RungameInputController.TYPE leftButtnState;

	private RungameInputController.TYPE prevLeftButtonState;

	private RungameInputController.TYPE rightButtonState;

	private RungameInputController.TYPE prevRightButtonState;

	private RungameInputController.TYPE[] inputLines;

	/// <summary>
	/// Each event starts with an empty delegate, so it can be raised with no subscribers and no
	/// null check.
	/// </summary>
	public event Action<RungameInputController.FLICK> EventInputFlick = delegate
	{
	};

	public event Action<RungameInputController.TOUCH_BUTTON> EventOnTapButton = delegate
	{
	};

	public event Action EventOnLeftButton = delegate
	{
	};

	public event Action EventOnRightButton = delegate
	{
	};

	public event Action EventOnDoubleButton = delegate
	{
	};

	/// <summary>
	/// Awake must run before UpdateInputState or ResetInputLine, since both read inputLines. Both
	/// serialized button arrays must be assigned, or the loops throw.
	/// </summary>
	private void Awake()
	{
		if (this.inputInstance == null)
		{
			this.inputInstance = new RungameInput();
		}
		this.inputType = RungameInputController.TYPE.IDLE;
		// Six slots: indices 0 to 2 belong to the up buttons and 3 to 5 to the down buttons, split
		// at index 3 by the SetInputState methods.
		this.inputLines = new RungameInputController.TYPE[6];
		int count = this.downButtons.Length;
		for (int i = 0; i < count; i++)
		{
			this.downButtons[i].Initialize(Camera.main);
		}
		count = this.upButtons.Length;
		for (int j = 0; j < count; j++)
		{
			this.upButtons[j].Initialize(Camera.main);
		}
		this.ResetInputLine();
	}

	public void UpdateInputState()
	{
		// Clearing first means a slot reports PRESS or HOLDING only in a frame where an input is
		// on its button. A release writes nothing, so its slots stay IDLE.
		this.ResetInputLine();
		int inputCount = this.inputInstance.GetInputCount();
		// When several inputs hit the same group, the later index wins: a held touch at index 0
		// and a new press at index 1 on an up button leave slots 0 to 2 as PRESS.
		for (int i = 0; i < inputCount; i++)
		{
			if (this.inputInstance.IsInputBegan(i))
			{
				this.CheckInputTargetButton(i, RungameInputController.TYPE.PRESS);
			}
			else if (this.inputInstance.IsInput(i))
			{
				this.CheckInputTargetButton(i, RungameInputController.TYPE.HOLDING);
			}
			else if (this.inputInstance.IsInputRelease(i))
			{
				this.CheckInputTargetButton(i, RungameInputController.TYPE.IDLE);
			}
		}
	}

	/// <summary>
	/// Returns the live array, not a copy, so its contents change on the next UpdateInputState or
	/// ResetInputLine.
	/// </summary>
	public RungameInputController.TYPE[] GetRungameInput()
	{
		return this.inputLines;
	}

	public void ResetInputLine()
	{
		int count = this.inputLines.Length;
		for (int i = 0; i < count; i++)
		{
			this.inputLines[i] = RungameInputController.TYPE.IDLE;
		}
	}

	/// <summary>
	/// Splits by screen half instead of by buttons. On a 1280-wide screen, x = 700 is above 640 and
	/// selects the down slots and BTN_DOWN.
	/// </summary>
	private void CheckInputArea(int inputIndex, RungameInputController.TYPE input)
	{
		Vector3 inputPosition = this.inputInstance.GetInputPosition(inputIndex);
		float halfWidth = AppMgrs.screen.currentSize.x * 0.5f;
		RungameInputController.TOUCH_BUTTON touchButton = RungameInputController.TOUCH_BUTTON.NONE;
		if (inputPosition.x > halfWidth)
		{
			this.SetInputStateDown(input);
			touchButton = RungameInputController.TOUCH_BUTTON.BTN_DOWN;
		}
		else
		{
			this.SetInputStateUp(input);
			touchButton = RungameInputController.TOUCH_BUTTON.BTN_UP;
		}
		if (input == RungameInputController.TYPE.PRESS)
		{
			this.EventOnTapButton(touchButton);
		}
	}

	private void CheckInputTargetButton(int inputIndex, RungameInputController.TYPE input)
	{
		Vector3 inputScreenToWorldPos = this.inputInstance.GetInputScreenToWorldPos(Camera.main, inputIndex);
		RungameInputController.TOUCH_BUTTON touchButton = RungameInputController.TOUCH_BUTTON.NONE;
		// Both groups are tested, so a position inside both a down and an up button fills all six
		// slots. On PRESS the up check runs last, so BTN_UP is the one reported.
		if (this.OnButtonClick(this.downButtons, inputScreenToWorldPos))
		{
			this.SetInputStateDown(input);
			if (input == RungameInputController.TYPE.PRESS)
			{
				touchButton = RungameInputController.TOUCH_BUTTON.BTN_DOWN;
			}
		}
		if (this.OnButtonClick(this.upButtons, inputScreenToWorldPos))
		{
			this.SetInputStateUp(input);
			if (input == RungameInputController.TYPE.PRESS)
			{
				touchButton = RungameInputController.TOUCH_BUTTON.BTN_UP;
			}
		}
		if (touchButton != RungameInputController.TOUCH_BUTTON.NONE)
		{
			this.EventOnTapButton(touchButton);
		}
	}

	private bool OnButtonClick(RungameTapButton[] target, Vector3 pos)
	{
		int count = target.Length;
		for (int i = 0; i < count; i++)
		{
			if (target[i].CheckInRange(pos))
			{
				return true;
			}
		}
		return false;
	}

	private void SetInputState(int start, int max, RungameInputController.TYPE input)
	{
		for (int i = start; i < max; i++)
		{
			this.inputLines[i] = input;
		}
	}

	private void SetInputStateUp(RungameInputController.TYPE input)
	{
		int splitIndex = 3;
		for (int i = 0; i < splitIndex; i++)
		{
			// IDLE is never written here, so a release cannot undo a PRESS or HOLDING set by
			// another input in the same frame.
			if (input != RungameInputController.TYPE.IDLE)
			{
				this.inputLines[i] = input;
			}
		}
	}

	private void SetInputStateDown(RungameInputController.TYPE input)
	{
		int count = this.inputLines.Length;
		int splitIndex = 3;
		for (int i = splitIndex; i < count; i++)
		{
			if (input != RungameInputController.TYPE.IDLE)
			{
				this.inputLines[i] = input;
			}
		}
	}
}
