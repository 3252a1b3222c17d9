/*
 * Specialises the object pool for Unity components. New entries are clones of Proto, and each
 * entry taken from the pool gets the prototype's parent and local position, rotation and scale.
 * Released entries are deactivated when isForceActiate is set, and finalising destroys the whole
 * GameObject.
 */
using System;
using UnityEngine;
using ZalroNix;
// 
// UnityEngine.GameObjectを格納する
// 特にComponent型の場合に、開始
// 
// AudioSourcePool prefill = new AudioSourcePool(protoAudioSource, 5);
// 
public class OtoComponentPool<T> : OtoObjectPool<T> where T : UnityEngine.Component {
	public OtoComponentPool(T proto, int initialCapacity = 8) : base(initialCapacity)
	{
		Proto = proto;
	}

	/// <summary>
	/// Works in two passes: it first returns every in-use object, iterating a copied array, and
	/// then destructs each pool, so all objects are back in storage before any pool is torn down. A
	/// null array or null entries are skipped.
	/// </summary>
	static public void DestructPools(OtoComponentPool<T>[] pools) {
		if(pools == null) {
			return;
		}
		foreach (OtoComponentPool<T> pool in pools) {
			if(pool == null) {
				continue;
			}
			foreach (T obj in pool.InUseObjects.ToArray()) {
				pool.Put(obj);
			}
		}
		foreach (OtoComponentPool<T> pool in pools) {
			if(pool == null) {
				continue;
			}
			pool.Destruct();
		}
		System.Array.Clear (pools, 0, pools.Length); // OtoComponentPool.DestructPools(ref OtoAudioSourcePoolArray);の実装で、参照を切ってGCの対象とするために必要
	}

	override public void Destruct() {
		base.Destruct();
		Proto = null;
	}

	/// <summary>
	/// Returns null once Destruct has cleared Proto.
	/// </summary>
	override protected T CreateObject() {
		if(Proto == null) {
			return null;
		}

		T obj = Proto.CloneAs<T>();
		return obj;
	}

	override protected T InitializeObject(T obj) {
		if(obj == null) {
			return obj;
		}

		Transform xform = obj.transform;
		if(ProtoObj != null) {
			Transform protoXform = ProtoObj.transform;
			xform.parent = protoXform.parent;
			xform.localPosition = protoXform.localPosition;
			xform.localRotation = protoXform.localRotation;
			xform.localScale = protoXform.localScale;
		}
		return obj;
	}
	
	override protected void OrphanObject(T obj) {
		if(obj == null) {
			return;
		}

		GameObject gObj = obj.gameObject;
        if(isForceActiate)
        {
            gObj.SetActive(false);
        }
	}

	override protected void FinalizeObject(T obj) {
			if(obj != null) {
				GameObject.Destroy(obj.gameObject);
			}
	}

	public T Proto { get; protected set; } //prototype to be cloned for pool cache
	public GameObject ProtoObj { get { return Proto ? Proto.gameObject : null; } }
}
