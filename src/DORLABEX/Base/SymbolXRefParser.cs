/*
 * Pulls fields out of a JSON-like text reply by scanning for quoted keys instead of fully parsing
 * it. SplitResultList finds the "results" array and returns each brace-delimited object body as a
 * view. The Extract methods then search one such view for a quoted key, a colon and a quoted
 * string value, and return null when any step fails to match.
 */
using System;
using System.Collections.Generic;
using CU;

namespace DORLABEX.Base {
  public class SymbolXRefParser {

    static readonly string tagResults = Quote("results");
    static readonly string tagSymbol = Quote("t");
    static readonly string tagDescription = Quote("d");
    static readonly string tagExchange = Quote("e");
    static readonly string tagType = Quote("type");

    /// <summary>
    /// Returns null rather than a partial list when the key, colon, either bracket or an object's
    /// end is missing; an empty array gives an empty list.
    /// </summary>
    public static List<StrView> SplitResultList(string s) {
      var r = new StrReader(s);
      var results = new List<StrView>();
      if (!r.SkipTo(tagResults)) {
        return null;
      }
      if (!r.Skip(':')) {
        return null;
      }
      if (!r.Skip('[')) {
        return null;
      }
      while (r.Skip('{')) {
        var rr = r.ReadTo('}');
        if (rr.IsNull) {
          return null;
        }
        // Drops a trailing brace if ReadTo kept it, so each view holds only the object body.
        if (rr.IsBack('}')) {
          rr = rr.TrimRight(1);
        }
        results.Add(rr);
        r.Skip(',');
      }
      if (!r.Skip(']')) {
        return null;
      }
      return results;
    }

    private static string extractStrValue(StrView s, string quotedValueName) {
      var r = new StrReader(s);
      if (!r.SkipTo(quotedValueName, true)) {
        return null;
      }
      if (!r.Skip(':')) {
        return null;
      }
      // Only string values are accepted; a number, boolean or null after the colon yields null.
      if (r.PeekChar() != '\"') {
        return null;
      }
      r.String.ReadValue(out var sv);
      return sv;
    }

    public static string ExtractStrValue(StrView s, string valueName) {
      var qvn = StrView.DQuote(valueName);
      return extractStrValue(s, qvn);
    }

    public static string ExtractSymbol(StrView s) {
      return extractStrValue(s, tagSymbol);
    }

    public static string ExtractDescription(StrView s) {
      return extractStrValue(s, tagDescription);
    }

    public static string ExtractExchange(StrView s) {
      return extractStrValue(s, tagExchange);
    }

    public static string ExtractType(StrView s) {
      return extractStrValue(s, tagType);
    }

    private static string Quote(string s) {
      return StrView.DQuote(s);
    }
  }
}
