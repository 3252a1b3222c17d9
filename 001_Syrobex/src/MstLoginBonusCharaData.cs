/// <summary>
/// Holds one login bonus character row: message templates, optional voice ids, and character and
/// costume ids that are resolved through Cache.mst on each access.
/// </summary>
public class MstLoginBonusCharaData
{
	// id:int
	public int loginBonusCharaId { get; private set; }

	// message:string
	public string displayMessage { get; private set; }
	// message_next:string
	public string displayNextMessage { get; private set; }
	// message_last:string
	public string displayLastMessage { get; private set; }

	// message_voice_resource:int
	public int nowVoiceId { get; private set; }

	// message_next_voice_resource:int
	public int nextVoiceId { get; private set; }

	// message_last_voice_resource:int
	public int lastVoiceId { get; private set; }

 	// chara_id:int
	private int charaId;

 	// costume_id:int
	private int costumeId;

	public string GetDisplayMessage(MstLoginBonusItemData getItem)
	{
		// The template receives the item name as {0} and the item count as {1}. Unlike the
		// next-message method, this one has no null check on getItem.
		return string.Format(displayMessage, getItem.item.itemName, getItem.itemNum);
	}
	public string GetDisplayNextMessage(MstLoginBonusItemData getItem)
	{
		// A null next item returns the last message as is, without formatting.
		if(getItem != null) {
			return string.Format(displayNextMessage, getItem.item.itemName, getItem.itemNum);
		} else {
			return displayLastMessage;
		}
	}

	public MstLoginBonusCharaData(AppData appData)
	{
		loginBonusCharaId					= (int)appData["login_bonus_chara_id"];
		charaId								= (int)appData["chara_id"];
		costumeId							= (int)appData["costume_id"];
		displayMessage						= (string)appData["message"];
		displayNextMessage					= (string)appData["message_next"];
		displayLastMessage					= (string)appData["message_last"];
		// Voice ids are optional and stay 0 when GetData does not call back.
		appData.GetData("message_voice_resource", delegate(AppData val) { nowVoiceId = (int)val; });
		appData.GetData("message_next_voice_resource", delegate(AppData val) { nextVoiceId = (int)val; });
		appData.GetData("message_last_voice_resource", delegate(AppData val) { lastVoiceId = (int)val; });
	}

	public MstCharaData charaData
	{
		// Looked up on every access rather than cached.
		get { return Cache.mst.GetCharaData(charaId); }
	}

	public MstCostumeData costumeData
	{
		get { return Cache.mst.GetCostumeData(costumeId); }
	}
}
