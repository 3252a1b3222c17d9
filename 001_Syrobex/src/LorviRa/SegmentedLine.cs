/*
 * Polyline stored as an ordered vertex list and interpolated by distance along its segments.
 * UpdateCache fills cumulative lengths and inverse segment lengths, which Length, InvLength,
 * _Interpolate and the hinted Interpolate then use instead of recomputing distances. The cache is
 * built only by UpdateCache, so changes made by Add, Move, Scale or Reverse need another
 * UpdateCache call when the cache is in use. The hinted Interpolate starts its search at a
 * caller-supplied segment and returns where it stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LorviRa {

    public class SegmentedLine : Curve
    {
        protected List<UnityEngine.Vector2> _vertices;
        /// <summary>
        /// _progress[i] is the distance along the line from vertex 0 to vertex i, so its last
        /// element is the total length.
        /// </summary>
        protected float[] _progress;
        /// <summary>
        /// Holds 1 / length of the segment ending at vertex i, or 0 for index 0 and for zero-length
        /// segments.
        /// </summary>
        protected float[] _invSegmentLen;
        protected float _invLength;
        readonly ZalroNix.RangeF range0_1 = new ZalroNix.RangeF( 0f, 1f );
        /// <summary>
        /// Scratch ranges reused by the hinted Interpolate on every call.
        /// </summary>
        ZalroNix.RangeI indexRange = new ZalroNix.RangeI();
        ZalroNix.RangeF extent = new ZalroNix.RangeF();


        public SegmentedLine( int capacity = 0 )
        {
            if( capacity == 0 ) {
               this._vertices = new System.Collections.Generic.List<UnityEngine.Vector2>(); 
            } else {
                this._vertices = new System.Collections.Generic.List<UnityEngine.Vector2>( capacity );
            }
        }

        public SegmentedLine(IEnumerable<UnityEngine.Vector2> vertices)
        {
            // Copies the given vertices into a new list.
            this._vertices = new System.Collections.Generic.List<UnityEngine.Vector2>( vertices );
        }

        public SegmentedLine(UnityEngine.Vector2 start, UnityEngine.Vector2 end, int capacity = 0)
            : this( capacity )
        {
            // On an empty list, the Start setter appends the first vertex and the End setter
            // appends the second.
            this.Start = start;
            this.End = end;
        }
                
        public override UnityEngine.Vector2 Start {
            get {
                if( this._vertices.Count == 0 ) {
                    ZalroNix.GarnotiaException.ThrowInvalidOperation();
                }
                return this._vertices[0];
            }
            protected set {
                // 書き込みを受けて、要素が無い場合は書き込む。
                if( this._vertices.Count == 0 ) {
                    this._vertices.Add( value );
                } else {
                    this._vertices[0] = value;
                }
            }
        }

        public override UnityEngine.Vector2 End {
            get {
                if( this._vertices.Count == 0 ) {
                    ZalroNix.GarnotiaException.ThrowInvalidOperation();
                }
                return this._vertices[ this._vertices.Count - 1 ];
            }
            protected set {
                // 書き込みを受けて、要素が一つ以下の場合は書き込む。
                if( this._vertices.Count < 2 ) {
                    // With no vertices, the value becomes the first vertex, so Start and End
                    // coincide.
                    this._vertices.Add( value );
                } else {
                    this._vertices[ this._vertices.Count - 1 ] = value;
                }
            }
        }

        public override float Length {
            get {
                // The cached total is the last cumulative length.
                if( this.IsCached ) {
                    return this._progress[ this._progress.Length - 1 ];
                } else {
                    if(this._vertices.Count < 2) {
                        return 0f;
                    } else {
                        float last_len = 0f;
                        UnityEngine.Vector2 p = this.Start;
                        // Example: (0,0), (3,0), (3,4) give 3 + 4 = 7.
                        foreach( UnityEngine.Vector2 each_v in this._vertices.GetRange( 1, this._vertices.Count - 1 ) )
                        {
                            UnityEngine.Vector2 p1 = each_v;
                            last_len += UnityEngine.Vector2.Distance( p, p1 );
                            p = p1;
                        }
                        return last_len;
                    }
                }
            }
        }

        public float InvLength {
            get {
                if( this.IsCached ) {
                    return this._invLength;
                } else {
                    // A zero length gives positive infinity.
                    return 1f / this.Length;
                }
            }
        }

        public override void Move( UnityEngine.Vector2 offset )
        {
            for( int i = 0; i < this._vertices.Count; i++ )
            {
                // Vector2 is a struct, so the indexer returns a copy, which must be written back.
                UnityEngine.Vector2 v = this._vertices[i];
                v += offset;
                this._vertices[i] = v;
            }
        }
        
        public override void Scale( UnityEngine.Vector2 scale )
        {
            for( int i = 0; i < this._vertices.Count; i++ )
            {
                UnityEngine.Vector2 v = this._vertices[i];
                v = UnityEngine.Vector2.Scale( v, scale );
                this._vertices[i] = v;
            }
        }
        
        // 処理方向を逆にする。
        public override void Reverse()
        {
            // Only the list is reversed. Cached arrays keep the old order until UpdateCache runs.
            this._vertices.Reverse();
        }
        
        protected override UnityEngine.Vector2 _Interpolate( float advance )
        {
            // Example: vertices (0,0), (3,0), (3,4) with advance 0.5 give target 3.5. The first
            // span, 0..3, misses. The second, 3..7, gives 0.5 / 4 = 0.125, so the result is
            // (3,0.5).
            float adv_to_len = this.Length * advance;
            float last_len = 0f;
            UnityEngine.Vector2 p = this.Start;
            
            for( int i = 1; i < this._vertices.Count; i++ )
            {
                UnityEngine.Vector2 p1 = this._vertices[i];
                
                float thisLen;
                ZalroNix.RangeF seg_range;
                
                if( this.IsCached ) {
                    float thisProgress = this._progress[i];
                    thisLen = thisProgress - last_len;
                    seg_range = new ZalroNix.RangeF( last_len, thisProgress );
                }
                else {
                    thisLen = Vector2.Distance( p, p1 );
                    seg_range = new ZalroNix.RangeF( last_len, last_len + thisLen );
                }

                if( seg_range.Covers( adv_to_len ) )
                {
                    float seg_adv = adv_to_len - last_len;
                    
                    float linear_adv;
                    if( this.IsCached ) {
                        float invSegLen = this._invSegmentLen[i];
                        linear_adv = seg_adv * invSegLen;
                    } else {
                        // A zero-length segment maps to its first point.
                        linear_adv = (thisLen != 0f) ? seg_adv / thisLen : 0f;
                    }
                    
                    return Vector2.Lerp( p, p1, linear_adv );
                }
                
                last_len += thisLen;
                p = p1;
            }
            
            // Reached when rounding leaves the target past every span, or when there is at most
            // one vertex.
            return this.End;
        }

        // キャッシュを使って高速補間する。
        public virtual UnityEngine.Vector2 Interpolate( float advance, int initialVertIndex, out int lastVertIndex )
        {
            // Steps one segment at a time from the hinted index toward the target. A caller moving
            // steadily along the line can pass back lastVertIndex and search only a few segments.
            advance = this.range0_1.Clamp( advance );
            
            // キャッシュがない時は別ルート。
            if( !this.IsCached ) {
                // Without a cache there is no index to report, so 0 is returned with a full scan.
                lastVertIndex = 0;
                return this._Interpolate( advance );
            }

            int maxIndex = this._progress.Length - 1;

            // 始点から位置 t だけ進んだ位置（初期位置）
            float initialProgress = 0f;
            // An out-of-range hint counts as progress 0 when choosing the direction.
            if( initialVertIndex >= 0 && initialVertIndex < this._progress.Length ) {
               initialProgress = this._progress[ initialVertIndex ];
            }

            // 総移動距離
            float thisLen = this._progress[ maxIndex ];
            // 総移動距離と進度から目的地までの距離の計算。
            float destProgress = thisLen * advance;

            // 向かおうとしている場所が、現在地より「後」か「前」か。
            int towards;
            // The hint's progress is the end of its segment. A target inside that segment
            // therefore points backward, but that segment is checked first.
            if( destProgress > initialProgress ) {
                towards = 1;
            } else {
                towards = -1;
            }

            int directionChanged = 0;

            // 有効なインデックス範囲
            this.indexRange.Min = 1;
            this.indexRange.Max = maxIndex;

            // 現在の頂点インデックス。
            int currentVertIndex = initialVertIndex;

            // Valid segment indices run from 1 to maxIndex. A hint of 0, or one outside that
            // range, skips the loop and falls back to a full scan.
            while( this.indexRange.Covers( currentVertIndex ) )
            {
                // この頂点までの累積距離
                float progressThisVertex = this._progress[ currentVertIndex ];
                // １点前の頂点までの累積距離
                float progressPrevVertex = this._progress[ currentVertIndex - 1 ];
                // この区間の距離範囲
                this.extent.Min = progressPrevVertex;
                this.extent.Max = progressThisVertex;
                // 目的地までの距離が、現在地 currentVertIndex までの区間に含まれる場合。
                if( this.extent.Covers( destProgress ) ) {
                    // 区間の始点からの距離
                    float seg_adv = destProgress - progressPrevVertex;
                    // 区間長の逆数
                    float invSegLen = this._invSegmentLen[ currentVertIndex ];
                    float linear_adv = seg_adv * invSegLen;

                    // 区間内の比率で補間して返す。
                    lastVertIndex = currentVertIndex;
                    // Example: progress [0,3,7] and hint 1 with advance 0.5 give target 3.5.
                    // Segment 1 misses, then segment 2 gives 0.5 * 0.25, which returns (3,0.5)
                    // with lastVertIndex 2.
                    return UnityEngine.Vector2.Lerp( this._vertices[ currentVertIndex - 1 ], this._vertices[ currentVertIndex ], linear_adv );
                }

                directionChanged += towards;
                
                // 目的の区間に向かって進める。
                currentVertIndex += towards;
            }

            // 見つからない場合は、通常の補間を行う。
            lastVertIndex = maxIndex;
            // The search left the valid range without a match, so a full scan decides.
            return this._Interpolate( advance );
        }

        // キャッシュが有効か。
        public bool IsCached {
            get {
                // Only UpdateCache assigns these arrays.
                return this._progress != null && this._invSegmentLen != null;
            }
        }
        
        public void UpdateCache()
        {
            // Example: (0,0), (3,0), (3,4) give progress [0,3,7] and inverse lengths [0, 1/3,
            // 0.25]. An empty list makes the Start read below fail.
            this._progress = new float[ this._vertices.Count ];
            this._invSegmentLen = new float[ this._vertices.Count ];

            float accum_len = 0f;
            UnityEngine.Vector2 p = this.Start;
            this._progress[0] = accum_len;
            this._invSegmentLen[0] = 0f;
            
            for( int i = 1; i < this._vertices.Count; i++ )
            {
                float thisLen = Vector2.Distance( p, this._vertices[i] );
                float thisAccumLen = accum_len + thisLen;
                this._progress[i] = thisAccumLen;
                
                float invThisLen = ( thisLen != 0f ) ? 1f / thisLen : 0f;
                this._invSegmentLen[i] = invThisLen;
                
                accum_len = thisAccumLen;
                p = this._vertices[i];
            }
            
            // By this point IsCached is true, so Length reads the total just stored. A single
            // vertex gives 0 and an infinite inverse.
            this._invLength = 1f / this.Length;
        }
        
        public override int VertexCount {
            get {
                return this._vertices.Count;
            }
        }
        
        public override IEnumerator<UnityEngine.Vector2> GetVertexEnumerator()
        {
            // The wrapper blocks changes through the enumerator. Changing the list while
            // enumerating makes the enumerator throw.
            return this._vertices.AsReadOnly().GetEnumerator();
        }

        // 列にベクトルを追加する。
        public SegmentedLine Add( UnityEngine.Vector2 vertex )
        {
            this._vertices.Add( vertex );
            // Returns the same line for chaining. The cache is not updated.
            return this;
        }
    }
}
