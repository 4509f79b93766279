/*
 * Serves RTD topics that look up a symbol cross-reference, optionally narrowed to one field. The
 * factory takes the request from the second argument and the field from the third, yielding an
 * error topic when the request is missing, else an XRefCell that owns the request TString and
 * opens a SymbolXRefSvc whose change callback raises FireChanged. Reads return the error text, the
 * whole service string, or one field extracted from it.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using XL.Common;
using XL.Services;

namespace XL.Rtd
{
  #region class XRefCell
  internal class XRefCell : RtdTopicBase
  {
    private TString myRq;
    private SymbolXRefSvc mySvc;
    /// <summary>
    /// Null or empty means the whole service string is the value.
    /// </summary>
    private string myFld;

    //-------------------------------------------------------------------------
    public XRefCell(IRtdTopicManager parent, int topicID, TString rq, string fld)

      : base(parent, topicID)
    {
      myRq = rq;
      mySvc = new SymbolXRefSvc(myRq,
          onChanged, null);
      myFld = fld;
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
    private void onChanged(SymbolXRefSvc src)
    {
      this.FireChanged();
    }

    //-------------------------------------------------------------------------
    protected override object getValue()
    {
      return getStrValue();
    }

    //-------------------------------------------------------------------------
    private bool isFullValue
    {
      // True once the service is ready and either failed or has no field to extract; only then
      // does the service's own handle match the cell value.
      get { return mySvc.IsReady && (mySvc.IsError || String.IsNullOrEmpty(myFld)); }
    }

    //-------------------------------------------------------------------------
    protected override FlatHandle getValueHandle(bool addRef)
    {
      if(isFullValue) {
        return mySvc.RpHandle.AddRefIf(addRef);
      }
      else {
        // Otherwise a new string handle is allocated from getStrValue on each call, so addRef has
        // no effect on this path.
        return FlatHandle.AllocString(getStrValue());
      }
    }

    //-------------------------------------------------------------------------
    private string getFullValue()
    {
      if(mySvc.IsError)
        return mySvc.ErrorView.ToString();

      if(mySvc.IsReady) {
        var view = mySvc.RpView;
        return view.Value;
      }

      return null;
    }

    //-------------------------------------------------------------------------
    private string getStrValue()
    {
      // Error text comes first, then the ready value; a service that is not ready yields null.
      if(mySvc.IsError)
        return mySvc.ErrorView.ToString();

      if(mySvc.IsReady) {
        var view = mySvc.RpView;
        string srcStr = view.Value;
        // With an empty source or no field the source is returned whole; otherwise
        // SymbolXRefParser.ExtractStrValue picks the field out of it.
        if (String.IsNullOrEmpty(srcStr) || String.IsNullOrEmpty(myFld))
          return srcStr;
        return SymbolXRefParser.ExtractStrValue(srcStr, myFld);
      }

      return null;
    }
  };
  #endregion

  #region class XRefCellParser
  internal class XRefCellParser : RtdTopicParser
  {
    //-------------------------------------------------------------------------
    public TString Parse(string[] args)
    {
      Args = args;
      if(!NotNullOrEmptyAt(1)) return null;

      return new TString(StringAt(1));
    }

    //-------------------------------------------------------------------------
    public TString ParseExt(string[] args, out string fld)
    {
      Args = args;
      // The field is read before the request is checked, so fld is set even when null is returned.
      fld = StringAt(2);
      if(!NotNullOrEmptyAt(1)) return null;

      return new TString(StringAt(1));
    }

    //-------------------------------------------------------------------------
    public string GetErrorText()
    {
      // One fixed message, whatever went wrong.
      return "Invalid XRef RTD call";
    }
  };
  #endregion

  #region class XRefCellFactory
  internal class XRefCellFactory : IRtdTopicFactory
  {
    private readonly XRefCellParser TopicParser = new XRefCellParser();

    public string RtdID => "*XREF";

    //-------------------------------------------------------------------------
    public bool IsRtdID(string rtdID)
    {
      return String.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
    }

    //-------------------------------------------------------------------------
    public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
    {
      string fld;
      // ParseExt rather than Parse, so the third argument becomes the field.
      var rq = TopicParser.ParseExt(topicArgs, out fld);
      if(rq == null)
        return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());

      // The cell takes the parser's TString and disposes it in its own Dispose.
      return new XRefCell(parent, topicID, rq, fld);
    }
  }
  #endregion
}
