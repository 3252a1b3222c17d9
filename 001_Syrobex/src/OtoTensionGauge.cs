/// <summary>
/// 盛り上がりのゲージ（0～最大）。よい判定で上がり、BAD・MISS で下がる。
/// </summary>
public class OtoTensionGauge
{
	private float _max;
	private float _value;

	public OtoTensionGauge(float max)
	{
		_max = max;
	}

	public void Reset()
	{
		_value = 0f;
	}

	/// <summary>
	/// GOOD 以上なら rate 上げ、BAD・MISS なら rate 下げる。判定でないものは変えない。
	/// </summary>
	public void Increase(OtoJudge.QUALITY quality, float rate)
	{
		if (quality >= OtoJudge.QUALITY.GOOD)
		{
			_value += rate;
		}
		else if (quality == OtoJudge.QUALITY.BAD || quality == OtoJudge.QUALITY.MISS)
		{
			_value -= rate;
		}
		if (_value < 0f)
		{
			_value = 0f;
		}
		else if (_value > _max)
		{
			_value = _max;
		}
	}
}
