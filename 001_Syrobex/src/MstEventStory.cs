/// <summary>
/// イベントストーリーマスタ(m_event_story)の一行。eventPt に達すると話が解放される。
/// </summary>
public class MstEventStory
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int eventId		{ get { return (int)appData["event_id"]; } }		// eventId
	/// <summary>
	/// mainStoryData looks this ID up in Cache.mst on every access instead of keeping the row.
	/// </summary>
	public int mainStoryId	{ get { return (int)appData["main_story_id"]; } }	// ストーリーID
	public int eventPt		{ get { return (int)appData["event_point"]; } }		// 解放に必要なポイント

	// ストーリーデータ
	public MstMainStoryData mainStoryData { get { return Cache.mst.GetMainStoryData( mainStoryId ); } }

	public MstEventStory( AppData appData )
	{
		this.appData = appData;
	}
}
