/*
 * Subscribes to real-time values for a grid of symbols and fields, and mirrors each update into a
 * variable matrix. Initialize resolves the symbols and fields, falling back to every field of the
 * session's data source when none are requested, and then attaches to a value link from the data
 * provider. Each update that is not downloading is marshalled to the provider node's thread. There
 * it reshapes the matrix to the incoming string grid and parses each cell by its column's field
 * type. Snapshot requests release the link after the first grid, and Dispose also releases it.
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
using DORLABEX.IPA.Interfaces;
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.Core;
using System;
using System.Globalization;
using System.Linq;

namespace DORLABEX.Clients.IPA.Responses
{
  public class IPATableResponse: Response<Requests.IPATableRequest, IIPAConnector, TVarMatrix>
  {
    private volatile IIPAField[] _fields;
    private volatile IValueLink  _valueLink;

    private volatile bool        _disposedValue;

    internal IPATableResponse(Requests.IPATableRequest request, IIPAConnector dp): base(request, dp)
    {}

    protected override void Initialize(IIPAConnector dp, out TVarMatrix value, out IDLStatus status)
    {
      // The matrix exists from the start, so Update can resize it in place.
      value  = SMValueFactory.Instance.ConstructVarMatrix();
      status = new BusyStatus();

      DataProvider endPoint = Connector.GetDataProvider();

      if (endPoint != null)
      {
        var symbols     = Request.Symbols.GetIPASymbols().ToArray();
        _fields         = (Request.Fields == null || Request.Fields.Length == 0) ? Connector.GetSessionManager().DataSource.GetFields() : Request.Fields.GetIPAFields().ToArray();
        _valueLink?.Dispose();
        var valueLink   = endPoint.GetRTDValue(symbols, _fields);

        if (valueLink != null)
        {
          valueLink.ValueChangedEvent -= OnValueChangedEvent;
          // _valueLink is set before subscribing, so a snapshot update that arrives immediately
          // can find the link and dispose of it.
          _valueLink = valueLink;
          valueLink.ValueChangedEvent += OnValueChangedEvent;

          if (valueLink.Value != null)
          {
            OnValueChangedEvent(valueLink);
          }
        }
      }
    }

    private void OnValueChangedEvent(IValueLink valueLink)
    {
      // Downloading updates are dropped before marshalling, so they never cross threads.
      if (valueLink.StatusCode == StatusCode.Downloading)
        return;

      if (ProviderNode.Instance.InvokeRequired)
      {
        ProviderNode.Instance.Invoke(() => OnValueChangedEvent(valueLink));
        return;
      }

      var values = valueLink.Value as string[,];
      if (values != null)
        Update(values);
 
      // A snapshot keeps the link until a grid has actually arrived; an update that is not a grid
      // leaves it open.
      if (Request.IsSnapshot && values != null)
        DisposeValueLink();

      switch (valueLink.StatusCode)
      {
        case StatusCode.Ok:
          ((BusyStatus)Status).SetOK(); break;

        case StatusCode.Error:
          ((BusyStatus)Status).SetError(valueLink.StatusDescription?.ToString()); break;
      }

      OnStatusChanged();
    }

    private void Update(string[,] values)
    {
      var numberOfRows = values.GetLength(0);
      var numberOfCols = values.GetLength(1);

      // Columns, then rows, are appended or trimmed at the end. For example, a 5-column matrix
      // given a 3-column grid deletes 2 columns starting at index 3.
      if (Value.NCols < numberOfCols)
        Value.AppendColumnRange((uint)numberOfCols - Value.NCols);
      else if (Value.NCols > numberOfCols)
        Value.DeleteColumnRange((uint)numberOfCols, Value.NCols - (uint)numberOfCols);

      if (Value.NRows < numberOfRows)
        Value.AppendRowRange((uint)numberOfRows - Value.NRows);
      else if (Value.NRows > numberOfRows)
        Value.DeleteRowRange((uint)numberOfRows, Value.NRows - (uint)numberOfRows);

      for (uint r = 0; r < numberOfRows; r ++)
        for (uint c = 0; c  < numberOfCols; c++)
        {
          // Column c is parsed with _fields[c], so the grid's columns must follow the field order.
          IIPAField field = _fields[c];
          // A DateTime column holding a number is read as an OLE Automation date in invariant
          // culture and stored in UTC; all other cells go through ParseFlatHandle.
          if ( 
               field.Type == typeof(DateTime) && 
               double.TryParse(values[r, c], NumberStyles.Any, CultureInfo.InvariantCulture, out var ctOfDate)
             )
          {
            Value.Set(r, c, DateTime.FromOADate(ctOfDate).ToUniversalTime().GetFlatHandle(field.Type));
          }
          else
          {
            Value.Set(r, c, values[r, c].ParseFlatHandle(field.Type));
          }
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
