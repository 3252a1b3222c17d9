using System;
/// <summary>
/// Label, sound cue id and handler for one modal button.
/// </summary>
public class BtnOption
{
	public string name { get; private set; }
	public int seId { get; private set; }
	public System.Action action { get; set; }
	public object data { get; private set; }
	public System.Action<object> objAction { get; set; }

	/// <summary>
	/// Button kinds as the callers name them, given as the seId of the button: the decide cue for a
	/// positive button, the cancel cue for one that closes or goes back, as GetDone/GetClose use.
	/// TYPE, ButtonType, BUTTON_TYPE and STYLE are this same list under the callers' names.
	/// </summary>
	public class BTNTAG
	{
		public const int POSITIVE = (int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_DECESION, OK = POSITIVE, DECIDE = POSITIVE, CENTER = POSITIVE, MIDDLE = POSITIVE, RED = POSITIVE;
		public const int NEGATIVE = (int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_CANCEL, CANCEL = NEGATIVE, CLOSE = NEGATIVE, BACK = NEGATIVE, PAGE_BACK = NEGATIVE, YELLOW = NEGATIVE, WHITE = NEGATIVE;
	}
	public class TYPE : BTNTAG { }
	public class ButtonType : BTNTAG { }
	public class BUTTON_TYPE : BTNTAG { }
	public class STYLE : BTNTAG { }

	/// <summary>
	/// Without a cue given, seId is 1, the tap sound that TapSEComponent plays by default.
	/// </summary>
	public BtnOption(string name, int seId = 1, System.Action action = null)
	{
		this.name = name;
		this.seId = seId;
		this.action = action;
	}
	public BtnOption(string name, System.Action action) : this(name, 1, action) { }
	public BtnOption(string name, int seId, object dat, System.Action<object> action)
	{
		this.name = name;
		this.seId = seId;
		this.data = dat;
		this.objAction = action;
	}

	/// <summary>
	/// Either handler may be null; both are settable, so both can run, action first.
	/// </summary>
	public virtual void Done()
	{
		if(null != action)
		{
			action();
		}
		if(null != objAction)
		{
			objAction(data);
		}
	}
	
	/// <summary>
	/// Presets that differ only in label and sound cue.
	/// </summary>
	static public BtnOption GetDone(System.Action action = null)
	{
		return new BtnOption("決定",(int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_DECESION,action);
	}
	
	static public BtnOption GetClose(System.Action action = null)
	{
		return new BtnOption("閉じる",(int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_CANCEL,action);
	}
	static public BtnOption GetCancel(System.Action action = null)
	{
		return new BtnOption("キャンセル",(int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_CANCEL ,action);
	}
}
