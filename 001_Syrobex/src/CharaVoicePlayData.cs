using System;

/// <summary>
/// キャラボイス再生データ 
/// </summary>
public class CharaVoicePlayData : TreeData {
	public int charaID { get; private set; }

	public int voiceID { get; private set; }

	public string dateTime { get; private set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="CharaVoicePlayData"/> class.
	/// </summary>
	/// <param name="data">Data.</param>
	public CharaVoicePlayData(AppData data) : base(null) {
		// A missing key leaves the default value, which is 0 for the ids and null for dateTime.
		if (data.ContainsKey("chara_id")) {
			this.charaID = (int)data["chara_id"];
		}

		if (data.ContainsKey("voice_id")) {
			this.voiceID = (int)data["voice_id"];
		}

		if (data.ContainsKey("datetime")) {
			this.dateTime = (string)data["datetime"];
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CharaVoicePlayData"/> class.
	/// </summary>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="voiceId">Voice identifier.</param>
	/// <param name="dateTime">Date time.</param>
	public CharaVoicePlayData(int charaId, int voiceId, DateTime dateTime ) : base(null) {
		this.charaID = charaId;
		this.voiceID = voiceId;
		// Stored as text in a fixed format, for example "2024-03-05 14:07:09", with a 24-hour
		// clock.
		this.dateTime = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
	}

	/// <summary>
	/// Gets the new tree data.
	/// </summary>
	/// <returns>The new tree data.</returns>
	public TreeData GetNewTreeData() {
		// Writes the same three keys that the AppData constructor reads, so a saved entry can be
		// loaded back.
		TreeData ret = TreeData.Map;

		ret["chara_id"] = (TreeData)this.charaID;
		ret["voice_id"] = (TreeData)this.voiceID;
		ret["datetime"] = (TreeData)this.dateTime;

		return ret;
	}
}
