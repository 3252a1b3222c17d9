/*
 * Turns the conf's ExpandedShape into a polyline by sampling each curve at 1/NUM_SEGMENTS steps
 * and dropping repeated joint points. Three such polylines are fed to a morphing curve as its
 * keyframes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タイムラインの設定から、ノーツが流れる線の形を作る。
/// </summary>
public static class OtoTimelineShape
{
	/// <summary>キーフレームと補間結果の分割数</summary>
	private const int NUM_SEGMENTS = 50;

	/// <summary>
	/// ExpandedShape の曲線を順につないだ折れ線を作り、3つのキーフレーム（元・perfect・miss）とする。
	/// 設定が持つ形は1つだけなので3つとも同じ形になる。IsReversed なら向きを逆にする。
	/// 0 の形で Sample 済みのものを返す。
	/// </summary>
	public static LorviRa.OtoMorphingCurve MorphingTimeline(GarnotiaTimelineConf conf, Color color, bool useColorGradation)
	{
		LorviRa.OtoMorphingCurve morphing = new LorviRa.OtoMorphingCurve(NUM_SEGMENTS);
		for (int i = 0; i < 3; i++)
		{
			// Built anew on each pass, so every keyframe gets its own line and the reversal
			// applies to each one.
			LorviRa.SegmentedLine line = _toSegmentedLine(conf.ExpandedShape);
			if (conf.IsReversed)
			{
				line.Reverse();
			}
			morphing.AddKeyFrame(line);
		}
		morphing.Sample(0f);
		return morphing;
	}

	private static LorviRa.SegmentedLine _toSegmentedLine(OtoVectorPathData.Path path)
	{
		List<Vector2> vertices = new List<Vector2>();
		foreach (OtoVectorPathData.Curve curve in path.curves)
		{
			Vector2[] p = new Vector2[curve.coords.Length];
			for (int i = 0; i < p.Length; i++)
			{
				p[i] = new Vector2(curve.coords[i].x, curve.coords[i].y);
			}
			LorviRa.Curve c;
			switch (curve.type)
			{
			case OtoVectorPathData.CURVE_TYPE.QUADRATIC_BEZIER_CURVE:
				// coords hold start, control, end, while the constructor takes start, end,
				// control.
				c = new LorviRa.QuadraticBezierCurve(p[0], p[2], p[1]);
				break;
			case OtoVectorPathData.CURVE_TYPE.CUBIC_BEZIER_CURVE:
				// Start, end, then the two control points in order.
				c = new LorviRa.CubicBezierCurve(p[0], p[3], p[1], p[2]);
				break;
			default:
				// LINE_SEGMENT and SEGMENTED_LINE, and any other type, become a polyline through
				// their points.
				c = new LorviRa.SegmentedLine(p);
				break;
			}
			foreach (Vector2 v in c.InterpolatedCoords(1f / NUM_SEGMENTS))
			{
				// つなぎ目の重複した点は1つにする
				if (vertices.Count == 0 || vertices[vertices.Count - 1] != v)
				{
					vertices.Add(v);
				}
			}
		}
		// An empty curves array gives a line with no vertices.
		return new LorviRa.SegmentedLine(vertices);
	}
}
