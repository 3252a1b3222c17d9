/// <summary>
/// Resources 内のプレハブのパス
/// </summary>
public static class AppPath
{
	/// <summary> プレハブのルート </summary>
	public const string ResourcePrefabs = DEFINE_PREFAB.ROOT;
	/// <summary> アバター画像 </summary>
	public const string AVATAR_IMAGE_DATA_VIEW = ResourcePrefabs + "Other/Parts/AvatarImageDataView";
	/// <summary> カード詳細画像 </summary>
	public const string CARAD_DETAIL_IMAGE_VIEW = ResourcePrefabs + "Card/CardDetailImageView";
}
