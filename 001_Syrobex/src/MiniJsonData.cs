/*
 * Wraps one node of a MiniJSON parse result behind the AppData interface: a Dictionary<string,
 * object> map, a List<object> array, a scalar or null. The indexers and the iteration hooks wrap
 * each child reached in a new MiniJsonData over the same object, so nothing is copied. Numeric
 * reads accept either the boxed Int64 or double that the parser produces, or numeric strings.
 * MstDeserialize also turns a columnar {columns, data} payload into an array of row maps.
 */
using System.Collections;
using System.Collections.Generic;

public class MiniJsonData : AppData {
	private object pair_dict;

	public MiniJsonData(System.Object dict) {
		this.pair_dict = dict;
	}

	///Jsonをロードしてくる処理
	public static AppData Deserialize(string jsonstring) {
		return new MiniJsonData(MiniJSON.Json.Deserialize(jsonstring));
	}

	/// <summary>
	/// Returns an array of row maps only when ChangeFromat yields at least one row. Otherwise it
	/// wraps the raw parse result, so a payload whose "data" list is empty stays a map with
	/// "columns" and "data" keys.
	/// </summary>
	public static AppData MstDeserialize(string jsonstring){
		var data = MiniJSON.Json.Deserialize(jsonstring);
		List<object> dataList = ChangeFromat(data);
		if(dataList != null && dataList.Count > 0){
			return new MiniJsonData(dataList);
		}else{
			return new MiniJsonData(data);
		}
	}

	protected override IEnumerator newIterator() {
		IEnumerator it = null;
		if (pair_dict is Dictionary<string, object>) {
			it = ((Dictionary<string, object>)pair_dict).GetEnumerator();
		} else if (pair_dict is List<object>) {
			it = ((List<object>)pair_dict).GetEnumerator();
		}
		return it;
	}

	protected override object Current(IEnumerator it) {
		if (it == null) {
			return null;
		}
		// Map iteration yields KeyValuePair<object, object> with a wrapped value, which is the
		// shape AppData.getArray and TreeData.readAppData cast each item to. Array iteration
		// yields the wrapped element itself.
		if (pair_dict is Dictionary<string, object>) {
			KeyValuePair<string, object> pair = (KeyValuePair<string, object>)it.Current;
			string key = pair.Key;
			AppData ad = new MiniJsonData(pair.Value);
			return new KeyValuePair<System.Object, System.Object>(key, ad);
		} else if (pair_dict is List<object>) {
			System.Object category = it.Current;
			return new MiniJsonData(category);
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
			if (pair_dict is List<object>) {
				return (pair_dict as List<object>).Count;
			} else if (pair_dict is Dictionary<string, object>) {
				return (pair_dict as Dictionary<string, object>).Count;
			} else {
				return null;
			}
		}
	}

	override public bool isMap {
		get {
			return pair_dict is Dictionary<string, object>;
		}
	}

	override public bool isArray {
		get {
			return pair_dict is List<object>;
		}
	}

	override public bool isNull {
		get {
			return pair_dict == null;
		}
	}
	override public bool ContainsKey(object key) {
		return isMap ? (pair_dict as Dictionary<string, object>).ContainsKey((string)key) : false;
	}

	override public AppData this[string idx] {
		get {
			// A non-map node throws, but a missing key returns null. A key holding JSON null
			// returns a wrapper whose isNull is true.
			if (!(pair_dict is Dictionary<string, object>)) {
				throw new AppException(AppError.FE11120, new System.InvalidCastException());
			}
			var dict = pair_dict as Dictionary<string, object>;
			if (dict.ContainsKey(idx)) {
				return new MiniJsonData(dict[idx]);
			} else {
				return null;
			}
		}
		set {
		}
	}
	override public AppData this[int idx] {
		get {
			if (!(pair_dict is List<object>)) {
				throw new AppException(AppError.FE11121, new System.InvalidCastException());
			}
			var list = pair_dict as List<object>;
			// An out-of-range index, negative included, gives null rather than throwing.
			if (idx < 0 || idx >= list.Count) {
				return null;
			}
			object elem = list[idx];
			return new MiniJsonData(elem);
		}
		set {
		}
	}
	
	override protected int Int {
		get {
			// An empty string reads as -1, the same value the AppData cast gives for a null
			// reference. A whole JSON number arrives as Int64 and is narrowed to int.
			if (pair_dict is string) {
				if (pair_dict.ToString() == string.Empty) {
					return -1;
				}
				return int.Parse(pair_dict.ToString());
			} else {
				return (int)(System.Int64)pair_dict;
			}
		}
	}

	override protected byte Byte {
		get {
			if (pair_dict is string) {
				if (pair_dict.ToString() == string.Empty) {
					return 0;
				}
				return byte.Parse(pair_dict.ToString());
		} else {
				return (byte)(System.Int64)pair_dict;
			}
		}
	}

	override protected long Long {
		get {
			// Has no empty-string guard, unlike Int and Byte, so "" makes long.Parse throw
			// FormatException.
			if (pair_dict is string) {
				return long.Parse(pair_dict.ToString());
			} else {
				return (long)pair_dict;
			}
		}
	}
	
	override protected float Float {
		get {
			// Floating-point JSON numbers are doubles; a whole number such as 3 is Int64 here and
			// is unboxed as long before conversion.
			return (pair_dict is System.Int64) ? (float)(System.Int64)pair_dict : (float)(double)pair_dict;
		}
	}
	
	override protected double Double {
		get {
			// A string or other non-numeric node throws InvalidCastException when unboxed.
			return (pair_dict is System.Int64) ? (double)(System.Int64)pair_dict : (double)pair_dict;
		}
	}
	
	override protected string String {
		get {
			// A null node reads as the empty string. A non-string scalar uses ToString, so Int64 5
			// gives "5".
			if (pair_dict == null) {
				return string.Empty;
			} else if (pair_dict is string) {
				return (string)pair_dict;
			} else {
				return pair_dict.ToString();
			}
		}
	}

	override protected bool Bool {
		get {
			// Accepts "true", "True" and "1" as true, and every other string as false. A nonzero
			// integer is true. Any other node must be a boxed bool.
			if (pair_dict is string) {
				switch ((string)pair_dict) {
				case "true": return true;
				case "True": return true;
				case "1": return true;
				case "false": return false;
				default: return false;
				}
			} else if (pair_dict is int) {
				return (int)pair_dict != 0;
			} else if (pair_dict is System.Int64) {
				return (System.Int64)pair_dict != 0;
			} else if (pair_dict is System.Int32) {
				return (System.Int32)pair_dict != 0;
			} else if (pair_dict is System.Int16) {
				return (System.Int16)pair_dict != 0;
			} else {
				return (bool)pair_dict;
			}
		}
	}

	/// <summary>
	/// Pivots {"columns":["a","b"],"data":[[1,2],[3,4]]} into [{a:1,b:2},{a:3,b:4}]. A repeated
	/// column name keeps its first value. Each row needs at least as many cells as there are
	/// columns. Returns null when the input is not a map or lacks either key.
	/// </summary>
	public static List<object> ChangeFromat(object jsonData) {
		if (false == jsonData is Dictionary<string, object>) {
			return null;
		}
		Dictionary<string, object> apiData = jsonData as Dictionary<string, object>;

		if (true == apiData.ContainsKey("columns") && true == apiData.ContainsKey("data")) {
			List<object> convAPiData = new List<object>();

			List<object> columns = apiData["columns"] as List<object>;
			List<object> data = apiData["data"] as List<object>;

			foreach (object row in data) {
				List<object> col = row as List<object>;
				Dictionary<string, object> insDict = new Dictionary<string, object>();

				for (int i = 0; i < columns.Count; i++) {
					if (false == insDict.ContainsKey(columns[i] as string)) {
						insDict.Add(columns[i] as string, col[i]);
					}
				}
				convAPiData.Add(insDict);
			}

			return convAPiData;
		}
		return null;
	}
}
