using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アセットバンドルに依存しており復元しづらいアセットを格納するScriptableObjectの基底
/// </summary>
public class AssetBundleRestore : ScriptableObject
{
	/// <summary>
	/// 復元するフォント配列
	/// </summary>
	public Font[] restoreFontArray;

	/// <summary>
	/// フォント名とIDのDictionary
	/// </summary>
	Dictionary<string, int> fontDictionary;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		//初期化しながらフォント名とIDの辞書を登録
		fontDictionary = new Dictionary<string, int>();
		// With no array assigned the dictionary stays empty, so GetFont returns null for every
		// name.
		if (restoreFontArray == null)
		{
			return;
		}

		for (int i = 0; i < restoreFontArray.Length; ++i)
		{
			string fontName = restoreFontArray[i].name;
			// Dictionary.Add throws on a repeated font name, so names in the array must be unique.
			this.fontDictionary.Add(fontName, i);
		}
	}

	/// <summary>
	/// 辞書に登録したフォント名からフォントを取得する
	/// </summary>
	/// <returns>The font.</returns>
	/// <param name="fontName">Font name.</param>
	public Font GetFont( string fontName )
	{
		if (fontDictionary.ContainsKey(fontName))
		{
			return restoreFontArray[fontDictionary[fontName]];
		}

		return null;
	}
}
