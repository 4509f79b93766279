/*
 * Static helpers that write simple values and a few System.Drawing types through a streaming
 * XmlWriter and read them back from an XmlReader. Each value gets its own element with the data
 * held in attributes, mostly one named Value; pens and fonts nest one such element per part. The
 * read helpers expect the XmlReader to sit on the element to read: they take its attributes, then
 * call Read to step past it. Values therefore have to be read back in the same order they were
 * written.
 */
using System;

# region 引用名字空间

using System.Xml;
using System.Drawing;
using CommonUtility;
using System.Drawing.Drawing2D;

#endregion 引用名字空间


namespace DalleZo.Utility
{
    #region XmlUtils
	/// <summary>
	/// Xml读写工具。
	/// </summary>
    public class XmlUtils
    {
        #region WriteAttributeOnlyElement
        /// <summary>
        /// 使用Xml的Attribute值来表示简单值
        /// </summary>
        /// <remarks>
        /// 使用方法：
        /// WriteAttributeOnlyElement( writer, "MyElement", "10" );
        /// 输出结果：
        /// <MyElement Value="10"/>
        /// 相对于使用两个tag，
        /// <MyElement>
        ///     <Value> 10 </Value>
        /// </MyElement>
        /// 节省了数据量。
        /// </remarks>
        /// <param name="writer">非null的XmlWriter</param>
        /// <param name="localName">非Empty的元素名</param>
        /// <param name="val">要写入的字符串</param>
        public static void WriteAttributeOnlyElement( XmlWriter writer, string localName, string val )
        {
            Param.NotNull( writer, val );
            Param.NotEmpty( localName );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, localName ) )
            {
                // The whole value goes into a single attribute named Value, so the element has no
                // content and reads back as an empty element.
                writer.WriteAttributeString( "Value", val );
            }
        }

        /// <summary>
        /// 读取WriteAttributeOnlyElement写入节点的值
        /// </summary>
        /// <remarks>
        /// 要求Reader已定位到target元素，
        /// 读取WriteAttributeOnlyElement写入节点的值后，
        /// Reader被移动到下一个元素。
        /// </remarks>
        /// <param name="reader">非null的XmlReader</param>
        /// <param name="localName">非Empty的元素名</param>
        /// <returns>读取到的值，如属性不存在，返回null</returns>
        public static string ReadAttributeOnlyElement( XmlReader reader, string localName )
        {
            Param.NotNull( reader );
            Param.NotEmpty( localName );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );

            // localName is validated but not compared with reader.Name, so whichever element the
            // reader sits on gets read. GetAttribute returns null when Value is absent.
            string str = reader.GetAttribute( "Value" );
            // Stepping past the empty element leaves the reader on the next node, which is how the
            // calls in ReadPenElement and ReadFontElement move from one part to the next.
            reader.Read();     // 前进

            return str;
        }
        #endregion WriteAttributeOnlyElement(string)

        #region Rectangle struct

        /// <summary>
        /// 将Rectangle写入Xml中
        /// </summary>
        /// <remarks>
        /// <RectName x="100" y="200" width="300" height="400"/>
        /// </remarks>
        /// <param name="writer">非null的XmlWriter</param>
        /// <param name="localName">元素名</param>
        /// <param name="rect">要写入的矩形</param>
        public static void WriteRectElement( XmlWriter writer, string localName, Rectangle rect )
        {
            Param.NotNull( writer );
            Param.NotEmpty( localName );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, localName ) )
            {
                WriteIntAttribute( writer, "x", rect.X );
                WriteIntAttribute( writer, "y", rect.Y );
                WriteIntAttribute( writer, "width", rect.Width );
                WriteIntAttribute( writer, "height", rect.Height );
            }
        }

        #endregion Rectangle struct

        #region Point struct

        public static void WritePointElement( XmlWriter writer, string localName, Point p )
        {
            Param.NotNull( writer );
            Param.NotEmpty( localName );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, localName ) )
            {
                WriteIntAttribute( writer, "x", p.X );
                WriteIntAttribute( writer, "y", p.Y );
            }
        }

        public static Point ReadPointElement( XmlReader reader, string localName )
        {
            Param.NotNull( reader, localName );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );

            // Both attributes must be present and hold integers, because ReadIntAttribute does not
            // catch parse failures.
            int x = ReadIntAttribute( reader, "x" );
            int y = ReadIntAttribute( reader, "y" );
            reader.Read();     // 前进
            return new Point( x, y );
        }

        #endregion Point struct

        #region ARGB Color

        public static void WriteColorElement( XmlWriter writer, string localName, Color c )
        {
            Param.NotNull( writer );
            Param.NotEmpty( localName );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, localName ) )
            {
                // ToArgb packs alpha, red, green and blue into one int, and "x" prints it as
                // lowercase hex without padding. Opaque red is -65536 and is written as ffff0000;
                // a colour with zero alpha prints fewer digits.
                writer.WriteAttributeString( "ARGB", c.ToArgb().ToString( "x", System.Globalization.CultureInfo.InvariantCulture ) );
            }
        }

        public static Color ReadColorElement( XmlReader reader, string localName )
        {
            Param.NotNull( reader, localName );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );
            // This is the only reader in this class that checks the element name against
            // localName.
            Param.Check( reader.Name == localName );

            string colorStr = reader.GetAttribute( "ARGB" );
            // Parsing eight hex digits with HexNumber wraps back into the signed range, so
            // ffff0000 returns -65536 and FromArgb restores the same channels. A leading 0x or #
            // is not accepted.
            int colorARGB = int.Parse( colorStr, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture );
            reader.Read();     // 前进
            return Color.FromArgb( colorARGB );
        }

        #endregion ARGB Color

        private static void WriteIntAttribute( XmlWriter writer, string name, int val )
        {
            Param.NotNull( writer );
            Param.NotEmpty( name );

            writer.WriteAttributeString( name, val.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
        }

        private static int ReadIntAttribute( XmlReader reader, string name )
        {
            string valStr = reader.GetAttribute( name );
            // GetAttribute returns null for a missing attribute, and int.Parse throws on null.
            return int.Parse( valStr, System.Globalization.CultureInfo.InvariantCulture );
        }

        public static void WriteIntElement( XmlWriter writer, string name, int val )
        {
            Param.NotNull( writer );
            Param.NotEmpty( name );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, name ) )
            {
                WriteIntAttribute( writer, "Value", val );
            }
        }

        public static int ReadIntElement( XmlReader reader, string name )
        {
            Param.NotNull( reader, name );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );

            string str = reader.GetAttribute( "Value" );
            reader.Read();     // 前进

            // The reader advances before parsing, so a bad value throws after the element has
            // already been consumed. The Bool, DateTime, Float and Double readers below follow the
            // same order.
            return int.Parse( str, System.Globalization.CultureInfo.InvariantCulture );
        }

        public static void WriteBoolElement( XmlWriter writer, string name, bool b )
        {
            Param.NotNull( writer );
            Param.NotEmpty( name );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, name ) )
            {
                // bool.ToString writes True or False. On the read side Boolean.Parse ignores case
                // and surrounding whitespace.
                writer.WriteAttributeString( "Value", b.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
            }
        }

        public static bool ReadBoolElement( XmlReader reader, string name )
        {
            Param.NotNull( reader, name );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );

            string str = reader.GetAttribute( "Value" );
            reader.Read();     // 前进

            return Boolean.Parse( str );
        }

        public static void WriteDateTimeElement( XmlWriter writer, string name, DateTime t )
        {
            Param.NotNull( writer );
            Param.NotEmpty( name );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, name ) )
            {
                // The invariant "G" pattern keeps only whole seconds, so fractions of a second and
                // the DateTimeKind are lost on the way back.
                writer.WriteAttributeString( "Value", t.ToString( "G", System.Globalization.CultureInfo.InvariantCulture ) );
            }
        }

        public static DateTime ReadDateTimeElement( XmlReader reader, string name )
        {
            Param.NotNull( reader, name );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );

            string str = reader.GetAttribute( "Value" );
            reader.Read();     // 前进

            return DateTime.Parse( str, System.Globalization.CultureInfo.InvariantCulture );
        }

        public static void WriteFloatElement( XmlWriter writer, string name, float f )
        {
            Param.NotNull( writer );
            Param.NotEmpty( name );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, name ) )
            {
                writer.WriteAttributeString( "Value", f.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
            }
        }

        public static float ReadFloatElement( XmlReader reader, string name )
        {
            Param.NotNull( reader, name );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );

            string str = reader.GetAttribute( "Value" );
            reader.Read();     // 前进

            return float.Parse( str, System.Globalization.CultureInfo.InvariantCulture );
        }

        public static void WriteDoubleElement( XmlWriter writer, string name, double f )
        {
            Param.NotNull( writer );
            Param.NotEmpty( name );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, name ) )
            {
                writer.WriteAttributeString( "Value", f.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
            }
        }
        
        public static double ReadDoubleElement( XmlReader reader, string name )
        {
            Param.NotNull( reader, name );
            // 调用者有责任保证reader已经正确地定位
            // 我们要求读取的时候节点是一个空节点
            Param.Check( reader.IsEmptyElement );

            string str = reader.GetAttribute( "Value" );
            reader.Read();     // 前进

            return double.Parse( str, System.Globalization.CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Reads the layout written by WritePenElement. Gradient, hatch and texture pens return null,
        /// because their brush is never written.
        /// </summary>
        public static Pen ReadPenElement( XmlReader reader, string name )
        {
            Param.NotNull( reader );
            Param.NotEmpty( name );

            using( XmlReadBlock rb = new XmlReadBlock( reader, name ) )
            {
                // Parts are read in the order WritePenElement writes them: PenType first, then,
                // for solid pens, Color, then the optional Width and DashStyle. Enum.Parse takes
                // the name written by PenType.ToString, such as SolidColor, and throws on an
                // unknown name.
                PenType type = (PenType)Enum.Parse(typeof(PenType), ReadAttributeOnlyElement( reader, "PenType" ) );
                if( type == PenType.TextureFill || type == PenType.LinearGradient || type == PenType.PathGradient || type == PenType.HatchFill )
                    return null;

                Color color = ReadColorElement( reader, "Color" );
                // After each part the reader sits on the next element, so its name shows whether
                // an optional part was written. A missing Width means 1 and a missing DashStyle
                // means Solid, which are exactly the values the writer leaves out.
                float width = (reader.Name == "Width" ? ReadFloatElement( reader, "Width" ) : 1f);
                DashStyle ds = (reader.Name == "DashStyle" ? (DashStyle)Enum.Parse(  typeof(DashStyle), ReadAttributeOnlyElement( reader, "DashStyle" ) ) : DashStyle.Solid);

                // Pen is IDisposable, and the instance returned here belongs to the caller.
                Pen p = new Pen( color, width );
                p.DashStyle = ds;
                return p;
            }
        }

        public static void WritePenElement( XmlWriter writer, string name, Pen pen )
        {
            Param.NotNull( writer, pen );
            Param.NotEmpty( name );

            using( XmlWriteBlock rb = new XmlWriteBlock( writer, name ) )
            {
                // PenType is written first in every case so the reader can decide what follows.
                // For the four brush-based pen types it is the only part written.
                WriteAttributeOnlyElement( writer, "PenType", pen.PenType.ToString() );
                if( pen.PenType == PenType.TextureFill || pen.PenType == PenType.LinearGradient || pen.PenType == PenType.PathGradient || pen.PenType == PenType.HatchFill )
                    return;
                WriteColorElement( writer, "Color", pen.Color );
                // Default values are left out: a width of 1 and a Solid dash style produce no
                // element, so a plain pen writes only PenType and Color.
                if( pen.Width != 1f )
                    WriteFloatElement( writer, "Width", pen.Width );
                if( pen.DashStyle != DashStyle.Solid )
                    WriteAttributeOnlyElement( writer, "DashStyle", pen.DashStyle.ToString() );
            }
        }

        public static void WriteFontElement( XmlWriter writer, string name, Font font)
        {
            Param.NotNull( writer, font);
            Param.NotEmpty( name );

            using ( XmlWriteBlock rb = new XmlWriteBlock( writer, name ) )
            {
                XmlUtils.WriteAttributeOnlyElement(writer, "FaceName", font.Name);
                // The size is stored in points and read back with GraphicsUnit.Point, so a font
                // created in another unit comes back as the equivalent point size rather than in
                // its original unit.
                XmlUtils.WriteFloatElement(writer, "Points", font.SizeInPoints);
                // FontStyle is a flags enum, so several flags are written as a comma list such as
                // "Bold, Italic", which Enum.Parse accepts on reading.
                XmlUtils.WriteAttributeOnlyElement(writer, "Style", font.Style.ToString());
            }
        }
        public static Font ReadFontElement( XmlReader reader, string name )
        {
            Param.NotNull( reader );
            Param.NotEmpty( name );

            using( XmlReadBlock rb = new XmlReadBlock( reader, name ) )
            {
                // Reads the three parts in the order they were written. All three are required
                // here; there are no defaults as in ReadPenElement.
                string strFaceName = XmlUtils.ReadAttributeOnlyElement( reader, "FaceName");
                float fpoints = XmlUtils.ReadFloatElement( reader, "Points");
                FontStyle fs = (FontStyle)Enum.Parse(typeof(FontStyle), XmlUtils.ReadAttributeOnlyElement( reader, "Style"));
                // Font is IDisposable, and the instance returned here belongs to the caller.
                return new Font(strFaceName, fpoints, fs, GraphicsUnit.Point);
            }
        }
    }

    #endregion
}
