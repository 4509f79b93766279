/*
 * Subscribes to a real-time value for one symbol and field, and mirrors each update into a scalar
 * flat object with a busy, OK or error status. Initialize resolves the symbol and field, obtains a
 * value link from the connector's data provider and hooks its change event. If a value is already
 * present, it is handled at once. Updates are marshalled onto the provider node's thread and
 * skipped while downloading. Snapshot requests release the link after the first update, and
 * Dispose also releases it.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.IPA;
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.Core;
using DORLABEX.IPA.Interfaces;
using System;

namespace DORLABEX.Clients.IPA.Responses
{
  public class IPACellResponse: Response<Requests.IPACellRequest, IIPAConnector, IFlatObject>
  {
    private volatile IIPAField _field;
    private volatile IValueLink _valueLink;

    private volatile bool _disposedValue;

    internal IPACellResponse(Requests.IPACellRequest request, IIPAConnector dp): base(request, dp)
    {}

    protected override void Initialize(IIPAConnector dp, out IFlatObject value, out IDLStatus status)
    {
      value  = null;
      // Status starts busy and stays busy with a null value if there is no data provider or no
      // value link is returned.
      status = new BusyStatus();

      DataProvider endPoint = Connector.GetDataProvider();

      if (endPoint != null)
      {
        Requests.IPACellRequest request = Request;

        IIPASymbol symbol  = request.Symbol.GetIPASymbol();
        _field             = request.Field.GetIPAField();

        _valueLink         = endPoint.GetRTDValue(symbol, _field);

        if (_valueLink != null)
        {
          // Removing the handler before adding it keeps it from being attached twice to the same
          // link.
          _valueLink.ValueChangedEvent -= OnValueChangedEvent;
          _valueLink.ValueChangedEvent += OnValueChangedEvent;

          if (_valueLink.Value != null)
            OnValueChangedEvent(_valueLink);
        }
      }
    }

    private void OnValueChangedEvent(IValueLink valueLink)
    {
      if (ProviderNode.Instance.InvokeRequired)
      {
        ProviderNode.Instance.Invoke(() => OnValueChangedEvent(valueLink));
        return;
      }

      if (valueLink != null && valueLink.StatusCode != StatusCode.Downloading)
      {        
        object valueFromLink = valueLink.Value;
        // A DateTime field delivered as a double is read as an OLE Automation date and then
        // converted to UTC; for example, 1.5 is noon local time on 31 Dec 1899.
        if (_field.Type == typeof(DateTime) && valueFromLink is double oaDate)
        {
          valueFromLink = DateTime.FromOADate(oaDate).ToUniversalTime();
        }
        // The first update creates the scalar and later ones overwrite it. When the value is null,
        // the field's declared type is used.
        if (Value == null) Value = SMValueFactory.Instance.ConstructScalar(valueFromLink);
        else Value.Set(valueFromLink, valueFromLink?.GetType() ?? _field.Type);
        
        if (Request.IsSnapshot) DisposeValueLink();

        switch (valueLink.StatusCode)
        {
          case StatusCode.Ok:
            ((BusyStatus)Status).SetOK(); break;

          case StatusCode.Error:            
            ((BusyStatus)Status).SetError(valueLink.StatusDescription?.ToString()); break;
        }
        OnStatusChanged();
      }
    }

    private void DisposeValueLink()
    {
      IValueLink valueLinkToDispose = _valueLink;
      _valueLink = null;

      if (valueLinkToDispose != null)
      {
        valueLinkToDispose.ValueChangedEvent -= OnValueChangedEvent;
        valueLinkToDispose.Dispose();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (!_disposedValue)
      {
        if (disposing)
        {
          DisposeValueLink();
        }
        _disposedValue = true;
      }

      base.Dispose(disposing);
    }
  }
}
