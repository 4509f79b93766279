/*
 * Publishes the session data source's minimum date as a scalar and keeps it current by listening
 * to the source's MinDateChanged event. Each change is marshalled to the provider node's thread,
 * where the value is replaced and the status is set to OK. Dispose unsubscribes from the event.
 */
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.Core;

namespace DORLABEX.Clients.IPA.Responses
{
  public class IPAMinDateResponse: Response<Requests.IPAMinDateRequest, IIPAConnector, IFlatObject>
  {
    private DORLABEX.IPA.Data.IIPADataSource myDataSource;
    private volatile bool _disposedValue;

    internal IPAMinDateResponse(Requests.IPAMinDateRequest request, IIPAConnector dp): base(request, dp)
    {}

    protected override void Initialize(IIPAConnector dp, out IFlatObject value, out IDLStatus status)
    {
      value  = null;
      status = new BusyStatus();

      // If the connector, session manager or data source is missing, the value stays null and the
      // status stays busy.
      myDataSource = Connector?.GetSessionManager()?.DataSource;

      if (myDataSource != null)
      {
        myDataSource.MinDateChanged += DataSource_MinDateChanged;
        value = new TScalar<System.DateTime>(myDataSource.MinDate);
        ((BusyStatus)status).SetOK();
      }
    }

    private void DataSource_MinDateChanged()
    {
      if (ProviderNode.Instance.InvokeRequired)
      {
        ProviderNode.Instance.Invoke(() => DataSource_MinDateChanged());
        return;
      }

      // This relies on Initialize having found a data source, because the handler is only attached
      // in that case.
      Value.Set(new TScalar<System.DateTime>(myDataSource.MinDate));
      ((BusyStatus)Status).SetOK();
      OnStatusChanged();
    }

    protected override void Dispose(bool disposing)
    {
      if (!_disposedValue)
      {
        if (disposing && myDataSource != null)
        {
          myDataSource.MinDateChanged -= DataSource_MinDateChanged;
          myDataSource = null;          
        }
        _disposedValue = true;
      }

      base.Dispose(disposing);
    }
  }
}
