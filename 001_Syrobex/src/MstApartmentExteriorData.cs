/*
 * Holds one apartment exterior row: an ID, a validity window and resource strings for the
 * building, background and foreground layers. Each path property is computed on access by
 * inserting the matching resource string into a format, either a fixed prefab path or an asset
 * bundle name format from DEFINE_FILE.ASSET_BUNDLE.
 */
using System;

/// <summary>
/// アパート外装データ
/// </summary>
public class MstApartmentExteriorData
{
	/// <summary>
	/// The AppData row is not kept; only the six columns read here remain available afterwards.
	/// </summary>
	public MstApartmentExteriorData(AppData appdata)
	{
		this.id = (int)appdata["id"];

		this.validFrom = (DateTime)appdata["valid_from"];
		this.validTo = (DateTime)appdata["valid_to"];

		this.buildingResource = (string)appdata["building_resource"];
		this.backgroundResource = (string)appdata["background_resource"];
		this.foregroundResource = (string)appdata["foreground_resource"];
    }

	/// <summary>
	/// ID
	/// </summary>
	public int id
	{
		get;
		private set;
	}

	/// <summary>
	/// 有効開始日時
	/// </summary>
	public DateTime validFrom
	{
		get;
		private set;
	}

	/// <summary>
	/// 有効終了日時
	/// </summary>
	public DateTime validTo
	{
		get;
		private set;
	}

	/// <summary>
	/// 建物リソース
	/// </summary>
	public string buildingResource
	{
		get;
		private set;
	}

	/// <summary>
	/// 背景リソース
	/// </summary>
	public string backgroundResource
	{
		get;
		private set;
	}

	/// <summary>
	/// 前景リソース
	/// </summary>
	public string foregroundResource
	{
		get;
		private set;
	}

	/// <summary>
	/// 背景プレハブパス
	/// </summary>
	public string backgroundPrefabPath
	{
		get
		{
			// The resource string is appended with no separator or padding, so a
			// backgroundResource of "03" gives "Prefabs/Apartment/Background/Background03".
			return string.Format("Prefabs/Apartment/Background/Background{0}", this.backgroundResource);
		}
	}

	/// <summary>
	/// 建物プレハブパス
	/// </summary>
	public string buildingPrefabPath
	{
		get
		{
			return string.Format("Prefabs/Apartment/Building/Building{0}", this.buildingResource);
		}
	}

	/// <summary>
	/// 前景プレハブパス
	/// </summary>
	public string foregroundPrefabPath
	{
		get
		{
			return string.Format("Prefabs/Apartment/Foreground/Foreground{0}", this.foregroundResource);
		}
	}

	/// <summary>
    /// 背景アセットバンドル名
    /// </summary>
	public string backgroundAssetBundleName
    {
		get
        {
			// The bundle name format receives the same resource string as backgroundPrefabPath, so
			// the prefab path and the bundle name always derive from one value.
			return string.Format(DEFINE_FILE.ASSET_BUNDLE.APRTMENT_BACKGROUND_PATH, this.backgroundResource);
		}
	}

	/// <summary>
	/// 建物アセットバンドル名
	/// </summary>
	public string buildingAssetBundleName
    {
		get
        {
			return string.Format(DEFINE_FILE.ASSET_BUNDLE.APRTMENT_BUILDING_PATH, this.buildingResource);
		}
	}

	/// <summary>
    /// 前景アセットバンドル名
    /// </summary>
	public string foregroundAssetBundleName
    {
		get
        {
			return string.Format(DEFINE_FILE.ASSET_BUNDLE.APRTMENT_FOREGROUND_PATH, this.foregroundResource);
		}
	}

}
