// Stand-in for the Unity engine: Texture, Texture2D and RenderTexture. Nothing is drawn or decoded:
// a texture keeps its size, its pixels as a plain array, and the image file bytes it was loaded
// from. LoadImage reads the size from the PNG or JPEG header; EncodeToPNG gives those bytes back, or
// (for a texture made or written in code) builds a real PNG of its pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		byte[] m_File;

		Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			base.width = width;
			base.height = height;
		}

		static Texture2D s_White;
		public static Texture2D whiteTexture
		{
			get
			{
				if (s_White != null) return s_White;
				s_White = new Texture2D(4, 4) { name = "UnityWhite" };
				s_White.SetPixels(Array.ConvertAll(new Color[16], _ => Color.white));
				return s_White;
			}
		}

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); m_File = null; }

		Color[] Pixels => m_Pixels ??= new Color[width * height];

		public void Apply() { }

		/// <summary>Copies the active render target into the texture: nothing is drawn, so the pixels read are clear.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++) Pixels[(destY + y) * width + destX + x] = Color.clear;
			m_File = null;
		}

		public bool Resize(int width, int height)
		{
			base.width = width;
			base.height = height;
			m_Pixels = null;
			m_File = null;
			return true;
		}

		/// <summary>Takes a PNG or JPEG file: its size from the header, its bytes kept. False when it is neither.</summary>
		public bool LoadImage(byte[] data)
		{
			var size = ImageSize(data);
			if (size == null) return false;
			base.width = size.Value.w;
			base.height = size.Value.h;
			m_Pixels = null;
			m_File = data;
			return true;
		}

		static (int w, int h)? ImageSize(byte[] d)
		{
			if (d == null || d.Length < 24) return null;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') return (BigEndian(d, 16), BigEndian(d, 20));
			if (d[0] != 0xFF || d[1] != 0xD8) return null;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) return null;
				int marker = d[i + 1], len = (d[i + 2] << 8) | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) return ((d[i + 7] << 8) | d[i + 8], (d[i + 5] << 8) | d[i + 6]);
				i += 2 + len;
			}
			return null;
		}

		static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

		/// <summary>The PNG file loaded, else a PNG (RGBA, 8 bits) built from the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			if (m_File != null && m_File[0] == 0x89) return (byte[])m_File.Clone();
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = Pixels[y * width + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			PutBigEndian(ihdr, 0, width);
			PutBigEndian(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutBigEndian(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			var n = new byte[4];
			PutBigEndian(n, 0, data.Length);
			s.Write(n, 0, 4);
			s.Write(body, 0, body.Length);
			PutBigEndian(n, 0, (int)Crc32(body));
			s.Write(n, 0, 4);
		}

		/// <summary>CRC-32 (IEEE), as PNG chunks and Animator.StringToHash use it.</summary>
		internal static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (var b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
			}
			return ~crc;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }

		public void Release() { }
	}
}
