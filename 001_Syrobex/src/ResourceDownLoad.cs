/*
 * Collects files to fetch into one request, keyed by file name, and hands them to the base
 * download queue. The Add methods build image, ACB, asset bundle, audio or plain accesses and
 * route each one through AddResource, which drops duplicates and points the error and give-up
 * callbacks at this object. SetupAccess moves every collected access into the queue, counts those
 * not yet on the device and their size, and empties the list. A failed file is then skipped,
 * passed to a caller callback, stopped as an app error, retried, or ends in GiveUp, which cancels
 * the whole request once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ダウンロード要求の組み立て
/// new ResourceDownLoad(完了時, エラー時) に AddXxx でファイルを積み、
/// AccessMonoManager.AccessKeeperSet に渡すと AccessComponent が順に取得する。
/// 同じファイルは一度だけ積まれる。ensureLoaded が false のファイルは端末に保存するだけで、
/// true ならメモリ(プリロードキャッシュ)まで読み込む。
/// </summary>
public class ResourceDownLoad : AccessKeeper
{
	/// <summary> 積まれたアクセス(ファイル名ごと) </summary>
	public IDictionary<string, ResourceAccess> accessList { get; private set; }

	/// <summary> キャンセル不可(確認ダイアログにキャンセルボタンを出さない) </summary>
	public bool isCantCancel { get; set; }

	/// <summary> ダウンロード確認ダイアログの文言 </summary>
	public string downloadMessage { get; set; }

	/// <summary> キャンセル・諦めで止まった </summary>
	internal bool isCanceled { get; private set; }

	/// <summary> チュートリアル中でも確認ダイアログを出す </summary>
	internal bool isThroughTutorial { get; private set; }

	private Action dlStartCallback;

	public ResourceDownLoad(Action<AccessKeeper> finishCallback = null, Action<Access> errorCallback = null, Action cancelCallback = null)
		: base(finishCallback, errorCallback, cancelCallback)
	{
		// The dictionary is keyed by fileName so each file is collected once; AddResource rejects
		// empty names before they reach it.
		accessList = new Dictionary<string, ResourceAccess>();
		downloadMessage = "データのダウンロードを行います";
	}

	#region 設定

	public void SetCancelCallback(Action cancelCallback)
	{
		// This replaces whatever cancel callback the constructor was given.
		this.cancelCallback = cancelCallback;
	}

	/// <summary>
	/// 積んだファイルのどれかが失敗した時に呼ばれる。設定するとエラー表示はこちらに任せる
	/// </summary>
	public void SetErrorCallback(Action<Access> errorCallback)
	{
		// Once this is set, OnAccessError hands every failure to this callback first and skips its
		// own app error, retry and modal handling.
		this.errorCallbackBase = errorCallback;
	}

	/// <summary>
	/// 取得を始める時に呼ばれる(全て端末にある時も。スプラッシュはここからタイトルへ進む)
	/// </summary>
	public void SetDLStartCallback(Action dlStartCallback)
	{
		this.dlStartCallback = dlStartCallback;
	}

	/// <summary>
	/// マスターを取得できないチュートリアル中でも、通常と同じく確認ダイアログを出して取得する
	/// </summary>
	public void SetThroughTutorial(bool isThrough)
	{
		isThroughTutorial = isThrough;
	}

	#endregion

	#region 実行(AccessComponent から)

	/// <summary>
	/// 積んだアクセスを待ち行列に移し、端末に無いファイルの件数とサイズ(MB)を数える。
	/// 積んだ一覧は空になるので、同じ要求に次のファイルを積み直して使える
	/// </summary>
	internal void SetupAccess()
	{
		// The flag is reset on each setup, so a request that was cancelled earlier can be set up
		// and cancelled again.
		isCanceled = false;
		int count = 0;
		float size = 0;
		// Every access is queued, but only those not already on the device count toward the
		// totals.
		foreach (ResourceAccess access in accessList.Values)
		{
			if (!access.IsInLocal())
			{
				count++;
				size += access.fileSize;
			}
			AddAccess(access);
		}
		// Clearing after the copy lets the same object collect a new set, while the queued
		// accesses keep their callbacks into this object.
		accessList.Clear();
		totalDownloadCount = count;
		// The summed fileSize is divided by 1024*1024: two missing files of 1,048,576 and
		// 2,097,152 give 3.0.
		totalDownloadFileSize = size / (1024f * 1024f);
		// This is also true when nothing was collected at all.
		isAllLocalResource = count == 0;
	}

	internal void OnDownloadStart()
	{
		if (dlStartCallback != null)
		{
			dlStartCallback();
		}
	}

	/// <summary>
	/// 諦めて止める。キャンセルコールバックが呼ばれる
	/// </summary>
	internal void GiveUp()
	{
		// Several failing files can each give up, so this flag lets Cancel run at most once per
		// setup.
		if (isCanceled)
		{
			return;
		}
		isCanceled = true;
		Cancel();
	}

	/// <summary>
	/// 無視して先へ進めてよい失敗か。表示用の画像が無い(403/404)だけなら無視できる
	/// </summary>
	public static bool IsSkipResourceDownLoadError(Access access)
	{
		// Only a ResourceAccess failing with 404 or 403 on an image, HTML image or banner type can
		// be skipped; any other access or status is not.
		var resource = access as ResourceAccess;
		if (resource == null || !IsMissingFile(access))
		{
			return false;
		}
		switch (resource.resourceType)
		{
		case DEFINE_FILE.RESOURCE_TYPE.IMAGE:
		case DEFINE_FILE.RESOURCE_TYPE.HTML_IMAGE:
		case DEFINE_FILE.RESOURCE_TYPE.BANNER:
			return true;
		}
		return false;
	}

	private static bool IsMissingFile(Access access)
	{
		return access.statusCode == (int)Access.HTTP_STATUC_CODE.FileNotFound
			|| access.statusCode == (int)Access.HTTP_STATUC_CODE.Forbidden;
	}

	/// <summary>
	/// 積んだアクセスの失敗。呼び出し側のエラーコールバックがあればそちらへ渡す。
	/// 無視できる失敗は飛ばす。サーバーに無いファイル・壊れたデータはアプリエラー
	/// (FE21105 / FE21106)として記録して止め、通信の失敗はリトライを問う。
	/// </summary>
	private void OnAccessError(Access access)
	{
		bool isSkip = IsSkipResourceDownLoadError(access);
		if (errorCallbackBase != null)
		{
			// With a caller callback, display is left to the caller; this method only cancels an
			// access that can be skipped.
			errorCallbackBase(access);
			if (isSkip)
			{
				access.AccessCancel(false);
			}
			return;
		}
		if (isSkip)
		{
			access.AccessCancel(false);
			return;
		}
		// A 403 or 404 that cannot be skipped raises FE21105, and a failed result raises FE21106;
		// either way this access is cancelled and the whole request gives up.
		if (IsMissingFile(access) || access.status == Access.Status.ErrorResult)
		{
			new AppException(IsMissingFile(access) ? DEFINE_APP.ERROR.FE21105 : DEFINE_APP.ERROR.FE21106);
			access.AccessCancel(false);
			GiveUp();
			return;
		}
		// Other failures are retried: auto-retry accesses restart through WaitAutoRetry(1f), run
		// as a coroutine on AccessMonoManager, and the rest show the retry-or-cancel modal.
		if (access.isAutoRetry)
		{
			AccessMonoManager.Instance.StartCoroutine(access.WaitAutoRetry(1f));
			return;
		}
		Access.ErrorModalTypeRetryCancel(access);
	}

	private void OnAccessGiveup(Access access)
	{
		GiveUp();
	}

	#endregion

	#region 汎用

	/// <summary>
	/// アクセスを積む。同じファイルが既にあれば積まない
	/// </summary>
	private ResourceAccess AddResource(ResourceAccess access, bool ensureLoaded, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PAGE)
	{
		// The first Add of a file fixes its flags and cache type: a later Add of the same name
		// with ensureLoaded true returns null and changes nothing.
		if (string.IsNullOrEmpty(access.fileName) || accessList.ContainsKey(access.fileName))
		{
			return null;
		}
		// The two flags are set opposite here: true keeps the file in memory, false only saves it
		// to the device; AddAcb and AddMasterList change them afterwards.
		access.isOnlyDownLoad = !ensureLoaded;
		access.isMemoryCash = ensureLoaded;
		access.cacheType = cacheType;
		// 自前のリトライダイアログを諦め処理にも使うアクセス(一覧)は、諦めたら積んだ全体を止める
		if (access.giveupCallback == null || access.giveupCallback == access.errorCallback)
		{
			access.giveupCallback = OnAccessGiveup;
		}
		// Every collected access reports its failures to OnAccessError, whatever error handler it
		// had before.
		access.errorCallback = OnAccessError;
		accessList.Add(access.fileName, access);
		return access;
	}

	/// <summary>
	/// 画像("image/" 以下の相対パス)。isTempCache ならテクスチャも作ってキャッシュに置く
	/// </summary>
	public void AddImage(string fileName, bool ensureLoaded = false, bool isTempCache = false, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PAGE)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		var access = new ImageAccess(fileName, null, null, isTempCache);
		// isTempCache counts as ensureLoaded, so a temp-cached image is always loaded into memory,
		// not only saved.
		AddResource(access, ensureLoaded || isTempCache, cacheType);
	}

	/// <summary>
	/// CRI の ACB ("cri/acb/" 以下の相対パス)
	/// </summary>
	public void AddAcb(string fileName, AppCriAtom.BIND_TYPE bindType = AppCriAtom.BIND_TYPE.NONE, bool ensureLoaded = false)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		// 読み込む(バインドする)のは ensureLoaded かバインド先の指定がある時。ACB はファイルからバインドするのでメモリには置かない
		var access = AddResource(new CriAcbAccess(fileName, null, null, bindType), ensureLoaded || bindType != AppCriAtom.BIND_TYPE.NONE);
		// access is null for a duplicate, and then the earlier entry keeps its settings.
		if (access != null)
		{
			access.isMemoryCash = false;
		}
	}

	/// <summary>
	/// アセットバンドル("unity_asset/Android/" 以下の相対パス)
	/// </summary>
	public void AddAssetBundle(string fileName, Cache.ASSETBUNDLE_CACHE_TYPE abCacheType, bool ensureLoaded = false, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		AddResource(new AssetBundleAccess(fileName, abCacheType, null, null), ensureLoaded, cacheType);
	}

	/// <summary>
	/// プレハブのパス。AssetBundleManager に登録されたアセットバンドルに入っていればそれを積む
	/// (Resources にあるものは取得不要)
	/// </summary>
	public void AddUnityAsset(string prefabPath, bool ensureLoaded = false, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
	{
		// Nothing is collected when the bundle manager does not exist yet or when the path maps to
		// no registered bundle.
		if (string.IsNullOrEmpty(prefabPath) || Syrobex.AssetBundleManager.instance == null)
		{
			return;
		}
		Syrobex.AssetData assetData;
		string assetName;
		if (Syrobex.AssetBundleManager.instance.ResourcePathToAssetData(prefabPath, out assetData, out assetName))
		{
			// The bundle's own file name is used, so several prefabs in one bundle reduce to one
			// download through AddResource's duplicate check.
			AddAssetBundle(assetData.fileName, assetData.bundleCacheType, ensureLoaded, cacheType);
		}
	}

	/// <summary>
	/// 音声ファイル("music_clip/" 以下)
	/// </summary>
	public void AddAudioClip(string fileName, bool ensureLoaded = false, DEFINE_FILE.RESOURCE_TYPE audioType = DEFINE_FILE.RESOURCE_TYPE.AUDIO_CLIP)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		AddResource(new AudioAccess(fileName, null, null, true, audioType), ensureLoaded);
	}

	/// <summary>
	/// 譜面 JSON("music_json/" 以下)
	/// </summary>
	public void AddMusicJson(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		AddResource(new ResourceAccess(DEFINE_FILE.RESOURCE_TYPE.MUSIC_JSON, fileName, null), false);
	}

	/// <summary>
	/// マスターのテーブル一つ。MasterDataPack が読む "master/[テーブル].json" に保存される
	/// </summary>
	public void AddDbJson(string tableName)
	{
		if (string.IsNullOrEmpty(tableName))
		{
			return;
		}
		// Tables are only saved, never loaded here; the name gets ".json", so "items" becomes
		// "items.json".
		AddResource(new ResourceAccess(DEFINE_FILE.RESOURCE_TYPE.DB_JSON, tableName + ".json", null), false);
	}

	/// <summary>
	/// リソース一覧(c_resource.json)とマスター一覧(c_master.json)。取得後に ResourceDataPack に読み込む
	/// </summary>
	public void AddResourceMaster(bool isResource = true, bool isMaster = true)
	{
		if (isResource)
		{
			AddMasterList(DEFINE_FILE.FILE_NAME.C_RESOURCE_VER_MASTER);
		}
		if (isMaster)
		{
			AddMasterList(DEFINE_FILE.FILE_NAME.C_MASTER_VER_MASTER);
		}
	}

	private void AddMasterList(string mstName)
	{
		var access = new ResourceMasterAccess(mstName, null);
		// The access is non-null only when it is newly collected; both flags then become false,
		// which no other type does.
		if (AddResource(access, true) != null)
		{
			// 一覧は取得後に必ず読み込む(PostProcessing)が、メモリのキャッシュには置かない
			access.isOnlyDownLoad = false;
			access.isMemoryCash = false;
		}
	}

	/// <summary>
	/// リソース一覧で必須とされるファイル全部(端末に保存するだけ)
	/// </summary>
	public void AddMustFiles()
	{
		AddMustFilesWhere(data => true);
	}

	/// <summary>
	/// リソース一覧で必須とされるファイルのうち、条件に合うもの
	/// </summary>
	private void AddMustFilesWhere(Predicate<ResourceFileData> match, bool ensureLoaded = false)
	{
		foreach (ResourceFileData data in ResourceDataPack.instance.fileMustList)
		{
			if (match(data))
			{
				// Every matching file is collected with the same ensureLoaded value.
				AddResourceFile(data, ensureLoaded);
			}
		}
	}

	private void AddResourceFile(ResourceFileData data, bool ensureLoaded)
	{
		// ACB paths in the resource list include the ACB root: with root R, R + "bgm/a.acb" is
		// passed to AddAcb as "bgm/a.acb", so it gets the same handling and the same duplicate
		// key.
		string acbRoot = DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.CRI_ACB];
		if (data.resourceType == DEFINE_FILE.RESOURCE_TYPE.CRI_ACB && data.fileName.StartsWith(acbRoot))
		{
			AddAcb(data.fileName.Substring(acbRoot.Length), AppCriAtom.BIND_TYPE.NONE, ensureLoaded);
			return;
		}
		// Any other type, or an ACB path outside the root, becomes a plain access.
		AddResource(new ResourceAccess(data.resourceType, data.fileName, null, null, false, true), ensureLoaded);
	}

	#endregion

	#region サウンド

	/// <summary> 通常の BGM(番号) </summary>
	public void AddBgm(int bgmId)
	{
		AddAcb(string.Format(DEFINE_FILE.FORMAT.NOMAL_BGM, bgmId), AppCriAtom.BIND_TYPE.NONE, false);
	}

	/// <summary> リソース一覧にある BGM 全部 </summary>
	public void AddAllBgm()
	{
		// The match is by path prefix, not by type; matching files are only saved to the device.
		AddMustFilesWhere(data => data.fileName.StartsWith(DEFINE_FILE.FORMAT.CRI_ACB_ROOT + "bgm/"));
	}

	/// <summary> リソース一覧にある SE 全部 </summary>
	public void AddAllSe()
	{
		AddMustFilesWhere(data => data.fileName.StartsWith(DEFINE_FILE.FORMAT.CRI_ACB_ROOT + "se/"));
	}

	/// <summary>
	/// キャラのボイスシート一つ("voice/[キャラ]_voice_[セット番号].acb")
	/// </summary>
	public void AddVoiceResource(int charaId, int fileSetId, bool ensureLoaded = false, AppCriAtom.BIND_TYPE bindType = AppCriAtom.BIND_TYPE.NONE)
	{
		// An unknown chara id adds nothing.
		MstCharaData chara = Cache.mst.GetCharaData(charaId);
		if (chara == null)
		{
			return;
		}
		AddAcb(string.Format(DEFINE_FILE.FORMAT.VOICE, chara.resourcePrefix, fileSetId), bindType, ensureLoaded);
	}

	/// <summary>
	/// キャラのある種類のボイス全部。isFromServer ならメモリまで読み込む
	/// </summary>
	public void AddVoiceListByVoiceType(int charaId, int voiceType, bool isFromServer = false)
	{
		// One ACB is added per voice entry, so a sheet shared by several entries is collected
		// once.
		foreach (MstVoiceData voice in Cache.mst.GetVoiceListByTypeAll(charaId, voiceType))
		{
			AddVoiceResource(charaId, voice.fileSetId, isFromServer, AppCriAtom.BIND_TYPE.TEMP);
		}
	}

	/// <summary>
	/// お出迎えキャラの画面遷移ボイス
	/// </summary>
	public void AddWelcomeCharaVoiceResource(MstCharaData chara)
	{
		if (chara == null)
		{
			return;
		}
		// The file set comes from GetUseFileId for the transition type, bound TEMP and loaded.
		AddVoiceResource(chara.charaId, AppDefine.VOICE_FILE_TYPE.GetUseFileId(AppDefine.VOICE_FILE_TYPE.TRANSITION), true, AppCriAtom.BIND_TYPE.TEMP);
	}

	#endregion

	#region カード・衣装・アイテム

	/// <summary> カード詳細の画像(本体・背景・枠) </summary>
	public void AddCardImage(MstCardData card, int awakingCount = 0, bool ensureLoaded = true)
	{
		if (card == null)
		{
			return;
		}
		// All three images use the same awakening count and go to the PANEL cache.
		AddImage(card.GetCardDetailImageFilePath(awakingCount), ensureLoaded, false, Cache.CACHE_TYPE.PANEL);
		AddImage(card.GetCardBackGroundBigImage(awakingCount), ensureLoaded, false, Cache.CACHE_TYPE.PANEL);
		AddImage(card.GetCardBackGroundFrameImage(awakingCount), ensureLoaded, false, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary> カード一覧の画像(本体・背景・枠) </summary>
	public void AddCardListImage(MstCardData card, int awakingCount = 0, bool ensureLoaded = true, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
	{
		if (card == null)
		{
			return;
		}
		AddImage(card.GetCardImageFilePath(awakingCount), ensureLoaded, false, cacheType);
		AddImage(card.GetCardBackGroundListImage(awakingCount), ensureLoaded, false, cacheType);
		AddImage(card.GetCardListBackGroundFrameImage(awakingCount), ensureLoaded, false, cacheType);
	}

	/// <summary> 所持カード全部の一覧画像 </summary>
	public void AddUseCardImage(bool ensureLoaded)
	{
		foreach (UserCardData userCard in Cache.user.card.Values)
		{
			// Here card list images are cached as PAGE instead of the PANEL default.
			AddCardListImage(userCard.mstCard, userCard.awakingCount, ensureLoaded, Cache.CACHE_TYPE.PAGE);
		}
	}

	/// <summary> 衣装のキャラプレハブ(通常・SD) </summary>
	public void AddCostumeResource(MstCostumeData costume, bool ensureLoaded = false, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
	{
		if (costume == null)
		{
			return;
		}
		// Both prefabs go through AddUnityAsset, so prefabs that share a bundle download once.
		AddUnityAsset(costume.charaPrefabPath, ensureLoaded, cacheType);
		AddUnityAsset(costume.sdCharaPrefabPath, ensureLoaded, cacheType);
	}

	/// <summary> アイテムのアイコン画像 </summary>
	public void AddItemIcon(MstItemData item, bool ensureLoaded = false, bool isTempCache = false)
	{
		if (item == null)
		{
			return;
		}
		AddImage(item.imageName, ensureLoaded, isTempCache, Cache.CACHE_TYPE.PANEL);
	}

	#endregion

	#region ライブ

	/// <summary> 楽曲の音源とジャケット </summary>
	public void AddMusicData(MstLiveMusicData music, bool ensureLoaded = false)
	{
		if (music == null)
		{
			return;
		}
		// The audio is always added; the jacket only when the music names one.
		AddAcb(string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, music.audioFileName), AppCriAtom.BIND_TYPE.NONE, ensureLoaded);
		if (!string.IsNullOrEmpty(music.jacketImageResource))
		{
			AddImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.MUSIC_JACKET], music.jacketImageResource), ensureLoaded);
		}
	}

	/// <summary> 楽曲マスターにある曲全部 </summary>
	public void AddAllNormalMusicData(bool ensureLoaded)
	{
		foreach (MstLiveMusicData music in Cache.mst.music.Values)
		{
			AddMusicData(music, ensureLoaded);
		}
	}

	#endregion

	#region ガシャ

	/// <summary> ガシャの画像(正面・バナー・背景) </summary>
	public void AddGashaImage(MstGashaData gasha)
	{
		if (gasha == null)
		{
			return;
		}
		AddImage(gasha.gashaFrontImage, false, false, Cache.CACHE_TYPE.PANEL);
		AddImage(gasha.gashaBannerImage, false, false, Cache.CACHE_TYPE.PANEL);
		AddImage(gasha.gashaBgImage, false, false, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary> ガシャ画面の共通背景 </summary>
	public void AddGashaResource(bool ensureLoaded = true)
	{
		AddImage(DEFINE_FILE.BACKGROUND.GASHA_DEFAULT, ensureLoaded, false, Cache.CACHE_TYPE.PAGE);
	}

	/// <summary> ガシャトップに並ぶガシャ全部の画像 </summary>
	public void AddGashaResource(GashaTopApiData topApiData)
	{
		AddGashaResource(true);
		if (topApiData == null)
		{
			return;
		}
		// AddGashaImage skips a null result from the master lookup.
		foreach (GashaData gashaData in topApiData.gashaDataList)
		{
			AddGashaImage(Cache.mst.GetGashaData(gashaData.gashaId));
		}
	}

	/// <summary> 排出されたカードの画像と衣装、アイテムのアイコン </summary>
	public void AddGashaResultResource(ResultGashaData result)
	{
		if (result == null || result.getGashaItems == null)
		{
			return;
		}
		foreach (GetGashaItem item in result.getGashaItems)
		{
			// Cards not found in the master fall to the else branch and are treated as items;
			// AddItemIcon skips a null item.
			if (item.itemType == AppDefine.ITEM_TYPE.CARD && Cache.mst.card.ContainsKey(item.itemId))
			{
				AddCardGashaResource(item.itemId);
			}
			else
			{
				AddItemIcon(item.item, true, false);
			}
		}
	}

	/// <summary> ガシャで見せるカード一枚(詳細画像と衣装) </summary>
	public void AddCardGashaResource(int cardId)
	{
		if (!Cache.mst.card.ContainsKey(cardId))
		{
			return;
		}
		MstCardData card = Cache.mst.card[cardId];
		AddCardImage(card, 0, true);
		AddCostumeResource(card.costumeData, true, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary> チュートリアルのガシャ(画像とチュートリアル用の見出し) </summary>
	public void AddTutorialResource(int gashaId)
	{
		AddGashaResource(true);
		AddGashaImage(Cache.mst.GetGashaData(gashaId));
		// The name of the tutorial heading image is built from the gasha id.
		AddImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_TOP_GROUP_TUTORIAL], gashaId), true, false, Cache.CACHE_TYPE.PAGE);
	}

	#endregion

	#region 一括

	/// <summary>
	/// タイトル画面の画像。isFullDl ならリソース一覧の必須ファイルも全部積む(数が多いので数フレームに分ける)
	/// </summary>
	public IEnumerator AddTitleResource(bool isFullDl = false)
	{
		// The four title images are always added, loaded and cached as PAGE, before any of the
		// full list.
		foreach (string name in new[] { DEFINE_FILE.TITLE.BG, DEFINE_FILE.TITLE.CHARA, DEFINE_FILE.TITLE.SD, DEFINE_FILE.TITLE.LOGO })
		{
			AddImage(DEFINE_FILE.TITLE.GetFilePath(name), true, false, Cache.CACHE_TYPE.PAGE);
		}
		if (!isFullDl)
		{
			yield break;
		}
		// Pauses with yield return null after every 100th file: with 250 must files it pauses
		// after the 100th and 200th, so collection runs in three steps.
		int count = 0;
		foreach (ResourceFileData data in ResourceDataPack.instance.fileMustList)
		{
			AddResourceFile(data, false);
			if (++count % 100 == 0)
			{
				yield return null;
			}
		}
	}

	/// <summary> ドラマのシナリオとドラマ画像 </summary>
	public void AddDramaResource()
	{
		string dramaImage = DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.IMAGE] + "drama/";
		// Scenario files match by type, and drama images by path under the image folder's drama/
		// subfolder.
		AddMustFilesWhere(data => data.resourceType == DEFINE_FILE.RESOURCE_TYPE.SCENARIO || data.fileName.StartsWith(dramaImage));
	}

	/// <summary> テキストファイル </summary>
	public void AddTextFiles()
	{
		AddMustFilesWhere(data => data.resourceType == DEFINE_FILE.RESOURCE_TYPE.TEXT_FILE, true);
	}

	/// <summary> 設定のアセットバンドル </summary>
	public void AddSettingFiles()
	{
		// The "setting" test uses only the lower-cased file name, so "UI_Setting.unity3d" matches
		// in any folder; these files are loaded, not only saved.
		AddMustFilesWhere(data => data.resourceType == DEFINE_FILE.RESOURCE_TYPE.UNITY_ASSET
			&& Path.GetFileName(data.fileName).ToLowerInvariant().Contains("setting"), true);
	}

	#endregion
}
