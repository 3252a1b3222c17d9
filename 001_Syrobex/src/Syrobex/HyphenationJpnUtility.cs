/*
 * Rebuilds a message line by line, measuring each character with a TextGenerator set up from the
 * Text's own settings, and breaks before the character that would overflow the width. Up to two
 * line-start-forbidden characters may hang past the width, and trailing line-end-forbidden
 * characters move down. Existing breaks reset the line, and tags pass through unmeasured when the
 * Text supports rich text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Syrobex
{
	/// <summary>
	/// 日本語の禁則処理つき改行
	/// テキストの幅に収まるように改行（Environment.NewLine）を入れる。
	/// 行頭に来てはいけない文字（、。」ゃ ー など）は前の行の末尾にぶら下げ、
	/// 行末に来てはいけない文字（「（ など）は次の行へ送る。リッチテキストのタグは幅に数えない。
	/// </summary>
	public static class HyphenationJpnUtility
	{
		/// <summary>行頭禁則文字</summary>
		const string NOT_HEAD = "、。，．,.・：；:;？！?!ー―～…‥）］｝〕〉》」』】)]}ゝゞヽヾぁぃぅぇぉっゃゅょゎゕゖァィゥェォッャュョヮヵヶ々〻";
		/// <summary>行末禁則文字</summary>
		const string NOT_TAIL = "（［｛〔〈《「『【([{";
		/// <summary>ぶら下げる文字数の上限</summary>
		const int HANG_MAX = 2;

		/// <summary>
		/// message を text の文字の大きさで width の幅に収まるように改行したものを返す
		/// </summary>
		public static string GetFormatedText(Text text, string message, float width)
		{
			if (null == text || string.IsNullOrEmpty(message) || width <= 0f)
			{
				return message;
			}

			var settings = text.GetGenerationSettings(Vector2.zero);
			// With rich text off and overflow on, a single character is measured literally and
			// never wraps.
			settings.richText = false;
			settings.horizontalOverflow = HorizontalWrapMode.Overflow;
			var generator = new TextGenerator();
			var advances = new Dictionary<char, float>();

			var result = new StringBuilder();
			var line = new StringBuilder();
			float lineWidth = 0f;
			int hang = 0;
			for (int i = 0; i < message.Length; i++)
			{
				char c = message[i];
				// タグはそのまま写す
				int tagEnd = (c == '<' && text.supportRichText) ? message.IndexOf('>', i) : -1;
				if (tagEnd > i)
				{
					line.Append(message, i, tagEnd - i + 1);
					i = tagEnd;
					continue;
				}
				if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < message.Length && message[i + 1] == '\n') i++;
					result.Append(line).Append(Environment.NewLine);
					line.Length = 0;
					lineWidth = 0f;
					hang = 0;
					continue;
				}

				float advance;
				if (!advances.TryGetValue(c, out advance))
				{
					generator.Populate(c.ToString(), settings);
					// One character gives two cursor positions, before and after it; their
					// difference over pixelsPerUnit is its width, cached per character.
					advance = generator.characters[1].cursorPos.x - generator.characters[0].cursorPos.x;
					advance /= text.pixelsPerUnit;
					advances[c] = advance;
				}

				// Requiring lineWidth above zero lets a character wider than width still sit alone
				// on a line.
				if (lineWidth + advance > width && lineWidth > 0f)
				{
					if (0 <= NOT_HEAD.IndexOf(c) && hang < HANG_MAX)
					{
						// 前の行にぶら下げる
						line.Append(c);
						lineWidth += advance;
						hang++;
						continue;
					}

					// 行末の禁則文字は次の行へ送る（行が空になるときは送らない）
					int keep = line.Length;
					while (keep > 1 && 0 <= NOT_TAIL.IndexOf(line[keep - 1])) keep--;
					string next = line.ToString(keep, line.Length - keep);
					result.Append(line.ToString(0, keep)).Append(Environment.NewLine);
					line.Length = 0;
					line.Append(next);
					lineWidth = 0f;
					foreach (char n in next)
					{
						// Carried characters were measured earlier, so their widths are already
						// cached.
						lineWidth += advances[n];
					}
					hang = 0;
				}
				line.Append(c);
				lineWidth += advance;
			}
			return result.Append(line).ToString();
		}
	}
}
