namespace ZalroNix
{
	// 基本_整数型の範囲。
	public struct RangeI
	{
		public int Min;
		public int Max;
		
		double _invExtent;
		
		public RangeI(int min, int max)
		{
			Min = min;
			Max = max;
			// Ratio computes the reciprocal on each call, from the Min and Max of that time.
			_invExtent = double.NaN;
		}
		
		public bool IsValid {
			get {
				return Min <= Max;
			}
		}
		
		public int Extent {
			get {
				return Max - Min;
			}
		}
		
		// 値がその範囲内にあるか。
		public bool Covers(int value)
		{
			return value >= Min && value <= Max;
		}
		
		// 指定範囲内に収める。
		public int Clamp(int value)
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
		public int Lerp(float amount)
		{
			// Cast truncates toward zero, e.g. Min 10, Max 20, amount 0.55 gives 10 + (int)5.5 =
			// 15.
			return Min + (int)((double)Extent * amount);
		}
		
		// 指定値がその範囲上のどのあたりにあるのかを 0~1 の値で返す。
		public float Ratio(int val)
		{
			// An empty range (Extent 0) yields ratio 0 instead of dividing by zero.
			_invExtent = Extent == 0 ? 0 : 1.0 / (double)Extent;
			return (float)((double)(val - Min) * _invExtent);
		}
		
		public override string ToString()
		{
			return "{Min = " + Min + ", Max = " + Max + " }";
		}
	} // RangeI
} // namespace
