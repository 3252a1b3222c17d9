/*
 * Holds the player's main-story progress: release state per story, the chapters and works derived
 * from it, and special-drama release missions. UpdateReleasedDramaData merges a server array into
 * releasedDramaDic. It then rebuilds the chapter list from every known story and the work list
 * from those chapters, so chapters must be rebuilt before works. UpdateReleaseMissionData instead
 * discards all missions and reloads them into a map keyed by story id, then mission number. Master
 * records are looked up through Cache.mst on each property access, not stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReleasedMainStoryData
{
	public int mainStoryId;
	public bool released;
	public bool received;
	public bool isNew;
	public int conditionLiveId;

	AppData appData;

	/// <summary>
	/// main_story_id, received and new_flg are read without a guard. Only released is guarded: on
	/// failure the entry is dumped and released stays false.
	/// </summary>
	public ReleasedMainStoryData( AppData data )
	{
		appData = data;

		mainStoryId = (int)appData["main_story_id"];
		try {
			released = (bool)appData["released"];
		} catch {
			AppDataDump.DumpData( appData, null, "Develop" );
		}
		received = (bool)appData["received"];
		isNew = (bool)appData["new_flg"];

		if ( appData.ContainsKey( "condition_live_id" ) ) {
			conditionLiveId = (int)appData["condition_live_id"];
		}
	}

	/// <summary>
	/// Looked up on every access. A story missing from master logs an error and yields null.
	/// </summary>
	public MstMainStoryData mainStoryData {
		get {
			if ( Cache.mst.MainStoryData.ContainsKey( this.mainStoryId ) ) {
				return Cache.mst.MainStoryData[this.mainStoryId];
			}
			AppDebug.LogError( "main_storyのマスタに該当がありません:story_id=" + this.mainStoryId, "Develop" );
			return null;
		}
	}

	/// <summary>
	/// Reads through mainStoryData, so it throws NullReferenceException for a story missing from
	/// master. UpdateReleasedDramaData checks for null before reading it.
	/// </summary>
	public int chapterId {
		get { return this.mainStoryData.chapterId; }
	}

	public bool hasStoryCondition {
		get {
			if ( appData == null ) {
				return false;
			}
			return Cache.mst.MainStoryData.ContainsKey( this.mainStoryData.conditionMainStoryId );
		}
	}

	public bool hasLiveCondition {
		get {
			if ( appData == null ) {
				return false;
			}
			return appData.ContainsKey( "condition_live_id" );
		}
	}

	/// <summary>
	/// Returns an empty string when the condition story is not in master. Otherwise that story's
	/// chapter and work must exist, because those two indexers are unguarded and throw
	/// KeyNotFoundException.
	/// </summary>
	public string conditionEpisodeName {
		get {
			if ( !Cache.mst.MainStoryData.ContainsKey( this.mainStoryData.conditionMainStoryId ) ) {
				return string.Empty;
			}
			MstMainStoryData       mstMainStoryData       = Cache.mst.MainStoryData[this.mainStoryData.conditionMainStoryId];
			MstMainStoryChapterData mstMainStoryChapterData = Cache.mst.MainStoryChapterData[mstMainStoryData.chapterId];
			MstMainStoryWorkData       mstMainStoryWorkData       = Cache.mst.MainStoryWorkData[mstMainStoryChapterData.workId];
			return AppTextData.GetText( "Drama", 1301, mstMainStoryWorkData.mainStoryWorkName, mstMainStoryChapterData.chapterNo, mstMainStoryData.orderNo );
		}
	}
}

public class ReleasedMainStoryChapterData
{
	public int  chapterId;
	public bool isNew;
	public bool isReleased;

	/// <summary>
	/// Both flags start false. Within one rebuild, UpdateReleasedDramaData only ever raises them.
	/// </summary>
	public ReleasedMainStoryChapterData( int chapterId )
	{
		this.chapterId = chapterId;

		this.isNew      = false;
		this.isReleased = false;
	}

	public MstMainStoryChapterData chapterData {
		get {
			if ( Cache.mst.MainStoryChapterData.ContainsKey( this.chapterId ) ) {
				return Cache.mst.MainStoryChapterData[this.chapterId];
			}

			return null;
		}
	}
}

public class ReleasedMainStoryWorkData
{
	public int  workId;
	public bool isNew;

	public ReleasedMainStoryWorkData( int workId )
	{
		this.workId = workId;
		this.isNew  = false;
	}

	public MstMainStoryWorkData workData {
		get {
			if ( Cache.mst.MainStoryWorkData.ContainsKey( this.workId ) ) {
				return Cache.mst.MainStoryWorkData[this.workId];
			}

			return null;
		}
	}
}

public class SpDramaReleaseMissionData
{
	public SpDramaReleaseMissionData( AppData data )
	{
		this.mainStoryId = (int)data["main_story_id"];
		this.missionNo = (int)data["mission_no"];
		this.missionValue = (int)data["mission_value"];
		this.isCleard = (bool)data["is_cleared"];
		this.isReceived = (bool)data["is_received"];
		this.strReleaseText = (string)data["text"];

		// 更新前の値
		missionValueBefore = missionValue;
		isCleardBefore = isCleard;
		isReceivedBefore = isReceived;

		// Each before value starts as the current one. If no *_before value is supplied, the
		// mission shows no change.
		data.GetData("mission_value_before", _dat => {missionValueBefore = (int)_dat;});
		data.GetData("is_cleared_before", _dat => {isCleardBefore = (bool)_dat;});
		data.GetData("is_received_before", _dat => {isReceivedBefore = (bool)_dat;});
	}

	/// <summary>
	/// This form sets neither the before values nor strReleaseText, so they keep 0, false and null.
	/// </summary>
	public SpDramaReleaseMissionData( int mainStory, int no, int value, bool clear, bool receive )
	{
		this.mainStoryId = mainStory;
		this.missionNo = no;
		this.missionValue = value;
		this.missionValue = value;
		this.isCleard = clear;
		this.isReceived = receive;
	}

	public int mainStoryId { get; private set; }
	public int missionNo { get; private set; }
	public int missionValue { get; private set; }
	public int missionValueBefore { get; private set; }
	public bool isCleard { get; private set; }
	public bool isCleardBefore { get; private set; }
	public bool isReceived { get; private set; }
	public bool isReceivedBefore { get; private set; }
	public string strReleaseText { get; private set; }
}

public class DramaApiData
{
	public IDictionary<int, ReleasedMainStoryData> releasedDramaDic = new Dictionary<int, ReleasedMainStoryData>();
	/// <summary>
	/// Keyed by story id, then mission number, and filled only by UpdateReleaseMissionData.
	/// </summary>
	private IDictionary<int, Dictionary<int, SpDramaReleaseMissionData>> releaseMissionDic = new Dictionary<int, Dictionary<int, SpDramaReleaseMissionData>>();

	private List<ReleasedMainStoryChapterData> _releasedChapters;
	private List<ReleasedMainStoryWorkData> _releasedWorks;

	/// <summary>
	/// Created on first use. UpdateReleasedDramaData calls Clear through this property before its
	/// loop reads the backing field, which keeps that field non-null there.
	/// </summary>
	public List<ReleasedMainStoryChapterData> releasedChapters {
		get {
			if ( _releasedChapters == null ) {
				_releasedChapters = new List<ReleasedMainStoryChapterData>();
			}
			return _releasedChapters;
		}
	}

	public List<ReleasedMainStoryWorkData> releasedWorks {
		get {
			if ( _releasedWorks == null ) {
				_releasedWorks = new List<ReleasedMainStoryWorkData>();
			}
			return _releasedWorks;
		}
	}

	/// <summary>
	/// Returns the live inner dictionary, or null for a story with no missions.
	/// </summary>
	public Dictionary<int, SpDramaReleaseMissionData> GetReleaseMissionDic( int mainStoryId )
	{
		if ( this.releaseMissionDic.ContainsKey( mainStoryId ) ) {
			return this.releaseMissionDic[mainStoryId];
		}
		return null;
	}

	public List<int> GetReleaseMissionStoryIds()
	{
		List<int> stoyIds = new List<int>();

		foreach ( int storyId in this.releaseMissionDic.Keys ) {
			stoyIds.Add( storyId );
		}

		return stoyIds;
	}

	/// <summary>
	/// Known story ids are overwritten and new ones added. The result is true only if at least one
	/// id was new. Stories missing from resultData keep their earlier entry.
	/// </summary>
	public bool UpdateReleasedDramaData( AppData resultData )
	{
		bool isNewReleasedDrama = false;

		foreach ( AppData data in resultData.getArray ) {

			var releasedDrama = new ReleasedMainStoryData( data );

			if ( this.releasedDramaDic.ContainsKey( releasedDrama.mainStoryId ) ) {
				this.releasedDramaDic[releasedDrama.mainStoryId] = releasedDrama;
			} else {
				this.releasedDramaDic.Add( releasedDrama.mainStoryId, releasedDrama );
				isNewReleasedDrama = true;
			}
		}

		// 解放した章をリスト化
		releasedChapters.Clear();

		// Every stored story is revisited, not only those in this response. A chapter is new if
		// any of its stories is new, and released if any is released. For example, two chapter-4
		// stories with isNew false and true mark chapter 4 new.
		foreach ( var kvp in this.releasedDramaDic ) {
			// 章が存在するかチェック
			if ( kvp.Value.mainStoryData != null && Cache.mst.MainStoryChapterData.ContainsKey( kvp.Value.chapterId ) ) {
				//リストにそのIDが存在するかチェック、なければ作成
				var releasedChapter = this._releasedChapters.Where( n => n.chapterId == kvp.Value.chapterId ).FirstOrDefault();

				if ( releasedChapter == null ) {
					releasedChapter = new ReleasedMainStoryChapterData( kvp.Value.chapterId );
					this._releasedChapters.Add( releasedChapter );
				}

				if ( kvp.Value.isNew ) {
					releasedChapter.isNew = true;
				}

				if ( kvp.Value.released ) {
					releasedChapter.isReleased = true;
				}
			}
		}

		// 解放したワークをリスト化する	
		releasedWorks.Clear();

		// chapterData is non-null here, because chapters are listed only when their master record
		// exists. A work becomes new if any of its chapters is new.
		foreach ( var data in this.releasedChapters ) {
			//メインストーリーワークが存在するかチェック
			if ( Cache.mst.MainStoryWorkData.ContainsKey( data.chapterData.workId ) ) {
				//リストにそのIDが存在するかチェックなければ追加
				ReleasedMainStoryWorkData releasedWork = this._releasedWorks.Where( n => n.workId == data.chapterData.workId ).FirstOrDefault();

				if ( releasedWork == null ) {
					releasedWork = new ReleasedMainStoryWorkData( data.chapterData.workId );
					this._releasedWorks.Add( releasedWork );
				}

				if ( data.isNew ) {
					releasedWork.isNew = true;
				}
			}
		}

		// 作品をソートする（orderNoのみ
		this._releasedWorks.Sort( ( x, y ) => x.workData.orderNo - y.workData.orderNo );

		// Works were just sorted ascending by orderNo; x minus y puts orderNo 1 before 3. The
		// chapter list keeps dictionary order.
		return isNewReleasedDrama;
	}

	public void UpdateReleaseMissionData( AppData resultData )
	{
		this.releaseMissionDic.Clear();

		AppDataDump.DumpData (resultData, null, "Develop");

		// For the same story, a repeated mission number keeps the last entry read.
		foreach ( AppData data in resultData ) {
			var release = new SpDramaReleaseMissionData( data );
			if ( !this.releaseMissionDic.ContainsKey( release.mainStoryId ) ) {
				this.releaseMissionDic.Add( release.mainStoryId, new Dictionary<int, SpDramaReleaseMissionData>() );
			}
			if( this.releaseMissionDic[ release.mainStoryId ].ContainsKey( release.missionNo ) ){
				this.releaseMissionDic[ release.mainStoryId ][ release.missionNo ] = release;
			}else{
				this.releaseMissionDic[ release.mainStoryId ].Add( release.missionNo, release );
			}
		}
	}

	/// <summary>
	/// True only for a known story that is released and no longer flagged new. A released story
	/// whose new_flg is still true counts as not cleared.
	/// </summary>
	public bool isStoryClear(int storyId){
		if (!this.releasedDramaDic.ContainsKey (storyId))
			return false;

		if (!this.releasedDramaDic[storyId].released)
			return false;

		if (this.releasedDramaDic[storyId].isNew)
			return false;

		return true;
	}
}
