/*
 * Lists a row per character and, on a press, downloads one voice bank for that character and then
 * plays its voice indices in order, with each finish callback starting the next. OnPushView either
 * starts or stops playback. PlayVoice is the recursive step and checks isPlayingVoice before each
 * voice, so clearing that flag on a second press or when the modal disappears stops the chain at
 * the next finish. playingView tracks which row shows its playing marker.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugAdvVoiceModalController : ModalController
{
	[SerializeField]
	private DebugAdvVoiceView prefab = null;

	[SerializeField]
	private Transform trnListParent = null;

	[SerializeField]
	private InputField txtStart = null;

	[SerializeField]
	private InputField txtEnd = null;

	private DebugAdvVoiceView playingView = null;

	/// <summary>
	/// True from a start press until the chain ends or is stopped. Any press while it is true only
	/// stops playback, whichever row was pressed.
	/// </summary>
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

		//テストの読み込むファイルを
		txtStart.text	= "1";
		// With these defaults a press plays indices 1 through 169, because the end index itself is
		// never played.
		txtEnd.text		= "170";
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

			int startidx;
			int endidx;

			if( int.TryParse( txtStart.text, out startidx) == false)
			{
				startidx = 1;
			}

			if( int.TryParse( txtEnd.text, out endidx) == false)
			{
				endidx = 170;
			}
			//1000を超える場合は1000で補正
			if( endidx > 1000)
			{
				endidx = 1000;
			}
			// After the fallbacks above, a start of "500" and an end of "5000" become 200 and
			// 1000, which plays indices 200 through 999.
			if( startidx > 200)
			{
				startidx = 200;
			}

			var kp = new ResourceDownLoad( (AccessKeeper _kp)=>
			{ 
				// Runs once the download finishes and starts the chain from the clamped start
				// index.
				PlayVoice( chara, startidx, endidx);
			});

			//IDが0はチュートリアル
			var acbFile = string.Format( "voice/{0}_voice_{1:D3}.acb", chara.resourcePrefix, 0);
			kp.AddAcb( acbFile, AppCriAtom.BIND_TYPE.TEMP, false);

			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet( kp, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
		}
	}



	void PlayVoice( MstCharaData chara, int nowVoiceIDx, int maxVoiceIdx)
	{
		if (isPlayingVoice == false)
		{
			return;
		}


		// If the start is at or past the end, nothing plays; the flag and the marker are reset at
		// once.
		if (nowVoiceIDx < maxVoiceIdx)
		{
			AppDebug.Log( string.Format("PlayVoice:{0}:{1}", chara.charaId, chara.charaName), "Develop");
			AppAudioManager.PlayVoice( chara, nowVoiceIDx, ()=>
			{
				AppDebug.Log( "finish", "Develop");
				PlayVoice( chara, nowVoiceIDx+1, maxVoiceIdx);
			},(AppAudioSourceBase _source)=>
			{
				AppDebug.Log( "getSource:" + _source, "Develop");
			});
		}
		else
		{
			isPlayingVoice = false;
			if (playingView != null)
			{
				playingView.SetState( false);
			}
		}
	}


	protected override void ViewActionWillDisappear()
	{
		// The flag is cleared before base, so a finish callback that arrives after the modal
		// closes plays nothing more.
		isPlayingVoice = false;
		base.ViewActionWillDisappear();
	}
}
