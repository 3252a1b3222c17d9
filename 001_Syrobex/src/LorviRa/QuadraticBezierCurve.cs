/*
 * Quadratic Bezier curve with endpoints in _p0 and _p2 and one control point in _p1. Move and
 * Scale also transform the control point. Reverse needs no override: swapping the endpoints alone
 * retraces the same shape, since the control weight 2t(1-t) is symmetric.
 */
namespace LorviRa {
    public class QuadraticBezierCurve : LinearizableCurve
    {
        protected UnityEngine.Vector2 _p0;
        protected UnityEngine.Vector2 _p1;
        protected UnityEngine.Vector2 _p2;


        public QuadraticBezierCurve(UnityEngine.Vector2 start, UnityEngine.Vector2 end, UnityEngine.Vector2 control0)
            : base(start, end)
        {

            this._p1 = control0;
        }
        
        public override UnityEngine.Vector2 Start {
            get {
                return this._p0;
            }
            protected set {
                this._p0 = value;
            }
        }

        public override UnityEngine.Vector2 End {
            get {
                return this._p2;
            }
            protected set {
                this._p2 = value;
            }
        }

        public override void Move( UnityEngine.Vector2 offset )
        {
            base.Move( offset );
            this._p1 += offset;
        }

        public override void Scale( UnityEngine.Vector2 scale )
        {
            base.Scale( scale );
            this._p1 = UnityEngine.Vector2.Scale( this._p1, scale );
        }

        protected override UnityEngine.Vector2 _Interpolate( float advance )
        {
            
            // Example: advance 0.5 gives the weights 0.25, 0.5 and 0.25. Advance 0 and 1 return
            // the endpoints exactly.
            float advanceSq = advance * advance;
            float invAdvance = 1.0f - advance;
            float invAdvanceSq = invAdvance * invAdvance;
            
            UnityEngine.Vector2 v =
                invAdvanceSq * this._p0 +
                ( 2.0f * advance * invAdvance ) * this._p1 +
                advanceSq * this._p2;
                
            return v;
        }
    }
}
