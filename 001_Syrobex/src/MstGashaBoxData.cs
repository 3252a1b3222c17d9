/*
 * Wraps one box-gacha box row and reads its columns by key on each access. mstLinUpList fetches
 * the lineup rows for lineupId from the master cache every time it is read, so callers that
 * iterate it more than once should keep the returned list.
 */
using System.Collections.Generic;

/// <summary>
/// BOXガシャの箱(m_gacha_box)の一行。中身は lineup_id のラインナップ。
/// </summary>
public class MstGashaBoxData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaId	{ get { return (int)appData["gacha_id"]; } }		// ガシャID
	public int boxNo	{ get { return (int)appData["box_no"]; } }			// 箱の番号(1から)
	public int lineupId	{ get { return (int)appData["lineup_id"]; } }		// ラインナップID
	public int resetId	{ get { return (int)appData["reset_id"]; } }		// リセットできる景品のID
	// ラインナップ(番号順)
	public List<MstGashaBoxLineUpData> mstLinUpList { get { return Cache.mst.GetGashaBoxLineUpData( lineupId ); } }

	public MstGashaBoxData( AppData appData )
	{
		this.appData = appData;
	}
}
