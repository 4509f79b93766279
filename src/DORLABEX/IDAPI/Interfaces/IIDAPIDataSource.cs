/*
 * Defines what a data source offers callers: a field catalog with lookup by name, current and
 * historic data requests for identifiers and fields, symbol resolution queries, and accounting
 * information whose changes are signalled by an event.
 */
using CommonUtility;
using System;
using System.Collections.Generic;

namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// A data source reports its connection state and must be disposed by whoever holds it.
    /// </summary>
    public interface IIDAPIDataSource: IConnectionStatus, IDisposable
    {
        IIDAPIField[] AllFields { get; }
        IIDAPIField GetFieldForName(string fldName);
        IIDAPIRequest GetDataFor(IEnumerable<string> identifiers, IEnumerable<IIDAPIField> fields, bool preventCounting = false);
        IIDAPIHistoricRequest GetHistoricDataFor(IEnumerable<string> identifiers, IEnumerable<IIDAPIField> fields, DateTime startDate, DateTime endDate, EHistoricDataRequestType rqType);
        bool IsIDAPICandidate(string identifier);
        IIDAPIResolver GetIDAPIResolver(string symbol);
        bool IsIDAPISymbolResolved(string symbol);
        IIDAPIResolverData GetResolverDataFor(string symbol);
        /// <summary>
        /// Both this and HasTimeSeriesFields return nullable bools, so callers must handle null as
        /// a third outcome besides true and false.
        /// </summary>
        bool? IsIDAPISymbol(string symbol);
        bool? HasTimeSeriesFields(string symbol);
        event Action AccountingInfoChanged;
        string GetAccountingInfo(int infoType);
    }
}
