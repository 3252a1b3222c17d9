/*
 * Wraps one park attraction row; releaseFrom is cast directly to DateTime, so the row must already
 * hold a DateTime rather than a string.
 */
using System;

/// <summary>
/// ツキノパークの施設(m_park_atraction)の一行。
/// </summary>
public class MstParkAttractionData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int attractionType		{ get { return (int)appData["attraction_type"]; } }	// 施設タイプ
	public DateTime releaseFrom		{ get { return (DateTime)appData["release_from"]; } }	// 開示する時刻

	public MstParkAttractionData( AppData appData )
	{
		this.appData = appData;
	}
}
