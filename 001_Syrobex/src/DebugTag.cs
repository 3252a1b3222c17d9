/// <summary>
/// ログのタグ（AppDebug のタグと同じ）.
/// </summary>
public static class DebugTag
{
	public const string Develop = AppDebug.DEVELOP_TAG;
}
