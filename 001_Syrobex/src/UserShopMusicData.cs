/// <summary>
/// Keeps a shop music id with a purchased flag that can be changed; mstShopMusic looks up the
/// master record again on each read.
/// </summary>
public class UserShopMusicData
{
	public UserShopMusicData(int _shopMusicId, bool _isPurchased)
	{
		shopMusicId = _shopMusicId;
		isPurchased = _isPurchased;
	}

	public int shopMusicId { get; private set; }

	public bool isPurchased { get; set; }

	public MstShopMusicData mstShopMusic
	{
		get{ return Cache.mst.GetShopMusicData(shopMusicId); }
	}

}
