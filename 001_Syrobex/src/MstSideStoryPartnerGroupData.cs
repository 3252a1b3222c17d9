//----------------------------------------------------------------------------
// マスターデータ　サイドストーリーパートナーグループ情報
//----------------------------------------------------------------------------
public class MstSideStoryPartnerGroupData
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MstSideStoryPartnerGroupData"/> class.
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstSideStoryPartnerGroupData( AppData appData )
	{
		// Raw partner-group record; one row links one character to one group.
		this.appData = appData ;
	}


	/// <summary>
	/// ID
	/// </summary>
	/// <value>The identifier.</value>
	public int id
	{
		get
		{
			return (int)appData[ "id" ] ;
		}
	}


	/// <summary>
	/// パートナーグループID
	/// </summary>
	/// <value>The partner group identifier.</value>
	public int partnerGroupId
	{
		get
		{
			return (int)appData[ "partner_group_id" ] ;
		}
	}


	/// <summary>
	/// キャラID
	/// </summary>
	/// <value>The chara_id.</value>
	public int charaId
	{
		get
		{
			return (int)appData[ "chara_id" ] ;
		}
	}


	/// <summary>
	/// The app data.
	/// </summary>
	/// <value>The app data.</value>
	public AppData appData { get; protected set ; }
}
