/*
 * Tracks a player's skills during a game. Initialize sorts the skills into lists by activation
 * type and builds per-lane bonus ratios. The game's hooks for combo and perfect counts, periodic
 * updates, tap judgement, scoring and the result screen test those lists and reserve effects
 * through OtoGame.ReserveSkillEffect, mostly passing AddSkill as the callback. AddSkill fires
 * immediate effects and keeps lasting ones in performingEffects, which UpdateSkillInfomation
 * advances and prunes while letting only one effect per duplicate key act. Initialize must run
 * before any other member, because every list is created there.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


public class OtoSkillManager {

	private OtoGame _game;

	private List<MstSkillData> startSkills;
	private List<MstSkillData> comboSkills;
	private List<MstSkillData> perfectSkills;
	private List<MstSkillData> updateSkills;
	private List<MstSkillData> resultSkills;

	/// <summary>
	/// Per-update flag for each duplicate key: false means no effect with that key has acted yet in
	/// the current pass.
	/// </summary>
	private Dictionary<int, bool> effectDuplicationCount;
	/// <summary>
	/// Lists every key ever added to the flags; the reset loop walks this list rather than the
	/// dictionary it writes to.
	/// </summary>
	private List<int> effectDuplicationKey;

	public List<EffectData> performingEffects{get;private set;}

	/// <summary>
	/// Bonus per lane index, summed from ratio-up skills and passed into every later activation
	/// check.
	/// </summary>
	private int[] bonusRatioList;

	public void Initialize(OtoGame game,List<MstSkillData> userSkills)
	{
		_game = game;

		startSkills = new List<MstSkillData>();
		comboSkills = new List<MstSkillData>();
		perfectSkills = new List<MstSkillData>();
		updateSkills = new List<MstSkillData>();
		resultSkills = new List<MstSkillData>();
		performingEffects = new List<EffectData>();
		effectDuplicationCount = new Dictionary<int, bool>();
		effectDuplicationKey = new List<int>();

		bonusRatioList = new int[_game.Conf.TimeLineSub.Length];
		for(int i=0;i<bonusRatioList.Length;i++)
		{
			bonusRatioList [i] = 0;
		}

		if(userSkills == null)
		{
			userSkills = new List<MstSkillData>();
		}
		// Bonuses are computed before any skill is sorted or checked, because each later check
		// receives bonusRatioList.
		CheckRatioUpSkill (ref userSkills);
		AllocationSkillList (userSkills);

		// The zero-count calls reset the combo counters and give perfect-count skills an initial
		// check, which can already reserve effects.
		AddSkillComboCount (0);
		AddSkillPerfectCount (0);
	}

	/// <summary>
	/// スキルをチェックタイプ毎に登録する
	/// </summary>
	/// <param name="userSkills">ユーザーの使用ｽｷﾙ</param>
	private void AllocationSkillList(List<MstSkillData> userSkills)
	{
		AppDebug.Log(" ----------- CheckUseSkill ----------- ","Develop");
		//それぞれ取り出して確認
		foreach (MstSkillData skill in userSkills) {
			AppDebug.Log("skillID:" + skill.skillId + "skillName:" + skill.name + "[" + skill.activeType + ":" + skill.activeParam + "]" + skill.effectData.effectType,"Develop");
			// FULL_COMBO and PERFECT_COMBO share resultSkills and are told apart in
			// FactorResultSkill; RESULT skills go into no list.
			switch(skill.activeType){
			case MstSkillData.ACTIVATE_TYPE.GAME_START:
				startSkills.Add (skill);
				break;
			case MstSkillData.ACTIVATE_TYPE.COMBO_COUNT:
				comboSkills.Add (skill);
				break;
			case MstSkillData.ACTIVATE_TYPE.PERFECT_COUNT:
				perfectSkills.Add (skill);
				break;
			case MstSkillData.ACTIVATE_TYPE.PASS_TIME:
				updateSkills.Add (skill);
				break;
			case MstSkillData.ACTIVATE_TYPE.FULL_COMBO:
				resultSkills.Add (skill);
				break;
			case MstSkillData.ACTIVATE_TYPE.PERFECT_COMBO:
				resultSkills.Add (skill);
				break;
			case MstSkillData.ACTIVATE_TYPE.RESULT:
				break;
			default:
				AppDebug.LogError("どこにも振り分けられていません","Develop");
				break;
			}
		}
	}

	private void CheckRatioUpSkill(ref List<MstSkillData> userSkills)
	{
		foreach (MstSkillData skill in userSkills){
			if(skill.effectData.effectType == MstSkillData.EFFECT_TYPE.ACTIVE_RATIO_UP)
			{
				if(skill.CheckSkillMove(null))
				{
					// Example: effectValue2 of 5.0 with target indexes 0 and 2 adds 5 to
					// bonusRatioList[0] and bonusRatioList[2]. Indexes at or past the array length
					// are ignored, and the value is truncated to int.
					foreach (int giveBonus in skill.effectData.targetRangeIndexs) {
						if(bonusRatioList.Length > giveBonus)
						{
							bonusRatioList[giveBonus] += (int)skill.effectData.effectValue2;
						}
					}
				}
			}
		}	
	}

	/// <summary>
	/// 子スキルの存在確認 true:存在 false:なし
	/// </summary>
	/// <returns></returns>
	public bool CheckPassiveSkill()
	{
		bool exists = false;

		// Every start skill that passes is reserved, with true as the third argument, unlike the
		// other reserve calls; the result reports whether any passed.
		foreach (MstSkillData skill in startSkills) {
			if(skill.CheckSkillMove(bonusRatioList))
			{
				exists = true;
				_game.ReserveSkillEffect(skill,AddSkill,true);
			}
		}

		return exists;
	}

	/// <summary>
	/// スキル情報のアップデート
	/// </summary>
	/// <param name="now"></param>
	public void UpdateSkillInfomation(int now)
	{
		//時間系の子スキルを走らせる
		foreach (MstSkillData skill in updateSkills) {
			if(skill.CheckUpdateSkill(bonusRatioList))
			{
				_game.ReserveSkillEffect(skill,AddSkill,false);
			}
		}

		// 重複効果チェック用カウントをリセット

		foreach(int key in effectDuplicationKey)
		{
			// Flags for every key seen so far are cleared, so each update starts with no key
			// taken.
			effectDuplicationCount[key] = false;
		}

		//効果のアップデート
		for(int i=0;i<performingEffects.Count;i++)
		{
			var effect = performingEffects[i];
			// An effect that forbids duplication acts only if it is the first in list order with
			// its checkDuplicateValue. Later ones are marked not effecting and skip this pass's
			// end check.
			if(effect.isCantDuplication)
			{
				bool isDuplcated = CheckDuplication(effect);
				if(isDuplcated)
				{
					effect.nowEffecting = false;
					continue;
				}
			}
			
			effect.nowEffecting = true;
			effect.UpdateCheckSkillEnd();
			if(!performingEffects[i].isActive)
			{
				FinishSkill(performingEffects[i],i);
				// Stepping back keeps the loop on the element that shifted into the removed slot.
				i--;
			}
		}
	}
	/// <summary>
	/// 重複チェック
	/// </summary>
	/// <param name="effect"></param>
	/// <returns></returns>
	private bool CheckDuplication(EffectData effect)
	{
		// Example: two effects with key 7 in one pass. The first finds no flag or a false one,
		// sets it to true and gets false; the second finds true.
		if(effectDuplicationCount.ContainsKey(effect.checkDuplicateValue))
		{
			bool ret = effectDuplicationCount [effect.checkDuplicateValue];
			if (!ret) {
				effectDuplicationCount [effect.checkDuplicateValue] = true;
			}
			return ret;
		}
		else
		{
			effectDuplicationKey.Add(effect.checkDuplicateValue);
			effectDuplicationCount.Add (effect.checkDuplicateValue, true);
			return false;
		}
	}

	/// <summary>
	/// スキル起動
	/// </summary>
	/// <param name="skill"></param>
	private void AddSkill(MstSkillData skill)
	{
		skill.StartSkill ();

		//すでに存在しているのか
		bool isPerforming = performingEffects.Contains(skill.effectData);

		//即時効果は最初に実行する
		if(skill.effectData.isGameParamEffect || skill.effectData.finishType == MstSkillData.FINISH_TYPE.MOMENTARY)
		{
			// Game-parameter and momentary effects fire immediately, unless the effect forbids
			// duplication and List.Contains already finds this skill's effect data among the
			// running effects.
			if(!(skill.effectData.isCantDuplication && isPerforming))
			{
				ExecSkillEffect(skill.effectData);
			}
		}
		//登録リストにあるなら

		if(isPerforming)
		{
			// An effect already present is not added again; DuplicateEffect is called on it
			// instead.
			skill.effectData.DuplicateEffect(skill.effectData);
		}
		else
		{
			// Momentary effects are never stored, so they are never updated or finished.
			if(skill.effectData.finishType != MstSkillData.FINISH_TYPE.MOMENTARY)
			{
				skill.effectData.StartEffect();
				performingEffects.Add(skill.effectData);
			}
		}		
	}

	/// <summary>
	/// スキルによる効果を実行する
	/// </summary>
	/// <param name="effect"></param>
	private void ExecSkillEffect(EffectData effect)
	{
		_game.EmitSkillEffect (effect);
	}
	/// <summary>
	/// スキル効果を終わらせる
	/// </summary>
	/// <param name="effect"></param>
	/// <param name="index"></param>
	private void FinishSkill(EffectData effect,int index)
	{
		// Only game-parameter effects are reported to the game as ended; index must be the
		// effect's position in performingEffects.
		if(effect.isGameParamEffect)
		{
			_game.EndSkillEffect(effect);
		}
		performingEffects.RemoveAt (index);
	}

	public OtoJudge.QUALITY CheckTapSkill(OtoJudge.QUALITY quality,int conboCnt, int lineNum)
	{
		// Flick presses and ignored or out-of-range judgements are returned unchanged, so no skill
		// alters them.
		switch (quality) {
		case OtoJudge.QUALITY.FLICK_PRESS:
		case OtoJudge.QUALITY.IGNORED:
		case OtoJudge.QUALITY.OUT_OF_RANGE:
			return quality;
		}

		foreach (var effect in performingEffects) {
			if(!effect.isActive) continue;
			if(!effect.nowEffecting) continue;
			
			//効果範囲チェック targetRangeも見る
			if(effect.effectRange != MstSkillData.EFFECT_RANGE.ALL && !effect.targetRangeIndexs.Contains(lineNum)) continue;


			// An effect applies only when its range is ALL or the lane is in its target indexes.
			// The first quality or combo-continue effect that actually changes the judgement is
			// emitted and ends the loop, so at most one change happens per tap. Game-parameter
			// effects that are not score-up effects run on every qualifying tap.
			if(effect.isQualityEffect || effect.isContinueComboEffect)
			{
				OtoJudge.QUALITY bfQuality = quality;
				quality = effect.GetQuality(quality);
				if(quality != bfQuality)
				{
					ExecSkillEffect(effect);
					effect.ExecSkill();
					break;
				}
			}
			else if(effect.isGameParamEffect && !effect.isScoreUpEffect)
			{
				effect.ExecSkill();
			}
		}
		return quality;
	}

	/// <summary>
	/// スコア加算
	/// </summary>
	/// <param name="baseScore"></param>
	/// <param name="combo"></param>
	/// <param name="quality"></param>
	/// <param name="lineNum"></param>
	/// <returns></returns>
	public int CheckScoreUpSkill(int baseScore,int combo,OtoJudge.QUALITY quality,int lineNum)
	{
		// Each active, effecting score-up effect that covers the lane adds its own GetScore of the
		// same baseScore, so the bonuses add up rather than compound. Game-parameter ones are not
		// emitted here.
		int addScore = 0;

		for(int i=0;i<performingEffects.Count;i++)
		{
			EffectData effect = performingEffects[i];
			if(!effect.isActive)continue;
			if(!effect.nowEffecting)continue;
			
			if(effect.isScoreUpEffect)
			{
				//効果範囲チェック targetRangeも見る
				if(effect.effectRange == MstSkillData.EFFECT_RANGE.ALL || effect.targetRangeIndexs.Contains(lineNum))
				{
					effect.ExecSkill();

					addScore += effect.GetScore(baseScore,combo,quality);
					
					if(!effect.isGameParamEffect)
					{
						ExecSkillEffect(effect);
					}
				}
			}
		}
		return addScore;
	}


	/// <summary>
	/// コンボ間をカウント
	/// </summary>
	/// <param name="addnum"></param>
	public void AddSkillComboCount(int addnum)
	{
		foreach (MstSkillData skill in comboSkills) 
		{
			// A positive count advances and checks every combo skill; zero or less resets their
			// counters instead.
			if (addnum > 0) 
			{
				skill.AddTapCount (addnum);
				if (skill.CheckTapCountMove (bonusRatioList)) 
				{
					_game.ReserveSkillEffect(skill,AddSkill,false);
				}
			} 
			else 
			{
				skill.ResetTapCount ();
			}
		}
		
	}

	/// <summary>
	/// パーフェクト時間をカウント
	/// </summary>
	/// <param name="addnum"></param>
	public void AddSkillPerfectCount(int addnum)
	{
		// There is no reset branch here: every call, even with zero, adds to the counts and
		// checks.
		foreach (MstSkillData skill in perfectSkills) 
		{
			skill.AddTapCount (addnum);
			if (skill.CheckTapCountMove (bonusRatioList)) 
			{
				_game.ReserveSkillEffect(skill,AddSkill,false);
			}
		}
	}

	/// <summary>
	/// リザルト時に使用するスキル
	/// </summary>
	/// <param name="baseScore"></param>
	/// <param name="isFullCombo"></param>
	/// <param name="isPerfectCombo"></param>
	/// <returns></returns>
	public int FactorResultSkill(int baseScore,bool isFullCombo,bool isPerfectCombo)
	{
		// Counts only score-up skills whose full-combo or perfect-combo condition holds. They are
		// reserved with a null callback, so AddSkill does not run, and their score uses combo 0
		// and IGNORED quality.
		int addScore = 0;
		foreach (MstSkillData skill in resultSkills) {
			if(!skill.effectData.isScoreUpEffect)
			{
				continue;
			}
			if(skill.activeType == MstSkillData.ACTIVATE_TYPE.FULL_COMBO && !isFullCombo)
			{
				continue;
			}

			if(skill.activeType == MstSkillData.ACTIVATE_TYPE.PERFECT_COMBO && !isPerfectCombo)
			{
				continue;
			}

			if(skill.effectData.isScoreUpEffect)
			{
				_game.ReserveSkillEffect(skill,null,false);
				ExecSkillEffect(skill.effectData);
				addScore += skill.effectData.GetScore(baseScore,0,OtoJudge.QUALITY.IGNORED);

			}
		}
		return addScore;
	}

}
