/*
 * Gives the rest of the app one static entry point for shared data packs and for short-lived
 * caches of loaded Unity objects, audio clips, raw bytes and asset bundles. The temporary caches
 * come in three tiers (scene, page and panel), and each tier keeps two CacheTmp slots. Reads walk
 * the current panel, page and scene slots in that order through cacheList, while writes go to the
 * one tier the caller names, panel by default. SwitchCache moves a tier to its other slot and
 * wipes it, cascading from scene to page to panel, and ResetOldCache later clears the slot just
 * left. Asset bundles are kept apart in per-category CacheAssetBundle instances with fixed
 * capacities, which the static constructor builds once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アプリケーションの共通静的変数を格納するクラス
/// AppCacheとは別に
/// 画面遷移時にリセットされる一時使用キャッシュクラス。
/// 主にリソースのロードを防ぐために使われる。
/// </summary>
public static class Cache {
	// 起動時のみtrue
	public static bool isStartUpFlg = false;
	public static int playLoginVoiceId;

	#region Member

	/// <summary>
	/// Each of these shortcuts reads the instance property or field of its target type every time
	/// it is called, so Cache holds no reference of its own and always reflects the current object.
	/// </summary>
	public static MasterDataPack mst {
		get {
			return MasterDataPack.instance;
		}
	}

	public static UserDataPack user {
		get {
			return UserDataPack.instance;
		}
	}

	public static ResourceDataPack resource {
		get {
			return ResourceDataPack.instance;
		}
	}

	public static SystemDataPack sysinfo {
		get {
			return SystemDataPack.instance;
		}
	}

	public static MaintenanceDataPack maintenance {
		get {
			return MaintenanceDataPack.instance;
		}
	}

	public static AppKvsOption kvsOption {
		get {
			return AppKvsManager.option;
		}
	}

	public static AppKvsLocal kvsLocal {
		get {
			return AppKvsManager.local;
		}
	}

	public static PurchaseBase purchase {
		get {
			return PurchaseBase.instance;
		}
	}

	public static bool isDbDownloadEnd
    {
       get
        {
            return true;
        }
        set
        {

        }
    }

    #endregion

    #region Initialize

    /// <summary>アプリケーション上のキャッシュを全削除
    /// (ゲーム初期化時や、セーブデータ削除に利用)</summary>
    public static void ResetAppCache() {

		// データ・リソース関連
		Access.AUTH_KEY          = string.Empty;
		MasterSqlite.instance.ResetDB();
        ResourceSqlite.instance.ResetDB();
        MasterDataPack.Reset();
		UserDataPack.Reset();

		// キャッシュ
		ResetCacheAll();
	}
	#endregion

	// シーン切替時に削除されるキャッシュ領域
	#region CacheData
	private static CacheTmp[]	cacheTmpScene = new CacheTmp[2];
	private static CacheTmp[]	cacheTmpPage  = new CacheTmp[2];
	private static CacheTmp[]	cacheTmpPanel = new CacheTmp[2];
	/// <summary>
	/// Index of the live slot in each two-slot array above. It is only ever changed by
	/// pre-increment modulo the array length, so it stays 0 or 1.
	/// </summary>
	private static int			currentSceneCacheId = 0;
	private static int			currentPageCacheId  = 0;
	private static int			currentPanelCacheId = 0;

	/// <summary>
	/// ONCE has no case in GetSetCacheTmp, SwitchCache or ResetOldCache, so passing it makes those
	/// calls return null, return false or do nothing.
	/// </summary>
	public enum CACHE_TYPE
	{
		// ここの並び順変えると挙動がおかしくなる箇所があるから注意
		SCENE,
		PAGE,
		PANEL,
		ONCE,
	}
	/// <summary>
	/// Memoised lookup order built lazily by cacheList. SwitchPanelCache and ResetCacheAll set it
	/// back to null, and because scene and page switches both end in SwitchPanelCache, every switch
	/// forces the next read to rebuild it from the new current ids.
	/// </summary>
	private static List<CacheTmp> _cacheList = null;
	/// <summary>キャッシュを参照でき優先度の高い順に並んでいます</summary>
	public static List<CacheTmp> cacheList {
		get {
			if( null != _cacheList ) {
				return _cacheList;
			}
			// Order is panel, page, scene, so a key held in more than one tier resolves to the
			// narrowest tier. For example, with currentPanelCacheId 1 and currentPageCacheId 0 the
			// list is cacheTmpPanel[1], cacheTmpPage[0], then the current scene slot.
			List<CacheTmp> caches = new List<CacheTmp>();
			caches.Add( cacheTmpPanel[currentPanelCacheId] );
			caches.Add( cacheTmpPage[currentPageCacheId] );
			caches.Add( cacheTmpScene[currentSceneCacheId] );
			_cacheList = caches;
			return _cacheList;
		}

	}


	// ----------------------------------------------------------------------------------
	#region initialize

	static Cache() {
		// A static constructor runs once before any Cache member is first used, so every slot
		// already holds a CacheTmp before cacheList or GetSetCacheTmp indexes into the arrays.
		InitializeCacheTmp();
        InitializeCacheAssetBundle();
	}

	private static void InitializeCacheTmp() {
		int i = 0;
		for( i = 0 ; i < cacheTmpScene.Length ; ++i ) {
			cacheTmpScene[i] = new CacheTmp();
		}
		for( i = 0 ; i < cacheTmpPage.Length ; ++i ) {
			cacheTmpPage[i] = new CacheTmp();
		}
		for( i = 0 ; i < cacheTmpPanel.Length ; ++i ) {
			cacheTmpPanel[i] = new CacheTmp();
		}
	}


	/// <summary>
	/// Picks the live slot of the named tier for writes and removals. Any other value, such as
	/// ONCE, falls through to null, and each public caller then skips the operation without an
	/// error.
	/// </summary>
	private static CacheTmp GetSetCacheTmp(CACHE_TYPE cacheType) {
		switch( cacheType ) {
		case CACHE_TYPE.SCENE:
			return cacheTmpScene[currentSceneCacheId];
		case CACHE_TYPE.PAGE:
			return cacheTmpPage[currentPageCacheId];
		case CACHE_TYPE.PANEL:
			return cacheTmpPanel[currentPanelCacheId];

		}
		return null;
	}
	#endregion
	// ==================================================================================
	// UnityObject(GameObject等)
	// ----------------------------------------------------------------------------------
	/// <summary>指定したキーが登録されているか</summary>
	/// <param name="key">The key.</param>
	/// <returns>登録の有無</returns>
	public static bool ContainsUnityObject(string key) {
		// Only the three current slots are searched; the slots just left by a switch are not
		// consulted even if they still hold data.
		foreach( CacheTmp tmp in cacheList ) {
			if( tmp.ContainsUnityObject( key ) ) {
				return true;
			}
		}
		return false;
	}
	/// <summary>アサインするリソースを指定してユニークキーを登録するか</summary>
	/// <param name="key">ユニークキー (主にResoucePath)</param>
	/// <param name="resource">リソース</param>
	/// <param name="cacheType">一時キャッシュ領域の選択</param>
	public static void AddUnityObject(string key, UnityEngine.Object resource, CACHE_TYPE cacheType = CACHE_TYPE.PANEL) {
		// The entry goes into one tier only. With the default PANEL it drops out of every lookup
		// on the next switch of any tier, because each switch ends by moving to the other panel
		// slot.
		CacheTmp tmp = GetSetCacheTmp( cacheType );
		if( null != tmp ) {
			tmp.AddUnityObject( key, resource );
		}
	}
	/// <param name="resources">キーの超アサイン</param>
	/// <param name="cacheType">一時キャッシュ領域の選択</param>
	public static void AddUnityObjects(Dictionary<string, UnityEngine.Object> resources, CACHE_TYPE cacheType = CACHE_TYPE.PANEL) {
		// 登録処理
		foreach( var pair in resources ) {
			AddUnityObject( pair.Key, pair.Value, cacheType );
		}
	}
	/// <summary>キーに対して値を取得</summary>
	/// <param name="resourcePath">ユニークキー</param>
	/// <returns>リソース</returns>
	public static UnityEngine.Object GetUnityObject(string resourcePath) {
		// Contains is tested before Get so the first tier that holds the key answers, even when a
		// lower tier also has it. Null is returned only when no current tier has the key.
		foreach( CacheTmp tmp in cacheList ) {
			// 存在確認
			if( tmp.ContainsUnityObject( resourcePath ) ) {
				return tmp.GetUnityObject( resourcePath );
			}
		}
		return null;
	}
	/// <summary>キーに対して値を削除
	/// 見つからなければ".prefab"付きのキーで削除を試みる</summary>
	/// <param name="resourcePath">ユニークキー</param>
	/// <param name="cacheType">消去する一時キャッシュ種類</param>
	public static void RemoveUnityObject(string resourcePath, CACHE_TYPE cacheType = CACHE_TYPE.PANEL) {
		// Only the named tier's live slot is touched. The retry lets a caller pass a path without
		// the extension, for example "ui/Button" removes "ui/Button.prefab" when the bare key
		// isn't stored.
		CacheTmp tmp = GetSetCacheTmp( cacheType );
		if( null != tmp ) {
			bool removed = tmp.RemoveUnityObject( resourcePath );
			if( ! removed ) {
				tmp.RemoveUnityObject( resourcePath + ".prefab" );
			}
		}
	}

	public static void DumpUnityObjectKeys() {
		// Dumps each current slot in lookup order, panel first.
		foreach( CacheTmp tmp in cacheList ) {
			tmp.DumpUnityObject();
		}
	}
	// ==================================================================================
	// AssetBundle(Resource)
	// ----------------------------------------------------------------------------------

	/*
	 * ディクショナリで格納しているので
	 * キーを配列に保持して、
	 * 指定したキャッシュ数そのキーの出力値を取得して削除することで
	 * キャッシュ数をコントロールする
	 */
	#region AssetBundlePreLoad
	public enum ASSETBUNDLE_CACHE_TYPE {
		NONE,	// 常駐アセットバンドル用キャッシュ
		COSTUME,	// コスチューム
		VOICE,	// ボイス
		TEXT,	// テキスト
		APARTMENT,	// 寮
		OTHER,	// 足りない分
		EVENT,	//イベント用
	};
    
    /// <summary>
    /// Capacity of each category's CacheAssetBundle; adding a new name past the limit evicts the
    /// name added earliest in that category.
    /// </summary>
    private const int VOICE_BUNDLE_COUNT     = 6;
    private const int COSTUME_BUNDLE_COUNT   = 10;
    private const int OTHER_BUNDLE_COUNT     = 10;
    private const int TEXT_BUNDLE_COUNT      = 99;
    private const int APARTMENT_BUNDLE_COUNT = 15;
    private const int EVENT_BUNDLE_COUNT = 10;

    private static Dictionary<ASSETBUNDLE_CACHE_TYPE, CacheAssetBundle> cacheAssetBundle = new Dictionary<ASSETBUNDLE_CACHE_TYPE, CacheAssetBundle>();
    private static void InitializeCacheAssetBundle()
    {
        cacheAssetBundle = new Dictionary<ASSETBUNDLE_CACHE_TYPE, CacheAssetBundle>();
        // Six categories are registered here. NONE is not among them, so a request for NONE finds
        // no cache of its own in GetAssetBundleCache.
        cacheAssetBundle.Add( ASSETBUNDLE_CACHE_TYPE.VOICE,     new CacheAssetBundle( VOICE_BUNDLE_COUNT ) );
        cacheAssetBundle.Add( ASSETBUNDLE_CACHE_TYPE.COSTUME,   new CacheAssetBundle( COSTUME_BUNDLE_COUNT ) );
        cacheAssetBundle.Add( ASSETBUNDLE_CACHE_TYPE.OTHER,     new CacheAssetBundle( OTHER_BUNDLE_COUNT ) );
       cacheAssetBundle.Add(ASSETBUNDLE_CACHE_TYPE.TEXT, new CacheAssetBundle(TEXT_BUNDLE_COUNT));
        cacheAssetBundle.Add( ASSETBUNDLE_CACHE_TYPE.APARTMENT, new CacheAssetBundle( APARTMENT_BUNDLE_COUNT ) );
        cacheAssetBundle.Add( ASSETBUNDLE_CACHE_TYPE.EVENT, new CacheAssetBundle( EVENT_BUNDLE_COUNT ) );
    }

    //--------------------------------------------------------------------------------------------------

    private static CacheAssetBundle GetAssetBundleCache( ASSETBUNDLE_CACHE_TYPE cacheType ) {

		// Returns the category's cache, otherwise the NONE cache. Since NONE is never registered,
		// a NONE request yields null as the code stands.
		if( cacheAssetBundle.ContainsKey( cacheType ) ) {
			return cacheAssetBundle[cacheType];
		}
		else if( cacheAssetBundle.ContainsKey( ASSETBUNDLE_CACHE_TYPE.NONE ) ) {
			return cacheAssetBundle[ASSETBUNDLE_CACHE_TYPE.NONE];
		}
		return null;
	}

	#endregion

	// ==================================================================================
	// AssetBundle(プレロード)
	// ----------------------------------------------------------------------------------

	#region AssetBundlePreLoad

	/// <summary>指定したファイル名のアセットバンドルは
	/// 使用用にプリロードされているか</summary>
	/// <param name="fileName">Name of the file.</param>
	public static bool ContainsPreLoadAssetBundle(string fileName, ASSETBUNDLE_CACHE_TYPE cacheType = ASSETBUNDLE_CACHE_TYPE.NONE) {
		// The named category is tried first, then every category is scanned, so the result does
		// not depend on cacheType. With the default NONE the cache is null and the loop does all
		// the work. The check can also purge a destroyed bundle from a category.
		CacheAssetBundle cache = GetAssetBundleCache( cacheType );
		if( null != cache && cache.ContainsPreLoadAssetBundle( fileName ) ) {
			return true;
		}
		foreach( KeyValuePair<ASSETBUNDLE_CACHE_TYPE, CacheAssetBundle> pair in cacheAssetBundle ) {
			if( pair.Value.ContainsPreLoadAssetBundle( fileName ) ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>指定した使用用アセットバンドルを配列に追加します</summary>
	/// <param name="fileName">ファイル名</param>
	/// <param name="bundle">アセットバンドル側</param>
	public static void AddPreLoadAssetBundle(string fileName, AssetBundle bundle, ASSETBUNDLE_CACHE_TYPE cacheType) {
		// With an unregistered category such as NONE the bundle is not stored at all, so callers
		// need to pass a registered type. Adding may unload the oldest bundle in that category.
		CacheAssetBundle cache = GetAssetBundleCache( cacheType );
		if( null != cache ) {
			cache.AddPreLoadAssetBundle( fileName, bundle );
		}
	}

	/// <param name="fileName">ファイル名</param>
	public static AssetBundle GetPreLoadAssetBundle(string fileName, ASSETBUNDLE_CACHE_TYPE cacheType = ASSETBUNDLE_CACHE_TYPE.NONE) {
		// Same two-step search as ContainsPreLoadAssetBundle: the named category first, then all
		// of them, returning null when no category holds the name.
		CacheAssetBundle cache = GetAssetBundleCache( cacheType );
		if( null != cache ) {
			var bundle = cache.GetPreLoadAssetBundle( fileName );
			if( null != bundle ) {
				return bundle;
			}
		}
		foreach( KeyValuePair<ASSETBUNDLE_CACHE_TYPE, CacheAssetBundle> pair in cacheAssetBundle ) {
			var bundle = pair.Value.GetPreLoadAssetBundle( fileName );
			if( null != bundle ) {
				return bundle;
			}
		}
		return null;
	}

	public static void RemovePreLoadAssetBundle(string fileName, ASSETBUNDLE_CACHE_TYPE cacheType) {
		// Unlike Contains and Get, this removes only from the named category. A bundle stored
		// under COSTUME is not removed by a call naming OTHER.
		CacheAssetBundle cache = GetAssetBundleCache( cacheType );
		if( null != cache ) {
			cache.RemovePreLoadAssetBundle( fileName );
		}
	}

	/// <summary>プリロードされているアセットバンドルを解放
	/// すべでUnloadされる</summary>
	public static void RemovePreLoadAssetBundle(ASSETBUNDLE_CACHE_TYPE cacheType) {
		// Unloads and drops every bundle in one category, leaving the other categories as they
		// are.
		CacheAssetBundle cache = GetAssetBundleCache( cacheType );
		if( null != cache ) {
			cache.RemoveAllPreLoadAssetBundle();
		}
	}

	public static void RemoveAllPreLoadAssetBundle() {
		// Unloads every bundle in every registered category.
		foreach( var c in cacheAssetBundle.Values ) {
			c.RemoveAllPreLoadAssetBundle();
		}
	}

	#endregion
	// ==================================================================================
	// AudioClip(プレロード)
	// ----------------------------------------------------------------------------------

	#region AudioClip
	/// <summary>指定した名前のAudioClipはプリロードされているか</summary>
	/// <param name="name">AudioCilip名</param>
	public static bool ContainsPreLoadAudioClip(string name) {
		// Searches the current panel, page and scene slots in that order.
		foreach( var tmp in cacheList ) {
			if( tmp.ContainsPreLoadAudioClip( name ) ) {
				return true;
			}
		}
		return false;
	}

	/// <param name="name">名前</param>
	public static AudioClip GetPreLoadAudioClip(string name) {
		AudioClip clip = null;
		// The loop stops at the first non-null clip, so the narrowest tier wins. If no tier has
		// the name, clip stays null.
		foreach( var tmp in cacheList ) {
			clip = tmp.GetPreLoadAudioClip( name );
			if( null != clip ) {
				break;
			}
		}

		return clip;
	}

	/// <summary>AudioClipの追加</summary>
	/// <param name="name">Name of the file.</param>
	/// <param name="audio">アセットバンドル側</param>
	public static void AddPreLoadAudioClip(string name, AudioClip audio, CACHE_TYPE cacheType = CACHE_TYPE.PANEL) {
		// Written only to the named tier's live slot, panel by default, just like AddUnityObject.
		CacheTmp tmp = GetSetCacheTmp( cacheType );
		if( null != tmp ) {
			tmp.AddPreLoadAudioClip( name, audio );
		}
	}

	/// <param name="name">指定した名前のAudioClipを削除</param>
	public static bool RemovePreLoadAudioClip(string name, CACHE_TYPE cacheType) {
		// False is returned both when the clip isn't removed and when the tier has no slot, as
		// with ONCE.
		CacheTmp tmp = GetSetCacheTmp( cacheType );
		if( null != tmp ) {
			return tmp.RemovePreLoadAudioClip( name );
		}
		return false;
	}

	#endregion

	// ==================================================================================
	// リソース素材(プレロード)
	// ----------------------------------------------------------------------------------
	#region PreLoadResource

	/// <param name="name">ファイル名</param>
	/// <param name="bytes">byte配列</param>
	public static void AddPreLoadResource(string name, byte[] bytes, CACHE_TYPE cacheType = CACHE_TYPE.PANEL) {
		CacheTmp tmp = GetSetCacheTmp( cacheType );
		if( null != tmp ) {
			tmp.AddPreLoadResource( name, bytes );
		}
	}

	public static void RemovePreLoadResource(string name) {
		// Unlike the other removals, this clears the name from all three current tiers instead of
		// one.
		foreach( var tmp in cacheList ) {
			tmp.RemovePreLoadResource( name );
		}
	}

	public static bool ContainsPreLoadResource(string name) {
		foreach( var tmp in cacheList ) {
			if( tmp.ContainsPreLoadResource( name ) ) {
				return true;
			}
		}
		return false;
	}

	public static byte[] GetPreLoadResource(string name) {
		foreach( var tmp in cacheList ) {
			// The first non-null array in panel, page, scene order is returned.
			byte[] ret = tmp.GetPreLoadResource( name );
			if( null != ret ) {
				return ret;
			}
		}
		return null;
	}
	#endregion
	#endregion


	#region 一時キャッシュ
	/// <summary>キャッシュの種類に合わせて一時キャッシュリソースを切り替え</summary>
	public static void SwitchCache(CACHE_TYPE cacheType) {
		// SCENE cascades into PAGE and PANEL, and PAGE cascades into PANEL, so switching a wider
		// tier always empties the narrower live slots too.
		switch( cacheType ) {
		case CACHE_TYPE.SCENE:
			SwitchSceneCache();
			break;
		case CACHE_TYPE.PAGE:
			SwitchPageCache();
			break;
		case CACHE_TYPE.PANEL:
			// 個別指定で切り替え
			SwitchPanelCache();
			break;
		}
	}

	/// <summary>キャッシュ情報を切り替える
	/// 新しいキャッシュ更新情報が登録される
	/// ジャンプのたびに以前の情報のキャッシュを削除する</summary>
	private static void SwitchSceneCache() {
		// Pre-increment then modulo flips 0 to 1 and 1 to 0 with two slots. The slot being entered
		// is wiped, while the slot just left keeps its contents until ResetOldCache(SCENE) or the
		// next switch back.
		currentSceneCacheId = ++currentSceneCacheId % cacheTmpScene.Length;
		if( null != cacheTmpScene[currentSceneCacheId] ) {
			cacheTmpScene[currentSceneCacheId].ResetCache();
		}
		else {
			// A slot nulled by ResetOldCache is recreated here instead of being reset.
			cacheTmpScene[currentSceneCacheId] = new CacheTmp();
		}
		// シーンに合わせてページも切り替える
		SwitchPageCache();
	}

	private static void SwitchPageCache() {
		// Same flip-and-wipe as the scene switch, applied to the page slots.
		currentPageCacheId = ++currentPageCacheId % cacheTmpPage.Length;
		if( null != cacheTmpPage[currentPageCacheId] ) {
			cacheTmpPage[currentPageCacheId].ResetCache();
		}
		else {
			cacheTmpPage[currentPageCacheId] = new CacheTmp();
		}
		// ページごとに切り替わるので、
		// それにパネルを連動して切り替え
		SwitchPanelCache();
	}

	private static void SwitchPanelCache() {
		currentPanelCacheId = ++currentPanelCacheId % cacheTmpPanel.Length;
		if( null != cacheTmpPanel[currentPanelCacheId] ) {
			cacheTmpPanel[currentPanelCacheId].ResetCache();
		}
		else {
			cacheTmpPanel[currentPanelCacheId] = new CacheTmp();
		}
		// Clearing here is enough for every switch, since the scene and page switches both end by
		// calling this method.
		_cacheList = null;
	}

	/// <summary>一時キャッシュに格納したキャッシュをすべて消去</summary>
	public static void ResetCacheAll() {
		// Both slots of every tier are wiped, but the current ids are kept.
		ResetCache( cacheTmpScene );
		ResetCache( cacheTmpPage );
		ResetCache( cacheTmpPanel );
		// キャッシュ一覧リフレッシュ
		_cacheList = null;
	}

	/// <param name="cacheTmp">キャッシュ配列</param>
	private static void ResetCache(CacheTmp[] cacheTmp) {
		for( int ci = 0 ; ci < cacheTmp.Length ; ++ci ) {
			// Slots nulled by ResetOldCache are skipped.
			if( null != cacheTmp[ci] ) {
				cacheTmp[ci].ResetCache();
			}
		}
	}

	/// <summary>現在使用されていないキャッシュ1つ分リセット</summary>
	/// <param name="cacheType">Cache type.</param>
	public static void ResetOldCache(CACHE_TYPE cacheType) {
		// Targets the slot not in use. With current id 1 it clears slot (1+1)%2 = 0, then sets it
		// to null, cascading down the tiers in the same way as SwitchCache.
		switch( cacheType ) {
		case CACHE_TYPE.SCENE:
			ResetCacheScene();
			break;
		case CACHE_TYPE.PAGE:
			ResetCachePage();
			break;
		case CACHE_TYPE.PANEL:
			ResetCachePanel();
			break;
		}
	}
	private static void ResetCacheScene() {
		int cacheId = currentSceneCacheId;
		cacheId = ++cacheId % cacheTmpScene.Length;
		// If the old scene slot is already null, this call returns early and the old page and
		// panel slots are not cleared.
		if( null == cacheTmpScene[cacheId] ) {
			return;
		}
		cacheTmpScene[cacheId].ResetCache();
		// Nulling the slot makes the next switch into it build a fresh CacheTmp.
		cacheTmpScene[cacheId] = null;
		ResetCachePage();
	}

	private static void ResetCachePage() {
		int cacheId = currentPageCacheId;
		cacheId = ++cacheId % cacheTmpPage.Length;
		if( null == cacheTmpPage[cacheId] ) {
			return;
		}
		cacheTmpPage[cacheId].ResetCache();
		cacheTmpPage[cacheId] = null;
		ResetCachePanel();
	}

	private static void ResetCachePanel() {
		int cacheId = currentPanelCacheId;
		cacheId = ++cacheId % cacheTmpPanel.Length;
		if( null == cacheTmpPanel[cacheId] ) {
			// Reached when the old panel slot was already cleared; the call only logs and returns.
			AppDebug.Log( "cacheTmpPanel is null" + cacheId, "Develop" );
			return;
		}
		cacheTmpPanel[cacheId].ResetCache();
		cacheTmpPanel[cacheId] = null;
	}
	#endregion
}
