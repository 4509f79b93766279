/*
 * Serves RTD topics whose second argument is a request string. The factory validates arguments
 * through one shared parser and builds either an error topic or a WebIceCell. The cell wraps the
 * request in a TString, opens a WebIceCellSvc whose change callback raises FireChanged, and
 * registers any symbol:field pair with FieldSymbolCollector. Values are read back from the
 * service.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.WebIce;
using XL.Common;
using static XL.Common.XLUdfInfo;

namespace XL.Rtd
{
  #region class WebIceCell
  internal class WebIceCell : RtdTopicBase
  {
    private TString myRq;
    private WebIceCellSvc mySvc;

    //-------------------------------------------------------------------------
    public WebIceCell(IRtdTopicManager parent, int topicID, string rqStr)

      : base(parent, topicID)
    {
      myRq = new TString(rqStr);

      mySvc = new WebIceCellSvc(myRq,
          onChanged, null);

      ParseRequest(rqStr);

      // Raised once at construction too, not only when the service calls onChanged.
      this.FireChanged();
    }

    //-------------------------------------------------------------------------
    public override void Dispose()
    {
      if(mySvc != null) {
        mySvc.Dispose(); mySvc = null;
      }

      if(myRq != null) {
        myRq.Dispose(); myRq = null;
      }

      base.Dispose();
    }

    //-------------------------------------------------------------------------
    private void onChanged(WebIceCellSvc src)
    {
      this.FireChanged();
    }

    //-------------------------------------------------------------------------
    protected override object getValue()
    {
      // An error outranks readiness, so the error view's text becomes the value.
      if(mySvc.IsError)
        return mySvc.ErrorView.ToString();

      if(mySvc.IsReady) {
        var view = mySvc.RpView;
        var value = view.GetObject();
        // Undefined results fall through to null, as a not-ready service does; defined ones pass
        // through EnsureLocalTimeIfDateTime.
        if (!XllUtil.isUndefined(value))
          return RtdValueDecoder.EnsureLocalTimeIfDateTime(value);
      }

      return null;
    }

    //-------------------------------------------------------------------------
    protected override FlatHandle getValueHandle(bool addRef)
    {
      // Hands out the service's handle in any state, adding a reference only when addRef is true.
      return mySvc.RpHandle.AddRefIf(addRef);
    }

    //-------------------------------------------------------------------------
    private void ParseRequest(string request)
    {
      // Only a request with exactly one colon is registered: "ABC:PX" adds field "PX" for symbol
      // "ABC", while "ABC" or "A:B:C" add nothing.
      string[] tokenArr = request.Split(':');
      if (tokenArr.Length == 2)
      {
        string symbolName = tokenArr[0];
        string fldName = tokenArr[1];
        FieldSymbolCollector.Instance.Add(fldName, symbolName);
      }
    }
  };
  #endregion

  #region class WebIceCellParser
  internal class WebIceCellParser : RtdTopicParser
  {
    private string myErrorText;

    //-------------------------------------------------------------------------
    public string Parse(string[] args)
    {
      Args = args;
      // Reset on every call, so GetErrorText reports only the latest Parse.
      myErrorText = string.Empty;

      // Exactly two arguments are needed and the second is the request: {x, "ABC:PX"} returns
      // "ABC:PX"; a null or empty second one fails.
      if (Count != 2)
        return SetError("Unexpected rtd parameters count");

      string info = StringAt(1);
      if(string.IsNullOrEmpty(info))
        return SetError("Missing parameter");

      return info;
    }

    //-------------------------------------------------------------------------
    private string SetError(string errorText)
    {
      myErrorText = errorText;
      return null;
    }

    //-------------------------------------------------------------------------
    public string GetErrorText()
    {
      return myErrorText;
    }
  };
  #endregion

  #region class WebIceCellFactory
  internal class WebIceCellFactory : IRtdTopicFactory
  {
    /// <summary>
    /// Shared by all Construct calls, which read its error text right after Parse, before another
    /// call resets it.
    /// </summary>
    private readonly WebIceCellParser TopicParser = new WebIceCellParser();

    public string RtdID => "*WebIce";

    //-------------------------------------------------------------------------
    public bool IsRtdID(string rtdID)
    {
      return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
    }

    //-------------------------------------------------------------------------
    public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
    {
      string rq = TopicParser.Parse(topicArgs);
      if (rq == null)
        return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());

      return new WebIceCell(parent, topicID, rq);
    }
  }
  #endregion
}
