/// <summary>
/// Copies one outing time row's id, level and minute count out of AppData with direct indexed
/// casts.
/// </summary>
public class MstMapSpotOutingTimeData
{
	public int outingTimeId;
	public int outingTimeLevel;
	public int outingMinute;

    public MstMapSpotOutingTimeData( AppData appData )
    {
        outingTimeId = (int) appData[ "outing_time_id" ];
        outingTimeLevel = (int) appData[ "outing_time_level" ];
        outingMinute = (int) appData[ "outing_minute" ];
    }
}
