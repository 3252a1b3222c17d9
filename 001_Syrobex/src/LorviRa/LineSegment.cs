/*
 * Straight segment between two points. The base constructor stores them through the overridden
 * setters, Length is their Euclidean distance, and interpolation is a plain Lerp.
 */
namespace LorviRa {
    public class LineSegment : Curve
    {
        protected UnityEngine.Vector2 _start;
        protected UnityEngine.Vector2 _end;

        public LineSegment(UnityEngine.Vector2 start, UnityEngine.Vector2 end)
            : base(start, end)
        {
        }
                
        public override UnityEngine.Vector2 Start {
            get {
                return this._start;
            }
            protected set {
                this._start = value;
            }
        }

        public override UnityEngine.Vector2 End {
            get {
                return this._end;
            }
            protected set {
                this._end = value;
            }
        }

        public override float Length {
            get {
                return UnityEngine.Vector2.Distance( this.Start, this.End );
            }
        }
        
        protected override UnityEngine.Vector2 _Interpolate( float advance )
        {
            // Example: from (0,0) to (4,2), advance 0.25 gives (1,0.5).
            return UnityEngine.Vector2.Lerp( this.Start, this.End, advance );
        }
    }
}
