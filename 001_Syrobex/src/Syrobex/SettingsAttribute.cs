/*
 * Metadata placed on a settings class; Inherited = false means a subclass does not pick up its
 * base class's title, description or order.
 */
using System;

namespace Syrobex
{
	/// <summary>
	/// 設定アセットのクラスに付ける、設定の名前・説明・並び順.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class SettingsAttribute : Attribute
	{
		public readonly string title;
		public readonly string description;
		public readonly int order;

		public SettingsAttribute(string title, string description, int order)
		{
			this.title = title;
			this.description = description;
			this.order = order;
		}
	}
}
