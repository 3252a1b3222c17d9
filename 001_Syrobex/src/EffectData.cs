/*
 * Builds one skill effect from a master data row and tracks it while it runs. The constructor
 * reads the effect and finish fields, turns them into enums, then calls SetRangeIndexs,
 * SetEffectType, SetFinishType and SetDuplicateValue in that order. The order matters:
 * SetRangeIndexs sets iconIsCenterOne, which SetDuplicateValue reads. During play, StartEffect
 * arms the limits, ExecSkill counts uses, UpdateCheckSkillEnd adds frame time and ends the effect,
 * and DuplicateEffect extends a running one. GetScore and GetQuality apply the effect to score and
 * judge results.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectData{
	
	public EffectData(MstSkillData skill,AppData appData){
		// ResetData clears every flag and counter first, because the classifiers below only ever
		// switch flags on.
		ResetData();
		mySkillData = skill;
		int eType			= (int)appData["effect_type"];
		int eRange			= (int)appData["effect_range"];
		int eValue1			= (int)appData["effect_value_1"];
		int eValue2			= (int)appData["effect_value_2"];
		effectValue1 		= eValue1;
		effectValue2 		= eValue2;
		effectType			= SystemUtility.ConvertEnumVaule<MstSkillData.EFFECT_TYPE>(eType);
		effectRange			= SystemUtility.ConvertEnumVaule<MstSkillData.EFFECT_RANGE>(eRange);
		targetRangeIndexs	= new List<int>();
		int fType			= (int)appData["finish_type"];
		finishType			= SystemUtility.ConvertEnumVaule<MstSkillData.FINISH_TYPE>(fType);
		finishValue			= (int)appData["finish_value"];
		// Runs after effectValue2 is stored, since SetEffectType converts it into
		// changeEffectQuality. SetRangeIndexs reads the raw finishType, so an EXEC_COUNT row with
		// finish_value 0 is still forced to ALL before SetFinishType turns it into NONE.
		SetRangeIndexs();
		SetEffectType();
		SetFinishType();
		SetDuplicateValue();
	}

	// 所持スキル
	public MstSkillData mySkillData;

	// 適用中かどうか
	public bool isActive {get;private set;}

	// レーン毎のスキルかどうか
	public bool isGameParamEffect {get;private set;}

	// 重複系のスキル（判定操作・特殊ノーツ）
	public bool isCantDuplication;

	// ・効果発動回数
	// ・時間内
	//	→発動中なら
	//	→上書きでTimefinishValueを追加
	//	→上書きで回数を追加
	
	// 効果発動中かどうか
	public bool nowEffecting;


	// ・発動時間
	private float endTimeNow;
	/// <summary>
	/// Time limit in seconds, copied from finishValue by StartEffect and grown by DuplicateEffect;
	/// endTimeNow counts up toward it.
	/// </summary>
	private float effectEndtime;
	
	// ・発動回数
	private int nowExecCount;

	// 効果発動レーンの指定（アドレス\）
	public List<int> targetRangeIndexs = new List<int>();

	// 判定操作の質が変化する系
	public bool isQualityEffect;
	
	// 判定の質維持
	public bool isContinueComboEffect;

	// 何かしらのスコア加算スキルかどうか
	public bool isScoreUpEffect;

	private OtoJudge.QUALITY changeEffectQuality;
	public MstSkillData.FINISH_TYPE finishType;
	public float finishValue;

	/// <summary>
	/// Use limit, copied from finishValue by StartEffect and raised by DuplicateEffect.
	/// </summary>
	public float execFinishValue; 
	/// <summary>
	/// Remaining uses or seconds, clamped at 0. For example, execFinishValue 5 with 3 uses gives 2.
	/// NONE reports a fixed 99, and MOMENTARY falls through to 0.
	/// </summary>
	public float restExecValue{
		get{
			// 有効化されていなかったら
			if(!isActive){
				return 0;
			}

			float leftValue = 0;
			
			// スキル終了条件をチェックする
			switch(finishType){
				// スキル使用回数
				case MstSkillData.FINISH_TYPE.EXEC_COUNT:
					leftValue = execFinishValue - nowExecCount;
				break;
				// 時間
				case MstSkillData.FINISH_TYPE.SECONDS:
					leftValue = effectEndtime - endTimeNow;
				break;
				// 無期限
				case MstSkillData.FINISH_TYPE.NONE:
					return 99;
			}
			if(leftValue < 0){
				leftValue = 0;
			}
			return leftValue;
		}
	}

	/// <summary>
	/// Set true only for ALL range; SetDuplicateValue then builds a key that ignores the deck slot.
	/// </summary>
	public bool iconIsCenterOne;
	public float effectValue1;
	public float effectValue2;

	// 演技前に重複して使われるスキル
	public bool isOutOfPerformingSkill{
		get{
			switch(effectType){
				case MstSkillData.EFFECT_TYPE.BAN_JUMP_NOTE:
				case MstSkillData.EFFECT_TYPE.ACTIVE_RATIO_UP:
					return true;
				default:
					return false;
			}
		}
	}

	public MstSkillData.EFFECT_TYPE effectType;
	public MstSkillData.EFFECT_RANGE effectRange;

	/// <summary>
	/// Built from the enum name, so JUDGE_WIDE gives "OtoItems/SkillIcons/skillIcon_JUDGE_WIDE";
	/// renaming an enum member changes the asset path.
	/// </summary>
	public string iconPrefabName{
		get{
			return string.Format("OtoItems/SkillIcons/skillIcon_{0}",effectType.ToString());
		}
	}

	private void ResetData(){
		isActive				= false;
		isGameParamEffect		= false;
		isCantDuplication       = false;
		isQualityEffect         = false;
		isContinueComboEffect   = false;
		isScoreUpEffect         = false;
		targetRangeIndexs		= new List<int>();
		nowExecCount			= 0;
		execFinishValue			= 0;
		endTimeNow				= 0;
		effectEndtime			= 0;
		checkDuplicateValue		= 0;
	}

	// 再設定
	public void SetRangeIndexs(){
		// The list is rebuilt on each call because the deckIndex setter calls this again;
		// appending instead would duplicate slots.
		targetRangeIndexs   = new List<int>();
		iconIsCenterOne     = false;

		// EXEC_COUNT effects always cover every slot. This overwrites the master range for the
		// life of the object.
		if(finishType == MstSkillData.FINISH_TYPE.EXEC_COUNT){
			effectRange = MstSkillData.EFFECT_RANGE.ALL;
		}

		switch(effectRange){
			// オール（センター二人）
			case MstSkillData.EFFECT_RANGE.ALL :{
				// Adds slots 0 through UNIT_CARD_MAX_COUNT-1.
				for(int i = 0; i < AppDefine.UNIT_CARD_MAX_COUNT ; i++){
					targetRangeIndexs.Add(i);
				}
				iconIsCenterOne = true;
			}break;
			case MstSkillData.EFFECT_RANGE.CENTER :{
				targetRangeIndexs.Add(AppDefine.UNIT_CENTER_LEFT);
				targetRangeIndexs.Add(AppDefine.UNIT_CENTER_RIGHT);
			}break;
			case MstSkillData.EFFECT_RANGE.NOT_CENTER :{
				for(int i = 0; i < AppDefine.UNIT_CARD_MAX_COUNT ; i++){
					if(i != AppDefine.UNIT_CENTER_LEFT && i != AppDefine.UNIT_CENTER_RIGHT)
					targetRangeIndexs.Add(i);
				}
			}break;
			case MstSkillData.EFFECT_RANGE.TARGET :{
				// During construction, mySkillData.effectData is still null and deckIndex reads
				// its default 0, so the list starts as [0]. It is refreshed when deckIndex is
				// later changed.
				targetRangeIndexs.Add(mySkillData.deckIndex);
			}break;
		}
	}

	// エフェクト種類による分類
	void SetEffectType(){
		switch(effectType){

			// 加算
			case MstSkillData.EFFECT_TYPE.ADD_SCORE:
			case MstSkillData.EFFECT_TYPE.COMBO_RATE_UP:
			case MstSkillData.EFFECT_TYPE.QUALITY_SCORE_UP:
			case MstSkillData.EFFECT_TYPE.PERFECT_SCORE_UP:{
				isScoreUpEffect = true;
			}break;

			// 判定操作
			case MstSkillData.EFFECT_TYPE.JUDGE_CHANGE:{
				// 判定操作の代わり
				isQualityEffect = true;
				// effectValue2 holds the quality code to substitute; GetQuality compares against
				// effectValue1 for the quality being replaced.
				changeEffectQuality = SystemUtility.ConvertEnumVaule<OtoJudge.QUALITY>((int)effectValue2);
			}break;

			// 判定連打キープ
			case MstSkillData.EFFECT_TYPE.COMBO_CONTINUE:{
				changeEffectQuality = SystemUtility.ConvertEnumVaule<OtoJudge.QUALITY>((int)effectValue2);
				isContinueComboEffect = true;
			}break;

			// レーン毎のスキル
			case MstSkillData.EFFECT_TYPE.JUDGE_NARROW_AND_SCORE_UP:{
				isGameParamEffect = true;
				isScoreUpEffect = true;
			}break;
			case MstSkillData.EFFECT_TYPE.ALL_POWER_UP:
			case MstSkillData.EFFECT_TYPE.LOVE_POWER_UP:
			case MstSkillData.EFFECT_TYPE.BRAVE_POWER_UP:
			case MstSkillData.EFFECT_TYPE.COOL_POWER_UP:
			case MstSkillData.EFFECT_TYPE.JUDGE_WIDE:
			case MstSkillData.EFFECT_TYPE.BAN_JUMP_NOTE:{
				isGameParamEffect = true;

			}break;
		}
	}

	// 終了条件の分類
	void SetFinishType(){

		// 終了条件分類
		if( finishValue == 0 && finishType != MstSkillData.FINISH_TYPE.MOMENTARY ){
			// A zero finishValue means no limit unless MOMENTARY; in that case isCantDuplication
			// stays false.
			finishType = MstSkillData.FINISH_TYPE.NONE ;
		}else{
			switch(effectType){
				// 単体の効果しか重複しないもの
				case MstSkillData.EFFECT_TYPE.JUDGE_WIDE:
				case MstSkillData.EFFECT_TYPE.JUDGE_NARROW_AND_SCORE_UP:
				case MstSkillData.EFFECT_TYPE.JUDGE_CHANGE:
				case MstSkillData.EFFECT_TYPE.COMBO_CONTINUE:{
					isCantDuplication = true;
				}break;
				// ADD_SCORE counts as non-stacking only when it is limited by use count.
				case MstSkillData.EFFECT_TYPE.ADD_SCORE:{
					if(finishType == MstSkillData.FINISH_TYPE.EXEC_COUNT)
						isCantDuplication = true;
				}break;
			}
		}
	}


	// 重複が可能かどうかの判別用
	public int checkDuplicateValue{get;private set;}
	
	// センタースキルとそれ以外を判別
	public void SetDuplicateValue(){
		// スキルの種類 * レーンインデックス
		if(iconIsCenterOne){
			// An ALL-range key is the effect type alone, so the same type from any slot collides.
			// JUDGE_NARROW_AND_SCORE_UP also folds in effectValue2: 202*100000 + 3 = 20200003.
			switch(effectType){
				case MstSkillData.EFFECT_TYPE.JUDGE_NARROW_AND_SCORE_UP:{
					checkDuplicateValue = ((int)effectType*100000)+ ((int)effectValue2);
				}break;
				default:
					checkDuplicateValue = (int)effectType;
				break;
			}
		}else{
			// The key is per slot: deckIndex 2 with type 105 gives 2000105.
			checkDuplicateValue = mySkillData.deckIndex * 1000000 + (int)effectType;
		}
	}
	
	
	/// <summary>
	/// Returns bonus points, not a total. Percentages use effectValue2*0.01, and the int cast
	/// truncates toward zero.
	/// </summary>
	public int GetScore(int basePoint,int combo,OtoJudge.QUALITY quality = OtoJudge.QUALITY.IGNORED){

		switch(effectType){
			// スコア加算
			case MstSkillData.EFFECT_TYPE.ADD_SCORE:{
				// Flat part plus a percent part: effectValue1 50, effectValue2 20 and basePoint
				// 300 give 50 + 60 = 110.
				return (int)(effectValue1 + ((effectValue2*0.01f) * basePoint));
			}

			// コンボ数倍率UP
			case MstSkillData.EFFECT_TYPE.COMBO_RATE_UP:{
				// The bonus applies only once combo reaches the effectValue1 threshold.
				if(combo >= effectValue1){
					return (int)(basePoint*effectValue2*0.01f);
				}else{
					return 0;
				}
			}

			// 判定加算
			case MstSkillData.EFFECT_TYPE.QUALITY_SCORE_UP:{
				// effectValue1 is compared against the quality's integer code.
				if((int)quality == (int)effectValue1){
					return (int)(basePoint*effectValue2*0.01f);
				}else{
					return 0;
				}
			}
			
			// GREAT判定以上で加点、それ以外で減点
			case MstSkillData.EFFECT_TYPE.PERFECT_SCORE_UP:{
				switch(quality){
					case OtoJudge.QUALITY.JUST_PERFECT:
					case OtoJudge.QUALITY.PERFECT:
					case OtoJudge.QUALITY.GREAT:{
						// 加点
						return (int)(basePoint * effectValue2 * 0.01f);
					}
					// Below GREAT, the effect subtracts effectValue1 percent: basePoint 300 with
					// effectValue1 10 gives -30.
					default:{
						// 減点
						return (int)(basePoint * -effectValue1 * 0.01f);
					}
				}
			}
		}

		// 通常の加点
		return (int)(basePoint*effectValue2*0.01f);
	}

	/// <summary>
	/// Qualities are replaced only for COMBO_CONTINUE and JUDGE_CHANGE; all other cases and types
	/// return the input unchanged.
	/// </summary>
	public OtoJudge.QUALITY GetQuality(OtoJudge.QUALITY quality){
		switch(effectType){
			// 特定の判定を強制して置き換える
			case MstSkillData.EFFECT_TYPE.COMBO_CONTINUE:{
				switch(quality){
					case OtoJudge.QUALITY.BAD:
					case OtoJudge.QUALITY.MISS:
						return changeEffectQuality;
				}
			}break;
			case MstSkillData.EFFECT_TYPE.JUDGE_CHANGE:{
				if(quality == (OtoJudge.QUALITY)((int)effectValue1)){
					return changeEffectQuality;
				}
			}break;
		}
		return quality;
	}



	/// <summary>
	/// Called each frame. NONE and MOMENTARY effects are never ended here.
	/// </summary>
	public void UpdateCheckSkillEnd(){

		// 有効化されていなかったら
		if(!isActive){
			return;
		}
		
		// スキル終了条件をチェックする
		switch(finishType){
			// スキル使用回数
			case MstSkillData.FINISH_TYPE.EXEC_COUNT:{
				if(nowExecCount >= execFinishValue){
					EndSkill();
				}
			}break;
			
			// 時間
			case MstSkillData.FINISH_TYPE.SECONDS:{
				// Time advances only while the effect is active, using the frame's Time.deltaTime.
				endTimeNow +=Time.deltaTime;
				if(endTimeNow >= effectEndtime){
					EndSkill();
				}
			}break;
		}	
	}

	private void EndSkill(){
		isActive = false;
		nowExecCount = 0;
		endTimeNow = 0;
	}

	/// <summary>
	/// Both limits are taken from finishValue; restExecValue and UpdateCheckSkillEnd read only the
	/// one that matches finishType.
	/// </summary>
	public void StartEffect(){
		isActive				= true;
		execFinishValue			= finishValue;
		endTimeNow				= 0;
		nowExecCount			= 0;
		effectEndtime			= finishValue;
	}
	
	// 演技中に何か操作をした
	public void ExecSkill(){
		// The counter rises even while inactive. An EXEC_COUNT effect deactivates as soon as the
		// limit is reached.
		nowExecCount++;
		
		if(finishType == MstSkillData.FINISH_TYPE.EXEC_COUNT && nowExecCount >= execFinishValue){
			isActive = false;
		}
		
	}

	/// <summary>
	/// Extends both limits by the other effect's finishValue while keeping current progress: a
	/// running 5-second effect plus a 3-second duplicate gives effectEndtime 8.
	/// </summary>
	public void DuplicateEffect(EffectData effect){
		effectEndtime += effect.finishValue;
		execFinishValue += effect.finishValue;
	}

}
