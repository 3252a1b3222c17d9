/// <summary>
/// プッシュ通知の受信設定.
/// </summary>
public class GrowthBeatManager : ContentsBehaviour<GrowthBeatManager>
{
	/// <summary>
	/// Last value given to SetPermission; starts false.
	/// </summary>
	private bool isPermission;

	/// <summary>
	/// プッシュ通知を受け取るか（オプションの設定と同じにする）.
	/// </summary>
	public void SetPermission(bool isPermission)
	{
		this.isPermission = isPermission;
		// Logged under the develop tag on every call.
		AppDebug.Log("GrowthBeatManager.SetPermission:" + isPermission, AppDebug.DEVELOP_TAG);
	}
}
