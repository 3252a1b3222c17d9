/// <summary>
/// 定義マスタ(m_define)の一行。name で引く設定値で、value は文字列のまま持つ。
/// </summary>
public class MstDefineData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public string value { get { return (string)appData["value"]; } }	// 設定値
	// 設定値を数値として読む
	public int Int { get { return int.Parse( value ); } }

	public MstDefineData( AppData appData )
	{
		this.appData = appData;
	}
}
