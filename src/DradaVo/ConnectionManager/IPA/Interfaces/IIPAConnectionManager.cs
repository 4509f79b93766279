using DORLABEX.ConnectionManager.Factory.IPA;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.IPA.Entities;

namespace DradaVo.ConnectionManager.IPA.Interfaces
{
    /// <summary>
    /// The IPA connection manager: the common manager contract over its Input and Output, and the
    /// IPA connector that the top-level manager hands out for IIPAConnector.
    /// </summary>
    public interface IIPAConnectionManager : IConnectionManager<Input, Output>, IIPAConnector
    {
    }
}
