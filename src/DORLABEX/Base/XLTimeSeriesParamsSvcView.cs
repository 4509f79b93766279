/*
 * Flattens a list of symbols and their per-symbol field lists into symbol.field strings.
 * EnumerateKeyValue pairs each key with every entry of the list at the same index,
 * EnumerateSymbolsAndFields formats each pair, and JoinSymbolsAndFields joins the results with
 * semicolons. The extension methods apply the same chain to an IXLTimeSeriesParamsSvcView.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CU;
using CU.ShMem;

namespace DORLABEX.Base
{
    public static class XLTimeSeriesParamsSvcView
    {
        /// <summary>
        /// keyValues must have an entry for every index below keys.Count, and a key whose list is
        /// empty yields no pairs. The sequence is lazy, so the views are read only as it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> EnumerateKeyValue(TStringArrayView keys, TFlatListView<TStringArray, TStringArrayView> keyValues)
        {
            for (uint i = 0; i < keys.Count; i++)
            {
                var currentKeyStr = keys.GetStringAt(i);
                var currentKeyValues = keyValues.GetViewAt(i);
                
                for (uint j = 0; j < currentKeyValues.Count; j++)
                {
                    var value = currentKeyValues.GetStringAt(j);
                    yield return new KeyValuePair<string, string>(currentKeyStr, value);
                }
            }
        }
        public static IEnumerable<string> EnumerateSymbolsAndFields(TStringArrayView symbolList, TFlatListView<TStringArray, TStringArrayView> symbolFieldsList)
        {
            foreach (var kv in EnumerateKeyValue(symbolList, symbolFieldsList))
                yield return $"{kv.Key}.{kv.Value}";
        }
        /// <summary>
        /// Example: symbols A and B with field lists [x, y] and [z] give A.x;A.y;B.z. No pairs at
        /// all give an empty string.
        /// </summary>
        public static string JoinSymbolsAndFields(TStringArrayView symbolList, TFlatListView<TStringArray, TStringArrayView> symbolFieldsList)
        {
            var buf = new StringBuilder();
            var first = true;
            
            foreach (var i in EnumerateSymbolsAndFields(symbolList, symbolFieldsList))
            {
                if (first)
                    first = false;
                else
                    buf.Append(';');

                buf.Append(i);
            }
            
            return buf.ToString();
        }
        
        //
        // Extension Methods operating on IXLTimeSeriesParamsSvcView
        // 
        
        public static string JoinSymbolsAndFields(this IXLTimeSeriesParamsSvcView v) { return JoinSymbolsAndFields(v.SymbolList, v.SymbolFieldsList); }
        public static IEnumerable<string> EnumerateSymbolsAndFields(this IXLTimeSeriesParamsSvcView v) { return EnumerateSymbolsAndFields(v.SymbolList, v.SymbolFieldsList); }
    }
}
