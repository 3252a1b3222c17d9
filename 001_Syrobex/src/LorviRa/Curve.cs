/*
 * Abstract 2D curve that supplies endpoint transforms, clamped interpolation and read-only views
 * over subcurves, vertices and stepped samples. Derived classes provide Start, End and Length, and
 * either their own _Interpolate or a subcurve list for the length-based default. The nested
 * collections hold only their owner and call back into its virtual counts and enumerators each
 * time. As a result, each view reflects later changes to the curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LorviRa
{
	public abstract class Curve : object
	{
		private readonly ZalroNix.RangeF range0_1 = new ZalroNix.RangeF( 0f, 1f );


		// Defines start coord of a curve
		public abstract UnityEngine.Vector2 Start { get; protected set; }
		// Defines end coord of a curve
		public abstract UnityEngine.Vector2 End { get; protected set; }
		// Defines length of a curve
		public abstract float Length { get; }


		public Curve()
		{
		}

		// Start と End をまとめて、新しいカーブを構築する。
		public Curve(UnityEngine.Vector2 start, UnityEngine.Vector2 end)
		{
			// These assignments go through the derived class's overridden setters and run before
			// the derived constructor body.
			this.Start = start;
			this.End = end;
		}
		
		public UnityEngine.Vector2 Diff {
			get {
				return End - Start;
			}
		}

		public virtual void Move( UnityEngine.Vector2 offset )
		{
			this.Start += offset;
			this.End += offset;
		}
		
		public virtual void Scale( Vector2 scale )
		{
			this.Start = Vector2.Scale( this.Start, scale );
			this.End = Vector2.Scale( this.End, scale );
		}

		// 方向を逆にする。
		public virtual void Reverse()
		{
			Vector2 t = this.Start;
			this.Start = this.End;
			this.End = t;
		}

		// 始点を0、終点を1、とした時の advance 地点の座標を返す。
		// 始点と終点の距離を 1 [倍] とする。
		// advance が範囲から外れた時は、クランプの上返す。
		public Vector2 Interpolate( float advance )
		{
			// Example: 1.3 is clamped to 1 and -0.2 to 0.
			advance = range0_1.Clamp( advance );
			return this._Interpolate( advance );
		}

		protected virtual Vector2 _Interpolate( float advance )
		{
			// Finds the subcurve that holds the target distance and maps into it. Example:
			// subcurves of length 2 and 3 with advance 0.6 give target 3. The first span, 0..2,
			// misses; the second, 2..5, gives (3-2)/3 ≈ 0.33. Because the bounds are inclusive, a
			// shared boundary falls to the earlier subcurve.
			float adv_to_sub = this.Length * advance;
			float accum_len = 0f;
			
			foreach( Curve subcurve in this.SubCurves )
			{
				float sublen = subcurve.Length;
				
				if( this.Covers( accum_len, accum_len + sublen, adv_to_sub ) )
				{
					float subcurve_adv = (adv_to_sub - accum_len) / sublen;
					
					return subcurve.Interpolate( subcurve_adv );
				}
				
				accum_len += sublen;
			}
			
			// Reached only when no subcurve covers the target, for example when there are no
			// subcurves.
			return Vector2.zero;
		}

		private bool Covers( float Min, float Max, float value )
		{
			return value >= Min && value <= Max;
		}

		// Generating linearized vertices
		// 線形化したベクトルを生成する。
		// （微小に分割した折れ線）
		// angularTolerance  : 分割可能な角度
		// maxSegmentLength  : 隣の点との間隔
		public virtual Curve Linearize( float angularTolerance, float maxSegmentLength )
		{
			// MemberwiseClone makes a shallow copy, so reference fields such as vertex lists are
			// shared with the original.
			return (Curve)this.MemberwiseClone();
		}

		// Defines subcurves collection of path
		// 子カーブのコレクションを得る。
		public ICollection<Curve> SubCurves {
			get {
				// Each access builds a new view object; nothing is copied.
				return new SubCurveCollection( this );
			}
		}
		
		// SubCurves を列挙するコレクションクラス。
		protected class SubCurveCollection : ZalroNix.GarnotiaReadOnlyCollection<Curve>
		{
			Curve _owner;
			
			public SubCurveCollection( Curve owner )
			{
				this._owner = owner;
			}
			
			public override int Count {
				get {
					return _owner.SubCurveCount;
				}
			}
			
			public override System.Collections.Generic.IEnumerator<Curve> GetEnumerator()
			{
				return _owner.GetSubCurveEnumerator();
			}
		} // class SubCurveCollection

		// Defines subcurves count
		public virtual int SubCurveCount {
			get {
				return 1;	// Implemented definition for a path which isn't a subcurves array
			}
		}
		
		// サブ カーブを列挙する。
		public virtual IEnumerator<Curve> GetSubCurveEnumerator()
		{
			// With this default, the only subcurve is the curve itself. A class that keeps it must
			// override _Interpolate, or the default _Interpolate would call back into itself.
			yield return this;
		}
		
		// Defines vertex coords collection of curve
		public ICollection<Vector2> Vertices {
			get {
				return new VertexCollection( this );
			}
		}
		
		// Vertices を列挙するコレクション クラス。
		protected class VertexCollection : ZalroNix.GarnotiaReadOnlyCollection<Vector2>
		{
			Curve _owner;
			
			public VertexCollection( Curve owner )
			{
				this._owner = owner;
			}
			
			public override int Count {
				get {
					return _owner.VertexCount;
				}
			}
			
			public override System.Collections.Generic.IEnumerator<Vector2> GetEnumerator()
			{
				return _owner.GetVertexEnumerator();
			}
		} // class VertexCollection
		
		// Defines vertex coords count
		public virtual int VertexCount {
			get {
				return 2;
			}
		}
		
		// 頂点を列挙する。
		public virtual IEnumerator<Vector2> GetVertexEnumerator()
		{
			yield return this.Start;
			yield return this.End;
		}

		// step 刻みで補間した座標のコレクションを作成する。
		public ICollection<Vector2> InterpolatedCoords( float step, float from = 0f, float to = 1f )
		{
			return new InterpolatedCoordCollection( this, step, from, to );
		}
		
		// 補間した座標を列挙するコレクション クラス。
		protected class InterpolatedCoordCollection : ZalroNix.GarnotiaReadOnlyCollection<Vector2>
		{
			Curve _owner;
			float _step;
			float _from;
			float _to;
			
			public InterpolatedCoordCollection( Curve owner, float step, float from, float to )
			{
				this._owner = owner;
				this._step = step;
				this._from = from;
				this._to = to;
			}
			
			public override int Count {
				get {
					return _owner.InterpolatedCoordCount( _step, _from, _to );
				}
			}
			
			public override System.Collections.Generic.IEnumerator<Vector2> GetEnumerator()
			{
				return _owner.GetInterpolatingEnumerator( _step, _from, _to );
			}
		} // class InterpolatedCoordCollection
		
		// step から InterpolatedCoordCollection の要素数を計算する。
		public int InterpolatedCoordCount( float step, float from = 0f, float to = 1f )
		{
			// The tolerance lets the end point count despite float drift. Example: step 0.25 over
			// 0..1 gives goal 1.015625 and counts 0, 0.25, 0.5, 0.75, 1 for a total of 5. The step
			// must be positive for the loop to end.
			float roundingErrorTolerance = ( step / 16f );
			float goal = to + roundingErrorTolerance;
			int count = 0;
			
			// 全ての点を取って数えるわけにはいかないので、
			// この for ループは InterpolatedCoords と変えてはいけない。
			for( float advance = from; advance <= goal; advance += step )
			{
				count++;
			}
			
			return count;
		}
		
		// 指定した範囲で右端を含めて補間を行う。
		public IEnumerator<Vector2> GetInterpolatingEnumerator( float step, float from = 0f, float to = 1f )
		{
			// Same loop as InterpolatedCoordCount. A last advance slightly past `to` still gives
			// End when `to` is 1, since Interpolate clamps it.
			float roundingErrorTolerance = ( step / 16f );
			float goal = to + roundingErrorTolerance;
			
			for( float advance = from; advance <= goal; advance += step )
			{
				yield return this.Interpolate( advance );
			}
		}
		
	} // class
} // namespace
