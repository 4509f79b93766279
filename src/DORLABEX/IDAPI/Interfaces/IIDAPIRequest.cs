using System.Collections.Generic;
using DalleZo.Avalanche;
using DalleZo.Utility;

namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// A snapshot request: its status tells when the values are in; its holder releases it.
    /// </summary>
    public interface IIDAPIRequest : StatusSource, RefCounted
    {
        object ReadField(string identifier, IIDAPIField field);
        Dictionary<IIDAPIField, object> GetValues(string identifier);
    }
}
