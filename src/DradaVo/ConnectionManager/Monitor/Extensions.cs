/*
 * Turns an object's public properties into name/value pairs, hiding secret-looking values, and
 * writes such pairs into a RichTextBox as styled lines. ToPropertyValuePairs reads each property
 * by reflection and passes its name and value to processPropertyValue, which chooses by the name
 * alone whether to mask, trim or keep the value. AppendKeyValuePairs hands each pair to
 * AppendKeyValuePair, which writes an italic key, a bold value and a line break.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DradaVo.ConnectionManager.Monitor
{
    static class Extensions
    {
        /// <summary>
        /// Runs lazily, reading properties only as the caller enumerates. A null object yields no
        /// pairs.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, object>> ToPropertyValuePairs(this object value)
        {
            if (value != null)
            {
                var properties = value.GetType().GetProperties();
                if (properties != null)
                {
                    foreach (var prop in properties)
                    {
                        yield return new KeyValuePair<string, object>(prop.Name, processPropertyValue(prop.Name, prop.GetValue(value)));
                    }
                }
            }
        }

        internal static object processPropertyValue(string name, object value)
        {
            if (name == null) return Enumerable.Empty<string>();
            // Names are matched without regard to case. A matching value becomes one asterisk per
            // character, so "abc" becomes "***" and a null value becomes an empty string.
            if (name.ToLowerInvariant().Contains("password") || name.ToLowerInvariant() == "enckey")
            {
                return string.Join(string.Empty, value?.ToString()?.Select(it => "*") ?? Enumerable.Empty<string>());
            }
            else if (name.ToLowerInvariant()== "token" || name.ToLowerInvariant() == "ssotoken")
            {
                // Keeps the text before the second dot, so "aaa.bbb.ccc" becomes "aaa.bbb". A null
                // or whitespace token, or one without a second dot, becomes an empty string.
                if (string.IsNullOrWhiteSpace(value?.ToString())) return string.Empty;
                var secondDot = value.ToString().IndexOf('.', value.ToString().IndexOf('.') + 1);
                return secondDot < 0 ? string.Empty : value.ToString().Substring(0, secondDot);
            }
            return value;
        }



        public static void AppendKeyValuePair(this RichTextBox richTextBox, string key, object value)
        {
            // Each font set here styles only the text appended after it. The final switch back to
            // regular keeps later appends from staying bold.
            richTextBox.SelectionFont = new Font(richTextBox.Font, FontStyle.Italic);
            richTextBox.AppendText(key);
            richTextBox.AppendText(": ");
            richTextBox.SelectionFont = new Font(richTextBox.Font, FontStyle.Bold);
            richTextBox.AppendText(value != null ? value.ToString() : "null");
            richTextBox.SelectionFont = new Font(richTextBox.Font, FontStyle.Regular);
            richTextBox.AppendText(Environment.NewLine);
        }



        public static void AppendKeyValuePairs(this RichTextBox richTextBox, IEnumerable<KeyValuePair<string, object>> values)
        {
            foreach (var t in values)
            {
                richTextBox.AppendKeyValuePair(t.Key, t.Value);
            }
        }
    }
}
