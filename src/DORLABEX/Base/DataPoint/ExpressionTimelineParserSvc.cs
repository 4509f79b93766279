/*
 * Sends a list of expressions to the timeline parser service, type code 276, and waits for its
 * string reply. Each ToString overload waits up to a timeout and gives an empty string when no
 * reply arrives. The overload that takes a list of strings first checks a per-thread cache keyed
 * by the expressions joined with "!", and it stores only replies that are not blank.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;

namespace DORLABEX.Base.DataPoint
{
    public class ExpressionTimelineParserSvc : NodeSvcTT<ExpressionTimelineParserSvc
                                   , TStringArray
                                   , TStringArrayView
                                   , TStringView
                                   , TFlatNullView> {

      public ExpressionTimelineParserSvc() : base(SvcType) { }
      public ExpressionTimelineParserSvc(TStringArray rq, Action<ExpressionTimelineParserSvc> onChanged = null, Action<ExpressionTimelineParserSvc> onInfo = null) : base (SvcType, rq, onChanged, onInfo) {}

      public static string ToString(TStringArray rq, int toutMs = 5000) {
        using var tp = new ExpressionTimelineParserSvc(rq);
        if (NodeSvcUtil.WaitForReply_TotalTimeOut(tp.InnerNodeSvc, toutMs)) {
          return tp.RpView.Value;
        }

        return string.Empty;
      }
      public static string ToString(IEnumerable<string> expList, int toutMs = 5000) {
        // For example, ["x", "y"] becomes the cache key "x!y".
        var expListKey = string.Join("!", expList);
        var result = tryFindInCache(expListKey);
        if (result is not null) {
          return result;
        }

        using var rq = new TStringArray();
        rq.AppendRange(expList);
        result = ToString(rq, toutMs);
        // Blank or timed-out results are not cached, so the same list is sent again on the next
        // call.
        if (!string.IsNullOrWhiteSpace(result)) {
          addToCache(expListKey, result);
          return result;
        }
        return string.Empty;

      }
      public static string ToString(TStringArrayView formulaArrayView, int toutMs = 5000) { 
        return ToString(formulaArrayView.GetStringArray(), toutMs);
      }

      /// <summary>
      /// Each thread gets its own cache, created on first store by addToCache, and no entries are
      /// removed anywhere in this class.
      /// </summary>
      [ThreadStatic]
      private static Dictionary<string, string> myResultCache;
      private static string tryFindInCache(string expListKey) { 
        if (myResultCache == null) {
          return null;
        }
        return myResultCache.TryGetValue(expListKey, out var result) ? result : null;
      }
      private static void addToCache(string expListKey, string result) { 
        if (myResultCache == null) {
          myResultCache = new Dictionary<string, string>();
        }

        myResultCache[expListKey] = result;
      }

      public static readonly TSvcType SvcType = new TSvcType(276);
    }
}
