/// <summary>
/// API名等 定義群
/// </summary>
public class DEFINE_API
{
    /// <summary> APIトップ </summary>
    public const string API_INDEX = "api/index";

    /// <summary> 管理マスタ一覧取得 </summary>
    public const string TOOL_GET_TABLES = "system/master/getTables";

    /// <summary> CUID生成依頼 </summary>
    public const string REGIST_NONCE = "registration/nonce/";

    /// <summary> ユーザー作成 </summary>
    public const string CREATE_USER = "registration/createUser/";

    /// <summary> ログイン </summary>
    public const string AUTH_LOGIN_INDEX = "auth/login/";

    /// <summary> データリセット </summary>
    public const string USER_RESET_INDEX = "user/reset/";

    /// <summary> 全データ取得 </summary>
    public const string GET_ALL_DATA = "home/data/get";

    /// <summary> ホーム画面トップ </summary>
    public const string HOME_TOP_INDEX = "home/top";

    /// <summary> ホーム画面トップ(ログインボーナス取得込み) </summary>
    public const string HOME_LOGIN_INDEX = "home/login";

    /// <summary> お知らせトップ </summary>
    public const string MAIL_LIST = "mail/list";

    /// <summary> お知らせ本文 </summary>
    public const string MAIL_READ = "mail/read";

    /// <summary> プロフィールトップ編集 </summary>
    public const string USER_EDIT_TOP = "user/edit/top";

    /// <summary> プロフィール 一言入力編集 </summary>
    public const string USER_EDIT_WELCOME = "user/edit/welcome";

    /// <summary> プロフィール背景編集 </summary>
    public const string USER_EDIT_BACKGROUND = "user/edit/background";

    /// <summary> お知らせリスト </summary>
    public const string NEWS_LIST = "news/list";

    /// <summary> お知らせ本文 </summary>
    public const string NEWS_READ = "news/read";

    /// <summary> ライブ出撃トップ </summary>
    public const string LIVE_TOP_INDEX = "live/list/top";

    /// <summary> スポット情報取得 </summary>
    public const string LIVE_SPOT_SELECT = "live/spot/getSpot";

    /// <summary> スポット配置保存 </summary>
    public const string LIVE_SPOT_SAVE = "live/spot/saveSpot";

    /// <summary> 落とし物情報取得 </summary>
    public const string LIVE_SPOT_RELEASE_ITEM = "item/spot/release";

    /// <summary> 箱チケ取得 </summary>
    public const string LIVE_SPOT_SHOW_BOX_ITEM = "live/spot/showBoxItems";

    /// <summary> 落とし物情報更新 </summary>
    public const string LIVE_SPOT_REFRESH_ITEM = "item/refleshBox/use";

    /// <summary> 落とし物情報更新 </summary>
    public const string LIVE_SPOT_REFRESH_MONEY = "shop/refleshBox/purchase";

    /// <summary> ライブ遊んで遊ぼうトップ </summary>
    public const string LIVE_PLAY_INDEX = "live/start";

    /// <summary> ライブ終了トップ </summary>
    public const string LIVE_RESULT_INDEX = "live/result";

    /// <summary> ライブ終了トップ（救済情報取得） </summary>
    public const string LIVE_RESULT_AFTER = "live/salvage";

    /// <summary> ランキングリスト取得 </summary>
    public const string LIVE_RANKING = "live/ranking/list";

    /// <summary> プレイヤー情報取得 </summary>
    public const string LIVE_RANKER_PROFILE = "live/ranking/showUserData";

    /// <summary> ミッション情報取得 </summary>
    public const string LIVE_GET_MISSION = "live/mission/getAchived";

    /// <summary> コーデ編集トップ </summary>
    public const string TALENT_TOP_INDEX = "talent/top";

    /// <summary> コーデ編集（全体情報の更新） </summary>
    public const string TALENT_UPDATE_ALL_UNIT_POSITION = "unit/edit/positionAll";

    /// <summary> コーデ編集（単一情報の移動・解放） </summary>
    public const string TALENT_UPDATE_SINGLE_UNIT_POSITION = "unit/edit/positionSingle";

    /// <summary> コーデ編集（コーデ解散） </summary>
    public const string TALENT_DISSOLUTION_UNIT = "unit/edit/breakup";

    /// <summary> コーデ編集（コーデ名更新） </summary>
    public const string TALENT_UNIT_NAME_CHANGE = "unit/edit/name";

    /// <summary> コーデ編集（パートナー設定変更） </summary>
    public const string TALENT_UNIT_MAIN_CHANGE = "unit/edit/main";

    /// <summary> 成長盤トップ </summary>
    public const string TALENT_GROWTH_TOP_INDEX = "growthBoard/top";

    /// <summary> 成長盤パネル解放 </summary>
    public const string TALENT_GROWTH_PANEL_RELEASE_INDEX = "growthBoard/Releasepanel";

    /// <summary> 成長盤解放 </summary>
    public const string TALENT_GROWTH_BOARD_RELEASE_INDEX = "growthBoard/Releaseboard";

    /// <summary> バッジクリア </summary>
    public const string TALENT_CARD_BADGE_CLEAR = "badge/clear/card";

    /// <summary> カードの差分選択 </summary>
    public const string TALENT_CARD_COSTUME_CHANGE = "card/costume/change";

    /// <summary> ラッキーアクセサリートップ </summary>
    public const string TALENT_LUCK_TOP = "card/luck/top";

    /// <summary> ラッキーアクセサリー </summary>
    public const string TALENT_LUCK_UP = "card/luck/up";

    /// <summary> ローテーション </summary>
    public const string TALENT_GET_INDEX = "unit/get/index";

    /// <summary> キャラクター更新 </summary>
    public const string USER_CHARA_UPDATE = "user/chara_update/index";

    /// <summary> ホーム画面キャラクター着替え </summary>
    public const string USER_CHARA_COS_CHANGE = "chara/costume/change";

    /// <summary> ホーム画面キャラクター差分読み込み </summary>
    public const string USER_CHARA_COS_READ = "chara/costume/read";

    /// <summary> アパートメントトップ </summary>
    public const string APARTMENT_TOP = "dormitory/top";

    /// <summary> アパートメント部屋割り変更 </summary>
    public const string UPDATE_ROOM_ASSIGN = "dormitory/room/enterLeaveRoom";

    /// <summary> アパートメント部屋割り変更 </summary>
    public const string UPDATE_MULTI_ROOM_ASSIGN = "dormitory/room/enterLeaveRoomMulti";

    /// <summary> アパートメント大部屋住み設定 </summary>
    public const string UPDATE_EXTERIOR = "apartment/update_exterior/index";

    /// <summary> アパートメント個室家具変更 </summary>
    public const string UPDATE_INTERIOR = "dormitory/room/setInterior";

    /// <summary> アパートメント自己紹介変更 </summary>
    public const string UPDATE_INTRODUCE = "dormitory/room/introduce";

    /// <summary> 大部屋住人割当 </summary>
    public const string UPDATE_APARTMENT_BULK_ENTER = "dormitory/room/bulkEnter";

    /// <summary> アパートメントデッキトップ </summary>
    public const string APARTMENT_DECK_TOP = "dormitory/deck/top";

    /// <summary> アパートメントデッキ設定の名前付け </summary>
    public const string APARTMENT_DECK_RENAME = "dormitory/deck/rename";

    /// <summary> アパートメントデッキ設定の保存 </summary>
    public const string APARTMENT_DECK_SET = "dormitory/deck/set";

    /// <summary> アパートメントデッキ設定の適応 </summary>
    public const string APARTMENT_DECK_APPLY = "dormitory/deck/apply";

    /// <summary> アパートメント部屋変更 </summary>
    public const string APARTMENT_ROOM_CHANGE = "dormitory/room/change";

    /// <summary> グリッター収集 </summary>
    public const string UPDATE_GLITTER = "glitter/collect";

    /// <summary> 配置モード用家具全て取得 </summary>
    public const string GET_INTERIOR = "dormitory/get/interior";

    /// <summary> 配置モード用衣装全て取得 </summary>
    public const string GET_COSTUME = "chara/costume";

    /// <summary> サイドストーリー終了確認時チケット消費取得 </summary>
    public const string SIDESTORY_RESULT = "sideStory/result";

    /// <summary> こそこそ話取得 </summary>
    public const string CHARA_PHYSICALCONTACT = "chara/physicalcontact";

    /// <summary> 推しネーム祝福 </summary>
    public const string WISH_GRANT = "wish/grant";

    /// <summary> アイテム使用領域 </summary>
    public const string SPEND_CCN_ITEM = "item/commItem/spend";

    /// <summary> キャラ別サイドストーリー取得 </summary>
    public const string SIDESTORY_LIST = "sideStory/list/chara";

    /// <summary> キャラクタープロフィールトップ </summary>
    public const string CHARA_PROFILE_TOP = "chara/profile";

    /// <summary> キャラクターボイス既読 </summary>
    public const string CHARA_PROFILE_READ_VOICE = "chara/profile/readvoice";

    /// <summary> キャラクタープロフィール既読 </summary>
    public const string CHARA_PROFILE_READ_PROFILE = "chara/profile/readprofile";

    /// <summary> お出かけトップ </summary>
    public const string OUTING_TOP = "outing/top";

    /// <summary> お出かけ中のユーザー情報取得 </summary>
    public const string UPDATE_USER_OUTING = "outing/go";

    /// <summary> お出かけ時間短縮 </summary>
    public const string OUTING_SHORT_TIME = "outing/shortening";

    /// <summary> お出かけ完了時 </summary>
    public const string COMPLETE_OUTING = "outing/result";

    /// <summary> ドラマトップ </summary>
    public const string DRAMA_TOP_INDEX = "story/top/index";

    /// <summary> ドラマ開始 </summary>
    public const string DRAMA_START_INDEX = "story/start/index";

    /// <summary> ドラマ終了 </summary>
    public const string DRAMA_END_INDEX = "story/end/index";

    /// <summary> ドラマミッション情報取得 </summary>
    public const string DRAMA_GET_MISSION_INFO = "story/mission";

    /// <summary> ドラマスキップ </summary>
    public const string DRAMA_RELEASE_KEY = "story/release/key";

    /// <summary> フレンドトップ </summary>
    public const string FRIEND_TOP_INDEX = "friend/top";

    /// <summary> フレンド申請 </summary>
    public const string FRIEND_REQUEST_INDEX = "friend/request/send";

    /// <summary> フレンド承認 </summary>
    public const string FRIEND_REQUEST_APPROVAL_INDEX = "friend/request/approve";

    /// <summary> フレンド申請取消 </summary>
    public const string FRIEND_REQUEST_CANCEL_INDEX = "friend/request/cancel";

    /// <summary> フレンド申請拒否 </summary>
    public const string FRIEND_REQUEST_REJECT_INDEX = "friend/request/reject";

    /// <summary> フレンド解除 </summary>
    public const string FRIEND_DELETE_INDEX = "friend/delete";

    /// <summary> フレンド検索 </summary>
    public const string FRIEND_SEARCH_INDEX = "friend/search";

    /// <summary> スクラウントップ </summary>
    public const string SCROUNGE_TOP_INDEX = "scrounge/top";

    /// <summary> スクラウント募集 </summary>
    public const string SCROUNGE_SEND_INDEX = "scrounge/send";

    /// <summary> スクラウント送り </summary>
    public const string SCROUNGE_SHARING_INDEX = "scrounge/sharing";

    /// <summary> 送っていただいた試供品表示用 </summary>
    public const string SCROUNGE_RECORD_RECEIVE = "scrounge/record/receive";

    /// <summary> おすそ分けした試供品表示用 </summary>
    public const string SCROUNGE_RECORD_SHARING = "scrounge/record/sharing";

    /// <summary> スクラウントジャンルランダムで返す </summary>
    public const string SCROUNGE_CATEGORY_CHANGE = "scrounge/category/change";

    /// <summary> ショップトップ </summary>
    public const string SHOP_TOP_INDEX = "stoneShop/list";

    /// <summary> ハートフルストーン課金処理 </summary>
    public const string SHOP_START_PURCHASE = "purchase/start";

    /// <summary> ハートフルストーン課金処理確認 </summary>
    public const string SHOP_STOP_PURCHASE = "purchase/cancel";

    /// <summary> ハートフルストーン課金終了処理 </summary>
    public const string SHOP_END_PURCHASE = "purchase/end";

    /// <summary> 利用可能課金商品一覧取得 </summary>
    public const string SHOP_GET_AVAIABLE_LIST = "purchase/list/available";

    /// <summary> 見積もり用課金情報算出処理 </summary>
    public const string SHOP_GET_USE_STONE = "money/spend/estimate";

    /// <summary> アクティビティパワー購入トップ </summary>
    public const string SHOP_LIFE_RECOVER_TOP = "shop/ap/top";

    /// <summary> アクティビティパワー購入実行 </summary>
    public const string SHOP_EXEC_LIFE_RECOVER = "shop/ap/purchase";

    /// <summary> アクティビティパワー購入使用 </summary>
    public const string ITEM_EXEC_LIFE_RECOVER = "item/apitem/use";

    /// <summary> ハートフルストーン履歴 </summary>
    public const string SHOP_GET_STONE_HISTORY = "shop/stone_history";

    /// <summary> ハートフルストーン取得理由取得処理 </summary>
    public const string MONEY_RECORD_GET = "money/record/get";

    /// <summary> ハートフルストーン消費理由取得処理 </summary>
    public const string MONEY_RECORD_LOST = "money/record/lost";

    /// <summary> 楽曲購入トップ </summary>
    public const string SHOP_MUSIC_TOP = "shop/music/top";

    /// <summary> 楽曲カード購入 </summary>
    public const string SHOP_MUSIC_BUY = "shop/music/buy";

    /// <summary> 不要カードの交換トップ </summary>
    public const string SHOP_RECYCLE_TOP = "shop/recycle/top";

    /// <summary> 不要カードの交換（成長ポイントに交換） </summary>
    public const string SHOP_RECYCLE_POINT = "shop/recycle/point";

    /// <summary> 不要カードの交換（アイテムに交換） </summary>
    public const string SHOP_RECYCLE_ITEM = "shop/recycle/item";

    /// <summary> 不要カードの交換（報酬獲得経験値に交換） </summary>
    public const string SHOP_RECYCLE_CARD_EXP = "shop/recycle/cardexp";

    /// <summary> ジュエリーショップトップ </summary>
    public const string JEWEL_SHOP_TOP = "shop/lineup";

    /// <summary> ジュエリー購入 </summary>
    public const string JEWEL_SHOP_BUY = "shop/buy";

    /// <summary> ジュエリー履歴 </summary>
    public const string JEWEL_SHOP_HISTORY = "shop/history";

    /// <summary> 交換トップ </summary>
    public const string SHOP_EXCHANGE_TOP = "shop/exchange/top";

    /// <summary> 遊園地チケット購入 </summary>
    public const string SHOP_BUY_PARK_PLAYTICKET = "shop/buy/parkPlayTicket";

    /// <summary> その他メニュー トップ </summary>
    public const string OTHER_CONTACT_INDEX = "other/contact/index";

    /// <summary> その他メニュー お知らせ </summary>
    public const string OTHER_REGULATION_INDEX = "other/regulation/index";

    /// <summary> その他メニュー お気に入りカード </summary>
    public const string OTHER_UPDATE_FAVORITE_CARD = "user/edit/favorite";

    /// <summary> Twitterキャンペーンツイート成功時のチャージ </summary>
    public const string TWITTER_CAMPAIGN_TWEET = "twitter/campaign/tweet";

    /// <summary> キャラ警察シリアルNO一覧 </summary>
    public const string CHARAMIDE_SERIAL_LIST = "charamide/serial/list";

    /// <summary> パスコード発行 </summary>
    public const string OTHER_PASSCODE_GET = "transfer/get";

    /// <summary> パスワードチェック </summary>
    public const string OTHER_PASSCODE_PASSWORD = "transfer/password";

    /// <summary> パスコード引き継ぎ </summary>
    public const string OTHER_PASSCODE_CHECK = "transfer/registration";

    /// <summary> アイコン変更 トップ </summary>
    public const string OTHER_AVATAR_TOP_INDEX = "avatar/top";

    /// <summary> アイコン変更確認 編集 </summary>
    public const string OTHER_AVATAR_EDIT_INDEX = "avatar/edit";

    /// <summary> 図鑑 </summary>
    public const string OTHER_GALLERY_TOP = "gallery/top";

    /// <summary> シングルボイスCG既読更新 </summary>
    public const string OTHER_GALLERY_STILL_READ = "gallery/still/read";

    /// <summary> アイテム全て取得 </summary>
    public const string ITEM_CONSUMABLE_ALL = "item/consumable/all";

    /// <summary> ガシャ トップ </summary>
    public const string GASHA_TOP = "gacha/top";

    /// <summary> ガシャ実行 </summary>
    public const string GASHA_RESULT = "gacha/result";

    /// <summary> ガシャ履歴 </summary>
    public const string GASHA_HISTORY = "gacha/history";

    /// <summary> ガシャ交換トップ </summary>
    public const string GASHA_EXCHANGE_TOP = "gacha/exchange/top";

    /// <summary> ガシャ交換実行 </summary>
    public const string GASHA_EXCHANGE = "gacha/exchange";

    /// <summary> ガシャ交換履歴 </summary>
    public const string GASHA_EXCHANGE_HISTORY = "gacha/exchange/history";

    /// <summary> ガシャ交換ポイント交換リスト </summary>
    public const string GASHA_EXCHANGE_POINTLIST = "gacha/exchange/pointlist";

    /// <summary> アチーブメント トップ </summary>
    public const string ACHIEVEMENT_TOP = "achievement/top";

    /// <summary> アチーブメント 一括受取 </summary>
    public const string ACHIEVEMENT_RECEIVE = "achievement/receive";

    /// <summary> アチーブメント NEW削除 </summary>
    public const string ACHIEVEMENT_NEW_DELETE = "achievement/new/delete";

    /// <summary> プロフィール </summary>
    public const string USER_PROFILE = "user/profile";

    /// <summary> プロフィール 一言入力編集 </summary>
    public const string USER_EDIT_COMMENT = "user/edit/comment";

    /// <summary> プロフィールユーザー名更新 </summary>
    public const string USER_EDIT_NAME = "user/edit/name";

    /// <summary> プロフィール誕生日更新 </summary>
    public const string USER_BIRTHDAY_EDIT = "user/edit/birthday";

    /// <summary> アトリエトップ </summary>
    public const string STUDIO_TOP = "studio/top";

    /// <summary> アトリエ家具配置トップ </summary>
    public const string STUDIO_LAYOUT_TOP = "studio/layout/top";

    /// <summary> アトリエ家具配置保存 </summary>
    public const string STUDIO_LAYOUT_SAVE = "studio/layout/set/save";

    /// <summary> アトリエキャラ配置トップ </summary>
    public const string STUDIO_CHARA_TOP = "studio/chara/top";

    /// <summary> アトリエキャラ配置保存 </summary>
    public const string STUDIO_CHARA_SAVE = "studio/chara/save";

    /// <summary> アトリエキャラ配置 メンバー編集 </summary>
    public const string STUDIO_CHARA_EDIT_MEMBER = "studio/chara/edit/member";

    /// <summary> アトリエキャラ配置 着せ替え編集 </summary>
    public const string STUDIO_CHARA_EDIT_COSTUME = "studio/chara/edit/costume";

    /// <summary> アトリエキャラ配置 向き/表情 編集 </summary>
    public const string STUDIO_CHARA_EDIT_MOTION = "studio/chara/edit/motion";

    /// <summary> アトリエキャラ配置 ネーム編集 </summary>
    public const string STUDIO_CHARA_SET_EDIT_NAME = "studio/chara/set/name";

    /// <summary> サロンショップ家具交換 </summary>
    public const string STUDIO_FURNITURE_EXCHANGE = "shop/furniture/exchange";

    /// <summary> アトリエキャプチャ撮影用 </summary>
    public const string STUDIO_CAPTURE = "studio/capture/index";

    /// <summary> アトリエ自分以外のユーザーを取得 </summary>
    public const string STUDIO_GET_RANDOM_USER = "studio/top/random";

    /// <summary> アトリエ キャラ配置セット一覧 </summary>
    public const string STUDIO_CHARA_SET_LIST = "studio/chara/set/list";

    /// <summary> アトリエ キャラ配置セット保存 </summary>
    public const string STUDIO_CHARA_SET_SAVE = "studio/chara/set/save";

    /// <summary> アトリエ キャラ配置セットに変更 </summary>
    public const string STUDIO_CHARA_SET_LOAD = "studio/chara/set/load";

    /// <summary> アトリエ 家具配置セット一覧 </summary>
    public const string STUDIO_FURNITURE_SET_LIST = "studio/layout/set/list";

    /// <summary> アトリエ 家具配置セット ネーム編集 </summary>
    public const string STUDIO_FURNITURE_SET_EDIT_NAME = "studio/layout/set/name";

    /// <summary> アトリエ 家具配置セット保存 </summary>
    public const string STUDIO_FURNITURE_SET_SAVE = "studio/layout/set/save";

    /// <summary> アトリエ 家具配置セット 読込み </summary>
    public const string STUDIO_FURNITURE_SET_GET = "studio/layout/set/get";

    /// <summary> いいね投票 </summary>
    public const string LIKE_SEND = "like/send";

    /// <summary> いいね投票履歴 </summary>
    public const string LIKE_HISTORY = "like/history";

    /// <summary> 系ミニゲーム トップ </summary>
    public const string PARK_ATRACTION_TOP = "park/atraction/top";

    /// <summary> 遊園地チケット使用処理 </summary>
    public const string PARK_FORTUNE_DRAW = "park/fortune/draw";

    /// <summary> 遊園地トップ </summary>
    public const string LAND_TOP = "park/top";

    /// <summary> チュートリアルトップ </summary>
    public const string TUTORIAL_HOME = "tutorial/home/top";

    /// <summary> チュートリアルステップの完了 </summary>
    public const string TUTORIAL_STEP_DONE = "tutorial/step/done";

    /// <summary> チュートリアルステップの取得 </summary>
    public const string TUTORIAL_STEP_GET = "tutorial/step/get";

    /// <summary> チュートリアルステップの完了 </summary>
    public const string TUTORIAL_STEP_COMPLETE = "tools/tutorial/complete";

    /// <summary> デバッグ用アイテム取得 </summary>
    public const string DEBUG_TOOLS_ITEM_GET = "tools/item/get";

    /// <summary> 水着イベント用シナリオジャンプAPI追加（2015年7月イベント） </summary>
    public const string DEBUG_TOOLS_EVENT_002_JUMP = "tools/event002/jump";

    /// <summary> デバッグ用AP設定 </summary>
    public const string DEBUG_TOOLS_AP_CHANGE = "tools/ap/change";

    /// <summary> デバッグ用タメゴロー設定 </summary>
    public const string DEBUG_TOOLS_LIKE_RESETCOUNTDAILY = "tools/like/resetCountDaily";

    /// <summary> デバッグ用時間操作 </summary>
    public const string DEBUG_TOOLS_TIME_OFFSET = "tools/time/offset";

    /// <summary> デバッグ用コンタクトカウントリセット </summary>
    public const string DEBUG_TOOLS_RESET_CONTACT_COUNT = "tools/chara/resetcontactcount";

    /// <summary> イベント メインページ(2014年9月イベント) </summary>
    public const string EVENT_001_TOP = "event/001/top";

    /// <summary> イベントポイント受取 </summary>
    public const string EVENT_RECEIVE_POINT = "event/receive/point";

    /// <summary> イベント初期化 テスト用 </summary>
    public const string EVENT_INIT = "event/init";

    /// <summary> イベントランキング </summary>
    public const string EVENT_RANKING_LIST = "event/ranking/list";

    /// <summary> イベントランキング 周辺表示 </summary>
    public const string EVENT_RANKING_AROUND = "event/ranking/around";

    /// <summary> イベントランキング 報酬受け取り </summary>
    public const string EVENT_RECEIVE_RANKING = "event/receive/ranking";

    /// <summary> 2015年7月イベント トップ </summary>
    public const string EVENT_002_TOP = "event/002/top";

    /// <summary> 2015年7月イベント ダイス回し </summary>
    public const string EVENT_002_DICE = "event/002/dice";

    /// <summary> 2015年7月イベント リザルトトップ </summary>
    public const string EVENT_002_LIVE_START = "event/002/live/start";

    /// <summary> 2015年7月イベント リザルトトップ </summary>
    public const string EVENT_002_LIVE_RESULT = "event/002/live/result";

    /// <summary> 2015年7月イベント リザルトトップ </summary>
    public const string EVENT_002_LIVE_RESULT_AFTER = "event/002/live/salvage";

    /// <summary> 2015年7月イベント マスボス報酬詳細 </summary>
    public const string EVENT_002_REWARD = "event/002/reward";

    /// <summary> 2015年7月イベント マスボス報酬詳細 </summary>
    public const string EVENT_002_REWARD_EXCHANGE = "event/002/reward/exchange";

    /// <summary> 2016年1月特番 トップ </summary>
    public const string EVENT_003_TOP = "event/003/top";

    /// <summary> 2016年1月特番 報酬一覧 </summary>
    public const string EVENT_003_REWARD = "event/003/reward";

    /// <summary> 2016年1月特番 報酬一覧 </summary>
    public const string EVENT_003_REWARD_PLAY = "event/003/reward/play";

    /// <summary> 2016年1月特番 リザルトトップ </summary>
    public const string EVENT_003_LIVE_START = "event/003/live/start";

    /// <summary> 2016年1月特番 リザルトトップ </summary>
    public const string EVENT_003_LIVE_RESULT = "event/003/live/result";

    /// <summary> 2016年1月特番 リザルトトップ </summary>
    public const string EVENT_003_LIVE_RESULT_AFTER = "event/003/live/salvage";

    /// <summary> 2015年7月イベント トップ </summary>
    public const string EVENT_004_TOP = "event/004/top";

    /// <summary> 2016年5月イベント トップ </summary>
    public const string EVENT_005_TOP = "event/005/top";

    /// <summary> 2016年5月イベント 累計ポイント受取 </summary>
    public const string EVENT_RECEIVE_TOTAL_POINT = "event/receive/totalPoint";

    /// <summary> 2016年5月イベント ガシャトップ </summary>
    public const string EVENT_GASHA_TOP = "event/gacha/top";

    /// <summary> 2016年5月イベント ガシャボックス回し </summary>
    public const string EVENT_GASHA_PLAY = "event/gacha/box/roll";

    /// <summary> 2016年5月イベント ガシャボックス回し </summary>
    public const string EVENT_GASHA_RESET = "event/gacha/box/reset";

    /// <summary> 2016年5月イベント 交換トップ </summary>
    public const string EVENT_EXCHANGE_TOP = "event/exchange/top";

    /// <summary> 2016年5月イベント 交換実施 </summary>
    public const string EVENT_EXCHANGE = "event/exchange";

    /// <summary> パネルミッショントップ </summary>
    public const string PANEL_MISSION_TOP = "panelMission/top";

    /// <summary> パネルミッション完了 </summary>
    public const string PANEL_MISSION_COMPLETE = "panelMission/complete/receive";

    /// <summary> 称号 トップ </summary>
    public const string DEGREE_TOP = "user/title/top";

    /// <summary> 称号 編集 </summary>
    public const string DEGREE_EDIT = "user/edit/title";

    /// <summary> ログ サーバー登録（フロント由来のもの） </summary>
    public const string LOG_FRONT_REGISTRATION = "log/front/registration";

    /// <summary> この配列に設定されているモノはHTTPSで通信する </summary>
    public static string[] SSL_LIST = new string[] {
        AUTH_LOGIN_INDEX
    };
}
