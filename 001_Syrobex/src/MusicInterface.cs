/*
 * Holds the settings for one music game play in a shared static instance, saves them so an
 * interrupted play can be restored, downloads the play's resources and starts the game. Callers
 * fill the current PlayData through SetLiveStageInfo, SetEventLiveStageInfo or LoadFromBreakData,
 * then call ExecMusicGame. ExecMusicGame saves break data, optionally downloads resources, and
 * starts a preparation coroutine. That coroutine's result runs a callback chain, GetStageConf,
 * GetStageData, GetDeckData, GetEventData and then ReadyToPlay, each passing an OtoStageConf to
 * the next. A second PlayData lets SetTuningInfo park the current play during a tuning stage, and
 * SetReserveToFront brings it back. MusicInterfaceCheckParam keeps a hash of each unit's three
 * parameters in a static table so they can later be compared with the unit's current values.
 */
using System.Collections.Generic;

public class MusicInterface
{
	/// <summary>
	/// Static, so it survives ResetMusicInterface discarding the instance; ExecMusicGame sets it to
	/// the unit id of each play that has a unit.
	/// </summary>
	public static int	prevPlayedUnitId = 0;

	/// <summary>
	/// Everything one play needs, grouped so the whole set can be swapped at once. MusicInterface
	/// keeps two of these, the current play and a reserved one, and exposes the current one through
	/// its read-only properties.
	/// </summary>
	private class PlayData
	{
		public UserLiveData							userLiveData    = null;
		public MstLiveData							mstLiveData     = null;
		public MstMapSpotData						mstMapSpotData  = null;
		public MstLiveMusicData						mstMusicData    = null;
		public LiveBonusGroupApiData				liveBonusData   = null;
		public UserUnitData							unitData        = null;
		public MstEventData							eventData		= null;
		public int									missionType		= 0;
		public List<LiveDropApiData>				dropItems       = new List<LiveDropApiData>();
		public DEFINE_APP.LIVE.STAGE_KIND			stageKind       = DEFINE_APP.LIVE.STAGE_KIND.NORMAL;
		public string								resultPageName	= string.Empty;
		public string								giveupedPageName= string.Empty;
		public object[] 							resultPageParams= null;
		public MstEventLiveInfo						eventLiveInfo   = null;

		public PlayData() {}

		public void SetStageData(
			DEFINE_APP.LIVE.STAGE_KIND	stageKind,
			UserLiveData				userLive,
			MstLiveData					mstLive,
			MstMapSpotData				spot,
			MstLiveMusicData            music,
			MstEventData				eventData		= null,
			int							missionType		= 0
		) {
			this.stageKind		= stageKind;
			this.eventData		= eventData;
			this.missionType	= missionType;
			this.userLiveData	= userLive;
			this.mstLiveData	= mstLive;
			this.mstMapSpotData = spot;

			// A null music argument falls back to the music attached to the live master data, so
			// mstLiveData must be non-null in that case.
			if(music == null) {		this.mstMusicData = this.mstLiveData.music;	}
			else {					this.mstMusicData = music;					}
		}

		/// <summary>
		/// Stores the list reference as given, not a copy, so later ClearData calls empty the
		/// caller's list.
		/// </summary>
		public void SetPlayData(
			UserUnitData						unit,
			LiveBonusGroupApiData				bonus,
			List<LiveDropApiData>				dropItems,
			MstEventLiveInfo					eventLiveInfo
		) {
			this.unitData		= unit;
			this.liveBonusData	= bonus;
			this.dropItems		= dropItems;
			this.eventLiveInfo  = eventLiveInfo;
			AppDebug.Log("SetPlayData:" + this.unitData + ":" + this.eventLiveInfo);
		}

		public void SetResultPageName(string resultPage, string giveUpPage, params object[] args)
		{
			this.resultPageName		= resultPage;
			this.giveupedPageName	= giveUpPage;
			this.resultPageParams	= args;
		}

		public void ClearData()
		{
			this.userLiveData		= null;
			this.mstLiveData		= null;
			this.mstMapSpotData		= null;
			this.mstMusicData		= null;
			this.liveBonusData		= null;
			this.unitData			= null;
			// The list is cleared in place. SetPlayData stores the caller's list, so the caller sees
			// it emptied.
			if(this.dropItems != null) {
				this.dropItems.Clear();
			}
            this.eventLiveInfo      = null;
			this.eventData			= null;
			this.missionType		= 0;
			this.stageKind			= DEFINE_APP.LIVE.STAGE_KIND.NORMAL;
			this.resultPageName		= string.Empty;
			this.giveupedPageName	= string.Empty;
			this.resultPageParams	= null;
		}
	}

	public bool								isSampleMode			= false;
	
	public bool								isTestMode				= false;

	public OtoStageConf.STAGE_TYPE			stageType				= OtoStageConf.STAGE_TYPE.LIVE;
	public OtoStageConf.STAGE_TYPE			nextStageType			= OtoStageConf.STAGE_TYPE.NONE;

	public bool								isSetAutoPlay			= false;

	public string							liveToken				= string.Empty;

	public bool								isLowSpeckMode			= false;
	public bool								isLowestSpeckMode		= false;

	/// <summary>
	/// Depends only on the current PlayData, so it is false right after SetTuningInfo, which
	/// installs a fresh PlayData with no live data.
	/// </summary>
	public bool isSetData					{ get { return this.mstLiveData != null; } }
	public UserLiveData userLiveData        { get { return this.livePlayData.userLiveData; } }
	public MstLiveData mstLiveData          { get { return this.livePlayData.mstLiveData; } }
	public MstMapSpotData mstMapSpotData    { get { return this.livePlayData.mstMapSpotData; } }
	public MstLiveMusicData mstMusicData    { get { return this.livePlayData.mstMusicData; } }
	private LiveBonusGroupApiData liveBonusData { get { return this.livePlayData.liveBonusData; } }
	public UserUnitData unitData            { get { return this.livePlayData.unitData; } }
	public List<LiveDropApiData> dropItems  { get { return this.livePlayData.dropItems; } }
    public MstEventLiveInfo eventLiveInfo   { get { return this.livePlayData.eventLiveInfo; } }
	public DEFINE_APP.LIVE.STAGE_KIND stageKind {
		get { return this.livePlayData.stageKind; }
	}

	public MstEventData eventData {
		get { return this.livePlayData.eventData; }
	}

	public int missionType {
		get { return this.livePlayData.missionType; }
	}

	/// <summary>
	/// Yields NONE when no event data is set, which sends SetLiveStageInfo to its default result
	/// pages.
	/// </summary>
	public AppDefine.EVENT_TYPE eventType {
		get { return this.eventData != null ?
					 this.eventData.eventType : AppDefine.EVENT_TYPE.NONE;
			}
	}

	public string resultPageName {
		get { return this.livePlayData.resultPageName; }
	}

	public string giveupedPageName {
		get { return this.livePlayData.giveupedPageName; }
	}

	public object[] resultPageParams {
		get { return this.livePlayData.resultPageParams; }
	}

	public List<UserLiveData> userLiveDataList { get; set; }

	public MusicInterface() {}

	private static MusicInterface					_instance = null;
	private PlayData								livePlayData = new PlayData();
	private PlayData								reservedPlayData = new PlayData();

	/// <summary>
	/// Created lazily on first read. ResetMusicInterface sets it back to null, so the next read
	/// builds an instance with default fields.
	/// </summary>
	public static MusicInterface Instance {
		get {
			if(_instance == null) {
				_instance = new MusicInterface();
			}
			return _instance;
		}
		set { _instance = value; }
	}

	/// <summary>
	/// Returns false when there is nothing to restore or when the saved unit id is no longer in the
	/// user's unit cache. The current play data is cleared before the unit check, so a false result
	/// from that check still leaves the current play empty. The restored play always gets stage
	/// kind NORMAL, because SetLiveStageInfo sets it that way.
	/// </summary>
	public bool LoadFromBreakData(MusicBreakData breakData)
	{
		if(breakData == null || breakData.playedLive == null)	{ return false; }
		this.livePlayData.ClearData();

		if(Cache.user.unit.ContainsKey(breakData.userUnitId) == false){
			return false;
		}
		this.isSetAutoPlay = breakData.isAutoPlay;
		var userUnit = Cache.user.unit[breakData.userUnitId];
		// The master live is taken from the saved user live (playedUserLive.mstLive), not from
		// playedLive, which only serves as the presence check above.
		this.SetLiveStageInfo(breakData.saveToken, breakData.playedUserLive, breakData.playedUserLive.mstLive, breakData.playedSpot,
							  userUnit, breakData.dropItemList, breakData.bonusData, breakData.eventLiveInfo, breakData.eventData, breakData.missionType
		);
		return true;
	}

	/// <summary>
	/// Copies the current play into the MusicBreakData singleton and persists it; LoadFromBreakData
	/// reads the same fields back. With no unit set, the saved unit id is 0, which restores only if
	/// the unit cache holds key 0.
	/// </summary>
	public void SaveLiveData()
	{
		MusicBreakData.instance.stageKind				= this.stageKind;
		MusicBreakData.instance.eventData				= this.eventData;
		MusicBreakData.instance.missionType				= this.missionType;
		MusicBreakData.instance.playedUserLive			= this.userLiveData;
		MusicBreakData.instance.playedLive				= this.mstLiveData;
		MusicBreakData.instance.playedSpot				= this.mstMapSpotData;
		MusicBreakData.instance.bonusData				= this.liveBonusData;
		MusicBreakData.instance.userUnitId				= this.unitData != null ? this.unitData.unitId : 0;
		// The live list itself is stored here, so clearing the current play later also empties
		// this saved list.
		MusicBreakData.instance.dropItemList			= this.dropItems;
		MusicBreakData.instance.eventLiveInfo			= this.eventLiveInfo;
		MusicBreakData.instance.isAutoPlay				= this.isSetAutoPlay;
		MusicBreakData.instance.saveToken				= this.liveToken;
		MusicBreakData.instance.Save();
	}

	/// <summary>
	/// Clears the instance's state and break data before dropping it, so any code still holding the
	/// old reference sees emptied data.
	/// </summary>
	public static void ResetMusicInterface()
	{
		if(_instance != null) {
			_instance._ResetMusicInterface();
			_instance = null;
		}
	}

	private void _ResetMusicInterface()
	{
		AppDebug.Log("----ResetMusicInterface----");
		ResetStageInfo();
		ResetStageConfig();
	}

	/// <summary>
	/// Also resets the persisted break data, so a reset leaves nothing for LoadFromBreakData to
	/// restore. UnloadUnusedAssets then lets Unity free assets no longer referenced.
	/// </summary>
	private void ResetStageConfig()
	{
		this.liveToken = string.Empty;
		this.isSampleMode      = false;
		this.isSetAutoPlay     = false;
		MusicBreakData.instance.Reset();
		
		UnityEngine.Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Clears both the current and the reserved PlayData. Any play parked by SetTuningInfo is lost
	/// after this.
	/// </summary>
	private void ResetStageInfo()
	{
		AppDebug.Log("----ResetStageInfo----");
		this.nextStageType = OtoStageConf.STAGE_TYPE.NONE;
		this.livePlayData.ClearData();
		this.reservedPlayData.ClearData();
	}

	/// <summary>
	/// Public entry for a play with no event: event data is null and mission type 0, so the result
	/// pages come from the default case.
	/// </summary>
	public void SetLiveStageInfo(
		string								token,
		UserLiveData						userLiveData,
		MstLiveData							mstLiveData,
		MstMapSpotData						spotData,
		UserUnitData						unitData,
		List<LiveDropApiData>				dropItem,
		LiveBonusGroupApiData				bonusData,
		MstEventLiveInfo					eventLiveInfo	= null
	)
	{
		SetLiveStageInfo(token, userLiveData, mstLiveData, spotData, unitData, dropItem, bonusData, eventLiveInfo, null, 0);
	}

	/// <summary>
	/// Only BOX_EVENT builds event live info, from the event's box master data and the live's event
	/// item count. Any other event type, or a box event with no box data, passes null info while
	/// still passing the event data on.
	/// </summary>
	public void SetEventLiveStageInfo(string token, MstEventData eventData, UserLiveData userLiveData, MstLiveData mstLiveData, MstMapSpotData spotData, UserUnitData unitData,
									  List<LiveDropApiData> dropItem, LiveBonusGroupApiData bonusData, int missionType = 0
	)
	{
		MstEventLiveInfo	eventLiveInfo = null;
		if(eventData != null) {
			switch(eventData.eventType) {
				case AppDefine.EVENT_TYPE.BOX_EVENT: {
					MstEventBoxData boxData = Cache.mst.GetEventBox(eventData.eventId);
					if(boxData != null) {
						eventLiveInfo = new MstEventLiveInfo(eventData.eventId, (int)eventData.eventType, boxData.gashaItemId, mstLiveData.eventItemNum);
					}
				}
				break;
			}
		}

		SetLiveStageInfo(token, userLiveData, mstLiveData, spotData, unitData, dropItem, bonusData, eventLiveInfo, eventData, missionType);
	}

	/// <summary>
	/// Shared by every setup path. It resets both PlayData slots, stores the token, fills the
	/// current play, then picks result pages from the event type. Cache.mst.music is indexed with
	/// mstLiveData.musicId, so mstLiveData must not be null.
	/// </summary>
	private void SetLiveStageInfo(
		string								token,
		UserLiveData						userLiveData,
		MstLiveData							mstLiveData,
		MstMapSpotData						spotData,
		UserUnitData						unitData,
		List<LiveDropApiData>				dropItem,
		LiveBonusGroupApiData				bonusData,
		MstEventLiveInfo					eventLiveInfo,
		MstEventData						eventData,
		int									missionType
	)
	{
		AppDebug.Log("SetLiveStageInfo:" + mstLiveData);

		this.ResetStageInfo();

		this.liveToken = token;

		this.livePlayData.ClearData();
		this.livePlayData.SetStageData(
			DEFINE_APP.LIVE.STAGE_KIND.NORMAL, userLiveData, mstLiveData, spotData, Cache.mst.music[mstLiveData.musicId], eventData, missionType
		);
		this.livePlayData.SetPlayData(unitData, bonusData, dropItem, eventLiveInfo);

		// The first page argument is the result page and the second is the give-up page. Every
		// branch uses LIVE_RESULT for the result; only the give-up page differs by event.
		switch(this.eventType) {
			case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
				this.livePlayData.SetResultPageName("LIVE_RESULT", "SUGOROKU_TOP");
				break;

			case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
				this.livePlayData.SetResultPageName("LIVE_RESULT", "LIVE_MUSIC_SELECT");
				break;

			// Give-up goes to EVENT_TOP when the user has no growth data for this event. If the
			// user has data, or there is no event data, it goes to LIVE_MUSIC_SELECT.
			case AppDefine.EVENT_TYPE.GROWTH_EVENT:
				string	resultPageName	= "LIVE_MUSIC_SELECT";
				if(eventData != null) {
					UserEventGrowthData growthData = Cache.user.GetEventGrowthData(eventData.eventId);
					if(growthData == null) {
						resultPageName = "EVENT_TOP";
					}
				}
				this.livePlayData.SetResultPageName("LIVE_RESULT", resultPageName);
				break;

			default:
				this.livePlayData.SetResultPageName("LIVE_RESULT", "LIVE_MUSIC_SELECT");
				break;
		}
	}

	/// <summary>
	/// Moves the current PlayData object into the reserved slot without copying it, then installs a
	/// fresh TUNING play. Both of its page names are startPageName. Its page parameters carry the
	/// reserved play's user live, master live, spot, event data and backPageName, in that order,
	/// for the tuning page to use. SetReserveToFront undoes the swap.
	/// </summary>
	public void SetTuningInfo(string startPageName, string backPageName = "", OtoStageConf.STAGE_TYPE _nextStageType = OtoStageConf.STAGE_TYPE.NONE)
	{
		AppDebug.Log("SetTuningInfo:" + startPageName + ":" + _nextStageType);
		this.reservedPlayData = this.livePlayData;
		this.nextStageType = _nextStageType;
		AppDebug.Log("reserved1:" + this.livePlayData.mstLiveData + ":" + this.reservedPlayData.mstLiveData);
		this.livePlayData = new PlayData();
		// GetStageConf checks this stage kind to force the drop item count to zero.
		this.livePlayData.stageKind = DEFINE_APP.LIVE.STAGE_KIND.TUNING;
		this.livePlayData.eventData = null;

		AppDebug.Log("reserved2:" + this.reservedPlayData.mstLiveData);

		this.livePlayData.SetResultPageName(
			startPageName,
			startPageName,
			this.reservedPlayData.userLiveData,
			this.reservedPlayData.mstLiveData,
			this.reservedPlayData.mstMapSpotData,
			this.reservedPlayData.eventData,
			backPageName
		);
		AppDebug.Log("->" + this.resultPageName + ":" + this.resultPageParams);
	}

	/// <summary>
	/// Puts the parked play back in front and replaces the reserved slot with an empty PlayData, so
	/// calling it twice in a row leaves an empty current play.
	/// </summary>
	public void SetReserveToFront()
	{
		this.livePlayData = this.reservedPlayData;
		this.nextStageType = OtoStageConf.STAGE_TYPE.NONE;
		this.reservedPlayData = new PlayData();
	}

	/// <summary>
	/// Saves break data before any download starts, so an interruption during download or loading
	/// can still be restored. Both branches destroy the apartment manager and start
	/// PrepareMusicGame with GetStageConf as its callback. The only difference is whether this
	/// happens directly or after the download's end callback.
	/// </summary>
	public void ExecMusicGame(bool isDownloadResource = true)
	{
		this.stageType = OtoStageConf.STAGE_TYPE.LIVE;
		
		if(this.unitData != null) {
			AppDebug.Log("SetPrevPlayedUnitId");
			MusicInterface.prevPlayedUnitId = this.unitData.unitId; 
		}

		this.SaveLiveData();

		if(isDownloadResource) {

			DownloadResource(this.mstLiveData, this.unitData, this.mstMapSpotData, delegate(){
				ApartmentManager.DestroyManager();
				
				AppMgrs.scene.StartCoroutine(
					MusicInterfaceUtil.PrepareMusicGame(
						this.stageType, 
						new System.Action<OtoStageConf>(this.GetStageConf)
					)
				);
			});
		}
		else {
			
			ApartmentManager.DestroyManager();
			
			AppMgrs.scene.StartCoroutine(
				MusicInterfaceUtil.PrepareMusicGame(
					this.stageType, 
					new System.Action<OtoStageConf>(this.GetStageConf)
				)
			);
		}
	}

	public void DownloadResource(System.Action endAction = null, System.Action cancelAction = null)
	{
		this.DownloadResource(this.mstLiveData, this.unitData, this.mstMapSpotData, endAction, cancelAction);
	}

	/// <summary>
	/// Queues every file the play needs into one ResourceDownLoad and hands it to the access
	/// manager. endAction runs from the loader's completion callback, and cancelAction is
	/// registered as the cancel callback. liveData must be non-null because its file names are read
	/// unconditionally; unit and spot may be null and their files are then skipped.
	/// </summary>
	public void DownloadResource(MstLiveData liveData, UserUnitData unit, MstMapSpotData spot, System.Action endAction = null, System.Action cancelAction = null)
	{
		ResourceDownLoad dlSet = new ResourceDownLoad(
			delegate(AccessKeeper _keeper){
				if(endAction != null) {	endAction(); }
			}
		);

		dlSet.SetCancelCallback(cancelAction);

		string filename;

		filename = liveData.jsonFileName;
		dlSet.AddMusicJson(filename);


		string seResource = liveData.seResource;
		filename = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, seResource);
		dlSet.AddAcb(filename, AppCriAtom.BIND_TYPE.NONE, false);


		// The BGM sheet is queued only when the live has music data, while the SE sheet above is
		// always queued.
		if(liveData.music != null) {
			filename = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, liveData.music.audioFileName);;
			dlSet.AddAcb(filename, AppCriAtom.BIND_TYPE.TEMP, false);
		}

		if(unit != null) {
			// Collects each character's main group id once, so a group logo is queued only once
			// even when several cards share a group.
			List<int> charaGroupList = new List<int>();
			foreach(UserCardData card in unit.unitCardData.Values) {
				if(card != null) {	// null案件が発生してるので追加
					MstCharaData	charaData	= Cache.mst.chara[card.mstCard.charactorId];

					int	groupId	= charaData.mainGroupId;
					if(charaGroupList.Contains(groupId) == false)	{	
						charaGroupList.Add(groupId);
					}

					dlSet.AddImage(card.mstCard.GetCardHomeImageFilePath(card.awakingCount), false, false, Cache.CACHE_TYPE.PANEL);
					// The low SD option swaps the costume asset bundle for two flat costume images
					// per card.
					if(Cache.kvsOption.isLowSDMode) {
						dlSet.AddImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.COSTUME_IMAGE],	charaData.resourcePrefix, card.mstCard.resourceId),	false, false, Cache.CACHE_TYPE.PANEL);
						dlSet.AddImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.COSTUME_IMAGE_REV],	charaData.resourcePrefix, card.mstCard.resourceId),	false, false, Cache.CACHE_TYPE.PANEL);
					} else {
						dlSet.AddAssetBundle(card.sdCostumeResource, Cache.ASSETBUNDLE_CACHE_TYPE.COSTUME, true, Cache.CACHE_TYPE.PANEL);
					}

					// During the tutorial no character voices are queued for the unit's cards. The
					// voice list uses the current game time, so the set of time-dependent voices
					// is fixed at the moment of download.
					if(!TutorialManager.isTutorial) {
						dlSet.AddVoiceResource(charaData.charaId, 14,	false, AppCriAtom.BIND_TYPE.TEMP);
						dlSet.AddVoiceResource(charaData.charaId, 21,	false, AppCriAtom.BIND_TYPE.TEMP);
						List<MstVoiceData>	voiceDatas	= Cache.mst.GetVoiceListByType(charaData.charaId, 2101, card.costumeId, (int)GameTimeManager.NowRealTimeToGameTime, false);
						foreach(MstVoiceData voiceData in voiceDatas) {
							dlSet.AddVoiceResource(charaData.charaId, voiceData.resourceId, true, AppCriAtom.BIND_TYPE.TEMP);
						}
					}
				}
			}

			foreach(int groupId in charaGroupList) {
				// D6 pads the group id to six digits. For example, group 12 gives
				// chara_group/logo/logo_000012.png.
				dlSet.AddImage(string.Format("chara_group/logo/logo_{0:D6}.png", groupId), false, false, Cache.CACHE_TYPE.PANEL);
			}
		}

		// Partner voices need both center cards. If either side is missing, the whole block is
		// skipped.
		if(unit != null && unit.leftCenterUnitData != null && unit.rightCenterUnitData != null) {
			MstCardData		centerDatas0	= unit.leftCenterUnitData.mstCard;
			MstCardData		centerDatas1	= unit.rightCenterUnitData.mstCard;
			MstVoiceFriendshipData	partnerVoiceData	= Cache.user.GetPartnerVoiceData(unit.leftCenterUnitData.mstCard.charactorId, unit.rightCenterUnitData.mstCard.charactorId);
			bool					isAddVoice			= partnerVoiceData != null;
			if(partnerVoiceData != null) {
				// AB回路のホームボイスが存在する
				dlSet.AddVoiceResource(partnerVoiceData.chara_id_1, partnerVoiceData.resource_id_1, false, AppCriAtom.BIND_TYPE.TEMP);
				dlSet.AddVoiceResource(partnerVoiceData.chara_id_2, partnerVoiceData.resource_id_2, false, AppCriAtom.BIND_TYPE.TEMP);
			} else {
				// AB回路のホームボイスがなかったので、個別ボイスをダウンロードする。
				List<MstVoiceData>	partnerVoiceDatas	= Cache.mst.GetVoiceListByType(centerDatas0.charactorId, 2102, centerDatas0.costumeId, 0, false);
				foreach(MstVoiceData partnerVoiceData0 in partnerVoiceDatas) {
					dlSet.AddVoiceResource(centerDatas0.charactorId, partnerVoiceData0.resourceId, true, AppCriAtom.BIND_TYPE.TEMP);
				}
				partnerVoiceDatas = Cache.mst.GetVoiceListByType(centerDatas1.charactorId, 2102, centerDatas1.costumeId, 0, false);
				foreach(MstVoiceData partnerVoiceData1 in partnerVoiceDatas) {
					dlSet.AddVoiceResource(centerDatas1.charactorId, partnerVoiceData1.resourceId, true, AppCriAtom.BIND_TYPE.TEMP);
				}
			}
		}

		if(spot != null) {
			dlSet.AddImage(spot.MusicBGImageResource, false, false, Cache.CACHE_TYPE.PANEL);
		}

		AppMgrs.access.AccessKeeperSet(dlSet, Access.LOADER_TYPE.DownloadMusic, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// First stage of the callback chain, receiving the configuration from PrepareMusicGame. It
	/// loads the LoadingMusic scene and builds a working configuration from the received one. It
	/// fills that working copy from user options and the current play, then starts the music fetch.
	/// The received getConf is reset and destroyed once GetMusicData has been called, so later
	/// stages work on conf.
	/// </summary>
	private void GetStageConf(OtoStageConf getConf)
	{
		AppSceneManager.LoadLevel("LoadingMusic", string.Empty, false);

		OtoStageConf	conf        = MusicInterfaceUtil.InstantiateStageConf(getConf);
		AppDebug.Log(conf.name + ":" + UnityEngine.Time.realtimeSinceStartup);

		conf.TimeLineSub    = OtoStageConf.MakeTimeLine(getConf.LoadTimeLine);
		conf.BgmVolume      = Cache.kvsOption.musicVolume;
		conf.SeVolume       = Cache.kvsOption.musicSeVolume;
		conf.SkillSeVolume  = Cache.kvsOption.musicSeVolume;
		conf.TapVolume      = Cache.kvsOption.musicSeVolume;
        conf.effectSkillScreen = Cache.kvsOption.isSkillEffectOn;
        // Low spec mode is set whenever either option is on, so the lowest setting implies the low
        // one.
        this.isLowSpeckMode    = Cache.kvsOption.isLowSpeckMode || Cache.kvsOption.isLowestSpeckMode;
		this.isLowestSpeckMode = Cache.kvsOption.isLowestSpeckMode;

		conf.criSeSheetName = this.mstLiveData.seResource;

		conf.isPerfectTapMode = false;
		conf.isAutoPlayMode = this.isSetAutoPlay;
        conf.playJumpNoteSe = Cache.kvsOption.playJumpNotesSe;

        AppDebug.Log("Attribute", "Todo");

		// チュートリアルでの経験値が振動になってしまう不具合を解消
		if(this.livePlayData.stageKind == DEFINE_APP.LIVE.STAGE_KIND.TUNING){
			conf.maxItemCount = 0;
		}else{
			// A play set up with a null drop list would fail here. A tuning play never reaches
			// this line because of the check above.
			conf.maxItemCount   = this.dropItems.Count;
		}
		AppDebug.Log("conf.MaxItemCount=" + conf.maxItemCount);

        // Counts event items only when event live info exists and collects items. Otherwise it is
        // 0.
        conf.maxEventItemCount = this.eventLiveInfo != null 
                                && this.eventLiveInfo.isCollectEventItem 
					? this.eventLiveInfo.eventItemNum : 0;
		// A fixed 0.5 is added to the stored option. For example, a stored marker speed of 1.0
		// gives 1.5.
		conf.SetMarkerSpeed(0.5f + Cache.kvsOption.markerSpeed);

		MusicInterfaceGetMusic getter = new MusicInterfaceGetMusic();
		getter.GetMusicData(new System.Action<OtoStageConf>(this.GetStageData), conf,
		                    this.mstLiveData, this.mstMusicData, null);

		getConf.ResetValues();
		UnityEngine.Object.Destroy(getConf);
	}

	/// <summary>
	/// Second stage: fetches stage data for the unit, live, spot and event, then continues to
	/// GetDeckData.
	/// </summary>
	private void GetStageData(OtoStageConf getConf)
	{
		MusicInterfaceGetStage getter = new MusicInterfaceGetStage();
		getter.GetStageData(new System.Action<OtoStageConf>(this.GetDeckData), getConf,
		                    unitData, this.mstLiveData, this.mstMapSpotData, this.eventData);
	}

	/// <summary>
	/// Third stage: builds deck data from the unit, live bonus and live, then continues to
	/// GetEventData.
	/// </summary>
	private void GetDeckData(OtoStageConf getConf)
	{
		MusicInterfaceGetDeck getter = new MusicInterfaceGetDeck();
		getter.GetDeckData(new System.Action<OtoStageConf>(this.GetEventData), getConf,
		                   unitData, this.liveBonusData, this.mstLiveData);
	}

	/// <summary>
	/// Fourth stage: applies event live info, which may be null, then continues to ReadyToPlay.
	/// </summary>
	private void GetEventData(OtoStageConf getConf)
	{
		MusicInterfaceGetEvent getter = new MusicInterfaceGetEvent();
		getter.GetEventData(new System.Action<OtoStageConf>(this.ReadyToPlay), getConf, this.eventLiveInfo);
	}

	/// <summary>
	/// Last stage: stamps the stage type set by ExecMusicGame and starts the game with the fully
	/// prepared configuration.
	/// </summary>
	private void ReadyToPlay(OtoStageConf playconf)
	{
		playconf.StageType = this.stageType;
		foreach(OtoChar character in playconf.CharPlayer){
			AppDebug.Log(character.cardId + ":LoadedVoiceCount=:" + character.normalSkillVoices.Count + ":" + character.leaderSkillVoices.Count );
		}
		MusicInterfaceStartGame start = new MusicInterfaceStartGame();
		start.StartMusicGame(playconf);
	}

	/// <summary>
	/// Returns false with no unit. Otherwise it compares the unit's current parameters with the
	/// hash stored for its unit id; yellowParam goes in the position named green.
	/// </summary>
	public bool CheckUserParam()
	{
		if(this.unitData == null)	{	return false;	}
		return MusicInterfaceCheckParam.CheckValue(this.unitData.unitId, this.unitData.redParam, this.unitData.blueParam, this.unitData.yellowParam);
	}
}

/// <summary>
/// The hash table is static, so stored values persist across MusicInterface resets and are shared
/// by all callers.
/// </summary>
public class MusicInterfaceCheckParam
{
	private static Dictionary<int, string>	checkParam = new Dictionary<int, string>();
	private static string checkKey = "Check.Rabbit";

	/// <summary>
	/// A second call for the same id overwrites the earlier hash rather than adding an entry.
	/// </summary>
	public static void SetCheckValue(int deckId, int red, int blue, int green)
	{
		string	checkSum = GetCheckValue(red, blue, green);
		if(checkParam.ContainsKey(deckId) == true) {
			checkParam[deckId] = checkSum;
		} else {
			checkParam.Add(deckId, checkSum);
		}
	}

	/// <summary>
	/// An id never stored counts as a mismatch, so SetCheckValue must run before a check can pass.
	/// </summary>
	public static bool CheckValue(int deckId, int red, int blue, int green)
	{
		string checkSum = string.Empty;
		if(checkParam.ContainsKey(deckId) == false) { return false; }
		
		checkSum = GetCheckValue(red, blue, green);

		if(checkParam[deckId] != checkSum)	{	return false;	}
		return true;
	}

	private static string GetCheckValue(int red, int blue, int green)
	{
		// Joins the values with colons around the key, in the order red, key, blue, green, then
		// takes the MD5 of that text. For example, red 10, blue 20 and green 30 hash the text
		// 10:Check.Rabbit:20:30. Swapping any two values changes the text and so the hash.
		return UtilFile.GetMD5Value(UtilFile.GetByteFromText(red.ToString() + ":" + checkKey + ":" + blue.ToString() + ":" + green.ToString()));
	}
}
