/*
 * Builds the generated C file text like a StringBuilder and keeps a running CRC-32 (IEEE
 * 802.3, reflected, polynomial 0xEDB88320) over the text of every hashed line. Lines added with
 * AppendLineNoHash (creation time, versions, CRC placeholders) go into the text but not into the
 * hash, so two builds of the same scheme give the same Hash. Replace_gllCRC writes the hash over
 * the gllCRC placeholder once all text is in.
 */
using System.Text;

namespace DrawControl.Utilities
{
	internal class C_Hash
	{
		private static readonly uint[] Table = CreateTable();

		private readonly StringBuilder _Sb = new StringBuilder();
		private uint _Crc = 0xFFFFFFFF;

		/// <summary>
		/// The CRC-32 of all hashed text so far.
		/// </summary>
		public uint Hash => ~_Crc;

		public void AppendLine(string line = "")
		{
			_Sb.AppendLine(line);
			Update(line + "\n");
		}

		public void AppendLineNoHash(string line)
		{
			_Sb.AppendLine(line);
		}

		public void Append(string text)
		{
			_Sb.Append(text);
			Update(text);
		}

		public void AppendStringBuilder(StringBuilder sb)
		{
			Append(sb.ToString());
		}

		/// <summary>
		/// Replaces the gllCRC placeholder with the hash as eight hex digits, e.g. 0x1A2B3C4D.
		/// </summary>
		public void Replace_gllCRC()
		{
			_Sb.Replace("REPLACE_gllCRC", Hash.ToString("X8"));
		}

		public override string ToString() => _Sb.ToString();

		private void Update(string text)
		{
			foreach (byte b in Encoding.UTF8.GetBytes(text))
				_Crc = Table[(_Crc ^ b) & 0xFF] ^ (_Crc >> 8);
		}

		private static uint[] CreateTable()
		{
			var table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			return table;
		}
	}
}
