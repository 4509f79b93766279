using System;
using System.Collections.Generic;
using System.Text;

namespace XL.Common
{
    /// <summary>
    /// Excel takes at most 255 characters in one RTD topic string and in one string constant of a
    /// formula. Split cuts longer topics into pieces (each but the last ends with the continuation
    /// mark) and Join puts them back; SplitConstant writes a long constant as "..."&"..." and
    /// JoinConstant reads it back.
    /// </summary>
    public static class RtdParamsCodec
    {
        public const int MaxLength = 255;
        private const string Continued = "~+";
        private const string ConstantJoint = "\"&\"";

        public static string[] Split(params string[] topics)
        {
            var result = new List<string>();
            foreach (var topic in topics ?? Array.Empty<string>())
            {
                var rest = topic;
                while (rest != null && (rest.Length > MaxLength || rest.EndsWith(Continued, StringComparison.Ordinal)))
                {
                    int n = Math.Min(rest.Length, MaxLength - Continued.Length);
                    result.Add(rest.Substring(0, n) + Continued);
                    rest = rest.Substring(n);
                }
                result.Add(rest);
            }
            return result.ToArray();
        }

        public static string[] Join(string[] args)
        {
            if (args == null)
                return null;
            var result = new List<string>();
            StringBuilder pending = null;
            foreach (var arg in args)
            {
                if (arg != null && arg.EndsWith(Continued, StringComparison.Ordinal))
                {
                    (pending ?? (pending = new StringBuilder())).Append(arg, 0, arg.Length - Continued.Length);
                    continue;
                }
                result.Add(pending == null ? arg : pending.Append(arg).ToString());
                pending = null;
            }
            if (pending != null)
                result.Add(pending.ToString());
            return result.ToArray();
        }

        /// <summary>
        /// The text between the outer quotes of a formula constant: pieces of at most MaxLength joined
        /// by "&amp;" (the caller adds the outer quotes).
        /// </summary>
        public static string SplitConstant(string value)
        {
            if (value == null || value.Length <= MaxLength)
                return value;
            var sb = new StringBuilder();
            for (int i = 0; i < value.Length; i += MaxLength)
            {
                if (i > 0)
                    sb.Append(ConstantJoint);
                sb.Append(value, i, Math.Min(MaxLength, value.Length - i));
            }
            return sb.ToString();
        }

        public static bool IsSplitConstant(string formulaText)
        {
            var s = formulaText?.Trim();
            return s != null && s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' && s.Contains(ConstantJoint);
        }

        public static string JoinConstant(string formulaText)
        {
            var s = formulaText.Trim();
            return s.Substring(1, s.Length - 2).Replace(ConstantJoint, "");
        }
    }
}
