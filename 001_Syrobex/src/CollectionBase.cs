/*
 * Turns subclass iteration hooks into a standard IEnumerable: GetEnumerator wraps the iterator
 * from newIterator in a private enumerator that passes Current, MoveNext and Reset back to the
 * collection.
 */
using System.Collections;
using UnityEngine;

public abstract class CollectionBase : IEnumerable {
	private class Enumerator : IEnumerator {
		CollectionBase dat;
		IEnumerator it;
		/// <summary>
		/// Holds no position of its own; the collection's hooks receive `it` and keep all iteration
		/// state there.
		/// </summary>
		internal Enumerator(CollectionBase app, IEnumerator core_it) {
			dat = app;
			it = core_it;
		}
		public object Current { get { return dat.Current(it); } }
		public bool MoveNext()  { return dat.MoveNext(it); }
		public void Reset()     { dat.Reset(it); }
	}
	
	protected abstract IEnumerator newIterator();
	protected abstract object Current(IEnumerator it);
	protected abstract bool MoveNext(IEnumerator it);
	protected abstract void Reset(IEnumerator it);
	protected CollectionBase() {}
	public IEnumerator GetEnumerator() { return new Enumerator(this, newIterator()); }
}
