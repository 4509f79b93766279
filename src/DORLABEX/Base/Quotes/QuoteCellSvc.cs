/*
 * Exposes one quote value, a symbol and field pair, as a node service, and gives the provider side
 * a link base that publishes that value. Clients build a QuoteCellSvc from the symbol, field and
 * snapshot flag, optionally with analytics parameters. The request is read back through RqView and
 * the reply through RpView. A provider subclass of QuoteCellSvcLinkBase calls SetObjReply to set
 * the reply value and flush it. Both sides write each construction, change or flush to the debug
 * log under their own class name.
 */
using System;
using System.Collections.Generic;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.Quotes {

  public class QuoteCellSvc : NodeSvcTT<QuoteCellSvc, XLQuoteCellParams, XLQuoteCellParamsView, TVarValueView, TFlatNullView> {
    public static readonly TSvcType SvcType = new TSvcType((ushort)269);
    string mySymbolName;
    string myFieldName;


    /// <summary>
    /// The params object is disposed when the using block ends, right after the service has been
    /// constructed from it.
    /// </summary>
    public static QuoteCellSvc Construct(string symbol, string field, bool isSnapshot, Action<QuoteCellSvc> onChanged = null, Action<QuoteCellSvc> onInfo = null) {
      using (var xlp = XLQuoteCellParams.Construct(symbol, field, isSnapshot)) {
        return new QuoteCellSvc(xlp, onChanged, onInfo);
      }
    }
    public static QuoteCellSvc Construct(string symbol, string field, bool isSnapshot, IEnumerable<string> analyticsParams, Action<QuoteCellSvc> onChanged = null, Action<QuoteCellSvc> onInfo = null) {
      using (var xlp = XLQuoteCellParams.Construct(symbol, field, isSnapshot, analyticsParams)) {
        return new QuoteCellSvc(xlp, onChanged, onInfo);
      }
    }
    public QuoteCellSvc() : base(SvcType) {
    }
    public QuoteCellSvc(XLQuoteCellParams rq, Action<QuoteCellSvc> onChanged = null, Action<QuoteCellSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo) {
      writeToDebugLog($"Constructed for {this.SymbolName}.{this.FieldName}");
    }

    public string SymbolName { get { return this.getSymbolName(); } }
    /// <summary>
    /// Reads the symbol from the request view on first use and caches it; a null cache means it has
    /// not been read yet.
    /// </summary>
    string getSymbolName() {
      if (this.mySymbolName == null) {
        this.mySymbolName = this.RqView.Symbol.ToString();
      }
      return this.mySymbolName;
    }

    public string FieldName { get { return this.getFieldName(); } }
    /// <summary>
    /// Same lazy caching as the symbol name, read from the request's Field.
    /// </summary>
    string getFieldName() {
      if (this.myFieldName == null) {
        this.myFieldName = this.RqView.Field.ToString();
      }
      return this.myFieldName;
    }

    public object ObjValue { get { return this.RpView.GetObject(); } }

    /// <summary>
    /// Logs the new value, with a null value shown as the text null, before the base handling runs.
    /// </summary>
    protected override void OnInnerChanged(INodeSvc svc) {
      var obj = this.ObjValue;
      var s = obj != null ? obj.ToString() : "null";
      writeToDebugLog($"OnChanged: {this.SymbolName}.{this.FieldName} = {s}");
      base.OnInnerChanged(svc);
    }

    static void writeToDebugLog(string msg) {
      DebugLogFile.AppendLine(msg, nameof(QuoteCellSvc));
    }
  }

  public class QuoteCellSvcLinkBase : TProviderLinkBase<XLQuoteCellParamsView, TVarValue, TFlatNull> {
    public const string SvcLinkName = "QuoteCellSvcLink";
    protected QuoteCellSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) {
      var s = this.RqView.Symbol.ToString();
      var f = this.RqView.Field.ToString();
      writeToDebugLog($"Constructed for {s}.{f}");
    }

    /// <summary>
    /// Sets the reply and flushes it at once, so each call publishes exactly one value.
    /// </summary>
    protected void SetObjReply(object objValue) {
      this.ReplyBuilder.Set(objValue);
      this.FlushReply();
    }

    /// <summary>
    /// Logs the symbol and field of every flush, including those made through SetObjReply, then
    /// hands over to the base flush.
    /// </summary>
    public override void FlushReply() {
      var s = this.RqView.Symbol.ToString();
      var f = this.RqView.Field.ToString();
      writeToDebugLog($"FlushReply: {s}.{f}");
      base.FlushReply();
    }
    static void writeToDebugLog(string msg) {
      DebugLogFile.AppendLine(msg, nameof(QuoteCellSvcLinkBase));
    }
  }
}
