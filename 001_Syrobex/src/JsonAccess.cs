/*
 * Fetches a music JSON file, decodes it as UTF-8, parses it into an EventSequence and passes that
 * to the callback once. The constructor's errorCallback argument is stored as the give-up
 * callback.
 */
using System;
using System.Text;

public class JsonAccess : ResourceAccess
{
	private Action<JsonAccess, OtoEventData.EventSequence> accessSuccess;

	public JsonAccess(string fileName, Action<JsonAccess, OtoEventData.EventSequence> accessSuccess, Action<Access> errorCallback = null, bool isDeleteCash = false)
	{
		SetPath(DEFINE_FILE.RESOURCE_TYPE.MUSIC_JSON, fileName);
		this.accessSuccess = accessSuccess;
		giveupCallback = errorCallback;
	}

	protected override void OnSuccess()
	{
		if (accessSuccess != null)
		{
			string @string = Encoding.UTF8.GetString(base.result);
			AppDebug.Log("json:" + @string, "Develop");
			OtoEventData.EventSequence obj = OtoJsonContainer.ExtractEventSequenceFromMiniJson(@string);
			accessSuccess(this, obj);
			accessSuccess = null;
		}
	}
}
