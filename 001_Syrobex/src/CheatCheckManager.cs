/*
 * Takes the callbacks for three kinds of cheat detection: tampered memory values, injection and
 * time manipulation. Each one logs on the "Develop" channel and reports its own CHEAT_TYPE to
 * Cache.sysinfo.CheatDetected.
 */
#region Common

#endregion Common
#region Technical_Item


/*
 * チート検知処理が動く前提すべてに使う
 * ・ObscuredCheatingDetected：データのメモリ内容の改ざん検知
 * ・InjectioinDecected：icode（暗号化用のキー）実装
 * ・SpeedHacDetected：Unityのタイム操作対策
 */

public class CheatCheckManager : ContentsBehaviour<CheatCheckManager>
{
	/// <summary>
	/// Only declared here; nothing in this class writes it.
	/// </summary>
	public static bool isJailBroken = false;

	public CheatCheckManager()
	{
	}

	public void ObscuredCheatingDetected()
	{
		AppDebug.Log("ObscuredCheatingDetected", "Develop");
		Cache.sysinfo.CheatDetected(AppDefine.CHEAT_TYPE.OBSCURED);
	}

	public void InjectioinDecected()
	{
		AppDebug.Log("InjectioinDecected", "Develop");
		Cache.sysinfo.CheatDetected(AppDefine.CHEAT_TYPE.INJECTION);
	}

	public void SpeedHacDetected()
	{
		AppDebug.Log("SpeedHacDetected", "Develop");
		Cache.sysinfo.CheatDetected(AppDefine.CHEAT_TYPE.SPEED);
	}
}
#endregion Technical_Item
