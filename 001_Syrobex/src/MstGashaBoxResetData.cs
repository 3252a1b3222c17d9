/// <summary>
/// BOXガシャのリセット対象(m_gacha_box_reset)の一行。引くと箱をリセットできるラインナップ番号。
/// </summary>
public class MstGashaBoxResetData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Matches MstGashaBoxData.resetId.
	/// </summary>
	public int resetId	{ get { return (int)appData["reset_id"]; } }		// リセットID
	/// <summary>
	/// Compared with MstGashaBoxLineUpData.lineupNo to find the entries that allow a reset.
	/// </summary>
	public int linupNo	{ get { return (int)appData["lineup_no"]; } }		// ラインナップ番号

	public MstGashaBoxResetData( AppData appData )
	{
		this.appData = appData;
	}
}
