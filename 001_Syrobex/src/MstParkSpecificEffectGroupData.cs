/// <summary>
/// ツキノデートのスペシャルの施設毎の効果(m_park_specific_effect_group)の一行。
/// </summary>
public class MstParkSpecificEffectGroupData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int effectGroupId	{ get { return (int)appData["effect_group_id"]; } }		// 効果のグループ
	public int parkAttractionId	{ get { return (int)appData["park_atraction_id"]; } }	// 施設ID
	/// <summary>
	/// A whole-number percentage, so 20 means a 20% score increase at parkAttractionId; rows
	/// sharing effectGroupId give the values for each attraction.
	/// </summary>
	public int scorePercent		{ get { return (int)appData["score_percent"]; } }		// スコアアップ率(%)

	public MstParkSpecificEffectGroupData( AppData appData )
	{
		this.appData = appData;
	}
}
