using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.WELSALIO.Entities;

namespace DradaVo.ConnectionManager.WELSALIO.Interfaces
{
    /// <summary>
    /// The WELSALIO connection manager: the common manager contract over its Input and Output, and
    /// the IITDSConnector that the top-level manager hands out.
    /// </summary>
    public interface IITDSConnectionManager : IConnectionManager<Input, Output>, IITDSConnector
    {
    }
}
