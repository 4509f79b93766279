using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace CommonUtility
{
    /// <summary>
    /// Reads the Java properties format into a JavaProperties: ISO-8859-1 text, '#' and '!'
    /// comment lines, lines continued by a trailing backslash, key and value split by '=', ':' or
    /// white space, and the escapes \t \n \r \f \uXXXX (any other escaped character stands for itself).
    /// </summary>
    public class JavaPropertiesReader
    {
        private readonly JavaProperties myProperties;

        public JavaPropertiesReader(JavaProperties properties)
        {
            myProperties = properties;
        }

        public void Parse(Stream inStream)
        {
            var reader = new StreamReader(inStream, Encoding.GetEncoding("ISO-8859-1"));
            string line;
            while ((line = ReadLogicalLine(reader)) != null)
            {
                int i = 0;
                int len = line.Length;
                bool escaped = false;
                while (i < len)
                {
                    char c = line[i];
                    if (!escaped && (c == '=' || c == ':' || c == ' ' || c == '\t' || c == '\f'))
                        break;
                    escaped = c == '\\' && !escaped;
                    i++;
                }
                string key = line.Substring(0, i);
                // The separator: white space, then at most one '=' or ':', then white space.
                while (i < len && IsWhite(line[i])) i++;
                if (i < len && (line[i] == '=' || line[i] == ':')) i++;
                while (i < len && IsWhite(line[i])) i++;
                myProperties[Unescape(key)] = Unescape(line.Substring(i));
            }
        }

        private static bool IsWhite(char c)
        {
            return c == ' ' || c == '\t' || c == '\f';
        }

        /// <summary>The next non-blank, non-comment line with its continuations joined; null at the end.</summary>
        private static string ReadLogicalLine(TextReader reader)
        {
            string raw;
            while ((raw = reader.ReadLine()) != null)
            {
                string line = raw.TrimStart(' ', '\t', '\f');
                if (line.Length == 0 || line[0] == '#' || line[0] == '!')
                    continue;
                var sb = new StringBuilder();
                while (true)
                {
                    int backslashes = 0;
                    for (int j = line.Length - 1; j >= 0 && line[j] == '\\'; j--)
                        backslashes++;
                    if (backslashes % 2 == 0)
                    {
                        sb.Append(line);
                        return sb.ToString();
                    }
                    sb.Append(line, 0, line.Length - 1);
                    string next = reader.ReadLine();
                    if (next == null)
                        return sb.ToString();
                    line = next.TrimStart(' ', '\t', '\f');
                }
            }
            return null;
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
                return s;
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length)
                {
                    sb.Append(c);
                    continue;
                }
                c = s[++i];
                switch (c)
                {
                    case 't': sb.Append('\t'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (i + 4 < s.Length && int.TryParse(s.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
                        {
                            sb.Append((char)code);
                            i += 4;
                        }
                        else
                            throw new ArgumentException("Malformed \\uXXXX encoding.");
                        break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Writes a JavaProperties in the Java properties format (ISO-8859-1): the comments and the date
    /// as '#' lines, then one key=value line per entry, escaped so JavaPropertiesReader reads it back.
    /// </summary>
    public class JavaPropertiesWriter
    {
        private readonly JavaProperties myProperties;

        public JavaPropertiesWriter(JavaProperties properties)
        {
            myProperties = properties;
        }

        public void Write(Stream outStream, string comments)
        {
            var writer = new StreamWriter(outStream, Encoding.GetEncoding("ISO-8859-1"));
            writer.NewLine = "\n";
            if (comments != null)
                foreach (var line in comments.Replace("\r\n", "\n").Split('\n'))
                    writer.WriteLine("#" + line);
            writer.WriteLine("#" + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture));
            foreach (var kv in myProperties)
                writer.WriteLine(Escape(kv.Key, true) + "=" + Escape(kv.Value ?? string.Empty, false));
            writer.Flush();
        }

        private static string Escape(string s, bool isKey)
        {
            var sb = new StringBuilder(s.Length * 2);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                switch (c)
                {
                    case ' ':
                        if (i == 0 || isKey) sb.Append('\\');
                        sb.Append(' ');
                        break;
                    case '\t': sb.Append("\\t"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\\': case '=': case ':': case '#': case '!':
                        sb.Append('\\').Append(c);
                        break;
                    default:
                        if (c < 0x20 || c > 0x7e)
                            sb.Append("\\u").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
