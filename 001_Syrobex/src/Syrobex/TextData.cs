/*
 * Static registry that maps a caller-chosen name to a TextAsset from Resources; IsLoaded checks
 * the name, not the path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// テキストデータ(Resources の TextAsset)を名前毎に読み込んで持つ。
	/// 読み込み済みかどうかで、テキストマスタを引いてよいかを判断する。
	/// </summary>
	public static class TextData
	{
		// 名前→読み込んだテキスト
		private static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();

		public static bool IsLoaded( string name )
		{
			return loaded.ContainsKey( name );
		}

		/// <summary>
		/// path のテキストを読み込み name で登録する。無ければ登録しない。
		/// </summary>
		public static void Load( string path, string name )
		{
			TextAsset asset = Resources.Load<TextAsset>( path );
			if ( asset == null )
			{
				AppDebug.LogWarning( "TextData not found: " + path, "Develop" );
				return;
			}
			// Assigning through the indexer replaces any earlier asset stored under the same name;
			// a missing path leaves an earlier asset in place.
			loaded[name] = asset;
		}
	}
}
