using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common read interface over JSON, database rows and editable trees; a value is a Map, an Array,
/// null, or a scalar read through the explicit casts.
/// </summary>
public abstract class AppData : CollectionBase {
	///NOTE 保存データで共通に使うキー
	public static class KEY {
		public const string CHARA_ID = "chara_id";
		public const string ITEM_ID = "item_id";
		public const string FLAG = "flag";
	}
	///NOTE Array,Map以外ではnull
	abstract public int? Count { get; }
	///NOTE Mapかどうか
	abstract public bool isMap { get; }
	///NOTE Arrayかどうか
	abstract public bool isArray { get; }
	///NOTE 中身が空か
	abstract public bool isNull { get; }
	///NOTE Mapかつキーが含まれているかのチェック
	abstract public bool ContainsKey(object key);
	///NOTE 文字列添字によるアクセス。Mapでしか使えない。
	abstract public AppData this[string idx] { get; set; }
	///NOTE 数値添字によるアクセス。Arrayでしか使えない。
	abstract public AppData this[int idx] { get; set; }

	/// <summary>
	/// A Map becomes a new Array of its values in enumeration order, and the keys are dropped; any
	/// non-Map is returned as is.
	/// </summary>
	virtual public AppData getArray{
		get{
			if (isMap == true) {
				AppData ary = TreeData.Array as AppData;
				foreach (KeyValuePair<System.Object, System.Object> pair in this) {
					// Index -1 appends on a TreeData array.
					ary[-1] = pair.Value as AppData;
				}
				return ary;
			}
			return this;
		}
	}

	public void GetData(string key, Action<AppData> act){
		if (ContainsKey(key) == true) {
			act(this[key]);
		}
	}

	abstract protected int Int { get; }
	abstract protected byte Byte { get; }
	abstract protected long Long { get; }
	abstract protected float Float { get; }
	abstract protected double Double { get; }
	abstract protected string String { get; }
	abstract protected bool Bool { get; }

	/// <summary>
	/// A plain value set into a Map or Array (data["key"] = 5) becomes a TreeData holding it. A bool
	/// is held as "1" or "0", the form the KVS reads back, so both the int read (GetBool) and the
	/// bool read of TreeData take it.
	/// </summary>
	public static implicit operator AppData(int value){ return new TreeData(value); }
	public static implicit operator AppData(float value){ return new TreeData(value); }
	public static implicit operator AppData(string value){ return new TreeData(value); }
	public static implicit operator AppData(bool value){ return new TreeData(value ? "1" : "0"); }

	/// <summary>
	/// A null reference maps to a sentinel (-1 for numbers, 0 for byte, null for string), which is
	/// not the same as a null node inside a non-null value.
	/// </summary>
	public static explicit operator int(AppData value){
		return value == null ? -1 : value.Int;
	}

	public static explicit operator byte(AppData value){
		return value == null ? (byte)0 : value.Byte;
	}

	public static explicit operator long(AppData value){
		return value == null ? -1 : value.Long;
	}

	public static explicit operator float(AppData value){
		return value == null ? -1 : value.Float;
	}

	public static explicit operator double(AppData value){
		return value == null ? -1 : value.Double;
	}

	public static explicit operator string(AppData value){
		return value == null ? null : value.String;
	}

	/// <summary>
	/// Unlike the other casts there is no null guard, so a null reference throws here.
	/// </summary>
	public static explicit operator bool(AppData value){
		return value.Bool;
	}

	/// <summary>
	/// Uses the current culture's date parsing, and a failed parse raises an AppError, which is
	/// logged and listed as a side effect.
	/// </summary>
	public static explicit operator DateTime(AppData value) {
		DateTime d = new DateTime();
		if (!DateTime.TryParse(value.String, out d)) {
			throw new AppException(AppError.FE11100, new FormatException("could not parse to DateTime '" + value.String + "'"));
		}
		return d;
	}
}
