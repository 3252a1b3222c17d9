using System;
using System.IO;
using UnityEngine;

public class AudioAccess : ResourceAccess
{
	private bool isStreaming;

	private Action<AudioAccess, AudioClip> accessSuccess;

	private string cacheName = string.Empty;

	public AudioClip resultData
	{
		get;
		protected set;
	}

	public AudioAccess(string fileName, Action<AudioAccess, AudioClip> accessSuccess, Action<Access> giveupCallback, bool isStreaming = true, DEFINE_FILE.RESOURCE_TYPE audiotype = DEFINE_FILE.RESOURCE_TYPE.AUDIO_CLIP)
	{
		cacheName = fileName;
		SetPath(audiotype, fileName);
		this.accessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
		this.isStreaming = isStreaming;
	}

	protected override bool CheckPreLoadData()
	{
		if (Cache.ContainsPreLoadAudioClip(base.fileName))
		{
			return true;
		}
		return false;
	}

	protected override void BaseSetting()
	{
		base.BaseSetting();
		// Audio accesses always keep the file cache on, whatever the base setting is.
		base.isCash = true;
	}

	protected override void OnSuccess()
	{
		bool isContainPreLoad = CheckPreLoadData();
		if (accessSuccess == null && isContainPreLoad)
		{
			return;
		}
		if (accessSuccess == null && base.isOnlyDownLoad)
		{
			return;
		}
		if (isContainPreLoad)
		{
			accessSuccess(this, Cache.GetPreLoadAudioClip(cacheName));
			// The callback is cleared after use, so it fires at most once per access.
			accessSuccess = null;
			return;
		}
		string tempPath = string.Empty;
		string path = System.IO.Path.GetFileName(base.fileName);
		try
		{
			// The path is TEMP_PATH, then the resource type's directory, then "temp/", then only
			// the file name, with the base directories stripped.
			tempPath = DEFINE_FILE.TEMP_PATH + DEFINE_FILE.RESOURCE_DIRS[resourceType] + "temp/" + path;
			UtilFile.MakeDirectory(tempPath);
			System.IO.File.WriteAllBytes(tempPath, base.result);
		}
		catch (Exception e)
		{
			AppDebug.Log(e.Message, "File");
			// A failure while writing the temp file is logged and rethrown as AppException with
			// error code FE21102.
			throw new AppException(DEFINE_APP.ERROR.FE21102, e);
		}
		AppDebug.Log("tempPath:" + tempPath, "Develop");
		ContentsBehaviour<AccessMonoManager>.Instance.SimpleAccess(new WWW("file://" + tempPath), delegate(WWW www)
		{
			resultData = www.GetAudioClip(false, isStreaming);
			if (!isContainPreLoad)
			{
				Cache.AddPreLoadAudioClip(cacheName, resultData, cacheType);
			}
			if (accessSuccess != null)
			{
				accessSuccess(this, resultData);
				accessSuccess = null;
			}
			// The temp file is deleted after loading, except for MUSIC_SE resources, which keep
			// it.
			if (resourceType != DEFINE_FILE.RESOURCE_TYPE.MUSIC_SE)
			{
				System.IO.File.Delete(tempPath);
			}
		});
		// The bytes are released at once. The WWW callback runs later and reads only the temp
		// file.
		base.result = null;
	}
}
