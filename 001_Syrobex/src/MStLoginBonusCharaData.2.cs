using System;
using Syrobex;

/// <summary>
/// チャット出力ログインボーナスキャラデータ.
/// </summary>
public class MStLoginBonusCharaData{

	int charaId = 0;
	int costumeId = 0;

	/// <summary>
	/// ID.
	/// </summary>
	/// <value>The login bonus chara identifier.</value>
	public int loginBonusCharaId {

		get;
		private set;
	}

	/// <summary>
	/// 表示するメッセージ.
	/// </summary>
	/// <value>The display message.</value>
	public string displayMessage {

		get;
		private set;
	}

	/// <summary>
	/// 次のアイテムの表示するメッセージ.
	/// </summary>
	/// <value>The display next message.</value>
	public string displayNextMessage {

		get;
		private set;
	}

	/// <summary>
	/// 最後のアイテムの表示するメッセージ.
	/// </summary>
	/// <value>The display last message.</value>
	public string displayLastMessage {

		get;
		private set;
	}

	/// <summary>
	/// 現在のアイテムに対応する会話ボイス.
	/// </summary>
	/// <value>The now voice identifier.</value>
	public int nowVoiceId {

		get;
		private set;
	}
	/// <summary>
	/// 次のアイテムに対応する会話ボイス.
	/// </summary>
	/// <value>The next voice identifier.</value>
	public int nextVoiceId {

		get;
		private set;
	}
	/// <summary>
	/// 最後のアイテムに対応する会話ボイス.
	/// </summary>
	/// <value>The last voice identifier.</value>
	public int lastVoiceId {

		get;
		private set;
	}

	/// <summary>
	/// 会話初期化.
	/// </summary>
	/// <param name="appData">App data.</param>
	public MStLoginBonusCharaData(AppData appData){

		// Direct casts throw if a key is missing, while the voice ids are read through GetData
		// callbacks and stay 0 when their keys are absent.
		loginBonusCharaId = (int)appData["login_bonus_chara_id"];

		charaId = (int)appData["chara_id"];
		costumeId = (int)appData["costume_id"];

		displayMessage = (string)appData["message"];
		displayNextMessage = (string)appData["message_next"];
		displayLastMessage = (string)appData["message_last"];

		appData.GetData("message_voice_resource", (AppData val)=>{

			nowVoiceId = (int)val;
		});
		appData.GetData("message_next_voice_resource", (AppData val)=>{

			nextVoiceId = (int)val;
		});
		appData.GetData("message_last_voice_resource", (AppData val)=>{

			lastVoiceId = (int)val;
		});
	}



	/// <summary>
	/// 対応していているアイテムの表示メッセージを返します.
	/// </summary>
	/// <returns>The display message.</returns>
	/// <param name="getItem">Get item.</param>
	public string GetDisplayMessage(MstLoginBonusItemData getItem){

		// The message is a format string where {0} is the item name and {1} the item count;
		// getItem must not be null.
		return String.Format(displayMessage, getItem.item.itemName, getItem.itemNum);
	}
	/// <summary>
	/// 対応していているアイテムの次のアイテム表示メッセージを返します.
	/// </summary>
	/// <returns>The display next message.</returns>
	/// <param name="getItem">Get item.</param>
	public string GetDisplayNextMessage(MstLoginBonusItemData getItem){

		// A null next item means the current one is the last, so the unformatted last message is
		// returned.
		if(getItem != null)
			return String.Format(displayNextMessage, getItem.item.itemName, getItem.itemNum);
		else
			return displayLastMessage;
	}


	/// <summary>
	/// キャラデータ.
	/// </summary>
	/// <value>The chara data.</value>
	public MstCharaData charaData {
		// Looked up on every access rather than cached, so it reflects the current master cache.
		get {

			return Cache.mst.GetCharaData(this.charaId);
		}
	}

	/// <summary>
	/// 衣装データ衣装表示方法想方向にユーザに存在していない可能性もあるのでNULLで返す可能性もあり
	/// </summary>
	/// <value>The costume data.</value>
	public MstCostumeData costumeData {
		// Returns null when the costume id is not in the master costume table.
		get{ if (Cache.mst.costume.ContainsKey (this.costumeId))
			return Cache.mst.costume [this.costumeId];
			else
				return null;
		}
	}
}
