/*
 * Maps each resource kind to its storage directory, its encryption kind and, for a few kinds, a
 * cache limit, and holds the format strings that build file names for images, audio, asset
 * bundles, events and other features. GetFilePath joins a RESOURCE_DIRS entry with a file name and
 * can pass the result through FileManager.HashFilename. GetTempPath always hashes that path and
 * puts it under TEMP_PATH, and the CRI and DB helpers are thin wrappers over it. The nested
 * classes only group constants by feature, and callers fill their placeholders with string.Format.
 * The top-level dictionaries are static and not readonly, so one instance is shared by the whole
 * process.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using static AppDefine;

/// <summary>
/// ファイルパス関連の定数用スクリプト
/// </summary>
public class DEFINE_FILE
{
	//-------------------------------------------
	// --- 取り扱いリソースの暗号化の分類 ---
	//-------------------------------------------

	/// <summary>
	/// リソースのタイプに対応する暗号化の種類を
	/// 割り当てたディクショナリ
	/// </summary>
	public static IDictionary<RESOURCE_TYPE, CODE_TYPE> RESOURCE_CODE_TYPE = new Dictionary<RESOURCE_TYPE, CODE_TYPE>()
	{
		{ RESOURCE_TYPE.DB						, CODE_TYPE.AES },
		{ RESOURCE_TYPE.DB_JSON					, CODE_TYPE.AES },
        { RESOURCE_TYPE.DB_RESOURCE_JSON        , CODE_TYPE.AES },
        { RESOURCE_TYPE.ZIP						, CODE_TYPE.AES },
		{ RESOURCE_TYPE.IMAGE					, CODE_TYPE.AES },
		{ RESOURCE_TYPE.MUSIC_JSON				, CODE_TYPE.AES },
		{ RESOURCE_TYPE.AUDIO_CLIP				, CODE_TYPE.AES},
        { RESOURCE_TYPE.MUSIC_CLIP              , CODE_TYPE.AES},
		{ RESOURCE_TYPE.MUSIC_SE				, CODE_TYPE.AES },
		{ RESOURCE_TYPE.UNITY_ASSET				, CODE_TYPE.AES },
		{ RESOURCE_TYPE.TEXT_FILE				, CODE_TYPE.AES },
		{ RESOURCE_TYPE.HTML					, CODE_TYPE.NONE },
		{ RESOURCE_TYPE.HTML_IMAGE				, CODE_TYPE.NONE },
		{ RESOURCE_TYPE.HTML_HELP				, CODE_TYPE.AES },
		{ RESOURCE_TYPE.SCENARIO				, CODE_TYPE.AES },
		{ RESOURCE_TYPE.BANNER					, CODE_TYPE.NONE },
		{ RESOURCE_TYPE.CRI_ACB					, CODE_TYPE.NONE },
		{ RESOURCE_TYPE.CRI_ACF					, CODE_TYPE.NONE },
		{ RESOURCE_TYPE.CRI_CPK					, CODE_TYPE.NONE },
		{ RESOURCE_TYPE.CRI_USM					, CODE_TYPE.NONE },
	};

	/// <summary>
	/// 読み込み済みの一時から保管する最大数のディクショナリ
	/// 動画以外は変更するとバグるので注意
	/// </summary>
	public static IDictionary<RESOURCE_TYPE, int> RESOURCE_TEMP_COUNT = new Dictionary<RESOURCE_TYPE, int>()
	{
		{ RESOURCE_TYPE.IMAGE, 30 },
		{ RESOURCE_TYPE.CRI_CPK, 30}, // 動画
		{ RESOURCE_TYPE.CRI_ACF, 30}, // サウンド
	};

	//--------------------
	// --- 参照パス定義 ---
	//--------------------

	/// <summary>
	/// 一時アセット格納先（ダウンロードしたZIP等）
	/// [Application.persistentDataPath]/Temp/
	/// </summary>
	public static string TEMP_PATH
	{
		// The getter runs on every read rather than being cached, so it always reflects
		// Application.persistentDataPath at call time.
		get
		{
			// The trailing slash lets plain concatenation work. GetTempPath uses Path.Combine on
			// it instead.
			return Application.persistentDataPath + "/Temp/";
		}
	}

	/// <summary>
	/// 初期アセット格納先
	/// [Application.streamingAssetsPath]/data
	/// </summary>
	public static string STREAMING_ASSET_PATH
	{
		// Unlike TEMP_PATH, the result has no trailing slash. Appending a name needs a separator
		// or Path.Combine.
		get
		{
			return Application.streamingAssetsPath + "/data";
		}
	}

	/// <summary>
	/// リソースファイルのディレクトリパスの定数を
	/// 割り当てたDictionary
	/// </summary>
	public static IDictionary<RESOURCE_TYPE, string> RESOURCE_DIRS = new Dictionary<RESOURCE_TYPE, string>()
	{
		{ RESOURCE_TYPE.DB,						"db/" },
		{ RESOURCE_TYPE.DB_JSON,				"master/" },
        { RESOURCE_TYPE.DB_RESOURCE_JSON,       "master/" },
        { RESOURCE_TYPE.ZIP,					"zip/" },
		{ RESOURCE_TYPE.IMAGE,					"image/" },
		{ RESOURCE_TYPE.UNITY_ASSET,			"unity_asset/Android/" },
		{ RESOURCE_TYPE.CRI_CPK,				"cri_cpk/" },
		{ RESOURCE_TYPE.CRI_ACF,				"cri_acf/" },
		{ RESOURCE_TYPE.CRI_ACB,				"cri/acb/" },
		{ RESOURCE_TYPE.CRI_USM,				"cri/usm/" },
		{ RESOURCE_TYPE.MUSIC_JSON,		        "music_json/" },
		{ RESOURCE_TYPE.AUDIO_CLIP,				"music_clip/" },
		{ RESOURCE_TYPE.MUSIC_CLIP,				"music_clip/music_bgm/" },
		{ RESOURCE_TYPE.MUSIC_SE,				"music_clip/music_se/" },
		{ RESOURCE_TYPE.TEXT_FILE,				"text/android/" },
		{ RESOURCE_TYPE.HTML,					"html/" },
		{ RESOURCE_TYPE.HTML_IMAGE,				"html/" },
		{ RESOURCE_TYPE.HTML_HELP,				"html/" },
		{ RESOURCE_TYPE.SCENARIO,				"scenario/" },
		{ RESOURCE_TYPE.BANNER,					"banner/" }
	};

	/// <summary>
	/// The pattern is anchored with ^ and $, so the whole relative path must match, starting at the
	/// "cri/acb/" directory that RESOURCE_DIRS gives CRI_ACB. "cri/acb/voice0123.acb" matches,
	/// while "cri/acb/voice123.acb" does not, because exactly four digits are required.
	/// </summary>
	public static Regex REGEX_ACB_VOICE = new Regex("^cri/acb/voice\\d{4}.acb$");
	/// <summary>
	/// The ADVSE name needs exactly two digits, for example "cri/acb/ADVSE_07.acb".
	/// </summary>
	public static Regex REGEX_ACB_ADVSE = new Regex("^cri/acb/ADVSE_\\d{2}.acb$");
	/// <summary>
	/// This matches what FORMAT.MOVIE_NAME produces once prefixed with the CRI_USM directory. An id
	/// of 12 gives "music_movie_0012.usm", and "cri/usm/music_movie_0012.usm" matches. Ids above
	/// 9999 print five digits and no longer match.
	/// </summary>
	public static Regex REGEX_MUSIC_MOVIE = new Regex("^cri/usm/music_movie_\\d{4}.usm$");

	/// <summary>
	/// 属性に対応するファイル名の番号
	/// </summary>
	public static readonly IDictionary<PARAM_ATTRIBUTE, int> ATTRIBUTE_FILE_NAME = new Dictionary<PARAM_ATTRIBUTE, int>()
	{
		{ PARAM_ATTRIBUTE.RED,		1 },
		{ PARAM_ATTRIBUTE.YELLOW,	2 },
		{ PARAM_ATTRIBUTE.BLUE,		3 },
		{ PARAM_ATTRIBUTE.PREMIUM,	4 },
	};

	/// <summary>
	/// レア度に対応するファイル名
	/// </summary>
	public static readonly IDictionary<PARAM_RARITY, string> RARITY_FILE_NAME = new Dictionary<PARAM_RARITY, string>()
	{
		{ PARAM_RARITY.ONE,		"1" },
		{ PARAM_RARITY.TWO,		"2" },
		{ PARAM_RARITY.THREE_A,	"3a" },
		{ PARAM_RARITY.THREE_B,	"3b" },
		{ PARAM_RARITY.FOUR_A,	"4a" },
		{ PARAM_RARITY.FOUR_B,	"4b" },
	};

	/// <summary>
	/// 画像の種類に対応するファイル名のフォーマット
	/// </summary>
	public static IDictionary<IMAGE_TYPE, string> FORMAT_IMAGE_NAMES = new Dictionary<IMAGE_TYPE, string>()
	{
		{ IMAGE_TYPE.CARD,							"card/list/{0}_card_list_{1:D4}_{2:D2}.png" },
		{ IMAGE_TYPE.CARD_DETAIL,					"card/detail/{0}_card_detail_{1:D4}_{2:D2}.png" },
		{ IMAGE_TYPE.CARD_LIST_BG,					"card/list_bg/list_bg_{0}_{1}.png" },
		{ IMAGE_TYPE.CARD_DETAIL_BG,				"card/detail_bg/detail_bg_{0}_{1}.png" },
		{ IMAGE_TYPE.CARD_DETAIL_BG_RARE,			"card/detail_bg/detail_bg_{0}_{1:D4}_{2:D2}.png" },
		{ IMAGE_TYPE.CARD_FULL,						"card/full/{0}_full_{1:D4}_{2:D2}.png" },
		{ IMAGE_TYPE.CARD_DETAIL_FRAME,				"card/detail_frame/detail_frame_{0}_{1}.png" },
		{ IMAGE_TYPE.CARD_LIST_FRAME,				"card/list_frame/frame_list_bg_{0}_{1}.png" },
		{ IMAGE_TYPE.CARD_ICON,						"card/icon/{0}_card_icon_{1:D4}.png" },
		{ IMAGE_TYPE.CARD_ATTR_ICON,				"card/icon/attribute_icon_{0:D4}.png" },
		{ IMAGE_TYPE.CARD_STAND,					"card/stand/stand_{0}_{1}.png" },
		{ IMAGE_TYPE.CARD_HOME,						"card/home/{0}_home_{1:D4}_{2:D2}.png" },
		{ IMAGE_TYPE.CHARA_FULL,					"chara/full/chara_full_{0}_{1:D4}.png" },
		{ IMAGE_TYPE.FACE_ICON,						"chara/face_icon/face_icon_{0}.png" },
		{ IMAGE_TYPE.SD_FACE_ICON,					"chara/sd_face_icon/{0}face_icon_{1}.png" },
		{ IMAGE_TYPE.COSTUME_ICON,					"costume_icon/{0}/costume_icon_{0}_{1:D4}.png" },
		{ IMAGE_TYPE.CHARA_NAME,					"chara/name/name_{0}.png" },
		{ IMAGE_TYPE.CHARA_FANCLUB,					"chara/fanclub/{0}.png" },
		{ IMAGE_TYPE.CHARA_COMBI,					"chara/combi/combi_{0}.png" },
		{ IMAGE_TYPE.CHARA_ORG_FULL,				"chara/profile/chara_org_{0}.png" },
		{ IMAGE_TYPE.CHARA_RIBON,					"chara/ribon/chara_ribon_{0}.png" },
		{ IMAGE_TYPE.CHARA_CATCHCOPY,				"chara/catchcopy/catchcopy_{0}.png" },
		{ IMAGE_TYPE.CHARA_SIDE_STORY,				"chara/sidestory/chara_sidestory_{0}.png" },
		{ IMAGE_TYPE.MUSIC_JACKET,					"music_jacket/{0}.png" },
		{ IMAGE_TYPE.CCN_ITEM,						"item/ccn/{0}.png" },
		{ IMAGE_TYPE.GROWTH_ITEM,					"item/growth/{0}.png" },
		{ IMAGE_TYPE.EXTERIOR_ITEM,					"item/exterior/exterior_item_{0:D4}.png" },
		{ IMAGE_TYPE.INTERIOR_ITEM,					"item/interior/sd_room_wall_thumb_{0:D3}.png" },
		{ IMAGE_TYPE.INTERIOR_ADV,					"interior/adv/room_wall_{0:D3}.png" },
		{ IMAGE_TYPE.SPOT_BG,						"spot/outing/{0}_outing.png" },
		{ IMAGE_TYPE.SPOT_BG_MUSIC,					"spot/live/{0}_music.png" },
		{ IMAGE_TYPE.SPOT_BG_SMALL,					"spot/small/{0}_small.png" },
		{ IMAGE_TYPE.CONSUMABLE_ITEM,				"item/other/{0}.png" },
		{ IMAGE_TYPE.AP_REPAIR_IMMEDIATE,			"item/other/{0}.png" },
		{ IMAGE_TYPE.GASHA_BACKGROUND,				"gasha/background/{0}.png" },
		{ IMAGE_TYPE.GASHA_TOP_GROUP,				"gasha/group/{0}.png" },
		{ IMAGE_TYPE.GASHA_TOP_GROUP_TUTORIAL,		"gasha/group_tutorial/group_tutorial_{0:D4}.png" },
		{ IMAGE_TYPE.GASHA_RESULT_LOGO,				"gasha/logo/logo_{0:D6}.png" },
		{ IMAGE_TYPE.GASHA_BANNER,					"gasha/banner/{0}.png" },
		{ IMAGE_TYPE.GASHA_STEP_DETAIL,				"gasha/stepinfo/{0}.png" },
		{ IMAGE_TYPE.GASHA_STEP_APPEAL,				"gasha/steptext/{0}.png" },
		{ IMAGE_TYPE.TITLE,							"title/title_{0}.png" },
		{ IMAGE_TYPE.LOADING,						"loading/loading_{0:D4}.png" },
		{ IMAGE_TYPE.DRAMA_WORK,					"drama/work/{0}.png" },
		{ IMAGE_TYPE.DRAMA_WORK_BG,					"drama/work/{0}_bg.png" },
		{ IMAGE_TYPE.DRAMA_WORK_LOGO,				"drama/work/{0}_logo.png" },
		{ IMAGE_TYPE.DRAMA_CHAPTER_ICON,			"drama/chapter/icon_chapter_{0}.png" },
		{ IMAGE_TYPE.DRAMA_CHAPTER_BG,				"drama/chapter/bg_chapter_{0}.png" },
		{ IMAGE_TYPE.DRAMA_EPISODE_ICON,			"drama/episode/icon_story_{0}.png" },
		{ IMAGE_TYPE.DRAMA_TITLE_IMAGE,				"{0}/adv_title.png" },
		{ IMAGE_TYPE.DRAMA_TITLE_BG_IMAGE,			"{0}/adv_title_bg.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_BODY,				"avatar/body/body_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_CLOTHES,			"avatar/clothes/clothes_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_ACCE_HEAD,		"avatar/accessory/accessory_head_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_ACCE_FACE,		"avatar/accessory/accessory_face_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_ACCE_NECK,		"avatar/accessory/accessory_neck_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_ACCE_HAND,		"avatar/accessory/accessory_hand_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_ACCE_FOOT,		"avatar/accessory/accessory_foot_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_ACCE_BACK,		"avatar/accessory/accessory_back_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_ACCE_OTHER,		"avatar/accessory/accessory_other_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_BG,				"avatar/bg/bg_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_BODY,		"avatar/thumb/body/body_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_CLOTHES,	"avatar/thumb/clothes/clothes_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_HEAD,	"avatar/thumb/accessory/accessory_head_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_FACE,	"avatar/thumb/accessory/accessory_face_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_NECK,	"avatar/thumb/accessory/accessory_neck_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_HAND,	"avatar/thumb/accessory/accessory_hand_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_FOOT,	"avatar/thumb/accessory/accessory_foot_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_BACK,	"avatar/thumb/accessory/accessory_back_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_OTHER,	"avatar/thumb/accessory/accessory_other_{0:D4}.png" },
		{ IMAGE_TYPE.AVATAR_PARTS_THUMB_BG,			"avatar/thumb/bg/bg_{0:D4}.png" },
		{ IMAGE_TYPE.HOME_BACKGROUND,				"item/home/background/bg_{0}.png" },
		{ IMAGE_TYPE.HOME_BACKGROUND_THUMBNAIL,		"item/home/thumbnail/thb_{0}.png" },
		{ IMAGE_TYPE.STILL_DETAIL,					"still/detail/still_{0}.png" },
		{ IMAGE_TYPE.STILL_LIST,					"still/thumb/thumb_{0}.png" },
		{ IMAGE_TYPE.COSTUME_IMAGE,					"costume/costume_{0}_{1:D4}.png" },
		{ IMAGE_TYPE.COSTUME_IMAGE_REV,				"costume/costume_{0}_{1:D4}_rev.png" },
		{ IMAGE_TYPE.FURNITURE_ICON,				"studio/thumb/thumb_{0}.png" },
		{ IMAGE_TYPE.FURNITURE_BG,					"studio/background/{0}.png" },
		{ IMAGE_TYPE.FURNITURE_IMG,					"studio/item/{0}.png" },
		{ IMAGE_TYPE.MOTION_ICON,					"studio/motion_thumb/{0}.png" },
		{ IMAGE_TYPE.TWITTER_CAMPAIGN_FRAME,		"twitter_frame/{0}.png" },
		{ IMAGE_TYPE.SHOP_BONUS_HELP,				"shop/bonus_help_{0:D4}.png" },
		{ IMAGE_TYPE.JEWEL_SHOP_IMAGE,				"shop_itempack/pack/{0}.png" },
		{ IMAGE_TYPE.JEWEL_SHOP_RELEASE,			"shop_itempack/release/{0}.png" },
		{ IMAGE_TYPE.SCHEDULE_ITEM,					"item/other/{0}.png" },
		{ IMAGE_TYPE.FANCLUB_LIST,					"special_member/list/sp_list_{0:D6}.png" },
		{ IMAGE_TYPE.FANCLUB_DETAIL,				"special_member/detail/sp_detail_{0:D6}.png" },
		{ IMAGE_TYPE.DEGREE,						"degree/degree/{0}.png" },
		{ IMAGE_TYPE.DEGREE_FRAME,					"degree/frame/{0}.png" },
	};

	/// <summary>
	/// SEのリソースIDからシートIDを取得する
	/// </summary>
	public static int GetSeSheetId(int resourceId)
	{
		// Integer division truncates toward zero. Resource id 12345 gives sheet 12, any id from 0
		// to 999 gives 0, and -1500 gives -1.
		return resourceId / 1000;
	}

	/// <summary>
	/// SEのキュー名からシートIDを取得する
	/// </summary>
	public static int GetSeSheetId(string cueName)
	{
		// Only the segment after the first underscore is used. "se_2003" splits to ["se", "2003"]
		// and yields sheet 2. "se_2003_a" also reads "2003". A null cue name throws here.
		string[] parts = cueName.Split('_');
		// A name with no underscore splits into a single part and falls through to the 0 result.
		if (parts.Length > 1)
		{
			int resourceId;
			// If the second segment is not an integer, such as in "se_abc", parsing fails and the
			// method also returns 0. A caller cannot tell that apart from a real id between 0 and
			// 999.
			if (int.TryParse(parts[1], out resourceId))
			{
				return GetSeSheetId(resourceId);
			}
		}
		// 0 is the fallback for any cue name that does not follow the "prefix_number" shape.
		return 0;
	}

	/// <summary>
	/// isHash is always true here, so the temp copy is stored under the hashed form of the combined
	/// relative path. The plain file name is never used.
	/// </summary>
	public static string GetTempPath(RESOURCE_TYPE resourceType, string fileName)
	{
		// The result is TEMP_PATH followed by the hashed path, for example
		// [persistentDataPath]/Temp/ plus the hash of "db/user.db" for
		// GetTempPathDb(FILE_NAME.DB_USER).
		return System.IO.Path.Combine(TEMP_PATH, GetFilePath(resourceType, fileName, true));
	}

	/// <summary>
	/// The indexer throws KeyNotFoundException for a type missing from RESOURCE_DIRS. Every current
	/// RESOURCE_TYPE member has an entry, so a new member must be added there before it is passed
	/// here.
	/// </summary>
	public static string GetFilePath(RESOURCE_TYPE resourceType, string fileName, bool isHash)
	{
		// The directory always ends in "/", so IMAGE with "card/list/x.png" gives
		// "image/card/list/x.png". If fileName is rooted, Path.Combine returns it alone and the
		// directory is dropped.
		string path = System.IO.Path.Combine(RESOURCE_DIRS[resourceType], fileName);
		if (isHash)
		{
			// The full relative path, directory included, is what is passed to
			// FileManager.HashFilename. Its two flags are fixed values here.
			path = FileManager.HashFilename(path, false, true);
		}
		return path;
	}

	/// <summary>
	/// isJson selects the DB_JSON directory and appends ".json", so "card" becomes
	/// "master/card.json". Otherwise the name is used as given under "db/", so FILE_NAME.DB_MASTER
	/// becomes "db/master.db". DB_RESOURCE_JSON shares the "master/" directory but is not reachable
	/// through this method.
	/// </summary>
	public static string GetFilePathDb(string dbName, bool isHash = false, bool isJson = false)
	{
		if (isJson)
		{
			return GetFilePath(RESOURCE_TYPE.DB_JSON, string.Format("{0}.json", dbName), isHash);
		}
		return GetFilePath(RESOURCE_TYPE.DB, dbName, isHash);
	}

	/// <summary>
	/// The file name is fixed, so the result is TEMP_PATH plus the hashed form of
	/// "cri_acf/Palette.acf".
	/// </summary>
	public static string GetTempPathCriAcf()
	{
		return GetTempPath(RESOURCE_TYPE.CRI_ACF, FILE_NAME.CRI_ACF);
	}

	/// <summary>
	/// fileName must be relative to "cri/acb/", for example FORMAT.NORMAL_SE output
	/// "se/se_000.acb". FILE_NAME.SE_MAIN already begins with "cri/acb/", so passing it here would
	/// produce "cri/acb/cri/acb/...".
	/// </summary>
	public static string GetTempPathCriAcb(string fileName)
	{
		return GetTempPath(RESOURCE_TYPE.CRI_ACB, fileName);
	}

	/// <summary>
	/// The name is joined under "cri_cpk/" before hashing, the same as in the other temp helpers.
	/// </summary>
	public static string GetTempPathCriCpk(string fileName)
	{
		return GetTempPath(RESOURCE_TYPE.CRI_CPK, fileName);
	}

	/// <summary>
	/// Unlike GetFilePathDb, this always hashes and never appends ".json", so pass the full name,
	/// such as FILE_NAME.DB_LOCAL.
	/// </summary>
	public static string GetTempPathDb(string fileName)
	{
		return GetTempPath(RESOURCE_TYPE.DB, fileName);
	}

	//---------------------
	// --- ファイル名定数 ---
	//---------------------

	public static class FILE_NAME
	{
		/// <summary>
		/// These database names are joined under the "db/" directory by GetFilePathDb and
		/// GetTempPathDb.
		/// </summary>
		public static readonly string DB_USER = "user.db";
		public static readonly string DB_LOCAL = "local.db";
		public static readonly string DB_MASTER = "master.db";
		public static readonly string DB_SYSINFO = "system.db";
		public static readonly string DB_RESOURCE = "resource.db";
		/// <summary>
		/// This is a full relative path that includes the ACB root. It equals FORMAT.CRI_ACB_ROOT
		/// followed by FORMAT.NORMAL_SE formatted with 0: "cri/acb/" + "se/se_000.acb".
		/// </summary>
		public const string SE_MAIN = "cri/acb/se/se_000.acb";
		/// <summary>
		/// The field is readonly, which fixes only the array reference. Its single element can
		/// still be reassigned by any caller.
		/// </summary>
		public static readonly string[] CRI_ACB_MAINS = {SE_MAIN};
		/// <summary>
		/// GetTempPathCriAcf uses this name, joined under the "cri_acf/" directory.
		/// </summary>
		public static readonly string CRI_ACF = "Palette.acf";

        public const string C_RESOURCE_VER_MASTER = "c_resource.json";
        public const string C_MASTER_VER_MASTER = "c_master.json";
        public const string CALIBRATION_JSON_FILE_NAME = "plt_music_json_tuning.json";
        /// <summary>
        /// Unlike the JSON name above it, this name carries no extension.
        /// </summary>
        public const string CALIBRATION_AUDIO_FILE_NAME = "plt_music_tuning";
    }

	/// <summary>
	/// These are composite format strings. A specifier such as D4 sets a minimum width with zero
	/// padding, so larger numbers print in full rather than being cut.
	/// </summary>
	public static class FORMAT
	{
		/// <summary>
		/// This is the same "{0}.json" shape that GetFilePathDb builds when isJson is true.
		/// </summary>
		public const string MASTER_NAME = "{0}.json";
		/// <summary>
		/// Id 7 gives "music_bgm/music_0007.mp3". Id 12345 gives "music_bgm/music_12345.mp3".
		/// </summary>
		public const string AUDIO_NAME = "music_bgm/music_{0:D4}.mp3";
		/// <summary>
		/// {0} has no format specifier, so the caller supplies the complete file name, extension
		/// included.
		/// </summary>
		public const string SHORT_AUDIO_NAME = "music_short_bgm/{0}";
		/// <summary>
		/// This takes two numbers. Arguments 12 and 3 give "music_score_0012_03.json".
		/// </summary>
		public const string MUSIC_SCORE_NAME = "music_score_{0:D4}_{1:D2}.json";
		/// <summary>
		/// Id 12 gives "music_movie_0012.usm", which REGEX_MUSIC_MOVIE accepts after the "cri/usm/"
		/// prefix.
		/// </summary>
		public const string MOVIE_NAME = "music_movie_{0:D4}.usm";

		public const string STUDIO_SET_ICON_NAME = "local_img/studio_set/{0:D4}.png";

        /// <summary>
        /// The file and sheet formats share the number. Id 5 gives "bgm/bgm_0005.acb" and sheet
        /// "bgm_0005".
        /// </summary>
        public const string NOMAL_BGM = "bgm/bgm_{0:D4}.acb";
        public const string NOMAL_BGM_SHEET_NAME = "bgm_{0:D4}";
        /// <summary>
        /// The SE file and sheet names pad to three digits, but the resource name below pads to
        /// four. For 12 this gives "se/se_012.acb", "se_012" and "se_0012".
        /// </summary>
        public const string NORMAL_SE = "se/se_{0:D3}.acb";
        public const string NORMAL_SE_SHEET_NAME = "se_{0:D3}";
        /// <summary>
        /// This "se_NNNN" shape is what GetSeSheetId(string) parses. "se_2003" yields sheet 2,
        /// whose file by NORMAL_SE is "se/se_002.acb".
        /// </summary>
        public const string NORMAL_SE_RESOUCE_NAME = "se_{0:D4}";
        /// <summary>
        /// {0} is inserted unformatted. With "abc" and 5 it gives "voice/abc_voice_005.acb", and
        /// VOICE_SHEET_NAME gives "abc_voice_005".
        /// </summary>
        public const string VOICE = "voice/{0}_voice_{1:D3}.acb";
        public const string VOICE_SHEET_NAME = "{0}_voice_{1:D3}";
        /// <summary>
        /// The second number is padded to six digits: "abc" and 42 give "abc_000042".
        /// </summary>
        public const string VOICE_RESOURCE_NAME = "{0}_{1:D6}";
        /// <summary>
        /// This has the same value as RESOURCE_DIRS[RESOURCE_TYPE.CRI_ACB], but the two are
        /// separate literals, so changing one does not change the other.
        /// </summary>
        public const string CRI_ACB_ROOT = "cri/acb/";
        public const string CRI_BGM_ACB_PATH = "bgm/{0}.acb";
        /// <summary>
        /// These two are assignable static fields rather than const. Code that reassigns one
        /// changes it for every later reader.
        /// </summary>
        public static string CRI_LIVE_SE_ACB_PATH = "live/se/{0}.acb";
        public static string CRI_LIVE_BGM_ACB_PATH = "live/music/{0}.acb";
    }

	/// <summary>
	/// 背景画像のパス定数
	/// </summary>
	public class BACKGROUND
	{
		/// 縞ABver
		public static readonly IDictionary<DEFINE_APP.BG_TYPE, string> IMAGE_PATHS = new Dictionary<DEFINE_APP.BG_TYPE, string>()
		{
			{ DEFINE_APP.BG_TYPE.STRIPE_GRAY,    "bg_stripe_gray" },
			{ DEFINE_APP.BG_TYPE.STRIPE_PURPLE,	"bg_stripe_purple" },
			{ DEFINE_APP.BG_TYPE.STRIPE_BULE,	"bg_stripe_bule" }
		};

		/// <summary>
		/// Background paths without placeholders are used exactly as written. Only EVENT_LOGBO
		/// below needs string.Format.
		/// </summary>
		public const string DRAMA_TOP				="drama/story_bg.png";
		public const string DRAMA_SHARE_ROOM		="drama/sharedroom_bg.png";

        /// <summary>
        /// {0} is the whole file base name, so "abc" gives "login_bonus/abc.png".
        /// </summary>
        public const string EVENT_LOGBO             = "login_bonus/{0}.png";

		public const string GASHA_DEFAULT			="gasha/background/background_default.png";
		
		public const string ACHIEVEMENT_BIRTHDAY	="achievement/birthday_background_default.png";

		/// <summary>
		/// The three MELTANIALAND backgrounds differ only in the middle folder name.
		/// </summary>
		public const string MELTANIALAND_SHOP        ="meltanialand/shop/background.png";
		public const string MELTANIALAND_TOP         ="meltanialand/top/background.png";
		public const string MELTANIALAND_UNIT        ="meltanialand/unit/background.png";
	}

	/// <summary>
	/// ユニット(キャラクター指定グループ)ロゴのパス
	/// </summary>
	public class GROUP
	{
		/// <summary>
		/// The logo, music logo, background, group name and button formats pad the id to six
		/// digits. The chara and name plate formats pad to four. Id 12 gives
		/// "chara_group/logo/logo_000012.png" but "chara_group/chara/chara_0012.png".
		/// </summary>
		public const string LOGO_IMAGE              = "chara_group/logo/logo_{0:D6}.png";
		public const string LOGO_MUSIC_IMAGE        = "live_bonus_group/logo_{0:D6}.png";
		public const string BACKGROUND_IMAGE        = "chara_group/background/background_{0:D6}.png";
		public const string CHARA_IMAGE             = "chara_group/chara/chara_{0:D4}.png";
		public const string NAME_PLATE_IMAGE        = "chara_group/name_plate/name_plate_{0:D4}.png";
		public const string GROUP_NAME              = "chara_group/group_name/name_{0:D6}.png";
		public const string GROUP_BUTTON            = "chara_group/group_button/btn_{0:D6}.png";
	}

	public class CARD
	{
        /// <summary>
        /// The first value is a relative image path with an extension. The second has neither the
        /// "card/list/" folder nor an extension, and sits under "Images/Card".
        /// </summary>
        public const string NODATA_IMAGE = "card/list/NoEmpty.png";
        public const string NODATA_IMAGE_RESOURCES = "Images/Card/NoEmpty";
    }

	public class ITEM
	{
        /// <summary>
        /// These fixed icons share the "item/other/" folder with the CONSUMABLE_ITEM and
        /// SCHEDULE_ITEM image formats.
        /// </summary>
        public const string RANK_UP				= "item/other/talent_rankup.png";
        public const string AWAKING_COUNT       = "item/other/awaking_count.png";
        public const string EVOLUTION           = "item/other/talent_evolution.png";
    }

    public class COMMU
    {
        /// <summary>
        /// This is a single fixed path with no placeholder.
        /// </summary>
        public const string HELP = "commu/help_img.png";
    }

	public class SPOT
	{
        /// <summary>
        /// SPOT_EVENT is the bare folder, ending in "/". Each ribbon format below sits in the same
        /// folder and takes one {0}, so "x" gives "spot/event/player_exp_x.png".
        /// </summary>
        public const string SPOT_EVENT          = "spot/event/";
		public const string PLAYER_EXP_RIBBON	= "spot/event/player_exp_{0}.png";
		public const string CARD_EXP_RIBBON		= "spot/event/card_exp_{0}.png";
		public const string CLOSENESS_RIBBON	= "spot/event/closeness_point_{0}.png";
		public const string FRIENDSHIP_RIBBON	= "spot/event/friendship_point_{0}.png";
		public const string GROWTH_ITEM_RIBBON	= "spot/event/growth_item_{0}.png";
		public const string LUCK_POINT_RIBBON	= "spot/event/luck_point_{0}.png";
	}

	public class TITLE
	{
		/// <summary>
		/// TITLE_ROOT ends in "/", so GetFilePath can concatenate names without a separator.
		/// </summary>
		public const string TITLE_ROOT				="title/";
		public const string BG = "bg.png";
		public const string CHARA = "chara.png";
		public const string SD = "sd.png";
		public const string SD_WHITE = "sd_white.png";
		public const string LOGO = "logo.png";
		public const string LOGO_WHITE = "logo_white.png";
		/// <summary>
		/// GetFilePath(LOGO) gives "title/logo.png". Any string is accepted, not only the constants
		/// above.
		/// </summary>
		public static string GetFilePath(string name) { return TITLE_ROOT + name; }
	}

	public class MUSIC
	{
		/// <summary>
		/// These explicit values run from 0 to 8 with no gaps. SE_PATHS is keyed by them.
		/// </summary>
		public enum SE_TYPE
		{
			TAP_BAD		= 0,
			TAP_MISS	= 1,
			TAP_GOOD	= 2,
			TAP_PERFECT	= 3,
			LONG_LOOP	= 4,
			SKILL		= 5,
			ONLY_TAP	= 6,
			MARKER_POMP = 7,
			MARKER_ITEM = 8,
		}

		/// <summary>
		/// This reads the note sound choice from Cache.kvsOption.notesSeType and delegates to the
		/// int overload.
		/// </summary>
		public static string GetLiveSeFileName()
		{
			return GetLiveSeFileName(Cache.kvsOption.notesSeType);
		}

		/// <summary>
		/// 0 or any negative value selects the base name. A positive value is shifted by one before
		/// formatting, so no "LiveMusic_0001" name is ever produced.
		/// </summary>
		public static string GetLiveSeFileName(int seType)
		{
            //詳しい処理はLivenotesType定数の
            //LIVE_SE_NAMES変数を見よ。
            //要するに効果音の種類ってことだ。
            if (seType <= 0)
            {
                return "LiveMusic";
            }
            else
            {
                // seType 1 gives "LiveMusic_0002", and seType 2 gives "LiveMusic_0003".
                return string.Format("LiveMusic_{0:D4}", seType + 1);
            }
        }

		/// <summary>
		/// There is one entry for each of the nine SE_TYPE members, so a lookup with any defined
		/// member succeeds. The initializer order differs from the enum order, and enumerating a
		/// Dictionary does not promise either order.
		/// </summary>
		public static readonly IDictionary<SE_TYPE, string> SE_PATHS = new Dictionary<SE_TYPE, string>
		{
			{ SE_TYPE.SKILL	, "SE_Skill_Fire.wav" },
			{ SE_TYPE.TAP_MISS	, "SE_Tap_Miss.wav" },
			{ SE_TYPE.TAP_BAD	, "SE_Tap_Bad.wav" },
			{ SE_TYPE.TAP_GOOD	, "SE_Tap_Good.wav" },
			{ SE_TYPE.TAP_PERFECT	, "SE_Tap_Perfect.wav" },
			{ SE_TYPE.LONG_LOOP	, "SE_Long_Loop.wav" },
			{ SE_TYPE.ONLY_TAP	, "SE_Tap.wav" },
			{ SE_TYPE.MARKER_POMP	, "SE_Marker_Pomp.wav" },
			{ SE_TYPE.MARKER_ITEM	, "SE_Marker_Item.wav" },
		};
	}

	/// <summary>
	/// 規約関連のテキストファイルのパス
	/// </summary>
	public class TERMS
	{
		/// <summary>
		/// These text paths have no placeholders.
		/// </summary>
		public const string SPECIFIC_QUOTIENT	= "terms/specific_quotient.txt";
		public const string TERMS_OF_SERVICE	= "terms/terms_of_service.txt";
		public const string FUND_SETTLEMENT		= "terms/fund_settlement.txt";
	}

    /// <summary>　アセットバンドルのパス</summary>
    public class ASSET_BUNDLE
    {
        /// <summary>
        /// {0} appears twice. "abc" and 7 give "voice/abc/abc_voice_007.unity3d", whose base name
        /// matches FORMAT.VOICE for the same arguments. DELETE.VOICE_BUNDLE_ROOT also ends in a
        /// "voice" folder.
        /// </summary>
        public static readonly string VOICE_ASSET_PATH                  = "voice/{0}/{0}_voice_{1:D3}.unity3d";
        public static readonly string COSTUME_ASSET_PATH                = "costume/{0}_{1:D4}.unity3d";

        /// <summary>
        /// {0} has no padding here, while the defaults below use "001". Passing the int 1 gives
        /// "background1.unity3d", so only an already padded string such as "001" reproduces the
        /// default names.
        /// </summary>
        public static readonly string APRTMENT_BACKGROUND_PATH          = "background/background{0}.unity3d";
        public static readonly string APRTMENT_BUILDING_PATH            = "building/building{0}.unity3d";
        public static readonly string APRTMENT_FOREGROUND_PATH          = "foreground/foreground{0}.unity3d";
        public static readonly string DEFAULT_APRTMENT_BACKGROUND_PATH  = "background/background001.unity3d";
        public static readonly string DEFAULT_APRTMENT_BUILDING_PATH    = "building/building001.unity3d";
        public static readonly string DEFAULT_APRTMENT_FOREGROUND_PATH  = "foreground/foreground001.unity3d";

        /// <summary>
        /// These pad to three digits: 5 gives "sdroom/sdroom005.unity3d" and
        /// "sdroom/sdsroom005.unity3d". The April variant uses the same number with a suffix.
        /// </summary>
        public static readonly string SDROOM_ASSET_PATH                 = "sdroom/sdroom{0:D3}.unity3d";
        public static readonly string SDSROOM_ASSET_PATH                = "sdroom/sdsroom{0:D3}.unity3d";
        public static readonly string SDSROOM_APRILFOOL_ASSET_PATH      = "sdroom/sdsroom{0:D3}_aprilfool.unity3d";
        /// <summary>
        /// {0} is prefixed directly to "textdata" with no separator: "abc" gives
        /// "textdata/abctextdata.unity3d".
        /// </summary>
        public static readonly string TEXTDATA_ASSET_PATH               = "textdata/{0}textdata.unity3d";

        /// <summary>
        /// Stage ids pad to six digits: 3 gives "live/stage_000003.unity3d".
        /// </summary>
        public static readonly string LIVE_STAGE_PATH                   = "live/stage_{0:D6}.unity3d";
        public static readonly string ATRACTION_STAGE_PATH              = "atraction/stage_{0:D6}.unity3d";

        /// <summary>
        /// These two bundle paths are fixed and take no arguments.
        /// </summary>
        public static readonly string GASHA_EFFECT_PATH                 = "gasha/gashaeffectpanel.unity3d";
        public static readonly string BIRTHAY_LOGINBONUS_MODAL_PATH     = "modal/birthayloginbonusmodal.unity3d";

        /// <summary>
        /// Event bundles use {0} as the folder and {1} as an unpadded suffix: "e1" and 2 give
        /// "event/e1/liveitemevent2.unity3d".
        /// </summary>
        public static readonly string LIVE_ITEM_EVENT_CONTENS_PATH      = "event/{0}/liveitemevent{1}.unity3d";
        public static readonly string GROWTH_EVENT_CONTENS_PATH         = "event/{0}/growthevent{1}.unity3d";
        public static readonly string BOX_EVENT_CONTENS_PATH            = "event/{0}/boxevent{1}.unity3d";
        public static readonly string RAID_EVENT_CONTENS_PATH           = "event/{0}/liveraidevent{1}.unity3d";
        /// <summary>
        /// These map formats take the event folder plus one or two more values.
        /// SUGOROKU_EVENT_OBJ_PATH needs three arguments, and fewer throws a FormatException.
        /// </summary>
        public static readonly string SUGOROKU_EVENT_MAP_PATH           = "event/{0}/map{1}.unity3d";
        public static readonly string SUGOROKU_EVENT_MAP_OBJ_PATH       = "event/{0}/object/map_1_{1}.unity3d";
        public static readonly string SUGOROKU_EVENT_OBJ_PATH           = "event/{0}/object/{1}_{2}.unity3d";
        public static readonly string EVENT_NAVIUSA_PATH                = "event/{0}/naviusa{1}.unity3d";
        public static readonly string EVENT_EXCHANGES_PATH              = "event/{0}/liveitemeventexchanges{1}.unity3d";
        public static readonly string EVENT_EXCHANGES_LIST_PATH         = "event/{0}/liveitemeventexchangelist{1}.unity3d";
        public static readonly string EVENT_EXCHANGES_CONFIRM_MODAL_LIST_PATH = "event/{0}/liveitemeventexchangeconfirmmodal{1}.unity3d";
        public static readonly string EVENT_EXCHANGES_RESULT_MODAL_LIST_PATH = "event/{0}/liveitemeventexchangeresultmodal{1}.unity3d";
        public static readonly string EVENT_EXCHANGES_EFFECT_PATH        = "event/{0}/liveitemeventexchangeeffect{1}.unity3d";

        /// <summary>
        /// {0} is appended after an underscore: "run" gives "motion/motioneffect_run.unity3d".
        /// </summary>
        public static readonly string MOTION_EFFECT_PATH                = "motion/motioneffect_{0}.unity3d";
    }

    public class ACHIEVEMENT
    {
        /// <summary>
        /// Formatting this with the default name below gives "banner/banner_mission_limited.png".
        /// </summary>
        public static readonly string ACHIEVEMENT_LIMITED_BANNER        = "banner/{0}.png";
        public static readonly string DEFFAULT_LIMITED_BANER_NAME = "banner_mission_limited";

        /// <summary>
        /// This is a bare base name with no folder or extension.
        /// </summary>
        public static readonly string MELTANIALAND_BANNER_NAME = "meltanialand";
    }

	/// <summary>
	/// MELTANIALAND only nests further classes and holds no members of its own.
	/// </summary>
	public class MELTANIALAND
	{
		public class FORTUNE
		{
			/// <summary>
			/// {0} is the whole file base name in both fortune paths.
			/// </summary>
			public static readonly string FORTUNE_CHARA = "meltanialand/fortune/chara/{0}.png";
			public static readonly string FORTUNE_LUCK  = "meltanialand/fortune/luck/{0}.png";
		}

		public class UNIT
		{
			/// <summary>
			/// "x" gives "meltanialand/unit/logo/attraction_logo_x.png".
			/// </summary>
			public static readonly string UNIT_ATTRACTION_LOGO = "meltanialand/unit/logo/attraction_logo_{0}.png";
		}

		public class ATRACTION
		{
			/// <summary>
			/// The attraction id becomes the folder: 2 gives
			/// "meltanialand/atraction_2/result/icon.png".
			/// </summary>
			public static readonly string ATRACTION_RESULT_LOGO         = "meltanialand/atraction_{0}/result/icon.png";
			/// <summary>
			/// The id fills the folder name here as well, so the result logo and background for one
			/// attraction sit side by side.
			/// </summary>
			public static readonly string ATRACTION_RESULT_BACKGROUND   = "meltanialand/atraction_{0}/result/background.png";
		}
	
		/// <summary>
		/// This nested MUSIC shares its name with DEFINE_FILE.MUSIC. Inside MELTANIALAND an
		/// unqualified MUSIC refers to this one.
		/// </summary>
		public class MUSIC
		{
			/// <summary>
			/// These explicit values run from 0 to 6. SE_PATHS below has one entry for each.
			/// </summary>
			public enum SE_TYPE
			{
				ENEMY_ATTACK_PERFECT    = 0,
				ENEMY_ATTACK_GOOD       = 1,
				ENEMY_ATTACK_BAD        = 2,
				ITEM_PERFECT            = 3,
				ITEM_GOOD               = 4,
				ITEM_BAD                = 5,
				FEVER					= 6,
			}

			/// <summary>
			/// Unlike DEFINE_FILE.MUSIC.GetLiveSeFileName, the id is not shifted. 3 gives
			/// "Attraction_0003", and 0 or any negative value gives "Attraction".
			/// </summary>
			public static string GetLiveSeFileName(int atractionId)
			{
				if (atractionId <= 0)
				{
					return "Attraction";
				}
				return string.Format("Attraction_{0:D4}", atractionId);
			}

			/// <summary>
			/// This has seven entries, one for each SE_TYPE member, so any defined member resolves.
			/// </summary>
			public static readonly IDictionary<SE_TYPE, string> SE_PATHS = new Dictionary<SE_TYPE, string>
			{
				{ SE_TYPE.ENEMY_ATTACK_PERFECT	, "SE_Attack_Tap_Perfect.wav" },
				{ SE_TYPE.ENEMY_ATTACK_GOOD		, "SE_Attack_Tap_Good.wav" },
				{ SE_TYPE.ENEMY_ATTACK_BAD		, "SE_Attack_Tap_Bad.wav" },
				{ SE_TYPE.ITEM_PERFECT			, "SE_Note_Tap_Perfect.wav" },
				{ SE_TYPE.ITEM_GOOD				, "SE_Note_Tap_Good.wav" },
				{ SE_TYPE.ITEM_BAD				, "SE_Note_Tap_Bad.wav" },
				{ SE_TYPE.FEVER					, "SE_Fever.wav" }
			};
		}
	}

    /// <summary>
    /// {0} in eventPath is the event folder. Formats that use {1} need a second argument, while the
    /// others ignore any extra argument.
    /// </summary>
    public class EVENT
    {
        /// <summary>
        /// Static initializers run in textual order, so this field must stay above the formats
        /// built from it. If it were moved below them, they would be built while it is still null
        /// and lose the "event/{0}/" prefix.
        /// </summary>
        public static readonly string eventPath = "event/{0}/";

        /// <summary>
        /// "x" and 2 give "event/x/ribon/event_ribbon_2.png".
        /// </summary>
        public static readonly string EVENT_RIBBON_FORMAT           = eventPath + "ribon/event_ribbon_{1}.png";
        public static readonly string EVENT_HOME_ICON_FORMAT        = eventPath + "icon/home_icon_{1}.png";
        /// <summary>
        /// Formats without {1} need only the folder: "x" gives "event/x/icon/live_icon.png".
        /// </summary>
        public static readonly string EVENT_LIVE_ICON_FORMAT        = eventPath + "icon/live_icon.png";
        public static readonly string EVENT_CHARA_FORMAT            = eventPath + "chara/chara.png";
        public static readonly string EVENT_CHARA_WHITE_FORMAT      = eventPath + "chara/chara_w.png";
        public static readonly string EVENT_RANKING_LOGO_FORMAT     = eventPath + "logo/event_logo.png";
        public static readonly string EVENT_RANKING_LOGO_WHITE_FORMAT = eventPath + "logo/event_logo_w.png";
        /// <summary>
        /// {1} is the whole file base name: "x" and "d1" give "event/x/description/d1.png".
        /// </summary>
        public static readonly string EVENT_DESCRIPTION_FORMAT      = eventPath + "description/{1}.png";
        public static readonly string EVENT_STORY_ICON_FORMAT       = eventPath + "story/event_icon.png";
        /// <summary>
        /// From here on the fields are not readonly, so reassigning one changes it for every later
        /// reader.
        /// </summary>
        public static string EVENT_ITEM_PATH_FORMAT                 = eventPath + "item/event_item_note.png";
        public static string EVENT_BANNER_FORMAT                    = eventPath + "banner/event_banner.png";
        public static string EVENT_DRAMA_FORMAT                     = eventPath + "drama/btn_drama.png";
        public static string EVENT_BG_FORMAT                        = eventPath + "bg/event_top_bg.png";
        public static string EVENT_LOGO                             = eventPath + "logo/talent_logo.png";
        public static string EVENT_TOP_LOGO                         = eventPath + "logo/top_logo.png";
        public static string EVENT_DRAMA_TOP                        = eventPath + "drama/drama_top.png";
        /// <summary>
        /// This folder path has no trailing slash, so appending a name needs a separator.
        /// </summary>
        public static string EVENT_DRAMA_IMAGE_PATH                 = eventPath + "story";
        /// <summary>
        /// "x" and 2 give "event/x/bg/growth_get_card_bg_2.png".
        /// </summary>
        public static string EVENT_GROWTH_GET_CARD_BG               = eventPath + "bg/growth_get_card_bg_{1}.png";

        /// <summary>
        /// {1} is the file base name inside the top_chara folder.
        /// </summary>
        public static string EVENT_TOP_CHARA_IMAGE_PATH             = eventPath + "top_chara/{1}.png";

        /// <summary>
        /// 縺泌叙繧翫う繝吶Φ繝井笉蜷悟鵠逕ｨ
        /// </summary>
        public static readonly string EVENT_RAID_CHARA_FORMAT       = eventPath + "chara/chara_{1}.png";
        /// <summary>
        /// The "w" follows {1} with no separator: "x" and 3 give "event/x/chara/chara_3w.png".
        /// </summary>
        public static readonly string EVENT_RAID_CHARA_WHITE_FORMAT = eventPath + "chara/chara_{1}w.png";
    }

    /// <summary>
    /// 動画のパス
    /// </summary>
    public class MOVIE
    {
        /// <summary>
        /// This is a bare file name with no directory.
        /// </summary>
        public static readonly string TITLE_MOVIE_FILE = "op_android.usme";
    }

    /// <summary>
    /// RESOURCE_CODE_TYPE maps each RESOURCE_TYPE to one of these two values. NONE is 0, which is
    /// also the value of an unset CODE_TYPE.
    /// </summary>
    public enum CODE_TYPE
	{
		NONE,	// なし
		AES,	// 文字列(一部AES暗号化)
	}

	/// <summary>保存した画像の種類</summary>
	public enum IMAGE_TYPE
	{
		/// <summary>
		/// NONE, CARD_BIG and MAGICAL_HAT are the only members with no FORMAT_IMAGE_NAMES entry, so
		/// indexing that dictionary with them throws KeyNotFoundException. The implicit run after
		/// CARD_BIG = 101 ends at AVATAR_PARTS_THUMB_BG = 130. Ten or more members added to that
		/// run would reach CARD_STAND's 140 and share its value without a compile error.
		/// </summary>
		NONE		= 0,
		/// <summary>カードデータ</summary>
		CARD		= 100,
		/// <summary>カード全身画像</summary>
		CARD_BIG	= 101,
		/// <summary>カードBG（一覧用）</summary>
		CARD_LIST_BG,
		/// <summary>カードBG（詳細用）</summary>
		CARD_DETAIL_BG,
		/// <summary>カードフレーム（詳細用）</summary>
		CARD_DETAIL_FRAME,
		/// <summary>カードBG（詳細用・レア度別）</summary>
		CARD_DETAIL_BG_RARE,
		/// <summary>カード全身画像</summary>
		CARD_FULL,
		/// <summary>カードフレーム（一覧・詳細用）</summary>
		CARD_LIST_FRAME,
		/// <summary>カードアイコン</summary>
		CARD_ICON,
		/// <summary>カード詳細</summary>
		CARD_DETAIL,
		/// <summary>カード属性アイコン</summary>
		CARD_ATTR_ICON,
		/// <summary>ProfileEdit BODY</summary>
		AVATAR_PARTS_BODY,
		/// <summary>ProfileEdit CLOTHES</summary>
		AVATAR_PARTS_CLOTHES,
		/// <summary>ProfileEdit ACCE_HEAD</summary>
		AVATAR_PARTS_ACCE_HEAD,
		/// <summary>ProfileEdit ACCE_FACE</summary>
		AVATAR_PARTS_ACCE_FACE,
		/// <summary>ProfileEdit ACCE_NECK</summary>
		AVATAR_PARTS_ACCE_NECK,
		/// <summary>ProfileEdit ACCE_HAND</summary>
		AVATAR_PARTS_ACCE_HAND,
		/// <summary>ProfileEdit ACCE_FOOT</summary>
		AVATAR_PARTS_ACCE_FOOT,
		/// <summary>ProfileEdit ACCE_BACK</summary>
		AVATAR_PARTS_ACCE_BACK,
		/// <summary>ProfileEdit ACCE_OTHER</summary>
		AVATAR_PARTS_ACCE_OTHER,
		/// <summary>ProfileEdit BG</summary>
		AVATAR_PARTS_BG,
		/// <summary>ProfileEdit BODY</summary>
		AVATAR_PARTS_THUMB_BODY,
		/// <summary>ProfileEdit CLOTHES</summary>
		AVATAR_PARTS_THUMB_CLOTHES,
		/// <summary>ProfileEdit ACCE_HEAD</summary>
		AVATAR_PARTS_THUMB_ACCE_HEAD,
		/// <summary>ProfileEdit ACCE_FACE</summary>
		AVATAR_PARTS_THUMB_ACCE_FACE,
		/// <summary>ProfileEdit ACCE_NECK</summary>
		AVATAR_PARTS_THUMB_ACCE_NECK,
		/// <summary>ProfileEdit ACCE_HAND</summary>
		AVATAR_PARTS_THUMB_ACCE_HAND,
		/// <summary>ProfileEdit ACCE_FOOT</summary>
		AVATAR_PARTS_THUMB_ACCE_FOOT,
		/// <summary>ProfileEdit ACCE_BACK</summary>
		AVATAR_PARTS_THUMB_ACCE_BACK,
		/// <summary>ProfileEdit ACCE_OTHER</summary>
		AVATAR_PARTS_THUMB_ACCE_OTHER,
		/// <summary>ProfileEdit BG</summary>
		AVATAR_PARTS_THUMB_BG,
		/// <summary>カードスタンド</summary>
		CARD_STAND	= 140,
		/// <summary>カード待ち受け</summary>
		CARD_HOME	= 150,

		/// <summary>キャラクター全身</summary>
		CHARA_FULL	= 201,
		/// <summary>顔アイコン</summary>
		FACE_ICON,
		/// <summary>SD顔アイコン</summary>
		SD_FACE_ICON,
		/// <summary>衣装アイコン</summary>
		COSTUME_ICON,
		/// <summary>キャラ名</summary>
		CHARA_NAME,
		/// <summary>ファンクラブ</summary>
		CHARA_FANCLUB,
		/// <summary>コンビ</summary>
		CHARA_COMBI,
		/// <summary>キャラ通常画面イメージ画像</summary>
		CHARA_ORG_FULL,
		/// <summary>キャラリボン</summary>
		CHARA_RIBON,
		/// <summary>キャラキャッチコピー</summary>
		CHARA_CATCHCOPY,
		/// <summary>コンビストーリー画像</summary>
		CHARA_SIDE_STORY,

		/// <summary>楽曲ジャケット</summary>
		MUSIC_JACKET	= 300,

		/// <summary>Gのかけら画像</summary>
		CCN_ITEM		= 400,

		/// <summary>育成関連アイテムアイコン</summary>
		GROWTH_ITEM		= 500,

		/// <summary>装飾品画像</summary>
		EXTERIOR_ITEM	= 600,

		/// <summary>部屋置きアイテム画像</summary>
		INTERIOR_ITEM	= 700,
		/// <summary>ADV壁紙</summary>
		INTERIOR_ADV	= 701,

		/// <summary>スポット画像</summary>
		SPOT_BG	= 800,
		/// <summary>スポット画像（ライブ開始時）</summary>
		SPOT_BG_MUSIC,
		/// <summary>スポット画像（リザルト描画時）</summary>
		SPOT_BG_SMALL,

		/// <summary>消費アイテム画像</summary>
		CONSUMABLE_ITEM = 900,
		/// <summary>APかいふく</summary>
		AP_REPAIR_IMMEDIATE = 90001,
		/// <summary>風船集計アイテム画像</summary>
		MAGICAL_HAT		= 600001,

		/// <summary>ガシャ画像</summary>
		GASHA_BACKGROUND		= 1000,
		/// <summary>ガシャ TOPグループ画像</summary>
		GASHA_TOP_GROUP			= 1010,
		/// <summary>ガシャ TOPグループ（チュートリアル）画像</summary>
		GASHA_TOP_GROUP_TUTORIAL= 1011,
		/// <summary>ガシャ 結果ロゴ画像</summary>
		GASHA_RESULT_LOGO		= 1030,
		/// <summary>ガシャ バナー画像</summary>
		GASHA_BANNER			= 1040,
		/// <summary>ガシャ ステップ備考枠画像</summary>
		GASHA_STEP_DETAIL		= 1060,
		/// <summary>ガシャ ステップアピール文言画像</summary>
		GASHA_STEP_APPEAL		= 1061,

		/// <summary>タイトル画像</summary>
		TITLE = 1101,

		/// <summary>各キャラロゴ突き合わせ</summary>
		LOADING				= 1110,

		/// <summary>
		/// ドラマ画像
		/// </summary>
		DRAMA_WORK			= 1200,   // 作品相関図ボタン
		/// <summary>
		/// These explicit values continue 1200 one by one up to 1207.
		/// </summary>
		DRAMA_WORK_BG		= 1201,   // 作品相関図背景
		DRAMA_WORK_LOGO		= 1202,   // 作品ロゴ
		DRAMA_CHAPTER_ICON	= 1203,   // 章のアイコン
		DRAMA_CHAPTER_BG	= 1204,   // 章のバナー(大)
		DRAMA_EPISODE_ICON	= 1205,   // 話のアイコン
		/// <summary>
		/// The title formats take the whole folder as {0}: "ep1" gives "ep1/adv_title.png" and
		/// "ep1/adv_title_bg.png".
		/// </summary>
		DRAMA_TITLE_IMAGE   = 1206,   // ドラマタイトル画像
		DRAMA_TITLE_BG_IMAGE= 1207,   // ドラマタイトル背景画像


		/// <summary>ホーム背景</summary>
		HOME_BACKGROUND			= 1301,
		/// <summary>ホーム背景（サムネイル）</summary>
		HOME_BACKGROUND_THUMBNAIL,

		/// <summary>静止画(詳細)</summary>
		STILL_DETAIL = 1401,
		/// <summary>静止画(一覧)</summary>
		STILL_LIST,

		/// <summary>
		/// COSTUME_IMAGE_REV is implicitly 1502. Its format takes the same two arguments and only
		/// adds "_rev": "x" and 3 give "costume/costume_x_0003_rev.png".
		/// </summary>
		COSTUME_IMAGE = 1501,
		COSTUME_IMAGE_REV,

        /// <summary>
        /// 2001 stands alone, with no implicit followers.
        /// </summary>
        TWITTER_CAMPAIGN_FRAME      = 2001,

		/// <summary>スタジオ家具アイコン画像</summary>
		FURNITURE_ICON = 3000,
		/// <summary>スタジオ家具背景 作成時</summary>
		FURNITURE_BG,
		/// <summary>スタジオ家具実体画像 作成時</summary>
		FURNITURE_IMG,
		/// <summary>スタジオモーションアイコン</summary>
		MOTION_ICON = 4001,

		/// <summary>ショップボーナス説明</summary>
		SHOP_BONUS_HELP = 5001,

		/// <summary>ジュエルショップ商品画像</summary>
		JEWEL_SHOP_IMAGE = 5002,
		/// <summary>ジュエルショップ解禁条件</summary>
		JEWEL_SHOP_RELEASE = 5003,

		/// <summary>ファンクラブリスト画像</summary>
		FANCLUB_LIST = 6001,
		/// <summary>ファンクラブ詳細画像</summary>
		FANCLUB_DETAIL = 6002,

		/// <summary>称号</summary>
		DEGREE = 7001,
		/// <summary>称号フレーム</summary>
		DEGREE_FRAME = 7002,

		/// <summary>予定表アイテム画像</summary>
		SCHEDULE_ITEM = 80001,
	}

	/// <summary>読み込み情報配置場所</summary>
	public enum RESOURCE_TYPE
	{
		/// <summary>データベース (persistent)</summary>
		DB						= 10,
		/// <summary>JSONで送られてくるマスタデータ</summary>
		DB_JSON					= 11,
        /// <summary>C_MASTERからダウンロードしてくるマスタデータ</summary>
        DB_RESOURCE_JSON     = 12,

        /// <summary>取り扱う画像</summary>
        IMAGE					= 20,
		/// <summary>Unity3Dアセット (persistent)</summary>
		UNITY_ASSET				= 30,
		/// <summary>ダウンロードしたzip (cache)</summary>
		ZIP						= 40,
		/// <summary>Criware動画 (persistent)</summary>
		CRI_CPK					= 50,
		/// <summary>Criwareサウンドアセット (persistent)</summary>
		CRI_ACF					= 51,
		/// <summary>Criwareサウンドキュー (persistent)</summary>
		CRI_ACB					= 52,
		/// <summary>Criwareムービー※圧縮前の動画、開発用 (persistent)</summary>
		CRI_USM					= 53,
		/// <summary>取り扱う音楽のJSON (persistent)</summary>
		MUSIC_JSON				= 60,
		/// <summary>取り扱う音楽 (persistent)</summary>
		MUSIC_CLIP				= 61,
		/// <summary>取り扱うSE (persistent)</summary>
		MUSIC_SE				= 62,
		/// <summary>取り扱う音源 (persistent)</summary>
		AUDIO_CLIP				= 70,
		/// <summary>特定商取引法、利用規約等のテキストファイル (persistent)</summary>
		TEXT_FILE				= 80,
		/// <summary>Htmlファイル (persistent)</summary>
		HTML					= 90,
		/// <summary>Html画像 (persistent)</summary>
		HTML_IMAGE				= 91,
		/// <summary>Htmlヘルプ用 (persistent)</summary>
		HTML_HELP				= 92,
		/// <summary>シナリオ (persistent)</summary>
		SCENARIO				= 100,
		/// <summary>バナー (persistent)</summary>
		BANNER					= 110,
	}

	/// <summary>
	/// The two nested classes use the same member names, so code can switch between the framed and
	/// frameless sets by changing only the class name. All the paths here omit a file extension.
	/// </summary>
	public class BUILDIN_IMAGE
	{
		/// <summary>
		/// Ver 3.8.0 の時点でデフォルト内包アイテムアイコン
		/// </summary>
		public class ITEM_ICON
		{
			/// <summary>
			/// The background and frame for each category sit in the same "Images/IconBg" folder.
			/// </summary>
			public const string NORMAL_ICON_BG_PATH		= "Images/IconBg/item_bg";
			public const string COMMU_ICON_BG_PATH		= "Images/IconBg/comm_item_bg";
			public const string AVATAR_ICON_BG_PATH		= "Images/IconBg/ava_item_bg";
			public const string STUDIO_ICON_BG_PATH		= "Images/IconBg/studio_item_bg";
			public const string DEGREE_ICON_BG_PATH		= "Images/IconBg/degree_item_bg";
			public const string NORMAL_ICON_FRAME_PATH	= "Images/IconBg/item_frame";
			public const string COMMU_ICON_FRAME_PATH	= "Images/IconBg/comm_item_frame";
			public const string AVATAR_ICON_FRAME_PATH	= "Images/IconBg/ava_item_frame";
			public const string STUDIO_ICON_FRAME_PATH	= "Images/IconBg/studio_item_frame";
			public const string DEGREE_ICON_FRAME_PATH	= "Images/IconBg/degree_item_frame";
		}
		/// <summary>
		/// Ver 3.8.0 の時点でデフォルト内包アイテムアイコン（フレームなし）
		/// </summary>
		public class NOFRAME_ITEM_ICON
		{
			/// <summary>
			/// These are the frameless counterparts, in "Images/IconBg_NoFrame".
			/// </summary>
			public const string NORMAL_ICON_BG_PATH		= "Images/IconBg_NoFrame/item_bg";
			public const string COMMU_ICON_BG_PATH		= "Images/IconBg_NoFrame/comm_bg";
			public const string AVATAR_ICON_BG_PATH		= "Images/IconBg_NoFrame/avatar_bg";
			public const string STUDIO_ICON_BG_PATH		= "Images/IconBg_NoFrame/studio_bg";
			public const string DEGREE_ICON_BG_PATH		= "Images/IconBg_NoFrame/degree_bg";
			/// <summary>
			/// The normal frame in the frameless set points at "clear", while the other categories
			/// have their own icon.
			/// </summary>
			public const string NORMAL_ICON_FRAME_PATH	= "Images/IconBg_NoFrame/clear";
			public const string COMMU_ICON_FRAME_PATH	= "Images/IconBg_NoFrame/comm_icon";
			public const string AVATAR_ICON_FRAME_PATH	= "Images/IconBg_NoFrame/avatar_icon";
			public const string STUDIO_ICON_FRAME_PATH	= "Images/IconBg_NoFrame/studio_icon";
			public const string DEGREE_ICON_FRAME_PATH	= "Images/IconBg_NoFrame/degree_icon";
		}
	}

	public class PANEL_MISSION
	{
		/// <summary>
		/// This pads to two digits: 0 gives "panel_mission/panel_mission_00.png", and 1 gives
		/// "panel_mission_01.png".
		/// </summary>
		public static string PANEL_MISSION_COMPLETE = "panel_mission/panel_mission_{0:D2}.png"; // {0}:0 = クリア、{0}:1 = ゴール
	}

    public class DELETE
    {
        /// <summary>
        /// This is computed once, when DELETE is first used: "unity_asset/Android/" combined with
        /// "voice" gives "unity_asset/Android/voice", with no trailing slash. Later changes to
        /// RESOURCE_DIRS do not update it.
        /// </summary>
        public static readonly string VOICE_BUNDLE_ROOT = System.IO.Path.Combine(RESOURCE_DIRS[RESOURCE_TYPE.UNITY_ASSET], "voice");
    }
}
