/// <summary>
/// ページ系の定義クラス
/// </summary>
public class DEFINE_PAGE
{
		/// <summary>
		/// Page ids are spaced in hundreds, and each page's panels in DEFINE_PANEL mostly reuse its
		/// hundred plus a small offset.
		/// </summary>
		public const int TITLE = 100; // タイトル
		public const int HOME = 200; // ホーム
		public const int LIVE = 300; // ライブ
		public const int LIVE_RESULT = 301; // ライブ（結果）
		public const int GASHA = 400; // ガシャ
		public const int APARTMENT = 500; // Apartment
		public const int TALENT = 600; // 才能開花画面
		public const int MAP = 700; // マップ
		public const int SHOP = 800; // ショップ
		public const int OTHER = 900; // その他
		public const int DRAMA = 1000; // ドラマ画面
		public const int CHARAPROFILE = 10000; // キャラクタープロフィール
		public const int OUTING = 11000; // おでかけ
		public const int DEBUG = 99999; // デバッグ

		public const int NONE = 0; // なし
	
	
		public const int SPLASH = 1; // 初期画面
}
