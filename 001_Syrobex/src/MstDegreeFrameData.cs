/// <summary>
/// 称号フレームマスタ(m_decoration_frame)の一行。
/// </summary>
public class MstDegreeFrameData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Cast from appData on each read.
	/// </summary>
	public int orderNo { get { return (int)appData["order_no"]; } }		// 表示順

	public MstDegreeFrameData( AppData appData )
	{
		this.appData = appData;
	}
}
