/*
 * Static helpers for files and folders. They turn image bytes into a named texture, create the
 * folder a file path needs, empty a folder while sparing chosen entries, remove one subfolder, and
 * hash or UTF-8 encode data. The methods share no state, and only DirDelete uses another method
 * here (IsKeepPath).
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// ファイル・ディレクトリ操作のユーティリティ
/// </summary>
public static class UtilFile
{
	/// <summary>
	/// 画像のバイト列(PNG/JPG)からテクスチャを作る。読めない場合は null
	/// </summary>
	public static Texture2D ConversionTexture(byte[] bytes, string name)
	{
		if (bytes == null || bytes.Length == 0)
		{
			return null;
		}
		// The 2x2 size is a placeholder, because LoadImage resizes the texture to the image when
		// it succeeds.
		var texture = new Texture2D(2, 2);
		if (!texture.LoadImage(bytes))
		{
			AppDebug.LogWarning("ConversionTexture: not an image " + name, "File");
			return null;
		}
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// ファイルパスの置き場所となるディレクトリを作る(既にあれば何もしない)
	/// </summary>
	public static void MakeDirectory(string filePath)
	{
		string dir = Path.GetDirectoryName(filePath);
		// A bare file name has no directory part, so nothing is created for it.
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
	}

	/// <summary>
	/// dir 以下を削除する。notDeletePaths に挙げたパス(ファイル・ディレクトリ)は残す
	/// </summary>
	public static void DirDelete(string dir, string[] notDeletePaths)
	{
		if (!Directory.Exists(dir))
		{
			return;
		}
		// Only the direct entries of dir are matched against the keep list, so a kept file inside
		// a subfolder that is not kept is deleted along with that subfolder.
		foreach (string path in Directory.GetFileSystemEntries(dir))
		{
			if (IsKeepPath(path, notDeletePaths))
			{
				continue;
			}
			// When one entry fails, the error is logged and the loop goes on with the remaining
			// entries.
			try
			{
				if (Directory.Exists(path))
				{
					Directory.Delete(path, true);
				}
				else
				{
					File.Delete(path);
				}
			}
			catch (Exception e)
			{
				AppDebug.LogError(e.Message, "File");
			}
		}
	}

	private static bool IsKeepPath(string path, string[] notDeletePaths)
	{
		if (notDeletePaths == null)
		{
			return false;
		}
		// Both sides are made absolute and lose trailing separators, so a kept "data/keep/"
		// matches the listed entry "data/keep". The string comparison is exact.
		string full = Path.GetFullPath(path).TrimEnd('/', '\\');
		foreach (string keep in notDeletePaths)
		{
			if (!string.IsNullOrEmpty(keep) && Path.GetFullPath(keep).TrimEnd('/', '\\') == full)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// dir 直下の target ディレクトリを丸ごと削除する
	/// </summary>
	public static void TargetDirDelete(string dir, string target)
	{
		string path = Path.Combine(dir, target);
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
	}

	public static string GetMD5Value(byte[] bytes)
	{
		return Util.GetMD5Value(bytes);
	}

	/// <summary>
	/// 文字列を UTF-8 のバイト列にする
	/// </summary>
	public static byte[] GetByteFromText(string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}
}
