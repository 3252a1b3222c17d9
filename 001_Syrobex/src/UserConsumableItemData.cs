/// <summary>
/// ユーザの消費アイテム。KVS に保存するときのキーを持つ(UserItemDataBase が読むキーと同じ)。
/// </summary>
public static class UserConsumableItemData
{
	public static class KEY
	{
		public const string ITEM_ID = "item_id";
		public const string ITEM_COUNT = "item_count";
	}
}
