/*
 * Holds up to a fixed number of loaded AssetBundles keyed by file name, evicting in order of last
 * add. The dictionary stores the bundles, while preLoadBundleKeys orders names from oldest to
 * newest add. Adding a name moves it to the end, and when a new name pushes the count past
 * capacity, the first name is unloaded and removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CacheAssetBundle {
	#region AssetBundlePreLoad
	private int maxCacheCount = 10;	// キャッシュの最大数
	private IDictionary<string, AssetBundle> preLoadAssetBundle = new Dictionary<string, AssetBundle>();
	private List<string> preLoadBundleKeys = new List<string>();

	public CacheAssetBundle(int cacheCount) {
		maxCacheCount = cacheCount;
	}

	public bool ContainsPreLoadAssetBundle(string fileName) {
		if( ! preLoadAssetBundle.ContainsKey( fileName ) ) {
			return false;
		}
		else {
			// Unity's == reports a destroyed object as null. Such stale entries are purged from
			// both collections here, so this check can change state.
			if( null == preLoadAssetBundle[fileName] ) {
				// nullだったら削除
				preLoadAssetBundle.Remove( fileName );
				if( preLoadBundleKeys.Contains( fileName ) ) {
					preLoadBundleKeys.Remove( fileName );
				}
				return false;
			}
		}
		return true;
	}

	public void AddPreLoadAssetBundle(string fileName, AssetBundle bundle) {
		if( preLoadBundleKeys.Contains( fileName ) ) {
			preLoadBundleKeys.Remove( fileName );
		}
		preLoadBundleKeys.Add( fileName );
		if( ! preLoadAssetBundle.ContainsKey( fileName ) ) {
			preLoadAssetBundle.Add( fileName, bundle );
			// Eviction happens only for a new key. With capacity 6 and six bundles held, adding a
			// seventh name unloads preLoadBundleKeys[0]. Replacing an existing key just swaps the
			// stored bundle.
			if( preLoadAssetBundle.Count > maxCacheCount && preLoadBundleKeys.Count >= 1 ) {
				RemovePreLoadAssetBundle( preLoadBundleKeys[0] );
			}
		}
		else {
			preLoadAssetBundle[fileName] = bundle;
		}
	}

	public AssetBundle GetPreLoadAssetBundle(string fileName) {
		return preLoadAssetBundle.ContainsKey( fileName ) ? preLoadAssetBundle[fileName] : null;
	}

	public void RemovePreLoadAssetBundle(string fileName) {
		AppDebug.Log( "TryReMove:" + preLoadAssetBundle.Count + ":" + fileName, "Develop" );
		if( ContainsPreLoadAssetBundle( fileName ) ) {
			var bundle = preLoadAssetBundle[fileName];
			// Unload(false) releases the bundle's data but leaves assets already loaded from it
			// alive.
			bundle.Unload( false );	// アセットバンドルのUnload
			Object.Destroy( bundle );
			bundle = null;
			preLoadAssetBundle.Remove( fileName );	// 登録から削除
		}
		if( preLoadBundleKeys.Contains( fileName ) ) {
			preLoadBundleKeys.Remove( fileName );
		}
	}

	public void CheckPreLoadAssetBundle() {
		AppDebug.Log( "preLoadAssetBundle.Count:" + preLoadAssetBundle.Count, "Develop" );
		foreach( var pair in preLoadAssetBundle ) {
			AppDebug.Log( pair.Key, "Develop" );
		}
	}

	public void RemoveAllPreLoadAssetBundle() {
		List<string> keyBackup = new List<string>();
		// Keys are copied first because RemovePreLoadAssetBundle edits the dictionary, which would
		// break a foreach over it.
		foreach( var pair in preLoadAssetBundle ) {
			keyBackup.Add( pair.Key );
		}
		foreach( var key in keyBackup ) {
			RemovePreLoadAssetBundle( key );
		}
		preLoadBundleKeys.Clear();
	}
	#endregion

}
