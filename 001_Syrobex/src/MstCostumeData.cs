/// <summary>
/// 衣装マスタ(ms_costume)の一行。衣装はアイテムでもあり、item_id が衣装IDになる。
/// 画像・プレハブのパスはキャラのprefixとリソース番号から作る。
/// </summary>
public class MstCostumeData
{
	/// <summary>
	/// All values come from appData by a direct cast each time they are read.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int costumeId	{ get { return (int)appData["item_id"]; } }			// 衣装ID(アイテムID)
	public int charaId		{ get { return (int)appData["chara_id"]; } }		// キャラID
	/// <summary>
	/// Fills the four-digit suffix of the prefab paths: resource 12 becomes _0012 after the
	/// character's prefix.
	/// </summary>
	public int resourceId	{ get { return (int)appData["resource"]; } }		// リソース番号
	public string costumeName	{ get { return (string)appData["costume_name"]; } }	// 衣装名
	public int orderNo		{ get { return (int)appData["order_no"]; } }		// 表示順

	// キャラデータ
	public MstCharaData charaData { get { return Cache.mst.GetCharaData( charaId ); } }
	// アイテムデータ
	public MstItemData itemData { get { return Cache.mst.GetItemData( costumeId ); } }
	// アイテム名(アイテムマスタに無ければ空)
	public string itemName { get { return itemData != null ? itemData.itemName : string.Empty; } }

	/// <summary>
	/// Same form as MstCharaData.defaultCharaPrefabPath, with this costume's resource number.
	/// </summary>
	public string charaPrefabPath { get { return $"Prefabs/Characters/Actor/chara_{charaData.resourcePrefix}_{resourceId:D4}"; } }
	/// <summary>
	/// Same form as charaPrefabPath but in the SD folder with an sd_ prefix; both dereference
	/// charaData, so they depend on Cache.mst finding chara_id.
	/// </summary>
	public string sdCharaPrefabPath { get { return $"Prefabs/Characters/SD/sd_chara_{charaData.resourcePrefix}_{resourceId:D4}"; } }

	// 衣装アイコン
	public string iconPath { get { return GetImagePath( DEFINE_FILE.IMAGE_TYPE.COSTUME_ICON ); } }
	// キャラの顔アイコン
	public string charaIconPath { get { return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.FACE_ICON], charaData.resourcePrefix ); } }
	// キャラの全身画像
	public string fullPath { get { return GetImagePath( DEFINE_FILE.IMAGE_TYPE.CHARA_FULL ); } }
	// SD衣装画像と反転画像
	public string sdCostumeImage { get { return GetImagePath( DEFINE_FILE.IMAGE_TYPE.COSTUME_IMAGE ); } }
	/// <summary>
	/// Uses the same prefix and resource number as sdCostumeImage, only a different format entry.
	/// </summary>
	public string sdRevCostumeImage { get { return GetImagePath( DEFINE_FILE.IMAGE_TYPE.COSTUME_IMAGE_REV ); } }

	private string GetImagePath( DEFINE_FILE.IMAGE_TYPE type )
	{
		// Every format receives the prefix as {0} and the resource number as {1}; a format may
		// leave either unused.
		return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[type], charaData.resourcePrefix, resourceId );
	}

	public MstCostumeData( AppData appData )
	{
		this.appData = appData;
	}
}
