// Stand-in for the Unity engine: Color, Color32 and ColorUtility with real math.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color blue => new Color(0f, 0f, 1f, 1f);
		public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
		public static Color cyan => new Color(0f, 1f, 1f, 1f);
		public static Color magenta => new Color(1f, 0f, 1f, 1f);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color grey => gray;
		public static Color clear => new Color(0f, 0f, 0f, 0f);

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }
		public static Color operator *(float f, Color a) { return a * f; }
		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		/// <summary>
		/// Both operators compare each channel exactly here, unlike Unity, whose == counts two
		/// colours as equal when they lie within a tiny distance of each other.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.Equals(b); }
		public static bool operator !=(Color a, Color b) { return !a.Equals(b); }

		public bool Equals(Color o) { return r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a); }
		public override bool Equals(object other) { return other is Color c && Equals(c); }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		static byte ToByte(float f) { return (byte)Mathf.Round(Mathf.Clamp01(f) * 255f); }

		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public static class ColorUtility
	{
		/// <summary>Reads "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name as HTML does.</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString)) return false;
			if (htmlString[0] != '#')
			{
				// This stub knows only these names and gives false for any other. Unity also reads
				// further names, such as orange, navy or lime.
				switch (htmlString.ToLowerInvariant())
				{
					case "red": color = Color.red; return true;
					case "cyan": color = Color.cyan; return true;
					case "blue": color = Color.blue; return true;
					case "yellow": color = new Color(1f, 1f, 0f); return true;
					case "green": color = new Color(0f, 0.5f, 0f); return true;
					case "white": color = Color.white; return true;
					case "black": color = Color.black; return true;
					case "gray": case "grey": color = Color.gray; return true;
					case "magenta": color = Color.magenta; return true;
					default: return false;
				}
			}
			var hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				var expanded = "";
				foreach (var ch in hex) expanded += new string(ch, 2);
				hex = expanded;
			}
			if (hex.Length != 6 && hex.Length != 8) return false;
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
		}
	}
}
