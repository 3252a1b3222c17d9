/// <summary>
/// Holds one chara voice id and its new flag. It is read from and written to a map under voice_id
/// and new.
/// </summary>
public class UserCharaVoice : BaseUserData
{


	public UserCharaVoice()
	{

	}

	public UserCharaVoice(int id)
	{
		// Built from an id only, the voice starts marked as not new.
		voiceId = id;
		isNew = false;
	}

	public UserCharaVoice(AppData appData)
	{
		UpdateData(appData);
	}

	public int voiceId { get; private set; }

	public bool isNew { get; set; }

	public override void UpdateData(AppData appData)
	{
		appData.GetData("voice_id", delegate (AppData val) { voiceId = (int)val; });
		appData.GetData("new", delegate (AppData val) { isNew = (bool)val; });
	}

	public override AppData appData
	{
		get
		{
			AppData appData = TreeData.Map;
			appData["voice_id"] = (TreeData)voiceId;
			appData["new"] = (TreeData)isNew;
			return appData;
		}
	}
}
