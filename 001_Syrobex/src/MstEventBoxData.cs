/// <summary>
/// BOXガシャイベントマスタ(m_event_box)の一行。
/// </summary>
public class MstEventBoxData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Cast from appData on each read; a missing key throws only when the property is used.
	/// </summary>
	public int gashaItemId { get { return (int)appData["gacha_item_id"]; } }	// ガシャを引くイベントアイテム

	public MstEventBoxData( AppData appData )
	{
		this.appData = appData;
	}
}
