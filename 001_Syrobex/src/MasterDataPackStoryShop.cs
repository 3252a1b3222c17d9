/*
 * Serves game master data as lookup tables that are built from packed tables on first use and then
 * kept in cache fields. Tables come from GetMasterData (keyed by one column), GetMasterList (a
 * plain row list), or a hand-built loop over GetListAll that groups rows sharing an id into one
 * list. Single-row getters return null for an unknown key. Filtered scans return a new list, empty
 * when nothing matches. Grouped getters return null for an unknown key and otherwise hand out the
 * cached list itself. Some lookups are layered on others: motion-by-id is built from the
 * motion-by-item table, motion order from the studio motion list, and isAprilFool from the
 * in-schedule title term.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* MasterDataをLocalPackから取得するためのクラス */
public partial class MasterDataPack
{
	/********************************CallBackのアパートレベル別報酬******************************************/
	public List<MstApartmentLevelRewardData> GetApartmentLevelRewardList(int groupId)
	{
		// Walks every entry of apartmentLevelRewardData and keeps those whose groupId matches, so
		// the cost grows with the table size. The result is always a new list, empty rather than
		// null when the group has no rows, and its order follows the dictionary's enumeration.
		List<MstApartmentLevelRewardData>	rewardList = new List<MstApartmentLevelRewardData>();
		foreach( KeyValuePair<int, MstApartmentLevelRewardData> item in apartmentLevelRewardData ) {
			if( groupId == item.Value.groupId ) {
				rewardList.Add(item.Value);
			}
		}
		return rewardList;
	}
	/**********************************************************************************/	
	/**************************************WISH**************************************/
	public IDictionary<int, MstWishData> wishData
	{
		// Wish rows from m_wish, keyed by the wish_id column; GetMasterData receives the cache
		// field by ref so the table is loaded once and shared by every wish getter.
		get { return GetMasterData<MstWishData>(ref _wishData, "m_wish", "wish_id"); }
	}
	
	public MstWishData GetWishData(int wishId)
	{
		// Null for an unknown wishId; the property is read twice here, each time going through
		// GetMasterData.
		return wishData.ContainsKey(wishId) ? wishData[wishId] : null;
	}
	
	public List<MstWishData> GetWishDataList(int charaId, bool isCondition, out int totalRate)
	{
		// Collects every wish for charaId and sums their rate into totalRate. For example, rates
		// 10, 30 and 60 give totalRate 100 and three rows. A character with no wishes yields an
		// empty list and totalRate 0.
		int cnt = 0;
		List<MstWishData> wish = new List<MstWishData>();
		foreach (var iter in wishData) {
			if (iter.Value.charaId != charaId) continue;
			cnt += iter.Value.rate;
			wish.Add(iter.Value);
		}
		totalRate = cnt;
		return wish;
	}
	/**********************************************************************************/
	/**************************************外装**************************************/
	public IDictionary<int, MstApartmentExteriorData> ApartmentExteriorData
	{
		get { return GetMasterData<MstApartmentExteriorData>(ref _ApartmentExteriorData, "m_dormitory_exterior", "id"); }
	}
	
	public MstApartmentExteriorData GetApartmentExteriorData()
	{
		// Returns the first exterior whose validFrom..validTo window contains the current time as
		// judged by AppDateTime.IsWithIn. If several windows overlap, which one wins depends on
		// dictionary enumeration order; null when no window is open.
		foreach(var iter in ApartmentExteriorData) {
			if(AppDateTime.IsWithIn(iter.Value.validFrom, iter.Value.validTo)) {
				return iter.Value;
			}
		}
		return null;
	}
	/**********************************************************************************/
	/**************************************タイトル変更**************************************/
	public IDictionary<int, MstTitleTermData> titleTermData
	{
		get {
			// Built by hand rather than through GetMasterData, calling GetListAll with false as
			// its second argument. Rows sharing a titleTermId do not throw: the later row
			// overwrites the earlier one.
			if (_titleTermData == null)
			{
				_titleTermData = new Dictionary<int, MstTitleTermData>();
				AppData dataArray = GetListAll("m_title_term", false);
				foreach (AppData data in dataArray.getArray)
				{
					MstTitleTermData addData = new MstTitleTermData(data);
					if (_titleTermData.ContainsKey(addData.titleTermId))
						_titleTermData[addData.titleTermId] = addData;
					else
						_titleTermData.Add(addData.titleTermId, addData);
				}
			}
			return _titleTermData;
		}
	}
	
	public MstTitleTermData GetTitleTermData(int titleTermId)
	{
		// Null for an unknown titleTermId.
		return titleTermData.ContainsKey(titleTermId) ? titleTermData[titleTermId] : null;
	}
	
	public MstTitleTermData GetTitleTermDataInSchedule()
	{
		// Returns the first term flagged inSchedule, or null when none is, so only one term is
		// ever reported even if several are flagged.
		foreach(var iter in titleTermData) {
			if( iter.Value.inSchedule ) {
				return iter.Value;
			}
		}
		return null;
	}

	public bool isAprilFool {
		get {
			// A null term means nothing is scheduled, which yields false. Otherwise the scheduled
			// term's id is compared with APRIL_FOOL.
			MstTitleTermData data = GetTitleTermDataInSchedule();
			if (data != null && GetTitleTermDataInSchedule().titleTermId == (int)AppConst.TITLE_CHANGE_TITLE_ID.APRIL_FOOL) return true;
			return false;
		}
	}
	/**********************************************************************************/
	/**************************************メインストーリー**************************************/
	/// <summary>(main_story_work) メインストーリー_作品.</summary>
	public IDictionary<int, MstMainStoryWorkData> MainStoryWorkData
	{
		// Main story works from m_main_story_work keyed by work_id; the chapter and story tables
		// below follow the same load-once pattern with their own id columns.
		get { return GetMasterData<MstMainStoryWorkData>(ref _MainStoryWorkData, "m_main_story_work", "work_id"); }
	}
	public MstMainStoryWorkData GetMainStoryWorkData(int workId)
	{
		// Null for an unknown workId.
		return MainStoryWorkData.ContainsKey(workId) ? MainStoryWorkData[workId] : null;
	}
	/// <summary>(main_story_chapter) メインストーリー_チャプター.</summary>
	public IDictionary<int, MstMainStoryChapterData> MainStoryChapterData
	{
		get { return GetMasterData<MstMainStoryChapterData>(ref _MainStoryChapterData, "m_main_story_chapter", "chapter_id"); }
	}
	public MstMainStoryChapterData GetMainStoryChapterData(int chapterId)
	{
		// Null for an unknown chapterId.
		return MainStoryChapterData.ContainsKey(chapterId) ? MainStoryChapterData[chapterId] : null;
	}
	/// <summary>(main_story) メインストーリー.</summary>
	public IDictionary<int, MstMainStoryData> MainStoryData
	{
		get { return GetMasterData<MstMainStoryData>(ref _MainStoryData, "m_main_story", "main_story_id"); }
	}
	public MstMainStoryData GetMainStoryData(int storyId)
	{
		// Null for an unknown storyId.
		return MainStoryData.ContainsKey(storyId) ? MainStoryData[storyId] : null;
	}
	public IDictionary<int, List<MstMainStoryRewardData>> MainStoryRewardData
	{
		get {
			// Groups reward rows by mainStoryRewardId, so several rows sharing one id come back
			// together as one list, in the order GetListAll yields them. A list is created the
			// first time an id is seen and appended to afterwards.
			if( _MainStoryRewardData == null ) {
				_MainStoryRewardData = new Dictionary<int, List<MstMainStoryRewardData>>();
				AppData dataArray = GetListAll("m_main_story_reward");
				foreach (AppData data in dataArray.getArray) {
					MstMainStoryRewardData addData = new MstMainStoryRewardData(data);
					if( _MainStoryRewardData.ContainsKey(addData.mainStoryRewardId) == false ) {
						_MainStoryRewardData.Add(addData.mainStoryRewardId, new List<MstMainStoryRewardData>() );
					}
					_MainStoryRewardData[addData.mainStoryRewardId].Add(addData);
				}
			}
			return _MainStoryRewardData;
		}
	}
public IDictionary<int, List<MstMainStoryStillData>> stillData
{
	get {
		// Stills are grouped by mainStoryId, so a story's entry lists all of its still rows.
		// Stories with no stills have no key at all, so callers must check for the key before
		// indexing.
		if( _stillData == null ) {
			_stillData = new Dictionary<int, List<MstMainStoryStillData>>();
			AppData dataArray = GetListAll("m_main_story_still");
			foreach (AppData data in dataArray.getArray) {
				MstMainStoryStillData addData = new MstMainStoryStillData(data);
				if( _stillData.ContainsKey(addData.mainStoryId) == false ) {
					_stillData.Add(addData.mainStoryId, new List<MstMainStoryStillData>() );
				}
				_stillData[addData.mainStoryId].Add(addData);
			}
		}
		return _stillData;
	}
}
public MstMainStoryData GetMainStoryDataFromSceneId(int sceneId)
{
	// Linear scan for the first main story whose sceneId matches; null when none does. If several
	// stories share a sceneId, enumeration order decides which one is returned.
	foreach( KeyValuePair<int, MstMainStoryData> item in MainStoryData ) {
		if( sceneId == item.Value.sceneId ) {
			return item.Value;
		}
	}
	return null;
}
	/**********************************************************************************/
/**************************************MAP**************************************/
public IDictionary<int, MstMapAreaData> areaData
{
	// Map areas keyed by map_area_id.
	get { return GetMasterData<MstMapAreaData>(ref _areaData, "m_map_area", "map_area_id"); }
}

public MstMapAreaData GetMapAreaData(int areaId)
{
	// Null for an unknown areaId.
	return areaData.ContainsKey(areaId) ? areaData[areaId] : null;
}

public IDictionary<int, MstMapSpotData> spotData
{
	get { return GetMasterData<MstMapSpotData>(ref _spotData, "m_map_spot", "map_spot_id"); }
}

public IDictionary<int, MstMapSpotReleaseKeyData> spotReleaseKeyItem
{
	// Release-key rows are keyed by map_spot_id, so this table is looked up by spot and not by a
	// key id of its own.
	get { return GetMasterData<MstMapSpotReleaseKeyData>(ref _spotReleaseKeyItem, "m_map_spot_release_key", "map_spot_id"); }
}

public IDictionary<int, MstMapSpotOutingData> spotOutingData
{
	// Outing spots are also keyed by map_spot_id, so GetOutingSpot takes the same spot id that
	// GetSpot does.
	get { return GetMasterData<MstMapSpotOutingData>(ref _spotOutingData, "m_outing_spot", "map_spot_id"); }
}
public MstMapSpotOutingData GetOutingSpot(int spotId)
{
	return spotOutingData.ContainsKey(spotId) ? spotOutingData[spotId] : null;
}
public MstMapSpotOutingTimeData GetOutingTimeData(int outingTimeId, int outingLevel)
{
	// Builds a two-level index on the first call: outingTimeId, then outingTimeLevel, then the
	// row. A repeated (id, level) pair keeps the later row. Each row is logged under the "Develop"
	// channel while the index is built.
	if (_spotOutingTimeData == null) {
		_spotOutingTimeData = new Dictionary<int, IDictionary<int, MstMapSpotOutingTimeData>>();
		AppData dataArray = GetListAll("m_outing_time");

		foreach (AppData data in dataArray.getArray) {
			MstMapSpotOutingTimeData addData = new MstMapSpotOutingTimeData(data);
			int addOutingTimeId = addData.outingTimeId;
			int addOutingLevel = addData.outingTimeLevel;
			
			AppDebug.Log("add.OutingTime:" + addOutingTimeId + ":" + addOutingLevel, "Develop");
			if (_spotOutingTimeData.ContainsKey(addOutingTimeId) == false) {
				_spotOutingTimeData.Add(addOutingTimeId, new Dictionary<int, MstMapSpotOutingTimeData>());
			}
			if (_spotOutingTimeData[addOutingTimeId].ContainsKey(addOutingLevel)) {
				_spotOutingTimeData[addOutingTimeId][addOutingLevel] = addData;
			} else {
				_spotOutingTimeData[addOutingTimeId].Add(addOutingLevel, addData);
			}
		}
	}
	// Both keys must exist. For example, if id 5 has levels 1 and 2, asking for (5, 3) logs noData
	// and returns null.
	if(_spotOutingTimeData.ContainsKey(outingTimeId) && _spotOutingTimeData[outingTimeId].ContainsKey(outingLevel)) {
		return _spotOutingTimeData[outingTimeId][outingLevel];
	}
	AppDebug.Log("noData:"+outingTimeId+","+outingLevel, "Develop");
	return null;
}

public MstMapSpotData GetSpot(int spotId)
{
	// Null for an unknown spotId.
	return spotData.ContainsKey(spotId) ? spotData[spotId] : null;
}

public List<MstMapSpotData> GetSpotList(int areaId)
{
	// Keeps every spot whose areaId matches; always a new list, empty when the area has no spots.
	List<MstMapSpotData> spot = new List<MstMapSpotData>();
	foreach( KeyValuePair<int, MstMapSpotData> item in spotData ) {
		if (item.Value.areaId != areaId) continue;
		spot.Add(item.Value);
	}
	return spot;
}

public List<MstMapSpotOutingRewardData> GetOutingRewardList(int rewardId)
{
	// Groups m_outing_reward rows by rewardId, loading with GetListAll(..., false). Returns null,
	// not an empty list, for an unknown rewardId, and otherwise returns the cached list itself, so
	// a caller that edits it changes what later calls see.
	if (_outingReward == null) {
		_outingReward = new Dictionary<int, List<MstMapSpotOutingRewardData>>();
		AppData dataArray = GetListAll("m_outing_reward", false);
		
		foreach (AppData data in dataArray.getArray) {
			MstMapSpotOutingRewardData addData = new MstMapSpotOutingRewardData(data);
			int addOutingRewardId = addData.rewardId;
			
			if (_outingReward.ContainsKey(addOutingRewardId) == false) {
				_outingReward.Add(addOutingRewardId, new List<MstMapSpotOutingRewardData>());
			}
			_outingReward[addOutingRewardId].Add(addData);
		}
	}
	if (_outingReward.ContainsKey(rewardId)) {
		return _outingReward[rewardId];
	}
	return null;
}

public List<MstOutingSpotRewardData> GetOutingSpotRewardList(int outingSpotId)
{
	// Groups outing-spot reward rows by spotId. Like the other grouped getters, it returns the
	// shared cached list, or null when the spot has no rows.
	if (_outingSpotReward == null) {
		_outingSpotReward = new Dictionary<int, List<MstOutingSpotRewardData>>();
		AppData dataArray = GetListAll("m_outing_spot_reward");

		foreach (AppData data in dataArray.getArray) {
			MstOutingSpotRewardData addData = new MstOutingSpotRewardData(data);
			int addOutingSpotId = addData.spotId;
			
			if (_outingSpotReward.ContainsKey(addOutingSpotId) == false) {
				_outingSpotReward.Add(addOutingSpotId, new List<MstOutingSpotRewardData>());
			}
			_outingSpotReward[addOutingSpotId].Add(addData);
		}
	}
	if (_outingSpotReward.ContainsKey(outingSpotId)) {
		return _outingSpotReward[outingSpotId];
	}
	return null;
}

public List<MstDrawingItemData> GetDrawingItemList(int drawingItemId)
{
	// Groups m_drawing_item rows by drawingItemId on first call; null for an id with no rows.
	if (_drawingItem == null) {
		_drawingItem = new Dictionary<int, List<MstDrawingItemData>>();
		AppData dataArray = GetListAll("m_drawing_item");
		
		foreach (AppData data in dataArray.getArray) {
			MstDrawingItemData addData = new MstDrawingItemData(data);
			int addDrawingItemId = addData.drawingItemId;
			
			if (_drawingItem.ContainsKey(addDrawingItemId) == false) {
				_drawingItem.Add(addDrawingItemId, new List<MstDrawingItemData>());
			}
			_drawingItem[addDrawingItemId].Add(addData);
		}
	}
	if (_drawingItem.ContainsKey(drawingItemId)) {
		return _drawingItem[drawingItemId];
	}
	return null;
}

public List<MstDrawingGrowthItemData> GetDrawingGrowthItemList(int drawingGrowthItemId)
{
	// Groups m_drawing_growth_item rows by drawingGrowthItemId on first call; null for an id with
	// no rows.
	if (_drawingGrowthItem == null) {
		_drawingGrowthItem = new Dictionary<int, List<MstDrawingGrowthItemData>>();
		AppData dataArray = GetListAll("m_drawing_growth_item");
		
		foreach (AppData data in dataArray.getArray) {
			MstDrawingGrowthItemData addData = new MstDrawingGrowthItemData(data);
			int addDrawingGrowthItemId = addData.drawingGrowthItemId;
			
			if (_drawingGrowthItem.ContainsKey(addDrawingGrowthItemId) == false) {
				_drawingGrowthItem.Add(addDrawingGrowthItemId, new List<MstDrawingGrowthItemData>());
			}
			_drawingGrowthItem[addDrawingGrowthItemId].Add(addData);
		}
	}
	if (_drawingGrowthItem.ContainsKey(drawingGrowthItemId)) {
		return _drawingGrowthItem[drawingGrowthItemId];
	}
	return null;
}
/**********************************************************************************/
//パネルミッション
public IDictionary<int, MstPanelMissionData> panelMissionData
{
	get { return GetMasterData<MstPanelMissionData>(ref _panelMissionData, "m_panel_mission", "panel_mission_id"); }
}
public IDictionary<int, MstPanelMissionGroupData> panelMissionGroupData
{
	// The group table is keyed by panel_mission_group_level, so GetPanelMissionGroupData takes a
	// level rather than a group id.
	get { return GetMasterData<MstPanelMissionGroupData>(ref _panelMissionGroupData, "m_panel_mission_group", "panel_mission_group_level"); }
}
public IDictionary<int, MstPanelMissionRewardData> panelMissionRewardData
{
	get { return GetMasterData<MstPanelMissionRewardData>(ref _panelMissionRewardData, "m_panel_mission_reward", "panel_mission_reward_id"); }
}
public IDictionary<int, List<MstPanelMissionCompleteRewardData>> panelMissionCompleteRewardData
{
	get {
		// Complete-reward rows are grouped by panelMissionCompleteRewardId. Here the AppData
		// result is enumerated directly instead of through getArray.
		if( _panelMissionCompleteRewardData == null ) {
			_panelMissionCompleteRewardData = new Dictionary<int, List<MstPanelMissionCompleteRewardData>>();
			AppData dataArray = GetListAll("m_panel_mission_complete_reward");
			foreach (AppData data in dataArray) {
				MstPanelMissionCompleteRewardData addData = new MstPanelMissionCompleteRewardData(data);
				if( _panelMissionCompleteRewardData.ContainsKey(addData.panelMissionCompleteRewardId) == false ) {
					_panelMissionCompleteRewardData.Add(addData.panelMissionCompleteRewardId, new List<MstPanelMissionCompleteRewardData>() );
				}
				_panelMissionCompleteRewardData[addData.panelMissionCompleteRewardId].Add(addData);
			}
		}
		return _panelMissionCompleteRewardData;
	}
}

public MstPanelMissionData GetPanelMissionData(int missionId)
{
	// Null for an unknown missionId.
	return panelMissionData.ContainsKey(missionId) ? panelMissionData[missionId] : null;
}
public MstPanelMissionGroupData GetPanelMissionGroupData(int missionLevel)
{
	// Null for an unknown level.
	return panelMissionGroupData.ContainsKey(missionLevel) ? panelMissionGroupData[missionLevel] : null;
}
public MstPanelMissionRewardData GetPanelMissionRewardData(int rewardId)
{
	// Null for an unknown rewardId.
	return panelMissionRewardData.ContainsKey(rewardId) ? panelMissionRewardData[rewardId] : null;
}
public List<MstPanelMissionCompleteRewardData> GetPanelMissionCompleteRewardData(int rewardId)
{
	// Returns the shared list for the id, or null when the id has no rows.
	return panelMissionCompleteRewardData.ContainsKey(rewardId) ? panelMissionCompleteRewardData[rewardId] : null;
}
/**********************************************************************************/
//ショップ
public IDictionary<int, MstShopData> shop
{
	// Shop rows from m_shop keyed by shop_id.
	get { return GetMasterData<MstShopData>(ref _shop, "m_shop", "shop_id"); }
}
public IDictionary<int, MstShopSalesScheduleData> shopSchedule
{
	// Sales schedules come from m_purchase_sales_schedule keyed by sales_schedule_id.
	get { return GetMasterData<MstShopSalesScheduleData>(ref _shopSchedule, "m_purchase_sales_schedule", "sales_schedule_id"); }
}
public MstShopSalesScheduleData GetShopSalesSchedule(int scheduleId)
{
	// Null for an unknown scheduleId.
	if (shopSchedule.ContainsKey(scheduleId)) {
		return shopSchedule[scheduleId];
	}
	return null;
}
public List<MstShopSalesScheduleData> GetShopSaleScheduleList()
{
	List<MstShopSalesScheduleData> scheduleList = new List<MstShopSalesScheduleData>();
	foreach( KeyValuePair<int, MstShopSalesScheduleData> item in shopSchedule ) {
		// A schedule is kept only if all three tests pass: it is currently in schedule, its
		// validTo is not the indefinite-period value, and its salesType is anything but NORMAL. A
		// running NORMAL sale, or one with no end, is left out.
		if(item.Value.isInSchedule && !AppUtility.IsIndefinitePeriod(item.Value.validTo) && item.Value.salesType != AppDefine.SALE_TYPE.NORMAL) {
			scheduleList.Add(item.Value);
		}
	}
	return scheduleList;
}
public List<MStShopSalesBonusData> GetShopSalesBonusList(int bonusId)
{
	// Bonus rows from m_purchase_product_bonus are grouped by bonusId; null for an id with no
	// rows.
	if (_shopBonus == null) {
		_shopBonus = new Dictionary<int, List<MStShopSalesBonusData>>();
		AppData dataArray = GetListAll("m_purchase_product_bonus");
		foreach (AppData data in dataArray) {
			MStShopSalesBonusData addData = new MStShopSalesBonusData(data);
			if( _shopBonus.ContainsKey(addData.bonusId) == false ) {
				_shopBonus.Add(addData.bonusId, new List<MStShopSalesBonusData>() );
			}
			_shopBonus[addData.bonusId].Add(addData);
		}
	}
	if (_shopBonus.ContainsKey(bonusId)) {
		return _shopBonus[bonusId];
	}
	return null;
}
public MstShopMusicData GetShopMusicData(int shopMusicId)
{
	if (_shopMusic == null) {
		// The return value is ignored. The lookup below relies on GetMasterData having filled
		// _shopMusic through the ref parameter.
		GetMasterData<MstShopMusicData>(ref _shopMusic, "m_shop_music", "shop_music_id");
	}
	if( _shopMusic.ContainsKey(shopMusicId) ) {
		return _shopMusic[shopMusicId];
	}
	return null;
}
public IDictionary<int, MstShopRecycleData> shopRecycle
{
	get { return GetMasterData<MstShopRecycleData>(ref _shopRecycle, "m_shop_recycle", "shop_recycle_id"); }
}
public MstShopRecycleData GetShopRecycleData(int id)
{
	// Null for an unknown recycle id.
	return shopRecycle.ContainsKey(id) ? shopRecycle[id] : null;
}
/**********************************************************************************/
//ジュエルショップ
public IDictionary<int, MstShopJewelData> shopJewel
{
	// The jewel shop table is m_shop_item keyed by shop_item_id.
	get { return GetMasterData<MstShopJewelData>(ref _shopJewel, "m_shop_item", "shop_item_id"); }
}
public MstShopJewelData GetShopJewelData(int shopItemId)
{
	// Null for an unknown shopItemId.
	return shopJewel.ContainsKey(shopItemId) ? shopJewel[shopItemId] : null;
}
public List<MstShopJewelRewardData> GetShopJewelReward(int itemPackId)
{
	// Pack contents from m_shop_item_pack are grouped by shpItemPackId, so one pack id maps to all
	// of its reward rows; null for an unknown pack.
	if ( _shopJewelReward == null ) {
		_shopJewelReward = new Dictionary<int, List<MstShopJewelRewardData>>();

		AppData dataArray = GetListAll( "m_shop_item_pack" );
		foreach ( AppData data in dataArray ) {
			MstShopJewelRewardData addData = new MstShopJewelRewardData( data );
			if ( _shopJewelReward.ContainsKey(addData.shpItemPackId) == false ) {
				_shopJewelReward.Add( addData.shpItemPackId, new List<MstShopJewelRewardData>());
			}
			_shopJewelReward[addData.shpItemPackId].Add(addData);
		}
	}
	if ( _shopJewelReward.ContainsKey( itemPackId ) ) {
		return _shopJewelReward[itemPackId];
	}
	return null;
}

public List<MstShopJewelData> GetShopTypeData(AppDefine.SHOP_TYPE shopType)
{
	List<MstShopJewelData> shopType_list = new List<MstShopJewelData> ();
	// Linear filter on shopType; always a new list, empty when no item has that type.
	foreach( KeyValuePair< int, MstShopJewelData> item in shopJewel ){
		if( item.Value.shopType == shopType )
			shopType_list.Add( item.Value );
	}
	return shopType_list;
}

public MstShopJewelData GetShopJewelDataPackID(int shopItemPackId){

	// Returns the first shop item whose itemPackId matches; if several items share a pack,
	// enumeration order decides which one; null when none matches.
	foreach (KeyValuePair<int, MstShopJewelData> item in shopJewel){
		if( item.Value.itemPackId == shopItemPackId ){
			return item.Value;
		}
	}

	return null;
}

/**********************************************************************************/
/****************************前日譚　後日譚 *********************************/
public IDictionary<int, MstSideStoryData> dataSideStory
{
	// Side story tables: the dictionary ones are keyed by the named column, and the List ones from
	// GetMasterList are scanned linearly by the getters below.
	get { return GetMasterData<MstSideStoryData>(ref _dataSideStory, "m_side_story", "side_story_id"); }
}

public IDictionary<int, MstSideStoryScheduleData> dataSideStorySchedule
{
	get { return GetMasterData<MstSideStoryScheduleData>(ref _dataSideStorySchedule, "m_side_story_schedule", "schedule_id"); }
}

public IDictionary<int, MstSideStoryDormitoryData> dataSideStoryDormitory
{
	get { return GetMasterData<MstSideStoryDormitoryData>(ref _dataSideStoryDormitory, "m_side_story_dormitory", "side_story_id"); }
}

public List<MstSideStoryPartnerGroupData> dataSideStoryPartnerGroup
{
	get { return GetMasterList<MstSideStoryPartnerGroupData>(ref _dataSideStoryPartnerGroup, "m_side_story_partner_group"); }
}

public IDictionary<int, MstSideStoryADVGroupData> dataSideStoryADVGroup
{
	get { return GetMasterData<MstSideStoryADVGroupData>(ref _dataSideStoryADVGroup, "m_side_story_adv_group", "side_story_id"); }
}

public List<MstSideStoryADVData> dataSideStoryADV
{
	get { return GetMasterList<MstSideStoryADVData>(ref _dataSideStoryADV, "m_side_story_adv"); }
}

public List<MstSideStoryRewardData> dataSideStoryReward
{
	get { return GetMasterList<MstSideStoryRewardData>(ref _dataSideStoryReward, "m_side_story_reward"); }
}

public List<MstOutingSideStoryData> dataOutingSideStory
{
	get { return GetMasterList<MstOutingSideStoryData>(ref _dataOutingSideStory, "m_outing_side_story"); }
}

public IDictionary<int, MstSideStoryClosenessData> sideStoryCloseness
{
	get { return GetMasterData<MstSideStoryClosenessData>(ref _sideStoryCloseness, "m_side_story_closeness", "side_story_id"); }
}

public MstSideStoryData GetSideStory(int id)
{
	// Null for an unknown side story id.
	return dataSideStory.ContainsKey(id) ? dataSideStory[id] : null;
}

public MstSideStoryScheduleData GetSideStorySchedule(int id)
{
	// Null for an unknown schedule id.
	return dataSideStorySchedule.ContainsKey(id) ? dataSideStorySchedule[id] : null;
}

public MstSideStoryDormitoryData GetSideStoryDormitory(int id)
{
	// Null for an unknown side story id.
	return dataSideStoryDormitory.ContainsKey(id) ? dataSideStoryDormitory[id] : null;
}

public List<MstSideStoryDormitoryData> GetSideStoryDormitoryListFromItemId(int itemId)
{
	// Collects every dormitory side story whose useItemId matches; empty list when the item is
	// used by none.
	List<MstSideStoryDormitoryData> list = new List<MstSideStoryDormitoryData>();
	foreach (KeyValuePair<int, MstSideStoryDormitoryData> item in dataSideStoryDormitory) {
		if (item.Value.useItemId == itemId) {
			list.Add(item.Value);
		}
	}
	return list;
}

public List<MstSideStoryPartnerGroupData> GetSideStoryPartnerList(int groupId, int charaId)
{
	List<MstSideStoryPartnerGroupData> list = new List<MstSideStoryPartnerGroupData>();

	// Keeps the rows of partnerGroupId groupId except the one for charaId itself, giving the other
	// members of the group.
	for (int i = 0; i < dataSideStoryPartnerGroup.Count; i++) {
		MstSideStoryPartnerGroupData data = this.dataSideStoryPartnerGroup[i];
		if (groupId == data.partnerGroupId && charaId != data.charaId) {
			list.Add(data);
		}
	}
	return list;
}

public List<MstSideStoryADVData> GetSideStoryADVDataList(int id)
{
	List<MstSideStoryADVData> list = new List<MstSideStoryADVData>();

	// Without a group row for id, the result is empty even if ADV rows exist for it.
	MstSideStoryADVGroupData groupData = this.dataSideStoryADVGroup.ContainsKey(id) ? this.dataSideStoryADVGroup[id] : null;
	if (groupData != null)
	{
		for (int i = 0; i < this.dataSideStoryADV.Count; i++)
		{
			MstSideStoryADVData data = this.dataSideStoryADV[i];
			if (id == data.sideStoryId)
			{
				// Writes the group's title and paramType onto the cached ADV rows themselves, so
				// the values stay on those rows after the call, not just in the returned list.
				data.title = groupData.title;
				data.paramType = groupData.paramType;
				list.Add(data);
			}
		}
	}
	return list;
}

public List<MstSideStoryRewardData> GetSideStoryRewardDataList(int rewardId)
{
	List<MstSideStoryRewardData> list = new List<MstSideStoryRewardData>();

	// Collects every side story reward row with a matching rewardId, in list order.
	for (int i = 0; i < this.dataSideStoryReward.Count; i++) {
		MstSideStoryRewardData data = this.dataSideStoryReward[i];
		if (rewardId == data.rewardId) {
			list.Add(data);
		}
	}
	return list;
}

public List<MstOutingSideStoryData> GetOutingSideStory(int spotId, int charaId_1, int charaId_2, ref List<MstOutingSideStoryData> onlyList)
{
	// Rows with spotId 0 match any spot. The returned list gets solo rows: charaId_1 matches and
	// charaId_2 is 0. onlyList is appended to, never cleared, and gets pair rows matching in
	// either order. With (3, 7): row (3,0) goes to the list, rows (3,7) and (7,3) go to onlyList,
	// and row (3,9) goes nowhere.
	List<MstOutingSideStoryData> list = new List<MstOutingSideStoryData>();

	for (int i = 0; i < this.dataOutingSideStory.Count; i++)
	{
		MstOutingSideStoryData data = dataOutingSideStory[i];

		//登録されていない、またはSH中にのみ登録（外出先指定なし）
		if (data.spotId == 0 || spotId == data.spotId)
		{
			if (charaId_1 == data.charaId_1)
			{
				if (data.charaId_2 == 0)
				{
					list.Add(data);
				}
				else
				{
					if (charaId_2 == data.charaId_2)
					{//整合性チェク
						onlyList.Add(data);
					}
				}
			}
			else if (charaId_1 == data.charaId_2 && charaId_2 == data.charaId_1)
			{//整合性チェク
				onlyList.Add(data);
			}
		}
	}
	return list;
}

public List<MstOutingSideStoryData> CheckOutingSideStory(int spotId, int charaId)
{
	List<MstOutingSideStoryData> list = new List<MstOutingSideStoryData>();
	// Same spot rule as above, but keeps every row where charaId appears in either slot, solo and
	// pair alike; for charaId 3, rows (3,0), (3,7) and (7,3) all match.
	for (int i = 0; i < this.dataOutingSideStory.Count; i++)
	{
		MstOutingSideStoryData data = dataOutingSideStory[i];
		
		//登録されていない、またはSH中にのみ登録（外出先指定なし）
		if (data.spotId == 0 || spotId == data.spotId)
		{
			if (charaId == data.charaId_1 || charaId == data.charaId_2)
			{
				list.Add(data);
			}
		}
	}
	return list;
}

public MstSideStoryClosenessData GetStoryClosenessData(int sideStoryId)
{
	return sideStoryCloseness.ContainsKey(sideStoryId) ? sideStoryCloseness[sideStoryId] : null;
}

/********************* メインストーリー解放ミッション***********************/
private void InitStoryReleaseMission() {
	// Groups release missions by mainStoryId, then sorts each list ascending by orderNo using a
	// subtraction comparer. List.Sort is not stable, so rows sharing an orderNo may come out in
	// any order.
	if( _storyRelaseMission == null ) {
		_storyRelaseMission = new Dictionary<int, List<MstMainStoryReleaseMissionData>>();
		AppData dataArray = GetListAll("m_main_story_release_mission");
		foreach (AppData data in dataArray) {
			MstMainStoryReleaseMissionData addData = new MstMainStoryReleaseMissionData(data);
			if( _storyRelaseMission.ContainsKey(addData.mainStoryId) == false ) {
				_storyRelaseMission.Add(addData.mainStoryId, new List<MstMainStoryReleaseMissionData>() );
			}
			_storyRelaseMission[addData.mainStoryId].Add(addData);
		}
		foreach( int key in _storyRelaseMission.Keys ) {
			_storyRelaseMission[key].Sort(delegate(MstMainStoryReleaseMissionData x, MstMainStoryReleaseMissionData y) {
				return x.orderNo - y.orderNo;	
			}
			);
		}
	}
}
public List<MstMainStoryReleaseMissionData> GetStoryReleaseMission(int mainStoryId) {
	// Must run first because the dictionary is built lazily; the result is null when the story has
	// no release missions.
	InitStoryReleaseMission();
	if( _storyRelaseMission.ContainsKey(mainStoryId) ) {
		return _storyRelaseMission[mainStoryId];
	}
	return null;
}

/********************************* モーション ********************************/
private IDictionary<int, MstMotionData> motionByItem
{
	// Motions are keyed by item_id; the by-motion-id index in GetMotionData is derived from this
	// table.
	get { return GetMasterData<MstMotionData>(ref _motionByItemId, "ms_motion", "item_id"); }
}

public MstMotionData GetMotionData(int motionId)
{
	//モーションIDを引数に入れて取る
	if (_motionByMotionId == null) {
		// Built once from motionByItem. If several items share a motionId, the one enumerated last
		// wins.
		_motionByMotionId = new Dictionary<int, MstMotionData>();
		foreach (MstMotionData data in motionByItem.Values) {
			if (_motionByMotionId.ContainsKey(data.motionId)) {
				_motionByMotionId[data.motionId] = data;
			} else {
				_motionByMotionId.Add(data.motionId, data);
			}
		}
	}
	// Null for an unknown motionId.
	return _motionByMotionId.ContainsKey(motionId) ? _motionByMotionId[motionId] : null;
}

public MstMotionData GetMotionDataByItemId(int itemId)
{
	//アイテムIDを引数に入れて取る
	return motionByItem.ContainsKey(itemId) ? motionByItem[itemId] : null;
}

public int GetMotionOrder(int motionId)
{
	if (_motionOrder == null)
	{
		// Records the smallest orderNo seen per motionId. Rows (motion 4, order 12) and (motion 4,
		// order 5) give 5.
		_motionOrder = new Dictionary<int, int>();
		List<MstStudioMotionData> list = GetStudioMotion();
		foreach (MstStudioMotionData data in list) {
			if (_motionOrder.ContainsKey(data.motionId)) {
				if (_motionOrder[data.motionId] > data.orderNo) {
					_motionOrder[data.motionId] = data.orderNo;
				}
			} else {
				_motionOrder.Add(data.motionId, data.orderNo);
			}
		}
	}
	// An unknown motionId yields 0, the same value as a real orderNo of 0.
	return _motionOrder.ContainsKey(motionId) ? _motionOrder[motionId] : 0;
}

public List<MstStudioMotionData> GetStudioMotion()
{
	// Studio motion rows from ms_studio_motion as a plain list; the motion order table is built
	// from it.
	return GetMasterList<MstStudioMotionData>(ref _studioMotions, "ms_studio_motion");
}

}
