/// <summary>
/// Read-only view over one event live master record: each property casts the matching key of the
/// wrapped AppData on every read, so a missing key or a wrongly typed value shows up only when that
/// property is used.
/// </summary>
public class MstEventLive {
    public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int eventId		{ get { return (int)appData["event_id"]; } }						// eventId
	public int liveId		{ get { return (int)appData["live_id"]; } }							// ライブid
	public int tokenItemNum	{ get { return (int)appData["use_token_item_num"]; } }				// 消費トークン数
	public int ptGradeS 	{ get { return (int)appData["event_point_grade_s"]; } }				// ポイントグレードS
	public int ptGradeA 	{ get { return (int)appData["event_point_grade_a"]; } }				// ポイントグレードA
	public int ptGradeB 	{ get { return (int)appData["event_point_grade_b"]; } }				// ポイントグレードB
	public int ptGradeC 	{ get { return (int)appData["event_point_grade_c"]; } }				// ポイントグレードC

	/// <summary>
	/// マスタデータの初期化
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstEventLive(AppData appData) {
		// Nothing is checked here; the keys are looked up only when the properties are read.
		this.appData = appData;
	}
}
