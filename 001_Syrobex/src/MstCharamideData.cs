/*
 * Wraps one row of the serial-code master and casts each field out of appData when it is read.
 * print_term_from and print_term_to must already hold DateTime values, or the cast throws.
 */
using System;

/// <summary>
/// キャラマイド(シリアルコード)マスタ(m_charamide)の一行。
/// </summary>
public class MstCharamideData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public string name			{ get { return (string)appData["name"]; } }				// 名前
	public bool isDisplay		{ get { return (bool)appData["is_display"]; } }			// 一覧に出すか
	// 印刷期間を出すか
	public bool isPrintTermDisplay	{ get { return (bool)appData["is_print_term_display"]; } }
	public DateTime printTermFrom	{ get { return (DateTime)appData["print_term_from"]; } }	// 印刷期間の開始
	public DateTime printTermTo		{ get { return (DateTime)appData["print_term_to"]; } }		// 印刷期間の終了
	public string resourcePrint	{ get { return (string)appData["resource_print"]; } }	// 印刷画像
	public string resourceIcon	{ get { return (string)appData["resource_icon"]; } }	// アイコン画像

	public MstCharamideData( AppData appData )
	{
		this.appData = appData;
	}
}
