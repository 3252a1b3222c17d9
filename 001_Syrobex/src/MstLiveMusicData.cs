/*
 * Holds one music master row. The AppData constructor copies the fields and derives several
 * values: the jacket image name from a format table, the composition filter from
 * filter_group_type, the group name from Cache.mst.charaGroup, and fallback condition texts. The
 * parameterless constructor builds the random-selection entry, which GetRandomMusicData keeps as
 * one shared instance.
 */
using System.IO;

public class MstLiveMusicData
{
	// id:int music_id 音楽ID
	public int musicId { get; private set; }
	// live_music_name:string タイトル
	public string musicName { get; private set; }
	// stage_resource_id:int 楽曲背景
	public int stageResourceId { get; private set; }
	// jacket_image_resource:string Jaketの画像リソース名前
	public string jacketImageResource { get; private set; }
	// character_group_id:int 出演者
	public int charactorGroupId { get; private set; }
	public string groupName { get; private set; }
	// filter_chara_group_id:int キャラクターグループID
	public int filterGroupID { get; private set; }
	// type:INT 分類用
	public AppDefine.GROUP_COMPOSITION_FILTER_BIT groupCompositionType { get; private set; }
	// music_description:string
	public string musicDescription { get; private set; }
	// lyricist_name:string 作詞者
	public string lyricistName { get; private set; }
	// composer_name:string 作曲者
	public string composerName { get; private set; }
	// singer_name:string 歌手
	public string singerName { get; private set; }
	// order_no:int 表示順
	public int orderNo { get; private set; }
	// release_condition_text:string 解放条件
	public string releaseCondition { get; private set; }
	// carnival_release_condition_text:string カーニバル解放条件
	public string carnivalReleaseCondition { get; private set; }
	// music_resource:string
	public string audioFileName { get; private set; }
	public string shortMp3FileName { get; private set; }
	/// <summary>
	/// True only when musicId is negative.
	/// </summary>
	public bool isRandomData { get { return musicId < 0; } }

	public MstLiveMusicData(AppData appData)
	{
		musicId									= (int)appData["music_id"];
		musicName								= (string)appData["live_music_name"];
		jacketImageResource						= string.Format(
													DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.MUSIC_JACKET], 
													(string)appData["jacket_image_resource"]);
		stageResourceId							= (int)appData["stage_resource"];
		charactorGroupId						= (int)appData["character_group_id"];
		filterGroupID							= (int)appData["filter_chara_group_id"];
		int filterGroup							= (int)appData["filter_group_type"];
		// 1 maps to SOLO, 2 maps to DUET, and any other value, 0 included, maps to GROUP.
		if (filterGroup == 1)
		{
			groupCompositionType				= AppDefine.GROUP_COMPOSITION_FILTER_BIT.SOLO;
		}else if(filterGroup == 2){
			groupCompositionType				= AppDefine.GROUP_COMPOSITION_FILTER_BIT.DUET;
		}else{
			groupCompositionType				= AppDefine.GROUP_COMPOSITION_FILTER_BIT.GROUP;
		}
		// music_description is optional and stays null when absent.
		if(appData.ContainsKey("music_description")) {
			musicDescription					= (string)appData["music_description"];
		}
		lyricistName							= (string)appData["lyricist_name"];
		composerName							= (string)appData["composer_name"];
		// Cache.mst.charaGroup must be available when this runs. An unknown group id leaves the
		// name empty.
		groupName								= Cache.mst.charaGroup.ContainsKey(charactorGroupId) ? Cache.mst.charaGroup[charactorGroupId].groupName : string.Empty;
		singerName								= (string)appData["singer_name"];
		orderNo									= (int)appData["order_no"];
		releaseCondition						= (string)appData["release_condition_text"];
		// A null or empty release text is replaced with a fixed placeholder string.
		if(string.IsNullOrEmpty(releaseCondition)) {
			releaseCondition					= "解放条件を入力して下さい";
		}
		carnivalReleaseCondition				= (string)appData["carnival_release_condition_text"];
		if(string.IsNullOrEmpty(carnivalReleaseCondition)) {
			// Falls back to a text table entry formatted with musicName, so musicName must already
			// be set above.
			carnivalReleaseCondition				= AppTextData.GetText("Live", 1018, musicName);
		}
		// Only the bare file name is kept: a/b/song.ogg becomes song.
		audioFileName							= Path.GetFileNameWithoutExtension((string)appData["music_resource"]);
		shortMp3FileName						= Path.GetFileNameWithoutExtension((string)appData["preview_music_resource"]);
	}

	public MstLiveMusicData()
	{
		// The random entry sets only the id, jacket, name, group name and preview; the other texts
		// stay null.
		musicId									= AppDefine.LIVE_RANDOM_ID;
		jacketImageResource						= string.Format(
													DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.MUSIC_JACKET], 
													"live_jacket_random");
		musicName								= AppTextData.GetText("Live", 1501);
		// Fixed text is used when the text table returns nothing.
		if (string.IsNullOrEmpty(musicName))
		{
			musicName = "ランダム選曲";
		}
		groupName								= AppTextData.GetText("Live", 1502);
		if (string.IsNullOrEmpty(groupName))
		{
			groupName = "???";
		}
		SetRandomInfo();
	}

	static MstLiveMusicData _randomMusic;
	void SetRandomInfo(int eventId = 0)
	{
		shortMp3FileName = "short_music_random";
	}
	// 共有するのでstaticにして毎回Newしない
	public static MstLiveMusicData GetRandomMusicData(int eventId=0){
		// The instance is created on the first call and reused afterwards, so every caller
		// receives and shares the same object.
		if (_randomMusic == null)
		{
			_randomMusic = new MstLiveMusicData();
		}
		_randomMusic.SetRandomInfo(eventId);
		return _randomMusic;
	}
}
