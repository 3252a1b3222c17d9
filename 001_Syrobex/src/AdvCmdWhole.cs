/*
 * Static whole-screen commands for the adventure script: message area visibility, background
 * change, a colored overlay, the choice dialog, and screen or window shake, all read from the
 * current sequence's parameterData. Most finish inside the call. ChengeBackground and
 * CallSelectChoiceModal leave the command busy: the first through isChangeBg, the second until the
 * player picks a choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvCmdWhole
{
	//ゲーム内は左下の切り替えボタンで見えなくもできるが、ここではシナリオ中のみ使うフル表示を想定する
	public static void DisplayModeFull( AdvCommand cmdInfo )
	{
		AdvUiManager    adventureUi = cmdInfo.adventureUi;
		
		// A nonzero mode hides the message area; a missing mode or 0 shows it. isDoing is not
		// touched.
		bool isFullView = false;
		if( cmdInfo.currentMstScequence.parameterData.ContainsKey( "mode" ) )
		{
			isFullView = ( (int)cmdInfo.currentMstScequence.parameterData[ "mode" ] == 0 ) ? false : true;
		}
		
		adventureUi.trMessageParent.gameObject.SafeActive( !isFullView );
	}
	
	// 背景の切り替え
	public static bool ChengeBackground( AdvCommand cmdInfo, Animator bgAnimator )
	{
		AdvInfoManeger       advInfoMgr = cmdInfo.advInfoMgr;
		AppData parameterData= advInfoMgr.currentMstSequence.parameterData;
		
		//先にテクスチャをアンロードしておく
		{
			// Unused assets are released before the new background is triggered.
			Resources.UnloadUnusedAssets();
		}
		
		// isChangeBg makes AdvCommand.isDoing report true regardless of _isDoing. This method sets
		// it and does not clear it.
		cmdInfo.isChangeBg = true;									//背景切り替えフラグをONに
        cmdInfo.isDoing = true;
        
		bgAnimator.SetTrigger("SetNewBg");
		
		// The return value defaults to true; hide equal to 0 returns false.
		bool isMoveMsgWindow = true;
		if( parameterData.ContainsKey( "hide" ) )
		{
			isMoveMsgWindow = ( (int)parameterData[ "hide" ] != 0 ) ? true : false;
		}
		
		return isMoveMsgWindow;
	}
	
	public static void LayerColorOn(  AdvCommand cmdInfo )
	{
		// Defaults to opaque white. color is an HTML color string such as #FF0000, parsed by
		// ColorUtility.
		Color color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		
		if( cmdInfo.currentMstScequence.parameterData.ContainsKey( "color" ) )
		{
			string colorCode = (string)cmdInfo.currentMstScequence.parameterData[ "color" ];
			
			ColorUtility.TryParseHtmlString( colorCode, out color );
		}
		
		AdvUiManager advUiManager = cmdInfo.adventureUi;
		advUiManager.imgColorFilter.SetColor( color );
		
		//フェード挿入
		if( null != advUiManager.canFadeColorFilter )
		{
            // With a fade component the overlay fades in, using time when it is given. Without
            // one, the image is simply activated.
            if( cmdInfo.currentMstScequence.parameterData.ContainsKey( "time" ) )
			{
				float time = (float)cmdInfo.currentMstScequence.parameterData[ "time" ];
				advUiManager.canFadeColorFilter.FadeIn( time );
			}
			else
			{
				advUiManager.canFadeColorFilter.FadeIn();
			}
		}
		else
		{
			advUiManager.imgColorFilter.SafeActive( true );
		}
	}
	
	public static void LayerColorOff(  AdvCommand cmdInfo )
	{
		AdvUiManager advUiManager = cmdInfo.adventureUi;
		
		//フェード挿入
		if( null != advUiManager.canFadeColorFilter )
		{
            // Mirrors LayerColorOn: fade out over time when given, otherwise deactivate the image.
            if( cmdInfo.currentMstScequence.parameterData.ContainsKey( "time" ) )
			{
				float time = (float)cmdInfo.currentMstScequence.parameterData[ "time" ];
				advUiManager.canFadeColorFilter.FadeOut( time );
			}
			else
			{
				advUiManager.canFadeColorFilter.FadeOut();
			}
		}
		else
		{
			advUiManager.imgColorFilter.SafeActive( false );
		}
	}
	
	//選択肢ダイアログの呼び出し
	public static void CallSelectChoiceModal( AdvCommand cmdInfo )
	{
        //モーダル終了まで他の処理に触れないように
        cmdInfo.isDoing = true;

        //選択肢モーダルの呼び出し
        AdvInfoManeger advInfoMgr = cmdInfo.advInfoMgr;
        List<MstAdvSequenceData> selectChoiceData = advInfoMgr.GetSelectChoiceDataList();
		
		//選択肢表示までにスキップされてない用に停止しておく
		if( null != cmdInfo.advMenuBtn )cmdInfo.advMenuBtn.StopSkip();
		
        // isDoing stays true after this returns. It is cleared only in the choice delegate, after
        // the chosen entry's nextSequence has been made current, so the script continues from the
        // branch.
        PrefabBehaviour.Load<AdvSelectChoiceModal>(
            DEFINE_PREFAB_ADV.PARTS.SELECT_CHOICE_MODAL,
            cmdInfo.adventureUi.transform, 
            delegate( AdvSelectChoiceModal choiceModal ) 
            { 
				//表示アニメスキップ用に一応呼び出しはしておく
            	choiceModal.ViewWillApper( null );
            	
				//選択肢の作成
				choiceModal.InitSelectChoice( 
					selectChoiceData,
					delegate(MstAdvSequenceData _selectSequence )
					{
						cmdInfo.advInfoMgr.SetCurrentMstScene( _selectSequence.nextSequence );
						cmdInfo.isDoing = false;
					}
				);
                 
            }, Cache.CACHE_TYPE.PANEL, null
        );

	}
	
	//コンテンツの振動
	public static void ShakeScreen( AdvCommand cmdInfo, bool isActive )
	{
		cmdInfo.isDoing = true;
		
		AdvInfoManeger advInfoMgr = cmdInfo.advInfoMgr;
		AppData         data = advInfoMgr.currentMstSequence.parameterData;

		// Same parameter rules as AdvCmdChara.Shake: short keys first, width and height default to
		// 0, speed to 1.0, and both sizes zero forces isActive false.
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
        	isActive = false;
        }
		
		ContentsBehaviour<AdvUiManager>.Instance.ShakeContents( width, height, speed, isActive );
		
		cmdInfo.isDoing = false;
	}

	//ウィンドウの振動
	public static void ShakeWindow( AdvCommand cmdInfo, bool isActive )
	{
		// Without a message view it returns before setting isDoing or reading parameters.
		if( null == ContentsBehaviour<AdvUiManager>.Instance.messageView )
		{
			return;
		}
		
		cmdInfo.isDoing = true;
		
		AdvInfoManeger advInfoMgr = cmdInfo.advInfoMgr;
		AppData         data = advInfoMgr.currentMstSequence.parameterData;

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
        	isActive = false;
        }
		
		ContentsBehaviour<AdvUiManager>.Instance.messageView.Shake( width, height, speed, isActive );
		
		cmdInfo.isDoing = false;
	}
}
