/*
 * Tracks a gauge value within a range from 0 to a given maximum. Increase adds to the value only
 * in the NORMAL state, passes it through the range's Clamp, and then calls the SkillTriger hook
 * that subclasses override. UpdateTime records the time, which starts at int.MinValue after Reset.
 */
using UnityEngine;

public class OtoGauge
{
	protected enum STATE
	{
		NORMAL,
		MAX,
	}
	protected STATE _state;
	
	protected float _value;
	protected ZalroNix.RangeF _gauge;

	protected int _now;

	protected OtoStage _stage;

	public OtoGauge(float maxValue)
	{
		_gauge = new ZalroNix.RangeF(0,maxValue);
		Reset();

		_stage = OtoStage.Instance;
	}

	/**
	 * ゲージを0に戻します
	 */
	public void Reset()
	{
		_state = STATE.NORMAL;
		_value = 0;
		_now = int.MinValue;
	}

	public float Value {
		get {
			return _value;
		}
	}

	public float MaxValue {
		get {
			return _gauge.Max;
		}
	}

	public float Ratio {
		get {
			return _gauge.Ratio(_value);
		}
	}

	public virtual float Increase(float delta)
	{
		if(_state == STATE.NORMAL)
		{
			_value += delta;
			_value = _gauge.Clamp(_value);
			
			SkillTriger();
		}
		
		return Value;
	}

	protected virtual void SkillTriger()
	{
	}

	public virtual void UpdateTime(int time)
	{
		_now = time;
	}
}
