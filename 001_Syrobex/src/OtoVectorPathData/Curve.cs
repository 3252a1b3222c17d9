namespace OtoVectorPathData
{
	/// <summary>
	/// パスを構成する1本の曲線。coords は始点, 制御点…, 終点の順。
	/// </summary>
	public struct Curve
	{
		public CURVE_TYPE type;
		public Point[] coords;
	}
}
