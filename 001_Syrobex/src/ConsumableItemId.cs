/// <summary>
/// 消費アイテムのアイテムID
/// </summary>
public static class ConsumableItemId
{
	/// <summary>
	/// Each constant's value repeats the number in its own name.
	/// </summary>
	public const int ID110001_エンジョイチケット = 110001;
	public const int ID120001_パークポイント = 120001;
}
