/*
 * Wraps one row of the event exchange table and reads each column by key and cast on every access.
 * Linked rows are looked up in the master cache each time they are read: item by item ID, and
 * costList by cost ID. inSession and isPastSesson compare the row's start and end times against
 * the app clock.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// イベント交換所の商品(m_event_exchange)の一行。point で交換し、cost_id の素材も要る。
/// </summary>
public class MstExchangeData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int exchangeId	{ get { return (int)appData["exchange_id"]; } }		// 交換ID
	public int eventId		{ get { return (int)appData["event_id"]; } }		// eventId
	public int categoryNo	{ get { return (int)appData["category_no"]; } }		// カテゴリ番号
	public int itemId		{ get { return (int)appData["item_id"]; } }			// 交換で得るアイテム
	public int itemNum		{ get { return (int)appData["num"]; } }				// 得る数
	public int point		{ get { return (int)appData["point"]; } }			// 必要なポイント
	private int costId		{ get { return (int)appData["cost_id"]; } }			// 必要な素材のID
	public int max			{ get { return (int)appData["max"]; } }				// 交換できる回数
	public bool isInfinity	{ get { return (bool)appData["is_infinity"]; } }	// 回数の制限なしか
	public int orderNo		{ get { return (int)appData["order_no"]; } }		// 表示順
	public string catchphrase	{ get { return (string)appData["catchphrase"]; } }	// キャッチコピー
	public DateTime validFrom	{ get { return (DateTime)appData["valid_from"]; } }	// 交換期間の開始
	private DateTime validTo		{ get { return (DateTime)appData["valid_to"]; } }		// 交換期間の終了

	// 得るアイテム
	public MstItemData item { get { return Cache.mst.GetItemData( itemId ); } }
	// 必要な素材
	public List<MstExchangeCostData> costList { get { return Cache.mst.GetExchangeCostList( costId ); } }
	// 交換期間中か
	public bool inSession { get { return AppDateTime.IsWithIn( validFrom, validTo ); } }
	// 交換期間が過ぎたか
	public bool isPastSesson { get { return AppDateTime.IsPast( validTo ); } }

	public MstExchangeData( AppData appData )
	{
		this.appData = appData;
	}
}
