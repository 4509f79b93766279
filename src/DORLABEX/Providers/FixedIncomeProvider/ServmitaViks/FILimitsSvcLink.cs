/*
 * Keeps a cell filled with the accounting info for the requested value. On connect it subscribes
 * to the data source's accounting-info change event and sends the current info. Each change
 * resends the info. Refresh repeats the connect step, and Release removes the handler and the
 * provider listener.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.FixedIncome;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using RenviRio;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks {
  public class FILimitsSvcLink : FixedIncomeLimitsSvcLinkBase, APIListener {

    public FILimitsSvcLink(NodeSvcLink link)
        : base(link) {
      IDAPIProvider.Instance.AddListener(this);
    }

    public void APINotEntitled() {
      // Sent as the cell value, not through SetError.
      ReplyBuilder.Set("Not Entitled for Reference Data");
      FlushReply();
    }
    public void APIConnected() {
      IDAPIDataSource idapiDataSource =
          IDAPIProvider.Instance.DataSource;
      if (idapiDataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) {
        return;
      }

      // Each successful connect keeps exactly one handler, which Release removes.
      idapiDataSource.AccountingInfoChanged -= onDataSourceAccountingInfoChanged;
      idapiDataSource.AccountingInfoChanged += onDataSourceAccountingInfoChanged;
      ReplyBuilder.Set(idapiDataSource.GetAccountingInfo(RqView.Value));
      FlushReply();
    }

    private void onDataSourceAccountingInfoChanged() {
      // Reads through the provider's current data source rather than the one the handler was
      // attached to.
      ReplyBuilder.Set(IDAPIProvider.Instance.DataSource.GetAccountingInfo(RqView.Value));
      FlushReply();
    }

    #region Link functions

    public override void Release() {
      // The handler is removed only when a data source exists; the listener is removed in either
      // case.
      if (IDAPIProvider.Instance.DataSource != null) {
        IDAPIProvider.Instance.DataSource.AccountingInfoChanged -= onDataSourceAccountingInfoChanged;
      }
      IDAPIProvider.Instance.RemoveListener(this);
      base.Release();
    }

    public override void Refresh() {
      // The provider listener stays registered, so connection events still arrive after a
      // refresh; APIConnected keeps exactly one handler and resends the value.
      APIConnected();
    }

    public void APIDisconnected() {
      
    }

    #endregion Link functions

    private static RenviRio.Logger log = RenviRio.LoggerFactory.GetLogger(typeof(FILimitsSvcLink));
  }
}
