/*
 * Loads an image and turns its bytes into a Texture2D for a callback, which is called at most
 * once. With isTexture2DCache set, the texture is read from and stored in Cache's Unity object
 * store under the name as passed, with the PAGE cache type. The downloaded bytes are released
 * after OnSuccess.
 */
using System;
using UnityEngine;

public class ImageAccess : ResourceAccess
{
	private Action<ImageAccess, Texture2D> accessSuccess;

	private bool isTexture2DCache;

	private string cacheName = string.Empty;

	public ImageAccess(string fileName, Action<ImageAccess, Texture2D> accessSuccess, Action<Access> giveupCallback, bool isTexture2DCache = false)
	{
		cacheName = fileName;
		SetPath(DEFINE_FILE.RESOURCE_TYPE.IMAGE, fileName);
		this.accessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
		this.isTexture2DCache = isTexture2DCache;
		base.isThreadReadLocalBytes = false;
		cacheType = Cache.CACHE_TYPE.PAGE;
	}

	public ImageAccess(string fileName, DEFINE_FILE.RESOURCE_TYPE resourceType, Action<ImageAccess, Texture2D> accessSuccess, Action<Access> giveupCallback, bool isTexture2DCache = false)
	{
		cacheName = fileName;
		SetPath(resourceType, fileName);
		this.accessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
		this.isTexture2DCache = isTexture2DCache;
		base.isThreadReadLocalBytes = false;
		cacheType = Cache.CACHE_TYPE.PAGE;
	}

	protected override bool CheckPreLoadData()
	{
		// A texture already held in the cache skips the byte read: memory caching is turned off,
		// result becomes an empty array, and true reports the data as present.
		if (isTexture2DCache && Cache.ContainsUnityObject(base.fileName))
		{
			base.isMemoryCash = false;
			base.result = new byte[0];
			return true;
		}
		return base.CheckPreLoadData();
	}

	public override void ReadFileBackground()
	{
		// The background file read is skipped only when caching is on and a texture is already
		// held.
		if ((!isTexture2DCache || !(Cache.GetUnityObject(cacheName) as Texture2D)))
		{
			base.ReadFileBackground();
		}
	}

	protected override void OnSuccess()
	{
		Texture2D value = null;
		if (isTexture2DCache)
		{
			value = (Cache.GetUnityObject(cacheName) as Texture2D);
		}
		// Bytes are converted only when no cached texture exists and something needs one, either
		// the callback or the cache.
		if (!(value != null) && (accessSuccess != null || isTexture2DCache))
		{
			value = UtilFile.ConversionTexture(base.result, string.Empty);
			if (isTexture2DCache)
			{
				Cache.AddUnityObject(cacheName, value, cacheType);
			}
		}
		if (accessSuccess != null)
		{
			accessSuccess(this, value);
			accessSuccess = null;
		}
		base.result = null;
	}
}
