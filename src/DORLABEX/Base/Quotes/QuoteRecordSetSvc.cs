/*
 * Expands one record-set request into one QuoteRecordSvc per symbol. Each one asks for the full
 * field list with the set's snapshot flag, and all of them go to the base array service together.
 */
using System;
using System.Linq;
using CU.ShMem;

namespace DORLABEX.Base.Quotes;

public class QuoteRecordSetSvc : NodeSvcArraySvc {

  public QuoteRecordSetSvc(
      XLQuoteRecordSetParams rq,
      Action<INodeSvc> onChanged = null, Action<INodeSvc> onInfo = null) :
      base(onChanged, onInfo) {
    string isUntillClosed = "";
    var symbolParams = rq.SymbolList;
    var fieldsParam = rq.FieldList;
    var isSnapshot = rq.IsSnapshot;
    var qtyRecords = rq.SymbolList.Count;
    var fieldsQuery = fieldsParam.AsEnumerable();
    var arrSvc = new INodeSvc[symbolParams.Count];
    for (uint i = 0; i < qtyRecords; i++) {
      var q = XLQuoteRecordParams.Construct(symbolParams.GetStringAt(i), fieldsQuery, isSnapshot.Value, isUntillClosed);
      var s = new QuoteRecordSvc(q);
      arrSvc[i] = s;
    }
    // This runs only after the loop has filled every slot, so no entry is null.
    AddListAndFireIfResolved(arrSvc);
  }

}
