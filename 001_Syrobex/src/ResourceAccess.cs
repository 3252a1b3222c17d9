/*
 * Base class for file resources. SetPath maps a resource type and name to a local file name, an
 * expected version from ResourceDataPack, a server path, an expected size and a code type. The
 * download URL uses a hashed file name except for HTML, HTML images, banners and c_resource.json.
 * Subclasses override checks and OnSuccess; the default OnSuccess passes the raw bytes to
 * resourceAccessSuccess.
 */
using System;
using System.IO;

public class ResourceAccess : Access
{
	protected Action<ResourceAccess, byte[]> resourceAccessSuccess;

	public int fileSize
	{
		get;
		private set;
	}

	public DEFINE_FILE.RESOURCE_TYPE resourceType
	{
		get;
		private set;
	}

	protected override string serverUrl
	{
		get
		{
			switch (resourceType)
			{
			case DEFINE_FILE.RESOURCE_TYPE.HTML:
			case DEFINE_FILE.RESOURCE_TYPE.HTML_IMAGE:
			case DEFINE_FILE.RESOURCE_TYPE.BANNER:
				return Path.Combine(serverPath, fileName);
			case DEFINE_FILE.RESOURCE_TYPE.DB_RESOURCE_JSON:
				// c_resource.json is fetched under its plain name, and every other
				// DB_RESOURCE_JSON file under its hashed name.
				if (fileName.Contains("c_resource.json"))
				{
					return Path.Combine(serverPath, fileName);
				}
				return Path.Combine(serverPath, FileManager.HashFilename(fileName, false, false));
			default:
				return Path.Combine(serverPath, FileManager.HashFilename(fileName, false, false));
			}
		}
	}

	/// <summary>
	/// Subclasses that use this constructor must call SetPath themselves.
	/// </summary>
	protected ResourceAccess()
	{
		BaseSetting();
	}

	public ResourceAccess(DEFINE_FILE.RESOURCE_TYPE resourceType, string fileName, Action<ResourceAccess, byte[]> accessSuccess, Action<Access> giveupCallback = null, bool isDeleteCash = false, bool isFullName = false)
		: base(giveupCallback)
	{
		SetPath(resourceType, fileName, isFullName);
		resourceAccessSuccess = accessSuccess;
		base.isDeleteCash = isDeleteCash;
	}

	public ResourceAccess(DEFINE_FILE.RESOURCE_TYPE resourceType, string fileName, Action<ResourceAccess, byte[]> success, Action<Access> giveup, Action<Access> error)
		: base(giveup)
	{
		SetPath(resourceType, fileName);
		resourceAccessSuccess = success;
		errorCallback = error;
		base.isDeleteCash = false;
	}

	public override string strDisplayStatus
	{
		get
		{
			if (base.isInLocal)
			{
				return "読み込み中";
			}
			if (resourceType == DEFINE_FILE.RESOURCE_TYPE.DB_JSON)
			{
				return "{0}データをDL中";
			}
			return base.strDisplayStatus;
		}
	}

	protected override void BaseSetting()
	{
		base.BaseSetting();
		timeOut = Access.TIME_OUT_RESOURCE;
		base.isCash = true;
	}

	/// <summary>
	/// DB_JSON versions are looked up by the bare file name, DB_RESOURCE_JSON versions come from
	/// the pack's resource or master version, and other types are looked up by the full relative
	/// path. Any miss returns 0.
	/// </summary>
	protected int GetFileVersion(DEFINE_FILE.RESOURCE_TYPE resourceType, string fileName)
	{
		if (resourceType == DEFINE_FILE.RESOURCE_TYPE.DB_JSON)
		{
			ResourceFileData resourceFileOne = ResourceDataPack.instance.GetResourceFileOne(System.IO.Path.GetFileName(fileName));
			if (resourceFileOne != null)
			{
				return resourceFileOne.version;
			}
		}
		else if (resourceType == DEFINE_FILE.RESOURCE_TYPE.DB_RESOURCE_JSON)
		{
			if (fileName.Contains("c_resource.json"))
			{
				return ResourceDataPack.instance.resourceVersion;
			}
			if (fileName.Contains("c_master.json"))
			{
				return ResourceDataPack.instance.masterVersion;
			}
			// A DB_RESOURCE_JSON name matching neither known file is logged and gets version 0.
			AppDebug.Log("??" + fileName + ":c_resource.json:c_master.json", "Develop");
		}
		else
		{
			ResourceFileData resourceFileOne2 = ResourceDataPack.instance.GetResourceFileOne(fileName);
			if (resourceFileOne2 != null)
			{
				return resourceFileOne2.version;
			}
		}
		return 0;
	}

	protected void SetFileSize(DEFINE_FILE.RESOURCE_TYPE resourceType, string fileName)
	{
		if (resourceType == DEFINE_FILE.RESOURCE_TYPE.DB_JSON || resourceType == DEFINE_FILE.RESOURCE_TYPE.DB_RESOURCE_JSON)
		{
			ResourceFileData resourceFileOne = ResourceDataPack.instance.GetResourceFileOne(System.IO.Path.GetFileName(fileName));
			if (resourceFileOne != null)
			{
				fileSize = resourceFileOne.fileSize;
			}
			// When no size is known for c_resource.json, 15000000 is used as its expected size.
			if (fileSize == 0 && fileName.Contains("c_resource.json"))
			{
				fileSize = 15000000;
			}
		}
		else
		{
			ResourceFileData resourceFileOne2 = ResourceDataPack.instance.GetResourceFileOne(fileName);
			if (resourceFileOne2 != null)
			{
				fileSize = resourceFileOne2.fileSize;
			}
		}
	}

	protected void SetPath(DEFINE_FILE.RESOURCE_TYPE resourceType, string _fileName, bool isFullName = false)
	{
		this.resourceType = resourceType;
		localPath = DEFINE_FILE.TEMP_PATH;
		if (isFullName)
		{
			fileName = _fileName;
		}
		else
		{
			// Unless isFullName is set, the type's resource directory is put in front, so
			// directory "img" with "a.png" gives "img/a.png" (on a "/" platform).
			fileName = System.IO.Path.Combine(DEFINE_FILE.RESOURCE_DIRS[resourceType], _fileName);
		}
		// Order matters: the version needs the final fileName, and the server path needs the
		// version.
		writeVersion = GetFileVersion(resourceType, fileName);
		serverPath = Access.GetServerPath(this, writeVersion);
		SetFileSize(resourceType, fileName);
		if (DEFINE_FILE.RESOURCE_CODE_TYPE.ContainsKey(resourceType))
		{
			codeType = DEFINE_FILE.RESOURCE_CODE_TYPE[resourceType];
		}
		switch (resourceType)
		{
		case DEFINE_FILE.RESOURCE_TYPE.IMAGE:
		case DEFINE_FILE.RESOURCE_TYPE.MUSIC_JSON:
		case DEFINE_FILE.RESOURCE_TYPE.HTML_IMAGE:
		case DEFINE_FILE.RESOURCE_TYPE.BANNER:
			// Memory caching is off only for download-only accesses without a background read, so
			// isOnlyDownLoad must be set before SetPath is called.
			if (base.isOnlyDownLoad && !isReadFileBackground)
			{
				base.isMemoryCash = false;
			}
			else
			{
				base.isMemoryCash = true;
			}
			break;
		}
	}

	protected override string GetWWWUrl()
	{
		// With a CDN server, the URL built by serverUrl replaces the base URL.
		if (Access.serverPathSetting.isCDNServer)
		{
			return serverUrl;
		}
		return base.GetWWWUrl();
	}

	protected override bool CheckLocalVersion()
	{
		// During the tutorial, the local copy always counts as up to date.
		if (TutorialManager.isTutorial)
		{
			return true;
		}
		return FileManager.Instance.CheckLocalVersion(fileName, GetFileVersion(resourceType, fileName));
	}

	protected override void OnSuccess()
	{
		if (resourceAccessSuccess != null)
		{
			resourceAccessSuccess(this, base.result);
		}
	}
}
