/// <summary>
/// ツキノデートのサイドストーリー(m_park_side_story)の一行。施設と2人のキャラの組で選ぶ。
/// </summary>
public class MstParkSideStoryData
{
	/// <summary>
	/// ストーリーの種類
	/// </summary>
	public enum STORY_TYPE
	{
		/// <summary>
		/// The explicit 1 matches the raw story_type value that storyType converts through
		/// SystemUtility.ConvertEnumVaule; any new member needs the number the row uses.
		/// </summary>
		RESULT = 1,	// 結果
	}

	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int parkAtractionId	{ get { return (int)appData["park_atraction_id"]; } }	// 施設ID
	/// <summary>
	/// The two character IDs are separate columns, and this class applies no ordering rule between
	/// them.
	/// </summary>
	public int charaId_1		{ get { return (int)appData["chara_id_1"]; } }			// キャラ1
	public int charaId_2		{ get { return (int)appData["chara_id_2"]; } }			// キャラ2
	public int sideStoryId		{ get { return (int)appData["side_story_id"]; } }		// サイドストーリーID
	// ストーリーの種類
	public STORY_TYPE storyType { get { return SystemUtility.ConvertEnumVaule<STORY_TYPE>( (int)appData["story_type"] ); } }

	public MstParkSideStoryData( AppData appData )
	{
		this.appData = appData;
	}
}
