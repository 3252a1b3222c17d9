using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using static AppDefine;
using Syrobex;

public static class AppUtility
{
	public static DateTime GetDateTime(string strDate)
	{
		DateTime dt = new DateTime();
		if (!DateTime.TryParse(strDate, out dt))
		{
			AppDebug.LogError(string.Concat("can not change datetime:", strDate));
		}

		return dt;
	}

	// MonoのDateTimeの日付文字列フォーマットはバグ入っているので用意
	public static string FormatDateString(string strDate)
	{
		int year = int.Parse(strDate.Substring(0, 4));
		int month = int.Parse(strDate.Substring(5, 2));
		int date = int.Parse(strDate.Substring(8, 2));
		int hour = int.Parse(strDate.Substring(11, 2));
		int min = int.Parse(strDate.Substring(14, 2));
		var cultureInfo = new CultureInfo("ja-JP", false);
		return new DateTime(year, month, date, hour, min, 0).ToString("yyyy/MM/dd (ddd) HH:mm", cultureInfo);
	}

	/// <summary>
	/// 指定した日付が無期限かどうか
	/// </summary>
	/// <param name="date"></param>
	/// <returns></returns>
	public static bool IsIndefinitePeriod(DateTime date)
	{
		return date >= indefinitePeriodTo;
	}

	public static Texture2D GetRankTexture( LIVE_RANK rank )
	{
		return Resources.Load<Texture2D>("Images/RankIcons/"+ rank.ToString() );
	}

	public static string GetEventSpecificText(AppDefine.EVENT_SPECIFIC_TYPE specificType)
	{
		switch (specificType)
		{
			case EVENT_SPECIFIC_TYPE.EVENT_PT:
				return AppTextData.GetText(AppTextData.FLAG.EVENT, 1200);
			case EVENT_SPECIFIC_TYPE.CLEAR_BOOST:
				return AppTextData.GetText(AppTextData.FLAG.EVENT, 1201);
			case EVENT_SPECIFIC_TYPE.MISSION_BOOST:
				return AppTextData.GetText(AppTextData.FLAG.EVENT, 1202);
			case EVENT_SPECIFIC_TYPE.RESULT_BOOST:
				return AppTextData.GetText(AppTextData.FLAG.EVENT, 1203);
			case AppDefine.EVENT_SPECIFIC_TYPE.W_BOOST:
				return AppTextData.GetText(AppTextData.FLAG.EVENT, 1204);
			default:
				{
					AppDebug.LogError("表示できる特効テキストがありませんでした。");
					return string.Empty;
				}
		}
    }

	public static string GetEventSpecificValue(AppDefine.EVENT_SPECIFIC_TYPE specificType, int value)
	{
		switch (specificType)
		{
			case EVENT_SPECIFIC_TYPE.CLEAR_BOOST:
			case EVENT_SPECIFIC_TYPE.MISSION_BOOST:
				return AppTextData.GetText(AppTextData.FLAG.EVENT, 1014, value);
			default:
				return AppTextData.GetText(AppTextData.FLAG.EVENT, 1012, value);
		}
	}

	/// <summary>
	/// アイテムの種類からassetsbundle置き場へのパス文字列を取得する
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public static string GetItemImageFormat(ITEM_TYPE type)
	{
		DEFINE_FILE.IMAGE_TYPE image_type = DEFINE_FILE.IMAGE_TYPE.NONE;
		switch (type)
		{
			case AppDefine.ITEM_TYPE.CARD:
				image_type = DEFINE_FILE.IMAGE_TYPE.CARD;
				break;
			case AppDefine.ITEM_TYPE.COSTUME:
				image_type = DEFINE_FILE.IMAGE_TYPE.COSTUME_ICON;
				break;
			case AppDefine.ITEM_TYPE.CCN_ITEM:
				image_type = DEFINE_FILE.IMAGE_TYPE.CCN_ITEM;
				break;
			case AppDefine.ITEM_TYPE.GROW_ITEM:
				image_type = DEFINE_FILE.IMAGE_TYPE.GROWTH_ITEM;
				break;
			case AppDefine.ITEM_TYPE.AVATAR:
			case AppDefine.ITEM_TYPE.AVATAR_THUMB:
				return string.Empty;
			case AppDefine.ITEM_TYPE.GAME_MONEY:
			case AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE:
			case AppDefine.ITEM_TYPE.GAME_MONEY_FREE:
			case AppDefine.ITEM_TYPE.CARD_LUCK:
			case AppDefine.ITEM_TYPE.LIFE_RECOVER:
			case AppDefine.ITEM_TYPE.SPOT_OPEN:
			case AppDefine.ITEM_TYPE.MUSIC_RELEASE_ITEM:
			case AppDefine.ITEM_TYPE.RECYCLING_ITEM:
			case AppDefine.ITEM_TYPE.GASHA_POINT_LIMIT:
			case AppDefine.ITEM_TYPE.GASHA_POINT_NO_LIMIT:
			case AppDefine.ITEM_TYPE.AUTO_PLAY_TICKET:
			case AppDefine.ITEM_TYPE.ITEM_TYPE_LUCK_UP:
			case AppDefine.ITEM_TYPE.GACHA_TICKET:
			case AppDefine.ITEM_TYPE.LIMIT_GACHA_TICKET:
			case AppDefine.ITEM_TYPE.EVENT_DRAMA_RELEASE_KEY:
			case AppDefine.ITEM_TYPE.EVENT_CONTINUATION_PTS:
			case AppDefine.ITEM_TYPE.LAND_TICKET:
			case AppDefine.ITEM_TYPE.LAND_POINT:
			case AppDefine.ITEM_TYPE.SUGOROKU_POINT_ITEM:
			case AppDefine.ITEM_TYPE.SUGOROKU_ITEM:
				image_type = DEFINE_FILE.IMAGE_TYPE.CONSUMABLE_ITEM;
				break;
			case AppDefine.ITEM_TYPE.HOME_BACKGROUND:
				image_type = DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND_THUMBNAIL;
				break;
			case AppDefine.ITEM_TYPE.APART_INTERIOR:
				image_type = DEFINE_FILE.IMAGE_TYPE.INTERIOR_ITEM;
				break;
			case AppDefine.ITEM_TYPE.FURNITURE:
				image_type = DEFINE_FILE.IMAGE_TYPE.FURNITURE_ICON;
				break;
			case AppDefine.ITEM_TYPE.MOTION:
				image_type = DEFINE_FILE.IMAGE_TYPE.MOTION_ICON;
				break;
			case AppDefine.ITEM_TYPE.DEGREE:
				image_type = DEFINE_FILE.IMAGE_TYPE.DEGREE;
				break;
			case AppDefine.ITEM_TYPE.DEGREE_FRAME:
				image_type = DEFINE_FILE.IMAGE_TYPE.DEGREE_FRAME;
				break;
			case AppDefine.ITEM_TYPE.AP_REPAIR_IMMEDIATE:
				image_type = DEFINE_FILE.IMAGE_TYPE.AP_REPAIR_IMMEDIATE;
				break;
			case AppDefine.ITEM_TYPE.SCHEDULE_ITEM:
				image_type = DEFINE_FILE.IMAGE_TYPE.SCHEDULE_ITEM;
				break;
		}
		if (DEFINE_FILE.FORMAT_IMAGE_NAMES.ContainsKey(image_type))
		{
			return DEFINE_FILE.FORMAT_IMAGE_NAMES[image_type];
		}
		else
		{
			AppDebug.LogError("画像フォーマットが定義されていません。確認してください。" + type);
			return string.Empty;
		}
	}

	/// <summary>
	/// Resourcesフォルダから指定したパスでアセットを取得する
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="path"></param>
	/// <param name="callback"></param>
	/// <param name="cacheType"></param>
	public static void Load<T>(string path, System.Action<T> callback, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL) where T : UnityEngine.Object
	{
		bool isEditorPanelPreLoad = false;
#if UNITY_EDITOR
		isEditorPanelPreLoad = AppEditor.IsEditorPanelPreLoad;
#endif

        T returnObj = null;

        // 編集用フラグがONのときは、画面預かりの素材を参照する
        if (isEditorPanelPreLoad)
		{
			returnObj = SystemUtility.GetPreLoadObject<T>(path);
		}
		else
		{
			if (Cache.ContainsUnityObject(path))
			{
				returnObj = Cache.GetUnityObject(path) as T;
			}
		}

        if (returnObj == null)
        {
            AssetData assetData;
            string assetName;
            AssetBundleManager.instance.ResourcePathToAssetData(path, out assetData, out assetName);
            if (assetData != null)
            {
                bool isUseAssetBundle = true;
#if UNITY_EDITOR
                isUseAssetBundle = AppEditor.IsUseAssetBundle;
#endif
                if (isUseAssetBundle)
                {
                    LoadFromAssetBundle<T>(
                        assetData,
                         assetName,
                        (obj) =>
                        {
                            callback(obj);
                        },
                        () =>
                        {
                            returnObj = LoadFromResource<T>(path);
                            if (null != returnObj)
                            {
                                Cache.AddUnityObject(path, returnObj, cacheType);
                            }
                            callback(returnObj);
                        }
                    );
                    return;
                }
            }
            else
            {
                returnObj = LoadFromResource<T>(path);
                if (null != returnObj)
                {
                    Cache.AddUnityObject(path, returnObj, cacheType);
                }
            }
        }
        callback(returnObj);
    }

	private static T LoadFromResource<T>(string path) where T : UnityEngine.Object
	{
		return Resources.Load<T>(path);
	}

	private static void LoadFromAssetBundle<T>(AssetData assetData, string assetName, System.Action<T> callback, System.Action error) where T : UnityEngine.Object
	{
		AssetBundleManager.instance.Load<T>(
			assetData.fileName, assetName,
			(_obj) =>
			{
				callback(_obj);
			},
			() =>
			{
				error();
			}, assetData.bundleCacheType, assetData.isKeepAssetBundle);
	}

	/// <summary>
	/// 指定したプレハブのインスタンス化を行う
	/// </summary>
	/// <param name="path"></param>
	/// <param name="parent"></param>
	/// <param name="callback"></param>
	public static void Instantiate(string path, Transform parent, System.Action<GameObject> callback)
	{
        Load(path,
			(GameObject prefab) =>
			{
				GameObject res = null;

				if (prefab != null && prefab != null)
				{
					res = UnityEngine.Object.Instantiate(prefab);
					res.transform.SetParent(parent, false);
				}
				callback(res);
			}
		);
	}
	
	/// <summary>
	/// 指定したプレハブにアサインされている AssetBundle データにアクセスできるキーを返します。
	/// 指定されたキーを使ってAssetBundleManager.Loadメソッドでプレハブを取得してください。
	/// </summary>
	/// <param name="prefabPath"></param>
	/// <returns></returns>
	public static string GetAssetBundleFileName(string prefabPath)
	{
        AssetData assetData;
        string assetName;
        if (AssetBundleManager.instance.ResourcePathToAssetData(prefabPath, out assetData, out assetName))
		{
            return assetData.fileName;
		}
		return prefabPath;
	}

	/// <summary>
	/// 指定したソートIDの文字列を取得する
	/// </summary>
	/// <param name="sortId"></param>
	/// <returns></returns>
	public static string GetSortString(int sortId)
	{
		return AppTextData.GetText(AppDefine.TextLabel.COMMON, 4000 + sortId);
	}

	/// <summary>
	/// 指定したソートIDの文字列を取得する
	/// </summary>
	/// <param name="sortId"></param>
	/// <returns></returns>
	public static string GetMusicSortString(int sortId)
	{
		switch (sortId)
		{
			case 1:
				return "新着順";
			default:
				return "名前順";
		}
	}

	/// <summary>
	/// アプリを破棄して終了する
	/// </summary>
	public static void Quit()
	{
		Application.Quit();
	}

	public static MstMapSpotData GetDefaultLiveSpotData(){
		MstLiveSpotData mstLiveSpot = null;
		
		int minLiveSpotOrderNo = 0;
		foreach( var item in Cache.mst.spotLiveData ){
			if( 0 == minLiveSpotOrderNo || minLiveSpotOrderNo > item.Value.orderNo ){
				minLiveSpotOrderNo = item.Value.orderNo;
				mstLiveSpot = item.Value;
			}
		}
		
		return Cache.mst.GetSpot( mstLiveSpot.mapSpotId );
	}

	/// <summary>
	/// マスターデータを確認して、期間外ならポップアップしてメイン画面へ
	/// </summary>
	public static void CheckEventLiveActive(MstEventData data, System.Action okAction = null)
	{
		if( data != null && data.isEventLiveActive )
		{
			if( okAction != null )
			{
				okAction();
			}
		}
		else
		{
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.FLAG.EVENT, 1006), BTN_TYPE.CLOSE, null,
				new BtnOption("閉じる", 2, ()=>
					{
						PageManager.Open("HOME_TOP", true);
					}));
		}
	}

	/// <summary>
	/// アプリレビューが可能かどうか
	/// </summary>
	public static bool isReviewInApp
	{
		get
		{
			bool isReviewInApp = true;
#if UNITY_IOS
			// iOSのバージョンが10以上である必要
			isReviewInApp = Convert.ToInt32(UnityEngine.iOS.Device.systemVersion.Split('.')[0]) >= 10;
#endif
			return isReviewInApp;
		}
	}

	/// <summary>
	/// レビューレスポンスでレビュー要求ダイアログを表示するかどうかの判定を行い、
	/// フィールドにセットする
	/// </summary>
	/// <param name="beforeRank">前ランク</param>
	/// <param name="afterRank">現在ランク</param>
	/// <param name="scoreRank">ライブのスコアランク</param>
	public static void CheckShowStoreReview(int beforeRank, int afterRank, AppDefine.LIVE_RANK scoreRank, bool isExistBestRarity)
	{
		// プレイヤーランク10に到達
		int playerRank = 10;
		// 条件チェック結果
		bool isResult = false;
		if (playerRank > beforeRank && playerRank == afterRank)
		{
			isResult = true;
		}
		// ライブでSランク以上 + 各ユニットで最高レアのカードを提出
		if( isExistBestRarity && AppDefine.LIVE_RANK.S <= scoreRank )
		{
			isResult = true;
		}
		Cache.user.isShowStoreReview = isResult;
	}

	/// <summary>
	/// このレビューダイアログを表示するべきかの判定を行う
	/// </summary>
	/// <param name="nowVersion">現在バージョン</param>
	/// <returns>true:表示 false:表示しない</returns>
	public static bool CheckReview(int nowVersion)
	{
		// システム上ダイアログ表示済みの場合
		if (Cache.user.isDisplayedStoreReview)
		{
			return false;
		}
		// 操作状態が2(レビューしない)場合
		int isInputStatus = AppKvsManager.user.storeReviewStatus;
		if (isInputStatus > 1)
		{
			return false;
		}
		// バージョンによる判定
		int storeVersion = AppKvsManager.user.storeReviewVersion;
		if (isInputStatus == 1 && nowVersion == storeVersion)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// レビュー要求を行うかどうかの判定を行い、Modalを表示する
	/// </summary>
	public static void RequestReview(bool isForce = false)
	{
		if( !Cache.user.isShowStoreReview && !isForce )
		{
			return;
		}

		// 現在のアプリバージョン
		int nowVersion = Syrobex.ApplicationSetting.VersionValue - SyrobexScriptableObject<ApplicationSetting>.Instance.patchVersion;
		// Modalテキスト設定
		string title = string.Empty;
		AppTextData.SetText(ref title, AppDefine.TextLabel.COMMON, 20001);
		string message = "ツキノパラダイス。を\nお楽しみいただき、\nありがとうございます。\n\n"
			+ "よろしければ、レビューをお願いします。";
		string revBtnText = "レビューする";
		AppTextData.SetText(ref revBtnText, AppDefine.TextLabel.COMMON, 20011);
		string exitBtnText = "またあとで";
		AppTextData.SetText(ref exitBtnText, AppDefine.TextLabel.COMMON, 20012);
		string notBtnText = "レビューしない";
		AppTextData.SetText(ref notBtnText, AppDefine.TextLabel.COMMON, 20013);

		// 表示条件チェック
		if( !CheckReview(nowVersion) )
		{
			return;
		}
		// システム上ダイアログ表示済みのフラグを建てる
		Cache.user.isDisplayedStoreReview = true;

		OpenStoreReviewDialog(
			title, message, BTN_TYPE.THREE,
			new BtnOption(revBtnText, 1, () =>
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.rhythmgame");
				// バージョンとレビューの操作状態を更新する
				AppKvsManager.user.storeReviewVersion = nowVersion;
				AppKvsManager.user.storeReviewStatus = 1;
			}),
			new BtnOption(exitBtnText, 2, () =>
			{
				Cache.user.isShowStoreReview = false;
			}),
			new BtnOption(notBtnText, 1, () =>
			{
				// バージョンとレビューの操作状態を更新する
				AppKvsManager.user.storeReviewVersion = nowVersion;
				AppKvsManager.user.storeReviewStatus = 2;
			})
		);
	}

	/// <summary>
	/// ストアレビューダイアログを開く処理
	/// </summary>
	/// <param name="title"></param>
	/// <param name="message"></param>
	/// <param name="btnType"></param>
	/// <param name="decide"></param>
	/// <param name="cancel"></param>
	/// <param name="center"></param>
	/// <param name="alignment"></param>
	private static void OpenStoreReviewDialog(string title, string message, BTN_TYPE btnType, BtnOption decide, BtnOption cancel, BtnOption center, TextAnchor alignment = TextAnchor.MiddleCenter)
	{
		AppData data = TreeData.Map;
		data["title"] = title;
		data["message"] = message;
		data["alignment"] = (int)alignment;
		data["button_type"] = (int)btnType;

		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/StoreReviewModal"), true, (ModalController modal) =>
		{
			var contents = modal as StoreReviewModalController;
			if (null != contents)
			{
				contents.SetDecideButton(decide);
				contents.SetCancelButton(cancel);
				contents.SetCenterButton(center);
				contents.DisplaySetting(data);
			}
		});
	}

	/// <summary>
	/// 引数Pathの配下にあるフォルダ、ファイルの合計サイズを返却する
	/// </summary>
	/// <param name="dirInfo"></param>
	/// <returns></returns>
	public static long GetDirectorySize(DirectoryInfo dirInfo)
	{
		long dirSize = 0;
		FileInfo[] fileList = dirInfo.GetFiles();
		foreach (FileInfo file in fileList)
		{
			dirSize += file.Length;
        }
        DirectoryInfo[] dirList = dirInfo.GetDirectories();
        foreach (var dir in dirList)
        {
            dirSize += GetDirectorySize(dir);
        }
        return dirSize;
    }

    /// <summary>
    /// アセットバンドルのキャッシュに登録する
    /// </summary>
    /// <param name="path"></param>
    /// <param name="bundleName"></param>
    /// <param name="type"></param>
    /// <returns>キャッシュ名</returns>
    public static string RegistAssetBunlde(string path, string bundleName, Cache.ASSETBUNDLE_CACHE_TYPE type, bool isKeepAssetBundle = false)
    {
        if ((AssetBundleManager.instance != null) && 
            (!AssetBundleManager.instance.IsRegistAssetData(bundleName)))
        {
            var assetData = new AssetData(type, isKeepAssetBundle);
            assetData.fileName = bundleName;
            assetData.bundleName = bundleName;
            assetData.AddContents(path);
            AssetBundleManager.instance.RegistAssetData(assetData);
        }
        return bundleName;
    }
}
