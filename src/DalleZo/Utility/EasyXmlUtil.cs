/*
 * Converts strings, numbers, booleans, colors, enums, fonts and System.Drawing point, size and
 * rectangle values to and from text nodes through an EasyXmlWriter and EasyXmlReader. Each Write
 * method has a Read counterpart that uses the same node names and text format, so a value read
 * back matches what was written. Compound values open a named parent node with AutoWriteNode or
 * AutoReadNode inside a using block and put their parts in child nodes. The composite methods
 * reuse the scalar ones: WriteColor goes through WriteHexInt, and WriteFont through WriteString,
 * WriteFloat and WriteFontStyle. Numbers use the invariant culture so files read back the same
 * under any locale.
 */
using System;
using System.Globalization;
using System.Drawing;

using DalleZo.Utility;


namespace DalleZo.Utility
{
	public class EasyXmlUtil
	{
		/// <summary>
		/// Escapes the value so that null and empty both survive a round trip. Null is written as
		/// an empty node, empty as a single dot, and a value already starting with a dot gets one
		/// more dot, so ".cfg" is written as "..cfg". All other text is written unchanged.
		/// </summary>
		public static void WriteString(EasyXmlWriter wr, string nodeName, string val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			string valMod;
			if (val == null)
				valMod = "";
			else if (val == "")
				valMod = ".";
			else if (val.StartsWith("."))
				valMod = "." + val;
			else
				valMod = val;

			wr.AddNode(nodeName, valMod);
		}
		/// <summary>
		/// Reverses WriteString: an empty node gives null, a lone dot gives the empty string, and a
		/// leading dot is stripped once, so "..cfg" reads back as ".cfg".
		/// </summary>
		public static string ReadString(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			string buf = rd.ReadNode(nodeName);

			string outStr;

			if (buf == "")
				outStr = null;
			else if (buf == ".")
				outStr = "";
			else if (buf.StartsWith("."))
				outStr = buf.Substring(1);
			else
				outStr = buf;

			return outStr;
		}

		public static void WriteBool(EasyXmlWriter wr, string nodeName, bool val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			string strVal;

			strVal = val ? "true" : "false";

			wr.AddNode(nodeName, strVal);
		}
		public static bool ReadBool(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			string buf = rd.ReadNode(nodeName);

			// Only the exact lowercase text "true" yields true; "True", "1", an empty node or any
			// other text reads as false without raising an error.
			bool result =(buf == "true");

			return result;
		}

		public static void WriteInt(EasyXmlWriter wr, string nodeName, int val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			string strVal = val.ToString(CultureInfo.InvariantCulture);

			wr.AddNode(nodeName, strVal);
		}
		public static int ReadInt(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			string buf = rd.ReadNode(nodeName);

			// int.Parse throws on empty, non-numeric or out-of-range text, so a missing or damaged
			// node surfaces as an exception rather than as a default value.
			int intVal = int.Parse(buf, CultureInfo.InvariantCulture);

			return intVal;
		}

		public static void WriteHexInt(EasyXmlWriter wr, string nodeName, int val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			// Format "x" gives lowercase hex with no prefix, and a negative value comes out as its
			// 32-bit two's complement, so -1 is written as "ffffffff".
			string strVal = val.ToString("x", CultureInfo.InvariantCulture);

			wr.AddNode(nodeName, strVal);
		}
		public static int ReadHexInt(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			string buf = rd.ReadNode(nodeName);

			// HexNumber parsing maps eight hex digits straight onto the int's bits, so "ffffffff"
			// reads back as -1, matching WriteHexInt; a "0x" prefix is not accepted.
			int intVal = int.Parse(buf, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);

			return intVal;
		}

		public static void WriteFloat(EasyXmlWriter wr, string nodeName, float val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			// The invariant culture always uses '.' as the decimal separator, so a value written
			// under a locale that uses commas still parses in ReadFloat.
			string strVal = val.ToString(CultureInfo.InvariantCulture);

			wr.AddNode(nodeName, strVal);
		}
		public static float ReadFloat(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			string buf = rd.ReadNode(nodeName);

			float floatVal = float.Parse(buf, CultureInfo.InvariantCulture);

			return floatVal;
		}

		public static void WriteDouble(EasyXmlWriter wr, string nodeName, double val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			string strVal = val.ToString(CultureInfo.InvariantCulture);

			wr.AddNode(nodeName, strVal);
		}
		public static double ReadDouble(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			string buf = rd.ReadNode(nodeName);

			double doubleVal = double.Parse(buf, CultureInfo.InvariantCulture);

			return doubleVal;
		}

		public static void WritePoint(EasyXmlWriter wr, string nodeName, Point val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			// The "x" and "y" child nodes sit inside the parent node, which is closed when the
			// using block disposes the object returned by AutoWriteNode.
			using (wr.AutoWriteNode(nodeName))
			{
				EasyXmlUtil.WriteInt(wr, "x", val.X);
				EasyXmlUtil.WriteInt(wr, "y", val.Y);
			}
		}
		public static Point ReadPoint(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			using (IDisposable autoDispose = rd.AutoReadNode(nodeName))
			{
				// using skips Dispose for a null resource, so this early return needs no extra
				// handling; a missing node gives Point.Empty, which is (0,0) and cannot be told
				// apart from a stored origin.
				if (autoDispose == null)		// couldn't read
					return Point.Empty;

				int x = EasyXmlUtil.ReadInt(rd, "x");
				int y = EasyXmlUtil.ReadInt(rd, "y");

				return new Point(x, y);
			}
		}

		public static void WriteSize(EasyXmlWriter wr, string nodeName, Size val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			using (wr.AutoWriteNode(nodeName))
			{
				EasyXmlUtil.WriteInt(wr, "width", val.Width);
				EasyXmlUtil.WriteInt(wr, "height", val.Height);
			}
		}
		public static Size ReadSize(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			using (IDisposable autoDispose = rd.AutoReadNode(nodeName))
			{
				// A missing node yields Size.Empty, which is 0 by 0.
				if (autoDispose == null)		// couldn't read
					return Size.Empty;

				int width = EasyXmlUtil.ReadInt(rd, "width");
				int height = EasyXmlUtil.ReadInt(rd, "height");

				return new Size(width, height);
			}
		}

		public static void WriteRectangle(EasyXmlWriter wr, string nodeName, Rectangle val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			using (wr.AutoWriteNode(nodeName))
			{
				EasyXmlUtil.WriteInt(wr, "x", val.X);
				EasyXmlUtil.WriteInt(wr, "y", val.Y);
				EasyXmlUtil.WriteInt(wr, "width", val.Width);
				EasyXmlUtil.WriteInt(wr, "height", val.Height);
			}
		}
		public static Rectangle ReadRectangle(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			using (IDisposable autoDispose = rd.AutoReadNode(nodeName))
			{
				// A missing node yields Rectangle.Empty, with all four fields zero.
				if (autoDispose == null)		// couldn't read
					return Rectangle.Empty;

				int x = EasyXmlUtil.ReadInt(rd, "x");
				int y = EasyXmlUtil.ReadInt(rd, "y");
				int width = EasyXmlUtil.ReadInt(rd, "width");
				int height = EasyXmlUtil.ReadInt(rd, "height");

				return new Rectangle(x, y, width, height);
			}
		}

		public static void WriteColor(EasyXmlWriter wr, string nodeName, Color val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			// ToArgb packs alpha into the top byte, so opaque red is written as "ffff0000", while
			// alpha 0 with red 255 drops the leading zeros and gives "ff0000".
			WriteHexInt(wr, nodeName, val.ToArgb());
		}
		public static Color ReadColor(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			int val = ReadHexInt(rd, nodeName);

			// FromArgb rebuilds only the ARGB value, so a named color such as Color.Red is not
			// restored as named, and == against the named constant is false even though ToArgb
			// matches.
			Color c = Color.FromArgb(val);

			return c;
		}

		public static void WriteEnum(EasyXmlWriter wr, string nodeName, Enum enumVal)
		{
			CommonUtility.Param.NotNull(wr);
            CommonUtility.Param.NotEmpty(nodeName);

			// The text is the member name, or a comma list such as "Bold, Italic" for flag
			// combinations, and an unnamed value is written as its number. It goes through
			// WriteString, so the dot escaping applies.
			string valStr = enumVal.ToString(CultureInfo.InvariantCulture);

			EasyXmlUtil.WriteString(wr, nodeName, valStr);
		}
		public static Enum ReadEnum(EasyXmlReader rd, string nodeName, System.Type enumType)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			string val = EasyXmlUtil.ReadString(rd, nodeName);

			// Enum.Parse accepts names, comma lists and numeric text; it is case-sensitive and
			// throws on unknown names.
			Enum parsedVal = (Enum) Enum.Parse(enumType, val);

			return parsedVal;
		}

		public static void WriteFontStyle(EasyXmlWriter wr, string nodeName, FontStyle fontStyle)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			WriteEnum(wr, nodeName, fontStyle);
		}
		public static FontStyle ReadFontStyle(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			return (FontStyle) ReadEnum(rd, nodeName, typeof(FontStyle));
		}

		public static void WriteFont(EasyXmlWriter wr, string nodeName, Font val)
		{
			CommonUtility.Param.NotNull(wr);
			CommonUtility.Param.NotEmpty(nodeName);

			// Only the face name, point size and style are stored; ReadFont rebuilds every other
			// font property, such as the GDI character set, with its defaults.
			string faceName = val.Name;
			float sizeInPoints = val.SizeInPoints;
			FontStyle fontStyle = val.Style;

			using (wr.AutoWriteNode(nodeName))
			{
				EasyXmlUtil.WriteString(wr, "faceName", faceName);
				EasyXmlUtil.WriteFloat(wr, "sizeInPoints", sizeInPoints);
				EasyXmlUtil.WriteFontStyle(wr, "style", fontStyle);
			}
		}
		public static Font ReadFont(EasyXmlReader rd, string nodeName)
		{
			CommonUtility.Param.NotNull(rd);
			CommonUtility.Param.NotEmpty(nodeName);

			using (rd.AutoReadNode(nodeName))
			{
				string faceName = EasyXmlUtil.ReadString(rd, "faceName");
				float sizeInPoints = EasyXmlUtil.ReadFloat(rd, "sizeInPoints");
				FontStyle fontStyle = EasyXmlUtil.ReadFontStyle(rd, "style");

				// The font is always created in points, so a font first sized in pixels comes back
				// at its point equivalent, since SizeInPoints converted it when written.
				Font makeFont = new Font(faceName, sizeInPoints, fontStyle, GraphicsUnit.Point);

				return makeFont;
			}
		}

	}
}
