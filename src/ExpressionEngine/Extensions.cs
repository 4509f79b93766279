using Irony.Parsing;

using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ExpressionEngine
{
    public static class Extensions
    {
        #region public extension methods

        /// <summary>
        /// Metoda konwertująca obiekt na IParameter
        /// </summary>
        /// <param name="value">obiekt do konwersji</param>
        /// <returns></returns>
        public static IParameter ToParameter(this object value)
        {
            // A null value becomes the shared NULL parameter, not a null reference.
            if (value == null)
            {
                return NULL.Instance;
            }

            if (value is IParameter parameter)
            {
                return parameter;
            }
            // int, long and uint all become Integer, and float is widened to Double.
            if (value is int iNumber)
            {
                return new Integer(iNumber);
            }
            if (value is long lNumber)
            {
                return new Integer(lNumber);
            }
            if (value is uint uNumber)
            {
                return new Integer(uNumber);
            }
            if (value is float fNumber)
            {
                return new Parameters.Double((double)fNumber);
            }
            if (value is double dNumber)
            {
                return new Parameters.Double(dNumber);
            }
            if (value is System.DateTime dateTimeValue)
            {
                return new Parameters.DateTime(dateTimeValue);
            }
            if (value is System.TimeSpan timeSpanValue)
            {
                return new Parameters.TimeSpan(timeSpanValue);
            }
            // The ToString text is tested for a boolean before the string check, so the strings
            // "true" or "False" become Boolean, not String.
            if (bool.TryParse(value.ToString(), out var bValue))
            {
                return new Parameters.Boolean(bValue);
            }
            if (value is string sValue)
            {
                return new Parameters.String(sValue);
            }

            // Any other type is wrapped as an Object parameter.
            return new Parameters.Object(value: value);
        }

        /// <summary>
        /// Konwertuje obiekt do parametru string
        /// </summary>
        /// <param name="value">Obiekt do konwersji</param>
        /// <returns></returns>
        public static IParameter ToStringParameter(this string value) => new Parameters.String(value);

        /// <summary>
        /// Enumerator to wyliczenie parametrów
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static IEnumerable<IParameter> ToEnumerableParameters(this IEnumerator values)
        {
            // A null enumerator yields an empty sequence.
            if (values != null)
                while (values.MoveNext())
                    yield return values.Current.ToParameter();
        }
        #endregion

        #region internal extension methods

        /// <summary>
        /// Usuwanie wszystkich spacji ze stringa
        /// </summary>
        /// <param name="value">Obiekt do usunięcia spacji</param>
        /// <returns></returns>
        internal static string RemoveWhiteSpaces(this string value)
        {
            // The number of unescaped double quotes seen so far; an even count means the current
            // position is outside a quoted string.
            ulong inDoubleQuote = 0;

            var result = new StringBuilder();
            var prevChar = '\0';

            foreach (var currentChar in value)
            {
                // check if whitespace check if blank is in quote
                if (char.IsWhiteSpace(currentChar) && inDoubleQuote % 2 == 0)
                {
                    // ignore whitespace
                    prevChar = currentChar;
                    // prevChar is updated even for skipped whitespace, so a backslash followed by
                    // a space does not escape the next quote.
                    continue;
                }

                // check if blank is in quote
                // quote is \" so check for prev char
                if (currentChar == '\"' && prevChar != '\\')
                {
                    // if in quote then mark
                    inDoubleQuote++;
                }

                prevChar = currentChar;
                // add curr char
                result.Append(currentChar);
            }

            return result.ToString();
        }

        /// <summary>
        /// Dodanie cudzysłowu wokół indeksów
        /// </summary>
        /// <param name="value">Tekst wejściowy</param>
        /// <returns></returns>
        internal static string AddQuotesAroundIndexes(this string value)
        {
            // inIndex is true inside a double-quoted string, where brackets are left as they are.
            bool inIndex = false;
            StringBuilder result = new StringBuilder();
            foreach (var c in value)
            {
                switch (c)
                {
                    // Quotes escaped with a backslash still toggle the state here, unlike in
                    // RemoveWhiteSpaces.
                    case '\"': inIndex = !inIndex; result.Append(c); break;
                    case '[':
                        result.Append(c);
                        if (inIndex)
                            break;//skip
                        // Outside a string, `a[b]` becomes `a["b"]`, so the index key is read as a
                        // string literal.
                        result.Append('\"');
                        break;
                    case ']':
                        if (!inIndex)
                            result.Append('\"');
                        result.Append(c);
                        break;
                    default:
                        result.Append(c);
                        break;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Porównuje parametry
        /// </summary>
        /// <param name="fst">Pierwszy parametr do porównania</param>
        /// <param name="snd">Drugi parametr do porównania</param>
        /// <returns>Prawda jeżeli równe Fałsz jeżeli różne</returns>
        internal static bool EqualTo(this IParameter fst, IParameter snd)
        {
            // Two null parameters are equal, and a null parameter equals nothing else; the same
            // applies to null values.
            if (fst == null)
            {
                return snd == null;
            }
            if (snd == null)
            {
                return fst == null;
            }
            if (fst.Value == null)
            {
                return snd.Value == null;
            }
            if (snd.Value == null)
            {
                return fst.Value == null;
            }
            // Equal either as parameters or by their underlying values; for example, Double 2.0
            // equals Integer 2 through Double.Equals.
            if (fst.Equals(obj: snd) || fst.Value.Equals(obj: snd.Value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Porównuje parametry
        /// </summary>
        /// <param name="fst">Pierwszy parametr do porównania</param>
        /// <param name="snd">Drugi parametr do porównania</param>
        /// <returns>0 - równe, 1 - większy, -1 - mniejszy</returns>
        internal static int CompareTo(this IParameter fst, IParameter snd)
        {
            // Null sorts before any non-null parameter, and a null Value sorts before any non-null
            // Value.
            if (fst == null)
            {
                if (snd != null)
                    return -1;
                return 0;
            }
            if (snd == null)
            {
                if (fst != null)
                    return 1;
                return 0;
            }

            if (fst.Value == null)
            {
                if (snd.Value != null)
                {
                    return -1;
                }
                return 0;
            }
            if (snd.Value == null)
            {
                if (fst.Value != null)
                {
                    return 1;
                }
                return 0;
            }

            if (fst.Equals(obj: snd) || fst.Value.Equals(obj: snd.Value))
            {
                return 0;
            }

            // The parameter's own IComparable is tried first, then the underlying value's; an
            // exception from either is wrapped in ArgumentEEException.
            try
            {
                if (fst is IComparable comp)
                    return comp.CompareTo(obj: snd);
                if (fst.Value is IComparable c)
                    return c.CompareTo(obj: snd.Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentEEException(
                    message: $"Unable to compare parameters: \"{fst}\", \"{snd}\".",
                    innerException: ex);
            }

            // Reached only when neither the parameter nor its value is comparable.
            throw new ArgumentEEException(
                    message: $"Unable to compare parameters: \"{fst}\", \"{snd}\".",
                    innerException: null);
        }


        /// <summary>
        /// The assembly's types that derive from baseType, less those that cannot be loaded: the back end is one
        /// assembly, and under Mono its WPF types do not load; the engine needs only its functions and parameters.
        /// </summary>
        internal static IEnumerable<Type> GetTypesOf(this System.Reflection.Assembly assembly, Type baseType)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
            return types.Where(it => { try { return it != null && baseType.IsAssignableFrom(it); } catch (TypeLoadException) { return false; } }).ToArray();
        }

        internal static string GetTermName(this ParseTreeNode parseTreeNode)
        {
            // Returns null for nodes that have no term.
            if (parseTreeNode.Term == null)
                return null;

            return parseTreeNode.Term.Name;
        }
        #endregion
    }
}
