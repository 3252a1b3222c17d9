/// <summary>
/// ツキノデートの施設タイプ毎の運ボーナス(m_park_specific_effect_boost)の一行。
/// luck 以上の運で addScorePercent が足される。
/// </summary>
public class MstParkSpecificEffectBoostData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int attractionType	{ get { return (int)appData["attraction_type"]; } }		// 施設タイプ
	public int luck				{ get { return (int)appData["luck"]; } }				// 必要な運
	public int addScorePercent	{ get { return (int)appData["add_score_percent"]; } }	// 足すスコアアップ率(%)

	public MstParkSpecificEffectBoostData( AppData appData )
	{
		this.appData = appData;
	}
}
