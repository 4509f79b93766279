/*
 * Extends the common connector contract with typed lookup. Get<T> and TryGet<T> fetch a connector
 * by interface type, and TryGet reports the outcome through its bool result; GetAll enumerates
 * connectors. The factory ConnectionManager implements this interface by forwarding each call to
 * the connector it loads.
 */
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.ConnectionManager.Factory.CloudQuant;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.Common.Attributes;
using System;

namespace DORLABEX.ConnectionManager.Factory
{
    public interface IConnector : Common.IConnector, IDisposable
    {
        /// <summary>
        /// The constraint limits T to types that implement the common connector interface, such as
        /// the connector interfaces in the sibling namespaces.
        /// </summary>
        T Get<[IsInterface] T>() where T : Common.IConnector;
        bool TryGet<[IsInterface] T>(out T connectionManager) where T : Common.IConnector;
        System.Collections.Generic.IEnumerable<Common.IConnector> GetAll();
    }
}
