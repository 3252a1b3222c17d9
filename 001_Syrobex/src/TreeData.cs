/*
 * A mutable in-memory tree for building data. Its node holds a Dictionary<string, object>, a
 * List<object>, a raw scalar or null. Every read wraps the reached child in a new TreeData over
 * the same object, so writes through that child change the parent. Values written pass through
 * getValue: a TreeData gives its raw node, and any other AppData is deep-copied by readAppData
 * into dictionaries, lists and strings. A null node becomes a map or an array on its first
 * string-indexed or int-indexed write.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TreeData : AppData {

	/// <summary>
	/// The node itself is never an AppData, because the constructor passes its argument through
	/// getValue.
	/// </summary>
	private Object mNode;
	
	public TreeData(System.Object target_node = null) {
		this.mNode = getValue(target_node);
	}
	
	/// <summary>
	/// Each read builds a new empty map, so two reads never share storage. Array below works the
	/// same way.
	/// </summary>
	public static TreeData Map {
		get {
			return new TreeData(new Dictionary<string, object>());
		}
	}
	
	public static TreeData Array {
		get {
			return new TreeData(new List<object>());
		}
	}
	
	#region CollectionBaseの実装(Selfはこのクラスを指す)

	protected override IEnumerator newIterator() {
		IEnumerator it = null;
		if (mNode is Dictionary<string, System.Object>) {
			it = ((Dictionary<string, System.Object>)mNode).GetEnumerator();
		} else if (mNode is List<System.Object>) {
			it = ((List<System.Object>)mNode).GetEnumerator();
		}
		return it;
	}

	protected override object Current(IEnumerator it) {
		if (it == null) {
			return null;
		}
		if (mNode is Dictionary<string, System.Object>) {
			KeyValuePair<string, System.Object> pair = (KeyValuePair<string, System.Object>)it.Current;
			string key = pair.Key;
			AppData ad = new TreeData(pair.Value);
			return new KeyValuePair<System.Object, System.Object>(key, ad);
		} else if (mNode is List<System.Object>) {
			System.Object category = it.Current;
			return new TreeData(category);
		}
		return null;
	}

	protected override bool MoveNext(IEnumerator it) {
		return (it == null) ? false : it.MoveNext();
	}

	protected override void Reset(IEnumerator it) {
		if (it != null) {
			it.Reset();
		}
	}

	override public int? Count {
		get {
			if (mNode is List<object>) {
				return (mNode as List<object>).Count;
			} else if (mNode is Dictionary<string, object>) {
				return (mNode as Dictionary<string, object>).Count;
			} else {
				return null;
			}
		}
	}

	override public bool isMap {
		get {
			return mNode is Dictionary<string, object>;
		}
	}

	override public bool isArray {
		get {
			return mNode is List<object>;
		}
	}

	override public bool isNull {
		get {
			return mNode == null;
		}
	}

	override public bool ContainsKey(object key) {
		if (mNode is Dictionary<string, object>) {
			return (mNode as Dictionary<string, object>).ContainsKey((string)key);
		} else {
			return false;
		}
	}

	override public AppData this[string idx] {
		get {
			// Returns null instead of throwing when the node is not a map or the key is missing.
			if (!(mNode is Dictionary<string, System.Object>)) {
				return null;
			}
			var dict = mNode as Dictionary<string, System.Object>;
			if (!dict.ContainsKey(idx)) {
				return null;
			}
			Object elem = dict[idx];
			return new TreeData(elem);
		}
		set {
			if (value != null && value == null) {
				throw new AppException(AppError.FE11110, new ArgumentException());
			}
			// A null node becomes an empty map on its first keyed write, so new TreeData()["a"] =
			// 1 gives {a:1}. An array or scalar node throws FE11111.
			if (mNode == null) { mNode = new Dictionary<string, System.Object>(); }
			if (!(mNode is Dictionary<string,System.Object>)) {
				throw new AppException(AppError.FE11111, new InvalidOperationException());
			}
			var dict = (Dictionary<string, System.Object>)mNode;
			if (dict.ContainsKey(idx)) {
				dict.Remove(idx);
			}
			// A TreeData value is stored as its inner node by reference, so later writes through
			// either wrapper show in both.
			dict.Add(idx, getValue(value));
		}
	}
	override public AppData this[int idx] {
		get {
			if (!(mNode is List<System.Object>)) {
				return null;
			}
			var list = mNode as List<System.Object>;
			if (idx < 0 || idx >= list.Count) {
				return null;
			}
			Object elem = list[idx];
			return new TreeData(elem);
		}
		set {
			if (value != null && value == null) {
				throw new AppException(AppError.FE11112, new ArgumentException());
			}
			if (mNode == null) { mNode = new List<System.Object>(); }
			if (!(mNode is List<System.Object>)) {
				throw new AppException(AppError.FE11113, new InvalidOperationException());
			}
			var list = mNode as List<System.Object>;
			// Any negative index appends. A non-negative index must already exist, so on an empty
			// list only -1 grows it and writing to index 0 throws FE11114.
			if (idx >= 0 && idx >= list.Count) {
				throw new AppException(AppError.FE11114, new ArgumentOutOfRangeException());
			}
			if (idx < 0) {
				list.Add(getValue(value));
			}else{
				list[idx] = getValue(value);
			}
		}
	}

	// 渡されてくるデータが、Dataならばholdingが、AppDataならばkvstreeを返す
	private System.Object getValue(System.Object data){
		if (data != null) {
			if (data is TreeData) {
				TreeData tree_value = (TreeData)data;
				return tree_value.mNode;
			}
			else if(data is AppData) {
				return readAppData((AppData)data);
			}
		}
		return data;
	}

	/// <summary>
	/// Deep-copies recursively. The isMap and isArray checks come before isNull, and every scalar
	/// leaf becomes a string through the string cast. For example, a MiniJsonData Int64 5 is stored
	/// as "5", which the numeric getters later parse.
	/// </summary>
	private System.Object readAppData(AppData data) {
		if (data.isMap == true) {
			Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
			foreach (KeyValuePair<System.Object, System.Object> pair in data) {
				System.Object value = readAppData((AppData)pair.Value);
				dict.Add((string)pair.Key, value);
			}
			return dict;
		} else if (data.isArray == true) {
			List<System.Object> list = new List<System.Object>();
			foreach (AppData x in data) {
				System.Object value = readAppData(x);
				list.Add(value);
			}
			return list;
		} else if (data.isNull == true) {
			return null;
		} else {
			return (string)data;
		}
	}

	#endregion


	/// <summary>
	/// Appends one value to an Array node, as this[-1] = value does.
	/// </summary>
	public void AddArray(System.Object value) {
		// A null node becomes a list first. A map or scalar node throws FE11113.
		this[-1] = new TreeData(value);
	}

	/// <summary>
	/// Copies through readAppData, so the copy shares no containers with this tree, and scalar
	/// leaves such as int 5 become "5".
	/// </summary>
	public TreeData Duplicate() {
		System.Object data = readAppData(this);
		return new TreeData(data);
	}

	public bool RemoveKey(System.Object key) {
		// Returns false for a node that is not a map and for a missing key. A non-string key
		// throws InvalidCastException in ContainsKey.
		if (!ContainsKey(key)) {
			return false;
		}

		var dict = (Dictionary<string, System.Object>)mNode;
		return dict.Remove((string)key);
	}


	// ユーティリティ
	//==========

	public System.Object holdingObject {
		get { return mNode; }
	}

	override protected int Int {
		get {
			// A string is parsed. Any other node must be a boxed int exactly, so a boxed long 5
			// throws InvalidCastException. Float and Double also unbox only their own type.
			if (mNode is string) {
				return int.Parse((string)mNode);
			} else {
				return (int)mNode;
			}
		}
	}

	override protected byte Byte {
		get {
			if (mNode is string) {
				return byte.Parse((string)mNode);
			} else {
				return (byte)mNode;
			}
		}
	}

	override protected long Long {
		get {
			if (mNode is string) {
				return long.Parse((string)mNode);
			} else {
				return (long)mNode;
			}
		}
	}

	override protected float Float {
		get {
			if (mNode is string) {
				return float.Parse((string)mNode);
			} else {
				return (float)mNode;
			}
		}
	}
	
	override protected double Double {
		get {
			if (mNode is string) {
				return double.Parse((string)mNode);
			} else {
				return (double)mNode;
			}
		}
	}

	override protected string String {
		get {
			if(mNode is string) {
				return (string)mNode;
			}
			else {
				// A null node reads as the empty string.
				return mNode != null ? mNode.ToString() : string.Empty;
			}
		}
	}

	override protected bool Bool {
		get {
			if(mNode is string) {
				var str = (string)mNode;
				bool result;
				// bool.TryParse ignores case, so "TRUE" and "False" are read this way. "1" is the
				// extra true value and "0" falls to false, which matches the "1"/"0" form that
				// AppData's implicit bool conversion stores.
				if (bool.TryParse(str, out result)) {
					return result;
				}else{
					return str == "1" || str == "True" || str == "true" ? true : false;
				}
			} else {
				return (bool)mNode;
			}
		}
	}

	public static explicit operator TreeData(int val) {
		return new TreeData(val);
	}

	public static explicit operator TreeData(float val) {
		return new TreeData(val);
	}

	public static explicit operator TreeData(double val) {
		return new TreeData(val);
	}

	public static explicit operator TreeData(string val) {
		return new TreeData(val);
	}

	/// <summary>
	/// Stores the boxed bool itself, unlike AppData's implicit conversion, which stores "1" or "0".
	/// Bool reads both forms.
	/// </summary>
	public static explicit operator TreeData(bool val) {
		return new TreeData(val);
	}
}
