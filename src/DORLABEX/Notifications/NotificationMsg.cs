/*
 * Turns a raw message dictionary into notification data. The "title", "type", "content" and "id"
 * entries are read directly, and the constructor splits the content into an optional leading
 * "{name=value;...}" attribute block and the remaining text. The XL properties parse those
 * attributes into typed values with fallbacks, and ToNotificationRecord gathers them into a
 * record. UnitTest runs the same parse on a sample string and prints the result.
 */
using System;
using System.Collections.Generic;
using CU;

namespace DORLABEX.Notifications
{
    public class NotificationMsg
    {
        private const string XLTypeNM = "XLType";
        private const string XLSeverityNM = "XLSeverity";
        private const string XLIsDismissableNM = "XLIsDismissable";
        private const string XLExpiryNM = "XLExpiry";
        private const string XLDisplayFrequencyNM = "XLDisplayFrequency";

        public NotificationMsg(Dictionary<string, object> data)
        {
            myData = data;
            procContent();
        }
        public Dictionary<string, object> Data => myData;
        public Dictionary<string, string> Attributes => myAttributes;
        /// <summary>
        /// These indexers read the dictionary directly, so a missing key throws
        /// KeyNotFoundException, while a value that is present but not a string gives null.
        /// </summary>
        public string Title => myData["title"] as string;
        public string TypeChar => myData["type"] as string;
        public string Content => myData["content"] as string;
        public string StrID => myData["id"] as string;
        private string safeGetAttribute(string attrName)
        {
            if (myAttributes.TryGetValue(attrName, out var value))
                return value;
            return null;
        }
        public string XLTypeStr => safeGetAttribute(XLTypeNM);
        /// <summary>
        /// A recognised XLType attribute wins over the single-letter "type" entry; the letter is
        /// used only when the attribute is missing or parses as Undefined.
        /// </summary>
        public NotificationType XLType
        {
            get
            {
                var xlTypeFromStr = parseTypeStr(XLTypeStr);
                var xlTypeFromChar = parseTypeChar(TypeChar);
                if (!xlTypeFromStr.IsUndefined)
                    return xlTypeFromStr;
                return xlTypeFromChar;
            }
        }
        static NotificationType parseTypeChar(string typeChar)
        {
            // A null typeChar (a "type" that is null or not a string) gives Undefined.
            switch (typeChar?.ToUpper())
            {
                case "A": return NotificationType.Admin;
                case "M": return NotificationType.Marketing;
                case "R": return NotificationType.Release;
                case "S": return NotificationType.Alert;
                case "K": return NotificationType.KillSwitch;
                default: return NotificationType.Undefined;
            }
        }
        static NotificationType parseTypeStr(string typeStr)
        {
            return NotificationType.Parse(typeStr);
        }
        public string XLSeverityStr => safeGetAttribute(XLSeverityNM);
        public NotificationSeverity XLSeverity => NotificationSeverity.Parse(XLSeverityStr);
        public string XLIsDismissableStr => safeGetAttribute(XLIsDismissableNM);
        public bool XLIsDismissable
        {
            get
            {
                // A missing or unparseable value such as "yes" counts as not dismissable;
                // bool.TryParse accepts "true" or "false" in any letter case.
                if (!bool.TryParse(XLIsDismissableStr, out var result))
                    result = false;
                return result;
            }
        }
        public string XLExpiryStr => safeGetAttribute(XLExpiryNM);
        public NotificationExpiry XLExpiry
        {
            get
            {
                // The integer test runs first, so "30" means 30 days from this read rather than a
                // date. Each read builds a new value, so the resulting date moves with the time of
                // the call. Text that is neither an integer nor a date gives Undefined.
                if (int.TryParse(XLExpiryStr, out int days))
                    return NotificationExpiry.InDays(days);
                if (DateTime.TryParse(XLExpiryStr, out var date))
                    return NotificationExpiry.OnDate(date);
                return NotificationExpiry.Undefined;
            }
        }
        public string XLDisplayFrequencyStr => safeGetAttribute(XLDisplayFrequencyNM);
        public NotificationDisplayFrequency XLDisplayFrequency => NotificationDisplayFrequency.Parse(XLDisplayFrequencyStr);
        public int ID
        {
            get
            {
                // A missing, null or non-numeric id yields 0.
                try
                {
                    return int.Parse(StrID);
                }
                catch { return 0; }
            }
        }
        public string Text => myText;
        public NotificationRecord ToNotificationRecord()
        {
            return new NotificationRecord
            {
                ID = ID,
                Subject = Title,
                Text = Text,
                Type = XLType,
                Severity = XLSeverity,
                IsDismissable = XLIsDismissable,
                Expiry = XLExpiry,
                DisplayFrequency = XLDisplayFrequency
            };
        }
        private bool procContent()
        {
            // Attributes are cleared first, and empty or non-string content leaves them empty and
            // Text null. For example, "{XLType=Release;XLIsDismissable=true;}Hello" gives two
            // attributes and the Text "Hello".
            myAttributes.Clear();
            var content = myData["content"] as string;
            if (string.IsNullOrEmpty(content))
                return false;
            splitMsgContent(content, out var attrList, out var text);
            myText = text.ToString();
            return readNamedValues(attrList, myAttributes);
        }
        private static void splitMsgContent(string content, out StrView parameterList, out StrView text)
        {
            var rd = new StrReader(content);
            rd.SkipBlanks();
            // Content that does not start with '{' after leading blanks, or that has no closing
            // '}', is treated as all text with no attributes.
            if (!rd.Skip('{'))
            {
                parameterList = StrView.Null;
                text = content;
                return;
            }
            parameterList = rd.ReadTo('}');
            if (!parameterList.EndsWith("}"))
            {
                parameterList = StrView.Null;
                text = content;
                return;
            }
            // The block ends with '}' at this point, so one character is trimmed before the names
            // are parsed.
            parameterList = parameterList.TrimRight(1);
            text = rd.ReadToEnd();
        }
        private static bool readNamedValues(StrReader rd, Dictionary<string, string> attributes)
        {
            while (readNamedValue(rd, out var name, out var value))
            {
                // A repeated name keeps its last value; a quoted value is kept without its quotes.
                attributes[name.ToString()] = value.Unquoted.ToString();
                rd.Skip(';'); //ignore whether it matters or not
            }
            rd.SkipBlanks();
            // Parsing succeeds only if nothing but blanks remains after the last entry, so a
            // malformed entry makes the result false while the entries read before it stay in the
            // dictionary.
            return rd.IsEOS;
        }
        private static bool readNamedValue(StrReader rd, out StrView name, out StrView value)
        {
            name = StrView.Null;
            value = StrView.Null;
            // Commit is reached only when a name, '=', a value and a closing ';' all parse, so
            // every entry, the last one included, needs its own ';'; "a=1" on its own reads no
            // entry.
            using (var transaction = rd.Begin())
            {
                if (!readNameToken(rd, out name))
                    return false;
                if (!skipSeparator(rd, '='))
                    return false;
                if (!readValueToken(rd, out value))
                    return false;
                if (!skipSeparator(rd, ';'))
                    return false;
                transaction.Commit();
                return true;
            }
        }
        private static bool readNameToken(StrReader rd, out StrView name)
        {
            name = StrView.Null;
            rd.SkipBlanks();
            name = rd.Read(StrUtil.RIdentifier);
            return !name.IsNull;
        }
        private static bool readValueToken(StrReader rd, out StrView value)
        {
            var rValue = StrUtil.RString; // "..." or '...' (so the value can contain separators)
            var rBeforeSemiColon = StrRecognizer.TEndsBefore.Char(';'); // text up to but not including a semi-colon
            rd.SkipBlanks();
            // A quoted value is tried first so that it may contain ';' or '='. Otherwise the value
            // runs up to the next ';', so "a = x y;" gives "x y" with the leading blanks skipped,
            // and "a=;" fails because the value is empty.
            value = rd.Read(rValue);
            if (value.NotEmpty)
                return true;
            value = rd.Read(rBeforeSemiColon);
            return value.NotEmpty;
        }
        private static bool skipSeparator(StrReader rd, char separatorChar)
        {
            rd.SkipBlanks();
            return rd.Skip(separatorChar);
        }
        /// <summary>
        /// Unlike the constructor, this fills a new dictionary whose names are case-sensitive and
        /// returns the parse result.
        /// </summary>
        private static bool parseMsgContent(string content, out Dictionary<string, string> attributes, out string remainingContent)
        {
            attributes = new Dictionary<string, string>();
            splitMsgContent(content, out var parameterList, out var text);
            remainingContent = text.ToString();
            if (!readNamedValues(parameterList, attributes))
                return false;
            return true;
        }
        public static bool UnitTest()
        {
            var content = "{param1=value1;param2=\"value with spaces\";param3=value3;}This is the remaining content.";
            if (!parseMsgContent(content, out var attributes, out var remaining))
            {
                Console.WriteLine("Failed to parse message content.");
                return false;
            }
            Console.WriteLine("Parsed attributes:");
            foreach (var kvp in attributes)
            {
                Console.WriteLine($"{kvp.Key}: {kvp.Value}");
            }
            Console.WriteLine($"Remaining content: {remaining}");
            return true;
        }
        private Dictionary<string, object> myData;
        private string myText;
        /// <summary>
        /// Attribute names are matched ignoring case, so "xltype" finds the XLType entry.
        /// </summary>
        private Dictionary<string, string> myAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
