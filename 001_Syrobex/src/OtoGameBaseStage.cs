/*
 * Base for a stage: it owns the player characters and one enemy, tracks the stage state and a
 * shared hit point pool, and turns judged note quality into damage. EffectiveDamagePoint picks a
 * direction by whether the attacker is in Player. It takes a base value from the attacker's
 * average soul through the virtual Plain methods and scales it by a quality multiplier.
 */
using UnityEngine;
using System.Collections.Generic;

///
/// このクラスを元に目的なりやり込みなりに合わせて派生したクラスを作成する。　
/// 
public class OtoGameBaseStage{
	public enum STATE{
		PLAYING,
		WON,
		LOST
	}

	public enum ATTRIB_EFFECT{
		EVEN,
		STRONGER_OPPONENT,
		WEAKER_OPPONENT,
	}

	/// <summary>
	/// The constructors do not set State, so it starts as PLAYING, the enum's first value.
	/// </summary>
	public STATE State {get; protected set;}
	
	protected OtoGame _game;

	public List<OtoChar> Player {get; protected set;}

	public OtoChar GetPlayerOne(int idx)
	{
		// Returns null for an index past the end; a negative index still throws from the list.
		if(idx < Player.Count)
		{
			return Player[idx];
		}

		return null;
	}

	public OtoChar Enemy {get; protected set;}	

	// Damageによってかわる値
	public int TotalHitPoints { get; protected set; }

	public int TotalMaxHitPoints { get; protected set; }
	

	// IsPlaying -> WON or LOST
	public bool IsPlaying {
		get {
			return State == STATE.PLAYING;
		}
	}

	public bool IsWon {
		get {
			return State == STATE.WON;
		}
	}

	public bool IsLost {
		get {
			return State == STATE.LOST;
		}
	}

	protected bool alWayzShake;

	protected virtual bool alWayzDamageSe {
		get {
			return false;
		}
	}

	/// <summary>
	/// Creates a placeholder player and enemy so that both references exist before real data is
	/// assigned.
	/// </summary>
	public OtoGameBaseStage ()
	{
		Player = new List<OtoChar>();
		Player.Add (ScriptableObject.CreateInstance<OtoChar>() );
		Enemy = ScriptableObject.CreateInstance<OtoChar>();
	}

	public OtoGameBaseStage (List<OtoChar> player)
	{
		Player = player;
		Enemy = ScriptableObject.CreateInstance<OtoChar>();
	}

	void SetTotalHitPoint()
	{
		TotalHitPoints = 0;
		for(int i = 0; i < Player.Count; ++i)
		{
			TotalHitPoints += (int)Player[i].HitPointsMax;
		}
		TotalMaxHitPoints = TotalHitPoints;
	}

	public void ReSetPlayer(List<OtoChar> player)
	{
		Player = player;
		State = STATE.PLAYING;
	}

	/// <summary>
	/// Destroys the ScriptableObject instances, but the Player list and Enemy still hold the
	/// references afterwards.
	/// </summary>
	public virtual void DestroyPlayObjects()
	{
		foreach(OtoChar temp in Player)
		{
			Object.Destroy(temp);
		}

		Object.Destroy(Enemy);
	}

	public virtual void UpdateCharaState(int time)
	{

	}


	
	public virtual void UpdateGameState (int line, bool isInFever, OtoJudge.QUALITY quality, OtoMarker2 LastMarker, int time)
	{

	}

	public void ChangeSoul(AppDefine.PARAM_ATTRIBUTE attribute, EffectData effect, bool isAdd = true)
	{
		// effectValue2 is a percentage: 20 becomes a rate change of 0.2, or -0.2 when isAdd is
		// false. Each index in targetRangeIndexs must lie within Player.
		float	effectValue = effect.effectValue2 * 0.01f;		// ネガはそのまま引く
		
		if( !isAdd ) effectValue *= -1;	//　ネガ
		
		foreach(int index in effect.targetRangeIndexs)
		{
			Player[index].ChangeSoul( attribute, effectValue );
		}
		
	}


	// 回復するHPの量を決定する
	public int  OnUserHeal (int solidPoint)
	{
		// Clamps the heal to the missing amount: with a pool of 80 out of 100, a heal of 30 adds
		// and returns 20.
		if( TotalHitPoints + solidPoint > TotalMaxHitPoints ) solidPoint = TotalMaxHitPoints - TotalHitPoints;
		TotalHitPoints += solidPoint;
		
		
		return solidPoint;
	}

	protected int EffectiveDamagePoint (bool isStrength, OtoChar attacker, OtoChar defender, OtoJudge.QUALITY quality)
	{
		int prePoint;
		bool isPlayer = Player != null && Player.Contains( attacker );
		
		
		float q_boost = 1f;		// 演奏評価倍率
		if( isPlayer )	
		{
			prePoint = PlainEnemyDamagePoint( attacker, defender, AppDefine.PARAM_ATTRIBUTE.NONE );
			q_boost     = PerformancePlayerBoost(isStrength, quality);
		}
		else			
		{
			prePoint = PlainPlayerDamagePoint( attacker, defender, AppDefine.PARAM_ATTRIBUTE.NONE );
			q_boost     = PerformanceBossBoost  (isStrength, quality);
		}
		
		// Example: a player average soul of 550 gives 5, and GOOD halves it to 2.5, truncated to
		// 2. A multiplier of 0 yields 0 even though the base has a minimum of 1.
		float preFloatPoint = prePoint * q_boost;
		return (int)preFloatPoint;
	}
	
	virtual protected int PlainPlayerDamagePoint (OtoChar enemy, OtoChar player, AppDefine.PARAM_ATTRIBUTE attribute)
	{
		int damagePoint = (int)(enemy.GetSoul (attribute) * 0.1f);	// Soul Medium/10 基礎ダメージ係数
		if(damagePoint < 1) damagePoint = 1;

		return damagePoint;
	}
	
	virtual public int PlainEnemyDamagePoint (OtoChar player, OtoChar enemy, AppDefine.PARAM_ATTRIBUTE attribute)
	{
		int damagePoint = (int)(player.GetSoul (attribute) * 0.01f);	// Soul Medium /100  基礎ダメージ係数
		if(damagePoint < 1) damagePoint = 1;
		
		return damagePoint;
	}
	
	public float PerformancePlayerBoost (bool isStrength, OtoJudge.QUALITY quality)
	{
		switch (quality) 
		{
		case OtoJudge.QUALITY.GREAT:
		case OtoJudge.QUALITY.PERFECT:
		case OtoJudge.QUALITY.JUST_PERFECT:
			return 1f;
		case OtoJudge.QUALITY.GOOD:
			return 0.5f;
		case OtoJudge.QUALITY.BAD:
			return 0f;
		case OtoJudge.QUALITY.MISS:
			return 0f;
		case OtoJudge.QUALITY.FLICK_PRESS:
		case OtoJudge.QUALITY.OUT_OF_RANGE:
		case OtoJudge.QUALITY.IGNORED:
		default:
			break;
		}
		
		return 0f;
	}
	
	public float PerformanceBossBoost (bool isStrength, OtoJudge.QUALITY quality)
	{
		// isStrength changes only the boss multipliers. When true, GOOD, BAD and MISS give 0.5,
		// 1.5 and 3; when false, BAD and MISS give 1 and 2. Every other quality returns 0, so good
		// play takes no damage.
		if (isStrength) {
			switch (quality) 
			{
			case OtoJudge.QUALITY.GOOD:	
				return 0.5f;
			case OtoJudge.QUALITY.BAD:
				return 1.5f;
			case OtoJudge.QUALITY.MISS:
				return 3f;
			default:
				break;
			}
		} else {
			switch (quality) 
			{
			case OtoJudge.QUALITY.BAD:
				return 1f;
			case OtoJudge.QUALITY.MISS:
				return 2f;
			default:
				break;
			}
		}
		
		return 0f;
	}
	
	
}
