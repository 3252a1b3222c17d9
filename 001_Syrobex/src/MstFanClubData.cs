/// <summary>
/// Describes a fan club tied to a character group; it is built from two IDs rather than a data row,
/// resolves the group once from Cache.mst, and formats list and detail image paths from the group
/// ID.
/// </summary>
public class MstFanClubData
{
	private int groupId;

	public MstFanClubData (int _fcId, int _groupId)
	{
		fanclubId = _fcId;
		groupId = _groupId;

		charaGroup = Cache.mst.GetCharaGroup (groupId);
	}

	// ファンクラブID
	public int fanclubId {
		get;
		private set;
	}

	// キャラグループ
	public MstCharaGroupData charaGroup {
		get;
		private set;
	}

	// ファンクラブ一覧画像リソースパス
	public string listImagePath {
		get {
			return string.Format (DEFINE_FILE.FORMAT_IMAGE_NAMES [DEFINE_FILE.IMAGE_TYPE.FANCLUB_LIST], groupId);
		}
	}

	// ファンクラブ詳細画像リソースパス
	public string detailImagePath {
		get {
			return string.Format (DEFINE_FILE.FORMAT_IMAGE_NAMES [DEFINE_FILE.IMAGE_TYPE.FANCLUB_DETAIL], groupId);
		}
	}
}
