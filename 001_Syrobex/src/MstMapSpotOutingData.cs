/// <summary>
/// Holds one outing spot row read from AppData. The constructor sets each public int field inside a
/// GetData callback, so a field whose callback never runs stays 0. defaultSpotTimeData is not
/// stored: each read queries Cache.mst with outingTimeId and a fixed 1.
/// </summary>
public class MstMapSpotOutingData
{
	public int spotId;
	public int outingTimeId;
	public int friendShipAddPt;
	public int rewardId;
    public int rewardNumMax;
    public int rewardNumMin;
    public int orderNo;

	public MstMapSpotOutingData( AppData appData )
    {
        appData.GetData( "map_spot_id", val => {
			spotId = (int)val;
		} );

        appData.GetData( "outing_time_id", val => {
			outingTimeId = (int)val;
		} );

        appData.GetData( "friendship_add", val => {
			friendShipAddPt = (int)val;
		} );

        appData.GetData( "reward_id", val => {
			rewardId = (int)val;
		} );

        appData.GetData( "reward_num_max", val => {
            rewardNumMax = (int)val;
        } );

        appData.GetData( "reward_num_min", val => {
            rewardNumMin = (int)val;
        } );
        appData.GetData("order_no", val =>
        {
            orderNo = (int)val;
        });
    }

	public MstMapSpotOutingTimeData defaultSpotTimeData{
        get{ return Cache.mst.GetOutingTimeData( outingTimeId, 1 ); }
    }
}
