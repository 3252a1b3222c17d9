/*
 * Holds one card skill read from a master row and decides when it fires. The row-based constructor
 * creates its EffectData, and setting deckIndex pushes the slot into that effect's range and
 * duplicate key. CheckUpdateSkill accumulates frame time for PASS_TIME skills, and
 * CheckTapCountMove compares a tap counter fed by AddTapCount. Both then call CheckSkillMove,
 * which rolls a random number out of 10000 against activeRatio. The extension methods give display
 * text for null or level-0 skills.
 */
using System;
using UnityEngine;

public class MstSkillData {

	public MstSkillData( AppData appData){
		this.appData = appData;
		skillId = (int)appData["card_skill_id"];
		lv 		= (int)appData["skill_level"];
		name 	= (string)appData["card_skill_name"];
		liveComment 	= (string)appData["description"];
		comment = (string)appData["description"];

		orderNo			= (int)appData["order_no"];

		// サーバーのJSON項目を参照して、開始条件を決める
		int aType = (int)appData["active_type"];
		activeType		= SystemUtility.ConvertEnumVaule<MstSkillData.ACTIVATE_TYPE>(aType);

		activeParam		= (int)appData["active_value"];
		activeRatio		= (int)appData["active_percent"];
		// Created last because EffectData reads this object back, for example its deckIndex for
		// TARGET range.
		effectData 		= new EffectData(this,appData);

	}

	// 空白の
	public MstSkillData(){
		// Placeholder skill: lv 0 makes the extension methods return "未解放". effectData stays null,
		// so deckIndex ignores any new value.
		lv = 0;
		name = AppTextData.GetText("Talent",1414);
		comment = AppTextData.GetText("Talent",1415);
	}

	public AppData appData{get;private set;}

	// マスタデータ
	public virtual int skillId{get;private set;}
	public int 		lv			{get;private set;}
	public string	name		{get;private set;}
	public string	liveComment	{get;private set;}
	public string	comment		{get;private set;}
	public int		orderNo{get;private set;}


	// スキルの配列アクティブのスキルに対しては、タイプと条件はないと思う
	//パッシブの場合発動するなら、
	// ・「スキルとオート演出後」
	// ・「ゲームスタート」
	// ・「スタート3秒後」
	public ACTIVATE_TYPE	activeType	{get;private set;}
	public float	activeParam	{get;private set;}
	public virtual int	activeRatio{get;private set;}
	/// <summary>
	/// Multiplies and truncates: 2500*1.5 = 3750. Repeated calls compound.
	/// </summary>
	public void SetSkillRatioBonus(float ratio){
		activeRatio = (int)(activeRatio*ratio);
	}

	public EffectData effectData	{get;private set;}

	private int _deckIdx;

	/// <summary>
	/// The stored slot only changes when effectData exists; each change refreshes the target slots
	/// and the duplicate key.
	/// </summary>
	public int deckIndex{
		get{
			return _deckIdx;
		}
		set{
			if(_deckIdx != value){
				if(effectData != null){
					_deckIdx = value;
					effectData.SetRangeIndexs();
					effectData.SetDuplicateValue();
				}
			}
		}
	}

	public bool isCenterSkill;

	private void InitSkillData(){
		// 演技前に使用するスキルは
		if(effectData.isOutOfPerformingSkill){
			activeType					= ACTIVATE_TYPE.GAME_START;
			effectData.finishType= FINISH_TYPE.MOMENTARY;
		}
		startTimeNow				= 0;
	}


	/// <summary>
	/// スキルの種類
	/// </summary>
	public enum ACTIVATE_TYPE
	{
		NONE					= 0,
		GAME_START				= 1, 	// ゲーム開始時
		PERFECT_COUNT			= 2, 	// パーフェクト判定回数.
		COMBO_COUNT				= 3, 	// コンボ回数.
		PASS_TIME				= 4, 	// 時間経過.
		FULL_COMBO				= 5, 	// フルコンボ.
		PERFECT_COMBO			= 6,	// パーフェクト判定回数.

		RESULT					= 99,	// リザルト.

	}

	public enum EFFECT_RANGE{
		TARGET		= 1,
		ALL			= 2,
		CENTER		= 3,
		NOT_CENTER	= 4,
	}

	public enum EFFECT_TYPE
	{
		NONE				    	= 0,
		DROP_RATIO_UP				= 1, 	// ドロップ率上昇
		
		GET_CARD_EXP_UP				= 11, 	// 取得ユニット経験値上昇
		GET_USER_EXP_UP				= 12, 	// 取得プレイヤー経験値上昇
		
		GET_INTIMACY_UP				= 21, 	// 取得アピールポイント上昇
		GET_FRIENDSHIP_UP			= 22, 	// 取得ファンレベル経験値上昇
		
		ALL_POWER_UP                = 101,  // 全体上昇
		LOVE_POWER_UP               = 102, 	// party -> LOVE
		BRAVE_POWER_UP              = 103, 	// party -> BRAVE
		COOL_POWER_UP               = 104,	// party -> COOL
		
		ADD_SCORE				 	= 105, 	// 一定のスコアを加算
		COMBO_RATE_UP			 	= 106,	// コンボ数がUPしたらスコアも上昇
		QUALITY_SCORE_UP			= 107,  // 判定で判定数が上昇
		PERFECT_SCORE_UP			= 108,	// PERFECT判定以上の連打とそれ以外でプラスマイナス
		
		JUDGE_WIDE					= 201,	// 判定を広く
		JUDGE_NARROW_AND_SCORE_UP	= 202,	// 判定を強制的に狭く
		JUDGE_CHANGE				= 203,  // ある判定時に判定をかえる（台上から判定に）
		COMBO_CONTINUE				= 204,	// 判定を連打していると判定がPERFECTで固定される
		
		BAN_JUMP_NOTE 				= 301,  // 特殊フリック以外ジャンプフリック限定し光らない状態に
		GET_ITEM_SUPPORT 			= 302, 	// アイテムをたくさん落とす Flickowlの催促
		ACTIVE_RATIO_UP 			= 303, 	// パワーアップ率UP
	}

	public enum FINISH_TYPE{
		NONE		=1,	// 時間内なら、
		SECONDS 	= 2,
		EXEC_COUNT	= 3,
		MOMENTARY = 4,
	}
	
	protected float startTimeNow;
	protected int nowTapCount;
	protected AppDefine.PARAM_ATTRIBUTE preStageAttribute;



	/// <summary>
	/// メソッドのスキルスタート
	/// </summary>
	public void StartSkill(){
		startTimeNow				= 0;
		nowTapCount 				= 0;
	}

	/// <summary>
	/// 発動確率でスキルが発動するか判定
	/// </summary>
	/// <returns><c>true</c> 発動した<c>false</c>, 発動しなかった.</returns>
	public bool CheckSkillMove(int[] bonusRatio = null){
		// The roll is 0 to 9999 and succeeds when ratio <= aRatio. An activeRatio of 2500
		// therefore succeeds on 2501 of 10000 values, and any aRatio of 9999 or more always fires.
		int ratio = UnityEngine.Random.Range(0,10000);
		int aRatio = activeRatio;

		// ボーナス加算 ()
		if(bonusRatio != null){
			// bonusRatio is indexed by deck slot; a slot beyond the array gets no bonus.
			if(bonusRatio.Length > deckIndex){
				aRatio += bonusRatio[deckIndex];
			}
		}

		if(ratio <= aRatio){
			return true;
		}else{
			return false;
		}
	}

	// 毎フレーム事にスキル発動確認
	public bool CheckUpdateSkill(int[] bonusRatio = null){
		switch(activeType){
			// 時間ごとにカウント
			case ACTIVATE_TYPE.PASS_TIME:{

				// The timer resets on reaching activeParam whether or not the roll succeeds.
				// Activation types other than PASS_TIME always return false here.
				startTimeNow +=Time.deltaTime;
				
				if(startTimeNow >= activeParam){
					startTimeNow = 0;
					return CheckSkillMove(bonusRatio);
				}

			}break;
		}
		return false;
	}

	/// <summary>
	/// タップ回数から発動するかどうか分ける場合
	/// </summary>
	/// <returns><c>true</c>, if tap move skill was checked, <c>false</c> otherwise.</returns>
	public bool CheckTapCountMove(int[] bonusRatio = null){
		if(nowTapCount >= activeParam){
			// The count resets before the roll, so a failed roll waits another activeParam taps.
			ResetTapCount();
			return CheckSkillMove(bonusRatio);
		}
		return false;
	}


	public void AddTapCount(int addcount){
		nowTapCount += addcount;
	}

	public void ResetTapCount(){
		nowTapCount = 0;
	}
}

// 効果が有効
// 重複条件
// 1,効果が違ければ上書き
// 2,効果が同じなら上書き

public static class MstSkillDataExtension{
	/// <summary>
	/// A null skill gives defaultName, and a level-0 skill gives "未解放" instead of its name.
	/// </summary>
	public static string GetSkillName(this MstSkillData skill,string defaultName = "なし"){
		if(skill != null){
 			if(skill.lv == 0) return "未解放";
 			return skill.name;
		}
		return defaultName;
	}
	public static string GetSkillComment(this MstSkillData skill,string defaultName = "なし"){
		if(skill != null){
			if(skill.lv == 0) return "未解放";
			return skill.comment;
		}
		return defaultName;
	}
}
