/*
 * Supplies connection parameters as a TConnectionParams record filled from key/value pairs
 * returned by a configuration-reader delegate. SnapshotReadConnectionParamsSvc reads once and
 * replies during construction. ReadConnectionParamsSvc waits for the provider's OnInitialized
 * event, then refreshes its record and replies on the provider node's thread. Both services use
 * the shared static copy routine.
 */
namespace DORLABEX.Providers.CompositeProvider.Services
{
using System;
using System.Collections.Generic;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.Common.Services;

internal class SnapshotReadConnectionParamsSvc : ProxyService
{
  /// <summary>
  /// configurationReader is called once, here, and the reply is sent before the constructor
  /// returns.
  /// </summary>
  internal SnapshotReadConnectionParamsSvc(CU.ShMem.NodeSvcLink service, Func<IEnumerable<KeyValuePair<string, object>>> configurationReader) : base(service)
  {
    TConnectionParams r = SMValueFactory.Instance.ConstructRecord<TConnectionParams>();
    ReadConnectionParamsCommonSvc.Update(r, configurationReader());
    SetReply(r);
  }
}

internal class ReadConnectionParamsSvc : ProxyService
{
  private readonly Func<IEnumerable<KeyValuePair<string, object>>>  _configurationReader;
  private readonly Provider                                         _provider;

  internal ReadConnectionParamsSvc(CU.ShMem.NodeSvcLink service, Func<IEnumerable<KeyValuePair<string, object>>> configurationReader, Provider provider) : base(service)
  {
    _configurationReader   = configurationReader;
    _provider              = provider;
    SetValue(SMValueFactory.Instance.ConstructRecord<TConnectionParams>());
    // Nothing is replied until OnInitialized fires; each firing refills the same record and
    // replies again.
    _provider.OnInitialized += OnProviderInitialized;
  }

  private void OnProviderInitialized(CU.ShMem.INodeProvider obj)
  {
    Update();
  }

  private void Update()
  {
    if(IsDisposed)
    {
      return;
    }
    // The event can arrive off the provider node's thread. Invoke re-enters Update there, where
    // the disposed check runs again before Value is touched.
    if(ProviderNode.Instance.InvokeRequired)
    {
      ProviderNode.Instance.Invoke(Update);
      return;
    }
    ReadConnectionParamsCommonSvc.Update((TConnectionParams)Value, _configurationReader());
    SetReply();
  }

  protected override void Dispose(bool disposing)
  {
    if(! IsDisposed)
    {
      // Unsubscribing stops the provider from calling back into a disposed service.
      if(disposing && _provider != null)
      {
        _provider.OnInitialized -= OnProviderInitialized;
      }
    }
    base.Dispose(disposing);
  }
}

internal static class ReadConnectionParamsCommonSvc
{
  public static void Update(TConnectionParams record, IEnumerable<KeyValuePair<string, object>> items)
  {
    foreach (var valuePair in items)
    {
      // Each pair's Key selects the record field, and its Value is stored through its flat handle.
      record.Set(valuePair.Value.GetFlatHandle(), valuePair.Key);
    }
  }
}
}
