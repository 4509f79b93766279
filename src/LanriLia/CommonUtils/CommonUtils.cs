/*
 * Static helpers for checking and parsing loosely typed values, comparing and hashing arrays
 * element by element, turning several text date layouts into DateTime, decrypting base64 Triple
 * DES data, indenting XML, writing hex dumps, and cutting a symbol string down to its root. The
 * methods share no state and can be called in any order. On malformed text, the parsing helpers
 * return false, a caller-supplied default or DateTime.MinValue instead of throwing. Decrypt, the
 * XML methods and DumpBytes let exceptions from bad input propagate.
 */
using System;
using DalleZo.Avalanche;

using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Xml;
using System.Text;

namespace LanriLia.CommonUtils
{
    public class CommonUtils
    {
        /// <summary>
        /// Both ends are inclusive, so IsBetween(5, 5, 10) and IsBetween(10, 5, 10) are true. If
        /// from is greater than to, no value matches.
        /// </summary>
        public static bool IsBetween(int val, int from , int to)
        {
            return val>= from && val <= to;
        }


        public static bool IsValidInt(object o)
        {
            if (o == null)
                return false;

            int val;
            // Parses the object's ToString text with current-culture integer rules. A boxed int or
            // a numeric string qualifies, but "3000000000" fails because it overflows Int32.
            return Int32.TryParse(o.ToString(), out val);
        }

        /// <summary>
        /// Check whether the value can be parsed into a Long
        /// </summary>
        public static bool IsValidLong(object o)
        {
            if (o == null)
                return false;

            long val;
            // Same test as IsValidInt over the wider Int64 range, so "3000000000" passes here.
            return Int64.TryParse(o.ToString(), out val);
        }

        /// <summary>
        /// Try to parse string into Integer
        /// </summary>
        public static int ParseInt(string s, int defval)
        {
            int val;

            // A null or unparsable s yields defval, so ParseInt("abc", -1) returns -1.
            if (Int32.TryParse(s, out val))
                return val;
            else
                return defval;
        }

        /// <summary>
        /// Try to parse string into Boolean
        /// </summary>
        public static bool ParseBoolean(string s, bool defval)
        {
            bool val;

            // Boolean.TryParse accepts only "true" or "false" in any letter case, with surrounding
            // whitespace allowed. Text such as "1" or "yes" falls back to defval.
            if (Boolean.TryParse(s, out val))
                return val;
            else
                return defval;
        }

        /// <summary>
        /// Return value as a string if it is non-null and has non-space (defval otherwise)
        /// </summary>
        public static string NonEmpty(object val, string defval)
        {
            // Only strings are tested for blankness. A non-string value whose ToString is empty is
            // returned as that empty text.
            if (val == null || (val is string && ((string)val).Trim() == ""))
                return defval;
            else
                return val.ToString();
        }


        public static int GetArrayHashCode(object[] a)
        {
            // A null array hashes to 0, while an empty array hashes to 1.
            if (a == null)
                return 0;

            // Seed 1 and multiplier 31 fold the element hashes in order, so element order affects
            // the result, and null elements add 0. For {null, null}: 31*1+0 = 31, then 31*31+0 =
            // 961.
            int result = 1;

            foreach (object element in a)
                result = 31 * result + (element == null ? 0 : element.GetHashCode());

            return result;
        }

        /// <summary>
        /// Method to assist with quick verification of two arrays. 
        /// Taken from JDK, typed source for JDK
        /// </summary>
        public static bool ArrayEquals(System.Array a, System.Array b)
        {
            // The same reference, including two nulls, is equal without looking at elements.
            if (a == b)
                return true;

            if (a == null || b == null)
            {
                return false;
            }

            int length = a.Length;
            if (b.Length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                // Elements are read as objects and compared with Equals, so equal values in
                // different array instances match, and a null matches only a null.
                object o1 = a.GetValue(i);
                object o2 = b.GetValue(i);

                if (!(o1 == null ? o2 == null : o1.Equals(o2)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Converts string in form 20070205 19:23:45 or 20070205, to a .net DateTime class
        /// </summary>
        /// <param name="originalValue">Original string representation of a date/time.  Valid formats are:
        /// 20030205 19:02:00, 20030208 (midnight), 08/20/2009 11:30:00, 08/20/2009, 01.05.2007,
        /// 2007-01-05 19:23:45, 2007-01-05</param>
        public static DateTime ProcessDateTime(string originalValue)
        {
            // Trim runs before the try block, so a null originalValue throws instead of returning
            // DateTime.MinValue.
            string val = originalValue.Trim();

            try
            {
                string dataSegment = val;
                string timeSegment = null;
                // The first space separates the date from the time. Without a space, the time
                // stays at midnight.
                int timeSegIndex = val.IndexOf(' ');

                if (timeSegIndex != -1)
                {
                    dataSegment = val.Substring(0, timeSegIndex);
                    timeSegment = val.Substring(timeSegIndex + 1);
                }

                // parse time segment
                int hour = 0;
                int min = 0;
                int sec = 0;

                if (timeSegment != null)
                {
                    // The time needs three colon-separated fields. "19:23" fails on timeSeg[2],
                    // and the catch below turns that into DateTime.MinValue.
                    String[] timeSeg = Array.ConvertAll(timeSegment.Split(':'), x => x.Trim());
                    hour = int.Parse(timeSeg[0]);
                    min = int.Parse(timeSeg[1]);
                    sec = int.Parse(timeSeg[2]);
                }

                // parse data segment
                int year;
                int month;
                int day;

                // The separator picks the field order: '/' and '.' mean month, day, year; '-'
                // means year, month, day; no separator means packed yyyyMMdd. For example,
                // "08/20/2009 11:30:00" gives month 8, day 20, year 2009 at 11:30:00.
                if (dataSegment.IndexOf('/') != -1)
                {
                    // american format mm/dd/yyyy
                    String[] dateSeg = Array.ConvertAll(dataSegment.Split('/'), x => x.Trim());
                    month = int.Parse(dateSeg[0]);
                    day = int.Parse(dateSeg[1]);
                    year = int.Parse(dateSeg[2]);
                }
                else if (dataSegment.IndexOf('-') != -1)
                {
                    // format yyyy-mm-dd
                    String[] dateSeg = Array.ConvertAll(dataSegment.Split('-'), x => x.Trim());
                    year = int.Parse(dateSeg[0]);
                    month = int.Parse(dateSeg[1]);
                    day = int.Parse(dateSeg[2]);
                }
                else if (dataSegment.IndexOf('.') != -1)
                {
                    // format mm.dd.yyyy
                    String[] dateSeg = Array.ConvertAll(dataSegment.Split('.'), x => x.Trim());
                    month = int.Parse(dateSeg[0]);
                    day = int.Parse(dateSeg[1]);
                    year = int.Parse(dateSeg[2]);
                }
                else
                {
                    // yyyyMMdd
                    year = int.Parse(dataSegment.Substring(0, 4));
                    month = int.Parse(dataSegment.Substring(4, 2));
                    day = int.Parse(dataSegment.Substring(6));
                }

                // Out-of-range parts, such as month 13 or hour 25, make the constructor throw,
                // which the catch below handles.
                return new DateTime(year, month, day, hour, min, sec);

            }
            catch (Exception)
            {
                // DateTime.MinValue is the failure value that callers must test for.
                return DateTime.MinValue;
            }
        }

        public static bool IsNullEqual(object obj1, object obj2)
        {
            // Equality that tolerates nulls: two nulls are equal, and a null never equals a
            // non-null.
            if (obj1 != null)
                return obj1.Equals(obj2);

            return obj2 == null;
        }



        /// <summary>
        /// Both arguments are base64 text, and malformed base64 throws. Decryption uses Triple DES
        /// in CBC mode with the fixed IV below and PaddingMode.None. The ciphertext length must
        /// therefore be a multiple of the 8-byte block, and the result has the same length with any
        /// sender padding still attached.
        /// </summary>
        public static byte[] Decrypt(string content, string key)
        {
            byte[] initVectorBytes = { 0x54, 0x21, 0x2A, 0x4F, 0x62, 0x0B, 0x50, 0x39 }; ;
            byte[] keyArray = Convert.FromBase64String(key);
            //Convert from base64 string to byte array
            byte[] toDecryptArray = Convert.FromBase64String(content);
            //create the tripleDES algorithm
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider { Mode = CipherMode.CBC, Padding = PaddingMode.None };
            //transform the specified region of bytes array to resultArray
            ICryptoTransform cTransform = tdes.CreateDecryptor(keyArray, initVectorBytes);
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            //Release resources held by TripleDes Encryptor                
            cTransform.Dispose();
            tdes.Dispose();
            //Return the result
            return resultArray;
        }



        public static string BeautifyXML(string xml)
        {
            var doc = new XmlDocument();
            // With no resolver, external DTDs or entities named in the input are not fetched
            // during LoadXml.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            // Hands the freshly parsed document to the overload below, which modifies it.
            return BeautifyXML(doc);
        }

        public static string BeautifyXML(XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Uses one-space indentation and the platform newline. NewLineHandling.Replace also
            // converts newlines inside text content to Environment.NewLine.
            settings.IndentChars = (" ");
            settings.NewLineChars = Environment.NewLine;
            settings.NewLineHandling = NewLineHandling.Replace;

            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                // A leading processing-instruction node is removed from the caller's own document
                // before saving, so a shared XmlDocument loses it for good.
                if (doc.ChildNodes[0] is XmlProcessingInstruction)
                {
                    doc.RemoveChild(doc.ChildNodes[0]);
                }
                doc.Save(writer);
        
                return sb.ToString();
            }
        }


        /// <summary>
        /// Each byte is written as two uppercase hex digits and a space. After every 16th byte
        /// comes a space, a text column (codes 32 to 127 as characters, others as '.') and '\n'.
        /// For {0x41, 0x0A} the result is "41 0A  A.", with no trailing newline on a partial last
        /// row.
        /// </summary>
        public static string DumpBytes(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            
            string ascii = "";
            for(int i = 0; i < bytes.Length; i ++)
            {
                sb.Append($"{bytes[i]:X2} ");
                if(bytes[i] >= 32 && bytes[i] < 128)
                {
                    ascii += Convert.ToChar(bytes[i]);
                }
                else
                {
                    ascii += ".";
                }

                // i % 16 == 15 closes a row after bytes 15, 31 and so on, then resets the text
                // column.
                if(i % 16 == 15)
                {
                    sb.Append(" ").Append(ascii);
                    ascii = "";
                    sb.Append('\n');
                }
            }
            // A partial last row still gets its text column, but no newline.
            if(ascii != "")
            {
                sb.Append(" ").Append(ascii);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Parse a ESignal string symbol and convert it to a root string.
        /// </summary>
        /// <param name="symbol">Given string representation of a esignal style symbol</param>
        /// <returns>The root representation of the given symbol</returns>
        public static String GetRootFor(String symbol)
        {

            //special case for CME.OV
            if (Regex.IsMatch(symbol, "^[a-zA-Z]+@"))
            {
                // Symbols that begin with letters followed by '@' have no root and give the empty
                // string.
                return "";
            }

            // Matches "A B<sep>C", where sep is one '-' or '='. The replacement keeps A, sep and C
            // and drops the space and B. Because the groups are greedy, the last space and last
            // separator are used, so "ABC DEF-GHI" becomes "ABC-GHI".
            String fullContractNamePattern = "^(.{1,})\\s(.{1,})([\\-\\=]{1})(.{1,})$";
            String invIntPtn = "^(.{1,})\\s(.{1,})$";

            if (Regex.IsMatch(symbol, fullContractNamePattern))
            {
                return Regex.Replace(symbol, fullContractNamePattern, "$1$3$4");
            }
            // Any other text containing a space keeps only what comes before the last space: "ABC
            // DEF" gives "ABC" and "A B C" gives "A B".
            if (Regex.IsMatch(symbol, invIntPtn))
            {
                return Regex.Replace(symbol, invIntPtn, "$1");
            }

            // Symbols with no space go to the segmenter, built with false, and its Root is
            // returned.
            return new ESignalSymbolNameSegmenter(symbol, false).Root;
        }
    }
}
