/*
 * Wraps data read from SQLite behind AppData. A node is a string-keyed dictionary nested up to
 * three levels and ending in strings, an object[] array, or a string scalar. Each child reached by
 * index or iteration is wrapped in a new SQLiteData over the same object. Because scalars are
 * strings, every numeric read parses text: float and double use the invariant culture. String
 * passes the text through DbDataUtil.Decode.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class SQLiteData : AppData {
	private object pair_dict;

	public SQLiteData(System.Object dict) {
		this.pair_dict = dict;
	}

	public static AppData Deserialize(string table_name) {
		return null;
	}

	protected override IEnumerator newIterator() {
		IEnumerator it = null;
		if (pair_dict is IDictionary<string, IDictionary<string, string>>) {
			it = (pair_dict as IDictionary<string, IDictionary<string, string>>).GetEnumerator();
		} else if (pair_dict is IDictionary<string, IDictionary<string, IDictionary<string, string>>>) {
			it = (pair_dict as IDictionary<string, IDictionary<string, IDictionary<string, string>>>).GetEnumerator();
		} else if(pair_dict is IDictionary<string,string>) {
			it = (pair_dict as IDictionary<string, string>).GetEnumerator();
		} else if (pair_dict is System.Object[]) {
			it = (pair_dict as System.Object[]).GetEnumerator();
		}
		return it;
	}

	/// <summary>
	/// For each of the three map shapes, this yields a KeyValuePair&lt;object, object&gt; whose
	/// value is wrapped, which is the shape TreeData.readAppData casts map items to. For arrays it
	/// yields the wrapped element.
	/// </summary>
	protected override object Current(IEnumerator it) {
		if (it == null) {
			return null;
		}
		if (pair_dict is IDictionary<string, IDictionary<string, string>>) {
			KeyValuePair<string, IDictionary<string, string>> pair = (KeyValuePair<string, IDictionary<string, string>>)it.Current;
			string key = pair.Key;
			AppData ad = new SQLiteData(pair.Value);
			return new KeyValuePair<System.Object, System.Object>(key, ad);
		} else if (pair_dict is IDictionary<string, IDictionary<string, IDictionary<string, string>>>) {
			KeyValuePair<string, IDictionary<string, IDictionary<string, string>>> pair = (KeyValuePair<string, IDictionary<string, IDictionary<string, string>>>)it.Current;
			string key = pair.Key;
			AppData ad = new SQLiteData(pair.Value);
			return new KeyValuePair<System.Object, System.Object>(key, ad);
		}else if (pair_dict is IDictionary<string, string>) {
			KeyValuePair<string, string> pair = (KeyValuePair<string, string>)it.Current;
			string key = pair.Key;
			AppData ad = new SQLiteData(pair.Value);
			return new KeyValuePair<System.Object, System.Object>(key, ad);
		} else if (pair_dict is System.Object[]) {
			System.Object category = it.Current;
			return new SQLiteData(category);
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
			if (pair_dict is System.Object[]) {
				return (pair_dict as System.Object[]).Length;
			}else if (pair_dict is IDictionary<string, IDictionary<string, string>>) {
				return (pair_dict as Dictionary<string, IDictionary<string, string>>).Count;
			} else if (pair_dict is IDictionary<string, IDictionary<string, IDictionary<string, string>>>) {
				return (pair_dict as Dictionary<string, IDictionary<string, IDictionary<string, string>>>).Count;
			}else if (pair_dict is IDictionary<string, string>) {
				return (pair_dict as Dictionary<string, string>).Count;
			} else {
				return null;
			}
		}
	}

	override public bool isMap {
		get {
			return pair_dict is IDictionary<string, string> || pair_dict is IDictionary<string, IDictionary<string, string>> || pair_dict is IDictionary<string, IDictionary<string, IDictionary<string, string>>>;
		}
	}

	override public bool isArray {
		get {
			return pair_dict is System.Object[];
		}
	}

	override public bool isNull {
		get {
			return pair_dict == null;
		}
	}
	/// <summary>
	/// Scans the keys linearly and compares each to key.ToString(), so an int key 5 matches "5".
	/// Arrays and scalars give false.
	/// </summary>
	override public bool ContainsKey(object key) {
		if (pair_dict is IDictionary<string, IDictionary<string, string>>) {
			foreach (KeyValuePair<string, IDictionary<string, string>> kvp in (pair_dict as Dictionary<string, IDictionary<string, string>>)) {
				if (kvp.Key == key.ToString()) {
					return true;
				}
			}
		} else if (pair_dict is IDictionary<string, IDictionary<string, IDictionary<string, string>>>) {
			foreach (KeyValuePair<string, IDictionary<string, IDictionary<string, string>>> kvp in (pair_dict as Dictionary<string, IDictionary<string, IDictionary<string, string>>>)) {
				if (kvp.Key == key.ToString()) {
					return true;
				}
			}
		} else if(pair_dict is IDictionary<string, string>) {
			foreach (KeyValuePair<string, string> kvp in (pair_dict as IDictionary<string, string>)) {
				if (kvp.Key == key.ToString()) {
					return true;
				}
			}
		}
		return false;
	}

	override public AppData this[string idx] {
		get {
			// Looks the key up directly, so a missing key throws from the dictionary lookup
			// instead of returning null. A node that is not a map is logged and then throws
			// FE11140.
			if (pair_dict is IDictionary<string, string>) {
				var dict = pair_dict as IDictionary<string,string>;
				return new SQLiteData(dict[idx]);
			} else if (pair_dict is IDictionary<string, IDictionary<string, string>>) {
				var dict = pair_dict as IDictionary<string, IDictionary<string, string>>;
				return new SQLiteData(dict[idx]);
			} else if (pair_dict is IDictionary<string, IDictionary<string, IDictionary<string, string>>>) {
				var dict = pair_dict as IDictionary<string, IDictionary<string,IDictionary<string, string>>>;
				return new SQLiteData(dict[idx]);
			} else {
				AppDebug.LogError("SQLiteData[" + idx + "]: it is not Map.", "AppData");
				throw new AppException(AppError.FE11140, new System.InvalidCastException());
			}
		}
		set {
		}
	}
	override public AppData this[int idx] {
		get {
			if (!(pair_dict is System.Object[])) {
				AppDebug.LogError("SQLiteData[" + idx + "]: it is not Array.", "AppData");
				throw new AppException(AppError.FE11141, new System.InvalidCastException());
			}
			var list = pair_dict as System.Object[];
			// An out-of-range index, negative included, gives null. A node that is not an array is
			// logged and throws FE11141.
			if (idx < 0 || idx >= list.Length) {
				return null;
			}
			Object elem = list[idx];
			return new SQLiteData(elem);
		}
		set {
		}
	}

	/// <summary>
	/// The node must be a string. Any other node throws InvalidCastException, and empty or
	/// non-numeric text throws FormatException.
	/// </summary>
	override protected int Int {
		get {
			return int.Parse((string)pair_dict);
		}
	}

	override protected byte Byte {
		get {
			return byte.Parse((string)pair_dict);
		}
	}

	override protected long Long {
		get {
			return long.Parse((string)pair_dict);
		}
	}

	override protected float Float {
		get {
			// The invariant culture makes "1.5" parse the same way whatever the device locale is.
			return float.Parse((string)pair_dict, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	override protected double Double {
		get {
			return double.Parse((string)pair_dict, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	override protected string String {
		get {
			// A null node stays null here instead of becoming an empty string.
			return pair_dict == null ? null : DbDataUtil.Decode((string)pair_dict);
		}
	}

	override protected bool Bool {
		get {
			// Only "true", "TRUE" and "1" are true, so "True" reads as false. A non-string node
			// must be a boxed bool.
			if (pair_dict is string) {
				switch ((string)pair_dict) {
				case "true": return true;
				case "TRUE": return true;
				case "1": return true;
				case "false": return false;
				default: return false;
				}
			} else {
				return (bool)pair_dict;
			}
		}
	}

}
