using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.ZE.Entities;

namespace DradaVo.ConnectionManager.ZE.Interfaces
{
    /// <summary>
    /// The ZE connection manager: the common manager contract over its Input and Output.
    /// </summary>
    public interface IZEConnectionManager : IConnectionManager<Input, Output>
    {
    }
}
