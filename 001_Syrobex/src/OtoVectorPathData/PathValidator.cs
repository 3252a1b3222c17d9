/*
 * Checks a Path before use and returns false at the first failure: no curves, a null coords array,
 * a point count wrong for the curve type, or a NaN or infinite coordinate.
 */
namespace OtoVectorPathData
{
	/// <summary>
	/// 曲線が1本以上あり、各曲線の座標の数が種類に合い、座標がすべて有限ならよい。
	/// </summary>
	public class PathValidator : GarnotiaTypedValidator<Path>
	{
		protected override bool _isValid(Path path)
		{
			if (path.curves == null || path.curves.Length == 0)
			{
				return false;
			}
			foreach (Curve curve in path.curves)
			{
				if (curve.coords == null)
				{
					return false;
				}
				int n = curve.coords.Length;
				bool countOk;
				switch (curve.type)
				{
				case CURVE_TYPE.LINE_SEGMENT:			countOk = n == 2; break;
				case CURVE_TYPE.SEGMENTED_LINE:			countOk = n >= 2; break;
				// For example, a quadratic curve with four points fails.
				case CURVE_TYPE.QUADRATIC_BEZIER_CURVE:	countOk = n == 3; break;
				case CURVE_TYPE.CUBIC_BEZIER_CURVE:		countOk = n == 4; break;
				// Any value outside the four types fails.
				default:								countOk = false; break;
				}
				if (!countOk)
				{
					return false;
				}
				foreach (Point p in curve.coords)
				{
					if (float.IsNaN(p.x) || float.IsInfinity(p.x) || float.IsNaN(p.y) || float.IsInfinity(p.y))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
