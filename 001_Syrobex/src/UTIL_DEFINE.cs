/// <summary>Util定義クラス</summary>
public static class UTIL_DEFINE {
	
	/// <summary>フォーマット文字・年</summary>
	public static readonly string FORMAT_YEAR = "{0}年";
	/// <summary>フォーマット文字・月</summary>
	public static readonly string FORMAT_MONTH = "{0}ヶ月";
	/// <summary>フォーマット文字・日</summary>
	public static readonly string FORMAT_DAY = "{0}日";
	/// <summary>フォーマット文字・時間</summary>
	public static readonly string FORMAT_HOUR = "{0}時間";
	/// <summary>フォーマット文字・分</summary>
	public static readonly string FORMAT_MINUTE = "{0}分";
}
