/// <summary>
/// Holds the user's apartment record: a default apartment, or one read from a server map.
/// UpdateData always sets apartmentNo to 1. The appData getter writes the four fields back under
/// the keys that UpdateData reads, apart from dormitory_id.
/// </summary>
public class UserApartmentData : BaseUserData
{
	public UserApartmentData()
	{
		apartmentNo = 0;
		name = string.Empty;
		apartmentId = 1;
		exteriorItemId = 0;
	}

	public UserApartmentData(AppData appData)
	{
		UpdateData(appData);
	}

	// マンションNO
	// 1固定に変更
	public int apartmentNo { get; private set; }
	// 名前
	public string name { get; set; }
	// マンションID
	// ver613以降は寮が追加され、それに伴いディレクトリが分かれるので
	// サーバー1.2.0対応までは暫定でdormitory_idを参照する
	public int apartmentId { get; private set; }
	// エクステリアアイテムID
	public int exteriorItemId { get; set; }

	public override AppData appData
	{
		get
		{
			TreeData appData = TreeData.Map;
			appData["apartment_no"] = (TreeData)apartmentNo;
			appData["name"] = (TreeData)name;
			appData["apartment_id"] = (TreeData)apartmentId;
			appData["exterior_item_id"] = (TreeData)exteriorItemId;
			return appData;
		}
	}

	public override void UpdateData( AppData appData)
	{
		apartmentNo = 1;
		name = (string)appData["name"];
		// dormitory_id wins when it is present, so a map with dormitory_id 3 and apartment_id 1
		// gives apartmentId 3. The appData getter writes only apartment_id, so a map built from it
		// comes back through the apartment_id branch.
		apartmentId = appData.ContainsKey("dormitory_id") ? (int)appData["dormitory_id"] : (int)appData["apartment_id"];
		exteriorItemId = (int)appData["exterior_item_id"];
	}
}
