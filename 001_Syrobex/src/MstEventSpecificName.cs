/*
 * Builds two index-keyed tables in the constructor from six name keys and six format keys, where
 * index i matches NAME_KEYS[i] and FORMAT_KEYS[i]. GetName and GetValue read only those tables. An
 * unknown index or a missing format falls back to empty text or the plain number.
 */
using System.Collections.Generic;

/// <summary>
/// イベント特効の表示名マスタ(m_event_specific_name)の一行。MstEventSpecificCardGroup の
/// 6つの値(ValueIndex の順: ptアップ率、boost_value_1〜5)それぞれの名前と値の書式を持つ。
/// </summary>
public class MstEventSpecificName
{
	// 値の順に並べた名前と書式の列
	private static readonly string[] NAME_KEYS = { "event_point_percent_name", "boost_name_1", "boost_name_2", "boost_name_3", "boost_name_4", "boost_name_5" };
	private static readonly string[] FORMAT_KEYS = { "event_point_percent_format", "boost_format_1", "boost_format_2", "boost_format_3", "boost_format_4", "boost_format_5" };

	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ

	/// <summary>
	/// 値の番号→名前。名前が無い番号は空文字。
	/// </summary>
	public IDictionary<int, string> dicBoost { get; private set; }
	// 値の番号→書式({0}に値が入る)
	private IDictionary<int, string> dicFormat = new Dictionary<int, string>();

	public MstEventSpecificName( AppData appData )
	{
		this.appData = appData;
		dicBoost = new Dictionary<int, string>();
		for ( int i = 0; i < NAME_KEYS.Length; i++ )
		{
			// A missing or null name becomes empty, so each index from 0 to 5 has a non-null name.
			dicBoost.Add( i, appData.ContainsKey( NAME_KEYS[i] ) ? (string)appData[ NAME_KEYS[i] ] ?? string.Empty : string.Empty );
			// A missing format is stored as null, and GetValue then prints the bare number.
			dicFormat.Add( i, appData.ContainsKey( FORMAT_KEYS[i] ) ? (string)appData[ FORMAT_KEYS[i] ] : null );
		}
	}

	// 名前
	public string GetName( int index )
	{
		return dicBoost.ContainsKey( index ) ? dicBoost[index] : string.Empty;
	}

	/// <summary>
	/// 値を表示用の文字列にする。書式が無ければ数字のまま。
	/// </summary>
	public string GetValue( int index, int value )
	{
		string format = dicFormat.ContainsKey( index ) ? dicFormat[index] : null;
		// With format "{0}%" and value 15 this returns "15%"; with no format it returns "15".
		return string.IsNullOrEmpty( format ) ? value.ToString() : string.Format( format, value );
	}

	public string GetValue( MstEventSpecificCardGroup.ValueIndex index, int value )
	{
		return GetValue( (int)index, value );
	}
}
