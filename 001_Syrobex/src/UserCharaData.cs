/*
 * Holds one chara's state for the user: rank, intimacy, costume, wish status and room placement.
 * UpdateData fills the fields from a server map and then reads the chara's wish entry from
 * AppKvsManager by charaId. The appData getter writes back only part of what is read. Names,
 * resources, personality and wish master data are looked up live through Cache.mst by charaId,
 * costumeId and wishId, and most of these fall back to empty or zero when nothing is found.
 */
using System;

public class UserCharaData : BaseUserData
{
	/// <summary>
	/// ap and maxAp are set only in the constructor. Neither UpdateData nor appData touches them.
	/// </summary>
	public int ap;
	public int maxAp;

	public UserCharaData()
	{
		maxAp = 100;  // DEFINE_APP を使用したかったが Unity 読み込みでうまくいかないので直接記述。
		ap = maxAp;

		wish = false;
		wishId = 0;
	}

	// アイドルID
	public int charaId { get; private set; }
	// ランク
	public int charaRank { get; set; }
	// 親密度
	public int intimacy { get; set; }
	// 前回の親密度
	public int preIntimacy { get; set; }
	// 親密度上限
	public int maxIntimacy { get; private set; }
	// 現在のストーリー紹介可能数
	public int glitterCollectCount { get; private set; }
	// 紹介前のストーリー紹介可能数
	public int glitterCollectCountLast { get; private set; }
	// 衣装ID
	public int costumeId { get; set; }
	// 作成時
	public DateTime createTime { get; private set; }
	// 接触回数
	public int physicalContactCount { get; set; }
	public string charaName
	{
		get
		{
			MstCharaData c = Cache.mst.GetCharaData(charaId);
			// Gives an empty string when the master has no chara with this id.
			return c != null ? c.charaName : string.Empty;
		}
	}
	// 寮の部屋NO
	public int livingRoomNo { get; set; }
	// 寮に住んでいるか
	public bool isLiving
	{
		get
		{
			// Any positive room number counts as living there, and 0 means none.
			return livingRoomNo > 0 ? true : false;
		}
	}
	// マンションの部屋NO
	public int stayRoomNo { get; set; }
	// マンションに住んでいるか
	public bool isStay
	{
		get
		{
			return stayRoomNo > 0 ? true : false;
		}
	}

	public bool IsLivingRoom(int roomNo)
	{
		return roomNo == this.livingRoomNo;
	}

	public bool IsStayRoom(int roomNo)
	{
		return roomNo == this.stayRoomNo;
	}

	// マンションに住んでいるかつ部屋から出ていないか
	public bool isInRoom
	{
		// どちらのフラグも立っていて、かつ、たっている先が同じ部屋かどうか
		get
		{
			// For example, living room 3 with stay room 3 gives true, and living room 3 with stay
			// room 5 gives false.
			return livingRoomNo != 0 && stayRoomNo != 0 && livingRoomNo == stayRoomNo;
		}
	}

	// しゅっきん中か
	public bool isOuting
	{
		get
		{
			return Cache.user.IsOuting(charaId);
		}
	}
	// データ参照用
	// マスタ アイドルデータ
	public MstCharaData charaData
	{
		get { return Cache.mst.GetCharaData(charaId); }
	}
	public MstCostumeData costumeData
	{
		// Each read does a fresh lookup. The resource properties below check the result for null
		// and fall back to string.Empty.
		get { return Util.GetDictData(Cache.mst.costume, costumeId); }
	}
	// キャラリソース
	public string costumeResource
	{
		get { return costumeData != null ? costumeData.charaPrefabPath : string.Empty; }
	}
	// SD キャラリソース
	public string sdCostumeResource
	{
		get { return costumeData != null ? costumeData.sdCharaPrefabPath : string.Empty; }
	}
	// キャラアイコンリソース
	public string charaIconResource
	{
		get { return costumeData != null ? costumeData.charaIconPath : string.Empty; }
	}
	// フルリソース
	public string fullResource
	{
		get { return costumeData != null ? costumeData.fullPath : string.Empty; }
	}
	// 性格
	public int personality
	{
		get
		{
			MstCharaData c = Cache.mst.GetCharaData(charaId);
			return c != null ? c.personality : 0;
		}
	}
	// 表示用の親密度
	public int dispCloseness
	{
		// Integer division gives steps of 100 starting at 1: intimacy 0 and 99 both show 1, 100
		// shows 2 and 250 shows 3.
		get { return intimacy / 100 + 1; }
	}
	// ねがい数
	public int wishCount { get; set; }
	// ねがいがいっぱいか
	public bool isWishLimit
	{
		// The limit is reached when the count meets or exceeds the master maximum. A maximum of 3
		// with a count of 3 gives true.
		get { return Cache.mst.WishCountMax <= wishCount; }
	}
	//ねがいがかけているか
	public bool wish { get; set; }
	// ねがいID
	public int wishId { get; set; }
	// ねがいがセットされているか
	public bool isWish
	{
		// This depends only on wishId, not on the wish flag.
		get { return wishId > 0; }
	}

	// ねがいマスタデータ
	public MstWishData wishData
	{
		get { return Cache.mst.GetWishData(wishId); }
	}
	// ねがいのアイテムデータ
	public MstItemData wishItemData
	{
		// Gives null when no wish master entry matches wishId.
		get { return wishData != null ? wishData.itemData : null; }
	}

	public override void UpdateData(AppData appData)
	{
		appData.GetData("chara_id", delegate (AppData val) { charaId = (int)val; });
		appData.GetData("chara_rank", delegate (AppData val) { charaRank = (int)val; });
		// preIntimacy first keeps the intimacy held before this update, and closeness_before
		// replaces it when sent. It has to come before closeness is read, or both values would
		// match.
		preIntimacy = intimacy;
		appData.GetData("closeness_before", delegate (AppData val) { preIntimacy = (int)val; });
		appData.GetData("closeness", delegate (AppData val) { intimacy = (int)val; });
		appData.GetData("closeness_max", delegate (AppData val) { maxIntimacy = (int)val; });
		//waking は今の所クライアント側にUI状態が無い、情報有ると冗長なので、取ってこない事にする
		appData.GetData("glitter_collect_count", delegate (AppData val) { glitterCollectCount = (int)val; });
		appData.GetData("glitter_collect_count_last", delegate (AppData val) { glitterCollectCountLast = (int)val; });
		appData.GetData("costume_item_id", delegate (AppData val) { costumeId = (int)val; });
		appData.GetData("created_at", delegate (AppData val) { createTime = (DateTime)val; });
		appData.GetData("physical_contact_count", delegate (AppData val) { physicalContactCount = (int)val; });
		appData.GetData("wish_count", delegate (AppData val) { wishCount = (int)val; });

		//ねがい
		AppData ucrData = AppKvsManager.user.GetCharaRequest(charaId);
		if (ucrData != null)
		{
			ucrData.GetData("item_id", delegate (AppData val) { wishId = (int)val; });
			ucrData.GetData("flag", delegate (AppData val) { wish = (bool)val; });
		}
	}

	public override AppData appData
	{
		get
		{
			// livingRoomNo, stayRoomNo, wishCount, wish, wishId and preIntimacy are not written,
			// so a map built here does not carry them.
			TreeData appData = TreeData.Map;
			appData["chara_id"] = (TreeData)charaId;
			appData["chara_rank"] = (TreeData)charaRank;
			appData["closeness"] = (TreeData)intimacy;
			appData["closeness_max"] = (TreeData)maxIntimacy;
			//waking は今の所クライアント側にUI状態が無い、情報有ると冗長なので、取ってこない事にする
			appData["glitter_collect_count"] = (TreeData)glitterCollectCount;
			appData["glitter_collect_count_last"] = (TreeData)glitterCollectCountLast;
			appData["costume_item_id"] = (TreeData)costumeId;
			appData["created_at"] = (TreeData)createTime.ToString(DEFINE_APP.FORMAT_SERVER_DATE_TIME);
			appData["physical_contact_count"] = (TreeData)physicalContactCount;
			return appData;
		}
	}
}
