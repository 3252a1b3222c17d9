/*
 * Checks that a path and a cubic Bézier curve map a parameter to a point, and that ranges give a
 * value's fraction between their bounds.
 */
using LorviRa;
using UnityEngine;
using Xunit;

public class CurveTests
{
	[Fact]
	public void PathInterpolatesAlongItsSegmentsByLength()
	{
		var path = new Path();
		path.Add(new LineSegment(new Vector2(0, 0), new Vector2(10, 0)));
		path.Add(new SegmentedLine(new Vector2(10, 0), new Vector2(10, 30)));

		Assert.Equal(40f, path.Length, 3);
		// The path is 10 plus 30 long, so 0.25 is 10 along, at the end of the first segment.
		Assert.Equal(new Vector2(10, 0), path.Interpolate(0.25f));
		// 0.75 of 40 is 30 along, which is 20 into the vertical segment.
		Assert.Equal(new Vector2(10, 20), path.Interpolate(0.75f));
		// A parameter past 1 stays at the path's end.
		Assert.Equal(new Vector2(10, 30), path.Interpolate(2f));
	}

	[Fact]
	public void CubicBezierPassesThroughItsEndsAndMidpoint()
	{
		var curve = new CubicBezierCurve(new Vector2(0, 0), new Vector2(3, 0), new Vector2(1, 3), new Vector2(2, 3));

		Assert.Equal(new Vector2(0, 0), curve.Interpolate(0f));
		Assert.Equal(new Vector2(3, 0), curve.Interpolate(1f));
		// Weights 1/8, 3/8, 3/8 and 1/8 on (0,0), (1,3), (2,3) and (3,0) give x 1.5 and y 2.25.
		var mid = curve.Interpolate(0.5f);
		Assert.Equal(1.5f, mid.x, 2);
		Assert.Equal(2.25f, mid.y, 2);
	}

	/// <summary>Ranges filled after default construction, or widened, place a value by their bounds of the time.</summary>
	[Fact]
	public void RangeRatioFollowsItsBounds()
	{
		var range = new ZalroNix.RangeF();
		range.Min = 2;
		range.Max = 4;
		Assert.Equal(0.5f, range.Ratio(3));
		range.Max = 6;
		// (3 - 2) / (6 - 2): the new Max counts at once.
		Assert.Equal(0.25f, range.Ratio(3));
		var indexRange = new ZalroNix.RangeI();
		indexRange.Max = 4;
		Assert.Equal(0.5f, indexRange.Ratio(2));
	}
}
