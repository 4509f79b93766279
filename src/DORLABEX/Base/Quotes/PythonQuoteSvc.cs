/*
 * Defines a client service that requests a quote by symbol and process ID and receives a variant
 * value, plus a provider link base that sends such a value back. Request fields are cached after
 * their first read, while the reply is read fresh on each access.
 */
using System;
using System.Runtime.CompilerServices;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.Quotes;

public class PythonQuoteSvc :
    NodeSvcTT<PythonQuoteSvc, PythonQuoteParams, PythonQuoteParamsView, TVarValueView, TFlatNullView> {

  public static readonly TSvcType SvcType = new TSvcType(290);

  public static PythonQuoteSvc Construct(string symbol, int processID,
      Action<PythonQuoteSvc> onChanged = null, Action<PythonQuoteSvc> onInfo = null) {
    using (var rq = PythonQuoteParams.Construct(symbol, processID)) {
      return new PythonQuoteSvc(rq, onChanged, onInfo);
    }
  }

  public PythonQuoteSvc() : base(SvcType) { }
  public PythonQuoteSvc(PythonQuoteParams rq, Action<PythonQuoteSvc> onChanged = null, Action<PythonQuoteSvc> onInfo = null)
      : base(SvcType, rq, onChanged, onInfo) {
  }

  string mySymbolName;
  public string SymbolName => getSymbolName();

  string getSymbolName() {
    if (mySymbolName == null)
      mySymbolName = RqView.Symbol.ToString();
    return mySymbolName;
  }

  /// <summary>
  /// A value of zero or less counts as unread, so it is fetched from the view again.
  /// </summary>
  int myProcessID = -1;
  public int ProcessID => getProcessID();

  int getProcessID() {
    if (myProcessID <= 0)
      myProcessID = RqView.ProcessID.Value;
    return myProcessID;
  }


  /// <summary>
  /// Not cached: each access asks the reply view again, so it shows the latest reply.
  /// </summary>
  public object ObjValue
    => RpView.GetObject();
}



public class PythonQuoteSvcLinkBase
  : DORLABEX.Base.ProviderKit.TProviderLinkBase<PythonQuoteParamsView, TVarValue, TFlatNull> {

  public const string SvcLinkName = "PythonQuoteSvcLink";

  protected PythonQuoteSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }

  /// <summary>
  /// Set comes before FlushReply so that the flushed reply holds the new value.
  /// </summary>
  protected void SetObjReply(object objValue) {
    ReplyBuilder.Set(objValue);
    FlushReply();
  }
}
