/*
 * Downloads c_resource.json or a master JSON and always post-processes it. The text is decoded and
 * deserialized, then ResourceDataPack is initialized with the file's version, memory is reset and
 * the success callback runs. Errors and give-up both open the retry/cancel modal.
 */
using System;
using System.Collections;
using System.Text;

public class ResourceMasterAccess : ResourceAccess
{
	private bool isResource;

	private Action successedCallback
	{
		get;
		set;
	}

	public ResourceMasterAccess(string mstName, Action successed, Action<Access> giveUpCallback = null)
	{
		// Set before SetPath, which reads isOnlyDownLoad when deciding memory caching.
		base.isOnlyDownLoad = false;
		// Only the exact name "c_resource.json" marks the data as the resource list.
		isResource = (mstName == "c_resource.json");
		successedCallback = successed;
		SetPath(DEFINE_FILE.RESOURCE_TYPE.DB_RESOURCE_JSON, mstName);
		errorCallback = new Action<Access>(Access.ErrorModalTypeRetryCancel);
		giveupCallback = errorCallback;
	}

	public override string strDisplayStatus
	{
		get
		{
			return "バージョンチェック中";
		}
	}

	protected override bool CheckData(byte[] bytes, string text = null)
	{
		AppDebug.Log(base.fileName + ".CheckData." + !base.isInLocal + ":" + base.isOnlyDownLoad, "Develop");
		// Every payload is accepted and routed to PostProcessing.
		base.isPostProcess = true;
		return true;
	}

	protected override void OnSuccess()
	{
		AppDebug.Log("end.GetJson", "Develop");
	}

	public override IEnumerator PostProcessing()
	{
		AppData retData = null;
		string json = Encoding.UTF8.GetString(base.result);
		// The bytes are released once decoded, and one frame passes before the parse starts.
		base.result = null;
		yield return null;
		retData = MiniJsonData.MstDeserialize(json);
		// The version is read again after a possible update from an earlier file, from the pack's
		// resource or master version by name.
		ResourceDataPack.instance.InitResourceFile(GetFileVersion(DEFINE_FILE.RESOURCE_TYPE.DB_RESOURCE_JSON, base.fileName), retData, isResource);
		retData = null;
		json = null;
		// MemoryReset(false) runs after the data is installed and before the success callback.
		ContentsBehaviour<AppManager>.Instance.MemoryReset(false);
		if (successedCallback != null)
		{
			successedCallback();
		}
	}
}
