/// <summary>
/// プレゼントの受け取りで返る1件。受け取り結果の一覧としてだけ渡される。
/// </summary>
public class UserPresentItem
{
}
