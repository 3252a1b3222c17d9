/// <summary>
/// 称号データ
/// </summary>
public class MstLabelData
{
	public MstLabelData( AppData appData )
	{
		// Every getter casts on access, so a missing key throws when that property is read.
		this.appData = appData;
	}

	public AppData appData
	{ get; protected set; }

	/// <summary>
	/// 称号ID
	/// </summary>
	/// <value>The label identifier.</value>
	public int label_id
	{ get { return (int)this.appData[ "label_id" ]; } }

	/// <summary>
	/// 名前
	/// </summary>
	public string name
	{ get { return (string)this.appData[ "name" ]; } }

	/// <summary>
	/// DELフラグ
	/// </summary>
	public int delFlg
	{ get { return (int)this.appData[ "del_flg" ]; } }

	/// <summary>
	/// レビジョン
	/// </summary>
	public long revision
	{ get { return (long)this.appData[ "revision" ]; } }

	/// <summary>
	/// 作成日時
	/// </summary>
	public string createDate
	{ get { return (string)this.appData[ "create_date" ]; } }

	/// <summary>
	/// 更新日時
	/// </summary>
	public string updateDate
	{ get { return (string)this.appData[ "update_date" ]; } }
}
