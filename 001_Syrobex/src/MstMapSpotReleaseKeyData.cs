/// <summary>
/// Reads one spot release key row from AppData once. spotData indexes Cache.mst.spotData by
/// mapSpotId on every read and does not store the spot.
/// </summary>
public class MstMapSpotReleaseKeyData
{
	public MstMapSpotReleaseKeyData( AppData appData )
    {
        itemId = (int)appData[ "item_id" ];
        mapSpotId = (int)appData[ "map_spot_id" ];
        releaseTimeSec = (int)appData[ "release_time_sec" ];
    }

    public int itemId { get; private set; }

    public int mapSpotId { get; private set; }

    public int releaseTimeSec { get; private set; }

    public MstMapSpotData spotData{ get{ return Cache.mst.spotData[ mapSpotId ];}}
}
