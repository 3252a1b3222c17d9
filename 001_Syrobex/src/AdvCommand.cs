/*
 * Command context handed to every AdvCmd handler. It carries the shared managers and the busy flag
 * that handlers set while they work.
 */
using UnityEngine;

/// <summary>
/// コマンドの実行を行う
/// </summary>
public class AdvCommand
{
	public string strCommandName;
	
	public bool isChangeBg;
	public bool isEnding;
	public bool isMovePlay; //イージング演出中フラグ
	
	private bool _isDoing;
	public bool isDoing
	{
        get
        {
			// A background change keeps the command reported busy whatever _isDoing holds; the
			// setter writes only _isDoing.
			if( isChangeBg )return true;
			
            return _isDoing;
        }

        set
        {
            _isDoing = value;
        }
	}
	
	//アドベンチャー共通データざくっととる用の変数
	public AdvInfoManeger	      advInfoMgr;
	public AdvUiManager 			adventureUi;
	public AdvMenuButtonComponent   advMenuBtn;
	public Syrobex.SpriteEffectManager effectManager;
	
	public AdvCommand( AdvInfoManeger advInfoMgr, AdvUiManager adventureUi, AdvMenuButtonComponent advMenuBtn )
	{
		this.advInfoMgr = advInfoMgr;
		this.adventureUi = adventureUi;
		this.advMenuBtn = advMenuBtn;
	}
	
	/// <summary>
	/// Alias of advInfoMgr.currentMstSequence, so both names read the same sequence.
	/// </summary>
	public MstAdvSequenceData currentMstScequence
	{
		get{ return advInfoMgr.currentMstSequence ; }
	}
}
