/// <summary>
/// プールの中のコンテンツ一つ: 番号、表示するデータ、生成したビュー（まだなければ null）.
/// </summary>
public class PoolPrefabContentsInfo
{
	public int idx;
	public object data;
	public PrefabBehaviour prefabComponent;
}
