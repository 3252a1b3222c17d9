/*
 * Shared constants for the adventure player: animator mode values; enums for playback state, menu
 * modes, characters, balloons, BGM and voice; script command names; file-name formats; layout
 * numbers and path strings. It also holds DEFINE_MESSAGE, with the fixed Japanese texts for
 * dialogs and buttons.
 */
using UnityEngine;

public class DEFINE_ADVENTURE
{
	public const int 	FIRST_SEQUENCE_ID	=  1;

	/// <summary>
	/// Integers written to the Animator's "FncState" parameter by
	/// AdvMenuButtonComponent.UpdateFncState, where 0 means no mode is active. They are static
	/// readonly rather than const, so they cannot serve as case labels.
	/// </summary>
	public static readonly int		FNC_STATE_NONE = 0;
	public static readonly int		FNC_STATE_AUTO = 1;
	public static readonly int		FNC_STATE_SKIP = 2;
	public static readonly int		FNC_STATE_LOG  = 3;
	public static readonly int		FNC_STATE_FULL = 4;

	public enum STATE 
	{
		WAIT,						// ボタン待ち
		NEXT,						// 一時停止 → 実行中に戻る(処理中に通ると、一時停止されない...)
		PROCESSING,					// 実行中
		PROCES_AFTER,				// 処理後
		PRE_END,					// 最終シーケンス(最終シーケンスは終了処理を行うのでENDとは分けています)
		END,						// 終了
		DISP_RESULT,
		RESULT_END,
	};

	// オプションフラグ
	public enum OPTION_STATE 
	{
		/// <summary>
		/// AUTO, SKIP, FULL, LOG and END are the keys of AdvMenuButtonComponent.menuFncFlg. NONE is
		/// passed to UpdateFncState to clear modes, and OPTION is not a key there.
		/// </summary>
		AUTO,
		SKIP,
		FULL,
		LOG,
		END,
		OPTION,
		NONE
	};
	
	// 人物立ち絵の状態
	public enum CHARA_TYPE {
		MAIN_HERO		=	1,	// 主人公（SBT）
		MAIN_CHARA		=	2,	// 主人公ガールフレンド（2D）
		MOB_CHARA		=	3,	// モブ
	}

	// バルーンの種類
	public enum BALLOON_TYPE {
		BALLOON			=	1,	// 吹き出し
		FOAM			=	2,	// 泡
		RUPTURE			=	3,	// 破裂
	}
	
	// BGM設定定義
	public enum BGM_MODE {
		CHENGE_DEFAULT	=	1,	// デフォルト音量でBGMを切り替える（フェードなし）
		CHENGE_FADE		=	2,	// 徐々に音量が切り替わりながらBGMを切り替える（フェードあり）
		STOP_DEFAULT	=	3,	// デフォルト音量でBGMを停止する（フェードなし）
		STOP_FADE		=	4,	// 徐々に音量がフェードアウトしながらBGMを停止する
	}

	#region コマンド
	// コマンドで使用される文字定義.			
	public class COMMAND
	{
		// 複数表示
		public const string MULTPLE_DISPLAY = "multple_display";
		
		// 移動
		public const string MOVE = "move";
		
		// カラーフィルター
		public const string COLOR_FILTER = "color_filter";
		
		// 立ち絵等非表示
		public const string HIDE = "hide";
		
		// 影
		public const string SHADOW = "shadow";
		
		// BGM
		public const string BGM = "bgm";
		
		// 全画面表示
		public const string FULL = "full";
		
		// 背景、背景表示
		public const string BACKGROUND  = "background";
		public const string DISP_DEFAULT_BG = "bg_default";
		
		// レイヤー作成/消去
		public const string LAYER_COLOR_ON = "layer_color_on";
		public const string LAYER_COLOR_OFF = "layer_color_off";
		
		public const string LAYER = "layer";
		
		// フェイス制御
		public const string FACE_STOP = "face_stop";
		public const string FACE_RESUME = "face_resume";
		
		// 選択肢
		public const string SELECT_CHOISE = "select_choise";
		
		// スプライトアニメ
		public const string SPRITE = "sprite";
		
		// 揺らせ達
		public const string SHAKE_ON = "shake_on";
		public const string SHAKE_OFF = "shake_off";
		public const string SHAKE_SCREEN_ON = "shake_screen_on";
		public const string SHAKE_SCREEN_OFF = "shake_screen_off";
		public const string SHAKE_WINDOW_ON = "shake_window_on";
		public const string SHAKE_WINDOW_OFF = "shake_window_off";
		
		// SE
		public const string SE = "se";
		
		// 台詞音声
		public const string VOICE = "voice";
		
		// 顔アイコン
		public const string EMOTICON = "emoticon";
		
		// 立ち絵プリロード
		public const string PRELOAD_CHAR = "preload_chara";

		// 複数立ち絵
		public const string MULTPLE_CHARA = "multple_chara";

		// メモリのリソースをリセットする
		public const string RESET_MEMORY = "reset_memory";
	}
	#endregion コマンド

	/// <summary>
	/// The first argument is zero-padded to five digits, so (42, "a") gives
	/// "chara_actor_00042_a.png". The eye and mouth formats below also pad their last number to two
	/// digits, so (42, "a", 3) gives "eye_00042_a_03.png".
	/// </summary>
	public static readonly string formatCharaActor = "chara_actor_{0:D5}_{1}.png";

	// 目パーツ名フォーマット
	public static readonly string formatEyePart  = "eye_{0:D5}_{1}_{2:D2}.png";
	// 口パーツ名フォーマット
	public static readonly string formatMouthPart  = "mouth_{0:D5}_{1}_{2:D2}.png";
		
	// VOICE STATE
	public enum VOICE_STATE 
	{
		STOP,						// 停止状態
		PLAY,						// 再生中
		END,						// 終了
	}

	public enum INPUT_WAIT_STATE
	{
		DEFAULT,
		EFFECT,
		PARALLEL,
	}

	#region 立ち絵関係
	public static readonly int 		CHARA_DEPTH_ACTIVE = 110;
	// 立ち絵の色(シャドウ)
	public static readonly Color 	CHARA_ACTOR_SHADOW			= new Color32( 0x5F, 0x5F, 0x5F,0xFF);
	#endregion 立ち絵関係

	#region メッセージウィンドウ制御
	// 名称のデフォルト位置
	public static readonly float DEFAULT_NAME_POS = 65.0f;
	// 二行の時の位置.
	public static readonly float SPECIAL_NAEM_POS = 85.0f;
	
	// メッセージウィンドウのデフォルトの深さ(アクティブ時・非アクティブ時)
	public static readonly int 		MESSAGE_DEPHT_ACITVE		= 129;
	public static readonly int 		MESSAGE_DEPHT_INACTIVE		= -50;
	#endregion メッセージウィンドウ制御

	public static readonly string	TIMER_KEY_AUTO				= "auto";
	public static readonly string	TIMER_KEY_SKIP				= "skip";

	// パス.
	public static readonly string	ADV_BGM_PATH				= "adv_bgm/";
	/// <summary>
	/// Pads the BGM id to four digits, so 7 gives "adv_bgm_0007".
	/// AdvTitleViewComponent.CloseStoryTilte passes the result to PlayBgm without ADV_BGM_PATH.
	/// </summary>
	public static readonly string	ADV_BGM						= "adv_bgm_{0:D4}";
	public static readonly string	ADV_SE_PATH					= "adv_se/";

	/// <summary>
	/// Wraps text in a rich-text color tag. With TEXT_DEFAULT_COLOR and "Hi", it gives
	/// "&lt;color=#282828FF&gt;Hi&lt;/color&gt;".
	/// </summary>
	public const string	FORMAT_TEXT_COLOR			= "<color={0}>{1}</color>";
	public const string	TEXT_DEFAULT_COLOR			= "#282828FF";
}
#region MessageData
/// <summary>
/// Fixed user-facing strings. BUTTON.YES and BUTTON.NO label the end-of-story confirmation in
/// AdvMenuButtonComponent.
/// </summary>
public class DEFINE_MESSAGE
{
	// 表示日時.
	public const string DATE_FORMAT				= "yyyy年MM月dd日HH時mm分";

	public class STORY
	{
		public static readonly string 	DOWN_LOAD_ERROR_MESSAGE		= "読み込み中のファイルに問題が発生したため前の画面に戻ります。";
		public static readonly string 	CPK_LOAD_ERROR_MESSAGE		= "読み込み中のファイルに問題が発生したため前の画面に戻ります。";
	}

	public class BUTTON
	{
		public const string				OK							= "OK";
		public const string				DONE						= "決定"; 
		public const string				CANCEL						= "キャンセル"; 
		public const string				YES							= "はい";
		public const string				NO							= "いいえ";
		public const string				NONE						= "なし";
		public const string				CLOSE						= "閉じる";
		
		public const string				RETRY						= "リトライ";
		public const string				RESUME						= "諦める";
		
		public const string				PURCHASE					= "購入";
		
		public const string				TO_TITLE					= "タイトルへ";
		
		public const string				DECIDE						= "実行する";
	}

	/// <summary>
	/// Declared static, unlike its sibling classes, so it cannot be instantiated.
	/// </summary>
	public static class ACCESS
	{
		public const string				NETWORK_ERR_TITLE			= "通信エラー";
		public const string				NETWORK_TIMEOUT_MESSAGE		= "通信がタイムアウトしました。";
		public const string				NETWORK_ERR_MESSAGE			= "通信エラーが発生しました。";
        public const string             SERVER_ERR_MESSAGE			= "通信エラーが発生しました。";
		public const string				ACCOUNT_BAN					= "このアカウントは現在ご利用になれません";


	}
}
#endregion MessageData
