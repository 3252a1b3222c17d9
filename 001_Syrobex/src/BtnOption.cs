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
	public BtnOption(string name, int seId, System.Action action)
	{
		this.name = name;
		this.seId = seId;
		this.action = action;
	}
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
