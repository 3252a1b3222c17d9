/// <summary>
/// データを表示するビューの基底.
/// </summary>
public class BaseDataView : PrefabBehaviour
{
	/// <summary>
	/// 表示する.
	/// </summary>
	public void Show()
	{
		ViewWillApper();
	}
}
