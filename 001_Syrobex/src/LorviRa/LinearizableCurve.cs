/*
 * Base for smooth curves that can be turned into polylines by adaptive bisection of the parameter
 * range. Linearize starts from the whole range 0..1. Each call samples the midpoint and either
 * accepts the three points as a SegmentedLine or splits both halves, joining the results in a
 * Path. Length here is the straight distance between Start and End.
 */
using UnityEngine;
using ZalroNix;


namespace LorviRa {
    // 線形化可能なカーブクラス。
    public abstract class LinearizableCurve : Curve
    {
        public LinearizableCurve()
        {
        }

        public LinearizableCurve(UnityEngine.Vector2 start, UnityEngine.Vector2 end)
            : base(start, end)
        {
        }

        public override float Length {
            get {
                return UnityEngine.Vector2.Distance(this.Start, this.End);
            }
        }

        protected virtual bool _LooksLikeCurve(float angularTolerance, float maxSegmentLength, Vector2 p0, Vector2 p1, Vector2 p2)
        {
            Vector2 p01 = p1 - p0;
            Vector2 p12 = p2 - p1;
            
            // This measures the longer of the two segments p01 and p12.
            float p01Length = Mathf.Max( p01.magnitude, p12.magnitude );
            
            // If either half is longer than maxSegmentLength, the range is split whatever the
            // angle.
            if( p01Length > maxSegmentLength ) {
                return false;
            }
            
            // Vector2.Angle returns degrees. Example: (0,0), (1,0), (2,0.1) turns by about 5.7°,
            // so a tolerance of 10 accepts it.
            float angle = Vector2.Angle( p01, p12 );
            
            return angle <= angularTolerance;
        }

        protected virtual Curve _ApproximatedCurve(float angularTolerance, float maxSegmentLength, float advance0, float advance1, Vector2 p0, Vector2 p1)
        {
            float advance = (advance0 + advance1) / 2.0f;
            Vector2 p = this._Interpolate(advance);

            if (this._LooksLikeCurve(angularTolerance, maxSegmentLength, p0, p, p1))
            {
                return new SegmentedLine()
                    .Add(p0)
                    .Add(p)
                    .Add(p1);
            }

            // Recursion ends only once every piece is short and straight enough, so
            // maxSegmentLength must be positive.
            Curve approximated0 = this._ApproximatedCurve(angularTolerance, maxSegmentLength, advance0, advance, p0, p);
            Curve approximated1 = this._ApproximatedCurve(angularTolerance, maxSegmentLength, advance, advance1, p, p1);

            return new Path()
                .Add(approximated0)
                .Add(approximated1);
        }

        // Generating linearized vertices
        // 線形化したベクトルを生成する。
        // （微小に分割した折れ線）
        // angularTolerance  : 分割可能な角度
        // maxSegmentLength  : 隣の点との間隔
        public override Curve Linearize(float angularTolerance, float maxSegmentLength)
        {
            return this._ApproximatedCurve( angularTolerance, maxSegmentLength, 0.0f, 1.0f, this.Start, this.End );
        }
    }
}
