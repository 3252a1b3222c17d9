/// <summary>
/// イベント交換所のカテゴリ(m_event_exchange_category)の一行。
/// </summary>
public class MstExchangeCategoryData
{
	/// <summary>
	/// Both fields are cast from appData on each read; category_no must hold an int.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int no		{ get { return (int)appData["category_no"]; } }		// カテゴリ番号(MstExchangeData.categoryNo)
	public string name	{ get { return (string)appData["name"]; } }			// カテゴリ名

	public MstExchangeCategoryData( AppData appData )
	{
		this.appData = appData;
	}
}
