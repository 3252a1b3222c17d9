/*
 * Builds a curve that morphs between key-frame polylines. AddKeyFrame collects the SegmentedLine
 * frames, and Sample(frameAdvance) stores a result polyline in _sampled. Start, End, Length,
 * interpolation, vertex and sub-curve queries, and Linearize are all answered from _sampled. Move,
 * Scale and Reverse change only the key frames, so they reach the result at the next Sample, or at
 * once when _sampled is itself a key frame. Sample must run before any query, because _sampled
 * starts out null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LorviRa
{

	public class OtoMorphingCurve : Curve {

		#region implement Curve

		/// <summary>
		/// Holds either a key-frame object itself (at the two extreme advances) or a newly built
		/// polyline, and is replaced on every Sample call.
		/// </summary>
		protected SegmentedLine _sampled;

		public SegmentedLine Sampled { get { return _sampled; } }

		protected List<SegmentedLine> _keyFrames;

		protected int _numSegments;

		public OtoMorphingCurve(int numSegments) 
		{
			_keyFrames = new List<SegmentedLine>();
			_numSegments = numSegments;
		}

		public override Vector2 Start {
			get { return _sampled.Start; }
			// The setter is empty, so the endpoint always follows the sampled polyline.
			protected set { }
		}

		public override Vector2 End {
			get { return _sampled.End; }
			protected set { }
		}

		public override float Length
		{
			get { return _sampled.Length; }
		}

		public override void Move(Vector2 offset)
		{
			foreach(Curve curve in _keyFrames) {
				curve.Move(offset);
			}
		}

		public override void Scale(Vector2 scale)
		{
			foreach(Curve curve in _keyFrames) {
				curve.Scale(scale);
			}
		}

		public override void Reverse()
		{
			foreach(Curve curve in _keyFrames) {
				curve.Reverse();
			}
		}

		protected override Vector2 _Interpolate(float advance)
		{
			return _sampled.Interpolate(advance);
		}

		public override Curve Linearize(float angularTolerance, float maxSegmentLength)
		{
			return _sampled;
		}

		public override int SubCurveCount 
		{
			get { return _sampled.SubCurveCount; }
		}

		public override IEnumerator<Curve> GetSubCurveEnumerator()
		{
			return _sampled.GetSubCurveEnumerator();
		}

		public override int VertexCount
		{
			get { return _sampled.VertexCount; }
		}

		public override IEnumerator<Vector2> GetVertexEnumerator()
		{
			return _sampled.GetVertexEnumerator();
		}

		#endregion

		public virtual int NumKeyFrames
		{
			get { return _keyFrames.Count; }
		}

		public virtual void AddKeyFrame(SegmentedLine curve) 
		{
			_keyFrames.Add(curve);
		}

		/// <summary>
		/// Only key frames 0, 1 and 2 are read, so at least three must have been added or the
		/// indexing throws. max is the last key-frame index: 2 with three frames, so an advance of
		/// 1 goes through the interpolating branch.
		/// </summary>
		public virtual void Sample(float frameAdvance) 
		{
			float min = 0;
			float max = NumKeyFrames - 1;
			SegmentedLine lowCurve = _keyFrames[0];
			SegmentedLine midCurve = _keyFrames[1];
			SegmentedLine highCurve = _keyFrames[2];

			// shortcuts for extreme advance values
			if(frameAdvance == min) {
				_sampled = lowCurve;
				return;
			}
			if(frameAdvance == max) {
				_sampled = highCurve;
				return;
			}

			SegmentedLine sub = new SegmentedLine(0);
			// frameAdvance is converted by RangeF.Ratio over the key-frame index range 0..max into
			// the parameter used for every sample point.
			float advance = new ZalroNix.RangeF(min, max).Ratio(frameAdvance);

			for(int i = 0; i <= _numSegments; i++){
				// Samples run from 0 up to 1 inclusive; with
				// 4 segments the points are at 0, 0.25, 0.5, 0.75 and 1.
				float cAdvance = (float) i / (float) _numSegments;
				Vector2 lowPos = lowCurve.Interpolate(cAdvance);
				Vector2 midPos = midCurve.Interpolate(cAdvance);
				Vector2 highPos = highCurve.Interpolate(cAdvance);

				// For each sample point, the three frames' points at the same parameter define a
				// quadratic Bezier. Evaluating it at the converted frame advance gives the morphed
				// point.
				Curve bezierCurve = new QuadraticBezierCurve(lowPos, highPos, midPos);
				Vector2 pos = bezierCurve.Interpolate(advance);

				sub.Add(pos);
			}

			_sampled = sub;
		}
	}

}
