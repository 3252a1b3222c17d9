/*
 * Static handlers for character portrait commands in the adventure script. Each one reads the
 * current sequence's parameterData through cmdInfo.advInfoMgr, finds actors by screen position or
 * by character id, and drives AdvCharaDataView or the AdvUiManager singleton. Most handlers set
 * cmdInfo.isDoing to true on entry and clear it before returning. MoveCharaPos is different: it
 * leaves the flag set until UpdateCharaPosDic runs. Commands that handle several characters group
 * their keys by the last digit, so chara1, cos1 and face1 fill one LoadCharaData entry and chara2
 * fills another.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AdvCmdChara
{
    //立ち絵イン
    public static void MultpleDisplayChara( AdvCommand cmdInfo )
    {
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
		// Matching actors are collected first and shown only after the loop. A key containing
		// "pos" is tested before "chara", so a key holding both is treated as a position. Lookups
		// that return null are skipped.
		List<AdvCharaDataView> dispList = new List<AdvCharaDataView>();
		
		//表示するキャラデータを抽出
		foreach( KeyValuePair<object, object> data in advInfoMgr.currentMstSequence.parameterData )
		{
			string key = data.Key.ToString();
			if( key.Contains("pos"))
			{
				int pos = (int)(data.Value as AppData);
				AdvCharaDataView chara = advInfoMgr.GetPositionActor( pos );
				if( chara != null )
				{
					dispList.Add( chara );
				}
			}
			else if( key.Contains("chara"))
			{
				int charaId = (int)(data.Value as AppData);
				AdvCharaDataView chara = advInfoMgr.GetActiveActorChara( charaId );
				if( chara != null )
				{
					dispList.Add( chara );
				}
			}
		}
		
		//何も入ってなかったら終了
		if( dispList.Count == 0 )
		{
			cmdInfo.isDoing = false;
			return;
		}
		
		// Makes each collected actor visible. The same actor can be in the list twice if the
		// command names it both by position and by id.
		foreach( AdvCharaDataView chara in dispList )
		{
        	chara.DisplaySetting( true );
		}
        
        cmdInfo.isDoing = false;
    }
	
	//立ち絵アウト
	// 既存のコマンド↓
	// クリア : clr:
	public static void HideChara( AdvCommand cmdInfo )
    {
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
		// Keyed by the last digit of each parameter key. For example, chara1 and pos1 both land in
		// entry 1.
		Dictionary<int,LoadCharaData> removeList = new Dictionary<int,LoadCharaData>();
        AppData           parameterData = advInfoMgr.currentMstSequence.parameterData;

		foreach( KeyValuePair<object, object> data in parameterData )
		{
			string key = data.Key.ToString();
			
			// numIndex stays 0 in the single-parameter form, so one lone chara or pos key fills
			// entry 0 without a digit suffix. With more parameters, only keys ending in a digit
			// are grouped and the rest are ignored.
			int numIndex = 0;
			LoadCharaData charaData = null;
			
			//「clr:0」の様なコマンドだった場合、オリジナルで作っているので、既存システムとの互換性を
			//持たせるため処理する
			if( parameterData.Count == 1 )
			{
				if( removeList.ContainsKey(numIndex) )
				{
					charaData = removeList[numIndex];
				}
				else
				{
					charaData = new LoadCharaData();
					removeList.Add(numIndex, charaData);
				}
				
				if( key.Contains("chara") )
				{
					charaData.charaId = (int)(data.Value as AppData);
				}
				else if( key.Contains("pos") )
				{
					charaData.pos = (int)(data.Value as AppData);
				}
			}
			else if( int.TryParse( key.Substring( key.Length-1, 1), out numIndex ))
			{
				
				if( removeList.ContainsKey(numIndex) )
				{
					charaData = removeList[numIndex];
				}
				else
				{
					charaData = new LoadCharaData();
					removeList.Add(numIndex, charaData);
				}
				
				if( key.Contains("chara") )
				{
					charaData.charaId = (int)(data.Value as AppData);
				}
				else if( key.Contains("pos") )
				{
					charaData.pos = (int)(data.Value as AppData);
				}
			}
		}
		
		// An entry with a positive charaId is removed by id through PutActorChara(view, -1).
		// Otherwise its position is cleared: a lone pos of 2 gives charaId 0 and PutActorChara(2).
		// An id with no active actor removes nothing.
		foreach( KeyValuePair<int,LoadCharaData> data in removeList )
		{
			if( 0 < data.Value.charaId )
			{
				AdvCharaDataView charaView = advInfoMgr.GetActiveActorChara( data.Value.charaId );
				
				if( null != charaView )
				{
					ContentsBehaviour<AdvUiManager>.Instance.PutActorChara( charaView, -1 );
				}
			}
			else
			{
				ContentsBehaviour<AdvUiManager>.Instance.PutActorChara( data.Value.pos );
			}
		}
        
        cmdInfo.isDoing = false;
    }
    
    //立ち絵位置の変更
    public static void MoveCharaPos( AdvCommand cmdInfo )
    {
		// Moves the current sequence's actor between two screen positions. isDoing stays true
		// after this method returns. UpdateCharaPosDic clears it, either from the UpdateActorChara
		// delegate or from the direct call at the end when skipping.
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		AdvMenuButtonComponent advMenuBtn = cmdInfo.advMenuBtn;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
        //エラー回避 立ち絵が存在しない場合は即抜ける
        AdvCharaDataView chara = advInfoMgr.GetActorChara( cmdInfo.currentMstScequence, false );
        if( chara == null )
        {
            cmdInfo.isDoing = false;
            return;
        }


        // パラメータ取得
        AppData parameterData = advInfoMgr.currentMstSequence.parameterData;

        // Both ends default to the actor's current positionType. The short keys from and to take
        // precedence over fromPos and toPos.
        int fromPos = chara.positionType;
        if( parameterData.ContainsKey( "from" ) )
        {
            fromPos = (int)parameterData[ "from" ];
        }
        else if( parameterData.ContainsKey( "fromPos" ) )
        {
            fromPos = (int)parameterData[ "fromPos" ];
        }
        
        int toPos = chara.positionType;
        if( parameterData.ContainsKey( "to" ) )
        {
            toPos = (int)parameterData[ "to" ];
        }
        else if( parameterData.ContainsKey( "toPos" ) )
        {
            toPos = (int)parameterData[ "toPos" ];
        }
        
        // Duration passed to MoveAnimation comes from speed and defaults to 1.0. Skip mode forces
        // 0 so the move is instant.
        float time = 1.0f;
        if( parameterData.ContainsKey( "speed" ) )
        {
            time = (float)parameterData["speed"];
        }
        
        if( advMenuBtn.isSkip )time = 0.0f;


        //移動と同時にシーン移動する可能があるので、現在のデータで先に初期化しておく
        chara.Init( cmdInfo.currentMstScequence,null );
        
        // The delegate captures fromPos and toPos and runs UpdateCharaPosDic, which also clears
        // isDoing.
        chara.UpdateActorChara( cmdInfo.currentMstScequence,
	        delegate()
	        {
	        	UpdateCharaPosDic( cmdInfo,fromPos,toPos );
	        }
        );
        
        //キャラクターの移動
        Vector3 fromVector = advInfoMgr.GetCharaPosition( fromPos );
        Vector3 toVector = advInfoMgr.GetCharaPosition( toPos );
        chara.MoveAnimation( fromVector, toVector, time );
        
        // In skip mode the new position is registered right after the zero-time move.
        if( advMenuBtn.isSkip )
        {
        	UpdateCharaPosDic( cmdInfo,fromPos,toPos );
        }
    }
    
    /// <summary>
    /// Commits a move. It looks up the actor standing at fromPos again, sets its positionType to
    /// toPos, and calls UpdateActorPosition(fromPos, toPos); a move from 1 to 3 leaves the actor
    /// reporting 3. Both exit paths end with isDoing false, including the one where no actor is at
    /// fromPos.
    /// </summary>
    public static void UpdateCharaPosDic( AdvCommand cmdInfo,int fromPos,int toPos )
    {
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		
        //念のためここでも取り直す
        AdvCharaDataView chara = advInfoMgr.GetPositionActor( fromPos );

        if( chara == null )
        {
            cmdInfo.isDoing = false;
            return;
        }
        
        //移動後のポジションを登録
        chara.positionType = toPos;
        
        advInfoMgr.UpdateActorPosition( fromPos, toPos );
        
        cmdInfo.isDoing = false;
    }
    
    public static void SetShadow( AdvCommand cmdInfo  )
    {
		// Turns the shadow on or off for one actor; a nonzero activeFlg means on. The actor is
		// looked up by pos first, then through the current sequence as a fallback. Setting
		// isShadow also clears isFilter, so these two commands never leave shadow and color filter
		// on together.
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
        // パラメータ取得
        if( ( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "pos" ) == false &&
              advInfoMgr.currentMstSequence.parameterData.ContainsKey( "activeFlg" ) == false ) )
        {
			cmdInfo.isDoing = false;
            return;
        }
        
        // パラメータ代入
        int pos = (int)advInfoMgr.currentMstSequence.parameterData[ "pos" ];
        bool isShadow = ( (int)advInfoMgr.currentMstSequence.parameterData[ "activeFlg" ] != 0 ) ? true : false;
        
        AdvCharaDataView chara = advInfoMgr.GetPositionActor( pos );
        
        if( null == chara )
        {
            chara = advInfoMgr.GetActorChara( cmdInfo.currentMstScequence, true );
        }
        
        if( null == chara )
        {
            cmdInfo.isDoing = false;
            return;
        }
        
        chara.isShadow = isShadow;
        chara.isFilter = false;
        
        // Called after both flags are assigned so it sees the new state.
        chara.InitShadow();
        
        cmdInfo.isDoing = false;
    }
    
    public static void SetColorFilter( AdvCommand cmdInfo  )
    {
		// Works like SetShadow but for a tinted filter. Enabling reads colR, colG and colB as
		// bytes into a Color32 with alpha fixed at 155 of 255. Disabling keeps the previous
		// filterColor. isShadow is cleared.
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
        // パラメータ取得
        AppData parameterData = advInfoMgr.currentMstSequence.parameterData;
        if( ( parameterData.ContainsKey( "pos" ) == false &&
              parameterData.ContainsKey( "activeFlg" ) == false ) )
        {
            cmdInfo.isDoing = false;
            return;
        }
        
        int pos = (int)parameterData[ "pos" ];
        bool isFilter = ( (int)parameterData[ "activeFlg" ] != 0 ) ? true : false;
        
        AdvCharaDataView chara = advInfoMgr.GetPositionActor( pos );
        if( null == chara )
        {
            chara = advInfoMgr.GetActorChara( cmdInfo.currentMstScequence, true );
        }
        
        if( null == chara )
        {
            cmdInfo.isDoing = false;
            return;
        }
        
        if( isFilter )
        {
            // If the filter is being enabled and no color key is present, the method ends here and
            // the actor's flags stay unchanged.
            if( ( parameterData.ContainsKey( "colR" ) == false &&
                  parameterData.ContainsKey( "colG" ) == false &&
            parameterData.ContainsKey( "colB" ) == false ) )
            {
                cmdInfo.isDoing = false;
                return;
            }
            
            Color color = new Color32( (byte)parameterData[ "colR" ], (byte)parameterData[ "colG" ], (byte)parameterData[ "colB" ],155 );
            
            chara.filterColor = color;
        }
        
        chara.isFilter = isFilter;
        chara.isShadow = false;
        
        chara.InitFilter();
        
        cmdInfo.isDoing = false;
    }
    
    
	// アクティブキャラクターを現在の画像の上に重ねて表示する
	public static void SetLayer( AdvCommand cmdInfo )
	{
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		
		// 処理中に触れないように
		cmdInfo.isDoing = true;
		
		// Both default to 0. layer is relative: nowLayer 3 with layer 2 moves the actor to layer
		// 5, and a missing layer key leaves it where it is.
		int pos   = 0;
		int layer = 0;
		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "pos" ) )
		{
			pos = (int)advInfoMgr.currentMstSequence.parameterData[ "pos" ];
		}

		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "layer" ) )
		{
			layer = (int)advInfoMgr.currentMstSequence.parameterData[ "layer" ];
		}
		
		AdvCharaDataView chara = advInfoMgr.GetPositionActor( pos );
		if( null == chara )
		{
			cmdInfo.isDoing = false;
			return;
		}
		
		int charaLayer = chara.nowLayer;
		
		chara.SetLayer( charaLayer + layer );
		
		cmdInfo.isDoing = false;
	}
	
	
	// キャラクターの瞬きを止める
	public static void StopCharaFaceAnimation( AdvCommand cmdInfo )
	{
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		cmdInfo.isDoing = true;

		// Only whether each part number is positive matters; the numbers themselves are not passed
		// on.
		int eyeNo   = 0;
		int mouthNo = 0;
		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "eye_part_no" ) )
		{
			eyeNo = (int)advInfoMgr.currentMstSequence.parameterData[ "eye_part_no" ];
		}
		
		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "mouth_part_no" ) )
		{
			mouthNo = (int)advInfoMgr.currentMstSequence.parameterData[ "mouth_part_no" ];
		}
		
		AdvCharaDataView actor = null;
		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "pos" ) )
		{
			int          pos     = (int)advInfoMgr.currentMstSequence.parameterData[ "pos" ];
			actor = advInfoMgr.GetPositionActor( pos );
		}
		
		// Checked after pos, so when both keys are present the character id lookup wins.
		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "chara" ) )
		{
			int charaId = (int)advInfoMgr.currentMstSequence.parameterData[ "chara" ];
			actor = advInfoMgr.GetActiveActorChara( charaId );
		}
		
		if( null == actor )
		{
			cmdInfo.isDoing = false;
			return;
		}
		
		if( 0 < eyeNo )
		{
			actor.PlayEyeAnimation( false );
			actor.StopEye( true );
		}
		
		if( 0 < mouthNo )
		{
			actor.PlayMouthAnimation( false );
			actor.StopMouth( true );
		}
		
		cmdInfo.isDoing = false;
		// With neither part given, the whole face is stopped with StopFace(true).
		// ResumeFaceAnimation undoes this with StopFace(false).
		if( eyeNo == 0 && mouthNo == 0 )
		{
			actor.StopFace( true );
		}
		
	}
	
	// キャラクターの瞬きを再開する。
	public static void ResumeFaceAnimation( AdvCommand cmdInfo )
	{
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		
		cmdInfo.isDoing = true;
		
		AdvCharaDataView    actor = null;
		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "pos" ) )
		{
			int          pos   = (int)advInfoMgr.currentMstSequence.parameterData[ "pos" ];
			actor = advInfoMgr.GetPositionActor( pos );
		}
		
		// As in StopCharaFaceAnimation, chara overrides pos when both are present.
		if( advInfoMgr.currentMstSequence.parameterData.ContainsKey( "chara" ) )
		{
			int charaId = (int)advInfoMgr.currentMstSequence.parameterData[ "chara" ];
			actor = advInfoMgr.GetActiveActorChara( charaId );
		}
		
		if( null == actor )
		{
			cmdInfo.isDoing = false;
			return;
		}
		
		actor.StopFace( false );
		
		cmdInfo.isDoing = false;
	}
    
	//立ち絵に画面を揺らすエフェクトをかける
	public static void Shake( AdvCommand cmdInfo, bool isActive )
	{
		cmdInfo.isDoing = true;
		
		AdvInfoManeger  advInfoMgr = cmdInfo.advInfoMgr;
		AppData         data = advInfoMgr.currentMstSequence.parameterData;
		AdvCharaDataView charaView = null;
		
		// Unlike the face commands, pos wins here; chara is only read when pos is absent.
		if (data.ContainsKey("pos"))
		{
			int pos = (int)data["pos"];
        	charaView = advInfoMgr.GetPositionActor(pos);
		}
		else if (data.ContainsKey("chara"))
		{
			int charaId = (int)data["chara"];
        	charaView = advInfoMgr.GetActiveActorChara( charaId );
		}

		if (null == charaView)
		{
			cmdInfo.isDoing = false;
			return;
		}

        // パラメータ確認
        int width = 0;
        if( data.ContainsKey( "w" ) ) width = (int)data[ "w" ];
        else if( data.ContainsKey( "width" ) ) width = (int)data[ "width" ];
        int height  = 0;
        if( data.ContainsKey( "h" ) ) height = (int)data[ "h" ];
        else if( data.ContainsKey( "height" ) ) height = (int)data[ "height" ];
        float speed   = 1.0f;
        if( data.ContainsKey( "s" ) ) speed = (float)data[ "s" ];
        else if( data.ContainsKey( "speed" ) ) speed = (float)data[ "speed" ];
        
		//確認上、このシェイクのデータが無い場合はアクティブをfalse渡す
		if( width == 0 && height == 0 )
		{
			// With no size on either axis, the shake is passed as isActive false whatever the
			// caller asked.
			isActive = false;
		}
		
		charaView.Shake( width, height, speed, isActive );
		
		cmdInfo.isDoing = false;
	}
	
	//キャラの付近に絵文字を生成する
	public static void Emoticon( AdvCommand cmdInfo, AdvCharaDataView charaView )
	{
		// Returns before touching isDoing when no actor was given.
		if (null == charaView)
		{
			return;
		}
		
		cmdInfo.isDoing = true;
		
		AdvInfoManeger advInfoMgr = cmdInfo.advInfoMgr;
		AppData        data = advInfoMgr.currentMstSequence.parameterData;
		
		int type = 1;
		// type defaults to 1 and is read after t, so type wins when both are present.
		data.GetData( "t", delegate(AppData val) { type = (int)val; } );
		data.GetData( "type", delegate(AppData val) { type = (int)val; } );
		
		Vector3 offset = Vector3.zero;
		Vector3 position = Vector3.zero;
		data.GetData( "x", delegate(AppData val) { offset.x = (int)val; } );
		data.GetData( "y", delegate(AppData val) { offset.y = (int)val; } );
		
		if (null != cmdInfo.effectManager)
		{
			// The prefab name is the type padded to three digits, so type 7 gives SpriteEffect007.
			// It is placed under the actor's cacheTransform at the x,y offset, and the delegate
			// stores the effect data on the actor. Without an effectManager nothing is created.
			cmdInfo.effectManager.CreateEffect(string.Format("SpriteEffect{0:D3}", type),
				charaView.cacheTransform, position + offset, Quaternion.identity, delegate( Syrobex.SpriteEffectManager.EffectData effectData){
					charaView.effectData = effectData;
				}, 0, -1);
		}
		
		cmdInfo.isDoing = false;
	}
	
	public static void PreLoadChara( AdvCommand cmdInfo )
	{
		AdvInfoManeger        advInfoMgr = cmdInfo.advInfoMgr;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
		// Groups keys by last digit. For example, chara1=10, cos1=2 and face1=3 produce one load
		// of character 10, costume 2, face 3; any missing part stays 0.
		Dictionary<int,LoadCharaData> loadList = new Dictionary<int,LoadCharaData>();
		
		foreach( KeyValuePair<object, object> data in advInfoMgr.currentMstSequence.parameterData )
		{
			string key = data.Key.ToString();
			int numIndex = 0;
			if( int.TryParse( key.Substring( key.Length-1, 1), out numIndex ))
			{
				LoadCharaData charaData = null;
				if( loadList.ContainsKey(numIndex) )
				{
					charaData = loadList[numIndex];
				}
				else
				{
					charaData = new LoadCharaData();
					loadList.Add(numIndex, charaData);
				}
				
				if( key.Contains("chara") )
				{
					charaData.charaId = (int)(data.Value as AppData);
				}
				
				if( key.Contains("cos") )
				{
					charaData.costumeId = (int)(data.Value as AppData);
				}
				
				if( key.Contains("face") )
				{
					charaData.faceType = (int)(data.Value as AppData);
				}
			}
		}
		
		foreach( KeyValuePair<int,LoadCharaData> data in loadList )
		{
		    // The fourth argument is fixed at 0 for every entry.
		    ContentsBehaviour<AdvUiManager>.Instance.LoadActorChara( data.Value.charaId, data.Value.costumeId, data.Value.faceType, 0, true );
		}
		
		cmdInfo.isDoing = false;
	}

	
	//登場しているキャラを一括で登場させる
	public static void MultpleChara( AdvCommand cmdInfo)
	{
		AdvInfoManeger        advInfoMgr = cmdInfo.advInfoMgr;
		
		//処理中に触れないように
		cmdInfo.isDoing = true;

		Dictionary<int,LoadCharaData> loadList = new Dictionary<int,LoadCharaData>();
		
		// show applies to every group whatever its place in the parameter order, because groups
		// are acted on only after the loop. A missing show means display.
		bool isShow = true;

		foreach( KeyValuePair<object, object> data in advInfoMgr.currentMstSequence.parameterData )
		{
			string key = data.Key.ToString();

            // Any key containing "show" is consumed here and never joins a group, even if it ends
            // in a digit.
            if (key.Contains("show"))
            {
                isShow = (((int)(data.Value as AppData)) == 0) ? false : true;
                continue;
            }

			int numIndex = 0;
			if( int.TryParse( key.Substring( key.Length-1, 1), out numIndex ))
			{
				LoadCharaData charaData = null;
				if( loadList.ContainsKey(numIndex) )
				{
					charaData = loadList[numIndex];
				}
				else
				{
					charaData = new LoadCharaData();
					loadList.Add(numIndex, charaData);
				}
				
				if( key.Contains("chara") )
				{
					charaData.charaId = (int)(data.Value as AppData);
				}
				
				if( key.Contains("cos") )
				{
					charaData.costumeId = (int)(data.Value as AppData);
				}
				
				if( key.Contains("face") )
				{
					charaData.faceType = (int)(data.Value as AppData);
				}
				
				if( key.Contains("pos") )
				{
					charaData.pos = (int)(data.Value as AppData);
				}
			}
		}
		
		foreach( KeyValuePair<int,LoadCharaData> data in loadList )
		{
            // Showing uses a group's chara, cos, face and pos; hiding uses only pos.
            if (isShow)
            {
                ContentsBehaviour<AdvUiManager>.Instance.GetActorChara( data.Value.charaId, data.Value.costumeId, data.Value.faceType, data.Value.pos );
            }
            else
            {
                ContentsBehaviour<AdvUiManager>.Instance.PutActorChara( data.Value.pos );
            }
		}
		
		cmdInfo.isDoing = false;
	}
	
	// ロードしたが、まだ使用するかどうか分かっていないプーリソースを削除
	public static void RemovePooledCharaMemory( AdvCommand cmdInfo )
	{
		//処理中に触れないように
		cmdInfo.isDoing = true;
		
		AppDebug.Log( "RemovePooledCharaMemory", "Develop" );
		
		// Clears pooled characters through the AdvUiManager singleton. Unlike the other handlers,
		// it reads no parameters.
		ContentsBehaviour<AdvUiManager>.Instance.RemovePoolChara( true );
		
		cmdInfo.isDoing = false;
	}
	
	/// <summary>
	/// Per-index accumulator for the grouped commands. Every field starts at 0, and HideChara
	/// treats a charaId of 0 as "no character" and falls back to pos.
	/// </summary>
	private class LoadCharaData
	{
		public int charaId;
		public int costumeId;
		public int faceType;
		public int pos;
		
		public LoadCharaData()
		{
			charaId = 0;
			costumeId = 0;
			faceType = 0;
			pos = 0;
		}
	}
}
