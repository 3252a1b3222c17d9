/*
 * Base for read-only ICollection views. Contains and CopyTo are built on the derived class's
 * enumerator, IsReadOnly is always true, and Add, Remove and Clear always throw.
 */
using System.Collections;
using System.Collections.Generic;


namespace ZalroNix
{
	// 読み取り専用のコレクション。
	// 派生クラスは Count と GetEnumerator だけを実装する。書き込みは NotSupportedException になる。
	public abstract class GarnotiaReadOnlyCollection<T> : ICollection<T>
	{
		public abstract int Count { get; }

		public abstract IEnumerator<T> GetEnumerator();

		public bool IsReadOnly {
			get {
				return true;
			}
		}

		public bool Contains( T item )
		{
			// Every element is visited with the default equality comparer, so the cost grows with
			// Count.
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			foreach( T element in this ) {
				if( comparer.Equals( element, item ) ) {
					return true;
				}
			}
			return false;
		}

		public void CopyTo( T[] array, int arrayIndex )
		{
			// No bounds are checked here, so an array too short for Count fails on the indexer
			// after the earlier elements are written.
			foreach( T element in this ) {
				array[ arrayIndex++ ] = element;
			}
		}

		public void Add( T item )
		{
			throw new System.NotSupportedException( "The collection is read-only." );
		}

		public bool Remove( T item )
		{
			throw new System.NotSupportedException( "The collection is read-only." );
		}

		public void Clear()
		{
			throw new System.NotSupportedException( "The collection is read-only." );
		}

		/// <summary>
		/// The non-generic enumerator forwards to the derived class's generic one.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	} // class
} // namespace
