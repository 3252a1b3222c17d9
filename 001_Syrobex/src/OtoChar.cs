/*
 * Holds one character's hit points, ids, skill voices and red, blue and yellow soul values as a
 * Unity ScriptableObject. Each colour keeps a base and a rate, and its effective value is the base
 * times the rate, truncated to int. SetSouls writes the bases and rebuilds the effective values
 * from the current rates, while ChangeSoul shifts one rate and rebuilds that colour. Stage code
 * reads the results through GetSoul, either per colour, as a cached average of the bases, or as a
 * weighted sum.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
///  耳ゲー上で使用するキャラクターのパラメーターを扱うクラス
///  UnityのScriptableObjectで情報を保存。
///  player, Bossの基底クラスチック。
/// </summary>
public class OtoChar : ScriptableObject
{
	public string Name;
	public Color Color = UnityEngine.Color.white;

	public ObscuredInt cardId;
	public ObscuredInt charaId;
	public AppDefine.PARAM_ATTRIBUTE attribute = AppDefine.PARAM_ATTRIBUTE.NONE;

	public ObscuredInt Level;

	public ObscuredInt HitPointsMax;
	public ObscuredInt HitPoints;

	/// <summary>
	/// Cached average of the three bases. int.MinValue marks it stale, so GetSoul recomputes it on
	/// the next read.
	/// </summary>
	protected ObscuredInt SoulAverage;
	public ObscuredInt SoulRedBase;
	public ObscuredInt SoulBlueBase;
	public ObscuredInt SoulYellowBase;
	public ObscuredInt SoulRed;
	public ObscuredInt SoulBlue;
	public ObscuredInt SoulYellow;
	
	public ObscuredFloat soulRedRate { get; private set; }
	public ObscuredFloat soulBlueRate { get; private set; }
	public ObscuredFloat soulYellowRate { get; private set; }
	
	public List<MstVoiceData> leaderSkillVoices = new List<MstVoiceData>();
	public List<MstVoiceData> normalSkillVoices = new List<MstVoiceData>();


	/// <summary>
	/// Rates start at 1, so effective values equal the bases until ChangeSoul adds to them.
	/// </summary>
	public OtoChar ()
	{
		soulRedRate = 1f;
		soulBlueRate = 1f;
		soulYellowRate = 1f;
		SoulAverage = int.MinValue;
	}

	public void CopyData (OtoChar chara)
	{
		if (chara == null)
		{
			return;
		}

		HitPoints = chara.HitPoints;
		HitPointsMax = chara.HitPointsMax;

		// SetSouls still uses this object's old rates at this point. The ChangeSoul calls below,
		// made after the rates are copied, rebuild each effective value with the copied rates.
		SetSouls ((int)chara.SoulRedBase, (int)chara.SoulBlueBase, (int)chara.SoulYellowBase);

		soulRedRate = chara.soulRedRate;
		soulBlueRate = chara.soulBlueRate;
		soulYellowRate = chara.soulYellowRate;

		ChangeSoul (AppDefine.PARAM_ATTRIBUTE.RED, 0f);
		ChangeSoul (AppDefine.PARAM_ATTRIBUTE.BLUE, 0f);
		ChangeSoul (AppDefine.PARAM_ATTRIBUTE.YELLOW, 0f);

		cardId = chara.cardId;
		charaId = chara.charaId;
		// The voice lists are shared with the source rather than duplicated, so edits through
		// either character show in both.
		leaderSkillVoices = chara.leaderSkillVoices;
		normalSkillVoices = chara.normalSkillVoices;
	}


	/// <summary>
	/// Adds another character's hit points and bases into this one. This character keeps its own
	/// rates, and they scale the summed bases. chara must not be null.
	/// </summary>
	public void AddData(OtoChar chara)
	{
		HitPoints = (int)HitPoints + (int)chara.HitPoints;
		HitPointsMax = (int)HitPointsMax + (int)chara.HitPointsMax;
		
		SetSouls ((int)SoulRedBase + (int)chara.SoulRedBase, (int)SoulBlueBase + (int)chara.SoulBlueBase, (int)SoulYellowBase + (int)chara.SoulYellowBase);
		
		ChangeSoul (AppDefine.PARAM_ATTRIBUTE.RED, 0f);
		ChangeSoul (AppDefine.PARAM_ATTRIBUTE.BLUE, 0f);
		ChangeSoul (AppDefine.PARAM_ATTRIBUTE.YELLOW, 0f);
	}

	public void CreateData (int hp, int hpMax, int redValue, int blueValue, int greenValue)
	{
		Name = string.Empty;
		HitPoints = hp;
		HitPointsMax = hpMax;
		
		SetSouls (redValue, blueValue, greenValue);
	}

	public void SetSouls(UserUnitData unitData)
	{
		SetSouls(unitData.redParam, unitData.blueParam, unitData.yellowParam);
	}

	public void SetSouls (int red, int blue, int green)
	{
		SoulRedBase = red;
		SoulBlueBase = blue;
		SoulYellowBase = green;
		SoulAverage = int.MinValue;
		
		// Example: base 101 with rate 1.5 gives 151.5, stored as 151, because the cast drops the
		// fraction toward zero.
		SoulRed = (int)(red * (float)soulRedRate);
		SoulBlue = (int)(blue * (float)soulBlueRate);
		SoulYellow = (int)(green * (float)soulYellowRate);
	}

	public void ChangeSoul (AppDefine.PARAM_ATTRIBUTE attribute, float addRate)
	{
		switch (attribute) 
		{
		case AppDefine.PARAM_ATTRIBUTE.RED:
			// addRate accumulates: two calls of +0.2 starting from 1.0 leave the rate at 1.4.
			// Passing 0 only rebuilds the effective value, and attributes other than the three
			// colours change nothing.
			soulRedRate = (float)soulRedRate + addRate;
			SoulRed = (int)((float)soulRedRate * (int)SoulRedBase);
			break;
		case AppDefine.PARAM_ATTRIBUTE.BLUE:
			soulBlueRate = (float)soulBlueRate + addRate;
			SoulBlue = (int)((float)soulBlueRate * (int)SoulBlueBase);
			break;
		case AppDefine.PARAM_ATTRIBUTE.YELLOW:
			soulYellowRate = (float)soulYellowRate + addRate;
			SoulYellow = (int)((float)soulYellowRate * (int)SoulYellowBase);
			break;
		}
	}

	public int GetSoul (AppDefine.PARAM_ATTRIBUTE attr)
	{
		int result = 0;
		switch (attr) 
		{
		case AppDefine.PARAM_ATTRIBUTE.RED:
			result = SoulRed;
			break;
		case AppDefine.PARAM_ATTRIBUTE.BLUE:
			result = SoulBlue;
			break;
		case AppDefine.PARAM_ATTRIBUTE.YELLOW:
			result = SoulYellow;
			break;
		default:
			// Any non-colour attribute, such as NONE, yields the average of the bases, and the
			// rates are ignored. Example: 100, 200 and 301 give 601 / 3 = 200 by integer division.
			if (SoulAverage < 0) {
				SoulAverage = ((int)SoulRedBase + (int)SoulBlueBase + (int)SoulYellowBase) / 3;
			}
			result = SoulAverage;
			break;
		}

		return result;
	}
	
	public int GetSoul(Dictionary<AppDefine.PARAM_ATTRIBUTE, float> scoreRate)
	{
		// Weighted sum of the effective values, truncated to int. scoreRate must hold all three
		// colour keys, or the Dictionary indexer throws.
		float result = (int)SoulRed*scoreRate[AppDefine.PARAM_ATTRIBUTE.RED];
		result += (int)SoulBlue*scoreRate[AppDefine.PARAM_ATTRIBUTE.BLUE];
		result += (int)SoulYellow*scoreRate[AppDefine.PARAM_ATTRIBUTE.YELLOW];
		return (int)result;
	}

}
