/*
 * Extends the connector contract over Input and Output with lookups of other connectors by
 * interface type: Get returns one, TryGet reports through a bool whether one was found, and GetAll
 * enumerates them.
 */
using System.Collections.Generic;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.Entities;
using DORLABEX.Common.Attributes;

namespace DORLABEX.ConnectionManager.Interfaces
{
    /// <summary>
    /// Descibes main base ConnectionManager
    /// </summary>
    public interface IConnector : Common.Interfaces.IConnector<Input, Output>
    {
        T Get<[IsInterfaceAttribute] T>() where T : Common.Interfaces.IConnector;
        bool TryGet<[IsInterfaceAttribute] T>(out T connectionManager) where T : Common.Interfaces.IConnector;
        IEnumerable<Common.Interfaces.IConnector> GetAll();
    }
}
