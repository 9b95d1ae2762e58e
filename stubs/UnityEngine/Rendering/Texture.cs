// Stand-in for Unity's Texture and Texture2D (UnityEngine): real pixels (bottom row first), Resize, PackTextures into a grid, EncodeToPNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
		int _width, _height;
		Color[] _pixels;

		public Texture2D(int width, int height) { _width = Math.Max(1, width); _height = Math.Max(1, height); }

		Color[] Pixels
		{
			get
			{
				if (_pixels == null)
				{
					_pixels = new Color[_width * _height];
					Color grey = new Color(205f / 255f, 205f / 255f, 205f / 255f, 205f / 255f);
					for (int i = 0; i < _pixels.Length; i++) _pixels[i] = grey;
				}
				return _pixels;
			}
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped in this stub; Unity clamps or repeats them
		/// according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return Pixels[Mathf.Clamp(y, 0, _height - 1) * _width + Mathf.Clamp(x, 0, _width - 1)]; }
		public bool Resize(int width, int height)
		{
			if (width <= 0 || height <= 0) return false;
			_width = width; _height = height; _pixels = null;
			return true;
		}

		public Rect[] PackTextures(Texture2D[] textures, int padding) { return PackTextures(textures, padding, 2048, false); }
		/// <summary>
		/// makeNoLongerReadable is ignored in this stub, so the atlas stays readable; in Unity,
		/// true makes the atlas's pixels no longer readable by script.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			int n = textures.Length;
			if (n == 0) { Resize(1, 1); return new Rect[0]; }
			int cols = (int)Math.Ceiling(Math.Sqrt(n)), rows = (n + cols - 1) / cols, cellW = 1, cellH = 1;
			foreach (Texture2D t in textures) if (t != null) { cellW = Math.Max(cellW, t._width + padding); cellH = Math.Max(cellH, t._height + padding); }
			float scale = Math.Min(1f, Math.Min((float)maximumAtlasSize / (cols * cellW), (float)maximumAtlasSize / (rows * cellH)));
			int w = Math.Max(1, (int)(cols * cellW * scale)), h = Math.Max(1, (int)(rows * cellH * scale));
			Resize(w, h);
			Color[] px = new Color[w * h];
			Rect[] rects = new Rect[n];
			for (int k = 0; k < n; k++)
			{
				Texture2D t = textures[k];
				int x0 = (int)((k % cols) * cellW * scale), y0 = (int)((k / cols) * cellH * scale);
				int tw = t != null ? Math.Max(1, (int)(t._width * scale)) : 0, th = t != null ? Math.Max(1, (int)(t._height * scale)) : 0;
				for (int y = 0; y < th; y++)
					for (int x = 0; x < tw; x++)
						if (x0 + x < w && y0 + y < h) px[(y0 + y) * w + x0 + x] = t.GetPixel((int)(x / scale), (int)(y / scale));
				rects[k] = new Rect((float)x0 / w, (float)y0 / h, (float)tw / w, (float)th / h);
			}
			_pixels = px;
			return rects;
		}

		public byte[] EncodeToPNG() { return Png.Encode(Pixels, _width, _height); }
	}

	// A minimal PNG writer: 8-bit RGBA, no filtering, zlib stream, CRC32 per chunk.
	internal static class Png
	{
		static uint[] crcTable;

		internal static byte[] Encode(Color[] pixels, int width, int height)
		{
			byte[] raw = new byte[height * (width * 4 + 1)];
			int o = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[o++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			Put(ihdr, 0, (uint)width); Put(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Put(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			Put(tail, 0, crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte[] b, int start, int count)
		{
			if (crcTable == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				crcTable = t;
			}
			for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}
}
