/*
 * Describes one asset bundle request: the bundle name, a file name, a bundle cache type, whether
 * the bundle is kept, and the assets to take from it. Each entry pairs a resource path with an
 * asset name cut from that path. IsInResource lets a caller test a path before AddContents, which
 * adds whatever it is given.
 */
using System.Collections.Generic;

namespace Syrobex
{
public class AssetData
{
	// アセットバンドル名
	public string bundleName = string.Empty;
	// ファイル名
	public string fileName = string.Empty;
	// アセット取得データリスト
	public List<Contents> contentsList = new List<Contents>();
	// アセットバンドルのキャッシュ型情報
	public Cache.ASSETBUNDLE_CACHE_TYPE bundleCacheType;
	// アセットバンドルを保持するかどうか
	public bool isKeepAssetBundle;

    public AssetData(Cache.ASSETBUNDLE_CACHE_TYPE cacheType, bool _isKeepAssetBundle = false)
	{
		bundleCacheType = cacheType;
		isKeepAssetBundle = _isKeepAssetBundle;
	}

    /**
	 * アセット取得リスト内に同一パスが含まれていないか
	 */
	public bool IsInResource(string prefabPath)
	{
		// Exact, case-sensitive path match; a linear scan over the list.
		foreach(Contents content in contentsList)
		{
			if(content.resourcePath == prefabPath)
				return true;
		}
		return false;
	}

	/**
	 * アセット取得リストに情報追加
	 */
	public void AddContents(string resourcePath)
	{
		// The asset name is the last path segment; for example, chara/face/01.png gives 01.png.
		contentsList.Add(new Contents(resourcePath, System.IO.Path.GetFileName(resourcePath)));
	}

	// アセット取得データ
	public class Contents
	{
		public string resourcePath = string.Empty;
		public string assetName = string.Empty;

		public Contents(string path, string name)
		{
			resourcePath = path;
			assetName = name;
		}
	}
}
}
