/// <summary>
/// デバッグでテストプレイするときのソウル値（0..20000）
/// </summary>
public static class DebugTestPlayGame
{
	/// <summary>
	/// Static and shared by all callers; each starts at 0 until set.
	/// </summary>
	public static int testRedSoul;
	public static int testBlueSoul;
	public static int testGreenSoul;
}
