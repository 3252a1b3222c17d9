/*
 * Holds one live master row, built either from an AppData row or from explicit values in which the
 * SS and SSS thresholds are derived from the S score. Both constructors fill attrScoreRateData and
 * needGradeScoreData once, so later changes made through the public rate setters do not reach the
 * rate dictionary. difficultyId and difficulty are computed lazily from difficultyName, while
 * music, resources and missions are looked up in Cache.mst on every access. The appData getter
 * builds a new map holding every key the AppData constructor reads.
 */
using System;
using System.Collections.Generic;

public class MstLiveData
{
	// id:int live_id
	public int liveId { get; set; }
 	// music:MstLiveMusicData music_id
	public int musicId { get; set; }
	// resource:string
	public string jsonFileName { get; set; }

	// difficulty:string
	public string difficultyName { get; private set; }
	/// <summary>
	/// Cached index of difficultyName in AppDefine.difficultyFileNames. 0 also marks the value as
	/// not yet computed, so a name at index 0 or a name with no match is rescanned on every read.
	/// </summary>
	private int _difficultId;
	public int difficultyId{
		get {
			if (_difficultId == 0)
			{
				// The loop does not stop at a match, so if a name appears twice the last index
				// wins; with no match the result stays 0.
				for (int i = 0; i < AppDefine.difficultyFileNames.Length; i++)
				{
					if (difficultyName == AppDefine.difficultyFileNames[i])
					{
						_difficultId = i;
					}
				}
			}
			return _difficultId;
		}
	}
	// music:MstLiveMusicData
	public MstLiveMusicData music
	{
		get { return Cache.mst.GetLiveMusicData(musicId); }
	}
	private AppDefine.LIVE_DIFFICULTY _difficulty;
	public AppDefine.LIVE_DIFFICULTY difficulty
	{
		get 
		{
			// 0 is treated as unset, so a difficulty whose enum value is 0 is recomputed on each
			// read.
			if (_difficulty == 0)
			{
				_difficulty = AppDefine.GetLiveDifficulty(difficultyId);
			}
			return _difficulty;
		}
	}

 	// star_count:int 難易度いわゆるレベル
	public int starCount { get; set; }
 	// player_exp:int ライブ成功時の獲得経験値。
	public int basePlayerExp { get; set; }
 	// card_exp:int ライブ成功時のカード経験値。
	public int baseCardExp { get; set; }
 	// consume_ap:int 消費AP
	public int consumeAp { get; set; }
 	// attr_red_score_rate:int
	public int attrRedScoreRate { get; set; }
 	// attr_blue_score_rate:int
	public int attrBlueScoreRate { get; set; }
 	// attr_yellow_score_rate:int
	public int attrYellowScoreRate { get; set; }
	public bool isCarnivalMode { get; private set; }
	// show_always:bool 常に表示するか
	public bool isShowAlways { get; set; }
	// event_token_item_num:int メダル獲得数
	public int eventItemNum { get; set; }
	public int maxNoteNum { get; set; }
	// sd_special_id:int SDresource.id
	// — COLUMNからLEFT JOINでtableの参照に変える
	public string sdSpecialResource
	{
		get 
		{ 
			MstLiveResourceData resource = Cache.mst.GetLiveResourceData(liveId);
			// When this live has no resource row, the result is an empty string rather than null.
			return resource != null ? resource.sdResource : string.Empty;
		}
	}
	// se_resource_id:int SE
	public string seResource
	{
		get 
		{ 
			MstLiveResourceData resource = Cache.mst.GetLiveResourceData(liveId);
			// The default live SE file name is used both when no resource row exists and when the
			// row's SE name is null or empty.
			if (resource == null) {
				return DEFINE_FILE.MUSIC.GetLiveSeFileName();
			}
			AppDebug.Log("LoadFrom.SeResource:" + resource.seResource, "Develop");
			return string.IsNullOrEmpty(resource.seResource) ? DEFINE_FILE.MUSIC.GetLiveSeFileName() : resource.seResource;
		}
	}

	public Dictionary<AppDefine.PARAM_ATTRIBUTE ,float> attrScoreRateData { get; private set; }
	public Dictionary<AppDefine.LIVE_RANK, int> needGradeScoreData{get;private set;}

	public int GetGradeScore(AppDefine.LIVE_RANK rank)
	{
		// A missing dictionary or rank yields 0 instead of throwing.
		if (needGradeScoreData != null
		    && needGradeScoreData.ContainsKey(rank))
		{
			return needGradeScoreData[rank];
		}
		return 0;
	}

	public int missionId { get; set; }
	public List<MstLiveMissionData> missionData { get { return Cache.mst.GetMissionData(missionId); } }

	public MstLiveData(int _liveId, int _musicId, int _starCnt, int _attrRed, int _attrBlue, int _attrYellow, int _sScore, int _aScore, int _bScore, int _cScore)
	{
		// This sets liveId from _liveId.
		liveId = _liveId;
		// music:MstLiveMusicData music_id
		musicId = _musicId;
		// The name is built from zero-padded ids: music 12 at star count 5 gives
		// plt_music_json_0012_05.json. Wider numbers are not cut.
		jsonFileName = string.Format("plt_music_json_{0:D4}_{1:D2}.json", _musicId, _starCnt);
 		// star_count:int 難易度いわゆるレベル
		starCount = _starCnt;
 		// attr_red_score_rate:int
		attrRedScoreRate = _attrRed;
 		// attr_blue_score_rate:int
		attrBlueScoreRate = _attrBlue;
 		// attr_yellow_score_rate:int
		attrYellowScoreRate = _attrYellow;
		// difficulty:string
		difficultyName = "normal";

		// Must run after the three rate fields are set, because it reads them.
		InitAttrScoreRate();
		Dictionary<AppDefine.LIVE_RANK, int> gradeScore = new Dictionary<AppDefine.LIVE_RANK, int>();
		// SSS and SS are 1.5 and 1.2 times the S score, truncated: an S score of 333 gives 499 and
		// 399.
		gradeScore.Add(AppDefine.LIVE_RANK.SSS, (int)(_sScore * 1.5f));
		gradeScore.Add(AppDefine.LIVE_RANK.SS, (int)(_sScore * 1.2f));
		gradeScore.Add(AppDefine.LIVE_RANK.S, _sScore);
		gradeScore.Add(AppDefine.LIVE_RANK.A, _aScore);
		gradeScore.Add(AppDefine.LIVE_RANK.B, _bScore);
		gradeScore.Add(AppDefine.LIVE_RANK.C, _cScore);
		needGradeScoreData = gradeScore;
	}

	public MstLiveData(AppData appData)
	{
		liveId								= (int)appData["live_id"];
		musicId								= (int)appData["music_id"];
		difficultyName						= (string)appData["difficulty"];
		jsonFileName						= (string)appData["notes_resource"];
		starCount							= (int)appData["music_level"];
		basePlayerExp						= (int)appData["player_exp"];
		baseCardExp							= (int)appData["card_exp"];
		consumeAp							= (int)appData["consume_ap"];
		missionId							= (int)appData["live_mission_group_id"];
		attrRedScoreRate					= (int)appData["attr_red_score_rate"];
		attrYellowScoreRate					= (int)appData["attr_yellow_score_rate"];
		attrBlueScoreRate					= (int)appData["attr_blue_score_rate"];
		isShowAlways						= (bool)appData["show_always"];
		eventItemNum						= (int)appData["event_token_item_num"];
		maxNoteNum							= (int)appData["combo_s"];
		// difficulty reads difficultyName, so this line needs the assignment above. Only C_HARD
		// and C_EXPERT count as carnival.
		isCarnivalMode						= (difficulty == AppDefine.LIVE_DIFFICULTY.C_HARD || difficulty == AppDefine.LIVE_DIFFICULTY.C_EXPERT);
		InitAttrScoreRate();
		// Rank thresholds are read with this key suffix; see MakeNeedGradeData.
		needGradeScoreData					= MakeNeedGradeData(appData, "_grade_min_score");
	}

	public AppData appData
	{
		get 
		{
			// A new map is built on each read. is_carnival_mode is written, but the AppData
			// constructor recomputes that flag from difficulty instead of reading it back.
			TreeData appData = TreeData.Map;
			appData["live_id"]							= (TreeData)liveId;
			appData["music_id"]							= (TreeData)musicId;
			appData["difficulty"]						= (TreeData)difficultyName;
			appData["notes_resource"]					= (TreeData)jsonFileName;
			appData["music_level"]						= (TreeData)starCount;
			appData["consume_ap"]						= (TreeData)consumeAp;
			appData["player_exp"]						= (TreeData)basePlayerExp;
			appData["card_exp"]							= (TreeData)baseCardExp;
			// These indexers need SSS through C in needGradeScoreData, and both constructors add
			// them.
			appData["sss_grade_min_score"]				= (TreeData)needGradeScoreData[AppDefine.LIVE_RANK.SSS];
			appData["ss_grade_min_score"]				= (TreeData)needGradeScoreData[AppDefine.LIVE_RANK.SS];
			appData["s_grade_min_score"]				= (TreeData)needGradeScoreData[AppDefine.LIVE_RANK.S];
			appData["a_grade_min_score"]				= (TreeData)needGradeScoreData[AppDefine.LIVE_RANK.A];
			appData["b_grade_min_score"]				= (TreeData)needGradeScoreData[AppDefine.LIVE_RANK.B];
			appData["c_grade_min_score"]				= (TreeData)needGradeScoreData[AppDefine.LIVE_RANK.C];
			appData["live_mission_group_id"]			= (TreeData)missionId;
			appData["attr_red_score_rate"]				= (TreeData)attrRedScoreRate;
			appData["attr_blue_score_rate"]				= (TreeData)attrBlueScoreRate;
			appData["attr_yellow_score_rate"]			= (TreeData)attrYellowScoreRate;
			appData["show_always"]						= (TreeData)isShowAlways;
			appData["event_token_item_num"]				= (TreeData)eventItemNum;
			appData["is_carnival_mode"]					= (TreeData)isCarnivalMode;
			appData["combo_s"]							= (TreeData)maxNoteNum;
			return appData;
		}
	}

	private void InitAttrScoreRate()
	{
		// Rates are stored as percentages: a rate of 150 becomes 1.5f.
		float BASE_VALUE = 100f;
		attrScoreRateData = new Dictionary<AppDefine.PARAM_ATTRIBUTE, float>();
		attrScoreRateData.Add(AppDefine.PARAM_ATTRIBUTE.RED, attrRedScoreRate / BASE_VALUE);
		attrScoreRateData.Add(AppDefine.PARAM_ATTRIBUTE.BLUE, attrBlueScoreRate / BASE_VALUE);
		attrScoreRateData.Add(AppDefine.PARAM_ATTRIBUTE.YELLOW, attrYellowScoreRate / BASE_VALUE);
	}

	private Dictionary<AppDefine.LIVE_RANK, int> MakeNeedGradeData(AppData appData,string commonKey)
	{
		Dictionary<AppDefine.LIVE_RANK, int> gradeData = new Dictionary<AppDefine.LIVE_RANK, int>();
		// Every LIVE_RANK value gets an entry, NONE included.
		foreach (AppDefine.LIVE_RANK rank in Enum.GetValues(typeof(AppDefine.LIVE_RANK))) 
		{
			int minScore = 0;
			// The key is the lower-case rank name plus the suffix, so SS gives ss_grade_min_score.
			// An absent key leaves the threshold at 0.
			string key = rank.ToString().ToLower() + commonKey;
			if (appData.ContainsKey(key))
			{
				minScore = (int)appData[key];
			}
			gradeData.Add(rank, minScore);
		}
		return gradeData;
	}
}
