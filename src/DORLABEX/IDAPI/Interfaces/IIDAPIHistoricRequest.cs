using System;
using System.Collections.Generic;
using DalleZo.Avalanche;
using DalleZo.Utility;

namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// A request over a date range: a list of field maps per identifier.
    /// </summary>
    public interface IIDAPIHistoricRequest : StatusSource, RefCounted
    {
        object ReadField(DateTime forWhen, string identifier, IIDAPIField field, IIDAPIField timeRef);
        List<Dictionary<IIDAPIField, object>> GetValues(string identifier);
    }
}
