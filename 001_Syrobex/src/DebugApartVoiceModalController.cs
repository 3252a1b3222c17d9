/*
 * Plays a character's mutter voices for testing, using a row per character. A press fetches that
 * character's mutter voice list, downloads every voice in it, and then plays the list in order
 * from index 0, with each finish callback playing the next. isPlayingVoice gates every step, so a
 * second press or the modal disappearing stops the chain at the next finish. txtPlaying shows the
 * resource id currently playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DebugApartVoiceModalController : ModalController
{
	[SerializeField]
	private DebugAdvVoiceView prefab = null;

	[SerializeField]
	private Transform trnListParent = null;

	[SerializeField]
	private Text txtPlaying = null;

	private DebugAdvVoiceView playingView = null;

	private bool isPlayingVoice = false;


	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();

		foreach (var chara in Cache.mst.chara.Values)
		{
			// キャラクター生成
			var obj = Instantiate<DebugAdvVoiceView>( prefab, trnListParent);
			obj.SetData( chara, OnPushView);
			obj.SetState( false);
			obj.ViewWillApper();
		}
	}



	void OnPushView( MstCharaData chara, DebugAdvVoiceView view)
	{
		if (isPlayingVoice)
		{
			isPlayingVoice = false;
			if (playingView != null)
			{
				playingView.SetState( false);
				playingView = null;
			}
		}
		else
		{
			if (playingView != null)
			{
				playingView.SetState( false);
			}
			playingView = view;
			playingView.SetState( true);


			isPlayingVoice = true;
			// The download and the play callback both use this same list, so playback follows
			// exactly the entries that were downloaded.
			var voiceList = Cache.mst.GetMutterVoiceList(chara.charaId, 0, 0, 0, 0);

			var dl = new ResourceDownLoad( (AccessKeeper _kp)=>
			{
				PlayVoice( chara, voiceList, 0);
			});
			foreach( var voice in voiceList)
			{
				dl.AddVoiceResource( chara.charaId, voice.fileSetId, false, AppCriAtom.BIND_TYPE.TEMP);
			}
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet( dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
		}
	}



	void PlayVoice( MstCharaData chara, List<MstVoiceMutterData> voiceList, int nowVoiceIDx)
	{
		if (isPlayingVoice == false)
		{
			return;
		}


		// An empty list ends at once: no voice plays, and the label and the marker are reset.
		if (nowVoiceIDx < voiceList.Count)
		{
			AppDebug.Log( string.Format("PlayVoice:{0}:{1}", chara.charaId, chara.charaName), "Develop");
			txtPlaying.SetLabel( voiceList[nowVoiceIDx].resourceId);
			AppAudioManager.PlayVoice( chara, voiceList[nowVoiceIDx].resourceId, ()=>
			{
				AppDebug.Log( "finish", "Develop");
				PlayVoice( chara, voiceList, nowVoiceIDx+1);
			},(AppAudioSourceBase _source)=>
			{
				AppDebug.Log( "getSource:" + _source, "Develop");
			});
		}
		else
		{
			isPlayingVoice = false;
			txtPlaying.SetLabel( string.Empty);
			if (playingView != null)
			{
				playingView.SetState( false);
			}
		}
	}


	protected override void ViewActionWillDisappear()
	{
		// The flag is cleared before base, so a pending finish callback starts no further voice.
		isPlayingVoice = false;
		base.ViewActionWillDisappear();
	}
}
