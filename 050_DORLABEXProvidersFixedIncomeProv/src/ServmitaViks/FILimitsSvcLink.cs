using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.FixedIncome;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using RenviRio;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks {
  /// <summary>
  /// Sends the user's accounting info for the requested value and resends it whenever the data
  /// source reports a change.
  /// </summary>
  public class FILimitsSvcLink : FixedIncomeLimitsSvcLinkBase, APIListener {

    public FILimitsSvcLink(NodeSvcLink link)
        : base(link) {
      IDAPIProvider.Instance.AddListener(this);
    }

    public void APINotEntitled() {
      ReplyBuilder.Set("Not Entitled for Reference Data");
      FlushReply();
    }
    public void APIConnected() {
      IDAPIDataSource idapiDataSource =
          IDAPIProvider.Instance.DataSource;
      if (idapiDataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) {
        return;
      }

      // Every successful connect adds one more handler; Release removes only one.
      idapiDataSource.AccountingInfoChanged += onDataSourceAccountingInfoChanged;
      ReplyBuilder.Set(idapiDataSource.GetAccountingInfo(RqView.Value));
      FlushReply();
    }

    private void onDataSourceAccountingInfoChanged() {
      ReplyBuilder.Set(IDAPIProvider.Instance.DataSource.GetAccountingInfo(RqView.Value));
      FlushReply();
    }

    #region Link functions

    public override void Release() {
      if (IDAPIProvider.Instance.DataSource != null) {
        IDAPIProvider.Instance.DataSource.AccountingInfoChanged -= onDataSourceAccountingInfoChanged;
      }
      IDAPIProvider.Instance.RemoveListener(this);
      base.Release();
    }

    public override void Refresh() {
      // Release also unregisters the provider listener, and APIConnected does not add it back, so
      // after a refresh this link no longer gets connection events.
      Release();
      APIConnected();
    }

    public void APIDisconnected() {
      
    }

    #endregion Link functions

    private static RenviRio.Logger log = RenviRio.LoggerFactory.GetLogger(typeof(FILimitsSvcLink));
  }
}
