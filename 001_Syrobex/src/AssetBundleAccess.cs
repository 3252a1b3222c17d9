/*
 * Loads a .unity3d asset bundle, from Cache's preload store, a local file or a download, and
 * passes the AssetBundle to a callback. Both constructors add the extension when it is missing and
 * register the path through ResourceAccess.SetPath. When the bundle is not yet cached and the
 * access is not download-only, CheckData and OnSuccess set isPostProcess. PostProcessing then
 * builds the bundle from the downloaded bytes, stores it in the cache under the chosen cache type
 * and calls the success callback.
 */
using System;
using UnityEngine;

public class AssetBundleAccess : ResourceAccess
{
	private Action<AssetBundleAccess, AssetBundle> accessSuccess;

	private Cache.ASSETBUNDLE_CACHE_TYPE abCacheType;

	private const string extension = ".unity3d";

	private bool loading;

	/// <summary>
	/// The name as passed, before the extension is added. Bundle retrieval and storage use it,
	/// while the ContainsPreLoadAssetBundle checks use base.fileName, the path built by SetPath.
	/// </summary>
	private string originFileName = string.Empty;

	public AssetBundleAccess(string _fileName)
	{
		originFileName = _fileName;
		base.isThreadReadLocalBytes = false;
		_fileName = ConvertFileName(_fileName);
		SetPath(DEFINE_FILE.RESOURCE_TYPE.UNITY_ASSET, _fileName);
	}

	public AssetBundleAccess(string fileName, Cache.ASSETBUNDLE_CACHE_TYPE _abCacheType, Action<AssetBundleAccess, AssetBundle> accessSuccess, Action<Access> giveupCallback)
	{
		originFileName = fileName;
		base.isThreadReadLocalBytes = false;
		string extension = System.IO.Path.GetExtension(fileName);
		// The compare ignores case, so "bg.UNITY3D" stays as it is while "bg" becomes
		// "bg.unity3d".
		if (string.Compare(".unity3d", extension, true) != 0)
		{
			fileName += ".unity3d";
		}
		SetPath(DEFINE_FILE.RESOURCE_TYPE.UNITY_ASSET, fileName);
		this.accessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
		abCacheType = _abCacheType;
	}

	public override string strDisplayStatus
	{
		get
		{
			if (loading)
			{
				return "読み込み中";
			}
			return base.strDisplayStatus;
		}
	}

	public static string ConvertFileName(string fileName)
	{
		string extension = System.IO.Path.GetExtension(fileName);
		// Path.GetExtension only sees the last extension, so "bg.png" becomes "bg.png.unity3d".
		if (string.Compare(".unity3d", extension, true) != 0)
		{
			fileName += ".unity3d";
		}
		return fileName;
	}

	protected override bool CheckPreLoadData()
	{
		if (Cache.ContainsPreLoadAssetBundle(base.fileName, abCacheType))
		{
			return true;
		}
		return false;
	}

	protected override bool CheckLocalVersion()
	{
		bool result = base.CheckLocalVersion();
		// loading is set only when the local copy passes the version check, which switches
		// strDisplayStatus to the fixed loading text.
		if (result)
		{
			loading = true;
		}
		return result;
	}

	public override bool ReadLocalFile()
	{
		// A bundle already in the preload cache counts as a successful local read, and no file is
		// touched.
		if (Cache.ContainsPreLoadAssetBundle(base.fileName, abCacheType))
		{
			return true;
		}
		return base.ReadLocalFile();
	}

	public override void ReadFileBackground()
	{
		if (!Cache.ContainsPreLoadAssetBundle(base.fileName, abCacheType))
		{
			base.ReadFileBackground();
		}
	}

	protected override bool CheckData(byte[] bytes, string text)
	{
		bool flag = base.CheckData(bytes, text);
		if (flag)
		{
			bool flag2 = CheckPreLoadData();
			if (!flag2 && !base.isOnlyDownLoad)
			{
				base.isPostProcess = true;
			}
		}
		return flag;
	}

	protected override void OnSuccess()
	{
		bool flag = CheckPreLoadData();
		// No callback and a cached bundle leave nothing to deliver, so the bytes are dropped.
		if (accessSuccess == null && flag)
		{
			base.result = null;
			return;
		}
		if (!flag && !base.isOnlyDownLoad)
		{
			base.isPostProcess = true;
		}
		// With download-only and no callback, the bytes are not needed after the download and are
		// released.
		if (accessSuccess == null && base.isOnlyDownLoad)
		{
			base.result = null;
		}
		else
		{
			if (flag)
			{
				accessSuccess(this, Cache.GetPreLoadAssetBundle(originFileName, abCacheType));
			}
			else if (!base.isOnlyDownLoad)
			{
				base.isPostProcess = true;
			}
			// result is kept only when PostProcessing will need it to build the bundle.
			if (!base.isPostProcess)
			{
				base.result = null;
			}
		}
	}

	protected override void OnError()
	{
		// A 403 or 404 removes the entry from the asset manager and marks the access as Success,
		// so errorCallback is not called; any other status goes to errorCallback when one is set.
		if (this.statusCode == 403 || this.statusCode == 404)
		{
			if (Syrobex.AssetBundleManager.instance != null)
			{
				Syrobex.AssetBundleManager.instance.RemoveAssetData(originFileName);
			}
			base.status = Access.Status.Success;
		}
		else if (errorCallback != null)
		{
			errorCallback(this);
		}
	}

	public override System.Collections.IEnumerator PostProcessing()
	{
		AssetBundle bundle = Cache.GetPreLoadAssetBundle(originFileName, abCacheType);
		if (null == bundle)
		{
			if (base.result != null)
			{
				AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromMemoryAsync(base.result);
				while (!bundleRequest.isDone)
				{
					yield return null;
				}
				bundle = bundleRequest.assetBundle;
			}
			// When the bytes gave no bundle, the cache is read again and its value, possibly null,
			// is what the callback receives.
			if (null == bundle)
			{
				bundle = Cache.GetPreLoadAssetBundle(originFileName, abCacheType);
			}
			else
			{
				Cache.AddPreLoadAssetBundle(originFileName, bundle, abCacheType);
			}
		}
		// The callback may receive null if neither the cache nor the bytes produced a bundle.
		if (accessSuccess != null)
		{
			accessSuccess(this, bundle);
		}
	}
}
