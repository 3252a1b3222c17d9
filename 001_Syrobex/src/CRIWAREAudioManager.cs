/// <summary>
/// CRI（ADX2）の音の定義
/// </summary>
public static class CRIWAREAudioManager
{
	/// <summary>
	/// UIで鳴らすキュー。値は AppAudioManager.PlaySE に渡す SE の ID（DEFINE_SE）
	/// </summary>
	public enum ADX2_CUE_ID
	{
		SE_UI_DECESION = DEFINE_SE.DONE,		// 決定
		SE_UI_CANCEL = DEFINE_SE.CANCEL,		// キャンセル・閉じる
		SE_SYSTEM_WINDOW = DEFINE_SE.ERROR,		// システムメッセージを開く（ModalController のシステムモーダルと同じ音）
	}
}
