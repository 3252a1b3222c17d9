/*
 * Keeps two maps, bundle file name to AssetData and resource path to file name, so a prefab path
 * resolves to the bundle holding it. Load then takes that bundle already opened in Cache, or
 * downloads it first, and extracts the named asset. A path resolves through
 * ResourcePathToAssetData only after it has been registered, and RemoveAssetData drops a bundle
 * together with its paths. Load closes the bundle after extracting unless told to keep it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
/// <summary>
/// アセットバンドルの管理
/// どのプレハブ(Resources のパス)がどのアセットバンドルに入っているかを登録しておき、
/// 読み込み時は登録されたバンドルを(無ければダウンロードして)開いて取り出す。
/// </summary>
public class AssetBundleManager
{
	private static AssetBundleManager _instance;

	public static AssetBundleManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AssetBundleManager();
			}
			return _instance;
		}
	}

	// ファイル名 -> バンドル情報
	private readonly Dictionary<string, AssetData> assetDataList = new Dictionary<string, AssetData>();
	// プレハブのパス -> バンドルのファイル名
	private readonly Dictionary<string, string> resourcePathList = new Dictionary<string, string>();

	public bool IsRegistAssetData(string fileName)
	{
		return assetDataList.ContainsKey(fileName);
	}

	/// <summary>
	/// バンドル情報を登録する。同じファイル名が登録済みなら中身(プレハブ)を足す
	/// </summary>
	public void RegistAssetData(AssetData assetData)
	{
		AssetData registered;
		// For a known file name, contents that IsInResource reports as absent are appended to the
		// stored entry, and the incoming AssetData object itself is not stored.
		if (assetDataList.TryGetValue(assetData.fileName, out registered))
		{
			foreach (AssetData.Contents contents in assetData.contentsList)
			{
				if (!registered.IsInResource(contents.resourcePath))
				{
					registered.contentsList.Add(contents);
				}
			}
		}
		else
		{
			registered = assetData;
			assetDataList.Add(assetData.fileName, assetData);
		}
		// Each path of the incoming data is pointed at this file name, overwriting any earlier
		// mapping, so a path registered under two bundles resolves to the later one.
		foreach (AssetData.Contents contents in assetData.contentsList)
		{
			resourcePathList[contents.resourcePath] = registered.fileName;
		}
	}

	/// <summary>
	/// プレハブ一つを入れたバンドルとして登録する
	/// </summary>
	public void RegistAssetData(string fileName, string bundleName, string resourcePath, Cache.ASSETBUNDLE_CACHE_TYPE cacheType)
	{
		var assetData = new AssetData(cacheType);
		assetData.fileName = fileName;
		assetData.bundleName = bundleName;
		assetData.AddContents(resourcePath);
		RegistAssetData(assetData);
	}

	public void RemoveAssetData(string fileName)
	{
		AssetData assetData;
		if (!assetDataList.TryGetValue(fileName, out assetData))
		{
			return;
		}
		assetDataList.Remove(fileName);
		// Each path listed in the removed bundle is unmapped, whichever bundle that path currently
		// points to.
		foreach (AssetData.Contents contents in assetData.contentsList)
		{
			resourcePathList.Remove(contents.resourcePath);
		}
	}

	/// <summary>
	/// プレハブのパスから、それが入ったバンドルとバンドル内のアセット名を引く
	/// </summary>
	public bool ResourcePathToAssetData(string resourcePath, out AssetData assetData, out string assetName)
	{
		assetData = null;
		assetName = null;
		string fileName;
		if (string.IsNullOrEmpty(resourcePath) || !resourcePathList.TryGetValue(resourcePath, out fileName))
		{
			return false;
		}
		assetData = assetDataList[fileName];
		// If no contents entry matches, assetName stays null, yet the method still returns true.
		foreach (AssetData.Contents contents in assetData.contentsList)
		{
			if (contents.resourcePath == resourcePath)
			{
				assetName = contents.assetName;
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// バンドルからアセットを取り出す。バンドルが開かれていなければダウンロードして開く。
	/// 取り出せなければ error。isKeepAssetBundle でなければ取り出した後にバンドルを閉じる
	/// </summary>
	public void Load<T>(string fileName, string assetName, Action<T> callback, Action error,
		Cache.ASSETBUNDLE_CACHE_TYPE cacheType, bool isKeepAssetBundle) where T : UnityEngine.Object
	{
		// A bundle that Cache already holds open is used directly, without any access request.
		AssetBundle bundle = Cache.GetPreLoadAssetBundle(fileName, cacheType);
		if (bundle != null)
		{
			LoadAsset(bundle, fileName, assetName, callback, error, cacheType, isKeepAssetBundle);
			return;
		}
		// Otherwise an access request fetches the bundle; on success the opened bundle goes to
		// LoadAsset, and on failure error is called.
		var access = new AssetBundleAccess(fileName, cacheType, (_access, _bundle) => {
			LoadAsset(_bundle, fileName, assetName, callback, error, cacheType, isKeepAssetBundle);
		}, (_access) => {
			error();
		});
		access.errorCallback = Access.ErrorModalTypeRetryCancel;
		AccessMonoManager.Instance.AccessSet(access, Access.LOADER_TYPE.Normal);
	}

	private static void LoadAsset<T>(AssetBundle bundle, string fileName, string assetName, Action<T> callback, Action error,
		Cache.ASSETBUNDLE_CACHE_TYPE cacheType, bool isKeepAssetBundle) where T : UnityEngine.Object
	{
		// A null bundle yields a null asset, which leads to error below.
		T asset = bundle != null ? bundle.LoadAsset<T>(assetName) : null;
		// Unless isKeepAssetBundle is set, the bundle is released from Cache right after
		// extraction, so the next Load of the same file goes through AssetBundleAccess again.
		if (bundle != null && !isKeepAssetBundle)
		{
			Cache.RemovePreLoadAssetBundle(fileName, cacheType);
		}
		// Exactly one of error or callback runs for each LoadAsset call.
		if (asset == null)
		{
			AppDebug.LogWarning("AssetBundleManager.Load: no " + assetName + " in " + fileName, "Develop");
			error();
			return;
		}
		callback(asset);
	}
}
}
