// Stand-in for the Unity engine: textures (Texture2D keeps its pixels, encodes and reads PNG), RenderTexture, Sprite, Font.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7, R8 = 16 }

	public class Texture : Object {
		protected int m_width, m_height;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public class Texture2D : Texture {
		Color[] pixels;
		readonly Dictionary<int, Color[]> mips = new Dictionary<int, Color[]>();
		internal byte[] loadedBytes;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.format = format; Resize(width, height);
		}
		public TextureFormat format { get; private set; }
		bool Resize(int w, int h) {
			m_width = Math.Max(1, w); m_height = Math.Max(1, h); mips.Clear();
			pixels = new Color[m_width * m_height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
			return true;
		}
		int MipW(int m) { return Math.Max(1, m_width >> m); }
		int MipH(int m) { return Math.Max(1, m_height >> m); }
		public Color[] GetPixels() { return GetPixels(0); }
		public Color[] GetPixels(int miplevel) {
			if (miplevel == 0) return (Color[])pixels.Clone();
			Color[] m;
			if (mips.TryGetValue(miplevel, out m)) return (Color[])m.Clone();
			int w = MipW(miplevel), h = MipH(miplevel), f = 1 << miplevel;
			m = new Color[w * h];
			for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) {
				Color sum = Color.clear; int n = 0;
				for (int j = y * f; j < Math.Min(m_height, y * f + f); j++)
					for (int i = x * f; i < Math.Min(m_width, x * f + f); i++) { sum += pixels[j * m_width + i]; n++; }
				m[y * w + x] = n > 0 ? sum / n : Color.clear;
			}
			return m;
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
		public void SetPixels(Color[] colors, int miplevel) {
			if (colors.Length < MipW(miplevel) * MipH(miplevel)) throw new ArgumentException("Array size must be at least width*height");
			if (miplevel == 0) Array.Copy(colors, pixels, pixels.Length);
			else mips[miplevel] = (Color[])colors.Clone();
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		static int Wrap(int v, int size) { return v < 0 ? 0 : v >= size ? size - 1 : v; }
		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here; Unity clamps or repeats
		/// them by the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Wrap(y, m_height) * m_width + Wrap(x, m_width)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) pixels[y * m_width + x] = c; }
		public Color GetPixelBilinear(float u, float v) {
			float fx = u * m_width - 0.5f, fy = v * m_height - 0.5f;
			int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
			float tx = fx - x, ty = fy - y;
			return Color.Lerp(Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx), Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx), ty);
		}
		public void Apply() { Apply(true, false); }
		public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }
		/// <summary>
		/// Only drops mip levels stored by SetPixels, so GetPixels averages them from level 0
		/// again; unlike Unity, nothing is uploaded to the GPU, and makeNoLongerReadable is
		/// ignored, so the pixels stay readable.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (updateMipmaps) mips.Clear(); }
		// Nothing is rendered, so the area read from the active render target comes back black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) {
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
		}
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			for (int y = m_height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < m_width; x++) {
					Color32 c = pixels[y * m_width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13]; BE(ihdr, 0, (uint)m_width); BE(ihdr, 4, (uint)m_height); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", Zlib(raw.ToArray()));
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Takes PNG (8-bit grey, RGB, grey+alpha or RGBA, not interlaced) pixels; for other images only the size.
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		/// <summary>
		/// markNonReadable is ignored here, so the pixels stay readable, where Unity would drop the
		/// CPU copy.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable) {
			loadedBytes = data;
			if (data == null || data.Length < 24) return false;
			if (data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71) return DecodePng(data);
			if (data[0] == 0xFF && data[1] == 0xD8) {
				for (int i = 2; i + 9 < data.Length; ) {
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC2) { Resize(data[i + 7] << 8 | data[i + 8], data[i + 5] << 8 | data[i + 6]); return true; }
					i += 2 + len;
				}
			}
			return false;
		}
		bool DecodePng(byte[] d) {
			int w = 0, h = 0, depth = 0, type = 0, interlace = 0; var idat = new MemoryStream();
			for (int p = 8; p + 8 <= d.Length; ) {
				int len = (int)RBE(d, p); string t = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
				if (t == "IHDR") { w = (int)RBE(d, p + 8); h = (int)RBE(d, p + 12); depth = d[p + 16]; type = d[p + 17]; interlace = d[p + 20]; }
				else if (t == "IDAT") idat.Write(d, p + 8, len);
				else if (t == "IEND") break;
				p += 12 + len;
			}
			if (w <= 0 || h <= 0) return false;
			Resize(w, h);
			int bpp = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (depth != 8 || bpp == 0 || interlace != 0 || idat.Length < 2) return true;
			var raw = new MemoryStream();
			using (var z = new DeflateStream(new MemoryStream(idat.ToArray(), 2, (int)idat.Length - 2), CompressionMode.Decompress)) z.CopyTo(raw);
			byte[] r = raw.ToArray(); int stride = w * bpp;
			if (r.Length < h * (stride + 1)) return true;
			var prev = new byte[stride]; var cur = new byte[stride];
			for (int y = 0; y < h; y++) {
				int f = r[y * (stride + 1)]; Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++) {
					int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
					cur[i] = (byte)(cur[i] + pred);
				}
				for (int x = 0; x < w; x++) {
					int o = x * bpp; byte R, G, B, A = 255;
					if (bpp <= 2) { R = G = B = cur[o]; if (bpp == 2) A = cur[o + 1]; }
					else { R = cur[o]; G = cur[o + 1]; B = cur[o + 2]; if (bpp == 4) A = cur[o + 3]; }
					pixels[(h - 1 - y) * w + x] = new Color32(R, G, B, A);
				}
				var t = prev; prev = cur; cur = t;
			}
			return true;
		}
		static int Paeth(int a, int b, int c) { int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c); return pa <= pb && pa <= pc ? a : pb <= pc ? b : c; }
		static uint RBE(byte[] d, int o) { return (uint)(d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]); }
		static void BE(byte[] d, int o, uint v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
		static byte[] Zlib(byte[] data) {
			var ms = new MemoryStream(); ms.WriteByte(0x78); ms.WriteByte(0x9C);
			using (var z = new DeflateStream(ms, CompressionMode.Compress, true)) z.Write(data, 0, data.Length);
			uint a = 1, b = 0; foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
			var t = new byte[4]; BE(t, 0, b << 16 | a); ms.Write(t, 0, 4);
			return ms.ToArray();
		}
		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data) {
			if (crcTable == null) {
				var tbl = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; tbl[n] = c; }
				crcTable = tbl;
			}
			var head = new byte[8]; BE(head, 0, (uint)data.Length); System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
			foreach (byte x in data) crc = crcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
			var t = new byte[4]; BE(t, 0, crc ^ 0xFFFFFFFF); s.Write(t, 0, 4);
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_width = width; m_height = height; this.depth = depth; this.format = format; }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		/// <summary>
		/// Always reports success and allocates nothing; Unity creates the GPU texture here, and
		/// Release frees it.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		float pixelsPerUnit;
		public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	public class Font : Object {
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
	}
}
