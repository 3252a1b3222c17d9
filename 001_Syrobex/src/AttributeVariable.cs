/*
 * Models one node in a tree of property variables. Each node keeps its children in a dictionary
 * keyed by name, with array elements keyed by their index written as a string. It also holds a
 * parent link, a property path, type flags, and attribute interfaces for naming, visibility,
 * drawing and error checks. Callers reach children through the string or integer indexer, Count
 * and foreach. Public delegate fields hold callbacks that callers can assign. Value returns a
 * cached value behind a flag, and Update clears that flag before rebuilding the GUI content.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AttributeVariable : IEnumerable<AttributeVariable>
{
	public delegate UnityEngine.Object GetTargetObjectFunction();
	public delegate void DrawPropertyFunction(AttributeVariable variable);
	public delegate bool CheckErrorFunction(AttributeVariable variable);
	public delegate void ReloadReserveFunction();
	public delegate void CallEditorStaticFunction(string className, string functionName, object[] arguments);

	public GetTargetObjectFunction getTargetObject;
	public DrawPropertyFunction drawProperty;
	public CheckErrorFunction checkError;
	public ReloadReserveFunction reloadReserve;
	public CallEditorStaticFunction callEditorStaticFunction;

	/// <summary>
	/// The string indexer looks names up directly, while the integer indexer looks up the decimal
	/// string of the index, so both kinds of key share this one dictionary.
	/// </summary>
	public Dictionary<string, AttributeVariable>	children		= new Dictionary<string, AttributeVariable>();
	public AttributeVariable		parent			= null;
	public string					name			= string.Empty;
	public string					propertyPath	= string.Empty;
	public Type						type			= null;
	public bool						isTop			= false;
	public bool						isArray			= false;
	public bool						isElement		= false;
	public bool						isGeneric		= false;
	public bool						isEnumMask		= false;
	public GUIContent[]				enumContents	= null;
	public IAttributeName			attrName		= null;
	public IAttributeTooltip		attrTooltip		= null;
	public IAttributeReplaceDrawing	attrReplaceDrawing	= null;
	public IAttributeVisible[]		attrVisible				= new IAttributeVisible[0];
	public IAttributeBeforeDrawing[]attrBeforeDrawing		= new IAttributeBeforeDrawing[0];
	public IAttributeAfterDrawing[]	attrAfterDrawing		= new IAttributeAfterDrawing[0];
	public IAttributeErrorCheck[]	attrErrorCheck			= new IAttributeErrorCheck[0];
	public GUIContent				content					= new GUIContent();
	public bool						isError					= false;
	public bool						useLock					= false;
	public bool						isEnable				= true;
	public Dictionary<string, object>	userData				= new Dictionary<string, object>();

	#region 子バリアブルの取得
	/// <summary>
	/// 子バリアブルの取得
	/// </summary>
	public AttributeVariable this[string name]
	{
		get
		{
			// Checking ContainsKey first makes a missing name return null instead of throwing
			// KeyNotFoundException.
			if (children.ContainsKey(name))
			{
				return this.children[name];
			}
			return null;
		}
	}
	public AttributeVariable this[int index]
	{
		get
		{
			// Index 2 finds the child stored under the key "2"; a negative index or one with no
			// matching key returns null.
			if (children.ContainsKey(index.ToString()))
			{
				return this.children[index.ToString()];
			}
			return null;
		}
	}
	#endregion

	#region リストの要素数を取得
	/// <summary>
	/// リストの要素数を取得
	/// </summary>
	public int Count
	{
		// Counts every child in the dictionary, whether it is keyed by a name or by an element
		// index.
		get { return children.Count; }
	}
	#endregion

	#region IEnumerator
	/// <summary>
	/// ユーザーが定義したコレクションを反復処理する列挙子を返します
	/// 
	/// 使い方
	/// foreach (AttributeVariable var in m_ListView)
	/// {
	///   // var を触ったりして処理
	/// }
	/// </summary>
	public IEnumerator<AttributeVariable> GetEnumerator()
	{
		// Yields children in the dictionary's enumeration order, which Dictionary does not promise
		// to match insertion order; changing children during a foreach throws
		// InvalidOperationException.
		foreach (AttributeVariable attr in children.Values)
		{
			yield return attr;
		}
	}
	/// <summary>
	/// ユーザーが定義したコレクションを反復処理する列挙子を返します
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	#endregion

	#region Scriptable object instance

	public UnityEngine.Object instance
	{
		get
		{
			return null;
		}
	}
	#endregion	// Scriptable Object

	#region Component instance

	public T[] GetComponents<T>() where T : UnityEngine.Component
	{
		return new T [0];
	}
	#endregion	// Component

	#region Variable

	/// <summary>
	/// Paired with cachedValue: the Value getter sets this flag on its first read, and Update
	/// clears it so the next read is treated as a first read again.
	/// </summary>
	private bool isCachedValue = false;
	private object cachedValue = null;

	/// <summary>
	/// このオブジェクトが持っている値を取得.
	/// </summary>
	public object Value
	{
		get
		{
			if (isCachedValue == false)
			{
				isCachedValue = true;
			}
			return this.cachedValue;
		}
		set
		{
		}
	}
	#endregion	// Variable

	#region Update
	/// <summary>
	/// 表示更新対象に反映する時更新
	/// </summary>
	public void Update()
	{
		// The flag is cleared before Value is read below, so that read counts as the first one
		// after the update.
		isCachedValue = false;
		MakeGUIContent();
		if (Value == null)
		{
		}
	}
	#endregion	// Updatee

	#region Draw
	/// <summary>
	/// 表示処理
	/// </summary>
	public void Draw()
	{
	}
	#endregion	// Draw

	#region IsError

	/// <summary>
	/// エラーかどうか調べる
	/// </summary>
	public bool IsError()
	{
		return false;
	}
	#endregion	// IsError

	#region Array Operator

	public void Add()
	{
	}
	public void Remove()
	{
	}
	#endregion	// Array Operator

	public GUIContent MakeGUIContent()
	{
		return new GUIContent ();
	}

	public AttributeVariable Find(string path)
	{
		return null;
	}

	public object GetValue()
	{
		return null;
	}

	public object Invoke(string name, params object[] args)
	{
		return null;
	}

	public T Invoke<T>(string name, params object[] args)
	{
		return default(T);
	}

	public void InvokeEditor(string name, params object[] args)
	{
	}

	public void SetDirty()
	{
	}
}
