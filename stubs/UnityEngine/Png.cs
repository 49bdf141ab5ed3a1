// Stand-in of the engine's PNG file handling: writes a blank image and reads a PNG's size from its header.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	internal static class Png
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static readonly uint[] crcTable = MakeCrcTable();

		/// <summary>Writes an all-black RGB image of the given size.</summary>
		internal static void WriteBlank(string path, int width, int height)
		{
			var ihdr = new byte[13];
			PutUInt(ihdr, 0, (uint)width);
			PutUInt(ihdr, 4, (uint)height);
			ihdr[8] = 8;	// bits per channel
			ihdr[9] = 2;	// colour type: RGB
			// compression, filter and interlace methods stay 0

			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 3];	// filter byte 0 (none), then black pixels
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}

			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			using (FileStream f = File.Create(path))
			{
				f.Write(Signature, 0, Signature.Length);
				WriteChunk(f, "IHDR", ihdr);
				WriteChunk(f, "IDAT", raw.ToArray());
				WriteChunk(f, "IEND", new byte[0]);
			}
		}

		/// <summary>Reads the width and height from a PNG's IHDR chunk; false if the data is not a PNG.</summary>
		internal static bool ReadSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 24) return false;
			for (int i = 0; i < Signature.Length; i++) if (data[i] != Signature[i]) return false;
			if (Encoding.ASCII.GetString(data, 12, 4) != "IHDR") return false;
			width = (int)GetUInt(data, 16);
			height = (int)GetUInt(data, 20);
			return width > 0 && height > 0;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			PutUInt(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
			var tail = new byte[4];
			PutUInt(tail, 0, crc);
			s.Write(tail, 0, 4);
		}

		static uint[] MakeCrcTable()
		{
			var table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		static uint Crc(uint crc, byte[] buf, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		static void PutUInt(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static uint GetUInt(byte[] b, int at)
		{
			return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
		}
	}
}
