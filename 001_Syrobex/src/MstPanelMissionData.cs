/*
 * Wraps one panel mission row read from AppData and maps its missionType code to navigation data.
 * The constructor copies every column with direct casts. groupData and rewardData look up
 * Cache.mst on each read. GetPageName, GetPageTitle and GetIconId switch over the same groups of
 * codes, so for any type the page name, its title and its icon index belong together. GetArgs adds
 * only a card-list state, and only for the card page types.
 */
using UnityEngine;
public class MstPanelMissionData
{
	public MstPanelMissionData( AppData appData )
    {
        this.appData = appData;

        panelMissionId = (int)appData[ "panel_mission_id" ];
        panelMissionGroupLevel = (int)appData[ "panel_mission_group_level" ];
        title = (string)appData[ "title" ];
        message = (string)appData[ "message" ];
        hint = (string)appData[ "hint" ];
        missionType = (int)appData[ "mission_type" ];
        missionValue = (int)appData[ "mission_value" ];
        missionTargetId = (int)appData[ "mission_target_id" ];
        panelMissionRewardId = (int)appData[ "panel_mission_reward_id" ];
        orderNo = (int)appData[ "order_no" ];
    }

    public AppData appData{ get; private set; }

    public int panelMissionId  { get; private set; }

    public int panelMissionGroupLevel  { get; private set; }

    public string title  { get; private set; }

    public string message  { get; private set; }

    public string hint  { get; private set; }

    public int missionType  { get; private set; }

    public int missionValue  { get; private set; }

    public int missionTargetId  { get; private set; }

    public int panelMissionRewardId  { get; private set; }

    public int orderNo  { get; private set; }
    
    public MstPanelMissionGroupData groupData{ get{ return Cache.mst.GetPanelMissionGroupData( panelMissionGroupLevel );}}
    
    public MstPanelMissionRewardData rewardData { get{ return Cache.mst.GetPanelMissionRewardData( panelMissionRewardId );} }

	public void SetTargetId()
	{
		var str = string.Empty;
		switch( missionType ){ 
			case 2:
			case 3:
			case 4:
				str = "music_id";
				break;
			case 5:
				str = "unit_id";
				break;
			case 6:
				str = "main_story_id";
				break;
			case 7:
			case 13:
				str = "item_id";
				break;
			case 8:
				str = "dormitory_no";
				break;
			case 9:
				str = "spot_id";
				break;
			case 11:
				str = "shop_music_id";
				break;
			case 12:
				str = "shop_recycle_id";
				break;
			
			case 10:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
				str = "chara_id";
				break;
				
			default:
				break;
		}

		return;
	}
	
	/// 遷移先ページ名取得
	public string GetPageName()
	{
		// Codes with no case, such as 1 or 20, fall to default and return an empty string.
		var naviStr = string.Empty;
		switch( missionType ){ 
			case 2:
			case 3:
			case 4:
				// Codes 2, 3 and 4 share this page; for example, missionType 3 falls through to
				// it.
				naviStr = "LIVE_MUSIC_SELECT";
				break;
			case 5:
				naviStr = "TALENT_TOP";
				break;
			case 6:
				naviStr = "DRAMA_TOP";
				break;
			case 7:
			case 8:
			case 10:
			case 19:
				// Code 9 is not in this group; it goes to the outing page further down.
				naviStr = "APARTMENT_TOP";
				break;
			case 11:
				naviStr = "TSUKI_TUNES";
				break;
			case 12:
			case 13:
				naviStr = "RECYCLE_SHOP";
				break;
			case 14:
			case 15:
			case 16:
			case 17:
				naviStr = "TALENT_CARD_DATA";
				break;
			case 18:
				naviStr = "CHARA_PROFILE";
				break;
			case 21:
			case 22:
			case 23:
			case 24:
				naviStr = "STUDIO_TOP";
				break;
			case 9:
				naviStr = "APARTMENT_OUTING";
				break;
			
			default:
				break;
		}
		return naviStr;
	}

	/// 遷移先ページタイトル取得
	public string GetPageTitle()
	{
		// Uses the same case groups as GetPageName, so each title matches its page name. An
		// unmatched code returns an empty title.
		var titleStr = string.Empty;
		switch( missionType ){ 
			case 2:
			case 3:
			case 4:
				titleStr = "LIVEへ";
				break;
			case 5:
				titleStr = "タレントへ";
				break;
			case 6:
				titleStr = "ドラマへ";
				break;
			case 7:
			case 8:
			case 10:
			case 19:
				titleStr = "寮へ";
				break;
			case 11:
				titleStr = "ツキチューンズへ";
				break;
			case 12:
			case 13:
				titleStr = "リサイクルショップへ";
				break;
			case 14:
			case 15:
			case 16:
			case 17:
				titleStr = "カード一覧へ";
				break;
			case 18:
				titleStr = "ユニットプロフィールへ";
				break;
			case 21:
			case 22:
			case 23:
			case 24:
				titleStr = "撮影スタジオへ";
				break;
			case 9:
				titleStr = "おでかけへ";
				break;
			
			default:
				break;
		}
		return titleStr;
	}
	
	/// 遷移先アイコンID取得
	public int GetIconId()
	{
		// Starts at -1, so an unmatched code such as 20 returns -1 and not an icon index. Matched
		// groups get 0 to 8 in the same order as GetPageName's cases, and code 9 gets 9.
		var iconDispNo = -1;
		switch( missionType ){ 
			case 2:
			case 3:
			case 4:
				iconDispNo = 0;
				break;
			case 5:
				iconDispNo = 1;
				break;
			case 6:
				iconDispNo = 2;
				break;
			case 7:
			case 8:
			case 10:
			case 19:
				iconDispNo = 3;
				break;
			case 11:
				iconDispNo = 4;
				break;
			case 12:
			case 13:
				iconDispNo = 5;
				break;
			case 14:
			case 15:
			case 16:
			case 17:
				iconDispNo = 6;
				break;
			case 18:
				iconDispNo = 7;
				break;
			case 21:
			case 22:
			case 23:
			case 24:
				iconDispNo = 8;
				break;
			case 9:
				iconDispNo = 9;
				break;
			
			default:
				break;
		}
		return iconDispNo;
	}
	
	/// 遷移時引数指定
	public object GetArgs()
	{
		// Only codes 14 to 17 get an argument, the card-list page state. Every other code returns
		// null.
		object naviArg = null;
		switch( missionType ){ 
			case 14:
			case 15:
			case 16:
			case 17:
				naviArg = AppDefine.CARD_PAGE_STATE.CARD_LIST;
				break;
			default:
				break;
		}
		return naviArg;
	}
}
