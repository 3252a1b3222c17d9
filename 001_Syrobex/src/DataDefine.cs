/// <summary>
/// データの定義
/// </summary>
public static class DataDefine
{
	/// <summary>
	/// テキストマスタのグループ名(AppTextData.GetText に渡す)
	/// </summary>
	public static class TEXT_KEY
	{
		public const string Map = TextDataNames.Map;
	}
}
