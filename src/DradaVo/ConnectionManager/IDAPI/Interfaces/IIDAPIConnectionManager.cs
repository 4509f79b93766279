using DORLABEX.ConnectionManager.Factory.IDAPI;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.IDAPI.Entities;

namespace DradaVo.ConnectionManager.IDAPI.Interfaces
{
    /// <summary>
    /// The IDAPI connection manager: the common manager contract over its Input and Output, and the
    /// IDAPI connector that the top-level manager hands out for IIDAPIConnector.
    /// </summary>
    public interface IIDAPIConnectionManager : IConnectionManager<Input, Output>, IIDAPIConnector
    {
    }
}
