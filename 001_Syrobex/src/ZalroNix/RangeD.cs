/*
 * Closed double interval with containment, clamping and linear mapping each way. Example: range
 * 2..6 gives Lerp(0.25) = 3 and Ratio(5) = 0.75. Min and Max have private setters, so the
 * reciprocal cached by Ratio stays valid for each copy of the struct.
 */
using UnityEngine;

namespace ZalroNix
{
	// 浮動小数点型（高精度）の範囲。
	public struct RangeD
	{
		double _min;
		public double Min {
			get { return _min; }
			private set { _min = value; }
		}

		double _max;
		public double Max {
			get { return _max; }
			private set { _max = value; }
		}

		double _invExtent;
		
		public RangeD(double min, double max)
			: this()
		{
			Min = min;
			Max = max;
			_invExtent = double.NaN;
		}
		
		public bool IsValid {
			get {
				return !(double.IsNaN(Min) || double.IsNaN(Max)) && Min <= Max;
			}
		}
		
		public double Extent {
			get {
				return Max - Min;
			}
		}
		
		// 値がその範囲内にあるか。
		public bool Covers(double value)
		{
			return value >= Min && value <= Max;
		}
		
		// 指定範囲内に収める。
		public double Clamp(double value)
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
		public double Lerp(double amount)
		{
			return Min + Extent * amount;
		}
		
		// 指定値がその範囲上のどのあたりにあるのかを 0~1 の値で返す。
		public double Ratio(double val)
		{
			// NaN marks the reciprocal as not yet computed. A zero-width range stores 0, so every
			// ratio is 0.
			if (double.IsNaN(_invExtent)) {
				_invExtent = Extent == 0 ? 0 : 1 / Extent;
			}
			return (val - Min) * _invExtent;
		}

		public override string ToString()
		{
			return "{Min = " + Min + ", Max = " + Max + " }";
		}
	} // RangeD
} // namespace
