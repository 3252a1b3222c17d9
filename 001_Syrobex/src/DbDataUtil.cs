/*
 * Turns backslash escapes in text stored in the database back into the characters they stand for.
 */
using System.Text;

/// <summary>
/// DB(SQLite)に保存された値のユーティリティ
/// </summary>
public static class DbDataUtil
{
	/// <summary>
	/// DB の文字列を表示用に戻す。保存時にエスケープされた \n \r \t \" \\ を元の文字にする
	/// </summary>
	public static string Decode(string value)
	{
		// A string with no backslash is returned as it is, without building a new one.
		if (string.IsNullOrEmpty(value) || value.IndexOf('\\') < 0)
		{
			return value;
		}
		var sb = new StringBuilder(value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (c != '\\' || i + 1 >= value.Length)
			{
				sb.Append(c);
				continue;
			}
			char next = value[++i];
			switch (next)
			{
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case '"': sb.Append('"'); break;
			case '\\': sb.Append('\\'); break;
			// An unknown escape keeps both characters, and a final lone backslash is kept; two
			// backslashes followed by n give one backslash and n, since pairs are read left to
			// right.
			default: sb.Append(c).Append(next); break;
			}
		}
		return sb.ToString();
	}
}
