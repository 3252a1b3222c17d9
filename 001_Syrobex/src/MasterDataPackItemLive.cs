/*
 * Builds in-memory lookup tables from named master-data tables on first access and caches each one
 * in a backing field, so later reads reuse the same objects. Most tables are grouped into
 * dictionaries of lists, or nested dictionaries, keyed by an id taken from each row. The Get-style
 * helpers wrap these tables with ContainsKey checks and return null, an empty list or a fallback
 * when a key is absent. Time-based selectors choose a schedule, a spot term or a bonus term by
 * comparing validFrom values or each row's in-schedule flag. Live mission and reward data are not
 * loaded lazily: SetLiveApiMasterData stores them from an API response, and GetMissionData and
 * GetMissionReward read what was stored. Each cache is built only while its backing field is null.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public partial class MasterDataPack
{
	//ガチャステップアップ
	public IDictionary<int, IDictionary<int, MstGashaStepUpStep>> gashaStepUpStep{
		// Groups step rows by gashaId and then by stepNo. When a (gashaId, stepNo) pair appears
		// more than once, the first row read is kept and later rows are skipped.
		get {
			if( this._gashaStepUpStep == null ){
				this._gashaStepUpStep = new Dictionary<int, IDictionary<int, MstGashaStepUpStep>>();
				AppData appData = GetListAll("m_gacha_stepup_step");
				foreach( AppData a in appData ){
					var data = new MstGashaStepUpStep(a);
					if( this._gashaStepUpStep.ContainsKey( data.gashaId )==false ){
						this._gashaStepUpStep.Add( data.gashaId , new Dictionary<int, MstGashaStepUpStep>() );
					}
					var d = this._gashaStepUpStep[data.gashaId];
					if( d.ContainsKey( data.stepNo )==false ){
						d.Add( data.stepNo, data );
					}
				}
			}
			return this._gashaStepUpStep;
		}
	}
	// 報酬ガシャボーナスのID取得
	public int GetStepGashaBonusId(int gashaId,int stepNo){
		// The indexers are used without a ContainsKey check, so an unknown gashaId or stepNo
		// throws KeyNotFoundException instead of returning 0. The method returns 0 only when the
		// roll list for the step's gachaRollId is empty. Otherwise it returns the bonus id of the
		// first roll entry.
		var a = this.gashaStepUpStep[gashaId];
		var d = a[stepNo];
		var gashaRollDataList = Cache.mst.GetGashaRollDataList(d.gachaRollId);
		if( gashaRollDataList.Count<=0 ){
			return 0;
		}
		return gashaRollDataList[0].gashaBonusId;
	}
	//アピール
	public IDictionary<int, IDictionary<int, List<MstGashaStepUpStepAppeal>>> gashaStepUpStepAppeal{
		get {
			if( this._gashaStepUpStepAppeal == null ){
				// Unlike the step table, every appeal row is kept. Each (gashaId, stepNo) pair
				// maps to a list in row order, so duplicate pairs accumulate. The capacity of 3
				// only presizes the list.
				this._gashaStepUpStepAppeal = new Dictionary<int, IDictionary<int, List<MstGashaStepUpStepAppeal>>>();
				AppData appData = GetListAll("m_gacha_stepup_step_appeal");
				foreach( AppData a in appData ){
					var data = new MstGashaStepUpStepAppeal(a);
					if( this._gashaStepUpStepAppeal.ContainsKey( data.gashaId )==false ){
						this._gashaStepUpStepAppeal.Add( data.gashaId , new Dictionary<int, List<MstGashaStepUpStepAppeal>>() );
					}
					var d = this._gashaStepUpStepAppeal[data.gashaId];
					if( d.ContainsKey( data.stepNo )==false ){
						d.Add( data.stepNo, new List<MstGashaStepUpStepAppeal>(3) );
					}
					var e = d[data.stepNo];
					e.Add( data );
				}
			}
			return this._gashaStepUpStepAppeal;
		}
	}


	/// <summary>
	/// Returns null rather than an empty list when either the gashaId or the stepNo is missing, so
	/// callers must null-check. The list returned is the cached instance, so changing it affects
	/// every later caller.
	/// </summary>
	public List<MstGashaStepUpStepAppeal> GetAppealList(int gashaId, int stepNo){
		if( this.gashaStepUpStepAppeal.ContainsKey( gashaId )==false ){
			return null;
		}
		var appealList = this.gashaStepUpStepAppeal[gashaId];
		if( appealList.ContainsKey( stepNo )==false ){
			return null;
		}
		return appealList[stepNo];
	}


	//ヘルプ
	public IDictionary<int, MstHelpCategoryData> helpCategoryData{
		// Passes the backing field by ref together with the table name and id column. The same
		// call shape is used for every single-row-per-id table in this class.
		get { return this.GetMasterData(ref this._helpCategoryData,"m_help_category", "category_id"); }
	}

	public IDictionary<int, MstHelpContentData> helpContentData{
		get { return this.GetMasterData(ref this._helpContentData,"m_help_content", "content_id"); }
	}

	public IDictionary<int, MstHelpTitleData> helpTitleData{
		get { return this.GetMasterData(ref this._helpTitleData,"m_help_title", "title_id"); }
	}

	//Tips
	public IDictionary<int, MstTipsData> tipsData{
		get { return this.GetMasterData(ref this._tipsData,"m_tips", "id"); }
	}
	public IDictionary<int, List<MstTipsData>> tipsDataByType {
		get {
			if(_tipsDataByType != null) { return _tipsDataByType; }
			// Built once from tipsData. Each tip is appended to the list for its type in the order
			// tipsData enumerates.
			_tipsDataByType = new Dictionary<int, List<MstTipsData>>();
			var data = this.tipsData;
			foreach(var cell in data){
				var type = cell.Value.type;
				if(!_tipsDataByType.ContainsKey(type)) {
					_tipsDataByType.Add(type, new List<MstTipsData>());
				}
				_tipsDataByType[type].Add(cell.Value);
			}
			return _tipsDataByType;
		}
	}

	/// <summary>
	/// Falls back to type 1 when the requested type has no list or the random pick yields null. For
	/// example, type 5 with no rows returns a random type 1 tip. If type 1 is also absent, the
	/// result is null.
	/// </summary>
	public MstTipsData GetTipsDataRandom(int type){
		MstTipsData result = null;
		if(this.tipsDataByType.ContainsKey(type)) {
			result = SystemUtility.GetRandomValueFromArray(this.tipsDataByType[type]);
		}
		if(result == null) {
			if(this.tipsDataByType.ContainsKey(1)) {
				result = SystemUtility.GetRandomValueFromArray(this.tipsDataByType[1]);
			}
		}
		return result;
	}

	public List<MstTipsData> GetTipsList(int type){
		List<MstTipsData> result = null;
		if(this.tipsDataByType.ContainsKey(type)) {
			result = this.tipsDataByType[type];
		}
		if(result == null) {
			// An unknown type returns a list made from all tips' values rather than null.
			result = UtilSystem.CastCollectionToList( this.tipsData.Values );
		}
		return result;
	}

	// アイテム
	public IDictionary<int, MstItemData> item {
		get {
			// item and itemTypeList share LoadMstItem, so the first access to either one fills
			// both fields. Each getter checks only its own field.
			if( _itemDat == null ) {
				LoadMstItem();
			}
			return _itemDat;
		}
	}
	public IDictionary<AppDefine.ITEM_TYPE, List<MstItemData>> itemTypeList {
		get {
			if (_itemTypeList == null) {
				LoadMstItem();
			}
			return _itemTypeList;
		}
	}
	private void LoadMstItem(){
		// Both fields are replaced before loading. Items are stored with Add, so a duplicate
		// itemId throws ArgumentException. This differs from the grouped tables, which tolerate
		// repeated keys.
		_itemDat = new Dictionary<int, MstItemData>();
		_itemTypeList = new Dictionary<AppDefine.ITEM_TYPE, List<MstItemData>>();
		var appData = GetListAll("m_item", true);
		foreach (AppData a in appData.getArray) {
			var mst = new MstItemData(a);
			_itemDat.Add(mst.itemId, mst);
			if(!_itemTypeList.ContainsKey(mst.itemType)){
				_itemTypeList.Add(mst.itemType, new List<MstItemData>());
			}
			// Each itemType list keeps rows in table order.
			_itemTypeList[mst.itemType].Add(mst);
		}
	}
	public IDictionary<int, List<MstItemEffectData>> itemEffect {
		get {
			if( _itemEffectDat == null ) {
				// Several rows may share one itemEffectId and all of them are kept, but
				// GetItemEffectData reads only the first.
				_itemEffectDat = new Dictionary<int, List<MstItemEffectData>>();
				AppData appData = GetListAll("m_item_effect",true);
				foreach( AppData a in appData.getArray ){
					var dat = new MstItemEffectData(a);
					if( _itemEffectDat.ContainsKey( dat.itemEffectId )==false ){
						_itemEffectDat.Add(dat.itemEffectId , new List<MstItemEffectData>() );
					}
					_itemEffectDat[dat.itemEffectId].Add(dat);
				}
			}
			return _itemEffectDat;
		}
	}
	public IDictionary<int, MstCommunicationItemData> itemCommunination {
		get {
			return this.GetMasterData(ref this._itemCommuninationDat,"m_communication_item", "item_id");
		}
	}
	public IDictionary<int, List<MstItemScheduleData>> itemSchedule {
		get {
			if( _itemSchedule == null ) {
				_itemSchedule = new Dictionary<int, List<MstItemScheduleData>>();
				AppData appData = GetListAll("m_scheduled_item");
				foreach( AppData a in appData.getArray ){
					var mst = new MstItemScheduleData(a);
					if( _itemSchedule.ContainsKey(mst.itemId) ){
						_itemSchedule[mst.itemId].Add(mst);
					}
					else{
						// A new key starts a list that already holds this first row. Later rows
						// with the same itemId are appended.
						_itemSchedule.Add(mst.itemId, new List<MstItemScheduleData>() {mst});
					}
				}
			}
			return _itemSchedule;
		}
	}

	/// <summary>
	/// アイテムマスタを返却
	/// </summary>
	/// <returns>The item data.</returns>
	/// <param name="itemId">Item identifier.</param>
	public MstItemData GetItemData(int itemId){
		return this.item.ContainsKey(itemId) ? this.item[itemId] : null;
	}

	/// <summary>
	/// 指定した効果タイプのアイテムリストを返却
	/// </summary>
	/// <returns>The item list.</returns>
	/// <param name="effectType">Effect type.</param>
	public List<MstItemData> GetItemList(int effectType){
		// Scans every item on each call without caching. Items whose effectData is null never
		// match.
		var ret = new List<MstItemData>();
		foreach(var value in this.item){
			//エフェクトタイプが一致したらリストに格納
			var effectData = value.Value.effectData;
			if( effectData != null && effectData.effectType==effectType ){
				ret.Add(value.Value);
			}
		}
		return ret;
	}

	/// <summary>
	/// アイテムエフェクトのマスタを返却
	/// </summary>
	/// <returns>The item effect data.</returns>
	/// <param name="item">Item.</param>
	public MstItemEffectData GetItemEffectData(MstItemData item){
		// A null item is looked up as effect id 0, so the result is whatever is stored under 0, or
		// null if nothing is.
		return this.GetItemEffectData(item != null ? item.itemEffectId : 0);
	}


	public MstItemEffectData GetItemEffectData(int effectId){
		if (this.itemEffect.ContainsKey(effectId)){
			// Only the first row of the effect group is returned, even when several rows share the
			// id.
			return this.itemEffect[effectId][0];
		}
		return null;
	}

	//コミュニケーションアイテムの取得
	public MstCommunicationItemData GetCommuninationItemData(int itemId){
		return this.itemCommunination.ContainsKey(itemId) ? this.itemCommunination[itemId] : null;
	}

	public MstCommunicationItemData GetCommuninationItemData(MstItemData item){
		// A null item is looked up as item id 0.
		return this.GetCommuninationItemData(item != null ? item.itemId : 0);
	}

	public List<MstItemScheduleData> GetItemScheduleData(int itemId){
		return this.itemSchedule.ContainsKey(itemId) ? this.itemSchedule[itemId] : null;
	}

	/// <summary>
	/// Selects the most recent schedule that has already started. Among rows with validFrom &lt;=
	/// AppDateTime.Now it takes the greatest validFrom, and because the comparison is &gt;=, ties
	/// go to the later row in the list. Example: validFrom 1, 5 and 9 with Now at 6 gives 5.
	/// Returns null when no row has started or the item has no schedule list.
	/// </summary>
	public MstItemScheduleData GetCurrentItemScheduleData(int itemId){
		var itemScheduleList = GetItemScheduleData(itemId);
		if( itemScheduleList != null ){
			MstItemScheduleData targetItem = null;
			foreach( var cell in itemScheduleList ){
				if(cell.validFrom <= AppDateTime.Now){
					if( targetItem==null || cell.validFrom >= targetItem.validFrom ){
						targetItem = cell;
					}
				}
			}
			return targetItem;
		}
		return null;
	}

	public List<MstItemScheduleData> GetItemScheduleData(MstItemData mst){
		// mst is dereferenced directly, so it must not be null.
		return this.GetItemScheduleData(mst.itemId);
	}


	// ライブ
	public IDictionary<int, MstLiveMusicData> music {
		get {
			return this.GetMasterData(ref this._musicData,"m_live_music", "music_id");
		}
	}

	public MstLiveMusicData GetLiveMusicData(int musicId){
		return this.music.ContainsKey(musicId) ? this.music[musicId] : null;
	}

	public IDictionary<int, MstLiveData> live {
		get {
			return this.GetMasterData(ref this._liveData,"m_live", "live_id");
		}
	}

	public MstLiveData GetLiveData(int liveId){
		return this.live.ContainsKey(liveId) ? this.live[liveId] : null;
	}

	public IDictionary<int, List<MstLiveData>> liveDataByMusicId {
		get {
			// The grouping is built only when the live table has rows. While it is empty, the
			// field stays null, this getter returns null, and the build is retried on the next
			// access.
			var data = this.live;
			if( this._liveDataByMusicId == null && 0 < data.Count ) {
				this._liveDataByMusicId = new Dictionary<int, List<MstLiveData>>();
				foreach(var cell in data) {
					var row = cell.Value;
					var musicId = row.musicId;
					if(!this._liveDataByMusicId.ContainsKey(musicId)) {
						this._liveDataByMusicId.Add(musicId, new List<MstLiveData>());
					}
					this._liveDataByMusicId[musicId].Add(row);
				}
			}

			return this._liveDataByMusicId;
		}
	}

	/// <summary>
	/// Returns null for a musicId that has no live entries.
	/// </summary>
	public List<MstLiveData> GetLiveList(int musicId){
		return this.liveDataByMusicId.ContainsKey(musicId) ? this.liveDataByMusicId[musicId] : null;
	}

	public void SetLiveApiMasterData(AppData apiData) {
		//m_live_missionとm_live_mission_reward
		foreach(AppData cell in apiData) {
			// Entries that lack table_name, columns or data are skipped. Only the two table names
			// below are handled, and any other table is ignored.
			if(!cell.ContainsKey("table_name")) { continue; }
			if(!cell.ContainsKey("columns")) { continue; }
			if(!cell.ContainsKey("data")) { continue; }
			var mstData = CreateKeyValueAppDataFromApi(cell);
			var tableName = (string)cell["table_name"];
			var cells = mstData.getArray;
			var count = cells.Count.Value;
			if(tableName == "m_live_mission") {
				Dictionary<int, List<MstLiveMissionData>> param = new Dictionary<int, List<MstLiveMissionData>>();
				// Rows are grouped per liveId and each group replaces any stored list for that
				// liveId as a whole. A liveId absent from this response keeps its earlier list.
				// The first object built per row is used only to read liveId, and a second one is
				// added to the list.
				for(var i = 0; i < count; i++) {
					var item = new MstLiveMissionData(cells[i]);
					var liveId = item.liveId;
					if(!param.ContainsKey(liveId)) { param.Add(liveId, new List<MstLiveMissionData>()); }
					param[liveId].Add(new MstLiveMissionData(cells[i]));
				}
				foreach(KeyValuePair<int, List<MstLiveMissionData>> item in param) {
					this.SetLiveMissionData(item.Key, item.Value);
				}
			} else if(tableName == "m_live_mission_reward") {
				Dictionary<int, List<MstLiveMissionRewardData>> param = new Dictionary<int, List<MstLiveMissionRewardData>>();
				// Same replace-per-group pattern, keyed by rewardGroupId.
				for(var i = 0; i < count; i++) {
					var item = new MstLiveMissionRewardData(cells[i]);
					var rewardGroupId = item.rewardGroupId;
					if(!param.ContainsKey(rewardGroupId)) { param.Add(rewardGroupId, new List<MstLiveMissionRewardData>()); }
					param[rewardGroupId].Add(new MstLiveMissionRewardData(cells[i]));
				}
				foreach(KeyValuePair<int, List<MstLiveMissionRewardData>> item in param) {
					this.SetLiveMissionRewardData(item.Key, item.Value);
				}
			}
		}
	}

	/// <summary>
	/// Replace-or-add. The passed list instance itself is stored, not a copy.
	/// </summary>
	public void SetLiveMissionData(int liveId, List<MstLiveMissionData> data) {
		if(this.missionData.ContainsKey(liveId)) {
			this.missionData[liveId] = data;
		} else {
			this.missionData.Add(liveId, data);
		}
	}

	/// <summary>
	/// An unknown liveId gets a new empty list, never null. Adding to that list does not store
	/// anything in missionData.
	/// </summary>
	public List<MstLiveMissionData> GetMissionData(int liveId) {
		if(this.missionData.ContainsKey(liveId)) {
			return this.missionData[liveId];
		} else {
			return new List<MstLiveMissionData>();
		}
	}

	public void SetLiveMissionRewardData(int rewardGroupId, List<MstLiveMissionRewardData> data) {
		if(this.missionRewardData.ContainsKey(rewardGroupId)) {
			this.missionRewardData[rewardGroupId] = data;
		} else {
			this.missionRewardData.Add(rewardGroupId, data);
		}
	}

	public List<MstLiveMissionRewardData> GetMissionReward(int rewardGroupId) {
		if(this.missionRewardData.ContainsKey(rewardGroupId)) {
			return this.missionRewardData[rewardGroupId];
		} else {
			return new List<MstLiveMissionRewardData>();
		}
	}

	
	/// <summary>
	/// This property is private, and the only use of it shown here is GetLiveResourceData.
	/// </summary>
	private IDictionary<int, MstLiveResourceData> liveResource {
		get {
			return this.GetMasterData(ref this._liveResource,"m_live_resource", "live_id");
		}
	}

	public MstLiveResourceData GetLiveResourceData(int liveId){
		if(this.liveResource.ContainsKey(liveId)) {
			return this.liveResource[liveId];
		}
		return null;
	}

	public IDictionary<int, MstLiveSpotData> spotLiveData {
		get {
			return this.GetMasterData(ref this._spotLiveData,"m_live_spot", "map_spot_id");
		}
	}

	public MstLiveSpotData GetLiveSpotData(int spotId){
		return this.spotLiveData.ContainsKey(spotId) ? this.spotLiveData[spotId] : null;
	}


	/// <summary>
	/// The spot reward table is loaded on the first call to this method and grouped by spotId. An
	/// unknown spot returns a new empty list rather than null.
	/// </summary>
	public List<MstLiveSpotRewardData> GetSpotRewardList(int spotId){
		if( this.spotRewardData == null ){
			this.spotRewardData = new Dictionary<int, List<MstLiveSpotRewardData>>();
			AppData appData = GetListAll("m_live_spot_reward",true);
			foreach(AppData a in appData ){
				var data = new MstLiveSpotRewardData(a);
				if( this.spotRewardData.ContainsKey(data.spotId)==false ){
					this.spotRewardData.Add(data.spotId,new List<MstLiveSpotRewardData>());
				}
				this.spotRewardData[data.spotId].Add( data );
			}
		}
		//ランダム報酬
		if( this.spotRewardData.ContainsKey(spotId) ){
			return this.spotRewardData[spotId];
		}
		return new List<MstLiveSpotRewardData>();
	}

	//箱開けリスト
	public List<MstLiveSpotRewardData> GetSpotRewardBoxList(int spotId){
		// Uses its own cache and table but follows the same grouping and empty-list fallback as
		// GetSpotRewardList.
		if( this.spotRewardBoxData == null ){
			this.spotRewardBoxData = new Dictionary<int, List<MstLiveSpotRewardData>>();
			AppData appData = GetListAll("m_live_spot_reward_box",true);
			foreach(AppData a in appData ){
				var data = new MstLiveSpotRewardData(a);
				if( this.spotRewardBoxData.ContainsKey(data.spotId)==false ){
					this.spotRewardBoxData.Add(data.spotId,new List<MstLiveSpotRewardData>());
				}
				this.spotRewardBoxData[data.spotId].Add( data );
			}
		}
		if( this.spotRewardBoxData.ContainsKey(spotId) ){
			return this.spotRewardBoxData[spotId];
		}
		return new List<MstLiveSpotRewardData>();
	}

	public MstLiveBonusGroupData GetBonusGropuData(int bonusId){
		if( this._bonusGroupData==null ){
			// The return value is discarded. The lookup below reads _bonusGroupData directly, so
			// it relies on this call having set the field through the ref argument.
			this.GetMasterData(ref this._bonusGroupData,"m_live_bonus_group", "bonus_group_id");
		}
		if( this._bonusGroupData.ContainsKey(bonusId) ){
			return this._bonusGroupData[bonusId];
		}
		return null;
	}
	
	public MstSpotTermData GetActiveSpotTermList(int spotId){
		if( this._mapSpotTerm==null ){
			// Rows with isPastData true are dropped when the cache is built, and that check runs
			// only once. A row that becomes past after loading stays cached.
			this._mapSpotTerm = new Dictionary<int, List<MstSpotTermData>>();
			AppData appData = GetListAll("m_map_spot_release_term",true);
			foreach( AppData a in appData ){
				var data = new MstSpotTermData(a);
				if( data.isPastData==false ){
					if( this._mapSpotTerm.ContainsKey(data.mapSpotId)==false ){
						this._mapSpotTerm.Add(data.mapSpotId,new List<MstSpotTermData>());
					}
					this._mapSpotTerm[data.mapSpotId].Add(data);
				}
			}
		}
		// Among the spot's terms that are in schedule, this picks the one with the earliest
		// validFrom. Because the comparison is strict <, ties keep the first row. Example:
		// in-schedule validFrom 3, 1 and 2 gives 1. Returns null when none are in schedule.
		MstSpotTermData targetTerm = null;
		if( this._mapSpotTerm.ContainsKey(spotId) ){
			foreach( var cell in this._mapSpotTerm[spotId] ){
				if(cell.isInScedule){
					if( targetTerm==null || cell.validFrom < targetTerm.validFrom ){
						targetTerm = cell;
					}
				}
			}
		}
		return targetTerm;
	}

	/// <summary>
	/// Grouped by releaseTermDetailId. Unlike the spot reward methods, an unknown id returns null
	/// instead of an empty list.
	/// </summary>
	public List<MstSpotTermDetailData> GetMapSpotTermDetails(int releaseTermDetailId){
		if( this._mapSpotTermDetail==null ){
			this._mapSpotTermDetail = new Dictionary<int, List<MstSpotTermDetailData>>();
			AppData appData = GetListAll("m_map_spot_release_term_detail",true);
			foreach( AppData a in appData ){
				var data = new MstSpotTermDetailData(a);
				if( this._mapSpotTermDetail.ContainsKey(data.releaseTermDetailId)==false ){
					this._mapSpotTermDetail.Add(data.releaseTermDetailId,new List<MstSpotTermDetailData>());
				}
				this._mapSpotTermDetail[data.releaseTermDetailId].Add(data);
			}
		}
		if( this._mapSpotTermDetail.ContainsKey(releaseTermDetailId) ){
			return this._mapSpotTermDetail[releaseTermDetailId];
		}
		return null;
	}
	
	public IDictionary<int, List<MstMapSpotBonusTermData>> mapSpotBonusTermData{
		get {
			if( this._mapSpotBonusTermData==null ){
				this._mapSpotBonusTermData = new Dictionary<int, List<MstMapSpotBonusTermData>>();
				AppData appData = GetListAll("m_map_spot_bonus_term",true);
				foreach( AppData a in appData.getArray ){
					var data = new MstMapSpotBonusTermData(a);
					if( this._mapSpotBonusTermData.ContainsKey(data.mapSpotId)==false ){
						this._mapSpotBonusTermData.Add(data.mapSpotId,new List<MstMapSpotBonusTermData>());
					}
					this._mapSpotBonusTermData[data.mapSpotId].Add(data);
				}
			}
			return this._mapSpotBonusTermData;
		}
	}

	/// <summary>
	/// Returns null for a map spot with no bonus terms.
	/// </summary>
	public List<MstMapSpotBonusTermData> GetSpotBonusTermList(int mapSpotId){
		if( this.mapSpotBonusTermData.ContainsKey(mapSpotId) ){
			return this.mapSpotBonusTermData[mapSpotId];
		}
		return null;
	}
	//今開催中のボーナス期間データ
	public MstMapSpotBonusTermData GetOpenBonusTerm(int mapSpotId){
		var bonusTermDataList = GetSpotBonusTermList(mapSpotId);
		if( bonusTermDataList != null ){
			foreach( var cell in bonusTermDataList ){
				if(cell.isInScedule){
					return cell;
				}
			}
		}
		return null;
	}


	public IDictionary<int, List<MstMapSpotBonusTermDetailData>> mapSpotBonusTermDetailData{
		get {
			if( this._mapSpotBonusTermDetailData==null ){
				this._mapSpotBonusTermDetailData = new Dictionary<int, List<MstMapSpotBonusTermDetailData>>();
				AppData appData = GetListAll("m_map_spot_bonus_term_detail",true);
				foreach( AppData a in appData.getArray ){
					var data = new MstMapSpotBonusTermDetailData(a);
					if( this._mapSpotBonusTermDetailData.ContainsKey(data.bonusTermDetailId)==false ){
						this._mapSpotBonusTermDetailData.Add(data.bonusTermDetailId,new List<MstMapSpotBonusTermDetailData>());
					}
					this._mapSpotBonusTermDetailData[data.bonusTermDetailId].Add(data);
				}
			}
			return this._mapSpotBonusTermDetailData;
		}
	}

	public List<MstMapSpotBonusTermDetailData> GetBonusTermDetailList(int detailId){
		if( this.mapSpotBonusTermDetailData.ContainsKey(detailId) ){
			return this.mapSpotBonusTermDetailData[detailId];
		}
		return null;
	}
	
	
	/// <summary>
	/// An in-schedule detail with isAllDayOfWeek true is returned immediately, even if other
	/// in-schedule details appear before it. Otherwise the first in-schedule detail in list order
	/// is returned. Returns null if no detail is in schedule or the id is unknown.
	/// </summary>
	public MstMapSpotBonusTermDetailData GetOpenBonusTermDetailData(int detailId){
		var openList = GetBonusTermDetailList(detailId);
		if(openList != null){
			var detailList = new List<MstMapSpotBonusTermDetailData>();
			foreach( var cell in openList ){
				if(cell.isInScedule){
					//全曜日が対象なら優先して取得
					if( cell.isAllDayOfWeek == true ){
						return cell;
					}
					detailList.Add( cell );
				}
			}
			//リスト0件なら達成中のデータはなし
			if( detailList.Count == 0 ){
				return null;
			}
			return detailList[0];
		}
		return null;
	}


	/// <summary>
	/// Looks for the detail not currently in schedule whose validFrom is no later than
	/// openTerm.validTo, and keeps the earliest validFrom among those. Because the comparison is
	/// strict &gt;, ties keep the first row. Returns null for a null openTerm, an unknown detail id
	/// or no match.
	/// </summary>
	public MstMapSpotBonusTermDetailData GetNextBonusTermDetail(MstMapSpotBonusTermData openTerm){
		if( openTerm != null ){
			var openList = GetBonusTermDetailList(openTerm.bonusTermDetailId);
			if(openList != null){
				MstMapSpotBonusTermDetailData targetData = null;
				foreach( var cell in openList ){
					if(!cell.isInScedule && cell.validFrom <= openTerm.validTo){
						if( targetData==null || targetData.validFrom > cell.validFrom ){
							targetData = cell;
						}
					}
				}
				return targetData;
			}
		}
		return null;
	}


	// ログインボーナス
	public IDictionary<int, MstLoginBonusData> loginBonus {
		get {
			return this.GetMasterData(ref this._loginBonus,"m_login_bonus", "login_bonus_id");
		}
	}

	public MstLoginBonusData GetLoginBonus(int id){
		return this.loginBonus.ContainsKey(id) ? this.loginBonus[id] : null;
	}


	public IDictionary<int, List<MstLoginBonusStampData>> loginBonsuStamp {
		get {
			if( _loginBonsuStamp==null ){
				_loginBonsuStamp = new Dictionary<int, List<MstLoginBonusStampData>>();
				// Loads through the GetMasterData(string) overload, which returns AppData, instead
				// of GetListAll. Rows are grouped by loginBonusId.
				AppData appData = GetMasterData("m_login_bonus_stamp");
				foreach( AppData a in appData.getArray ){
					var data = new MstLoginBonusStampData(a);
					if( _loginBonsuStamp.ContainsKey(data.loginBonusId) == false ){
						_loginBonsuStamp.Add( data.loginBonusId, new List<MstLoginBonusStampData>() );
					}
					_loginBonsuStamp[data.loginBonusId].Add(data);
				}
			}
			return this._loginBonsuStamp;
		}
	}

	public IDictionary<int, List<MstLoginBonusItemData>> loginBonsuItem {
		get {
			if( this._loginBonsuItem == null ){
				this._loginBonsuItem = new Dictionary<int, List<MstLoginBonusItemData>>();
				// Grouped by loginBonusItemId, so each id maps to every row that shares it.
				AppData appData = GetMasterData("m_login_bonus_item");
				foreach( AppData a in appData.getArray ){
					var data = new MstLoginBonusItemData(a);
					if( this._loginBonsuItem.ContainsKey(data.loginBonusItemId) == false ){
						this._loginBonsuItem.Add( data.loginBonusItemId, new List<MstLoginBonusItemData>() );
					}
					this._loginBonsuItem[data.loginBonusItemId].Add(data);
				}
			}
			return this._loginBonsuItem;
		}
	}


	public IDictionary<int, MstLoginBonusCharaData> loginBonusChara {
		get {
			return this.GetMasterData(ref this._loginBonusChara,"m_login_bonus_chara", "login_bonus_chara_id");
		}
	}

	public MstLoginBonusCharaData GetLoginBonusChara(int id){
		return this.loginBonusChara.ContainsKey(id) ? this.loginBonusChara[id] : null;
	}



	//ランク
	public IDictionary<int, MstUserRankData> userRank {
		get {
			return this.GetMasterData(ref this._userRankData,"m_user_rank","rank");
		}
	}


	// twitterキャンペーン
	public IDictionary<int, MstTwitterCampaignData> twitterCampaignData {
		get {
			return this.GetMasterData(ref this._twitterCampaignData,"m_twitter_campaign", "twitter_campaign_id");
		}
	}



	// コンフィグ
	public AppData mstConfig {
		// Caches the raw AppData for the config table without converting it to a dictionary.
		get {
			if( this._mstConfig != null ){
				return this._mstConfig;
			}
			this._mstConfig = GetListAll("m_config",true);
			return this._mstConfig;
		}
	}

	public IDictionary<int, MstBackgroundItemData> backgroundItemData {
		get {
			return this.GetMasterData(ref this._backgroundItemData,"m_background_item", "item_id");
		}
	}

	public MstBackgroundItemData GetBackgroundItemData(int itemId){
		return this.backgroundItemData.ContainsKey(itemId) ? this.backgroundItemData[itemId] : null;
	}

	// 課金パック
	public IDictionary<string, MstPurchaseProduct> purchaseProduct {
		get {
			if( this._purchaseProduct != null ) {
				return this._purchaseProduct;
			}
			AppDebug.Log("ReMake:liveDataByMusicId", "Develop");
			// Keyed by productId string. Only rows whose platForm equals "android" are stored, and
			// for a repeated productId the last such row wins.
			AppData appData = GetListAll("m_purchase_product",true);
			this._purchaseProduct = new Dictionary<string, MstPurchaseProduct>();
			foreach(AppData a in appData){
				MstPurchaseProduct data = new MstPurchaseProduct(a);
				bool isPlatformAndroid = (data.platForm == "android");
				if (isPlatformAndroid){
					if(!this._purchaseProduct.ContainsKey(data.productId)){
						this._purchaseProduct.Add(data.productId, data);
					} else {
						this._purchaseProduct[data.productId] = data;
					}
				}
			}
			return this._purchaseProduct;
		}
	}

	public IDictionary<int, MstCcnItemData> ccnItemData {
		get {
			// Reads the same table as itemCommunination, but into a separate backing field with a
			// different row type.
			return this.GetMasterData(ref this._ccnItemData,"m_communication_item", "item_id");
		}
	}

	//寮ランクマスタ
	public IDictionary<int, MstApartmentLevelData> apartmentLevelData {
		get {
			// Keyed by the dormitory rank value, so GetApartmentRank takes a rank, not a row id.
			return this.GetMasterData(ref this._apartmentLevelData,"m_dormitory_rank", "dormitory_rank");
		}
	}

	//寮ランク取得
	public MstApartmentLevelData GetApartmentRank(int rank){
		return this.apartmentLevelData.ContainsKey(rank) ? this.apartmentLevelData[rank] : null;
	}

	//寮ランク報酬マスタ
	public IDictionary<int, MstApartmentLevelRewardData> apartmentLevelRewardData {
		get {
			return this.GetMasterData(ref this._apartmentLevelRewardData,"m_dormitory_rank_reward", "id");
		}
	}
}
