/*
 * Declares a connector whose only extra member returns its IIDAPIDataSource.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.IDAPI.Interfaces;
using System;

namespace DORLABEX.ConnectionManager.Factory.IDAPI
{
    public interface IIDAPIConnector : Common.IConnector, IDisposable
    {
        IIDAPIDataSource GetDataSource();
    }
}
