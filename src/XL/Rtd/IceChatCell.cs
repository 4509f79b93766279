/*
 * Publishes a recognition-cell service as an RTD topic. The constructor builds the service with a
 * change callback and raises one change at once; every later service change is forwarded the same
 * way. Each value read then maps the service state to a cell value. Dispose releases the service
 * first, then the request, then the base topic.
 */
using System;
using CU;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using static XL.Common.XLUdfInfo;
using XL.Services;
#pragma warning disable 612
namespace XL.Rtd
{
  [Obsolete("RecognitionCellService is obsolete. Use RecognitionTableService instead.")]
  internal class IceChatCell : RtdTopicBase
  {
    private XLRecognitionCellParams myRq;
    private RecognitionCellService mySvc;

    public IceChatCell(IRtdTopicManager parent, Int32 topicID, XLRecognitionCellParams rq) : base(parent, topicID)
    {
      myRq = rq;
      mySvc = new RecognitionCellService(myRq, onChanged);
      FireChanged();
    }

    public override void Dispose()
    {
      if (mySvc != null) { mySvc.Dispose(); mySvc = null; }
      if (myRq != null) { myRq.Dispose(); myRq = null; }
      base.Dispose();
    }

    private void onChanged(INodeSvcT<XLRecognitionCellParamsView, TVarView> src) { FireChanged(); }

    protected override Object getValue()
    {
      // Error text takes precedence over readiness. The method falls through to null both while
      // the service is not ready and when the ready value is undefined.
      if (mySvc.IsError) return mySvc.ErrorView.ToString();
      if (mySvc.IsReady)
      {
        var view = mySvc.RpView;
        var val = view.ToValueObject();
        if (!XllUtil.isUndefined(val))
          return RtdValueDecoder.EnsureLocalTimeIfDateTime(val);
      }
      return null;
    }

    protected override FlatHandle getValueHandle(bool addRef) { return mySvc.RpHandle.AddRefIf(addRef); }

  }
}
#pragma warning restore 612
