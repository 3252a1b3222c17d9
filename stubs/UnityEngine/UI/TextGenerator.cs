// Stand-in for the Unity engine: text settings (TextAnchor, FontStyle, HorizontalWrapMode), Font and
// TextGenerator. No font is read: the generator lays text out as an estimate, a character being half
// the font size wide below U+0100 (Latin) and the full size otherwise (Japanese), a line
// fontSize x lineSpacing high, wrapping at any character when the width runs out. Best fit tries
// sizes from the largest down until the text fits the extents.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum HorizontalWrapMode { Wrap, Overflow }

	public sealed class Font : Object { }

	public struct UICharInfo
	{
		public Vector2 cursorPos;
	}

	public struct TextGenerationSettings
	{
		public int fontSize;
		public float lineSpacing;
		public bool richText;
		public float scaleFactor;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public HorizontalWrapMode horizontalOverflow;
		public Vector2 generationExtents;
	}

	public sealed class TextGenerator
	{
		readonly List<UICharInfo> m_Characters = new List<UICharInfo>();

		/// <summary>One entry a character plus one for the cursor after the last, as in Unity.</summary>
		public IList<UICharInfo> characters => m_Characters;
		public int characterCountVisible { get; private set; }
		public int lineCount { get; private set; }
		public int fontSizeUsedForBestFit { get; private set; }
		internal float width, height;

		public bool Populate(string str, TextGenerationSettings settings)
		{
			float scale = settings.scaleFactor > 0f ? settings.scaleFactor : 1f;
			var text = settings.richText ? Regex.Replace(str ?? "", "<[^<>]*>", "") : str ?? "";
			var extents = settings.generationExtents * scale;
			int size = Mathf.RoundToInt(settings.fontSize * scale);
			if (settings.resizeTextForBestFit)
			{
				int min = Mathf.RoundToInt(settings.resizeTextMinSize * scale);
				for (size = Mathf.RoundToInt(settings.resizeTextMaxSize * scale); size > min; size--)
				{
					Layout(text, size, settings, extents);
					if (width <= extents.x && height <= extents.y) break;
				}
			}
			Layout(text, size, settings, extents);
			fontSizeUsedForBestFit = size;
			return true;
		}

		void Layout(string text, int size, TextGenerationSettings settings, Vector2 extents)
		{
			bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && extents.x > 0f;
			float lineHeight = size * (settings.lineSpacing > 0f ? settings.lineSpacing : 1f);
			float x = 0f;
			m_Characters.Clear();
			lineCount = 1;
			width = 0f;
			foreach (var c in text)
			{
				float advance = c == '\n' ? 0f : c < '\u0100' ? size * 0.5f : size;
				if (wrap && x > 0f && x + advance > extents.x) { lineCount++; x = 0f; }
				m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, -(lineCount - 1) * lineHeight) });
				if (c == '\n') { lineCount++; x = 0f; continue; }
				x += advance;
				width = Mathf.Max(width, x);
			}
			m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, -(lineCount - 1) * lineHeight) });
			characterCountVisible = text.Length;
			height = lineCount * lineHeight;
		}
	}
}
