/// <summary>
/// Reads one panel mission complete reward row from AppData and also keeps the AppData itself,
/// which orderNo reads on each access. That getter returns 0 unless its GetData callback assigns a
/// value. itemData looks up targetId in Cache.mst on every read.
/// </summary>
public class MstPanelMissionCompleteRewardData
{
	public MstPanelMissionCompleteRewardData( AppData appData )
    {
        this.appData = appData;
        panelMissionCompleteRewardId = (int)appData[ "panel_mission_complete_reward_id" ];
        listNo = (int)appData[ "list_no" ];
        rewardType = (int)appData[ "reward_type" ];
        targetId = (int)appData[ "target_id" ];
        num = (int)appData[ "num" ];
    }

    public AppData appData { get; private set; }

    public int panelMissionCompleteRewardId  { get; private set; }

    public int listNo  { get; private set; }

    public int rewardType  { get; private set; }

    public int targetId  { get; private set; }

    public int num  { get; private set; }

    public MstItemData itemData{ get{ return Cache.mst.GetItemData( targetId );}}
    
    public int orderNo{
    	get{
    		int no = 0;
    		appData.GetData( "order_no", val => {
				no = (int)val;
			} );
			return no;
		}
	}
}
