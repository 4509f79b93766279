/*
 * Describes a response as a disposable holder of a flat value and a status, with an event for
 * status changes. The generic forms add the originating request and a typed Value that hides the
 * untyped one.
 */
using System;
using CU.ShMem;
using DORLABEX.Core;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Interfaces
{
    public interface IResponse : IDisposable
    {
        IFlatObject Value { get; }
        IDLStatus Status { get; }
        event EventHandler<IDLStatus> StatusChanged;
        void Initialize();
    }

    public interface IResponse<TRequest, TConnector> : IResponse
        where TRequest : IRequest<TConnector>
        where TConnector : IConnector
    {
        TRequest Request { get; }
    }

    public interface IResponse<TRequest, TConnector, TValue> : IResponse<TRequest, TConnector>
        where TRequest : IRequest<TConnector>
        where TConnector : IConnector
        where TValue : IFlatObject
    {
        new TValue Value { get; }
    }
}
