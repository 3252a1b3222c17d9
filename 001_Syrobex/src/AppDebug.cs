/*
 * Filters, prints and keeps tagged log messages. Each Log, LogWarning, LogError and LogException
 * call turns a null tag into the Develop tag and asks IsLog whether the level meets that tag's
 * minimum. A message that passes is stored through Keep and then handed to Unity's Debug output.
 * Kept lines live in a per-tag list capped at KEEP_LINES, and a lock on that dictionary guards
 * them; GetLogText and ResetLogText read and clear them under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ログ出力.
/// ログはタグ（"Develop"、"File"、"Async"、"AppData" など機能の名前）を付けて出し、タグごとの
/// 最低レベルで絞り込む（filter に無いタグは defaultLevel、None はそのタグを出さない）。
/// 重い出力は IsLog で先に確かめる。出したログはタグごとに保持し、デバッグ画面が GetLogText で読む。
/// </summary>
public static class AppDebug
{
	/// <summary>
	/// The order is significant: IsLog compares levels numerically, so Log &lt; Warning &lt; Error,
	/// and None sits highest, which means a tag whose minimum is None lets nothing through.
	/// </summary>
	public enum LogLevel
	{
		Log,
		Warning,
		Error,
		None,
	}

	/// <summary>開発用のタグ. タグを付けないログもこのタグになる.</summary>
	public const string DEVELOP_TAG = "Develop";

	/// <summary>
	/// タグ名. コードは同じタグを LogTag、Category、Type、DebugType、TraceLv、FILTER、LogType の名前で書く.
	/// </summary>
	public class LogTag
	{
		public const string Develop = DEVELOP_TAG;
		protected LogTag() { }
	}
	/// <summary>
	/// These subclasses add nothing of their own; each exposes the inherited Develop constant under
	/// another name.
	/// </summary>
	public sealed class Category : LogTag { }
	public sealed class Type : LogTag { }
	public sealed class DebugType : LogTag { }
	public sealed class TraceLv : LogTag { }
	public sealed class FILTER : LogTag { }
	public sealed class LogType : LogTag { }

	/// <summary>filter に無いタグの最低レベル. リリースビルドではエラーだけ.</summary>
	public static LogLevel defaultLevel = Debug.isDebugBuild ? LogLevel.Log : LogLevel.Error;

	/// <summary>タグごとの最低レベル.</summary>
	public static readonly Dictionary<string, LogLevel> filter = new Dictionary<string, LogLevel>();

	/// <summary>タグごとに保持するログの行数.</summary>
	const int KEEP_LINES = 1000;

	/// <summary>
	/// Maps a tag to its kept lines, each paired with its level so GetLogText can filter by level
	/// later.
	/// </summary>
	static readonly Dictionary<string, List<KeyValuePair<LogLevel, string>>> logText = new Dictionary<string, List<KeyValuePair<LogLevel, string>>>();

	/// <summary>
	/// そのタグとレベルのログが出力されるか.
	/// </summary>
	public static bool IsLog(string tag, LogLevel level)
	{
		LogLevel min;
		if (!filter.TryGetValue(tag ?? DEVELOP_TAG, out min))
		{
			min = defaultLevel;
		}
		// Example: with defaultLevel Error and no filter entry for "File", a Warning gives Warning
		// >= Error, which is false, so it is dropped, while an Error passes.
		return level != LogLevel.None && level >= min;
	}

	public static void Log(object message, string tag = DEVELOP_TAG)
	{
		Write(LogLevel.Log, message, tag);
	}

	public static void LogWarning(object message, string tag = DEVELOP_TAG)
	{
		Write(LogLevel.Warning, message, tag);
	}

	public static void LogError(object message, string tag = DEVELOP_TAG)
	{
		Write(LogLevel.Error, message, tag);
	}

	public static void LogException(Exception exception, string tag = DEVELOP_TAG)
	{
		tag = tag ?? DEVELOP_TAG;
		if (!IsLog(tag, LogLevel.Error))
		{
			return;
		}
		// The kept text lacks the "[tag] " prefix that Write adds, and Unity receives the
		// exception object itself rather than the string.
		Keep(LogLevel.Error, tag, exception.ToString());
		Debug.LogException(exception);
	}

	/// <summary>
	/// 保持しているそのタグのログのうち、指定レベル以上のものを古い順に改行でつないで返す.
	/// </summary>
	public static string GetLogText(LogLevel level, string tag)
	{
		lock (logText)
		{
			List<KeyValuePair<LogLevel, string>> lines;
			if (!logText.TryGetValue(tag, out lines))
			{
				return string.Empty;
			}
			// Lines are in insertion order, so the oldest kept line comes first; the query runs
			// inside the lock, so a concurrent Keep cannot change the list mid-join.
			return string.Join("\n", lines.Where(l => l.Key >= level).Select(l => l.Value));
		}
	}

	/// <summary>
	/// 保持しているそのタグのログを消す.
	/// </summary>
	public static void ResetLogText(string tag)
	{
		lock (logText)
		{
			logText.Remove(tag);
		}
	}

	static void Write(LogLevel level, object message, string tag)
	{
		tag = tag ?? DEVELOP_TAG;
		if (!IsLog(tag, level))
		{
			return;
		}
		var text = "[" + tag + "] " + (message ?? "Null");
		Keep(level, tag, text);
		switch (level)
		{
			case LogLevel.Warning:
				Debug.LogWarning(text);
				break;
			case LogLevel.Error:
				Debug.LogError(text);
				break;
			default:
				Debug.Log(text);
				break;
		}
	}

	/// <summary>
	/// ログはスレッドからも出るので、保持は排他する.
	/// </summary>
	static void Keep(LogLevel level, string tag, string text)
	{
		lock (logText)
		{
			List<KeyValuePair<LogLevel, string>> lines;
			if (!logText.TryGetValue(tag, out lines))
			{
				lines = new List<KeyValuePair<LogLevel, string>>();
				logText.Add(tag, lines);
			}
			if (lines.Count >= KEEP_LINES)
			{
				// Once the cap is reached the oldest line is dropped before the new one is added,
				// so each tag holds at most KEEP_LINES entries.
				lines.RemoveAt(0);
			}
			lines.Add(new KeyValuePair<LogLevel, string>(level, text));
		}
	}
}
