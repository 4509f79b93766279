/*
 * Serves a request for the tenors of a list of bond curves. The constructor registers the link as
 * a provider listener. On each connect it cleans up and deduplicates the requested names, then
 * issues one curve data request and subscribes to its status. The first status change builds a
 * reply of "name tenors" lines and flushes it. Release unsubscribes from the request, drops the
 * reference, and removes the listener.
 */
using CU.ShMem;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using BondCurveLinkBase = DORLABEX.Base.BondCurves.BondCurvesTenorsListSvcLinkBase;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks {
  public class BondCurvesTenorsListSvcLink : BondCurveLinkBase, APIListener {
    public BondCurvesTenorsListSvcLink(NodeSvcLink link)
      : base(link) {
        IDAPIProvider.Instance.AddListener(this);
    }

    #region APIListener interface implementation
    public void APINotEntitled() {
      SetError("Not entitled for Bond Curves");
    }

    public void APIConnected() {
      IDAPIDataSource idapiDataSource = IDAPIProvider.Instance.DataSource;
      // Connect notifications while the source is in any other state are ignored, so no request is
      // made.
      if (idapiDataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) {
        return;
      }

      myInputCurves = RqView.GetStringList();
      List<string> auxList = new List<string>();
      for (int i = 0; i < myInputCurves.Count; i++) {
        // Names are trimmed and upper-cased, then cut at the first space. For example, "
        // xs12345678 corp" becomes "XS12345678", which has 10 characters and is kept, while "AB 1"
        // becomes "AB" and is skipped. A name without a space is kept at any length.
        string tempValue = myInputCurves[i].Trim().ToUpperInvariant();
        if (tempValue.Contains(" ")) {
          tempValue = tempValue.Substring(0, tempValue.IndexOf(" ")).Trim();
          if (string.IsNullOrEmpty(tempValue) || tempValue.Length < 10) {
            continue;
          }
        }
        auxList.Add(tempValue);
      }

      // The set removes duplicate names, so each curve is requested once. The list order need not
      // match the input order.
      var hashset = new HashSet<string>(auxList);
      myRequestedCurves = hashset.ToList();

      myRequest = idapiDataSource.GetCurvesDataFor(myRequestedCurves, null, DateTime.MinValue, DateTime.MinValue, ECurveDataRequestType.None);
      myRequest.StatusChangedEvent += OnRequest_StatusChangedEvent;
    }

    private void OnRequest_StatusChangedEvent(StatusSource source) {
      if (!myReplySent) {
        // Set before the reply is built, as the other links do: a status change raised while it is sent (an error
        // the sending thread reports again) finds the reply sent, and the link may be released meanwhile.
        myReplySent = true;
        List<string> tenorsFromCurves = new List<string>();
        // Any status other than Ok still flushes a reply, but it holds no lines.
        if (myRequest.StatusCode == StatusCode.Ok) {
          // Results are looked up by the normalized names that were requested.
          foreach (var curve in myRequestedCurves) {
            object tenors;
            var curveData = myRequest.GetValues(curve).FirstOrDefault();
            // Curves that returned no data or no tenor value are left out of the reply rather than
            // sent as empty lines.
            if (curveData != null && curveData.TryGetValue(IDAPIHistoryFields.Tenors, out tenors) && tenors != null) {
              tenorsFromCurves.Add(curve + " " + tenors);
            }
          }
        }

        ReplyBuilder.AppendRange(tenorsFromCurves);
        FlushReply();
      }
    }

    public void APIDisconnected() {
      
    }
    #endregion APIListener interface implementation

    private void DisposeRequest() {
      if (myRequest == null)
        return;
      myRequest.StatusChangedEvent -= OnRequest_StatusChangedEvent;
      // Releasing the reference and nulling the field make a second call do nothing.
      myRequest.DecrementRefCount();
      myRequest = null;
    }

    public override void Release() {
      DisposeRequest();
      IDAPIProvider.Instance.RemoveListener(this);
      base.Release();
    }
    private IIDAPIBondCurveRequest myRequest;
    private List<string> myInputCurves;
    private List<string> myRequestedCurves;
    private bool myReplySent;
  }
}
