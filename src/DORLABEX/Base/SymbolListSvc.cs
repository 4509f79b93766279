using System;
using System.Collections.Generic;
using System.Text;
using CU.ShMem;
using System.Linq;

namespace DORLABEX.Base {
  /// <summary>
  /// Service that expands server-side symbol lists: the request is the raw list text and the reply
  /// is the expanded array of symbols.
  /// </summary>
  public class SymbolListSvc : NodeSvcTT<SymbolListSvc, TString, TStringView, TStringArrayView, TFlatNullView> {
    public static readonly TSvcType SvcType = new TSvcType(0x0112);

    /// <summary>
    /// True when at least one entry starts with "*" and is more than a bare "*", so "*" alone is
    /// never treated as a list.
    /// </summary>
    public static bool ContainsSymbolList(string s) {
      return SplitList(s).Where(x => x.StartsWith("*") && x.Trim() != "*").Any();
    }

    public static string[] SplitList(string inList) {
      // Empty and whitespace-only entries are dropped, so ",,A, ,B" gives only "A" and "B".
      var splitList = inList.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(it => it.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToList();
      var resultList = new List<string>();

      var isInBuilder = false;
      var builder = "";

      //Splitting inList = "A@1,AGG@EXEC[GBP,EUR],..." by commas splits in and messes up the exec command.
      // Instead we'll build a new list where everything except exec commands are still split by commas.
      foreach (var s in splitList) {
        if (!isInBuilder) {
          // An "AGG@" entry with no "[" is neither added nor buffered, so it drops out of the
          // result.
          if (!s.StartsWith("AGG@", true, null)) {
            resultList.Add(s); //ordinary symbol
          } else {
            // The check is "> 0", not ">= 0", so a "[" as the first character does not count as a
            // bracket.
            if (s.IndexOf("[") > 0) {
              //It's an inList command
              if (s.IndexOf("]") < 0) {
                //We split it in the wrong place, detected Exec@[cols,x,y]
                builder = s;
                isInBuilder = true;
              } else {
                resultList.Add(s);
              }
            }
          }
        } else {
          // The pieces are joined back with a bare comma, so "AGG@X[GBP, EUR]" comes back as
          // "AGG@X[GBP,EUR]" because every piece was trimmed.
          builder = builder + "," + s;
          if (s.IndexOf("]") >= 0) {
            resultList.Add(builder);
            isInBuilder = false;
          }
        }
      }
      // An unclosed bracket at the end of the input still returns the gathered text as one last
      // entry.
      if (isInBuilder) {
        //In case it wasn't complete, catch anyway
        resultList.Add(builder);
      }

      return resultList.ToArray();
    }

    /// <summary>
    /// Returns a comma delimited string of a list where each item is guaranteed to be separated by a comma
    /// </summary>
    public static string JoinList(string[] sList) {
      return string.Join(",", sList);
    }

    /// <summary>
    /// Returns a comma delimited string of a list where each item is guaranteed to be separated by a comma
    /// </summary>
    public static string JoinList(TStringArrayView sList) {
      StringBuilder sb = new StringBuilder();
      // Reads the items straight from the shared-memory view without splitting them again.
      for (UInt32 i = 0; i < sList.Count; i++) {
        if (i > 0) {
          sb.Append(",");
        }

        sb.Append(sList.GetStringAt(i));
      }

      return sb.ToString();
    }

    public static string SplitAndJoinList(string sList) {
      return JoinList(SplitList(sList));
    }

    /// <summary>
    /// Get complete list of symbols from a potential exec command. If no timeout return the split list. Note: timeout below 20 seconds may not be complete
    /// </summary>
    public static string[] ToStringArray(string inList, int toutMs = 20_000) {
      // Plain symbol lists are only split locally and never go to the service.
      if (!ContainsSymbolList(inList)) {
        return SplitList(inList);
      }

      using (var t = new TString(inList)) {
        using (var svc = new SymbolListSvc(t)) {
          // If the wait times out, the locally split input is returned and the reply is not
          // expanded.
          if (!NodeSvcUtil.WaitForReply_TotalTimeOut(svc.InnerNodeSvc, toutMs)) {
            return SplitList(inList);
          }

          // A null reply array falls back to the raw input as a single entry; it is not split.
          return svc.RpView.GetStringArray() ?? new[] { inList };
        }
      }
    }

    public static string ToString(string inList, int toutMs = 20_000) {
      if (!ContainsSymbolList(inList)) {
        return SplitAndJoinList(inList);
      }

      using (var t = new TString(inList)) {
        using (var svc = new SymbolListSvc(t)) {
          if (!NodeSvcUtil.WaitForReply_TotalTimeOut(svc.InnerNodeSvc, toutMs)) {
            return SplitAndJoinList(inList);
          }

          return JoinList(svc.RpView);
        }
      }
    }

    //server created from rq
    public SymbolListSvc()
      : base(SvcType) {
    }

    //server and client created from rq
    public SymbolListSvc(TString rq, Action<SymbolListSvc> onChanged = null, Action<SymbolListSvc> onInfo = null)
      : base(SvcType, rq, onChanged, onInfo) {
    }
  }
}
