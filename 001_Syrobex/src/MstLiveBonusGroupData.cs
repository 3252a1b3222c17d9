/// <summary>
/// Holds one bonus group row read from AppData; resourceId parses the stored resource string on
/// every read and yields 0 when it is not an integer.
/// </summary>
public class MstLiveBonusGroupData
{
	// id:int bonus_group_id ボーナスグループID
	public int bonusGroupId { get; private set; }
	// resource:string 画像リソース名
	private string resource;
	public int resourceId { get { int val = 0; int.TryParse(resource, out val); return val; } }
	// luck_pt:int ボーナスのルックポイント
	public int luckPt { get; private set; }

	public MstLiveBonusGroupData(AppData appData)
	{
		bonusGroupId = (int) appData["bonus_group_id"];
		resource = (string) appData["resource"];
		luckPt = (int) appData["luck_point"];
	}
}
