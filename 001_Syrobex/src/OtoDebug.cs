/// <summary>
/// リズムゲームのデバッグ出力
/// </summary>
public static class OtoDebug
{
	public static void Log(string message)
	{
		AppDebug.Log(message);
	}
}
