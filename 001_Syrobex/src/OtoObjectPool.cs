using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

// Generic class for object pool
public abstract class OtoObjectPool<T> where T : class {
	public bool isForceActiate = true;

	private Stack<T> _pool;
	private List<T> _inUse;

	public OtoObjectPool(int initialCapacity = 10) {
		_pool = new Stack<T>(initialCapacity);
		_inUse = new List<T>(initialCapacity);
	}

	public void Prefill(int count) {
		count -= _pool.Count;

		for (int i = 0; i < count; i++){
			T obj = CreateObject();
			if(obj != null) {
				_pool.Push(obj);
			}
		}
	}

	~OtoObjectPool() { // OtoComponentPool instance can be destructed before Destruct is called
		//object pool should be static instance, so Destruct method won't be called more than once at most
	}
	
	public virtual void Destruct() { //same with destructor, but can be called explicitly by a subclass
		if(_inUse != null) {
			foreach (var obj in _inUse)
			{
				FinalizeObject(obj);
			}
			_inUse = null;
		}

		if(_pool != null) {
			foreach (var obj in _pool)
			{
				FinalizeObject(obj);
			}
			_pool = null;
		}
	}
	
	void _AddToInUseObject(T obj) {
		int index = _inUse.IndexOf(null); //save performance by putting null at released position
		if(index != -1) {
			_inUse[index] = obj;
		} else {
			_inUse.Add(obj);
		}
	}

	public T Get() {
		if (_pool != null)
		{
			T obj = (_pool.Count > 0) ? _pool.Pop() : CreateObject();
			if (obj != null)
			{
				InitializeObject(obj);
				_AddToInUseObject(obj);
			}
			return obj;
		}
		return null;
	}
	

	public void Put(T obj) {	//put the object back to pool for future use
		if(_inUse == null) {
			return;
		}

		int index = _inUse.IndexOf(obj);
		PutWithIndex(index);
    }
	
	public void PutWithIndex(int index) {//put the object back to pool for future use
		if(_inUse == null) {
			return;
		}

		if(index < 0 || index >= _inUse.Count) {
			UnityEngine.Debug.Log("out ob Lange: index=" + index + ", inUseCount=" + _inUse.Count);
			return;
		}

		T obj = _inUse[index];
		_inUse[index] = null;
		OrphanObject(obj);
		_pool.Push(obj);
    }
	
	public List<T> InUseObjects {
		get { return _inUse; }
	}
	
	public Stack<T> InPoolObjects {
		get { return _pool; }
	}
	
	abstract protected T CreateObject();
	virtual protected T InitializeObject(T obj) { return obj; }
	virtual protected void OrphanObject(T obj) { }
	virtual protected void FinalizeObject(T obj) { }

	public string FormatAsLog(string caller, string msg) {
		var funcName = this.GetType().ToString() + "." + caller;
		var logMsg = funcName;
		if(msg != null) {
			logMsg = logMsg + ": " + msg;
		}
		return logMsg;
	}

	#region logging
	
	[Conditional("OTO_DEBUG_OBJECT_POOL")]
	public void Debug(string caller) {
#if OTO_DEBUG_OBJECT_POOL
		UnityEngine.Debug.Log(FormatAsLog(caller, null));
#endif
	}

	[Conditional("OTO_DEBUG_OBJECT_POOL")]
	public void Debug(string caller, string msg) {
#if OTO_DEBUG_OBJECT_POOL
		UnityEngine.Debug.Log(FormatAsLog(caller, msg));
#endif
	}

	[Conditional("OTO_DEBUG_OBJECT_POOL")]
	public void Debug(string caller, string msg, UnityEngine.Object obj) {
		#if OTO_DEBUG_OBJECT_POOL
		UnityEngine.Debug.Log(FormatAsLog(caller, msg), obj);
		#endif
	}

	#endregion
}
