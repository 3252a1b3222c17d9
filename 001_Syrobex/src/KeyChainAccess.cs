/*
 * Keeps each value in two places: in PlayerPrefs under KEYCHAIN_ plus the key, and under the bare
 * key in a JSON object file in the persistent data folder. The file copy can still be there after
 * PlayerPrefs is cleared. Every set or delete reads the whole file, changes one entry and writes
 * the whole file back. CheckOnlyKeyChain detects a value that exists only in the file, and
 * ReSaveKeyChain copies it back into PlayerPrefs.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 端末のキーチェーンへのアクセス. 値はアプリのデータ（PlayerPrefs）と端末のキーチェーンの両方に置く.
/// キーチェーンはアプリのデータを消しても残るので、キーチェーンにだけある値は以前この端末で遊んだ印になる.
/// キーチェーンは永続フォルダの keychain.json（アプリの一時フォルダ Temp/ の外）.
/// </summary>
public static class KeyChainAccess
{
	private const string PREFS_PREFIX = "KEYCHAIN_";

	private static string keyChainPath
	{
		get { return Path.Combine(Application.persistentDataPath, "keychain.json"); }
	}

	/// <summary>アプリのデータにある値. 無ければ空文字.</summary>
	public static string BindGetKeyChainUser(string key)
	{
		return PlayerPrefs.GetString(PREFS_PREFIX + key, string.Empty);
	}

	public static void BindSetKeyChainUser(string key, string value)
	{
		PlayerPrefs.SetString(PREFS_PREFIX + key, value);
		PlayerPrefs.Save();
		var keyChain = ReadKeyChain();
		keyChain[key] = value;
		WriteKeyChain(keyChain);
	}

	public static void BindDeleteKeyChainUser(string key)
	{
		PlayerPrefs.DeleteKey(PREFS_PREFIX + key);
		var keyChain = ReadKeyChain();
		// The file is rewritten only when the key was actually present.
		if (keyChain.Remove(key))
		{
			WriteKeyChain(keyChain);
		}
	}

	/// <summary>
	/// キーチェーンにだけ値がある（アプリのデータには無い）か.
	/// </summary>
	public static bool CheckOnlyKeyChain(string key)
	{
		object value;
		// True only when PlayerPrefs has no non-empty value and the file holds a non-empty string;
		// a non-string JSON value counts as absent.
		return string.IsNullOrEmpty(BindGetKeyChainUser(key))
			&& ReadKeyChain().TryGetValue(key, out value) && !string.IsNullOrEmpty(value as string);
	}

	/// <summary>
	/// キーチェーンの値をアプリのデータに戻す.
	/// </summary>
	public static void ReSaveKeyChain(string key)
	{
		object value;
		if (ReadKeyChain().TryGetValue(key, out value) && value is string)
		{
			PlayerPrefs.SetString(PREFS_PREFIX + key, (string)value);
			PlayerPrefs.Save();
		}
	}

	private static Dictionary<string, object> ReadKeyChain()
	{
		if (File.Exists(keyChainPath))
		{
			// JSON that is not an object gives null from the cast, and the keychain is then
			// treated as empty.
			var data = MiniJSON.Json.Deserialize(File.ReadAllText(keyChainPath)) as Dictionary<string, object>;
			if (data != null)
			{
				return data;
			}
		}
		return new Dictionary<string, object>();
	}

	private static void WriteKeyChain(Dictionary<string, object> keyChain)
	{
		File.WriteAllText(keyChainPath, MiniJSON.Json.Serialize(keyChain));
	}
}
