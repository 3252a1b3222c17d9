/*
 * Small shared helpers. They compute MD5 hex digests of bytes or of UTF-8 text, make a per-call
 * token by hashing the current time ticks with a new GUID, and look up a dictionary value,
 * returning the type's default when the dictionary is null or the key is missing.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 汎用ユーティリティ
/// </summary>
public static class Util
{
	/// <summary>
	/// MD5 を小文字16進の文字列で返す
	/// </summary>
	public static string GetMD5Value(byte[] bytes)
	{
		using (var md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(bytes);
			var sb = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				// Format "x2" writes each byte as two lowercase hex digits, so a 16-byte MD5 hash
				// becomes 32 characters.
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// 文字列(UTF-8)の MD5
	/// </summary>
	public static string GetMD5Value(string text)
	{
		return GetMD5Value(Encoding.UTF8.GetBytes(text));
	}

	/// <summary>
	/// 通信一件ごとのトークン。時刻と乱数から作るので呼ぶたびに違う値になる。
	/// </summary>
	public static string GetTokenToken()
	{
		return GetMD5Value(DateTime.Now.Ticks + ":" + Guid.NewGuid().ToString());
	}

	/// <summary>
	/// 辞書からキーの値を取り出す。辞書が無い・キーが無い場合は既定値(null)
	/// </summary>
	public static TValue GetDictData<TKey, TValue>(IDictionary<TKey, TValue> dict, TKey key)
	{
		TValue value;
		if (dict != null && dict.TryGetValue(key, out value))
		{
			return value;
		}
		// The default is null for reference types and 0 for numeric types.
		return default(TValue);
	}
}
