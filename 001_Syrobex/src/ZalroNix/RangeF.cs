using UnityEngine;

namespace ZalroNix
{
	// 浮動小数点型の範囲。
	public struct RangeF
	{
		public float Min;
		public float Max;
		
		float _invExtent;
		
		public RangeF(float min, float max)
		{
			Min = min;
			Max = max;
			// Ratio computes the reciprocal on each call, from the Min and Max of that time.
			_invExtent = float.NaN;
		}
		
		public bool IsValid {
			get {
				return !(float.IsNaN(Min) || float.IsNaN(Max)) && Min <= Max;
			}
		}
		
		// Max - Min の値を返す。
		public float Extent {
			get {
				return Max - Min;
			}
		}
		
		// 値がその範囲内にあるか。
		public bool Covers(float value)
		{
			return value >= Min && value <= Max;
		}
		
		// 指定範囲内に収める。
		public float Clamp(float value)
		{
			if (value < Min) {
				value = Min;
			}
			if (value > Max) {
				value = Max;
			}
			return value;
		}
		
		// 0 から 1 を指定して、その範囲上の値を自動計算。
		public float Lerp(float amount)
		{
			return Min + Extent * amount;
		}
		
		// 指定値がその範囲上のどのあたりにあるのかを 0~1 の値で返す。
		public float Ratio(float val)
		{
			// An Extent of 0 gives ratio 0 instead of infinity. Values outside the range give
			// ratios below 0 or above 1, e.g. Min 2, Max 4, val 5 gives 1.5.
			_invExtent = Extent == 0 ? 0 : 1 / Extent;
			return (val - Min) * _invExtent;
		}
		
		public override string ToString()
		{
			return "{Min = " + Min + ", Max = " + Max + " }";
		}
	} // RangeF
} // namespace
