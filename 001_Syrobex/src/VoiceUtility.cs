/*
 * Queues character voice files for download through ResourceDownLoad. The list overloads build the
 * loader, add one entry per non-null voice and start it through AccessMonoManager with progress
 * display, calling finish when the loader completes. The overload taking a ref loader only adds
 * the two voices of a pair and leaves starting the download to the caller, so several sets can
 * share one run.
 */
using System.Collections.Generic;

public static class VoiceUtility
{
	/// <summary>
	/// ボイスをダウンロード
	/// </summary>
	/// <param name="charaId">キャラID</param>
	/// <param name="voice">ボイスデータ</param>
	/// <param name="finish">終了後実行</param>
	/// <param name="bind">サウンドプレイヤーにBindするか</param>
	public static void DownloadVoiceData(int charaId, MstVoiceBaseData voice, System.Action finish = null, bool bind = true)
	{
		// Wraps the single voice in a list so it goes through the list overload; a null voice
		// becomes a skipped entry.
		List<MstVoiceBaseData> voiceList = new List<MstVoiceBaseData>(){ voice };
		DownloadVoiceData(charaId, voiceList, finish, bind);
	}

	/// <summary>
	/// ボイスをダウンロード
	/// </summary>
	/// <param name="charaId">キャラID</param>
	/// <param name="voice">ボイスリスト</param>
	/// <param name="finish">終了後実行</param>
	/// <param name="bind">サウンドプレイヤーにBindするか</param>
	public static void DownloadVoiceData(int charaId, List<MstVoiceBaseData> voiceList, System.Action finish = null, bool bind = true)
	{
		// ボイスデータをキャッシュへ
		ResourceDownLoad dl = new ResourceDownLoad((AccessKeeper _keeper) =>
		{
			// finish is optional, and the completion callback does not use the keeper it is given.
			if (finish != null)
			{
				finish();
			}
		});

		// リソース読み込み
		foreach (var v in voiceList)
		{
			// The list itself must not be null, but null entries are skipped.
			if (v != null)
			{
				// Every entry uses BIND_TYPE.TEMP; the bind flag is passed through unchanged.
				dl.AddVoiceResource(charaId, v.fileSetId, bind, AppCriAtom.BIND_TYPE.TEMP);
			}
		}

		// ボイスをDL
		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// 親愛度ボイスをダウンロード
	/// </summary>
	/// <param name="charaId">キャラID</param>
	/// <param name="voice">ボイスリスト</param>
	/// <param name="finish">終了後実行</param>
	/// <param name="bind">サウンドプレイヤーにBindするか</param>
	public static void DownloadVoiceData(int charaId, List<MstVoiceData> voiceList, System.Action finish = null, bool bind = true)
	{
		// ボイスデータをキャッシュへ
		ResourceDownLoad dl = new ResourceDownLoad((AccessKeeper _keeper) =>
		{
			if (finish != null)
			{
				finish();
			}
		});

		// リソース読み込み
		foreach (var v in voiceList)
		{
			if (v != null)
			{
				dl.AddVoiceResource(charaId, v.fileSetId, bind, AppCriAtom.BIND_TYPE.TEMP);
			}
		}

		// ボイスをDL
		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// ひとりごとボイスをダウンロード
	/// </summary>
	/// <param name="voiceList">ボイスリスト</param>
	/// <param name="finish">終了後実行</param>
	/// <param name="bind">サウンドプレイヤーにBindするか</param>
	public static void DownloadVoiceData(List<MstVoiceMutterData> voiceList, System.Action finish = null, bool bind = true)
	{
		// ボイスデータをキャッシュへ
		ResourceDownLoad dl = new ResourceDownLoad((AccessKeeper _keeper) =>
		{
			if (finish != null)
			{
				finish();
			}
		});

		// リソース読み込み
		foreach (var v in voiceList)
		{
			if (v != null)
			{
				// Each mutter voice carries its own character ID, so one list can mix characters.
				dl.AddVoiceResource(v.charaId, v.fileSetId, bind, AppCriAtom.BIND_TYPE.TEMP);
			}
		}

		// ボイスをDL
		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// 2人専用ボイスをダウンロードする。
	/// 呼び出し側でダウンロードを実行する必要あり。
	/// （複数ダウンロードを紐づけたい時のため）
	/// </summary>
	/// <param name="dl"></param>
	/// <param name="voiceData"></param>
	public static void DownloadVoiceData(ref ResourceDownLoad dl, MstVoiceFriendshipData voiceData)
	{
		if (voiceData != null)
		{
			// Both voices are added with bind set to false, and a null voiceData adds nothing.
			dl.AddVoiceResource(voiceData.chara_id_1, voiceData.resource_id_1, false, AppCriAtom.BIND_TYPE.TEMP);
			dl.AddVoiceResource(voiceData.chara_id_2, voiceData.resource_id_2, false, AppCriAtom.BIND_TYPE.TEMP);
		}
	}
}
