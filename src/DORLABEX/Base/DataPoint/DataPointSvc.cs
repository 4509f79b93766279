/*
 * Declares the data point node service, type code 257, whose request is an XLDataPointParams
 * object and whose reply is read as a TVarValueView, with SvcType passed to the base by both
 * constructors.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.DataPoint
{
    public class DataPointSvc : NodeSvcTT<DataPointSvc
                                   , XLDataPointParams
                                   , XLDataPointParamsView
                                   , TVarValueView
                                   , TFlatNullView> {

      public DataPointSvc() : base(SvcType) { }
	  public DataPointSvc(XLDataPointParams rq, Action<DataPointSvc> onChanged = null, Action<DataPointSvc> onInfo = null) : base (SvcType, rq, onChanged, onInfo) {}

      public static readonly TSvcType SvcType = new TSvcType(257);
    }
}
