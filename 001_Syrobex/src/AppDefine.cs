/*
 * Gathers the game's shared constants, enums and lookup tables, along with a few helpers that work
 * on them. Many numbers are tied together across members. Enums such as TUTORIAL_STEP_ID,
 * UNIT_SORT_TYPE, CONSUME_ITEM and ITEM_TYPE take their values from other constants, and several
 * arrays are indexed by enum values, so a change on one side must be mirrored on the other.
 * VOICE_FILE_TYPE turns four-digit VOICE_TYPE numbers into download file IDs, VersionInfo orders
 * major.minor.patch triples, and GetLiveDifficulty casts an int to LIVE_DIFFICULTY without
 * checking it. SortFilter holds sort and filter settings as structs whose copy and equality
 * methods rest on shared null-aware list and dictionary comparers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AppDefine {

	#region const
	/// <summary>
	/// Named booleans for flag arguments; being const, they are inlined at every use.
	/// </summary>
	public const bool ON = true;                     //ON
	public const bool OFF = false;                     //OFF
	/// <summary>
	/// These are static readonly rather than const because C# cannot declare a DateTime constant;
	/// the DateTime(year, month, day) constructor leaves Kind as Unspecified.
	/// </summary>
	public static readonly DateTime indefinitePeriodTo = new DateTime(2038, 1, 1);  //有効期限無限の日付
	public static readonly DateTime indefinitePeriodFrom = new DateTime(1970, 1, 2);  //有効期限無限の日付

	/// <summary>
	/// A count of days, not hours or minutes.
	/// </summary>
	public static readonly int LIMITED_ACHIEVEMENT_UNACTIVE_TIME = 30; //限定アチーブメント達成条件終了時間日数

	/// <summary>
	/// Five digits, so a count printed with ITEM_COUNT_FORMAT never needs more than five characters
	/// at this cap.
	/// </summary>
	public const int MAX_PURHCASE_STONE_COUNT = 99999;//だれでも増やせる最大数のルビー

	/// <summary>
	/// Server dates use slash separators, so a pattern passed to DateTime.ParseExact must match
	/// them exactly.
	/// </summary>
	public const string SERVER_DATE_FORMAT = "yyyy/MM/dd";
	/// <summary>
	/// Fixed-width fields ordered year, month, day with no separators, so two saved strings compare
	/// in the same order as the dates they hold.
	/// </summary>
	public const string SAVE_DATE_FORMAT = "yyyyMMdd";  // 保存用日付フォーマット

	/// <summary>
	/// Carries no year, so it suits display but does not identify a date on its own.
	/// </summary>
	public const string VALID_DATE_FORMAT = "MM月dd日 HH:mm";  // 立ち絵有効日時用

	public const  string DISP_DATE_FORMAT = "yyyy/MM/dd HH:mm";

	/// <summary>
	/// D2 pads each integer to at least two digits, so string.Format(REST_TIME_HOURS_FORMAT, 1, 5,
	/// 9) gives 01:05:09. The D specifier accepts only integral types: passing a double such as
	/// TimeSpan.TotalHours throws FormatException, so cast to int first.
	/// </summary>
	public const string REST_TIME_HOURS_FORMAT = "{0:D2}:{1:D2}:{2:D2}";
	/// <summary>
	/// D2 is a minimum width, not a maximum, so 125 minutes and 0 seconds print as 125:00 rather
	/// than being cut down.
	/// </summary>
	public const string REST_TIME_MINUTE_FORMAT = "{0:D2}:{1:D2}";

	//次のサーバーの時間は日付のフォーマット不正です
	public const string DATETIME_ERROR_PATTERN = "0000-00-00 00:00:00";

	/// <summary>
	/// Hours, written as days times 24, giving 72.
	/// </summary>
	public const int LONG_TIME_NO_SE_HOURS = 24 * 3; //ホームに「まだいたんだー」が表示される時間

	/// <summary>
	/// Upper limit for note speed; ATRACTION_NOTE_MAX_SPEED further down is a separate constant
	/// with the value 1.1.
	/// </summary>
	public const float NOTES_SPEED_MAX_VAL = 2f;

	public const float CONFIRM_SIZE = 50f;
	public const float CONFIRM_BIGSIZE = 20f;

	public const string APP_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.tsukipara";
	public const string REGURATION_URL = "https://legal.example/terms";
	public const string CONTACT_URL = "http://faq.example/contact/faq_list/1821";

	/// <summary>
	/// {0:D} prints an integer with no grouping separators or padding, so 12345 stays 12345. Like
	/// the other D formats, it throws FormatException for non-integral arguments.
	/// </summary>
	public const string ITEM_COUNT_FORMAT = "{0:D}";

	/// <summary>
	/// These item IDs equal ITEM_TYPE members: 1 is GAME_MONEY, 2 is GAME_MONEY_CHARGE, 70001 is
	/// EVENT_DRAMA_RELEASE_KEY, 110001 and 120001 are LAND_TICKET and LAND_POINT, and 100001 is
	/// EVENT_CONTINUATION_PTS. Changing a number here means changing the matching enum member too.
	/// </summary>
	public const int GAME_MONEY_ITEM_ID = 1;
	public const int GAME_MONEY_CHARGE_ITEM_ID = 2;
	public const int DRAMA_EVENT_RELEASE_KEY_ITEM_ID = 70001;
	public const int MELTANIA_TICKET_ITEM_ID = 110001;
	public const int MELTANIA_POINT_ITEM_ID = 120001;
	public const int ITEM_ID_EVENT_CONTINUATION_PTS = 100001;

	/// <summary>
	/// Unlike its neighbours, this is a plain static field, neither const nor readonly, so any code
	/// can reassign it at run time and every later reader sees the new text.
	/// </summary>
	public static string NAME_GAME_MONEY_CHARGE = "有償ツキノジュエル";

	public const int BIRTHDAY_STONE_VARIATION = 4;
	public const int BIRTHDAY_DIVISION_ID = 1000;

	/// <summary>
	/// Teams 1 to 5 are consecutive, but the event and special teams sit apart at 1000 and 2000.
	/// Compare against these names rather than assuming a contiguous range.
	/// </summary>
	public const int TEAM_ID_TSUKIUTA = 1;
	public const int TEAM_ID_SOLIDS = 2;
	public const int TEAM_ID_ALIVE = 3;
	public const int TEAM_ID_ALGEKI = 4;
	public const int TEAM_ID_MANAGER = 5;
	public const int TEAM_ID_EVENT = 1000;
	public const int TEAM_ID_SPECIAL = 2000;

	public const int GROUP_ID_ALTAIL = 4004;
	public const int GROUP_ID_SOLIDS = 2001;
	public const int GROUP_ID_QUELL = 7001;
	public const int GROUP_ID_MANAGERS = 5001;

	public enum CHEAT_TYPE : int{
		/// <summary>
		/// Only NONE is explicit; the others follow as 1, 2 and 3, so a default or unset CHEAT_TYPE
		/// reads as NONE.
		/// </summary>
		NONE = 0,
		OBSCURED,
		INJECTION,
		SPEED
	}

	/// <summary>
	/// ステップ定数
	/// </summary>
	public class TUTORIAL_STEP {
		/// <summary>
		/// Steps are grouped in tens per stage and rise in declaration order, so progress checks
		/// can compare with less-than. Numbers inside a stage are not contiguous (56 has no name,
		/// 54 jumps to 57), so never advance a step by adding one.
		/// </summary>
		public const int FIRST            = 0;  // 会話開始

		public const int START_ADV        = 1;  // 会話開始
		public const int READ_ADV         = 2;  // おはようシーン

		public const int USER_NAME        = 11; // 名前、生年月日
		public const int USER_BIRTHDAY    = 12;

		public const int AVATOR_EDIT      = 13; // アバター設定

		public const int GASHA_SELECT     = 21; // ガシャ選択
		public const int GASHA_RESULT     = 22; // ガシャ結果画面

		public const int USER_WELCOME     = 31; // カード進呈

		public const int UNIT_EDIT        = 41; // ユニット編集
		public const int UNIT_POSITION    = 42; // ユニット編集確認

		public const int LIVE_MUSIC       = 51; // 楽曲選択
		public const int LIVE_SPOT        = 52; // 会場選択
		public const int LIVE_UNIT        = 53; // ユニット選択確認
		public const int LIVE_REPARE      = 54; // ライブシーン
		public const int LIVE_PLAY_RESULT = 55; // 達成画面
		public const int LIVE_RESULTAFTER = 57; // 翌日

		public const int APARTMENT_TOP    = 61; // アパートトップ画面
		public const int APARTMENT_ROOMEDIT = 62; // アパートのアイテムを選択中
		public const int APARTMENT_WISH   = 63; // ゆり先輩のおねがい

		public const int APARTMENT_WATCH  = 64; // アパートを見たら次へボタンで終了

		public const int START_GROWTH_BOARD        = 71; //成長ボードまでの導線設定
		public const int EXEC_GROWTH_BOARD        = 72; //成長ボードまでの導線設定

		public const int STEP_END         = 91; // END



		// 進行完了 : 終了
		public const int STEP_COMPLETE    = 99; // complete
	}

	/// <summary>
	/// チュートリアルステップID（TUTORIAL_STEP の値）
	/// </summary>
	public enum TUTORIAL_STEP_ID {
		/// <summary>
		/// Each member takes its number from a TUTORIAL_STEP constant, so
		/// (int)TUTORIAL_STEP_ID.LIVE_PLAY is 51 and an int step can be cast straight to this enum.
		/// A step with no member here, such as 52, still casts but matches no name.
		/// </summary>
		UNIT_EDIT_START   = TUTORIAL_STEP.UNIT_EDIT,			// ユニット編集
		UNIT_EDIT_END     = TUTORIAL_STEP.UNIT_POSITION,		// ユニット編集確認
		LIVE_PLAY         = TUTORIAL_STEP.LIVE_MUSIC,			// 楽曲選択へ
		TALENT_GROWTH_DO  = TUTORIAL_STEP.START_GROWTH_BOARD,	// 成長ボード
		TALENT_GROWTH_END = TUTORIAL_STEP.EXEC_GROWTH_BOARD,
	}


	/// <summary>
	/// Marked Serializable so Unity serialization such as JsonUtility can store the three public
	/// int fields.
	/// </summary>
	[Serializable]
	public class VersionInfo {
		/// <summary>
		/// 保存データのキー
		/// </summary>
		public static class KEY {
			public const string MAJOR = "major";
			public const string MINOR = "minor";
			public const string PATCH = "patch";
		}

		/// <summary>
		/// Spelled majior throughout, including the constructor parameters. Unity serialization
		/// keys data by field name, so renaming the field changes the stored name.
		/// </summary>
		public int majior;
		public int minor;
		public int patch;

		/// <summary>
		/// The parameterless constructor starts at 1.0.0, not 0.0.0, so a fresh instance already
		/// counts as newer than any 0.x version.
		/// </summary>
		public VersionInfo(){ 
			UpdateVersion(1, 0, 0);
		}

		public VersionInfo(int _majior, int _minor, int _patch){
			UpdateVersion(_majior, _minor, _patch);
		}


		/// <summary>
		/// Overwrites all three parts in one call with no range check; negative numbers are stored
		/// as given and compare as ordinary ints in IsNewer.
		/// </summary>
		public void UpdateVersion(int _majior, int _minor, int _patch){
			majior = _majior;
			minor = _minor;
			patch = _patch;
		}

		/// <summary>
		/// 指定したバージョンと比較して新しいかどうか
		/// </summary>
		/// <returns><c>true</c>, if newer was ised, <c>false</c> otherwise.</returns>
		public bool IsNewer(VersionInfo checkVer){
			// A null argument counts as older, so the result is true. Otherwise the method
			// compares major, then minor, then patch, moving to the next part only when the higher
			// parts are equal. For example, 1.2.5 against 1.2.3 reaches the patch test and gives
			// true, and 1.3.0 against 1.2.9 returns true at the minor test without reading patch.
			// 2.0.0 against 2.0.0 gives false, because equal is not newer.
			if(checkVer == null) return true;

			if(majior == checkVer.majior){
				if(minor == checkVer.minor){
					return (patch > checkVer.patch);
				}
				return (minor > checkVer.minor);
			}

			return (majior > checkVer.majior);
		}
	}



	/// <summary>
	/// ボイスタイプ
	/// </summary>
	public static class VOICE_FILE_TYPE {
		// その他(0)
		public const int ADV                  = 0;     // 通常のADV
		// TS(1)
		public const int TITLE                = 11;   // タイトル用
		public const int LOGIN_BONUS          = 12;   // ログボ画面
		public const int TRANSITION           = 13;   // 画面遷移
		public const int LEVEL_UP             = 14;   // レベルアップ
		public const int NOTIFICATION         = 15;   // push用ダウンロード
		// LIVE(2)
		public const int LIVE_GAME            = 21;   // ゲーム中画面
		public const int LIVE_MENU            = 22;   // ゲーム中メニュー画面
		// HOME(3)
		public const int HOME_VOICE1          = 31;   // たであ
		public const int HOME_VOICE2          = 32;   // ゆま
		public const int HOME_VOICE3          = 33;   // きりん
		public const int HOME_VOICE4          = 34;   // もも
		public const int HOME_VOICE5          = 35;   // あやの
		public const int HOME_VOICE6          = 36;   // ゆり
		public const int HOME_VOICE7          = 37;   // たまき
		public const int HOME_VOICE8          = 38;   // ホームタップ
		// STUDIO(4)
		public const int SD_PINCH             = 42;   // スタジオ:つねったとき
		public const int APART_OUTING         = 43;   // マネージャーのお出かけ
		public const int APART_MOVE_INOUT     = 44;   // マネージャーの移動 入り
		public const int APART_GIVE_ITEM      = 46;   // アイテムを得る
		// growth(5)
		public const int GROWTH_BOARD         = 51;   // 成長ボード:パネルON
		public const int CHARA_GET            = 52;   // キャラ進呈
		public const int UNIT_POS             = 53;   // ユニット:センター入れ替え

		/// <summary>
		/// 利用ダウンロードファイルIDの取得
		/// </summary>
		/// <param name="fileId"> 判定するファイルID </param>
		/// <returns> 利用するファイルID </returns>
		public static int GetUseFileId(int fileId){
			//その他はそのまま返却
			if ((fileId / 10) == 3) {
				// Home voices, whose tens digit is 3 (IDs 30 to 39), are returned unchanged: 35
				// stays 35.
				return fileId;
			} else {
				// Every other ID is rounded down to its multiple of ten by integer division and
				// multiplication: 22 becomes 20, 13 becomes 10, and ADV's 0 stays 0.
				return ((fileId / 10) * 10);
			}
		}

		/// <summary>
		/// 利用ダウンロードファイルIDの取得
		/// </summary>
		/// <param name="voiceType">判定するボイスタイプ</param>
		/// <returns>利用するYファイルID</returns>
		public static int GetUseFileIdFromVoiceType(int voiceType){
			// Drops the last two digits of a four-digit VOICE_TYPE before mapping. HOME_TAP 3101
			// gives 31 and stays 31, LIVE_RESULT_C 2211 gives 22 and then 20, and TITLE_CALL 1101
			// gives 11 and then 10.
			return GetUseFileId(voiceType / 100);
		}
		
		/// <summary>
		/// ダウンロードタイトルかの判別
		/// </summary>
		/// <param name="fileId">判定するボイスタイプ</param>
		/// <returns>ダウンロードタイトルならtrue</returns>
		public static bool IsDownloadTitle(int fileId){
			// Only the rounded IDs 10 and 40 answer true. SD_PINCH 4201 maps through
			// GetUseFileIdFromVoiceType to 40 and so counts, while 20 or 31 do not.
			switch(fileId) {
			case 10:
			case 40:
				return true;
			default:
				return false;
			}
		}
	}

	/// <summary>
	/// NORMAL_MAX_RARITY reads as a star count; PARAM_RARITY's numeric values do not equal star
	/// counts, so map before comparing.
	/// </summary>
	public static readonly int NORMAL_MAX_RARITY = 4; //通常最大レアリティ
	public static readonly int DISP_EFFECT_RARITY = 3; //エフェクトつきのレアリティ

	/// <summary>
	/// Unity's Color takes channels from 0 to 1, so each 0-255 value is divided by 255f, and the
	/// three-argument constructor leaves alpha at 1. The f suffix matters: 50 / 255 in integer
	/// arithmetic would be 0.
	/// </summary>
	public static readonly Color BLACK = new Color(r: 50f / 255f, g: 50f / 255f, b: 50f / 255f);
	public static readonly Color GREY = new Color(r: 119f / 255f, g: 119f / 255f, b: 119f / 255f);
	public static readonly Color CARD_RED_COLOR = new Color(r: 224f / 255f, g: 45f / 255f, b: 67f / 255f);
	public static readonly Color CARD_YELLOW_COLOR = new Color(r: 255f / 255f, g: 154f / 255f, b: 0f / 255f);
	public static readonly Color CARD_BLUE_COLOR = new Color(r: 0f / 255f, g: 168f / 255f, b: 219f / 255f);
	public static readonly Color CARD_GALLERY_NO_DATA_COLOR = new Color(r: 200f / 255f, g: 160f / 255f, b: 99f / 255f);

	/// <summary>
	/// Has no entry for NONE or PREMIUM, so indexing with those throws KeyNotFoundException.
	/// readonly fixes only the reference: entries can still be added or changed at run time.
	/// </summary>
	public static readonly IDictionary<PARAM_ATTRIBUTE, Color> CARD_ATTRIBUTE_COLOR_DICT = new Dictionary<PARAM_ATTRIBUTE, Color>() { 
		{ PARAM_ATTRIBUTE.RED, CARD_RED_COLOR }, 
		{ PARAM_ATTRIBUTE.YELLOW, CARD_YELLOW_COLOR }, 
		{ PARAM_ATTRIBUTE.BLUE, CARD_BLUE_COLOR } 
	};

	public static readonly Color ITEM_RED_COLOR  = new Color(r: 233f / 255f, g: 23f / 255f, b: 99f / 255f);
	public static readonly Color ITEM_BLUE_COLOR = new Color(r: 41f  / 255f, g:165f / 255f , b: 220f / 255f);

	/// <summary>
	/// Hex strings for Unity rich-text color tags in RRGGBBAA order, meant for FORMAT_TEXT_COLOR
	/// rather than Color fields.
	/// </summary>
	public static readonly string ITEM_RED_COLOR16  = "#e91b61FF";
	public static readonly string ITEM_BLUE_COLOR16 = "#29a5dcFF";

	public static readonly string UNIT_NAME_RED_COLOR16 = "#ed003eFF";

	/// <summary>
	/// Six hex digits without alpha, unlike the eight-digit strings above; Unity rich text and
	/// ColorUtility.TryParseHtmlString accept both forms.
	/// </summary>
	public static readonly string CARD_CHARA_NAME_INITIAL_RED_COLOR = "#FF5589";
	public static readonly string CARD_CHARA_NAME_INITIAL_BLUE_COLOR = "#1DD3EB";
	public static readonly string CARD_CHARA_NAME_INITIAL_YELLOW_COLOR = "#FF9218";
	public static readonly string CARD_CHARA_NAME_RED_COLOR = "#E90A50";
	public static readonly string CARD_CHARA_NAME_BLUE_COLOR = "#008AEB";
	public static readonly string CARD_CHARA_NAME_YELLOW_COLOR = "#FF6018";

	public static readonly Color TOGGLE_SELECTED_COLOR = new Color(r: 183f / 255f, g: 143f / 255f, b: 32f / 255f);
	public static readonly Color LIST_BG_COLOR_1 = new Color(r:  51f / 255f, g:  51f / 255f, b: 51f / 255f);
	public static readonly Color LIST_BG_COLOR_2 = new Color(r: 102f / 255f, g: 102f / 255f, b: 102f / 255f);
	public static readonly Color BUTTON_GRAY_COLOR = new Color(r: 170f / 255f, g: 170f / 255f, b: 170f / 255f);
	public static readonly Color BUTTON_DEFAULT_COLOR = new Color(r: 1f, g: 1f, b: 1f);

	/// <summary>
	/// {0} is a color string and {1} the text, so string.Format(FORMAT_TEXT_COLOR,
	/// ITEM_RED_COLOR16, "5") yields &lt;color=#e91b61FF&gt;5&lt;/color&gt;.
	/// </summary>
	public static readonly string FORMAT_TEXT_COLOR = "<color={0}>{1}</color>";
			 
	/// <summary>
	/// PREMIUM_FRAME_ATTRIBUTE has the same value as PARAM_ATTRIBUTE.PREMIUM (4).
	/// EXTRA_FRAME_ATTRIBUTE (5) has no PARAM_ATTRIBUTE member, so casting it to that enum gives an
	/// unnamed value.
	/// </summary>
	public static readonly int PREMIUM_FRAME_ATTRIBUTE       = 4; //プレミアム枠
	public static readonly string PREMIUM_FRAME_COMMON_ATTRIBUTE = "c"; //プレミアム枠・新・暫定
	public static readonly int EXTRA_FRAME_ATTRIBUTE         = 5; //イベント枠

	/// <summary>
	/// カードソート定義
	/// </summary>
	public enum CARD_SORT {
		/// <summary>
		/// Only NONE is explicit; the rest count up from 1 in declaration order (GET_NO 1, RARITY
		/// 2, up to GROUP_CHARA 14). UNIT_SORT_TYPE and sortId values rely on these numbers, so add
		/// new members only at the end.
		/// </summary>
		NONE = 0,          //ソートなし
		GET_NO,            //手に入れた順
		RARITY,            //レア順
		LEVEL,             //レベル順
		LOVE,              //キュート順
		POWER,             //パワー順
		COOL,              //クール順
		ALL_STATE,         //総合値
		INTIMACY,          //好感度順
		FASHIONABLE,       //おしゃれ順
		APPEARANCE,        //好みの見た目順
		ORDER_NO,          //図鑑番号順
		CHARA_NO,          //キャラ順
		ITEM_ID,           //ID順
		GROUP_CHARA,       //グループキャラ順
			
	}

	/// <summary>
	/// ユニット（カード）ソートID: カード一覧は CARD_SORT の値を sortId にするので同じ値
	/// （赤・黄・青のパラメータ順が LOVE・POWER・COOL）。GROWTH と PARAM_LUCK は CARD_SORT にない並び
	/// </summary>
	public enum UNIT_SORT_TYPE {
		/// <summary>
		/// Each member copies a CARD_SORT number, so (UNIT_SORT_TYPE)(int)CARD_SORT.POWER is
		/// PARAM_COOL. The names here differ from the CARD_SORT names they borrow, so map by value,
		/// not by name.
		/// </summary>
		GET_DATA        = (int)CARD_SORT.GET_NO,
		RARITY          = (int)CARD_SORT.RARITY,
		LEVEL           = (int)CARD_SORT.LEVEL,
		PARAM_CUTE      = (int)CARD_SORT.LOVE,
		PARAM_COOL      = (int)CARD_SORT.POWER,
		PARAM_SEXY      = (int)CARD_SORT.COOL,
		PARAM_TOTAL     = (int)CARD_SORT.ALL_STATE,
		INTIMACY_LEVEL  = (int)CARD_SORT.INTIMACY,
		CHARACTER_ORDER = (int)CARD_SORT.ORDER_NO,
		/// <summary>
		/// Placed after the last CARD_SORT value: GROUP_CHARA is 14, so GROWTH is 15 and PARAM_LUCK
		/// is 16. Appending a CARD_SORT member after GROUP_CHARA would not move them but could
		/// collide with them.
		/// </summary>
		GROWTH          = (int)CARD_SORT.GROUP_CHARA + 1,	//成長値順
		PARAM_LUCK,										//運気順
	}

	/// <summary>
	/// 一覧ソート種別（KVS 初期値）
	/// </summary>
	public enum SORT_TYPE {
		NONE = 0,
		ID,
		NEW,
		NUM,
		LEVEL,
		RARE_ORDER,
	}

	/// <summary>
	/// 並び順（KVS からは GetBool で昇順か読むので ASC が 1）
	/// </summary>
	public enum SORT_ORDER {
		DESC = 0,
		ASC  = 1,
	}

	/// <summary>
	/// カード表示パターン
	/// </summary>
	public enum CARD_DISP_PATTERN {
		/// <summary>
		/// Starts at 1, so default(CARD_DISP_PATTERN) is 0 and matches no member; give fields of
		/// this type an explicit value.
		/// </summary>
		BASE = 1,
		FASHIONABLE,
		APPEARANCE,
		INTIMACY,
		GALLERY,
		LIVE_RESULT,
		LIVE_RANKING,
	}

	/// <summary>
	/// カードソート(enum⇒Dictionaryに移行)
	/// </summary>
	public static readonly IDictionary<CARD_SORT, CARD_DISP_PATTERN> CARD_DISP_SORT_PATTERN = new Dictionary<CARD_SORT, CARD_DISP_PATTERN>(){
		{ CARD_SORT.INTIMACY, CARD_DISP_PATTERN.INTIMACY },
		{ CARD_SORT.FASHIONABLE, CARD_DISP_PATTERN.FASHIONABLE },
		{ CARD_SORT.APPEARANCE, CARD_DISP_PATTERN.APPEARANCE }
	};
	
	/// <summary>
	/// Holds the same colors as CARD_ATTRIBUTE_COLOR_DICT plus NONE mapped to BLACK. PREMIUM is
	/// still absent, so use TryGetValue when the attribute may be 4.
	/// </summary>
	public static readonly IDictionary<PARAM_ATTRIBUTE, Color> CARD_ATTTRIBUTE_COLOR = new Dictionary<PARAM_ATTRIBUTE, Color>() { 
		{ PARAM_ATTRIBUTE.NONE, BLACK },
		{ PARAM_ATTRIBUTE.RED, CARD_RED_COLOR }, 
		{ PARAM_ATTRIBUTE.BLUE, CARD_BLUE_COLOR }, 
		{ PARAM_ATTRIBUTE.YELLOW, CARD_YELLOW_COLOR } 
	};


	/// <summary>
	/// NONE and PREMIUM have no entry in this table or in CARD_CHARA_NAME_COLOR below, so indexing
	/// with them throws KeyNotFoundException.
	/// </summary>
	public static readonly IDictionary<PARAM_ATTRIBUTE, string> CARD_CHARA_NAME_INITIAL_COLOR = new Dictionary<PARAM_ATTRIBUTE, string>() {
		{PARAM_ATTRIBUTE.RED, CARD_CHARA_NAME_INITIAL_RED_COLOR},
		{PARAM_ATTRIBUTE.BLUE, CARD_CHARA_NAME_INITIAL_BLUE_COLOR},
		{PARAM_ATTRIBUTE.YELLOW, CARD_CHARA_NAME_INITIAL_YELLOW_COLOR},
	};

	public static readonly IDictionary<PARAM_ATTRIBUTE, string> CARD_CHARA_NAME_COLOR = new Dictionary<PARAM_ATTRIBUTE, string>() {
		{PARAM_ATTRIBUTE.RED, CARD_CHARA_NAME_RED_COLOR},
		{PARAM_ATTRIBUTE.BLUE, CARD_CHARA_NAME_BLUE_COLOR},
		{PARAM_ATTRIBUTE.YELLOW, CARD_CHARA_NAME_YELLOW_COLOR},
	};

	/// <summary>
	/// Integer coefficient per growth type, rising from EALY to LATE (12, 15, 18). NONE has no
	/// entry, so indexing with a card that has no growth type throws KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<CARD_GROWTH_TYPE, int> GROWTH_EXP_COEF = new Dictionary<CARD_GROWTH_TYPE, int>() {
		{ CARD_GROWTH_TYPE.EALY, 12 },
		{ CARD_GROWTH_TYPE.NORMAL, 15 },
		{ CARD_GROWTH_TYPE.LATE, 18 },
	};

	/// <summary>
	/// 受け渡しキーワード
	/// </summary>
	public static readonly int elementScoreIndex     = 5; //0:+Love,1:x,2:x,3:x,4:x,5:score,6:+cool,7:+power
	/// <summary>
	/// Holds the same number (6) as UNIT_CARD_MAX_COUNT further down.
	/// </summary>
	public static readonly int maxCardNumInUnit      = 6; //ユニット1つあたりのカード数

	/// <summary>
	/// Applied as a ratio, 1.2 turns a base value of 100 into 120.
	/// </summary>
	public const float SKILL_RATIO_BONUS_FOR_CENTER = 1.2f;

	#endregion
	
	/// <summary>
	/// 成長タイプ
	/// </summary>			
	public enum  CARD_GROWTH_TYPE {
		/// <summary>
		/// Declared after GROWTH_EXP_COEF uses it, which C# allows inside a class; NONE is 0, so an
		/// unset field reads as NONE.
		/// </summary>
		NONE = 0, // なし
		EALY , //早め
		NORMAL, // 標準
		LATE, // 遅め
	}

	/// <summary>
	/// アバター画面遷移パターン
	/// </summary>
	public enum AVATAR_DISP_PATTERN
	{
		DEFAULT = 1,
		CIRCLE,
		NOT_BG,
	}

	/// <summary>
	/// アバターパーツカテゴリー
	/// </summary>
	public enum AVATAR_PARTS_CATEGORY
	{
		/// <summary>
		/// Categories step by 100, and AVATAR_PARTS_ACCE_CATEGORY numbers accessory slots inside
		/// ACCE as 401 to 407, so id / 100 * 100 turns any accessory slot back into ACCE (400).
		/// </summary>
		BG = 100,
		BODY = 200,
		CLOTHES = 300,
		ACCE = 400,
		ACCE_BACK = 500
	}

	/// <summary>
	/// アバターアクセサリーカテゴリー
	/// </summary>
	public enum AVATAR_PARTS_ACCE_CATEGORY
	{
		NONE = 0,
		HEAD = 401,
		FACE = 402,
		NECK = 403,
		HAND = 404,
		FOOT = 405,
		BACK = 406,
		OTHER = 407,
	}

	/// <summary>
	/// アクセサリービット
	/// </summary>
	public enum ACCE_BIT
	{
		/// <summary>
		/// One bit per accessory slot, in the same order as AVATAR_PARTS_ACCE_CATEGORY 401 to 407.
		/// All seven ORed give 127, the value of ACCE_BIT_ALL, and CATEGORY_BIT repeats these
		/// numbers keyed by category. The enum is not marked [Flags], so ToString of a combination
		/// prints the number.
		/// </summary>
		none = 0,
		head = 1 << 0,
		face = 1 << 1,
		neck = 1 << 2,
		hand = 1 << 3,
		foot = 1 << 4,
		back = 1 << 5,
		other = 1 << 6,
	}

	/// <summary>
	/// アバターパーツカテゴリー
	/// </summary>
	public enum BG_TYPE
	{
		DEFAULT = 0,
		IMAGE = 1,
		NONE = 2
	}
	/// <summary>
	/// 背景カラー
	/// </summary>
	public enum BG_COLOR_TYPE
	{
		GRAY = 1,
		BLUE = 2,
		GREEN = 3
	}

	/// <summary>
	/// ヘッダー設定
	/// </summary>
	public enum HEADER_TYPE {
		NONE = 0,
		SHORT = 1,
		LONG = 2,
		BACK_PANEL = 3,
		LAND_PANEL = 4,
		KEEP_PREV = 9
	}

	/// <summary>
	/// バナー設定
	/// </summary>
	public enum BUNNER_TYPE{
		/// <summary>
		/// No explicit values, so HOME is 0 and is also what an unset field holds.
		/// </summary>
		HOME,
		MENU,
		HOME_MENU
	}

	/// <summary>
	/// カードフィルター
	/// </summary>
	public enum CARD_FILTER {
		/// <summary>
		/// Bit values 1 to 32, combined with | and tested with &amp;; for example, TUKIUTA | ALIVE
		/// is 5. Without [Flags], ToString of a combination prints the number.
		/// </summary>
		TUKIUTA = 1 << 0,
		SOLIDS = 1 << 1,
		ALIVE = 1 << 2,
		TUKIKURA = 1 << 3,
		UNORGANIZED = 1 << 4,
		GROWTHBOAD = 1 << 5,
	};

	/// <summary>
	/// ライブ難易度名
	/// difficultyFileNames はファイル名用、difficultyNamesは表示用
	/// </summary>
	public static string[] difficultyFileNames  = {"none", "easy", "normal", "hard", "expert", "c_hard", "c_expert"};
	/// <summary>
	/// Both this array and difficultyFileNames above are indexed by LIVE_DIFFICULTY value, so
	/// (int)LIVE_DIFFICULTY.C_HARD, which is 5, picks the sixth entry in each. They are neither
	/// const nor readonly and their elements are writable, so any caller can change the shared
	/// names.
	/// </summary>
	public static string[] difficultyNames = {"none", "EASY", "NORMAL", "HARD", "EXPERT", "カーニバルHARD", "カーニバルEXPERT"};

	/// <summary>
	/// 通常難易度リストの取得
	/// </summary>
	public static readonly List<LIVE_DIFFICULTY> NORMAL_DIFFICULT_LIST = new List<LIVE_DIFFICULTY> {
		LIVE_DIFFICULTY.EASY,
		LIVE_DIFFICULTY.NORMAL,
		LIVE_DIFFICULTY.HARD,
		LIVE_DIFFICULTY.EXPERT
	};

	/// <summary>
	/// カーニバル難易度リストの取得
	/// </summary>
	public static readonly List<LIVE_DIFFICULTY> CARNIVAL_DIFFICULT_LIST = new List<LIVE_DIFFICULTY> {
		LIVE_DIFFICULTY.C_HARD,
		LIVE_DIFFICULTY.C_EXPERT
	};

	/// <summary>
	/// ライブ難易度定義
	/// </summary>
	public enum LIVE_DIFFICULTY {
		/// <summary>
		/// The explicit values double as indices into difficultyFileNames and difficultyNames, so a
		/// new difficulty needs an entry at the matching position in both arrays.
		/// </summary>
		NONE = 0,
		EASY = 1,
		NORMAL = 2,
		HARD = 3,
		EXPERT = 4,
		C_HARD = 5,
		C_EXPERT = 6,
	}

	/// <summary>
	/// 数値からライブ難易度を取得
	/// </summary>
	public static LIVE_DIFFICULTY GetLiveDifficulty(int difficultyLabel){
		// Enum.ToObject does not validate, so an int with no member, such as 9 or -1, comes back
		// as an unnamed LIVE_DIFFICULTY instead of throwing. Check Enum.IsDefined when the number
		// comes from outside.
		return (LIVE_DIFFICULTY)Enum.ToObject(typeof(LIVE_DIFFICULTY), difficultyLabel);
	}

	/// <summary>
	/// ライブ再生状態
	/// </summary>
	public enum LIVE_PLAY_STATE {
		UNPLAYABLE,
		PLAYABLE,
		PLAYED
	}

	public enum STAGE_STATUS {
		UNPLAYABLE,//発見されない　ロック画像
		PLAYABLE,//発見済みだがプレイ不可
		UNCLEARED,//プレイ可能クリアしていない
		CLEARED,//クリア済み
	}

	/// <summary>
	/// Covers only the four normal difficulties. NONE, C_HARD and C_EXPERT have no entry here,
	/// unlike difficultyNames, which has a label for every value.
	/// </summary>
	public static IDictionary<LIVE_DIFFICULTY, string> DEFFICULTY_NAME = new Dictionary<LIVE_DIFFICULTY, string>(){
		{LIVE_DIFFICULTY.EASY, "EASY"},
		{LIVE_DIFFICULTY.NORMAL, "NORMAL"},
		{LIVE_DIFFICULTY.HARD, "HARD"},
		{LIVE_DIFFICULTY.EXPERT, "EXPERT"},
	};

	/// <summary>
	/// デバッグ用。ランダムで楽曲IDを取る場合に利用
	/// </summary>
	public static int LIVE_RANDOM_ID  = -999;

	/// <summary>
	/// 通常SS獲得時に見せるの獲得要素
	/// </summary>
	public const int LIVE_RESULT_STAGE_DROP = 1;//ステージ獲得
	public const int LIVE_RESULT_TSUKIUSA_DROP = 2;//ツキウサ獲得
	public const int LIVE_RESULT_RANK_SS_OVER_DROP = 10;//ツキウサ獲得


	/// <summary>
	/// レアリティ定義
	/// </summary>
	public enum PARAM_RARITY {
		/// <summary>
		/// Values are positions, not star counts: THREE_A is 3, THREE_B 4, FOUR_A 5 and FOUR_B 6,
		/// so two members can share a star count.
		/// </summary>
		NONE = 0,
		ONE,	// 星１(ブロンズ)
		TWO,	// 星２(シルバー)
		THREE_A,	// 星３(ゴールド)	FES以降
		THREE_B,	// 星３(ゴールド)	FES以前
		FOUR_A,	// 星４(プラチナ)	合同以降
		FOUR_B,	// 星４(プラチナ)	合同以前
	}

	/// <summary>
	/// 属性定義
	/// </summary>
	public enum PARAM_ATTRIBUTE {
		/// <summary>
		/// RED, YELLOW and BLUE are keys in all the color tables above, while NONE and PREMIUM
		/// appear in only some of them.
		/// </summary>
		NONE   = 0,
		RED    = 1,
		YELLOW = 2,
		BLUE   = 3,
		PREMIUM   = 4,
	}

	/// <summary>
	/// サーバからの難易度ランク取得定義
	/// </summary>
	public static Dictionary<string, LIVE_RANK> SERVER_LIVE_RANK = new Dictionary<string, LIVE_RANK>{
		{ "SSS", LIVE_RANK.SSS }, 
		{ "SS", LIVE_RANK.SS }, 
		{ "S", LIVE_RANK.S }, 
		{ "A", LIVE_RANK.A },
		{ "B", LIVE_RANK.B },
		{ "C", LIVE_RANK.C },
	};

	public enum LIVE_RANK {
		/// <summary>
		/// Each rank is one more than the previous, giving NONE 0, D 1, C 2 and so on up to SSS 7,
		/// so ranks compare with &lt; and &gt;. SERVER_LIVE_RANK above has no "D" key and uses
		/// case-sensitive string keys, so its indexer throws for "D" or "s".
		/// </summary>
		NONE = 0,
		D = LIVE_RANK.NONE + 1,
		C = LIVE_RANK.D + 1,
		B = LIVE_RANK.C + 1,
		A = LIVE_RANK.B + 1,
		S = LIVE_RANK.A + 1,
		SS = LIVE_RANK.S + 1,
		SSS = LIVE_RANK.SS + 1,
	}

	/// <summary>
	/// 表示開始ランク(本当はサーバ側仕様として取りたいが取れそうにないのでひとまず決め打ちしておく)
	/// </summary>
	public const LIVE_RANK DISP_START_RANK = LIVE_RANK.C;


	public static readonly int UNIT_MAX_COUNT  = 5;//ユニット最大数
	/// <summary>
	/// Same number as maxCardNumInUnit.
	/// </summary>
	public static readonly int UNIT_CARD_MAX_COUNT = 6;//ユニット選択最大数

	/// <summary>
	/// Positions run from 1 at the left end to 6 at the right end, and UNIT_CENTER_NUM holds 2, the
	/// same slot as UNIT_LEFT_CENTER. Subtract one before indexing a zero-based array of
	/// UNIT_CARD_MAX_COUNT elements.
	/// </summary>
	public static readonly int UNIT_CENTER_NUM = 2;         //センター位置
	public static readonly int UNIT_LEFT_END   = 1;         //左端位置
	public static readonly int UNIT_LEFT_CENTER= 2;         //左-センター位置
	public static readonly int UNIT_CENTER_LEFT= 3;         //センター-左
	public static readonly int UNIT_CENTER_RIGHT = 4;         //センター-右
	public static readonly int UNIT_RIGHT_CENTER= 5;         //右-センター位置
	public static readonly int UNIT_RIGHT_END   = 6;         //右端位置

	public const int UNIT_EMPTY_CARD_ID  = 0;
	public static readonly int UNIT_ID_MELTANIALAND_BASE = 1000;//TSユニットの識別ベースID

	/// <summary>
	/// Same number as ITEM_TYPE.SCHEDULE_ITEM (80001).
	/// </summary>
	public const int LIVE_TICHET_ITEM_ID = 80001; // ライブチケットのアイテムID

	/// <summary>
	/// Same number as ITEM_TYPE.AUTO_PLAY_TICKET (901).
	/// </summary>
	public const int AUTO_PLAY_TICKET = 901; // 自動再生チケットのアイテムID
	/// <summary>
	/// Neither const nor readonly, so any code can change this limit at run time.
	/// </summary>
	public static int AUTO_PLAY_TICKET_HAVE_GET_MAX_NUM = 5; // 自動再生チケットの最大所持数

	public const int FURNITURE_MAX_NUM = 55; //家具の最大所持数
	public const int FURNITURE_DEFAULT_BG_ITEM_ID = 10000001; //クレアの部屋の背景ID

	public const int VIEW_SIDE_STORY_ITEM_ID = 1001; // サイドストーリー開放アイテム    


	public static readonly int COMMU_LIST_MAX = 100; //コミュリストの取得上限


	/// <summary>
	/// スカウンジ状態の定義
	/// </summary>
	public enum SCROUNGE_STATE{
		/// <summary>
		/// Starts at 1, as do FRIEND_STATE, FRIEND_LIST_STATE, COMMU_LIST_STATE and USER_PRAM_STATE
		/// below, so a zero from an unset field matches no member.
		/// </summary>
		NOT_SCROUNGE = 1,    //スカウンジなし
		SCROUNGE,            //スカウンジ中
		SCROUNGE_FINISH      //スカウンジ完了
	}

	/// <summary>
	/// スカウンジ対象ユーザーの定義
	/// </summary>
	public enum SCROUNGE_TARGET{
		/// <summary>
		/// Numbered 0 to 2 in sequence, unlike SCROUNGE_TARGET_FRIEND and SCROUNGE_TARGET_OTHER
		/// further down, which are bits 1 and 2 for combining; both together give 3.
		/// </summary>
		NONE = 0,           //なし
		FRIEND,             //フレンド
		OTHER               //フレンド以外
	}

	/// <summary>
	/// フレンド状態の定義
	/// </summary>
	public enum FRIEND_STATE{
		NOT_FRIEND = 1,     //フレンドではない 
		FRIEND,             //フレンド
		PENDING,            //承認待ち
		APPLYING            //申請中
	}

	/// <summary>
	/// フレンドリスト状態の定義
	/// </summary>
	public enum FRIEND_LIST_STATE{
		NONE = 1,
		FRIEND_LIST,
		APPROVAL_PENDING_LIST,
		APPLYING_LIST,
		SEARCH,
	}

	/// <summary>
	/// コミュリスト状態の定義
	/// </summary>
	public enum COMMU_LIST_STATE{
		NONE = 1,
		COMMU_LIST,
		SCROUNGE_HISTORY_LIST,
		HANDOUT_HISTORY_LIST,
		COMMU_FRIEND_LIST,
	}

	/// <summary>
	/// ユーザー状態の定義
	/// </summary>
	public enum USER_PRAM_STATE{
		OWN = 1,
		FRIEND,
		FRIEND_NOT,
		FRIEND_PENDING,
		FRIEND_APPLYING,
	}

	public static readonly int SCROUNGE_TARGET_FRIEND = (1 << 0); //1
	public static readonly int SCROUNGE_TARGET_OTHER  = (1 << 1); //2

	public static readonly float FRIEND_AVATAR_SIZE   = 0.3f;
	public static readonly float SCROUNGE_AVATAR_SIZE = 0.3f;

	/// <summary>
	/// OR of every ACCE_BIT member: 1 + 2 + 4 + 8 + 16 + 32 + 64 = 127.
	/// </summary>
	public static readonly int ACCE_BIT_ALL = 127;

	/// <summary>
	/// スカウンジ対象者名
	/// </summary>
	public static IDictionary<SCROUNGE_TARGET, String> SCROUNGE_TARGET_NAME = new Dictionary<SCROUNGE_TARGET, string>{
		{SCROUNGE_TARGET.NONE, "無し"},
		{SCROUNGE_TARGET.FRIEND, "フレンド"},
		{SCROUNGE_TARGET.OTHER, "フレンド以外"}
	};




	/// <summary>
	/// 属性
	/// </summary>
	public enum ATTRIBUTE_NO
	{
		/// <summary>
		/// Uses 1 to 3, the same numbers PARAM_ATTRIBUTE gives RED, YELLOW and BLUE; the two are
		/// different enum types, so converting needs a cast through int.
		/// </summary>
		LOVE  = 1,//キュート
		POWER = 2,//パワー
		COOL  = 3,//クール
	}

	//属性による　と　レアリティによる　を分けるのはデザイナーの意思による
	//ALLは全属性一致ではなくすべてのキャラをオプション表示するという意味
	//RAREB_ALLに至ってはRRのみ全部一致した上でさらに表示数をしぼるという意味でしかないが
	//デザイナーの意思を優先します
	public const int AttriRareAllFilterBit = ((int)(AppDefine.ATTRI_RARE_FILTER.LOVE | 
	                                                AppDefine.ATTRI_RARE_FILTER.POWER | 
	                                                AppDefine.ATTRI_RARE_FILTER.COOL | 
	                                                AppDefine.ATTRI_RARE_FILTER.RARE1 | 
	                                                AppDefine.ATTRI_RARE_FILTER.RARE2 | 
	                                                AppDefine.ATTRI_RARE_FILTER.RARE3 | 
	                                                AppDefine.ATTRI_RARE_FILTER.RARE4 | 
	                                                AppDefine.ATTRI_RARE_FILTER.AROUSAL | 
	                                              	AppDefine.ATTRI_RARE_FILTER.RARE4SR));//すべて

	/// <summary>
	/// Turns an attribute number into its filter bit, so the bit differs from the number. For
	/// example, ATTRIBUTE_NO.COOL (3) maps to ATTRI_RARE_FILTER.COOL (4).
	/// </summary>
	public static readonly IDictionary<ATTRIBUTE_NO, ATTRI_RARE_FILTER> ATTRI_FILTER_NO = new Dictionary<ATTRIBUTE_NO, ATTRI_RARE_FILTER>(){
		{AppDefine.ATTRIBUTE_NO.LOVE , AppDefine.ATTRI_RARE_FILTER.LOVE },
		{AppDefine.ATTRIBUTE_NO.POWER, AppDefine.ATTRI_RARE_FILTER.POWER},
		{AppDefine.ATTRIBUTE_NO.COOL , AppDefine.ATTRI_RARE_FILTER.COOL },
	};

	/// <summary>
	/// Keyed by plain rarity numbers 1 to 4; any other number, including 0, is not a key and makes
	/// the indexer throw.
	/// </summary>
	public static readonly IDictionary<int, ATTRI_RARE_FILTER> RARE_FILTER_NO = new Dictionary<int, ATTRI_RARE_FILTER>(){
		{1, AppDefine.ATTRI_RARE_FILTER.RARE1 },
		{2, AppDefine.ATTRI_RARE_FILTER.RARE2 },
		{3, AppDefine.ATTRI_RARE_FILTER.RARE3 },
		{4, AppDefine.ATTRI_RARE_FILTER.RARE4 },
	};

	/// <summary>
	/// 属性＜+レアリティ＞のフィルタービット表現
	/// 複数の属性やレアを選択して検索する場合に利用
	/// </summary>
	[Flags]
	public enum ATTRI_RARE_FILTER : int {
		/// <summary>
		/// Bits 0 to 8 are the ones ORed into AttriRareAllFilterBit, whose value is 511, so
		/// ALL_CARD (512) and GET_CARD (1024) lie outside it. [Flags] makes ToString list member
		/// names, so LOVE | RARE1 prints "LOVE, RARE1".
		/// </summary>
		LOVE   = (1 << 0),
		POWER  = (1 << 1),
		COOL   = (1 << 2),
		RARE1  = (1 << 3),
		RARE2  = (1 << 4),
		RARE3  = (1 << 5),
		RARE4  = (1 << 6),
		AROUSAL = (1 << 7),
		RARE4SR = (1 << 8),
		ALL_CARD = (1 << 9),
		GET_CARD = (1 << 10),
	}

	/// <summary>
	/// グループ構成で絞り込みをする場合用のフィルタービット表現
	/// </summary>
	[Flags]
	public enum GROUP_COMPOSITION_FILTER_BIT {
		SOLO = 1 << 0,
		DUET = 1 << 1,
		GROUP= 1 << 2,
	}

	/// <summary>
	/// SOLO | DUET | GROUP is 1 + 2 + 4 = 7. Music.SetDedaultData starts groupComposition with all
	/// three bits set from this constant.
	/// </summary>
	public const int GroupCompositionFilterBit = ((int)(AppDefine.GROUP_COMPOSITION_FILTER_BIT.SOLO | AppDefine.GROUP_COMPOSITION_FILTER_BIT.DUET | AppDefine.GROUP_COMPOSITION_FILTER_BIT.GROUP ));

	public const int GROUP_OTHER_ID = 0;

	public static readonly int STILL_DISPLAY_MAX = 8;

	/// <summary>
	/// サーバーのフレンド状態文字列からの変換
	/// </summary>
	public static IDictionary<string, USER_PRAM_STATE> FriendStateChecker = new Dictionary<string, USER_PRAM_STATE>(){
		{"none", USER_PRAM_STATE.FRIEND_NOT},
		{"friend", USER_PRAM_STATE.FRIEND},
		{"request", USER_PRAM_STATE.FRIEND_APPLYING},
		{"wait", USER_PRAM_STATE.FRIEND_PENDING},
	};

	public static readonly int SCROUNGE_RECEIVE_USER_DISPMAX = 7;

	/// <summary>
	/// アクセサリーカテゴリーごとのビット
	/// </summary>
	public static IDictionary<AVATAR_PARTS_ACCE_CATEGORY, int> CATEGORY_BIT = new Dictionary<AVATAR_PARTS_ACCE_CATEGORY, int>(){
		{AVATAR_PARTS_ACCE_CATEGORY.NONE, 0},
		{AVATAR_PARTS_ACCE_CATEGORY.HEAD, 1},
		{AVATAR_PARTS_ACCE_CATEGORY.FACE, 2},
		{AVATAR_PARTS_ACCE_CATEGORY.NECK, 4},
		{AVATAR_PARTS_ACCE_CATEGORY.HAND, 8},
		{AVATAR_PARTS_ACCE_CATEGORY.FOOT, 16},
		{AVATAR_PARTS_ACCE_CATEGORY.BACK, 32},
		{AVATAR_PARTS_ACCE_CATEGORY.OTHER, 64},
	};

	public static readonly int AVATAR_WEAR_DISP_MAX = 7;

	/// <summary>
	/// デグリー: Event,other以外の固定値
	/// </summary>
	public static class DEGREE {
		public const int OTHER_CATEGORY_ID = 999;//デグリー：ORTHERカテゴリのfixed値
		public const int EVENT_CATEGORY_ID = 0;//デグリー：EVENTカテゴリのfixed値
	}

	/// <summary>
	/// スケジュールリピート定義
	/// </summary>
	public enum REPEAT_TERMS
	{
		NONE = 0,       //　繰り返し無し
		REPEAT = 1,     //　繰り返し
	}

	/// <summary>
	/// ホームボイス種類定義
	/// </summary>
	public enum CHARA_PERSONALITY
	{
		NORMAL = 0,        //ノーマル
		POSITIVE,          //ポジティブ
		NEGATIVE           //ネガティブ
	}

	public enum AIType
	{
		/// <summary>
		/// Same three values as CHARA_PERSONALITY above, but a distinct type, so converting between
		/// them needs a cast through int.
		/// </summary>
		NORMAL = 0,
		POSITIVE,
		NEGATIVE
	}


	/// <summary>
	/// アバターパーツ設定
	/// </summary>
	public static readonly int	PARTS_SET_MAX = 10;					// 同時装備数
	
	public static readonly Color	NOT_SELECT_COLOR  = new Color(r: 255.0f / 255.0f,g: 255.0f / 255.0f,b: 255.0f / 255.0f);
	public static readonly Color	BODY_COLOR       = new Color(r:1.0f,g:0.98f,b:0.86f);
	public static readonly Color	CLOTHES_COLOR    = new Color(r:0.88f,g:0.92f,b:1.0f);
	public static readonly Color	ACCE_COLOR = new Color(r:1.0f,g:0.89f,b:0.97f);

	/// <summary>
	/// アチーブメント名
	/// </summary>
	public static string[] ACHIEVEMENT_TERM_NAME = {"constant", "daily", "monthly", "limited", "beginner"};
	/// <summary>
	/// The first four entries of ACHIEVEMENT_TERM_NAME above follow ACHIEVEMENT_TERM_TYPE 0 to 3 by
	/// name (constant, daily, monthly, limited). Both arrays are writable statics.
	/// </summary>
	public static string[] ACHIEVEMENT_TAB_NAME = {"daily", "constant", "limited"};

	public enum ACHIEVEMENT_CATEGORY_TYPE {
		CONSTANT = 0,
		PANEL_MISSION,
		BIRTHDAY,
	}

	public enum ACHIEVEMENT_TAB_TYPE {
		DAILY = 0,
		NORMAL,
		LIMITED,
		BIRTHDAY,
	}

	public enum ACHIEVEMENT_TERM_TYPE {
		CONSTANT = 0,
		DAILY,
		MONTHLY,
		LIMITED,
		PANEL_MISSION,
	}

	//単位：分
	public enum TIME_MINUTE{
		/// <summary>
		/// Minutes per unit: DAY is 24 × 60 = 1440. MONTH is a fixed 30 days, 30 × 1440 = 43200,
		/// not a calendar month.
		/// </summary>
		MONTH = 43200,
		DAY   = 1440,
		HOUR  = 60,
		MINUTE= 1,
	}


	/// <summary>
	/// カード衣装番号
	/// </summary>
	public enum CARD_COSTUME_NO {
		DEFAULT    = 0,
		AROUSAL    = 1,
		SR_AROUSAL = 2,
	};

	/// <summary>
	/// タレントフィルター
	/// </summary>
	public enum TALENT_FILTER {
		/// <summary>
		/// ALL is 1 &lt;&lt; 2 | IDOL_ONLY, which is 4 | 1 = 5, so it includes the IDOL_ONLY bit;
		/// bit 1 (value 2) has no name.
		/// </summary>
		IDOL_ONLY  = 1 << 0,
		ALL        = 1 << 2 | IDOL_ONLY,
	};

	/// <summary>
	/// All seven low bits set (127), the same number as ACCE_BIT_ALL.
	/// </summary>
	public const int MEMBERSELECT_FILTER_MASK = 127;

	/// <summary>
	/// 報酬内訳
	/// </summary>
	public enum REWARD_TYPE
	{
		/// <summary>
		/// Grouped by hundreds, with implicit members counting up from the last explicit one:
		/// PROF_RELEACE is 102, PARAM_POWER 202, PARAM_COOL 203 and PASSIVE_SKILL 212.
		/// </summary>
		NONE = 0,
		GET_ITEM,//アイテム獲得
		SPOT_RELEASE,//スポット解放
		MUSIC_RELEASE,//楽曲解放
		STORY_RELEASE,//ストーリー解放
		COSTUME,//衣装獲得（進化で変わる衣装を成長ボードの完成報酬に足す）
		CHARA_RANK = 101,//キャラランク
		PROF_RELEACE,//プロフィール解禁
		PARAM_LOVE  = 201,//キュートUP
		PARAM_POWER,//パワーUP
		PARAM_COOL,//クールUP
		CENTER_SKILL = 211,//センタースキル
		PASSIVE_SKILL,//パッシブスキル
		AWAKING_COUT = 220,//覚醒
		LEVEL_RELEACE = 230,//レベルの上限開放
		EVOLUTION = 240,
		EXTRA_RARITY = 250,//プレミアムカード化
		BOARD = 999,//成長ボードパネルオープン
	}

	/// <summary>
	/// Card画面の状態
	/// </summary>
	public enum CARD_PAGE_STATE{
		NONE = 0,
		CARD_LIST,
		UNIT_CHANGE,
		MELTANIA_BOARD,
		SEL_FAVORITE_CHARA,//お気に入りキャラをホームボイス用から選択
		HOME_OPTION,
		APARTMENT,
		GALLERY
	}

	/// <summary>
	/// アイコン表示パターン
	/// </summary>
	public enum ICON_DISP_PATTERN{
		NONE = 1,
		SET,
		CENTER_SET,
		RELEACE,
		FAVORITE,
		WELCOME_LEFT,
		WELCOME_RIGHT
	}

	/// <summary>
	/// ストーリー再生ミッションタイプ
	/// </summary>
	public enum MAIN_STORY_RELEASE_MISSION_TYPE{
		/// <summary>
		/// The tens digit picks the measure and the ones digit the target, read as missionType % 10
		/// against STORY_RELEASE_TYPE. For example, LIVE_SCORE_MUSIC is 22, and its ones digit 2 is
		/// LIVE_MUSIC. Ones digit 3 has no STORY_RELEASE_TYPE member.
		/// </summary>
		LIVE_CLEAR_CNT = 10,//ライブクリア回数
		LIVE_CLEAR_CNT_LIVE = 11,
		LIVE_CLEAR_CNT_MUSIC = 12,
		LIVE_CLEAR_CNT_DIFFICULTY = 13,
		LIVE_SCORE = 20,//ライブスコア
		LIVE_SCORE_LIVE = 21,
		LIVE_SCORE_MUSIC = 22,
		LIVE_SCORE_DIFFICULTY = 23,
		LIVE_CHAIN_CNT = 30,//コンボ到達
		LIVE_CHAIN_CNT_LIVE = 31,
		LIVE_CHAIN_CNT_MUSIC = 32,
		LIVE_CHAIN_CNT_DIFFICULTY = 33,
		LIVE_FULL_CHAIN = 40,//フルコンボ達成
		LIVE_FULL_CHAIN_LIVE = 41,
		LIVE_FULL_CHAIN_MUSIC = 42,
		LIVE_FULL_CHAIN_DIFFICULTY = 43,
		LIVE_SCORE_S_CNT = 50,//スコアランクS到達
		LIVE_SCORE_S_CNT_LIVE = 51,
		LIVE_SCORE_S_CNT_MUSIC = 52,
		LIVE_SCORE_S_CNT_DIFFICULTY = 53,
		LIVE_GET_USER_EXP = 100,//けんしゅう
		LIVE_GET_INTIMACY = 110,//特定チーム
		LIVE_GET_FRIENDSHIP = 121//特定キャラ
	}

	/// <summary>
	/// ストーリー解放ミッションの対象（missionType の一の位）
	/// </summary>
	public enum STORY_RELEASE_TYPE {
		LIVE_TRAPE = 1,	// ライブ指定
		LIVE_MUSIC = 2,	// 楽曲指定
	}

	/// <summary>
	/// 楽曲ソートID
	/// </summary>
	public enum MUSIC_SORT {
		/// <summary>
		/// ORDER_ID (3) is the default that SortFilter.Music.SetDedaultData sets.
		/// </summary>
		NONE = 0,          //ソートなし
		REV_ORDER_ID,      //登録番号降順ソート
		MUSIC_NAME,        //楽曲名
		ORDER_ID,          //登録番号昇順ソート
	}

	/// <summary>
	/// お出かけ状態定義
	/// </summary>
	public enum State {
		Stop = 0,//停止中
		Wark,//歩行
		Catch,//ハイタッチ
		Fall,//こける
		SitDown,//座る
		Hold,//腕を引っ張られる
	}

	/// <summary>
	/// 方向
	/// </summary>
	public enum DIRECTION {
		/// <summary>
		/// MAX is the count of real directions (4), and NONE shares that value. An array of size
		/// (int)MAX covers UP through RIGHT and leaves NONE outside, while ToString on 4 may print
		/// either name.
		/// </summary>
		UP = 0,
		DOWN,
		LEFT,
		RIGHT,
		MAX,
		NONE = MAX,
	}

	/// <summary>
	/// イベント種別
	/// </summary>						
	public enum EVENT_TYPE {
		NONE = 0,                 //通常
		LIVE_ITEM_EVENT = 1,      //ライブアイテム獲得イベント    
		SUGOROKU_EVENT = 2,       //すごろくイベント
		GROWTH_EVENT = 3,         //育てようイベント(未定)
		BOX_EVENT = 4,            //ガチャでアイテムゲット
		RAID_EVENT = 5,			    //レイドイベント
		
	}

	/// <summary>
	/// イベント報酬過程状態
	/// </summary>
	public enum EVENT_REWARD_STATUS {
		NOT_RELEACE = 1,//該当無し
		RELEACE,//達成・未受取
		GET,//達成・受取済み
	}

	public enum EVENT_SPECIFIC_TYPE {                    //イベントデータから引く場合のセール個別タイプ
		/// <summary>
		/// MAX_CNT (5) counts EVENT_PT through W_BOOST (0 to 4), so loops over them run while i
		/// &lt; MAX_CNT; NO_DATA (99) lies outside that range.
		/// </summary>
		EVENT_PT = 0,                                    //イベントPT
		RESULT_BOOST = 1,                                //結果ブースト
		CLEAR_BOOST = 2,                                 //クリアブースト
		MISSION_BOOST = 3,                               //ミッションブースト
		W_BOOST = 4,                                     //Wブースト
		MAX_CNT = 5,                                     //Boost数
		NO_DATA = 99                                     //データ無し
	}

	public enum EVENT_STATUS {
		OPEN = 1,                                        //公開中状態
		START = 2,                                       //開催中状態
		END = 3,                                         //終了状態
		RESULT = 4,                                      //結果発表
		CLOSE = 5,                                       //非公開・公開日指定なし
		NOT_ACTIVE = 6,									 // N0D_ID
	}

	public const int EVENT_ID_APRIL_FOOL = 2018040101;
	

	/// <summary>
	/// 公開ボイスファイルと実際に再生するボイスファイルの変換
	/// </summary>
	public static class VOICE_TYPE {
		/// <summary>  画面遷移ボイスタイプ定義 </summary>
		//静的
		public const int TITLE_CALL                   = 1101;   //タイトルコール
		/// <summary>
		/// The first two digits of each four-digit voice type, taken by voiceType / 100 in
		/// VOICE_FILE_TYPE.GetUseFileIdFromVoiceType, pick the download file. TITLE_CALL_TAP 1103
		/// gives 11 and then file 10. Values are not in declaration order: 1103 comes before 1102.
		/// </summary>
		public const int TITLE_CALL_TAP               = 1103;   //タイトルコール・タップ時
		public const int MAINTENANCE                  = 1102;   //メンテナンス
		public const int LOGIN_BONUS_START            = 1201;   //ログインボーナス前
		public const int LOGIN_BONUS_END              = 1202;   //ログインボーナス
		public const int LOADING                      = 1300;   //ローディング時

		//１４番画面表示
		public const int OUTING_SELECT                = 1301;   //お出かけスポット選択
		public const int SPOT_SELECT                  = 1302;   //新規スポット解放
		public const int SHOP                         = 1303;   //ショップ（衣装購入）
		public const int MISSION                      = 1304;   //ミッション達成
		public const int TRANSFER_CODE                = 1305;   //引継ぎコード
		public const int RECYCLE_SHOP                 = 1306;   //リサイクルショップ
		public const int JEWEL_SHOP                   = 1307;   //ルビー購入
		public const int PANEL_MISSION_CHALLENGING    = 1308;   //パネルミッション挑戦中
		public const int PANEL_MISSION_COMPLETE       = 1309;   //パネルミッション クリア(受け取り待ち)
		public const int PANEL_MISSION_COMPLETE_RECIVE= 1310;   //パネルミッション 達成&受け取り
		public const int PANEL_MISSION_NEXT_LEVEL     = 1311;   //パネルミッション 次のレベルへ

		//１５番画面表示
		public const int CARD_LEVEL_UP                = 1401;   //カードレベルUP
		public const int CARD_LEVEL_MAX               = 1402;   //カードレベル最大
		public const int USER_RANK_UP                 = 1403;   //ユーザーランクUP

		//１６番画面表示
		public const int PRESENT                      = 1501;   //プレゼントボックス
		public const int NEWS                         = 1502;   //NEWS（お知らせ）
		public const int CALL_EVENT                   = 1503;   //お呼び出しイベント
		public const int STORE_REVIEW                 = 1504;   //ストアレビュー

		//ゲーム中
		public const int LIVE_GAME_NORMAL_SKILL       = 2101;   //ライブ中　通常スキル発動
		public const int LIVE_GAME_LEADER_SKILL       = 2102;   //ライブ中　センタースキル・パッシブスキル発動

		public const int LIVE_GAME_RESULT_C           = 2111;   //ゲーム中、ライブ1曲終了　C評価
		public const int LIVE_GAME_RESULT_B           = 2112;   //ゲーム中、ライブ1曲終了  B評価
		public const int LIVE_GAME_RESULT_A           = 2113;   //ゲーム中、ライブ1曲終了  A評価
		public const int LIVE_GAME_RESULT_S           = 2114;   //ゲーム中、ライブ1曲終了  S評価,SS評価

		public const int LIVE_START                   = 2201;   //ライブ中、対戦相手なし
		public const int LIVE_START_WITH_PARTNER      = 2202;   //ライブ中、対戦相手あり
		public const int LIVE_RANKING_WIN_PRISE       = 2221;   //ライブランキング画面
		//ライブ終了
		public const int LIVE_RESULT_C                = 2211;   //ライブ終了画面　C評価
		public const int LIVE_RESULT_B                = 2212;   //ライブ終了画面　B評価
		public const int LIVE_RESULT_A                = 2213;   //ライブ終了画面　A評価
		public const int LIVE_RESULT_S                = 2214;   //ライブ終了画面　S評価,SS評価

		//１３番起動表示
		public const int HOME_TAP                     = 3101;    //ホーム画面をタップ
		/// <summary>
		/// HOME_TAP_NEWS through HOME_TAP_LOGIN_CONTINUE (3111 to 3161) all fall under file 31
		/// after the division by 100, the same as HOME_TAP 3101.
		/// </summary>
		public const int HOME_TAP_NEWS                = 3111;    //観衆席NEWS用
		public const int HOME_TAP_OUTING              = 3112;    //観衆席お出かけ用
		public const int HOME_TAP_SCROUNGE            = 3113;    //観衆席あさり用
		public const int HOME_TAP_PRESENT             = 3114;    //観衆席プレゼント用
		public const int HOME_TAP_EVENT               = 3121;    //観衆席お知らせ用
		public const int HOME_TAP_ANIVERSERY          = 3131;    //観衆席周年用
		public const int HOME_TAP_YOUR_BIRTYDAY       = 3132;    //観衆席Birthday用
		public const int HOME_TAP_HOLIDAY             = 3141;    //観衆席休日後
		public const int HOME_TAP_LONGTIME_NO_SEE     = 3151;    //観衆席久しぶり！用
		public const int HOME_TAP_LOGIN_CONTINUE      = 3161;    //観衆席連続ログイン用
		//「つき歌」関連
		public const int HOME_BORING                  = 3201;   //ホーム画面への遷移時ボイス

		//スタジオ及びホーム
		public const int SD_PINCH                     = 4201;    //タップ
		/// <summary>
		/// SD_PINCH 4201 and SD_TAP 4202 map to 42 and then to file 40, one of the two IDs
		/// IsDownloadTitle accepts.
		/// </summary>
		public const int SD_TAP                       = 4202;    //タップ

		//おでかけ
		public const int OUTING_START                 = 4311;    //おでかけ開始
		public const int OUTING_GOALED                = 4312;    //スポット到着時
		public const int OUTING_END                   = 4313;    //移動完了時

		//アパート関連
		public const int APART_FIRST_MOVE_IN          = 4411;    //引っ越しの挨拶
		/// <summary>
		/// The apartment voices 4411 to 4413 map to 44 and then to 40 as well; APART_GIVE_ITEM 4601
		/// maps to 46 and then to 40.
		/// </summary>
		public const int APART_MOVE_IN                = 4412;    //おはよう
		public const int APART_MOVE_OUT               = 4413;    //おやすみ

		public const int APART_GIVE_ITEM              = 4601;    //アイテム受取

		//成長ボード
		public const int GROWTH_BOARD_OPEN            = 5101;    //成長ボード達成ボイス
		public const int GROWTH_BOARD_COMPLETE        = 5102;    //成長ボードコンプリート
		public const int GROWTH_BOARD_OPEN_REV_SIDE_BOARD = 5103;  //成長ボード隠し進呈

		public const int CHARA_GET_NEW                = 5201;    //当該キャラ順序の最新
		public const int CARD_LUCK_UP                 = 5211;    //運気UP
		public const int CARD_LUCK_MAX                = 5212;    //運気Max

		public const int DECK_SET_LEADER              = 5301;    //リーダーが事務省である時

	}

	public static class TWITTER {
		public const string SCREENSHOTS          = "/screenshots/";                                   // Unity標準のスクリーンショット保存先
		public const string FILE_NAME            = "twitter_cap.png";                                 // Twitterに投稿するキャプチャファイル名

		// Twitterに投稿するキャプチャデータの保持パス
		public static string GET_IMAGE_PATH {
			// Built on each read from Unity's Application.temporaryCachePath plus SCREENSHOTS. The
			// result ends in a slash, so FILE_NAME can be appended directly.
			get {
				string path = string.Empty;

				path = Application.temporaryCachePath + SCREENSHOTS;
				return path;
			}
		}
	}

	/// <summary>
	/// TSユニット：識別定義
	/// </summary>
	public static class MELTANIALAND_ATRACTION_ID {
		public const int RUNGAME = 1;         //ランゲーム
		public const int FORTUNE = 2;         //運勢
	}

	public const string RUNGAME_RESULT_FAICAL_SAD    = "sad";                 // 運勢結果表示名：大凶
	public const string RUNGAME_RESULT_FAICAL_SMILE  = "smile";               // 運勢結果表示名：大吉

	public const int MELTANIA_LAND_DEFAULT_BGM_ID = 9900;
	public const float ATRACTION_NOTE_MAX_SPEED = 1.1f;

	/// <summary>
	/// ユニット種別
	/// </summary>
	public enum UNIT_TYPE {
		/// <summary>
		/// TALENT is an alias of LIVE (1), so comparisons treat them as one value and ToString on 1
		/// may return either name.
		/// </summary>
		LIVE = 1,
		MELTANIALAND,
		TALENT = LIVE,	//タレント画面で編成するライブ用ユニット
	}

	public static readonly int CONSUME_STONE_AP_RECOVER = 5; //AP回復時の消費ルビ

	/// <summary>
	/// ミッションレコードタイプ(ミッションマスターを使っていない新規ミッション専用)
	/// </summary>
	public static class MISSION_RECORD_TYPE {
		//成長ボード：コンプリートしたキャラクター
		public const int PLAYRECORD_TYPE_USER_RANK                        = 11012; //ユーザーランク
		/// <summary>
		/// Five-digit codes grouped by leading digits per area (11xxx user rank, 12xxx chara, 13xxx
		/// card, 20xxx live). The 9000x block holds the entries the comments mark Dmy.
		/// </summary>
		public const int PLAYRECORD_TYPE_CHARA_RANK_OVER                  = 12012; //キャラランク 達成
		public const int PLAYRECORD_TYPE_CHARA_CLOSENESS_OVER             = 12022; //キャラ親密度 達成
		public const int PLAYRECORD_TYPE_CARD_KIND                        = 13012; //カード集め 達成
		public const int PLAYRECORD_TYPE_CARD_LEVEL_OVER                  = 13021; //カードレベル 達成
		public const int PLAYRECORD_TYPE_GROWTHBOARD_COMPLETECOUNT_CHARA  = 14011; //成長ボード キャラ達成数
		public const int PLAYRECORD_TYPE_GROWTHBOARD_EXTRARELEASECOUNT_CHARA = 14021;//成長ボード キャラのプレミアム枠進呈数
		public const int PLAYRECORD_TYPE_MAINSTORY_CLEARKIND              = 15011; //メインストーリー 進呈条件種別クリア
		public const int PLAYRECORD_TYPE_MAINSTORY_CLEARCOUNT             = 15021; //メインストーリー 進呈条件回数クリア
		public const int PLAYRECORD_TYPE_SIDESTORY_ITEMUSECOOUNT_CHARA    = 16011; //サイドストーリー (キャラ別)回数解放
		public const int PLAYRECORD_TYPE_OUTING_OUTINGCOUNT_SPOT          = 17011; //おでかけ スポット別 回数
		public const int PLAYRECORD_TYPE_GLITTER_COLLECTCOUNT_CHARA       = 18011; //きらめき キャラ収集回数
		public const int PLAYRECORD_TYPE_SCROUNGE_SCROUNGECOUNT           = 19011; //あさり 回数
		public const int PLAYRECORD_TYPE_SCROUNGE_SHARINGCOUNT            = 19021; //シェアルーム お裾分け回数
		public const int PLAYRECORD_TYPE_LIVE_PLAYCOUNT_TOTAL             = 20011; //ライブ プレイ回数 全曲
		public const int PLAYRECORD_TYPE_LIVE_PLAYCOUNT_MUSIC             = 20021; //ライブ プレイ回数 楽曲別
		public const int PLAYRECORD_TYPE_LIVE_PLAYCOUNT_SPOT              = 20031; //ライブ プレイ回数 会場別
		public const int PLAYRECORD_TYPE_LIVE_PLAYCOUNT_DIFFICULTY        = 20041; //ライブ プレイ回数 難易度別
		public const int PLAYRECORD_TYPE_LIVE_PLAYCOUNT_CHARA             = 20051; //ライブ プレイ回数 キャラ別
		public const int PLAYRECORD_TYPE_LIVE_CLEARCOUNT_TOTAL            = 20061; //ライブ クリア回数 全曲
		public const int PLAYRECORD_TYPE_LIVE_CLEARCOUNT_MUSIC            = 20071; //ライブ クリア回数 楽曲別
		public const int PLAYRECORD_TYPE_LIVE_CLEARCOUNT_SPOT             = 20081; //ライブ クリア回数 会場別
		public const int PLAYRECORD_TYPE_LIVE_CLEARCOUNT_DIFFICULTY       = 20091; //ライブ クリア回数 難易度別
		public const int PLAYRECORD_TYPE_LIVE_CLEARCOUNT_CHARA            = 20101; //ライブ クリア回数 キャラ別
		public const int PLAYRECORD_TYPE_LIVE_HIGHSCORE_MUSIC             = 20112; //ライブ スコア記録 楽曲難易度別
		public const int PLAYRECORD_TYPE_LIVE_FULLCOMBOCOUNT_MUSIC        = 20121; //ライブ フルコンボ回数 楽曲別
		public const int PLAYRECORD_TYPE_LIVE_FULLCOMBOLIVECOUNT_DIFFICULTY = 20131; //ライブ フルコンボ回数 難易度別
		public const int PLAYRECORD_TYPE_LIVE_CLEARLIVECOUNT_DIFFICULTY   = 20141; //ライブ ランク回数 難易度別
		public const int PLAYRECORD_TYPE_DMY_OUTINGCOUNT_SPOT             = 90001; //Dmy おでかけ スポット別 回数
		public const int PLAYRECORD_TYPE_DMY_ITEMUSECOOUNT_CHARA          = 90002; //Dmy サイドストーリー アイテム使用回数(キャラ別)
		public const int PLAYRECORD_TYPE_DMY_LIVECOUNT_CHARA              = 90003; //Dmy ライブ回数(キャラ別)
		public const int PLAYRECORD_TYPE_DMY_LIVECOUNT_EVENT              = 90004;	//Dmy ライブ回数(イベントライブ限定)
		public const int PLAYRECORD_TYPE_DMY_LIVECOUNT_MUSIC              = 90005; //Dmy ライブ回数(楽曲別)
		public const int PLAYRECORD_TYPE_DMY_LIVECOUNT_SPOT               = 90006; //Dmy ライブ回数(会場別)
		public const int PLAYRECORD_TYPE_DMY_LIVEPLAY_AUTO                = 90007; //Dmy ライブオート回数
		public const int PLAYRECORD_TYPE_DMY_STUDIO_PHOTO                 = 90008; //Dmy スタジオ撮影枚数
		public const int PLAYRECORD_TYPE_DMY_DEGREE_SET                   = 90009; //Dmy デグリーセット回数
	}

	/// <summary>
	/// 初心者ミッションの条件タイプ
	/// </summary>
	public static class BEGINNER_MISSION_RECORD_TYPE {
		public const int ACHIEVEMENT_BEGINNER_CONDITION_TYPE_PROFILE         = 1;
		public const int ACHIEVEMENT_BEGINNER_CONDITION_TYPE_WELCOME_CARD    = 2;
		public const int ACHIEVEMENT_BEGINNER_CONDITION_TYPE_AVATAR_EDIT     = 3;
		public const int ACHIEVEMENT_BEGINNER_CONDITION_TYPE_OUTING          = 4;
		public const int ACHIEVEMENT_BEGINNER_CONDITION_TYPE_COMMUNICATION   = 5;
		public const int ACHIEVEMENT_BEGINNER_CONDITION_TYPE_MAINSTORY_CLEAR = 6;
		public const int ACHIEVEMENT_BEGINNER_CONDITION_TYPE_SCROUNGE        = 7;
	}

	/// <summary>
	/// パネルミッションタイプ
	/// </summary>
	public static class PANEL_MISSION_TYPE {
		/// <summary>
		/// Plain numbers 1 to 24 in sequence with no gaps.
		/// </summary>
		public const int PANEL_MISSION_TYPE_USER_RANK                  = 1;
		public const int PANEL_MISSION_TYPE_LIVE_PLAY_COUNT            = 2;
		public const int PANEL_MISSION_TYPE_LIVE_PLAY_GRADE            = 3;
		public const int PANEL_MISSION_TYPE_LIVE_PLAY_FULL_COMBO       = 4;
		public const int PANEL_MISSION_TYPE_UNIT_EDIT                  = 5;
		public const int PANEL_MISSION_TYPE_STOTY_READ                 = 6;
		public const int PANEL_MISSION_TYPE_SIDE_STORY_READ            = 7;
		public const int PANEL_MISSION_TYPE_DORMITORY_ENTER            = 8;
		public const int PANEL_MISSION_TYPE_OUTING                     = 9;
		public const int PANEL_MISSION_TYPE_WISH_GRANT                 = 10;
		public const int PANEL_MISSION_TYPE_TUKI_TUNES_BUY             = 11;
		public const int PANEL_MISSION_TYPE_RECYCLE_CHANGE_ITEM        = 12;
		public const int PANEL_MISSION_TYPE_RECYCLE_CHANGE_POINT       = 13;
		public const int PANEL_MISSION_TYPE_GROWTH_BOARD_PANEL_OPEN    = 14;
		public const int PANEL_MISSION_TYPE_CARD_LEVEL_UP              = 15;
		public const int PANEL_MISSION_TYPE_CARD_LEVEL_MAX             = 16;
		public const int PANEL_MISSION_TYPE_CHARA_RANK                 = 17;
		public const int PANEL_MISSION_TYPE_FRIEDSHIP                  = 18;
		public const int PANEL_MISSION_TYPE_CLOSENESS                  = 19;
		public const int PANEL_MISSION_TYPE_LOGIN_COUNT                = 20;
		public const int PANEL_MISSION_TYPE_STUDIO_LAYOUT_CHANGE       = 21;
		public const int PANEL_MISSION_TYPE_STUDIO_CHARA_SET           = 22;
		public const int PANEL_MISSION_TYPE_STUDIO_CAPTURE             = 23;
		public const int PANEL_MISSION_TYPE_STUDIO_EXCHANGE_FURNITURE  = 24;
	}

	/// <summary>
	/// Tipsタイプ
	/// </summary>
	public static class TIPS_TYPE {
		public const int DEFAULT       = 1;
		public const int HOME          = 11;
		public const int HOME_OPTION   = 12;
		public const int APARTMENT     = 21;
		public const int OUTING        = 22;
		public const int LIVE          = 31;
		public const int LIVE_RESULT_C = 32;
		public const int GASHA         = 41;
		public const int TALENT        = 51;
		public const int DRAMA         = 61;
		public const int USER_PROFILE  = 71;
		public const int OPTION        = 101;
		public const int ITEM          = 102;
		public const int SHOP          = 103;
		public const int ACHIEVEMENT   = 104;
		public const int COMMU         = 105;
		public const int FRIEND        = 106;
		public const int GALLERY       = 107;
		public const int GROUP_PROFILE = 108;
		public const int PASS_CODE     = 109;
		public const int REGULATIONS   = 110;
		public const int HELP          = 111;
	}

	/// <summary>
	/// ガシャ回数
	/// </summary>
	public class GASHA {
		/// <summary>
		/// Draw counts of 1, 6 and 10.
		/// </summary>
		public const int GASHA_1  = 1;
		public const int GASHA_6  = 6;
		public const int GASHA_10 = 10;
	}

	/// <summary>
	/// 成長アイテムサイズ
	/// </summary>
	public static class GROWTH_ITEM {
		public const string SS = "SS";
		public const string S  = "S";
		public const string M  = "M";
		public const string L  = "L";
	}

	/// <summary>
	/// 成長アイテムの月
	/// </summary>
	public enum GROWTH_ITEM_MONTH_TYPE {
		/// <summary>
		/// JANUARY is 1, so a DateTime.Month value casts straight to this enum: month 12 becomes
		/// DECEMBER.
		/// </summary>
		JANUARY = 1,
		FEBRUARY,
		MARCH,
		APRIL,
		MAY,
		JUNE,
		JULY,
		AUGUST,
		SEPTEMBER,
		OCTOBER,
		NOVEMBER,
		DECEMBER,
	}

	/// <summary>
	/// ソート・フィルター設定
	/// </summary>
	public class SortFilter {

		/// <summary>
		/// Two nulls are equal, one null is not, and otherwise every key of left must exist in
		/// right with an equal list by EqualList. Checking Count first lets this one-way loop also
		/// prove that right has no extra keys. An empty dictionary and null are not equal.
		/// </summary>
		private static bool EqualDic(IDictionary<int, List<int>> left, IDictionary<int, List<int>> right){
			if(left == null && right == null) return true;
			if(left == null || right == null) return false;
			if(left.Count != right.Count) return false;

			foreach(KeyValuePair<int, List<int>> pair in left){
				if(!right.ContainsKey(pair.Key)) return false;
				if(!EqualList(pair.Value, right[pair.Key])) return false;
			}
			return true;
		}

		/// <summary>
		/// Order-sensitive, so [1, 2] and [2, 1] differ, and so do an empty list and null. Elements
		/// are compared by position only after the counts match, so the loop never reads past the
		/// end of right.
		/// </summary>
		private static bool EqualList(List<int> left, List<int> right){
			if(left == null && right == null) return true;
			if(left == null || right == null) return false;
			if(left.Count != right.Count) return false;

			for(int i = 0; i < left.Count; i++){
				if(left[i] != right[i]) return false;
			}
			return true;
		}

		/// <summary>
		/// カードのソート・フィルター
		/// </summary>
		public struct Card {
			/// <summary>
			/// A value type, so assigning a Card copies its fields, but the List and IDictionary
			/// fields still refer to the same objects. sortId holds a CARD_SORT or UNIT_SORT_TYPE
			/// number, and attrRare an OR of ATTRI_RARE_FILTER bits.
			/// </summary>
			public int sortId;
			public bool isOrder;
			public int attrRare;
			public List<int> group;
			public List<int> charaList;
			public IDictionary<int, List<int>> dicEventSpec;
			public bool isAttraction;
			public bool isAllCard;

			/// <summary>
			/// group, charaList and dicEventSpec are assigned by reference, so afterwards both
			/// Cards share those collections: adding to one's group changes the other's, and
			/// EqualParam between them stays true. Because Card is a struct, calling this on a
			/// copy, such as a value returned by a property, changes only that copy.
			/// </summary>
			public void CopySortFilter(Card baseCard){
				sortId = baseCard.sortId;
				isOrder = baseCard.isOrder;
				group = baseCard.group;
				attrRare = baseCard.attrRare;
				charaList = baseCard.charaList;
				dicEventSpec = baseCard.dicEventSpec;
				isAttraction = baseCard.isAttraction;
				isAllCard = baseCard.isAllCard;
			}

			/// <summary>
			/// Scalar fields compare with ==, and collections go through EqualList and EqualDic, so
			/// lists must match in order and null differs from empty.
			/// </summary>
			public bool EqualParam(Card target){
				return (sortId == target.sortId
					&& isOrder == target.isOrder
					&& attrRare == target.attrRare
					&& EqualList(group, target.group)
					&& EqualList(charaList, target.charaList)
					&& EqualDic(dicEventSpec, target.dicEventSpec)
					&& isAttraction == target.isAttraction
					&& isAllCard == target.isAllCard);
			}
		}

		/// <summary>
		/// 楽曲のソート・フィルター
		/// </summary>
		public struct Music {
			/// <summary>
			/// sortId holds a MUSIC_SORT number and groupComposition an OR of
			/// GROUP_COMPOSITION_FILTER_BIT values.
			/// </summary>
			public int sortId;
			public bool isOrder;
			public List<int> groupIds;
			public int groupComposition;
			public bool dispUnOpend;
			public Dictionary<LIVE_DIFFICULTY, bool> onlyComboMissionUnclear;
			public Dictionary<LIVE_DIFFICULTY, bool> onlyScoreMissionUnclear;

			/// <summary>
			/// Sets ORDER_ID sorting, all three composition bits (7), the unopened-songs flag and
			/// new empty collections. isOrder is not touched, so it keeps whatever the struct held,
			/// which is false for a new one.
			/// </summary>
			public void SetDedaultData(){
				sortId = (int)MUSIC_SORT.ORDER_ID;
				groupIds = new List<int>();
				groupComposition = GroupCompositionFilterBit;
				dispUnOpend = true;
				onlyComboMissionUnclear = new Dictionary<LIVE_DIFFICULTY, bool>();
				onlyScoreMissionUnclear = new Dictionary<LIVE_DIFFICULTY, bool>();
			}

			/// <summary>
			/// Scalars are copied directly and the collections go through
			/// AppUtilityCalculate.CopyList and CopyDictionary, unlike Card.CopySortFilter, which
			/// assigns its collections by reference.
			/// </summary>
			public void CopySortFilter(Music baseMusic){
				sortId = baseMusic.sortId;
				isOrder = baseMusic.isOrder;
				groupIds = AppUtilityCalculate.CopyList<int>(baseMusic.groupIds);
				groupComposition = baseMusic.groupComposition;
				dispUnOpend = baseMusic.dispUnOpend;
				onlyComboMissionUnclear = AppUtilityCalculate.CopyDictionary<LIVE_DIFFICULTY, bool>(baseMusic.onlyComboMissionUnclear);
				onlyScoreMissionUnclear = AppUtilityCalculate.CopyDictionary<LIVE_DIFFICULTY, bool>(baseMusic.onlyScoreMissionUnclear);
			}

			/// <summary>
			/// groupIds go through EqualList, so group order matters; the mission maps go through
			/// EqualDictionary, where key order does not.
			/// </summary>
			public bool EqualParam(Music target){
				return (sortId == target.sortId
					&& isOrder == target.isOrder
					&& EqualList(groupIds, target.groupIds)
					&& groupComposition == target.groupComposition
					&& dispUnOpend == target.dispUnOpend
					&& EqualDictionary(onlyComboMissionUnclear, target.onlyComboMissionUnclear)
					&& EqualDictionary(onlyScoreMissionUnclear, target.onlyScoreMissionUnclear));
			}

			/// <summary>
			/// Same shape as EqualDic but compares bool values. Both null is equal and one null is
			/// not; with equal counts, every left key must exist in right with the same value, so
			/// {HARD: true} against {HARD: false} is unequal.
			/// </summary>
			private bool EqualDictionary(Dictionary<LIVE_DIFFICULTY, bool> left, Dictionary<LIVE_DIFFICULTY, bool> right){
				if(left == null && right == null) return true;
				if(left == null || right == null) return false;
				if(left.Count != right.Count) return false;

				foreach(KeyValuePair<LIVE_DIFFICULTY, bool> pair in left){
					if(!right.ContainsKey(pair.Key)) return false;
					if(pair.Value != right[pair.Key]) return false;
				}
				return true;
			}

			/// <summary>
			/// Builds a debug string. groupIds [3, 5] become {3,5,} with a trailing comma, and null
			/// groupIds become {}. Each non-null mission map adds a [Combo] or [Score] block of
			/// {key:value} pairs followed by a newline.
			/// </summary>
			public override string ToString(){
				string groupText = "{";
				if(groupIds != null){
					foreach(int groupId in groupIds){
						groupText = groupText + groupId.ToString() + ",";
					}
				}
				groupText += "}";

				string missionText = "{";
				if(onlyComboMissionUnclear != null){
					missionText += "[Combo]{";
					foreach(KeyValuePair<LIVE_DIFFICULTY, bool> pair in onlyComboMissionUnclear){
						missionText += "{" + pair.Key + ":" + pair.Value + "}";
					}
					missionText += "}\n";
				}
				if(onlyScoreMissionUnclear != null){
					missionText += "[Score]{";
					foreach(KeyValuePair<LIVE_DIFFICULTY, bool> pair in onlyScoreMissionUnclear){
						missionText += "{" + pair.Key + ":" + pair.Value + "}";
					}
					missionText += "}\n";
				}
				missionText += "}";

				// Keys print through enum ToString, such as HARD, and bools print as True or
				// False.
				return string.Format("[Music]\n sortid={0}\nisOrder={1}\ngroupIds{2}\ngroupCompositioin{3}\nMissions{4}", sortId, isOrder, groupText, groupComposition, missionText);
			}
		}

		/// <summary>
		/// デグリーのソート・フィルター
		/// </summary>
		public struct Degree {
			public List<int> charaIds;
			public List<int> groupIds;
			public bool isOther;
			public bool isEvent;
			public bool isGet;
			public bool isNotGet;
			public bool isAll;

			/// <summary>
			/// Reads the saved filter from AppKvsManager.user and assigns the two lists it returns
			/// directly, without CopyList, unlike Copy below.
			/// </summary>
			public static Degree GetDefaultData(){
				return new Degree(){
					charaIds = AppKvsManager.user.degreeFilterCharaIds,
					groupIds = AppKvsManager.user.degreeFilterGroupIds,
					isGet = AppKvsManager.user.isDegreeFilterGet,
					isNotGet = AppKvsManager.user.isDegreeFilterNotGet,
					isAll = AppKvsManager.user.isDegreeFilterAll,
					isEvent = AppKvsManager.user.isDegreeFilterEvent,
					isOther = AppKvsManager.user.isDegreeFilterOther
				};
			}

			/// <summary>
			/// The two lists go through AppUtilityCalculate.CopyList and the five flags are copied
			/// directly.
			/// </summary>
			public void Copy(Degree target){
				charaIds = AppUtilityCalculate.CopyList<int>(target.charaIds);
				groupIds = AppUtilityCalculate.CopyList<int>(target.groupIds);
				isOther = target.isOther;
				isEvent = target.isEvent;
				isGet = target.isGet;
				isNotGet = target.isNotGet;
				isAll = target.isAll;
			}

			/// <summary>
			/// Lists are compared in order by EqualList, so a null list and an empty one count as
			/// different.
			/// </summary>
			public bool EqualParam(Degree target){
				return (EqualList(groupIds, target.groupIds)
					&& EqualList(charaIds, target.charaIds)
					&& isOther == target.isOther
					&& isEvent == target.isEvent
					&& isGet == target.isGet
					&& isNotGet == target.isNotGet
					&& isAll == target.isAll);
			}
		}
	}

	/// <summary>
	/// Same number as FURNITURE_DEFAULT_BG_ITEM_ID and ITEM_TYPE.FURNITURE.
	/// </summary>
	public const int RECYCLE_FURNITURE_CATEGORY_ID = 10000001;

	/// <summary>
	/// 家具のリサイクルで取得できるポイント獲得のアイテムID
	/// </summary>
	public const int RECYCLE_POINT_ITEM_ID = 601;

	/// <summary>
	/// 家具、モーション、部屋のカテゴリ定義
	/// </summary>
	public enum FURNITURE_CATEGORY {
		NONE = 0,
	};

	/// <summary>
	/// 家具リソース種別
	/// </summary>
	public enum FURNITURE_RESOURCE_TYPE {
		IMAGE_TUMB = 1,
		IMAGE,
		ASSET_BUNDLE,
	};

	/// <summary>
	/// 家具の積み重ね種別
	/// </summary>
	public enum FURNITURE_SATCKABLE_TYPE {
		DISABLE = 0,
		BASE,
		STACKABLE,
	};

	/// <summary>
	/// 家具種別
	/// </summary>
	public enum FURNITURE_TYPE {
		BACKGROUND = 1,
		FLOOR,
		WALL,
		CELLING,
	};

	/// <summary>
	/// ジュエル支払い時の追加情報モーダル表示パターン(一覧表示上のソートに使える)
	/// </summary>
	public enum STONE_MODAL_PATTERN
	{
		GASHA = 1,
		OUTING,
		BOARD_PANEL,
		WISH,
		LIVE_CHANGE_ITEM,
		AP_REPAIR,
		JEWEL_SHOP,
		MELTANIA_TICKET_REPAIR,
	};

	/// <summary>
	/// ショップ種別
	/// </summary>
	public enum SHOP_TYPE
	{
		AP = 1,
		BOX,
		ITEMPACK,
		CONTINUATION,
		LAND_POINT,
		LAND_TICKET,
	};

	/// <summary>
	/// セール種別
	/// </summary>
	public enum SALE_TYPE
	{
		NORMAL = 0,
		DAYLY,
		WEEKLY,
		MONTHLY,
		LIMITED,
	};


	/// <summary>
	/// サイドストーリー解放条件定義
	/// </summary>
	public class SideStory {
		public enum ConditionType
		{
			ConnectionChara		= 1, 	//即時進呈(未定義)
			Intimacy			= 11,	//親密度
			Friendship			= 12,	//ユーザーランク以上好感度
			FriendshipMin		= 13,	//ユーザーランク未満好感度
			RoomPosition		= 21,	//部屋POS
			GrowthBorad			= 31,	//成長ボードパネル
			GetCard				= 41,	//カードゲット
		}
		
	}

	/// <summary>
	/// オプションのバックグランド並び順
	/// </summary>
	public enum OPTION_BACKGROUND_SORT {
		ITEM_ID = 1 ,   // ID順
		GET_NO ,        // 手に入れた順
		GROUP_CHARA ,    // グループキャラ順
	};

	/// <summary>
	/// カード選抜、他通常アイテムのアビリティタイプ
	/// </summary>
	public enum OTHER_ITEM_STATUS{
		GROWTH = 1,
		AP,
		COMMU,
		EVENT,
		OTHER,
	};

	/// <summary>
	/// カード選抜、他キャラクタ全体アビリティ
	/// </summary>
	public enum OTHER_STILL_STATUS{
		TSUKIUTA = 1,
		SOLIDS,
		ALIVE,
		TSUKIKURA,
	};

	/// <summary>
	/// アイテムエフェクタイプ (data_amount_typeの値で定義してます)
	/// </summary>
	public enum ITEM_EFFECT_TYPE
	{
		/// <summary>
		/// Spaced by hundreds apart from AP_RECOVERY. ItemEffect.GlitterCall reuses
		/// SUMMON_SHARE_ROOM (300) as a plain int, so it compares with an int effectType without a
		/// cast.
		/// </summary>
		AP_RECOVERY			= 1     //AP回復
		,SUMMON_CHARA		= 100   //キャラ進呈
		,CHANGE_STATE		= 200   //状態変化
		,SUMMON_SHARE_ROOM	= 300   //シェアルーム進呈
	}

	/// <summary>
	/// アイテム効果（MstItemEffectData.effectType の値）
	/// </summary>
	public static class ItemEffect {
		public const int GlitterCall = (int)ITEM_EFFECT_TYPE.SUMMON_SHARE_ROOM;	//シェアルームへ呼ぶ
	}

	/// <summary>
	/// 消費アイテムID
	/// </summary>
	public enum CONSUME_ITEM {
		/// <summary>
		/// Takes its number from RECYCLE_POINT_ITEM_ID (601), as ITEM_TYPE.RECYCLING_ITEM does, so
		/// changing that constant moves all three.
		/// </summary>
		RECYCLE_POINT = RECYCLE_POINT_ITEM_ID,
	}

	/// <summary>
	/// アイテムタイプ(data_item_typeの値で定義してます)
	/// </summary>
	public enum ITEM_TYPE
	{
		/// <summary>
		/// Member values are not in numeric order, and several are shared (CHARA_CLOSENESS and
		/// CHARA_INTIMACY are both 11). A switch over ITEM_TYPE can therefore name only one of them
		/// per case, and Enum.GetValues returns a shared value once for each name.
		/// </summary>
		NONE                = 0,		        //該当なし
		GAME_MONEY			= 1,		        //ゲーム内課金額
		GAME_MONEY_CHARGE	= 2,	  	        //有償ゲーム内課金額
		GAME_MONEY_FREE	    = 3,	  	        //無償ゲーム内課金額
		/// <summary>
		/// 110001 and 120001 also appear as MELTANIALAND_TICKET and MELTANIALAND_POINT, and as
		/// MELTANIA_TICKET_ITEM_ID and MELTANIA_POINT_ITEM_ID. Enum names that share a value make
		/// ToString return either one.
		/// </summary>
		LAND_TICKET			= 110001,			//ツキノランドチケット
		LAND_POINT			= 120001,			//ツキノランドポイント
		CHARA_CLOSENESS		= 11,		        //キャラ親密度（互換性のため11）
		CHARA_INTIMACY		= 11,		        //キャラ親密度（互換性のため11）
		CHARA_FRIENDSHIP	= 12,		        //キャラ好感度
		CARD_LUCK			= 21,		        //カード運気
        LIFE_RECOVER        = 101,              //LIFE回復
		GACHA_TICKET		= 5001,		        //ガシャチケット
		LIMIT_GACHA_TICKET	= 6001,		        //期間限定ガシャ用ガシャチケット
		SPOT_OPEN			= 301,  	        //スポット開放
		/// <summary>
		/// CARD, COSTUME, DEGREE and DEGREE_FRAME exceed a hundred million but still fit in int,
		/// whose maximum is 2147483647.
		/// </summary>
		CARD				= 1000000001,       //カード
		COSTUME				= 1100000001,       //衣装
		GROW_ITEM			= 401,              //成長アイテム
		CCN_ITEM			= 1001,		        //課金（現地）アイテム
		AVATAR				= 500001,	        //アバターパーツ
		AVATAR_THUMB		= 500002,	        //アバターパーツサムネ
		APART_EXTERIOR		= 2001,	            //アパート外装
		APART_INTERIOR		= 3001,	            //アパート内装
		APART_SHAREROOM_INTERIOR = 3002,	    //シェア内装
		HOME_BACKGROUND     = 7001,             //ホーム背景
		MAGICAL_HAT			= 600001,			//魔法のとんがり帽子
		SUGOROKU_POINT_ITEM	= 600011,			//すごろくポイントアイテム
		SUGOROKU_ITEM		= 610001,			//すごろく人参、たい焼き、ティアラ、ミルクパン
		MUSIC_RELEASE_ITEM	= 501, 				        //楽曲開放アイテム
		RECYCLING_ITEM		= RECYCLE_POINT_ITEM_ID,		//リサイクルアイテム
		GASHA_POINT_LIMIT	= 701,				//ガシャポイント（限定ガチャ専用）
		GASHA_POINT_NO_LIMIT	= 801,			//ガシャポイント（通常ガチャ専用）
		AUTO_PLAY_TICKET	= 901,   	        //自動再生チケット
		FURNITURE			= 10000001,         //家具アイテム
		MOTION				= 20000001,         //モーションアイテム
		AP_REPAIR_IMMEDIATE	= 90001,	        //即時CV短縮アイテム
		SCHEDULE_ITEM		= 80001,            //スケジュールアイテム
		DEGREE				= 100000001,        //デグリー
		DEGREE_FRAME		= 100000002,        //デグリー枠
		EVENT_CONTINUATION_PTS   = 100001,      //イベント継続Pt
		EVENT_DRAMA_RELEASE_KEY   = 70001,      //イベントドラマストーリー解放
		ITEM_TYPE_LUCK_UP	= 4001,			    //運気UPアイテム
		MELTANIALAND_TICKET	= 110001,			//ツキノランドチケット
		MELTANIALAND_POINT	= 120001,			//ツキノランドポイント
	}

	/// <summary>
	/// ミッションタイプ定義
	/// </summary>
	public enum MISSION_TYPE
	{
		NONE = 0,         	// 該当なし
		GRADE,            	// グレード
		COMBO,            	// コンボ
		PLAY_COUNT,       	// プレイ回数
	}

	/// <summary>
	/// ログインボーナス種類定義
	/// </summary>
	public enum LOGIN_BONUS_TYPE
	{
		NONE = 0,         //該当なし
		NORMAL,           //通常ログインボーナス
		EVENT,            //イベントログインボーナス
		BIRTYDAY,         //誕生日ログインボーナス
		BEGINNER,         //初心者ログインボーナス
		COMEBACK,		  //カムバックログインボーナス
	}

	/// <summary>
	/// ガシャレスポンスのアイテムタイプ定義
	/// </summary>
	public enum GASHA_ITEM_TYPE
	{
		NONE = 0,         //該当なし
		CARD,             //カード
		COSTUME,          //衣装
		HOME_BG,          //お部屋背景
		SP,               //ＳＰ
		ITEM,             //アイテム
	}

	/// <summary>
	/// ガシャレスポンスのパラメーター状態定義
	/// </summary>
	public enum GASHA_RESPONSE_PARAM_STATE
	{
		NONE = 0,         //該当なし
		NEW,              //NEW（該当のカードが初仕入れ時）
		UP,               //UP（該当のカードがリミット解除）
		MAX,              //MAX（最大枚数に達した状態）
		ITEM,             //アイテム（アイテムが付与）
		/// <summary>
		/// SP jumps to 9, so NOT_GET_TRUE is 10 and NOT_GET_FALSE is 11.
		/// </summary>
		SP = 9,           //SP（SP変換対象）
		NOT_GET_TRUE,     //未所持（GetGashaItem が所持数 0 のとき）
		NOT_GET_FALSE     //所持（GetGashaItem が所持数 1 以上のとき）
	}

	/// <summary>
	/// 通知種別
	/// </summary>
	public enum NOTIFICATION_TYPE
	{
		AP_RECOVER = 1,
		SCROUNGE_END,
		OUTING_END,
		NOT_LOGIN_72,
		NOT_LOGIN_120,
		NOT_LOGIN_168,
	}

	/// <summary>
	/// タイトル種別
	/// </summary>
	public enum TITLE_TYPE
	{
		NORMAL = 0,
		EVENT,
	}

	/// <summary>
	/// デグリー：受取状態
	/// </summary>
	public enum RECEIVE_STATUS {
		BEFORE = 1,   //受取前
		WAIT,         //受取待機中
		AFTER,        //受取後
	}

	//画質定義
	public enum RESOLUTION_VALUE {
		NORMAL = 0,
		MID,
		LOW
	}

	/// <summary>
	/// ズーム段階
	/// </summary>
	public enum ZoomLevel {
		Level0 = 0,
		Level1 = 1,
		Level2 = 2
	}

	/// <summary>
	/// AppDebug のログタグ
	/// </summary>
	public static class LOG {
		public const string DEVELOP = "Develop";
	}
	/// <summary>
	/// A const copy of LOG.DEVELOP, so both names give the same tag string.
	/// </summary>
	public const string TAG_DEVELOP = LOG.DEVELOP;

	/// <summary>
	/// AppDataDump のラベル
	/// </summary>
	public static class DUP_TYPE {
		public const string GET_ITEM = "GET_ITEM";
	}

	/// <summary>
	/// テキストアセット名（AppTextData.FLAG と同じ一覧）
	/// </summary>
	public class TEXT_KEY : AppTextData.FLAG { }
	/// <summary>
	/// These are empty subclasses of AppTextData.FLAG, and C# lets inherited constants and statics
	/// be reached through a derived class name. A member read through TEXT_KEY or TextLabel is
	/// therefore the one declared on AppTextData.FLAG; BUTTON_USED below does the same for
	/// BtnOption.BTNTAG.
	/// </summary>
	public class TextLabel : AppTextData.FLAG { }

	/// <summary>
	/// ボタンの種類ごとの SE（BtnOption.BTNTAG と同じ一覧）
	/// </summary>
	public class BUTTON_USED : BtnOption.BTNTAG { }

	/// <summary>
	/// SE ID
	/// </summary>
	public static class SE_LIST {
		/// <summary>
		/// A const initialiser must be a compile-time constant, so BtnOption.BTNTAG.POSITIVE is
		/// itself a const and this repeats its value.
		/// </summary>
		public const int PositiveButton = BtnOption.BTNTAG.POSITIVE;	//決定
	}
	public static class SE_ID {
		public const int GET_ITEM = 8;	//アイテム獲得（獲得アイテム表示の PlaySE(8) と同じ）
	}

	/// <summary>
	/// ButtonStandardModal の button_type（BTN_TYPE の値）
	/// </summary>
	public static class BTN_TYPE_STANDARD {
		/// <summary>
		/// Stores BTN_TYPE.BOTH as an int so it compares with a raw button_type number without a
		/// cast.
		/// </summary>
		public const int YES_NO = (int)BTN_TYPE.BOTH;
	}

	/// <summary>
	/// KVS のフラグ値（SetBool と同じく ON は 1）
	/// </summary>
	public enum ENABLED_FLAG {
		/// <summary>
		/// Only ON is named, with value 1; 0 casts to an unnamed ENABLED_FLAG, not to an OFF
		/// member.
		/// </summary>
		ON = 1,
	}

	/// <summary>
	/// すごろくの状態（"sugoroku_status"。UserSugorokuData の isDice は 0、isMusic は 1。不明な値は 0）
	/// </summary>
	public enum SUGOROKU_STATUS {
		DICE = 0,
		DIFFICULTY_SELECT,
	}

	/// <summary>
	/// ヘッダーメニューのボタン番号（AppHeaderController.Menu の並び）
	/// </summary>
	public enum TAB_BTN_INDEX {
		/// <summary>
		/// Starts at 1 and names only two positions, so these indices are not zero-based.
		/// </summary>
		TAB_GACHA = 1,
		TAB_TALENT = 2,
	}

}
