using CommonUtility;
using DORLABEX.IDAPI.Interfaces;
using System;
using System.Collections.Generic;

namespace DORLABEX.IDAPI.Data
{
    /// <summary>
    /// A data source reports its connection state and must be disposed by whoever holds it.
    /// </summary>
    public interface IIDAPIDataSource: IConnectionStatus, IDisposable
    {
        IIDAPIField[] AllFields { get; }
        IIDAPIField GetFieldForName(string fldName);
        IIDAPIRequest GetDataFor(IEnumerable<string> identifiers, IEnumerable<IIDAPIField> fields);
    }
}
