/*
 * Cubic Bezier curve whose endpoints live in _p0 and _p3 behind the overridden Start and End, with
 * two control points between them. Move, Scale and Reverse extend the base endpoint handling to
 * the controls. _Interpolate evaluates the curve for the base Interpolate, which clamps the input,
 * and for LinearizableCurve, which subdivides it into a polyline.
 */
using System;


namespace LorviRa {
    public class CubicBezierCurve : LinearizableCurve
    {
        protected UnityEngine.Vector2 _p0;
        protected UnityEngine.Vector2 _p1;
        protected UnityEngine.Vector2 _p2;
        protected UnityEngine.Vector2 _p3;


        public CubicBezierCurve(UnityEngine.Vector2 start, UnityEngine.Vector2 end, UnityEngine.Vector2 control0, UnityEngine.Vector2 control1)
            : base(start, end)
        {

            // Start and End are already stored in _p0 and _p3, because the base constructor
            // assigns them through the overridden setters.
            this._p1 = control0;
            this._p2 = control1;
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
                return this._p3;
            }
            protected set {
                this._p3 = value;
            }
        }

        public override void Move( UnityEngine.Vector2 offset )
        {
            base.Move( offset );
            this._p1 += offset;
            this._p2 += offset;
        }

        public override void Scale( UnityEngine.Vector2 scale )
        {
            base.Scale( scale );
            this._p1 = UnityEngine.Vector2.Scale( this._p1, scale );
            this._p2 = UnityEngine.Vector2.Scale( this._p2, scale );
        }

        public override void Reverse()
        {
            // Swapping the controls together with the endpoints keeps the same shape, traced from
            // the other end.
            base.Reverse();
            UnityEngine.Vector2 t = this._p1;
            this._p1 = this._p2;
            this._p2 = t;
        }
        
        protected override UnityEngine.Vector2 _Interpolate( float advance )
        {
            
            // ベジエ曲線の式。
            // B(t) = (1-t)^3 * p0 + 3 * t * (1-t)^2 * p1 + 3 * t^2 * (1-t) * p2 + t^3 * p3

            float sq = advance * advance;
            // Example: advance 0.5 gives the weights 0.125, 0.375, 0.375 and 0.125 for p0 to p3.
            float cu = advance * advance * advance;
            float invAdvance = 1.0f - advance;
            float invSq = invAdvance * invAdvance;
            float invCu = invAdvance * invAdvance * invAdvance;
            UnityEngine.Vector2 v =
                invCu * this._p0 +
                3.0f * advance * invSq * this._p1 +
                3.0f * invAdvance * sq * this._p2 +
                cu * this._p3;
            
            return v;
        }
    }
}
