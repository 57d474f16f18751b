// Stand-in for the engine's textures and GUI text: blank pixel stores for the immediate-mode GUI; nothing is rendered.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}
	}

	public class Texture2D : Texture
	{
		static Texture2D white;
		static uint[] crcTable;

		readonly TextureFormat format;
		readonly byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}

		/// <summary>
		/// mipmap is ignored in this stub, which keeps one level of four bytes per pixel whatever
		/// the format, unlike Unity, which builds a mip chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new byte[width * height * 4];
		}

		public static Texture2D whiteTexture {
			get {
				if (white == null) {
					white = new Texture2D(4, 4);
					white.name = "UnityWhite";
					for (int i = 0; i < white.pixels.Length; i++)
						white.pixels[i] = 255;
				}
				return white;
			}
		}

		// Nothing is rendered, so the pixels read from the active render texture or the screen are opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) {
					int px = destX + x, py = destY + y;
					if (px < 0 || py < 0 || px >= width || py >= height)
						continue;
					int i = (py * width + px) * 4;
					pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
					pixels[i + 3] = 255;
				}
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			byte[] raw = new byte[height * (1 + width * channels)];
			int o = 0;
			for (int row = 0; row < height; row++) {
				raw[o++] = 0;
				int y = height - 1 - row;
				for (int x = 0; x < width; x++) {
					int i = (y * width + x) * 4;
					for (int c = 0; c < channels; c++)
						raw[o++] = pixels[i + c];
				}
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
				z.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			PutInt(header, 0, width);
			PutInt(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[8 + data.Length];
			PutInt(chunk, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			byte[] crc = new byte[4];
			PutInt(crc, 0, (int)Crc32(chunk, 4, chunk.Length - 4));
			s.Write(chunk, 0, chunk.Length);
			s.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] b, int start, int count)
		{
			if (crcTable == null) {
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++)
				crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}
}
