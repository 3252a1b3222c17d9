/// <summary>
/// ツキノデートのスペシャルの対象キャラ(m_park_specific_chara_group)の一行。
/// </summary>
public class MstParkSpecificCharaGroupData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int charaGroupId	{ get { return (int)appData["chara_group_id"]; } }	// キャラグループ
	/// <summary>
	/// mCharaData resolves this ID through the master cache each time it is read; rows sharing
	/// charaGroupId make up one group.
	/// </summary>
	public int charaId		{ get { return (int)appData["chara_id"]; } }		// キャラID
	// キャラデータ
	public MstCharaData mCharaData { get { return Cache.mst.GetCharaData( charaId ); } }

	public MstParkSpecificCharaGroupData( AppData appData )
	{
		this.appData = appData;
	}
}
