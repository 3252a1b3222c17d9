/*
 * Static sound commands for the adventure script, driven by the current sequence's parameterData.
 * BGM switching goes through the AppAudioManager instance; sound effects and voices go through
 * static AppAudioManager calls. Each sets cmdInfo.isDoing around its work and clears it before
 * returning, without waiting for fades or playback to finish.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvCmdSound
{
    //---------------------------------------------------
    // BGM切替
    //---------------------------------------------------
    public static void ChangeBGM( AdvCommand cmdInfo )
    {
		cmdInfo.isDoing = true;
		string bgmName = string.Empty;
		
		//チャプターIDから命名規則に乗っ取った物を鳴らす場合
		if( cmdInfo.currentMstScequence.parameterData.ContainsKey( "bgm" ) )
		{
			// A bgm name such as secret5 becomes adv_secret5.adb. bgm_id is used only when bgm is
			// absent; with neither key the name stays empty.
			bgmName = string.Format( "adv_{0}.adb", (string)cmdInfo.currentMstScequence.parameterData["bgm"] );
		}
		else if( cmdInfo.currentMstScequence.parameterData.ContainsKey( "bgm_id" ) )
		{
			//直書き版(ファイル名指定   例:adv_secret5.adb)
			int bgmId = (int)cmdInfo.currentMstScequence.parameterData["bgm_id"];
			bgmName = string.Format( DEFINE_ADVENTURE.ADV_BGM, bgmId );
		}
		
		// Modes: 1 (default) stops and plays at once. 2 fades out over 0.5, then plays and fades
		// in over 1.0. 3 stops. 4 fades out, then stops. Any other value does nothing.
		int mode = 1;
		if( cmdInfo.currentMstScequence.parameterData.ContainsKey( "mode" ) )
		{
			mode = (int)cmdInfo.currentMstScequence.parameterData["mode"];
		}
		
		AppAudioManager    audio = ContentsBehaviour<AppAudioManager>.Instance;
		if( null != audio )
		{
			switch( mode )
			{
				case 1: //流すBGMが切り替わる時
					audio.StopBgm();
					audio.PlayBgm( bgmName, null, Cache.CACHE_TYPE.ONCE, true );
					break;
				case 2: //BGMをフェードアウトしていき、フェードアウト後に曲を切り替える。
					audio.FadeOutBgm( 0.5f, 0.0f, delegate() 
									{ 	
										audio.StopBgm();
										audio.PlayBgm( bgmName, null, Cache.CACHE_TYPE.ONCE, false );
										
										audio.FadeInBgm( 1.0f, null ); 
									}
					);
					break;
				case 3://BGMストップ　即停止
					audio.StopBgm();
					break;
				case 4://BGMストップ　フェードアウト後停止
					audio.FadeOutBgm( 0.5f, 0.0f, delegate() 
									{ 	
										audio.StopBgm();
									}
					);
					break;
			}
		}
		
		cmdInfo.isDoing = false;
    }

    //---------------------------------------------------
    // SE再生
    //---------------------------------------------------
    public static void PlaySE( AdvCommand cmdInfo )
    {
		AdvInfoManeger advInfoMgr = cmdInfo.advInfoMgr;
		AppData parameterData= advInfoMgr.currentMstSequence.parameterData;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;

		//キャラクター固有の台詞名再生
		if( parameterData.ContainsKey( "name" ) )
		{
			// name and id are independent, so a command with both plays two sounds. name uses the
			// PANEL cache and id the ONCE cache.
			AppAudioManager.PlaySE( (string)parameterData[ "name" ], Cache.CACHE_TYPE.PANEL );
		}
		
		//オリジナルのSE命名規則で再生
		if( parameterData.ContainsKey( "id" ) )
		{
			AppAudioManager.PlaySE( (int)parameterData[ "id" ], Cache.CACHE_TYPE.ONCE );
		}
		
		cmdInfo.isDoing = false;
    }

    //----------------------------------------------
    // ボイス再生(立ち絵を使うためここで)
    //----------------------------------------------
    public static void PlayVoice( AdvCommand cmdInfo, System.Action finish, System.Action<AppAudioSourceBase> getPlaySource )
    {
		AdvInfoManeger advInfoMgr = cmdInfo.advInfoMgr;
		AppData parameterData = advInfoMgr.currentMstSequence.parameterData;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
		// The parameter count bounds the search: 2 parameters means only c1 and c2 are tried, and
		// a count with no value tries none.
		int voiceCount = (parameterData.Count.HasValue) ? parameterData.Count.Value : 0;
		
		for( int i = 0; i < voiceCount; ++i )
		{
			string key = "c" + ( i + 1 );   //「c1:123:1」を検索 c2、c3みたいな
            
			if( parameterData.ContainsKey( key ) )
			{
				string param = (string)parameterData[ key ];
				string[] charaInfo = param.Split( ':' );
				
				// Only values with exactly one colon are played; 123:1 plays voice 1 of character
				// 123. Every voice gets the same finish and getPlaySource callbacks.
				if( 2 == charaInfo.Length )
				{
					int charaId = int.Parse( charaInfo[0] );
					int voiceNo = int.Parse( charaInfo[1] );
					AppAudioManager.PlayVoice( Cache.mst.GetCharaData( charaId ), voiceNo, finish,getPlaySource );
				}
			}
		}
		
		cmdInfo.isDoing = false;
	}
}
