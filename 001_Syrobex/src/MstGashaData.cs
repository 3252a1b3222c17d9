/// <summary>
/// ガシャマスタ(m_gacha)の一行。開催期間はガシャスケジュール(m_gacha_schedule)が持つ。
/// </summary>
public class MstGashaData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaId		{ get { return (int)appData["gacha_id"]; } }		// ガシャID
	public string name		{ get { return (string)appData["name"]; } }			// ガシャ名
	public int gachaRollId	{ get { return (int)appData["gacha_roll_id"]; } }	// 回す回数毎のデータ(m_gacha_roll)のID
	public bool isShowSchedule	{ get { return (bool)appData["is_show_schedule"]; } }	// 開催期間を出すか
	public bool isOddsDisplayFlg	{ get { return (bool)appData["is_odds_display"]; } }	// 提供割合を出すか
	/// <summary>
	/// One resource name feeds all three image getters below, and each inserts it into the format
	/// string for its image type, so changing the resource changes all three file names.
	/// </summary>
	private string resource	{ get { return (string)appData["resource"]; } }		// 画像名

	// ガシャトップのグループ画像、バナー、背景
	public string gashaFrontImage	{ get { return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_TOP_GROUP], resource ); } }
	public string gashaBannerImage	{ get { return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_BANNER], resource ); } }
	public string gashaBgImage		{ get { return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_BACKGROUND], resource ); } }

	/// <summary>
	/// 開催期間中か。スケジュールの無いガシャは開催していない。
	/// </summary>
	public bool inSchedule
	{
		get
		{
			// The schedule lives in a separate table keyed by gacha ID; a gacha with no schedule
			// row gets null here, and the null check turns that into false instead of an
			// exception.
			MstGashaScheduleData schedule = Cache.mst.GetGashaSchedule( gashaId );
			// The schedule holds its times as strings, so both are converted on every read before
			// the range check.
			return schedule != null && AppDateTime.IsWithIn( AppUtility.GetDateTime( schedule.validFrom ), AppUtility.GetDateTime( schedule.validTo ) );
		}
	}

	public MstGashaData( AppData appData )
	{
		this.appData = appData;
	}
}
