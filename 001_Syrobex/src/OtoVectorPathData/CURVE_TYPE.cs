namespace OtoVectorPathData
{
	/// <summary>
	/// 曲線の種類。制御点の数は順に 2, 2以上, 3, 4。
	/// </summary>
	public enum CURVE_TYPE
	{
		LINE_SEGMENT,
		SEGMENTED_LINE,
		QUADRATIC_BEZIER_CURVE,
		CUBIC_BEZIER_CURVE,
	}
}
