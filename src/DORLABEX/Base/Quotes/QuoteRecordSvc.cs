/*
 * A node service for a quote record: one symbol with a list of fields, whose reply holds a value
 * per field. The symbol and field names come from the request and are cached on first read.
 * ObjValues selects the reply values, in field order, into a cached array. That array is dropped
 * on each change, so the next read fetches fresh values.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.Quotes {
  public class QuoteRecordSvc : NodeSvcTT<QuoteRecordSvc, XLQuoteRecordParams, XLQuoteRecordParamsView, TVarValueRecordView, TFlatNullView> {
    public static readonly TSvcType SvcType = new TSvcType((ushort)268);
    string mySymbolName;
    string[] myFieldNames;
    object[] myObjValues;

    public QuoteRecordSvc() : base(SvcType) {
    }
    public QuoteRecordSvc(XLQuoteRecordParams rq, Action<QuoteRecordSvc> onChanged = null, Action<QuoteRecordSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo) {
    }

    public string SymbolName { get { return this.getSymbolName(); } }
    string getSymbolName() {
      if (this.mySymbolName == null) {
        this.mySymbolName = this.RqView.Symbol.ToString();
      }
      return this.mySymbolName;
    }

    public int FieldCount { get { return (int)this.RqView.FieldList.Count; } }
    public string[] FieldNames { get { return this.getFieldNames(); } }
    string[] getFieldNames() {
      if (this.myFieldNames == null) {
        this.myFieldNames = this.RqView.FieldList.GetStringArray();
      }
      return this.myFieldNames;
    }

    public object[] ObjValues { get { return this.getObjValues(); } }
    /// <summary>
    /// The array has one slot per requested field and is filled in FieldNames order.
    /// </summary>
    object[] getObjValues() {
      if (this.myObjValues == null) {
        this.myObjValues = new object[this.FieldCount];
        this.RpView.Select(this.FieldNames, this.myObjValues);
      }
      return this.myObjValues;
    }

    /// <summary>
    /// The cache is cleared before the base call, so anything the base call runs reads the new
    /// reply.
    /// </summary>
    protected override void OnInnerChanged(INodeSvc svc) {
      this.myObjValues = null;
      base.OnInnerChanged(svc);
    }
  }
}
