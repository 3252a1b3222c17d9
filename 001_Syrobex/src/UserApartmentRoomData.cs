/// <summary>
/// Holds one apartment room: its number, its interior item, the chara in it and an introduction
/// flag. It is read from a server map key by key in UpdateData and written back by the appData
/// getter under the same key names. The interior item is resolved to a resource id through the
/// master cache only when that id is asked for.
/// </summary>
public class UserApartmentRoomData : BaseUserData
{
	/// <summary>
	/// 保存データのキー
	/// </summary>
	public static class KEY {
		/// <summary>
		/// These values match the literal keys used in UpdateData and appData, so a change here
		/// must be made there as well.
		/// </summary>
		public const string ROOM_NO = "room_no";
		public const string CHARA_ID = "chara_id";
	}

	public UserApartmentRoomData()
	{
		apartmentNo = 0;
		roomNo = 0;
		interiorItemId = 0;
		charaId = 0;
		isIntroduction = false;
	}

	public UserApartmentRoomData(AppData appData)
	{
		UpdateData(appData);
	}

	// マンションNO
	public int apartmentNo { get; set; }
	// 部屋No
	public int roomNo { get; set; }
	// インテリアアイテムID
	public int interiorItemId { get; set; }
	public int interiorResourceID{
		get{
			// Turns the interior item id into its master resource id. When no master item has that
			// id, for example while interiorItemId is still 0, the result is 0.
			MstItemData mstItem=Cache.mst.GetItemData(interiorItemId);
			return mstItem!=null ? mstItem.resourceId : 0;
		}
	}
	// カワイ子ちゃんID
	public int charaId { get; set; }
	// 新規フラグ
	public int newFlag { get; set; }

	public bool isIntroduction { get; set; }

	public override AppData appData
	{
		get
		{
			TreeData appData = TreeData.Map;
			appData["apartment_no"] = (TreeData)apartmentNo;
			appData["room_no"] = (TreeData)roomNo;
			appData["interior_item_id"] = (TreeData)interiorItemId;
			appData["chara_id"] = (TreeData)charaId;
			appData["is_introduction"] = (TreeData)isIntroduction;
			return appData;
		}
	}

	public override void UpdateData(AppData appData)
	{
		// Each GetData call names one field with the same key that the appData getter writes, so a
		// map from appData fills all five fields on the way back.
		appData.GetData("apartment_no", delegate (AppData val) { apartmentNo = (int)val; });
		appData.GetData("room_no", delegate (AppData val) { roomNo = (int)val; });
		appData.GetData("interior_item_id", delegate (AppData val) { interiorItemId = (int)val; });
		appData.GetData("chara_id", delegate (AppData val) { charaId = (int)val; });
		appData.GetData("is_introduction", delegate (AppData val) { isIntroduction = (bool)val; });
	}
}
