using System.Text;

namespace DalleZo.Avalanche.Authentication
{
    /// <summary>
    /// Hex dump with 16 bytes per line, bytes in groups of four, and a printable-ASCII column at
    /// the end.
    /// </summary>
    class BytesToString
    {
        public static string Format(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i += 16)
            {
                StringBuilder ascii = new StringBuilder(16);
                for(int j=0; j < 16 && i + j < bytes.Length; j++)
                {
                    byte b = bytes[i + j];
                    // Two lowercase hex digits per byte.
                    sb.Append(((int) b).ToString("x2"));
                    // space for every byte, extra for every four
                    if(j % 4 == 3)
                        sb.Append("  ");
                    else
                        sb.Append(' ');
                    // Keep an ascii version of the line
                    if(32 <= b && b < 128)
                        ascii.Append((char) b);
                    else
                        ascii.Append('.');
                }
                // fill up to the end of a line with spaces
                while(sb.Length %70 < 53)
                    sb.Append(' ');
                sb.Append(ascii.ToString());
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
