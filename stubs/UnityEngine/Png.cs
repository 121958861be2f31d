// Stand-in for Unity's PNG support (UnityEngine, Texture2D.EncodeToPNG/LoadImage): 8-bit RGB and RGBA.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	internal static class Png
	{
		static readonly uint[] s_crc = MakeCrc();
		static uint[] MakeCrc()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; ++n) { uint c = n; for (int k = 0; k < 8; ++k) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
			return t;
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			WriteBE(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; ++i) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8); s.Write(data, 0, data.Length);
			uint c = 0xFFFFFFFFu;
			for (int i = 4; i < 8; ++i) c = s_crc[(c ^ head[i]) & 0xFF] ^ (c >> 8);
			foreach (byte b in data) c = s_crc[(c ^ b) & 0xFF] ^ (c >> 8);
			var crc = new byte[4]; WriteBE(crc, 0, c ^ 0xFFFFFFFFu); s.Write(crc, 0, 4);
		}
		static void WriteBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static uint ReadBE(byte[] b, int o) { return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]); }

		internal static byte[] Encode(Texture2D t)
		{
			var ms = new MemoryStream();
			ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			WriteBE(ihdr, 0, (uint)t.width); WriteBE(ihdr, 4, (uint)t.height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(ms, "IHDR", ihdr);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				Color32[] px = t.raw;
				var row = new byte[1 + t.width * 4];
				for (int y = t.height - 1; y >= 0; --y)
				{
					for (int x = 0; x < t.width; ++x)
					{
						Color32 c = px[y * t.width + x];
						row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			Chunk(ms, "IDAT", raw.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		internal static bool Decode(byte[] data, Texture2D t)
		{
			if (data == null || data.Length < 8 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			int w = 0, h = 0, type = 0, pos = 8;
			var idat = new MemoryStream();
			while (pos + 8 <= data.Length)
			{
				int len = (int)ReadBE(data, pos);
				string ct = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				if (ct == "IHDR") { w = (int)ReadBE(data, pos + 8); h = (int)ReadBE(data, pos + 12); type = data[pos + 17]; if (data[pos + 16] != 8) return false; }
				else if (ct == "IDAT") idat.Write(data, pos + 8, len);
				pos += 12 + len;
			}
			int bpp = type == 6 ? 4 : type == 2 ? 3 : type == 0 ? 1 : type == 4 ? 2 : 0;
			if (bpp == 0 || w == 0) return false;
			idat.Position = 0;
			var inflated = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(inflated);
			byte[] d = inflated.ToArray();
			int stride = w * bpp;
			var prev = new byte[stride]; var cur = new byte[stride];
			var px = new Color32[w * h];
			for (int y = 0; y < h; ++y)
			{
				int f = d[y * (stride + 1)];
				Array.Copy(d, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; ++i)
				{
					int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
					int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
					cur[i] = (byte)(cur[i] + pred);
				}
				for (int x = 0; x < w; ++x)
				{
					int o = x * bpp;
					Color32 c = bpp >= 3 ? new Color32(cur[o], cur[o + 1], cur[o + 2], bpp == 4 ? cur[o + 3] : (byte)255)
						: new Color32(cur[o], cur[o], cur[o], bpp == 2 ? cur[o + 1] : (byte)255);
					px[(h - 1 - y) * w + x] = c;
				}
				var tmp = prev; prev = cur; cur = tmp;
			}
			t.width = w; t.height = h; t.raw = px;
			return true;
		}
	}
}
