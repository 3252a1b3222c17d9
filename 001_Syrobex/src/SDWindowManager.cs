/// <summary>
/// SD talk window buttons.
/// </summary>
public static class SDWindowManager
{
	/// <summary>
	/// Sound cue of a window button by what it does; REPEAT (read a story again) sounds as a decide.
	/// </summary>
	public static class BUTTON_ATTR
	{
		public const int REPEAT = (int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_DECESION;
	}
}
