/// <summary>
/// Collects the string identifiers of the app's pages as compile-time constants, grouped by area
/// under the Japanese headings. Every value is exactly the text of its own constant name, so a page
/// is told apart equally by the constant or by the literal. Most areas pair a bare area name such
/// as HOME or LIVE with a *_TOP entry and further sub-page names. The class has no methods or
/// state. Because the members are const, C# copies each value into every place that uses it, so a
/// changed value only reaches code that is recompiled.
/// </summary>
public class PageNames
{
	// タイトル
	public const string SPLASH="SPLASH";
	/// <summary>
	/// SPLASH, SPLASH_TOP and TITLE are three unrelated strings. Nothing here links a *_TOP value
	/// to its area name, so any such pairing has to be made by the code that consumes them.
	/// </summary>
	public const string SPLASH_TOP="SPLASH_TOP";
	public const string TITLE="TITLE";
	
	// ホーム
	public const string HOME="HOME";
	public const string HOME_TOP="HOME_TOP";
	/// <summary>
	/// OUTING_RESULT sits in the home group even though an OUTING group appears further down.
	/// Grouping in this class is by placement only and changes no value.
	/// </summary>
	public const string OUTING_RESULT="OUTING_RESULT";

	// ライブ
	public const string LIVE="LIVE";
	/// <summary>
	/// The live sub-pages share the LIVE_ prefix, while the live results sit in their own group
	/// lower down as LIVE_RESULT_TOP and LIVE_RESULT.
	/// </summary>
	public const string LIVE_MUSIC_SELECT="LIVE_MUSIC_SELECT";
	public const string LIVE_FINAL_CONFIRMATION="LIVE_FINAL_CONFIRMATION";
	public const string LIVE_SPOT="LIVE_SPOT";
	public const string LIVE_CARD_SELECT="LIVE_CARD_SELECT";

	// タレント
	public const string TALENT = "TALENT";
	public const string TALENT_TOP = "TALENT_TOP";
	public const string TALENT_CARD_DATA = "TALENT_CARD_DATA";
	public const string TALENT_CARD_DETAIL = "TALENT_CARD_DETAIL";
	public const string TALENT_LAYOUT_CHANGE = "TALENT_LAYOUT_CHANGE";
	public const string TALENT_GROWTH_BOARD = "TALENT_GROWTH_BOARD";
	public const string TALENT_GROWTH_BOARD_DATA = "TALENT_GROWTH_BOARD_DATA";

	// マンション
	public const string APARTMENT = "APARTMENT";
	public const string APARTMENT_TOP = "APARTMENT_TOP";
	public const string APARTMENT_ROOM_ASSIGN = "APARTMENT_ROOM_ASSIGN";
	public const string APARTMENT_OUTING = "APARTMENT_OUTING";
	public const string APARTMENT_ROOM = "APARTMENT_ROOM";	
	public const string APARTMENT_SPOT_SELECT = "APARTMENT_SPOT_SELECT";
	public const string APARTMENT_FOCUS_ROOM = "APARTMENT_FOCUS_ROOM";
	public const string APARTMENT_USE_ITEM = "APARTMENT_USE_ITEM";
	public const string APARTMENT_MAKEOVER = "APARTMENT_MAKEOVER";
	public const string APARTMENT_COSTUME = "APARTMENT_COSTUME";
	public const string APARTMENT_PROFILE = "APARTMENT_PROFILE";
	public const string APARTMENT_RESULT = "APARTMENT_RESULT";
	public const string APARTMENT_SETTING_ROOM = "APARTMENT_SETTING_ROOM";
	public const string APARTMENT_SETTING_ROOM_LIST = "APARTMENT_SETTING_ROOM_LIST";

	// ストーリー(ドラマ)
	public const string DRAMA = "DRAMA";
	public const string DRAMA_TOP = "DRAMA_TOP";
	public const string DRAMA_CHAPTER = "DRAMA_CHAPTER";
	public const string DRAMA_EPISODE = "DRAMA_EPISODE";
	/// <summary>
	/// SIDE_STORY_TOP belongs to the drama group by placement but carries no DRAMA_ prefix, so a
	/// check for that prefix does not cover it.
	/// </summary>
	public const string SIDE_STORY_TOP = "SIDE_STORY_TOP";
	
	// ガシャ
	public const string GASHA = "GASHA";
	public const string GASHA_TOP = "GASHA_TOP";
	public const string GASHA_EFFECT = "GASHA_EFFECT";
	public const string GASHA_RESULT = "GASHA_RESULT";
	public const string GASHA_EXCHANGE_TOP = "GASHA_EXCHANGE_TOP";
	public const string GASHA_EXCHANGE_LIST = "GASHA_EXCHANGE_LIST";
	public const string GASHA_EXCHANGE_DETAIL = "GASHA_EXCHANGE_DETAIL";

	// その他
	public const string OTHER = "OTHER";
	public const string OTHER_TOP = "OTHER_TOP";
	public const string USER_PROFILE = "USER_PROFILE";
	public const string PASS_CODE = "PASS_CODE";
	public const string OPTION = "OPTION";
	public const string CONTACT = "CONTACT";
	public const string REGULATION = "REGULATION";
	public const string HELP = "HELP";
	public const string ITEM = "ITEM";
	public const string ACHIEVEMENTS = "ACHIEVEMENTS";
	public const string CHARA_PROFILE = "CHARA_PROFILE";
	public const string GALLERY = "GALLERY";
	public const string STILL_GALLERY = "STILL_GALLERY";
	public const string CARD_GALLERY = "CARD_GALLERY";
	public const string AVATAR_COSCHANGE = "AVATAR_COSCHANGE";
	public const string FAVORITE_CARD_SELECT = "FAVORITE_CARD_SELECT";
	/// <summary>
	/// HOME_PRESENT shares the HOME_ prefix but is listed outside the home group, like HOME_OPTION
	/// and HOME_TALENT_LIST further down.
	/// </summary>
	public const string HOME_PRESENT = "HOME_PRESENT";
    public const string TSUKI_TUNES = "TSUKI_TUNES";
	/// <summary>
	/// RECYCLE_SHOP here and STUDIO_RECYCLE_SHOP in the game group are different values, as are
	/// GALLERY, STILL_GALLERY and CARD_GALLERY.
	/// </summary>
	public const string RECYCLE_SHOP = "RECYCLE_SHOP";
	public const string MISSION_EXCHANGE_LIST = "MISSION_EXCHANGE_LIST";
	public const string MISSION_EXCHANGE_DETAIL = "MISSION_EXCHANGE_DETAIL";


	// つながり
	public const string CHARAMIDE = "CHARAMIDE";
	public const string DEGREE = "DEGREE";

	// 通信
	public const string COMMU = "COMMU";
	public const string COMMU_TOP = "COMMU_TOP";
	public const string COMMU_PLAYER_INFO = "COMMU_PLAYER_INFO";

	// ともだち
	public const string FRIEND = "FRIEND";
	public const string FRIEND_TOP = "FRIEND_TOP";
	public const string FRIEND_PLAYER_INFO = "FRIEND_PLAYER_INFO";
	
	// リザルト
	public const string LIVE_RESULT_TOP = "LIVE_RESULT_TOP";
	public const string LIVE_RESULT = "LIVE_RESULT";

	// イベントリザルト
	public const string EVENT_LIVE_RESULT = "EVENT_LIVE_RESULT";

	// HOME_OPTION
	public const string HOME_OPTION = "HOME_OPTION";
	
	// タレント一覧
	public const string HOME_TALENT_LIST = "HOME_TALENT_LIST";
	
	// チュートリアル
	public const string TUTORIAL = "TUTORIAL";
	public const string TUTORAL_TOP = "TUTORAL_TOP";

	// メンテナンス
	public const string MAINTENANCE = "MAINTENANCE";
	public const string MAINTENANCE_TOP = "MAINTENANCE_TOP";
	
	// イベント
	public const string EVENT_PAGE = "EVENT_PAGE";
	/// <summary>
	/// EVENT_PAGE, not EVENT, is the area name of the event group. EVENT_LIVE_RESULT above and
	/// EVENT_DRAMA in the next group are further event-prefixed strings kept outside it.
	/// </summary>
	public const string EVENT_TOP = "EVENT_TOP";
	public const string EVENT_MUSIC_SELECT = "EVENT_MUSIC_SELECT";
	public const string EVENT_REWARD = "EVENT_REWARD";
	public const string EVENT_RANKING = "EVENT_RANKING";
	public const string EVENT_FINAL_CONFILM = "EVENT_FINAL_CONFILM";
	public const string EVENT_GASHA = "EVENT_GASHA";
	public const string EVENT_EXCHANGE = "EVENT_EXCHANGE";
	public const string EVENT_RAID_DRAMA = "EVENT_RAID_DRAMA";
	
	//はじめるゲーム
	public const string SUGOROKU = "SUGOROKU";
	public const string SUGOROKU_TOP = "SUGOROKU_TOP";
	/// <summary>
	/// EXCHANGE is its own value, separate from GASHA_EXCHANGE_*, EVENT_EXCHANGE, FC_EXCHANGE_TOP,
	/// CARD_EXCHANGE and the MISSION_EXCHANGE_* pair.
	/// </summary>
	public const string EXCHANGE = "EXCHANGE";
	public const string EVENT_DRAMA = "EVENT_DRAMA";
	public const string SUGOROKU_FINAL_CONFILM = "SUGOROKU_FINAL_CONFILM";
	public const string STUDIO = "STUDIO";
	public const string STUDIO_TOP = "STUDIO_TOP";
	public const string STUDIO_CHARA_DETAIL = "STUDIO_CHARA_DETAIL";
	public const string STUDIO_RECYCLE_SHOP = "STUDIO_RECYCLE_SHOP";
	
	// ショップ
	public const string SHOP = "SHOP";
	public const string SHOP_TOP = "SHOP_TOP";
	public const string JEWEL_SHOP = "JEWEL_SHOP";
	public const string CONTINUE_POINT = "CONTINUE_POINT";
	public const string CARD_EXCHANGE = "CARD_EXCHANGE";
	
	// ファン倶楽部
	public const string FANCLUB = "FANCLUB";
	public const string FANCLUB_TOP = "FANCLUB_TOP";
	/// <summary>
	/// The fan club sub-pages mostly use the shorter FC_ prefix, while FANCLUB_TOP and
	/// FANCLUB_CERTIFICATE keep the full one.
	/// </summary>
	public const string FC_CHANGE_DEGREE = "FC_CHANGE_DEGREE";
	public const string FC_CHANGE_SKIN = "FC_CHANGE_SKIN";
	public const string FC_DRAMA_TOP = "FC_DRAMA_TOP";
	public const string FC_DRAMA_CHAPTER = "FC_DRAMA_CHAPTER";
	public const string FC_EXCHANGE_TOP = "FC_EXCHANGE_TOP";
	public const string FC_SHOP_TOP = "FC_SHOP_TOP";
	public const string FANCLUB_CERTIFICATE = "FANCLUB_CERTIFICATE";

    // おでかけ
    public const string OUTING              = "OUTING";
    public const string OUTING_TOP          = "OUTING_TOP";
    public const string OUTING_MAP          = "OUTING_MAP";

    // まちなか
    public const string LAND                = "LAND";
    public const string LAND_TOP            = "LAND_TOP";
    public const string LAND_FORTUNE_TOP    = "LAND_FORTUNE_TOP";
    public const string LAND_FORTUNE_RESULT = "LAND_FORTUNE_RESULT";
    public const string LAND_SHOP_TOP       = "LAND_SHOP_TOP";
    public const string LAND_UNIT_TOP       = "LAND_UNIT_TOP";

    //ステージ
    public const string RUNGAME              = "RUNGAME";
    /// <summary>
    /// The run-game group has three separate result values: RUNGAME_RESULT, RUNGAME_RESULT_TOP and
    /// RUNGAME_RESULT_LAST.
    /// </summary>
    public const string RUNGAME_MUSIC_SELECT = "RUNGAME_MUSIC_SELECT";
    public const string RUNGAME_UNIT_SELECT  = "RUNGAME_UNIT_SELECT";
    public const string RUNGAME_RESULT       = "RUNGAME_RESULT";
    public const string RUNGAME_RESULT_TOP   = "RUNGAME_RESULT_TOP";
    public const string RUNGAME_RESULT_LAST  = "RUNGAME_RESULT_LAST";
}
