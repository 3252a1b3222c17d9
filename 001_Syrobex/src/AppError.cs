/// <summary>
/// アプリ内エラー定義
/// コード・タイトル・メッセージと、ダイアログを閉じた後の扱い(Type)を持つ。
/// 画面表示用の定義は DEFINE_APP.ERROR、データ読み出しの失敗はここに並ぶ。
/// </summary>
public class AppError
{
	/// <summary>
	/// ダイアログを閉じた後の扱い
	/// </summary>
	public enum Type
	{
		/// <summary> 閉じたらアプリを再起動する </summary>
		RebootModal,
		/// <summary> 閉じたらそのまま続ける </summary>
		ResumeModal,
	}

	public string code { get; private set; }
	public string title { get; private set; }
	public string message { get; private set; }
	public Type type { get; private set; }

	public AppError(string code, string title, string message, Type type)
	{
		this.code = code;
		this.title = title;
		this.message = message;
		this.type = type;
	}

	/// <summary> AppData: 日時に変換できない値 </summary>
	public static AppError FE11100 = new AppError("FE11100", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> TreeData: Mapへの代入値が不正 </summary>
	public static AppError FE11110 = new AppError("FE11110", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> TreeData: Map以外へのキー代入 </summary>
	public static AppError FE11111 = new AppError("FE11111", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> TreeData: Arrayへの代入値が不正 </summary>
	public static AppError FE11112 = new AppError("FE11112", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> TreeData: Array以外への添字代入 </summary>
	public static AppError FE11113 = new AppError("FE11113", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> TreeData: 添字が範囲外 </summary>
	public static AppError FE11114 = new AppError("FE11114", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> MiniJsonData: Map以外をキーで参照 </summary>
	public static AppError FE11120 = new AppError("FE11120", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> MiniJsonData: Array以外を添字で参照 </summary>
	public static AppError FE11121 = new AppError("FE11121", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> SQLiteData: Map以外をキーで参照 </summary>
	public static AppError FE11140 = new AppError("FE11140", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
	/// <summary> SQLiteData: Array以外を添字で参照 </summary>
	public static AppError FE11141 = new AppError("FE11141", "システムエラー", "システムエラーが発生しました。", Type.RebootModal);
}
