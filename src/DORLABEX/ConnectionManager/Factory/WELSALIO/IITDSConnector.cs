/*
 * Declares a connector that returns a record facet, the IITDSField definitions and a data source,
 * and looks up records by integer market key, snapshot flag and symbol string.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.WELSALIO.Data;
using DORLABEX.WELSALIO.Interfaces;
using DalleZo.Avalanche.RecordSuite;
using System;
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.Factory.WELSALIO
{
    /// <summary>
    /// Connector for WELSALIO records, fields and data source.
    /// </summary>
    public interface IITDSConnector : Common.IConnector, IDisposable
    {
        RecordFacet GetRecordFacet();
        IEnumerable<IITDSField> GetRecordFields();
        IITDSRecord GetRecordFor(int marketKey, bool isSnapshot, string eSignalSymbol);
        IITDSDataSource GetDataSource();
    }
}
