using System;
using System.Globalization;
using System.Text;

namespace FenviRa
{
    /// <summary>
    /// Line encoding of the *.swk key file. Each UTF-16 character is XORed with a value derived
    /// from the line index and its position and written as four hex digits, so an encoded line
    /// holds only the characters 0-9 and A-F.
    /// </summary>
    public static class SWkey_sifra
    {
        private static int Mask(int index, int position)
        {
            return (0x5A3C + index * 0x9E1 + position * 0x2B7 + index * position * 0x35) & 0xFFFF;
        }

        public static string SWkey_code(string line, int index)
        {
            StringBuilder sb = new StringBuilder(line.Length * 4);
            for (int i = 0; i < line.Length; i++)
            {
                sb.Append((line[i] ^ Mask(index, i)).ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Throws FormatException when the line is not a whole number of four-digit hex groups.
        /// </summary>
        public static string SWKey_decode(string line, int index)
        {
            if (line.Length % 4 != 0)
                throw new FormatException("Invalid SW key line length.");
            StringBuilder sb = new StringBuilder(line.Length / 4);
            for (int i = 0; i < line.Length / 4; i++)
            {
                int value = ushort.Parse(line.Substring(i * 4, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                sb.Append((char)(value ^ Mask(index, i)));
            }
            return sb.ToString();
        }
    }
}
