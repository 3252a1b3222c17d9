/// <summary>
/// パネル系の定義クラス
/// </summary>
public class DEFINE_PANEL
{
		/// <summary>
		/// Panel ids share value ranges with DEFINE_PAGE, and 10000 and 99999 appear in both
		/// classes, so a bare int does not show which class it came from.
		/// </summary>
		public const int TITLE_TOP = 101; // タイトル：TOP
		public const int HOME_TOP = 201; // ホーム：TOP
		public const int LIVE_MUSIC_SELECT = 301; // ライブ：楽曲選択
		public const int LIVE_FINAL_CONFIRMATION = 302; // ライブ：最終確認
		public const int LIVE_RESULT = 303; // ライブ：結果
		/// <summary>
		/// GASHA_TOP is 400, the same as the page id and not 401, and the talent and apartment
		/// panels use the 500 and 600 ranges while their pages are 600 and 500.
		/// </summary>
		public const int GASHA_TOP = 400; // ガシャ：TOP
		public const int TALENT_TOP = 501; // 才能開花：TOP
		public const int TALENT_CARD_DATA = 502; // 才能開花：カードデータ
		public const int TALENT_CARD_DETAIL = 503; // 才能開花：カード詳細
		public const int TALENT_CHARA_DETAIL = 504; // 才能開花：キャラクター詳細
		public const int TALENT_LAYOUT_CHANGE = 505; // 才能開花：レイアウト変更
		public const int TALENT_CLOTHES_CHANGE = 506; // 才能開花：衣装変更
		public const int TALENT_GROWTH_BOARD = 507; // 才能開花：成長ボード
		public const int APARTMENT_TOP = 601; // マンション：TOP
		public const int APARTMENT_ROOM = 602; // マンション：部屋
		public const int APARTMENT_OUTING = 603; // マンション：おでかけ
		public const int APARTMENT_ROOM_ASSIGN = 605; // マンション：部屋配置
		public const int APARTMENT_REFORM = 606; // マンション：リフォーム
		public const int MAP_TOP = 701; // マップ：TOP
		public const int SHOP_TOP = 801; // ショップ：TOP
		public const int OTHER_TOP = 901; // その他：TOP
		public const int DRAMA_TOP = 1001; // ドラマ：TOP
		public const int COMMON_CHARA_PROFILE = 10000; // 汎用：キャラプロフィール
		public const int COSTUME_CHANGE = 10001; // 汎用：コスチューム変更
		public const int OUTING_TOP = 11001; // アウティング：TOP

		public const int DEBUG = 99999; // デバッグ
		
		public const int NONE = 0; // なし
	
	
		public const int SPLASH_TOP = 11; // 初期画面
}
