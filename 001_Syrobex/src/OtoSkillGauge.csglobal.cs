using UnityEngine;

/// <summary>
/// OtoGameInGameMainControllerから、泥団子に該当する部分を移植したclass
/// </summary>
public class OtoSkillGauge:OtoGauge {

	/// <summary>
	/// スキル発動願術量の判断に使用される状態
	/// </summary>
	public enum CHARGE
	{
		/// <summary>
		/// スキルチャージ:フル
		/// </summary>
		FULL,
		/// <summary>
		/// スキルチャージ:中
		/// </summary>
		MIDDLE,
		/// <summary>
		/// スキルチャージ:小
		/// </summary>
		LOW,
		/// <summary>
		/// スキルチャージ:最小
		/// </summary>
		MIN,
	}

	//PUBLIC METHOD
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="maxValue"></param>
	public OtoSkillGauge(float maxValue) : base(maxValue){
		
	}
	
	/// <summary>
	/// 通常加算
	/// </summary>
	/// <param name="delta"></param>
	/// <returns></returns>
	public override float Increase(float delta)
	{
		return base.Increase (delta);
	}
	
	//INTERNAL METHOD
	/// <summary>
	/// スキルの発動条件を監視する関数
	/// </summary>
	protected override void SkillTriger(){
		// Fires only when the value is exactly equal to the maximum, so a value that overshoots it
		// never sets MAX.
		if(_value == _gauge.Max){
			_state = STATE.MAX;
		}
	}

	/// <summary>
	/// スキル時間計測更新
	/// </summary>
	/// <param name="time">時</param>
	public override void UpdateTime(int time) 
	{
		base.UpdateTime (time);
	}

	/// <summary>
	/// スキル発動可能量判定
	/// </summary>
	/// <returns>CHARGE型</returns>
	public CHARGE checkUseSkill()
	{
		if (_value >= MaxValue)
		{
			return CHARGE.FULL;
		}
		else if (_value > MaxValue / 2)
		{
			return CHARGE.MIDDLE;
		}
		else if (_value > MaxValue / 5)
		{
			return CHARGE.LOW;
		}
		else
		{
			return CHARGE.MIN;
		}
	}

}
