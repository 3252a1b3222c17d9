/// <summary>
/// おねだり上限(m_scrounge)の一行。貢献の最大数毎に、サイズ別の受け取り上限を持つ。
/// </summary>
public class MstScrounge
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Four caps, one per size, read straight from the row; the class defines no order or
	/// comparison between sizes, so callers pick the column by size.
	/// </summary>
	public int scrounge_ss	{ get { return (int)appData["scrounge_ss"]; } }
	public int scrounge_s	{ get { return (int)appData["scrounge_s"]; } }
	public int scrounge_m	{ get { return (int)appData["scrounge_m"]; } }
	public int scrounge_l	{ get { return (int)appData["scrounge_l"]; } }

	public MstScrounge( AppData appData )
	{
		this.appData = appData;
	}
}
