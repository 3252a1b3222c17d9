using System;
using UnityEngine;

/// <summary>
/// インスペクタに出すフィールドの表示名. [DisplayName("...")] とも [DisplayNameAttribute("...")] とも書く.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class DisplayNameAttribute : PropertyAttribute
{
	public readonly string name;

	public DisplayNameAttribute(string name)
	{
		this.name = name;
	}
}
