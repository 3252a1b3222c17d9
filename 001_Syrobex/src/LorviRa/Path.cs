/*
 * Ordered chain of subcurves treated as one curve. Start comes from the first subcurve, End from
 * the last, and Length is the sum of their lengths. Move, Scale and Reverse are passed to every
 * subcurve. Vertex enumeration merges each join into a single point. Linearize linearizes each
 * subcurve and flattens the merged vertices into one SegmentedLine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalroNix;


namespace LorviRa {

    public class Path : Curve
    {
        protected System.Collections.Generic.List<Curve> _curves;


        public Path( int capacity = 0 )
        {
            if( capacity == 0 ) {
               this._curves = new System.Collections.Generic.List<Curve>(); 
            } else {
                this._curves = new System.Collections.Generic.List<Curve>( capacity );
            }
        }
        
        public override UnityEngine.Vector2 Start {
            get {
                // First() throws on an empty path. The setters do nothing, because the ends always
                // come from the subcurves.
                return _curves.First().Start;
            }
            protected set {
            }
        }

        public override UnityEngine.Vector2 End {
            get {
                return _curves.Last().End;
            }
            protected set {
            }
        }

        public override float Length {
            get {
                return _curves.SumF( curve => curve.Length );
            }
        }

        public override void Move( UnityEngine.Vector2 offset )
        {
            foreach( Curve c in _curves )
            {
                c.Move( offset );
            }
        }
        
        public override void Scale( UnityEngine.Vector2 scale )
        {
            foreach( Curve c in _curves )
            {
                c.Scale( scale );
            }
        }

        // 中身を反転してから、順番も逆にする。
        public override void Reverse()
        {
            foreach( Curve c in _curves )
            {
                c.Reverse();
            }
            // Example: A→B then B→C becomes C→B then B→A.
            _curves.Reverse();
        }

        public override Curve Linearize( float angularTolerance, float maxSegmentLength )
        {
            Path path = new Path();
            
            foreach( Curve subcurve in this.SubCurves )
            {
                path.Add( subcurve.Linearize( angularTolerance, maxSegmentLength ) );
            }
            
            // The temporary Path only supplies the merged vertex list, so the result is a single
            // polyline.
            SegmentedLine linear = new SegmentedLine( path.Vertices );
            
            return linear;
        }

        public override int SubCurveCount {
            get {
                return _curves.Count;
            }
        }
        
        public override IEnumerator<Curve> GetSubCurveEnumerator()
        {
            return _curves.AsReadOnly().GetEnumerator();
        }

        public override int VertexCount {
            get {
                int numCurveStarts = _curves.Count == 0 ? 0 : 1;
                int numSharedStartPoint = 1;
                
                // Example: two subcurves of three vertices each give 1 + 2 + 2 = 5 vertices. An
                // empty path gives 0.
                return numCurveStarts + _curves.SumI( curve => curve.VertexCount - numSharedStartPoint );
            }
        }
        
        public override IEnumerator<UnityEngine.Vector2> GetVertexEnumerator()
        {
            if( _curves.Count == 0 ) {
                yield break;
            }

            // 始点を返す。
            yield return this.Start;

            // 各カーブの頂点を、始点を除いて返す。
            foreach( Curve curve in _curves )
            {
                // Skipping each first vertex assumes that every subcurve starts where the previous
                // one ends.
                foreach( var vertex in curve.Vertices.Skip(1) )
                {
                    yield return vertex;
                }
            }
        }

        // パスに加える。
        public virtual Path Add( Curve curve )
        {
            _curves.Add( curve );
            
            // Returns the same path so calls can be chained, as LinearizableCurve does.
            return this;
        }
    } // class Path
} // namespace
